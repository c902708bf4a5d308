/*
 * Replays the workspace's module resolution as a numbered chain of steps, builds an MSAGL
 * dependency graph for the selected step, and styles and decorates that graph's nodes. The
 * constructor sets the page's defaults and subscribes to discovery events, which fill a shared map
 * by file path. It then builds the chain and sets up lazy caches that derive the resolved,
 * unresolved and unused modules from it. PopulateGraph stores the relation graph and the in and
 * out degree counts, which NodeLabel, FormatNode and RegisterNodeCards read afterwards.
 * UpdateGraph needs an attached viewer before it draws anything. The static helpers read node and
 * edge UserData as typed values and route the page's error logging to Serilog.
 */
namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Graph;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Workspace;
using Color = Microsoft.Msagl.Drawing.Color;
using Edge = Microsoft.Msagl.Drawing.Edge;
using Module = Vallavan.Workspace.Module;
using Node = Microsoft.Msagl.Drawing.Node;

// The module page's construction and its graph: the workspace's resolution as a chain of steps
// (one a resolved module), the MSAGL graph built from the selected step, and its nodes' styling.
public sealed partial class ModuleDependencyGraphViewModel
{
    /// <summary>
    /// Only a weak reference is kept, so any reader must call TryGetTarget and handle the window
    /// being gone.
    /// </summary>
    internal readonly WeakReference<WorkspaceViewModel> contextViewModel = contextViewModel;
    internal readonly IMemorySafeWorkspaceService context = context;
    internal readonly ILogger logger = logger;
    /// <summary>
    /// Keys are step indices counted from 0 in resolution order; the map stays empty when nothing
    /// was resolved.
    /// </summary>
    internal FSharpMap<int, WorkspaceResolutionStep> causalChain = MapModule.Empty<int, WorkspaceResolutionStep>();
    /// <summary>
    /// The subscription writes by path, so a repeated discovery of the same file replaces the
    /// earlier entry instead of adding a second one.
    /// </summary>
    internal readonly ConcurrentDictionary<FileSystem.FilePath, WorkspaceDiscovery> discoveries = new();
    /// <summary>
    /// Null when the workspace, its discovery or its event is absent, because the subscribing call
    /// is reached through null-conditional access.
    /// </summary>
    internal IDisposable discoverySubscription;

