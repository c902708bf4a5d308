/* cSpell: disable */
namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph;

using System;
using System.Threading;
using System.Globalization;
using System.Reactive.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using IcedTasks;
using Vallavan.Basis;
using Vallavan.Basis.Graph;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Serilog;
using Microsoft.Msagl.Core.Geometry;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.Layout.Initial;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.WpfGraphControl;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Layout.MDS;
using Microsoft.Msagl.Layout.Incremental;
using static GraphNodeDataExtensions;
using static WorkspaceExtensions;
using Microsoft.Win32;
using Microsoft.Msagl.Layout.LargeGraphLayout;
using System.Windows.Media;
using Vallavan.Prism.Msagl;
using Color = Microsoft.Msagl.Drawing.Color;
using Http = System.Net.Http;
using static Skin.Graph;
using Node = Microsoft.Msagl.Drawing.Node;
using Edge = Microsoft.Msagl.Drawing.Edge;
using Point = Microsoft.Msagl.Core.Geometry.Point;
using System.Text.Json;
using Module = Vallavan.Workspace.Module;

/// <summary>
/// A  module visualisation of a resolved graph.
/// </summary>
public sealed partial class ModuleDependencyGraphViewModel(WeakReference<WorkspaceViewModel> contextViewModel, IMemorySafeWorkspaceService context, ILogger logger)
    : WindowViewModel("Module Dependency Explorer"), IPrismGraphControlDataContext
{
    /// <summary>
    /// Holds the view-model state behind an MSAGL graph viewer that draws module dependencies: what
    /// is under the mouse, which module is selected, the display toggles, the layout choices and
    /// the progress text. Nearly every setter goes through SetAndThen and, only when the value
    /// actually changed, calls UpdateGraph so the drawn graph is rebuilt from the new settings.
    /// Styling is applied separately per node and per edge through FormatGraph, FormatNode and
    /// FormatEdge, which read the same toggle fields and the selection. The viewer is always
    /// reached through controlRef, which UseGraphControl fills before it subscribes to cursor
    /// events, attaches pointer and layout hooks and triggers the first rebuild. Changing the
    /// resolution step invalidates the step-derived caches before anything reads them again.
    /// </summary>
    internal WeakReference<PrismGraphControl> controlRef;
    internal ObservableCollection<int> resolutionStepIndices;
    internal int selectedResolutionStepIndex;
    internal int lastResolutionStepIndex;
    internal LazyCache<WorkspaceResolutionStep> selectedResolutionStep;
    internal LazyCache<string> selectedResolutionStepEventDescriptor;
    internal LazyCache<FSharpMap<Guid, ResolvedModule>> resolvedModules;
    internal LazyCache<FSharpMap<ModuleRef, RequiredModuleStatus>> unresolvedModules;
    internal LazyCache<FSharpMap<Guid, WorkspaceDiscovery>> unusedModuleDiscoveries;
    internal LazyCache<ResolvedModule> lastResolvedAtStep;
    internal IMultiMap<Guid, ModuleDependency> dependenciesByModuleId;
    internal MutableDirectedLabeledGraph<Guid, ExplorerDependencyType> moduleDependencyGraph;
    internal FSharpMap<Guid, int> outboundModuleDependencyCount;
    internal FSharpMap<Guid, int> inboundModuleDependencyCount;
    internal Node nodeUnderCursor;
    internal Edge edgeUnderCursor;
    internal bool layoutInProgress;
    internal bool renderingInProgress;
    internal bool showSystemMagicDependencies;
    internal bool showPropagatedMagicDependencies;
    internal bool showUnresolvedDependencies;
    internal bool showUnusedDiscoveries;
    internal bool showTestModules;
    internal MsaglGraphLayoutConfig layoutConfig;
    internal LayerDirection computedLayerDirection;
    internal ReadOnlyObservableCollection<ListItemViewModel<RelationalEmphasis>> relationalEmphases;
    internal ListItemViewModel<RelationalEmphasis> selectedRelationalEmphasis;
    internal Color dottedRed;
    internal DrawingObject selectedModuleDrawingObject;
    internal ModuleViewModel activelySelectedModule;
    internal FSharpOption<AttributeBase> selectedObjectAttr;
    internal bool showModuleDegrees;
    internal bool showModuleLocation;
    internal bool showDependencyVersion;
    internal HashSet<Guid> highlightedModules;
    internal int graphUpdateCount;
    internal bool graphUpdateInProgress;
    internal TimeSpan graphUpdateTimeSpan;
    internal TimeSpan layoutElapsed;
    internal TimeSpan renderElapsed;

    #region Viewer
    /**
     Called when the object under the mouse cursor changes.
     It resolves the node or edge under the cursor and sets the node or edge under the mouse cursor appropriately.
     */
    public void UpdateObjectUnderCursor()
    {
        // resolveCursor turns the viewer's current hover target into a CursorObject union, so a
        // node, an edge and anything else are handled as three separate cases.
        var item = MsaglGraphControlOps.resolveCursor(GetViewer());

        if (item is CursorObject.Node node)
        {
            // The edge is cleared before the node is set, so listeners reacting to either
            // property's change notification never see a node and an edge marked as hovered at the
            // same time.
            EdgeUnderCursor = null;
            NodeUnderCursor = node.item;
        }
        else if (item is CursorObject.Edge edge)
        {
            NodeUnderCursor = null;
            EdgeUnderCursor = edge.item;
        }
        else
        {
            // Empty canvas or any other kind of viewer object clears both, which also restyles the
            // previously hovered node through the NodeUnderCursor setter.
            NodeUnderCursor = null;
            EdgeUnderCursor = null;
        }
    }

    /// <summary>
    /// Returns the MSAGL geometry center of the drawn node for <paramref name="moduleId"/>,
    /// or <see langword="null"/> if no node is drawn for that module.
    /// Used to anchor the viewport when the graph is rebuilt (selection change, re-layout).
    /// </summary>
    internal FSharpOption<Tuple<double, double>> TryResolveModulePosition(Guid moduleId)
    {
        // Needs a resolved viewer that already holds a Graph; otherwise returns null, which F#
        // code sees as None.
        if (MsaglGraphControlOps.tryResolveViewer(controlRef) is not FSharpOption<GraphViewer>{ Value: { Graph: { } graph } })
        {
            return null;
        }

        // Linear scan for the first node whose node data carries this module id; a node that has
        // not been laid out yet has no GeometryNode and is treated the same as a missing node.
        if (SeqModule.TryFind(FSharpFunc<Node, bool>.FromConverter(node => GraphNodeDataExtensions.nodeData(node).moduleId == moduleId), graph.Nodes) is not FSharpOption<Node>{ Value: { GeometryNode: { } geometryNode } })
        {
            return null;
        }

        // The centre is in MSAGL geometry coordinates, not screen pixels.
        return FSharpOption<Tuple<double, double>>.Some(new Tuple<double, double>(geometryNode.Center.X, geometryNode.Center.Y));
    }

    /// <summary>
    /// Runs <paramref name="action"/> while keeping the viewport anchored on the node of
    /// <paramref name="anchorModuleId"/>, when that module is drawn.
    /// </summary>
    internal void WithViewportPreserved(FSharpOption<Guid> anchorModuleId, FSharpFunc<Unit, Unit> action)
    {
        // The position is captured once, before the action runs, and is kept as a fallback.
        var capturePoint = anchorModuleId == null ? null : TryResolveModulePosition(anchorModuleId.Value);
        // The anchor function looks the node up again when withPreservedViewport calls it and
        // falls back to capturePoint when that lookup gives null; with no anchor module both give
        // null.
        GraphHostViewport.withPreservedViewport(
            controlRef,
            FSharpFunc<PrismGraphControl.ViewportSnapshot, FSharpOption<Tuple<double, double>>>.FromConverter(_ => anchorModuleId == null ? null : TryResolveModulePosition(anchorModuleId.Value) ?? capturePoint),
            action,
            FSharpFunc<Exception, Unit>.FromConverter(e =>
            {
                // Errors are logged and swallowed, and the converter returns null as F# unit.
                logger.Exception(e, "Failed to preserve viewport while updating module dependency graph.");
                return null;
            }));
    }

    /// <summary>
    /// Null when no viewer can be resolved, so callers must check before using it.
    /// </summary>
    public Graph Graph => GetViewer() is {} viewer ? viewer.Graph : null;

    /// <summary>
    /// Decides the automatic layer direction based on module count and whether
    /// per-module location is shown. Small graphs without location labels use
    /// <see cref="LayerDirection.TB"/> for a compact vertical layout; everything
    /// else uses <see cref="LayerDirection.LR"/>.
    /// </summary>
    public void RecomputeLayoutDirection(FSharpOption<Graph> graph = null)
    {
        // An explicit graph argument wins over the viewer's current graph; when neither exists
        // nothing changes, ComputedLayerDirection included.
        if ((graph != null ? graph.Value : Graph) is {} graphResolved)
        {
            var choice = layoutConfig.selectedLayerDirection.Value;

            switch (choice)
            {
                case { IsAuto: true }:
                    // Example: 5 modules with location hidden gives TB; 8 modules gives LR; 3
                    // modules with location labels shown also gives LR.
                    var maybeTopToBottom = context.Symbols.ModuleCount < 8 && !showModuleLocation;
                    graphResolved.Attr.LayerDirection = maybeTopToBottom ? LayerDirection.TB : LayerDirection.LR;
                    break;
                default:
                    // A non-Auto choice is mapped straight to the MSAGL direction, without regard
                    // to module count.
                    graphResolved.Attr.LayerDirection = MsaglGraphLayoutConfigModule.toLayerDirection(choice);
                    break;
            }

            // Storing the applied direction raises change notifications for
            // ComputedLayerDirectionSymbol through its setter.
            ComputedLayerDirection = graphResolved.Attr.LayerDirection;
        }
    }

    /// <summary>
    /// Walks every node and edge in the graph and applies the matching MSAGL style/colors,
    /// keyed off module roles (system, application, test, propagator, artificial, …), the
    /// currently highlighted module, and any selected version/dependency overlays.
    /// </summary>
    public void FormatGraph(FSharpOption<Graph> graph = null)
    {
        try
        {
            // Every node goes through FormatNode and every edge through FormatEdge; an exception
            // from either stops the walk, leaving the remaining objects with their earlier style.
            GraphStyler.formatEach(
                graph != null ? graph.Value : Graph,
                FSharpFunc<Node, Unit>.FromConverter(node =>
                {
                    FormatNode(node);
                    return null;
                }),
                FSharpFunc<Edge, Unit>.FromConverter(edge =>
                {
                    FormatEdge(edge);
                    return null;
                }));
        }
        catch (Exception e)
        {
            // Formatting failures are logged rather than rethrown, so a styling fault never breaks
            // the graph update that called it.
            logger.Exception(e, "Module relations error on FormatGraph.");
            return;
        }
    }
    #endregion

    #region Graph navigation
    public bool HasNodeUnderCursor => NodeUnderCursor != null;
    public bool HasEdgeUnderCursor => EdgeUnderCursor != null;

    public Node NodeUnderCursor
    {
        get => nodeUnderCursor;
        set
        {
            // Reference equality, not value equality, decides whether the hovered node changed;
            // setting the same node again does nothing.
            if (object.ReferenceEquals(nodeUnderCursor, value)) return;

            var old = nodeUnderCursor;
            nodeUnderCursor = value;
            // Both the previous and the new node are restyled, so the hover styling is removed
            // from one and applied to the other.
            if (old != null) FormatNode(old);
            if (value != null) FormatNode(value);

            OnPropertyChanged();
            // CurrentModule, HasCurrentModule and ConnectionUnderCursor are computed from the
            // hover state, so they are notified along with it; NavigateToUriCommand is notified so
            // bindings fetch a fresh command.
            OnPropertyChanged(nameof(CurrentModule));
            OnPropertyChanged(nameof(HasCurrentModule));
            OnPropertyChanged(nameof(NavigateToUriCommand));
            OnPropertyChanged(nameof(ConnectionUnderCursor));
            OnPropertyChanged(nameof(HasNodeUnderCursor));
            OnPropertyChanged(nameof(HasEdgeUnderCursor));
        }
    }

    /// <summary>
    /// The module id of the hovered node, or null when no node is hovered.
    /// </summary>
    public FSharpOption<Guid> ModuleUnderCursor => NodeUnderCursor != null ? FSharpOption<Guid>.Some(GraphNodeDataExtensions.nodeData(NodeUnderCursor).moduleId) : null;

    // Currently selected module is separate from hovering in graph.
    public ModuleViewModel ActiveSelectedModule
    {
        get => activelySelectedModule;
        set
        {
            // SetAndThen returns true only when the value changed, so selecting the already
            // selected module does not rebuild the graph.
            if (SetAndThen(ref activelySelectedModule, value))
            {
                // The newly selected module is the viewport anchor; clearing the selection gives
                // no anchor.
                var anchor = value == null ? null : FSharpOption<Guid>.Some(value.Id);
                WithViewportPreserved(anchor, FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    OnPropertyChanged(nameof(ActiveSelectedModule));
                    // Notification and rebuild run inside WithViewportPreserved, so the rebuilt
                    // graph keeps the selected module's node where it was on screen when it can be
                    // found.
                    UpdateGraph(null);
                    return null;
                }));
            }
        }
    }

    public bool HasCurrentModule => CurrentModule != null;

    /// <summary>
    /// Hovering takes precedence: while a node is under the cursor this returns that module's
    /// definition, and the selected module is returned only when nothing is hovered.
    /// </summary>
    public ModuleViewModel CurrentModule => ModuleUnderCursor is {} id
        ? MemoryManagement.resolve(contextViewModel).GetModuleDefinitionOrDefault(id.Value)
        : activelySelectedModule;

    public Edge EdgeUnderCursor
    {
        get => edgeUnderCursor;
        set
        {
            // On change, notifies every property derived from the hovered edge, including its
            // source, target, magic kind and version.
            if (SetAndThen(ref edgeUnderCursor, value))
            {
                OnPropertyChanged(nameof(ModuleUnderCursor));
                OnPropertyChanged(nameof(ConnectionUnderCursor));
                OnPropertyChanged(nameof(HasNodeUnderCursor));
                OnPropertyChanged(nameof(HasEdgeUnderCursor));
                OnPropertyChanged(nameof(EdgeUnderCursorSource));
                OnPropertyChanged(nameof(EdgeUnderCursorTarget));
                OnPropertyChanged(nameof(EdgeUnderCursorMagic));
                OnPropertyChanged(nameof(EdgeUnderCursorVersion));
            }
        }
    }

    /// <summary>
    /// Pair of (source module id, target module id) for the hovered edge, or null when no edge is
    /// hovered.
    /// </summary>
    public FSharpOption<Tuple<Guid, Guid>> ConnectionUnderCursor => HasEdgeUnderCursor ? FSharpOption<Tuple<Guid, Guid>>.Some(new Tuple<Guid, Guid>(GraphNodeDataExtensions.nodeData(EdgeUnderCursor.SourceNode).moduleId, GraphNodeDataExtensions.nodeData(EdgeUnderCursor.TargetNode).moduleId)) : null;

    /// <summary>
    /// Source and target are resolved through the workspace view model held by contextViewModel,
    /// using the module ids stored in node data.
    /// </summary>
    public ModuleViewModel EdgeUnderCursorSource => edgeUnderCursor != null ? MemoryManagement.resolve(contextViewModel).GetModuleDefinitionOrDefault(GraphNodeDataExtensions.nodeData(edgeUnderCursor.SourceNode).moduleId) : null;
    public ModuleViewModel EdgeUnderCursorTarget => edgeUnderCursor != null ? MemoryManagement.resolve(contextViewModel).GetModuleDefinitionOrDefault(GraphNodeDataExtensions.nodeData(edgeUnderCursor.TargetNode).moduleId) : null;
    /// <summary>
    /// Example: an edge with no magic shows "Direct"; magic that is neither Application nor
    /// Propagated shows "System"; with no hovered edge the text is empty.
    /// </summary>
    public string EdgeUnderCursorMagic => edgeUnderCursor != null
        ? GraphNodeDataExtensions.edgeData(edgeUnderCursor).magic is { } magic
            ? magic.Value switch
            {
                { IsApplication: true } => "Application",
                { IsPropagated: true } => "Propagated",
                _ => "System",
            }
            : "Direct"
        : "";
    /// <summary>
    /// Empty when no edge is hovered or the hovered edge carries no version.
    /// </summary>
    public string EdgeUnderCursorVersion => edgeUnderCursor != null ? GraphNodeDataExtensions.edgeData(edgeUnderCursor).version is { } version ? version.Value : "" : "";

    #endregion

    /**
     * Set whether the node should display a badge with the module's degree (inbound/outbound).
     */
    public bool ShowModuleDegrees
    {
        get => showModuleDegrees;
        set
        {
            // Each display toggle below follows the same rule: only a real change rebuilds the
            // graph, because FormatNode and FormatEdge read these fields while restyling.
            if (SetAndThen(ref showModuleDegrees, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool ShowDependencyVersion
    {
        get =>showDependencyVersion;
        set
        {
            if (SetAndThen(ref showDependencyVersion, value))
            {
                // FormatEdge reads this flag to decide whether edge labels get the small bold font
                // and role-specific text colors.
                UpdateGraph();
            }
        }
    }

    public bool ShowModuleLocation
    {
        get => showModuleLocation;
        set
        {
            if (SetAndThen(ref showModuleLocation, value))
            {
                // Also affects RecomputeLayoutDirection, where shown location labels rule out the
                // automatic top-to-bottom layout.
                UpdateGraph();
            }
        }
    }

    /// <summary>
    /// Replaces the whole set with a copy of the given ids; this neither raises change
    /// notifications nor rebuilds or restyles the graph.
    /// </summary>
    public void HighlightModules(IEnumerable<Guid> modules)
    {
        highlightedModules = [..modules];
    }

    public HashSet<Guid> HighlightedModules => highlightedModules;

    /// <summary>
    /// Returns the first viewer entity that ExploreModuleRelations.TryFindModuleEntity matches to
    /// the module, or null when none matches.
    /// </summary>
    internal FSharpOption<IViewerObject> TryFindViewerEntity(Guid moduleId) =>
        SeqModule.TryPick(FSharpFunc<IViewerObject, FSharpOption<IViewerObject>>.FromConverter(obj => ExploreModuleRelations.TryFindModuleEntity(moduleId, obj)), GetViewer().Entities);

    public void UpdateObjectMarking(Guid moduleId, MarkingChoice marking)
    {
        // Unknown or undrawn modules are ignored silently.
        if (TryFindViewerEntity(moduleId) is not FSharpOption<IViewerObject>{ Value: { } viewerEntity })
        {
            return;
        }

        // Only MarkingChoice.Marked counts as marked; every other choice means unmarked.
        var wantMarked = marking.Equals(MarkingChoice.Marked);
        // The layout editor is called only when the entity's drag marking differs from the wanted
        // state, so repeated calls with the same marking do nothing.
        if (viewerEntity.MarkedForDragging != wantMarked)
        {
            if (wantMarked)
            {
                GetViewer().LayoutEditor.TryToStartDraggingForOurDragObject(viewerEntity);
            }
            else
            {
                GetViewer().LayoutEditor.DoNotDragThisObject(viewerEntity);
            }
        }
    }

    public bool IsHighlightedModule(Guid moduleId)
    {
        // Compares against the selected module only; the HighlightedModules set plays no part
        // here.
        return ActiveSelectedModule is not null && moduleId.Equals(activelySelectedModule.Id);
    }

    public ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> Layouts => layoutConfig.layouts;

    public ListItemViewModel<MsaglLayoutKind> SelectedLayout
    {
        get => layoutConfig.selectedLayout;

        set
        {
            // The ref points into layoutConfig, so the selection is stored in the shared layout
            // configuration rather than in a field of this class.
            if (SetAndThen(ref layoutConfig.selectedLayout, value))
            {
                OnPropertyChanged();
                UpdateGraph();
            }
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>> EdgeRoutings => layoutConfig.edgeRoutings;

    public ListItemViewModel<EdgeRoutingChoice> SelectedEdgeRouting
    {
        get => layoutConfig.selectedEdgeRouting;

        set
        {
            if (SetAndThen(ref layoutConfig.selectedEdgeRouting, value))
            {
                OnPropertyChanged();
                UpdateGraph();
            }
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> LayerDirections => layoutConfig.layerDirections;

    public ListItemViewModel<LayerDirectionChoice> SelectedLayerDirection
    {
        get => layoutConfig.selectedLayerDirection;

        set
        {
            if (SetAndThen(ref layoutConfig.selectedLayerDirection, value))
            {
                // The Auto flag is derived from this selection, so it is notified before the graph
                // is rebuilt.
                OnPropertyChanged(nameof(IsSelectedLayerDirectionAuto));
                UpdateGraph();
            }
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<RelationalEmphasis>> RelationalEmphases => relationalEmphases;

    public ListItemViewModel<RelationalEmphasis> SelectedRelationalEmphasis
    {
        get => selectedRelationalEmphasis;

        set
        {
            if (SetAndThen(ref selectedRelationalEmphasis, value))
            {
                UpdateGraph();
            }
        }
    }

    /// <summary>
    /// True when the selected direction choice equals Auto, which is the case in which
    /// RecomputeLayoutDirection chooses the direction from the module count.
    /// </summary>
    public bool IsSelectedLayerDirectionAuto => layoutConfig.selectedLayerDirection.Value.Equals(LayerDirectionChoice.Auto);

    public LayerDirection ComputedLayerDirection
    {
        get => computedLayerDirection;
        set
        {
            if (SetAndThen(ref computedLayerDirection, value))
            {
                OnPropertyChanged(nameof(ComputedLayerDirectionSymbol));
            }
        }
    }

    /// <summary>
    /// Each computed direction maps to a single glyph for display; any value not listed falls back
    /// to the glyph used for BT.
    /// </summary>
    public string ComputedLayerDirectionSymbol => computedLayerDirection switch
    {
        LayerDirection.TB => "\uF0AE",
        LayerDirection.LR => "\uF0AF",
        LayerDirection.BT => "\uF0AD",
        LayerDirection.RL => "\uF0B0",
        _ => "\uF0AD",
    };

    public ObservableCollection<int> ResolutionStepIndices => resolutionStepIndices;

    public int SelectedResolutionStepIndex
    {
        get => selectedResolutionStepIndex;
        set
        {
            // Order matters: the caches are invalidated first, then the descriptor is notified so
            // bindings read a value for the new step, and only then is the graph rebuilt.
            if (SetAndThen(ref selectedResolutionStepIndex, value))
            {
                resolutionStepUpdated();
                OnPropertiesChanged([nameof(SelectedResolutionStepEventDescriptor)]);
                UpdateGraph();
            }
        }
    }

    /// <summary>
    /// Read through the lazy cache, so the value comes from whatever step is selected when this is
    /// read.
    /// </summary>
    public string SelectedResolutionStepEventDescriptor => selectedResolutionStepEventDescriptor.Value;

    public int LastResolutionStepIndex => lastResolutionStepIndex;

    public bool ShowSystemMagicDependencies
    {
        get => showSystemMagicDependencies;
        set
        {
            // Each of the filter toggles below changes which modules and edges the rebuilt graph
            // includes, so a change always leads to UpdateGraph.
            if (SetAndThen(ref showSystemMagicDependencies, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool ShowPropagatedMagicDependencies
    {
        get => showPropagatedMagicDependencies;
        set
        {
            if (SetAndThen(ref showPropagatedMagicDependencies, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool ShowUnresolvedDependencies
    {
        get => showUnresolvedDependencies;
        set
        {
            if (SetAndThen(ref showUnresolvedDependencies, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool ShowUnusedDiscoveries
    {
        get => showUnusedDiscoveries;
        set
        {
            if (SetAndThen(ref showUnusedDiscoveries, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool ShowTestModules
    {
        get => showTestModules;
        set
        {
            if (SetAndThen(ref showTestModules, value))
            {
                UpdateGraph();
            }
        }
    }

    public bool GraphUpdateInProgress
    {
        get => graphUpdateInProgress;
        set
        {
            // These progress setters notify StatusText because it is computed from all of them.
            if (SetAndThen(ref graphUpdateInProgress, value))
            {
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    public TimeSpan GraphUpdateTimeSpan
    {
        get => graphUpdateTimeSpan;
        set
        {
            if (SetAndThen(ref graphUpdateTimeSpan, value))
            {
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    public TimeSpan LayoutElapsed
    {
        get => layoutElapsed;
        set
        {
            if (SetAndThen(ref layoutElapsed, value))
            {
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    public TimeSpan RenderElapsed
    {
        get => renderElapsed;
        set
        {
            if (SetAndThen(ref renderElapsed, value))
            {
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    public string StatusText
    {
        get
        {
            // The non-idle branches read viewer.Graph without a null check, so they depend on a
            // viewer with a graph whenever one of those flags is set or an update has completed.
            var viewer = GetViewer();

            // Checked in priority order: update, then render, then layout, then finished. Example:
            // with both GraphUpdateInProgress and LayoutInProgress set, the text is the "(1/3)"
            // one.
            if (GraphUpdateInProgress) return "Updating graph… (1/3)";
            else if (RenderingInProgress) return $"Graph render ({viewer.Graph.NodeCount} nodes; {viewer.Graph.EdgeCount} edges)… (3/3)";
            else if (LayoutInProgress) return $"Graph layout ({viewer.Graph.NodeCount} nodes; {viewer.Graph.EdgeCount} edges)… (2/3)";
            else if (graphUpdateCount > 0) return $"Done ({viewer.Graph.NodeCount} nodes; {viewer.Graph.EdgeCount} edges; update {graphUpdateTimeSpan.TotalSeconds.ToString("F3", CultureInfo.InvariantCulture)} seconds)";
            else return "Idle";
        }
    }

    public int ModuleCount
    {
        get
        {
            var viewer = GetViewer();

            if (viewer != null && viewer.Graph != null)
            {
                // Counts every drawn node, whatever kind of module it stands for; 0 when there is
                // no viewer or graph.
                return viewer.Graph.NodeCount;
            }

            return 0;
        }
    }

    public int EdgeCount
    {
        get
        {
            var viewer = GetViewer();

            if (viewer != null && viewer.Graph != null)
            {
                // 0 when there is no viewer or graph, matching ModuleCount.
                return viewer.Graph.EdgeCount;
            }

            return 0;
        }
    }

    public int UnresolvedCount
    {
        get
        {
            try
            {
                // Reading the cache may compute it; any failure there shows as 0 instead of
                // propagating into a binding.
                return unresolvedModules.Value.Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    public int UnusedDiscoveryCount
    {
        get
        {
            try
            {
                // Same fallback as UnresolvedCount: any error while reading the cache gives 0.
                return unusedModuleDiscoveries.Value.Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Marks the viewer entity for <paramref name="moduleId"/> as needing a redraw,
    /// so its node style/marker reflects the new resolution state.
    /// </summary>
    internal void InvalidateModule(Guid moduleId)
    {
        // Modules without a drawn entity are skipped, so invalidating an undrawn module is a
        // no-op.
        var entity = TryFindViewerEntity(moduleId);

        if (entity == null)
        {
            return;
        }

        var viewerObj = entity.Value;

        // Only this one viewer object is invalidated, not the whole graph.
        GetViewer().Invalidate(viewerObj);
    }

    internal void RestoreSelectedObjAttr()
    {
        // Hands selectedModuleDrawingObject and the saved attribute in selectedObjectAttr to
        // restoreSavedAttr.
        MsaglGraphControlOps.restoreSavedAttr(selectedModuleDrawingObject, selectedObjectAttr);
    }

    /// <summary>
    /// Returns whether the version constraints onto <paramref name="targetId"/> conflict,
    /// no module was picked for <paramref name="targetId"/>, or the picked module's version
    /// differs from an exact version constraint.
    /// Used to flag failed/backtracked resolution candidates.
    /// </summary>
    internal bool IsTargetVersionMismatched(Guid targetId)
    {
        try
        {
            // A target that is not among the discovered modules is never flagged.
            if (!context.Symbols.DiscoveryModules.TryGetValue(ModuleRef.NewModuleId(targetId), out var discovery))
            {
                return false;
            }

            var resolvedConstraint = discovery.VersionConstraints.ExceptIntrinsic.Resolve;

            // Constraints that cannot be combined into one result count as a mismatch before the
            // resolved module is even looked up.
            if (resolvedConstraint.IsError)
            {
                return true;
            }

            // Looks in the modules resolved at the currently selected step; a target not resolved
            // there counts as a mismatch.
            var moduleResolved = resolvedModules.Value.TryFind(targetId);

            if (moduleResolved == null)
            {
                return true;
            }

            // Example: an Exact constraint on 2.0 with 2.1 resolved is a mismatch; AtLeast, and
            // any other constraint kind, never is.
            return resolvedConstraint.ResultValue switch
            {
                VersionConstraint.AtLeast => false,
                VersionConstraint.Exact exact => exact.specificVersion != moduleResolved.Value.Version,
                _ => false,
            };
        }
        catch (Exception)
        {
            // Any exception during the check means not mismatched, so the edge keeps its normal
            // style.
            return false;
        }
    }

    public void FormatEdge(Edge edge)
    {
        // A null edge is ignored.
        if (edge == null)
            return;

        try
        {
            // Baseline width and default color come first; the magic branch, then the mismatch
            // overlay, then the selection emphasis override them in that order, so the last one
            // that applies wins.
            edge.Attr.LineWidth = 1;
            edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Color.DefaultEdgeStrokeColor.ResourceKey);

            if (showDependencyVersion)
            {
                edge.Label.FontSize = 8;
                edge.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Bold;
            }

            // Switches on the edge's magic kind: System, Application, any other magic value
            // (styled as propagated), and no magic at all (the default branch for direct
            // dependencies).
            switch (GraphNodeDataExtensions.edgeData(edge).magic?.Value)
            {
                case { IsSystem: true }:
                    edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.SystemEdgeStrokeColor.ResourceKey);
                    edge.Attr.AddStyle(Microsoft.Msagl.Drawing.Style.Dashed);
                    // System edges are drawn dashed at half width, with the arrowhead length
                    // halved from its current value.
                    edge.Attr.ArrowheadLength *= 0.5;
                    edge.Attr.LineWidth = 0.5;

                    if (showDependencyVersion)
                    {
                        edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.SystemEdgeTextFillColor.ResourceKey);
                    }
                    break;
                case { IsApplication: true }:
                    edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ApplicationEdgeStrokeColor.ResourceKey);

                    if (showDependencyVersion)
                    {
                        edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ApplicationEdgeTextFillColor.ResourceKey);
                    }
                    break;
                case { }:
                    edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.PropagatedEdgeStrokeColor.ResourceKey);
                    edge.Attr.AddStyle(Microsoft.Msagl.Drawing.Style.Dotted);

                    if (showDependencyVersion)
                    {
                        edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.PropagatedEdgeTextFillColor.ResourceKey);
                    }
                    break;
                default:
                    // Direct edges are tried in this order: target is the Application module,
                    // source is the Artificial module, target has no module known to the symbols,
                    // and finally coloring by the target's role.
                    if (GraphNodeDataExtensions.nodeData(edge.TargetNode).moduleId == Modules.Application.Id)
                    {
                        edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ApplicationIsEdgeTargetStrokeColor.ResourceKey);

                        if (showDependencyVersion)
                        {
                            edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ApplicationIsEdgeTargetTextFillColor.ResourceKey);
                        }
                    }
                    else if (GraphNodeDataExtensions.nodeData(edge.SourceNode).moduleId == Modules.Artificial.Id)
                    {
                        edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ArtificialIsEdgeSourceStrokeColor.ResourceKey);

                        if (showDependencyVersion)
                        {
                            edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ArtificialIsEdgeSourceTextFillColor.ResourceKey);
                        }
                    }
                    else if (context.Symbols.TryGetModule(GraphNodeDataExtensions.nodeData(edge.TargetNode).moduleId) is not {Value: { } moduleInEdgeOrDefault})
                    {
                        // Dependency onto a hypothesised (unallocated) module — no known metadata yet.
                        edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.UnknownIsEdgeTargetStrokeColor.ResourceKey);
                        edge.Attr.AddStyle(Microsoft.Msagl.Drawing.Style.Dashed);

                        if (showDependencyVersion)
                        {
                            edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.UnknownIsEdgeTargetTextFillColor.ResourceKey);
                        }
                    }
                    else
                    {
                        // Regular module (test / propagator / standard / sys) — color by role.
                        var role = moduleInEdgeOrDefault.Id switch
                        {
                            var v when v == Modules.System.Id => ModuleRoleKind.System,
                            {} v when v == Modules.SystemApplication.Id => ModuleRoleKind.System,
                            {} v when v == Modules.BaseApplication.Id => ModuleRoleKind.BaseApplication,
                            {} v when v == Modules.Application.Id => ModuleRoleKind.Application,
                            _ when moduleInEdgeOrDefault.Test is not null => ModuleRoleKind.Test,
                            _ => ModuleRoleKind.Standard,
                        };

                        // Only the color from roleInfo is used; it is copied channel by channel
                        // into an MSAGL color.
                        var (roleColor, _) = ModuleNodeCardFactory.roleInfo(role);
                        edge.Attr.Color = new Microsoft.Msagl.Drawing.Color(roleColor.R, roleColor.G, roleColor.B);

                        // A propagator target overrides the role color with the propagator color.
                        if (WorkspaceModuleExtensions.isPropagator(moduleInEdgeOrDefault))
                        {
                            edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.KnownDependencyPropagatorIsEdgeTargetStrokeColor.ResourceKey);

                            if (showDependencyVersion)
                            {
                                edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.KnownDependencyPropagatorIsEdgeTargetTextFillColor.ResourceKey);
                            }
                        }
                    }
                    break;
            }

            // Targets whose version check fails get the rejected-candidate style on top of
            // whatever was set above; width is raised to at least 1.75, so for example a 0.5
            // system edge becomes 1.75 while a wider edge keeps its width.
            if ((edge.TargetNode is not null) && GraphNodeDataExtensions.nodeData(edge.TargetNode) is {} targetModuleIdOrDefault && IsTargetVersionMismatched(targetModuleIdOrDefault.moduleId))
            {
                edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.RejectedCandidateEdgeStrokeColor.ResourceKey);
                edge.Attr.AddStyle(Microsoft.Msagl.Drawing.Style.Dashed);
                edge.Attr.LineWidth = Math.Max(edge.Attr.LineWidth, 1.75);

                if (showDependencyVersion && edge.Label is not null)
                {
                    edge.Label.FontColor = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.RejectedCandidateEdgeTextFillColor.ResourceKey);
                }
            }

            // Without a selected module no relational emphasis applies, so the styling above is
            // final.
            if (activelySelectedModule is null)
                return;

            // selectedRelationalEmphasis must be set whenever a module is selected, as its Value
            // is read without a null check.
            var emphasis = selectedRelationalEmphasis.Value;

            // Edges into the selected module are checked first, so with the "selected or on"
            // emphasis an edge whose target is the selected module always gets the target colors,
            // even if its source is selected too.
            if ((emphasis.IsDependsOnlyOnSelected || emphasis.IsDependsOnSelectedOrOn) && GraphNodeDataExtensions.nodeData(edge.TargetNode).moduleId == activelySelectedModule.Id)
            {
                edge.Attr.LineWidth = 2;
                edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ActivelySelectedIsEdgeTargetStrokeColor.ResourceKey);
                edge.Attr.ArrowheadLength = 16;
            }
            else if ((emphasis.IsDependsOnOnlySelected || emphasis.IsDependsOnSelectedOrOn) && GraphNodeDataExtensions.nodeData(edge.SourceNode).moduleId == activelySelectedModule.Id)
            {
                edge.Attr.LineWidth = 2;
                edge.Attr.Color = SkinColors.lookupMsaglColor(Skin.Graph.Module.Color.ActivelySelectedIsEdgeSourceStrokeColor.ResourceKey);
                edge.Attr.ArrowheadLength = 16;
            }
        }
        catch (Exception e)
        {
            // Formatting errors are logged per edge and do not stop FormatGraph from styling the
            // remaining objects.
            logger.Exception(e, "Module relations failed on FormatEdge.");
        }
    }

    // This method can change the node rendering.
    internal bool OverrideNodeRendering(Node node, object graphics)
    {
        // Returns false for every node; the graphics argument is not used.
        return false;
    }

    /// <summary>
    /// Classifies <paramref name="moduleId"/> for node styling: unused, unresolved, resolved, or
    /// no-known-metadata.
    /// </summary>
    internal ModuleNodeStatus ResolveModuleStatus(Guid moduleId)
    {
        // Both lookups run before the unused check, even when the result ends up being
        // UnusedDiscovery.
        var resolved = resolvedModules.Value.TryFind(moduleId);
        var moduleLookup = context.Symbols.TryGetModule(moduleId);

        // An unused discovery takes precedence over any resolved or known-module status.
        if (unusedModuleDiscoveries.Value.ContainsKey(moduleId))
        {
            return ModuleNodeStatus.UnusedDiscovery;
        }

        // Otherwise the status comes from the resolved module at the current step and the symbol
        // lookup, with null passed as the last argument.
        return ExploreModuleRelations.resolveModuleNodeStatus(moduleId, resolved, moduleLookup, null);
    }

    public bool LayoutInProgress
    {
        get => layoutInProgress;
        set
        {
            if (SetAndThen(ref layoutInProgress, value))
            {
                // The inverse property and the status text are both derived, so both are notified
                // on every change.
                OnPropertyChanged(nameof(LayoutNotInProgress));
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    public bool LayoutNotInProgress
    {
        get => !LayoutInProgress;
        // Setting the inverse writes through LayoutInProgress, so its notifications fire as well.
        set => LayoutInProgress = !value;
    }

    public bool RenderingInProgress
    {
        get => renderingInProgress;
        set
        {
            if (SetAndThen(ref renderingInProgress, value))
            {
                OnPropertyChanged(nameof(StatusText));
            }
        }
    }

    /// <summary>
    /// Each read of these command properties builds a new command object through Command.Sync;
    /// SaveToPngFileCommand passes no can-execute function.
    /// </summary>
    public IRelayCommand<object> NavigateToUriCommand => Command.Sync(ExploreModuleRelations.navigateToUriAction<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(ExploreModuleRelations.navigateToCanExecute<object>()));
    public IRelayCommand<object> UpdateCommand => Command.Sync(ExploreModuleRelations.updateGraphAction<object>(this), FSharpOption<FSharpFunc<object, bool>>.Some(ExploreModuleRelations.updateGraphCanExecute<object>(this)));
    public IRelayCommand<object> SaveToPngFileCommand => Command.Sync(ExploreModuleRelations.saveGraphAsPngAction<object>(this), null);

    void IPrismGraphControlDataContext.UseGraphControl(PrismGraphControl control, CancellationToken cancellationToken)
    {
        // controlRef must be set first, since GetViewer and every later viewer lookup resolve
        // through it.
        controlRef.SetTarget(control);

        var viewer = control.GraphViewer;
        // Adapts the viewer's cursor-change event into an observable; the subscription is removed
        // when cancellationToken is cancelled, and each event only triggers
        // UpdateObjectUnderCursor, which queries the cursor itself.
        Observable.FromEvent<EventHandler<ObjectUnderMouseCursorChangedEventArgs>, ObjectUnderMouseCursorChangedEventArgs>(
                handler => (_, args) => handler(args),
                handler => viewer.ObjectUnderMouseCursorChanged += handler,
                handler => viewer.ObjectUnderMouseCursorChanged -= handler)
            .Subscribe(_ => UpdateObjectUnderCursor(), cancellationToken);

        // A click selects (or unselects) the module under the cursor, a right click offers its
        // menu, and the layout's start and end drive the progress shown.
        GraphHostInteractions.attach(control, cancellationToken, new GraphHostHooks(
            FSharpFunc<FSharpOption<IViewerObject>, Unit>.FromConverter(_ => null),
            FSharpFunc<GraphHostPointer, Unit>.FromConverter(pointer => { ExploreModuleRelations.OnGraphHostPointer(this, pointer); return null; }),
            FSharpFunc<GraphHostPointer, Unit>.FromConverter(pointer => { ExploreModuleRelations.OnGraphHostPointer(this, control, pointer); return null; }),
            FSharpFunc<GraphHostPointer, Unit>.FromConverter(_ => null),
            FSharpFunc<Unit, Unit>.FromConverter(_ => { ExploreModuleRelations.BeginLayout(this); return null; }),
            FSharpFunc<Unit, Unit>.FromConverter(_ => { ExploreModuleRelations.EndLayout(this); return null; })));

        // The first rebuild runs only after the event subscription and the hooks are attached.
        UpdateGraph();
    }

    internal void resolutionStepUpdated()
    {
        // Invalidates every cache derived from the selected step together, so no value from the
        // previous step is served alongside values from the new one.
        selectedResolutionStep.Invalidate();
        resolvedModules.Invalidate();
        unresolvedModules.Invalidate();
        unusedModuleDiscoveries.Invalidate();
        lastResolvedAtStep.Invalidate();
        selectedResolutionStepEventDescriptor.Invalidate();
    }

    #region Internal properties
    /// <summary>
    /// Every viewer access in this class goes through controlRef via resolveViewer.
    /// </summary>
    internal GraphViewer GetViewer() => MsaglGraphControlOps.resolveViewer(controlRef);
    #endregion
}