    /// <summary>The page as the workspace dialogs open it: the workspace, its window (held weakly) and the page's title.</summary>
    public ModuleDependencyGraphViewModel(IMemorySafeWorkspaceService context, WeakReference<WorkspaceViewModel> contextViewModel, string title)
        : this(contextViewModel, context, Log.ForContext<ModuleDependencyGraphViewModel>())
    {
        this.windowTitle = title;
        this.controlRef = new WeakReference<PrismGraphControl>(null);
        // The page starts on a layered layout with Sugiyama spline routing, and the layer
        // direction is chosen automatically.
        this.layoutConfig = MsaglGraphLayoutConfigModule.create(
            FuncConvert.FromFunc<MsaglLayoutKind, bool>(ExploreModuleRelations.IsLayeredOrMds),
            MsaglLayoutKind.Layered,
            Microsoft.Msagl.Core.Routing.EdgeRoutingMode.SugiyamaSplines,
            MsaglGraphLayoutConfigModule.layerDirections,
            LayerDirectionChoice.Auto);
        this.relationalEmphases = new ReadOnlyObservableCollection<ListItemViewModel<RelationalEmphasis>>(new ObservableCollection<ListItemViewModel<RelationalEmphasis>>
        {
            new("Depends on the selected module", RelationalEmphasis.DependsOnlyOnSelected, null),
            new("The selected module depends on", RelationalEmphasis.DependsOnOnlySelected, null),
            new("Both directions", RelationalEmphasis.DependsOnSelectedOrOn, null),
        });
        // Index 2 is the "Both directions" entry, so the emphasis shows relations both ways until
        // the user picks another.
        this.selectedRelationalEmphasis = this.relationalEmphases[2];
        this.dottedRed = new Color(255, 0, 0);
        // These start empty and are replaced by PopulateGraph; until then NodeLabel finds no
        // counts and reads them as 0.
        this.highlightedModules = new HashSet<Guid>();
        this.showUnresolvedDependencies = true;
        this.dependenciesByModuleId = new MultiMap<Guid, ModuleDependency>();
        this.moduleDependencyGraph = new MutableDirectedLabeledGraph<Guid, ExplorerDependencyType>();
        this.outboundModuleDependencyCount = MapModule.Empty<Guid, int>();
        this.inboundModuleDependencyCount = MapModule.Empty<Guid, int>();

        // The discoveries seen from now on; the handler holds the map only, not the page.
        var seen = this.discoveries;
        this.discoverySubscription = context.Workspace?.Discovery?.OnDiscovery?.Subscribe(d => seen[d.Path] = d);

        // With no discovery agent, the chain is built from an empty status map and therefore has
        // no steps.
        this.causalChain = BuildCausalChain(context.Workspace?.Discovery?.Modules ?? MapModule.Empty<ModuleRef, RequiredModuleStatus>());
        this.resolutionStepIndices = new ObservableCollection<int>(this.causalChain.Keys);
        // The chain's keys run from 0 upward, so the maximum is the last step; for example, three
        // resolved modules give keys 0, 1 and 2 and a last index of 2.
        this.lastResolutionStepIndex = this.causalChain.IsEmpty ? 0 : this.causalChain.Keys.Max();
        // The page opens on the last step, which shows the whole resolution.
        this.selectedResolutionStepIndex = this.lastResolutionStepIndex;
        // Each LazyCache computes its value on first read and reuses it afterwards.
        this.selectedResolutionStep = new LazyCache<WorkspaceResolutionStep>(() => ExploreModuleRelations.SelectedStep(this, this.causalChain));
        // The empty-chain guards return "" or empty maps so that the ExploreModuleRelations
        // helpers are never asked about a step that does not exist.
        this.selectedResolutionStepEventDescriptor = new LazyCache<string>(() => this.causalChain.IsEmpty ? "" : ExploreModuleRelations.DescribeSelectedStep(this));
        this.resolvedModules = new LazyCache<FSharpMap<Guid, ResolvedModule>>(() => this.causalChain.IsEmpty ? MapModule.Empty<Guid, ResolvedModule>() : ExploreModuleRelations.ResolvedModulesById(this));
        this.unresolvedModules = new LazyCache<FSharpMap<ModuleRef, RequiredModuleStatus>>(() => this.causalChain.IsEmpty ? MapModule.Empty<ModuleRef, RequiredModuleStatus>() : ExploreModuleRelations.UnresolvedModules(this));
        this.unusedModuleDiscoveries = new LazyCache<FSharpMap<Guid, WorkspaceDiscovery>>(this.UnusedDiscoveries);
        // The module with the highest ResolutionOrder among the step's resolved modules;
        // LastOrDefault gives null when none are resolved.
        this.lastResolvedAtStep = new LazyCache<ResolvedModule>(() => this.resolvedModules.Value.Values.OrderBy(r => r.ResolutionOrder).LastOrDefault());
    }

    /// <summary>
    /// The resolution as steps: step i resolves the i-th module in resolution order; each step's
    /// state holds every requirement, resolved only when it was resolved by then.
    /// </summary>
    internal static FSharpMap<int, WorkspaceResolutionStep> BuildCausalChain(FSharpMap<ModuleRef, RequiredModuleStatus> state)
    {
        // Only statuses that carry a resolution take part, sorted by ResolutionOrder so that list
        // position becomes the step index.
        var resolved = state.Values.Where(s => s.Resolution.IsValueSome).Select(s => s.Resolution.Value).OrderBy(r => r.ResolutionOrder).ToList();
        var steps = resolved.Select((module, index) =>
        {
            // Every step keeps all requirement keys, but a status resolved later than this step's
            // module is rebuilt with the same constraints and no resolution. Example: A, B and C
            // with orders 1, 2 and 3; step 1 (B) keeps A and B resolved and shows C unresolved.
            // Because the comparison is <=, modules that share an order are all resolved at each
            // of their steps.
            var stepState = MapModule.OfSeq(state.Select(kv => Tuple.Create(kv.Key,
                kv.Value.Resolution.IsValueSome && kv.Value.Resolution.Value.ResolutionOrder <= module.ResolutionOrder
                    ? kv.Value
                    : new RequiredModuleStatus(kv.Value.Constraints, FSharpValueOption<ResolvedModule>.ValueNone))));
            // The key is the position in the sorted list, not the ResolutionOrder itself; orders 5
            // and 9 give steps 0 and 1.
            return Tuple.Create(index, new WorkspaceResolutionStep(stepState, ResolutionEventOf(module)));
        });
        return MapModule.OfSeq(steps);
    }

    /// <summary>
    /// What resolved the module: its app.json in the workspace, a package file, or (with no
    /// discovery) the platform's dependency magic.
    /// </summary>
    internal static WorkspaceResolutionEvent ResolutionEventOf(ResolvedModule resolved)
    {
        if (resolved.Discovery != null)
        {
            // A discovery that is a package module counts as a dependency event; any other
            // discovery, such as a workspace app.json, counts as intrinsic.
            return resolved.Discovery.Value is WorkspaceDiscovery.PackageModule
                ? WorkspaceResolutionEvent.NewDependency(resolved.Discovery.Value)
                : WorkspaceResolutionEvent.NewIntrinsic(resolved.Discovery.Value);
        }
        var id = resolved.Module.Id;
        // Without a discovery, the System and Application ids map to their own magic, and every
        // other id is treated as propagated.
        var magic = id == Modules.System.Id ? DependencyMagic.System
            : id == Modules.Application.Id ? DependencyMagic.Application
            : DependencyMagic.Propagated;
        return WorkspaceResolutionEvent.NewDependencyMagic(magic);
    }

    /// <summary>The modules found by discovery that the resolution did not use, by module id.</summary>
    internal FSharpMap<Guid, WorkspaceDiscovery> UnusedDiscoveries()
    {
        var agent = this.context.Workspace?.Discovery;
        if (agent == null)
        {
            // Without the agent nothing can be checked for use, so no discovery counts as unused.
            return MapModule.Empty<Guid, WorkspaceDiscovery>();
        }
        // Failed discoveries are left out, and each remaining one is keyed by the id of the module
        // it found. If two paths find the same id, the map keeps only one of them.
        var unused =
            from discovery in this.discoveries.Values
            where discovery.Result.IsOk && !agent.IsDiscoveryUsed(discovery.Path)
            select Tuple.Create(discovery.Result.ResultValue.Id, discovery);
        return MapModule.OfSeq(unused);
    }

    /// <summary>Rebuilds the graph from the selected step and the page's options and hands it to the viewer.</summary>
    public void UpdateGraph(Unit unitVar0 = null)
    {
        // The graph needs a viewer: before the control is attached there is nothing to draw into.
        if (MsaglGraphControlOps.tryResolveViewer(this.controlRef) is not { Value: { } viewer })
        {
            return;
        }

        // The flag stays set for the whole rebuild and is cleared in the finally block, even when
        // building or swapping fails.
        GraphUpdateInProgress = true;
        var stopWatch = Stopwatch.StartNew();
        try
        {
            var graph = ExploreModuleRelations.BuildGraph(this);
            // The timer is stopped before the graph is handed over, so the measured time covers
            // building only.
            ExploreModuleRelations.StopUpdateTimer(this, stopWatch);
            // The count goes up whenever a graph was built, including when the swap that follows
            // fails.
            this.graphUpdateCount++;
            // A failed swap is logged by its own handler and does not reach the outer catch.
            try
            {
                viewer.Graph = graph;
                ExploreModuleRelations.OnGraphSwapped(this, viewer, graph);
            }
            catch (Exception ex)
            {
                ExploreModuleRelations.LogGraphSwapFailed(this, ex);
            }
        }
        catch (Exception e)
        {
            // When building fails, no new graph reaches the viewer, so it keeps showing its
            // previous one.
            this.logger.Exception(e, "Module relations error on UpdateGraph.");
        }
        finally
        {
            GraphUpdateInProgress = false;
            // The summary properties are re-announced on every path, so bound views refresh after
            // a failure too.
            OnPropertiesChanged([nameof(ModuleCount), nameof(EdgeCount), nameof(UnresolvedCount), nameof(UnusedDiscoveryCount), nameof(GraphUpdateTimeSpan), nameof(StatusText)]);
        }
    }

    /// <summary>The node of a module: its id as node id, its data, and its name (with the options' extra lines) as label.</summary>
    internal Node CreateNode(Guid moduleId)
    {
        // The node id is the module GUID's string; PopulateGraph finds nodes and adds edges with
        // the same string.
        var node = new Node(moduleId.ToString()) { UserData = new ModuleNodeData(moduleId) };
        node.LabelText = NodeLabel(moduleId);
        return node;
    }

    internal string NodeLabel(Guid moduleId)
    {
        var resolved = this.resolvedModules.Value.TryFind(moduleId);
        // A module resolved at the selected step is preferred; otherwise it is looked up in the
        // workspace symbols, and when neither has it the module stays null.
        var module = resolved != null ? resolved.Value.Module : this.context.Symbols?.TryGetModule(moduleId)?.Value;
        var lines = new List<string>();
        // A module without a name, or with an unknown one, is labelled by its GUID.
        lines.Add(module != null && !string.IsNullOrEmpty(module.Name) ? module.Name : moduleId.ToString());
        if (module != null)
        {
            lines.Add(module.Version.ToString());
        }
        // The location is shown only when the option is on and the resolved module has a non-empty
        // path.
        if (this.showModuleLocation && resolved != null && !resolved.Value.Path.IsEmpty)
        {
            lines.Add(resolved.Value.Path.ToString());
        }
        if (this.showModuleDegrees)
        {
            var inbound = this.inboundModuleDependencyCount.TryFind(moduleId);
            var outbound = this.outboundModuleDependencyCount.TryFind(moduleId);
            // A missing count reads as 0, giving for example "in 2 / out 0".
            lines.Add($"in {(inbound == null ? 0 : inbound.Value)} / out {(outbound == null ? 0 : outbound.Value)}");
        }
        // The lines are joined with newlines, so the label is drawn on several lines: name,
        // version, optional path and optional degrees.
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Adds the selected step's modules and their dependencies: resolved modules (test modules
    /// only when shown), the system and propagated dependencies only when shown, unresolved
    /// targets only when shown, and the unused discoveries when shown.
    /// </summary>
    internal void PopulateGraph(Graph graph)
    {
        // The dependency map and relation graph are built in locals and assigned only at the end,
        // so the fields are replaced as a whole.
        var resolved = this.resolvedModules.Value;
        var dependencies = new MultiMap<Guid, ModuleDependency>();
        var relations = new MutableDirectedLabeledGraph<Guid, ExplorerDependencyType>();

        foreach (var module in resolved.Values.Select(r => r.Module))
        {
            // A hidden test module gets no node and none of its own dependencies are added.
            if (module.Test != null && !this.showTestModules)
            {
                continue;
            }
            relations.AddNode(module.Id);
            foreach (var dependency in module.Dependencies)
            {
                // Each filter drops one dependency at a time; a dependency counts as unresolved
                // when its target is missing from the step's resolved modules.
                if (dependency.Magic is { Value: { IsSystem: true } } && !this.showSystemMagicDependencies) continue;
                if (dependency.Magic is { Value: { IsPropagated: true } } && !this.showPropagatedMagicDependencies) continue;
                if (!resolved.ContainsKey(dependency.Id) && !this.showUnresolvedDependencies) continue;
                dependencies.Add(module.Id, dependency);
                relations.AddEdge(module.Id, dependency.Id, DependencyTypeOf(dependency.Magic));
            }
        }

        if (this.showUnresolvedDependencies)
        {
            // Only unresolved references given by module id can become nodes; other kinds of
            // reference are skipped.
            foreach (var unresolved in this.unresolvedModules.Value.Keys.Where(r => r.IsModuleId))
            {
                relations.AddNode(unresolved.Item);
            }
        }

        if (this.showUnusedDiscoveries)
        {
            foreach (var unused in this.unusedModuleDiscoveries.Value.Keys)
            {
                relations.AddNode(unused);
            }
        }

        this.dependenciesByModuleId = dependencies;
        this.moduleDependencyGraph = relations;
        // The degrees are taken from the relation graph after every node and edge has been added,
        // so unresolved and unused nodes get counts as well.
        this.outboundModuleDependencyCount = MapModule.OfSeq(relations.Nodes.Select(id => Tuple.Create(id, relations.OutDegree(id))));
        this.inboundModuleDependencyCount = MapModule.OfSeq(relations.Nodes.Select(id => Tuple.Create(id, relations.InDegree(id))));

        // Nodes already present in the graph only get their labels refreshed, which avoids adding
        // a second node with the same id.
        foreach (var moduleId in relations.Nodes)
        {
            var node = graph.FindNode(moduleId.ToString());
            if (node == null)
            {
                graph.AddNode(CreateNode(moduleId));
            }
            else
            {
                // Highlighted modules were added before the counts were known.
                node.LabelText = NodeLabel(moduleId);
            }
        }

        foreach (var source in dependencies.Keys)
        {
            foreach (var dependency in dependencies[source])
            {
                var version = dependency.Version == null ? null : FSharpOption<string>.Some(dependency.Version.ToString());
                // The version becomes the edge label only when that option is on and the
                // dependency names a version; the edge data keeps the version either way.
                var edge = graph.AddEdge(source.ToString(), this.showDependencyVersion && version != null ? version.Value : null, dependency.Id.ToString());
                edge.UserData = new ModuleEdgeData(dependency.Magic, version);
            }
        }
    }

    /// <summary>
    /// No magic means a direct (Default) dependency; System and Application map to their own types,
    /// and any other magic becomes Propagated.
    /// </summary>
    internal static ExplorerDependencyType DependencyTypeOf(FSharpOption<DependencyMagic> magic) =>
        magic == null ? ExplorerDependencyType.Default
        : magic.Value.IsSystem ? ExplorerDependencyType.System
        : magic.Value.IsApplication ? ExplorerDependencyType.Application
        : ExplorerDependencyType.Propagated;

    /// <summary>
    /// Styles a module's node from the theme's module colours: by its status (artificial and
    /// propagator fills, unresolved and unused strokes and texts), the module resolved at the
    /// selected step, the actively selected module, and the highlighted and hovered ones (wider
    /// strokes).
    /// </summary>
    public void FormatNode(Node node)
    {
        // Nodes that carry no module data are left exactly as they are.
        if (node == null || GraphNodeDataExtensions.nodeData(node) is not { } data)
        {
            return;
        }

        static Color skin(string key) => SkinColors.lookupMsaglColor(key);

        try
        {
            var moduleId = data.moduleId;
            var stroke = skin(Skin.Graph.Color.DefaultNodeStrokeColor.ResourceKey);
            var fill = skin(Skin.Graph.Color.DefaultNodeBackgroundColor.ResourceKey);
            var text = skin(Skin.Graph.Color.DefaultNodeTextFillColor.ResourceKey);
            // At most one status branch applies; any status not listed keeps the default stroke,
            // fill and text colours.
            var status = ResolveModuleStatus(moduleId);

            if (status.Equals(ModuleNodeStatus.Artificial))
            {
                fill = skin(Skin.Graph.Module.Color.ArtificialNodeBackgroundColor.ResourceKey);
            }
            else if (status.Equals(ModuleNodeStatus.Propagator))
            {
                fill = skin(Skin.Graph.Module.Color.DependencyPropagatorNodeBackgroundColor.ResourceKey);
            }
            else if (status.Equals(ModuleNodeStatus.UnresolvedUnknown))
            {
                stroke = skin(Skin.Graph.Module.Color.UnresolvedUnknownNodeStepStrokeColor.ResourceKey);
                text = skin(Skin.Graph.Module.Color.UnresolvedUnknownNodeStepTextFillColor.ResourceKey);
            }
            else if (status.Equals(ModuleNodeStatus.UnresolvedKnown))
            {
                stroke = skin(Skin.Graph.Module.Color.UnresolvedKnownNodeStepStrokeColor.ResourceKey);
                text = skin(Skin.Graph.Module.Color.UnresolvedKnownNodeStepTextFillColor.ResourceKey);
            }
            else if (status.Equals(ModuleNodeStatus.UnusedDiscovery))
            {
                stroke = skin(Skin.Graph.Module.Color.UnusedDiscoveryNodeStrokeColor.ResourceKey);
                text = skin(Skin.Graph.Module.Color.UnusedDiscoveryNodeTextFillColor.ResourceKey);
            }

            // The module the selected step resolved stands out from the ones resolved before it.
            if (this.lastResolvedAtStep.Value is { } atStep && atStep.Module.Id == moduleId)
            {
                stroke = skin(Skin.Graph.Module.Color.ResolutionStepNodeStrokeColor.ResourceKey);
                text = skin(Skin.Graph.Module.Color.ResolutionStepNodeTextFillColor.ResourceKey);
            }

            // Applied last, so a highlighted module's text colour wins even over the step colour.
            if (IsHighlightedModule(moduleId))
            {
                fill = skin(Skin.Graph.Module.Color.SelectedNodeBackgroundColor.ResourceKey);
                text = skin(Skin.Graph.Module.Color.SelectedNodeTextFillColor.ResourceKey);
            }

            node.Attr.Color = stroke;
            node.Attr.FillColor = fill;
            node.Label.FontColor = text;
            // The width depends on the highlightedModules set alone: 2.5 for members and 1 for all
            // others.
            node.Attr.LineWidth = this.highlightedModules.Contains(moduleId) ? 2.5 : 1;
            if (object.ReferenceEquals(node, this.nodeUnderCursor))
            {
                // Math.Max lets hovering widen an ordinary node to 2 without narrowing a
                // highlighted one below 2.5.
                node.Attr.LineWidth = Math.Max(node.Attr.LineWidth, 2);
            }
        }
        catch (Exception e)
        {
            // The node's attributes are written only after all colours are looked up, so a failed
            // lookup leaves its previous styling in place.
            this.logger.Exception(e, "Module relations failed on FormatNode.");
        }
    }

    /// <summary>Gives each node of the graph its module card (compact ones for large graphs), when module cards are on.</summary>
    internal void RegisterNodeCards(Graph graph, bool compact)
    {
        // With cards off, or without a viewer, the nodes keep their default labels.
        if (!PrismSettings.Instance.UseModuleNodeCards || GetViewer() is not { } viewer)
        {
            return;
        }

        var workspaceModules = this.context.Symbols;
        foreach (var node in graph.Nodes)
        {
            if (GraphNodeDataExtensions.nodeData(node) is not { } data)
            {
                continue;
            }
            var moduleId = data.moduleId;
            var resolved = this.resolvedModules.Value.TryFind(moduleId);
            // This uses the same resolved-then-symbols lookup as NodeLabel, so the card and the
            // label show the same module.
            var module = resolved != null ? resolved.Value.Module : workspaceModules?.TryGetModule(moduleId)?.Value;
            var inbound = this.inboundModuleDependencyCount.TryFind(moduleId);
            var outbound = this.outboundModuleDependencyCount.TryFind(moduleId);
            var selected = this.activelySelectedModule;
            // A node counts as connected to the selected module when an edge runs between them in
            // either direction.
            var connected = selected != null && (this.moduleDependencyGraph.TryGetEdge(moduleId, selected.Id, out _) || this.moduleDependencyGraph.TryGetEdge(selected.Id, moduleId, out _));
            // The flag after connected is true only when a module is selected and this node is
            // neither that module nor next to it.
            var cardData = new ModuleNodeCardFactory.ModuleNodeCardData(
                module != null && !string.IsNullOrEmpty(module.Name) ? module.Name : moduleId.ToString(),
                module?.Publisher ?? "",
                module?.Version.ToString() ?? "",
                module?.Target,
                ResolveModuleStatus(moduleId),
                workspaceModules != null && workspaceModules.ContainsModule(moduleId),
                inbound == null ? 0 : inbound.Value,
                outbound == null ? 0 : outbound.Value,
                this.showModuleDegrees,
                null,
                IsTargetVersionMismatched(moduleId),
                this.highlightedModules.Contains(moduleId) || IsHighlightedModule(moduleId),
                connected,
                selected != null && !connected && selected.Id != moduleId,
                this.showModuleLocation && resolved != null && !resolved.Value.Path.IsEmpty ? FSharpOption<string>.Some(resolved.Value.Path.ToString()) : null,
                RoleOf(moduleId, module),
                compact);
            // The creator captures cardData as it is now, so later changes to selection or options
            // only show once the cards are registered again.
            viewer.RegisterLabelCreator(node, drawingObject => ExploreModuleRelations.CreateNodeCard(cardData, drawingObject));
        }
    }

    /// <summary>
    /// System and SystemApplication share the System role, and the Test role is checked only for
    /// ids that are none of the named modules.
    /// </summary>
    internal static ModuleRoleKind RoleOf(Guid moduleId, Module module) =>
        moduleId == Modules.System.Id || moduleId == Modules.SystemApplication.Id ? ModuleRoleKind.System
        : moduleId == Modules.BaseApplication.Id ? ModuleRoleKind.BaseApplication
        : moduleId == Modules.Application.Id ? ModuleRoleKind.Application
        : module?.Test != null ? ModuleRoleKind.Test
        : ModuleRoleKind.Standard;
}

/// <summary>What the module graph's MSAGL nodes and edges carry (their UserData), read typed.</summary>
public static class GraphNodeDataExtensions
{
    /// <summary>A module node's data: the module it draws.</summary>
    public sealed class NodeData(Guid moduleId)
    {
        public readonly Guid moduleId = moduleId;

        /// <summary>
        /// Returns the same value as the public field.
        /// </summary>
        public Guid ModuleId => this.moduleId;
    }

    /// <summary>A dependency edge's data: its dependency magic (None for a direct one) and the version it asks for.</summary>
    public sealed class EdgeData(FSharpOption<DependencyMagic> magic, FSharpOption<string> version)
    {
        public readonly FSharpOption<DependencyMagic> magic = magic;
        public readonly FSharpOption<string> version = version;
    }

    /// <summary>The node's module, or null for a node that draws no module.</summary>
    public static NodeData nodeData(Node node) => node?.UserData is ModuleNodeData data ? new NodeData(data.Id) : null;

    /// <summary>The edge's dependency data; an edge without any reads as a direct dependency with no version.</summary>
    public static EdgeData edgeData(Edge edge) =>
        edge?.UserData is ModuleEdgeData data ? new EdgeData(data.Magic, data.VersionConstraint) : new EdgeData(null, null);

    /// <summary>The module the node draws, or null.</summary>
    public static NodeData ModuleTag(this Node node) => nodeData(node);
}

/// <summary>The module page's log calls: an error with its exception and a message.</summary>
internal static class ModuleGraphLogging
{
    /// <summary>
    /// Both extensions forward to Serilog's Error with the exception and message unchanged.
    /// </summary>
    internal static void Exception(this ILogger logger, Exception exception, string message) => logger.Error(exception, message);

    internal static void LogError(this ILogger logger, Exception exception, string message) => logger.Error(exception, message);
}
