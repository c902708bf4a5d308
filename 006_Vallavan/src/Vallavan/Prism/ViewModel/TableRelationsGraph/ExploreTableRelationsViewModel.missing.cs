using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Helpers;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
    // The table relations page's construction and its graph: the explored relations, which of
    // their objects are included, the graph drawn from them, and the selections of the graph and
    // the lists kept in step.
    public sealed partial class ExploreTableRelationsViewModel
    {
        /// <summary>The handler waiting for the drawn graph's layout to end, if any.</summary>
        private EventHandler pendingLayoutComplete;

        static ExploreTableRelationsViewModel()
        {
            coreRelationKinds = new[] { ObjectDependencyKind.StructuralApplicationObjectReference };
            readingRelationKinds = new[]
            {
                ObjectDependencyKind.StructuralAction,
                ObjectDependencyKind.LogicalInvocation,
                ObjectDependencyKind.LogicalRecordAccess,
                ObjectDependencyKind.NoneApplicationObjectReference,
            };
        }

        /// <summary>
        /// The page of the origin object's relations: the workspace, the title, the origin's
        /// symbol, and what brings the workspace's window back to the front (after navigating).
        /// </summary>
        public ExploreTableRelationsViewModel(IMemorySafeWorkspaceService context, string title, int origin, FSharpFunc<Unit, Unit> shiftIntoForeground)
            : base(title)
        {
            this.context = context;
            this.origin = origin;
            this.shiftIntoForeground = shiftIntoForeground;
            this.@this = new FSharpRef<ExploreTableRelationsViewModel>(this);
            this.logger = Log.ForContext<ExploreTableRelationsViewModel>();
            this.xamlResources = context.Application.WindowService;
            this.enforceInvariant = false;
            this.nodeEqualityComparer = EqualityComparer<ObjectGraphNode>.Default;
            this.exploredDependencyGraphBuilder = new ObjectDependencyGraphBuilder();
            this.exploredDependencyGraph = ObjectDependencyGraph.Empty;
            this.history = new List<ObjectGraphNode>();
            this.graphControlRef = new WeakReference<PrismGraphControl>(null);
            this.backEdgeHighlighters = new Dictionary<string, FSharpEvent<Tuple<string, FSharpOption<string>>>>(StringComparer.OrdinalIgnoreCase);
            this.navBackStack = new Stack<string>();
            this.navForwardStack = new Stack<string>();
            this.navHistoryChanged = new FSharpEvent<Unit>();
            this.layoutConfig = MsaglGraphLayoutConfigModule.create(
                FuncConvert.FromFunc<MsaglLayoutKind, bool>(kind => kind.Equals(MsaglLayoutKind.Layered) || kind.Equals(MsaglLayoutKind.Mds)),
                MsaglLayoutKind.Layered,
                Microsoft.Msagl.Core.Routing.EdgeRoutingMode.SugiyamaSplines,
                MsaglGraphLayoutConfigModule.layerDirections,
                LayerDirectionChoice.Auto);
            this.includedObjects = new HashSet<ObjectGraphNode>(this.nodeEqualityComparer);
            this.excludedObjects = new HashSet<ObjectGraphNode>(this.nodeEqualityComparer);
            this.includedObjectViewModels = new ObservableCollection<GraphObjectReferenceViewModel>();
            this.excludedObjectViewModels = new ObservableCollection<GraphObjectReferenceViewModel>();
            this.includedObjectsView = new ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>>(this.includedObjectViewModels);
            this.excludedObjectsView = new ListCollectionView<GraphObjectReferenceViewModel, ObservableCollection<GraphObjectReferenceViewModel>>(this.excludedObjectViewModels);
            this.includedSelectedObjects = new HashSet<ObjectGraphNode>(this.nodeEqualityComparer);
            this.excludedSelectedObjects = new HashSet<ObjectGraphNode>(this.nodeEqualityComparer);
            this.nodeFormattingEnabled = true;
            this.detailedLabels = true;
            this.highlightedObjects = new HashSet<ObjectGraphNode>(this.nodeEqualityComparer);
            this.showSubtitle = true;
            this.expandedCards = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The origin is in the graph from the start, also when it has no relation to show.
            this.IncludeNewObject(ObjectGraphNode.NewSymbolic(origin));
        }

        /// <summary>
        /// Adds an object seen for the first time to the included objects, with its list row; an
        /// object already included or excluded stays where it is.
        /// </summary>
        internal void IncludeNewObject(ObjectGraphNode node)
        {
            if (this.includedObjects.Contains(node) || this.excludedObjects.Contains(node))
            {
                return;
            }
            this.includedObjects.Add(node);
            this.includedObjectViewModels.Add(new GraphObjectReferenceViewModel(this, node, this.ObjectReferenceOf(node)));
        }

        internal ObjectReferenceViewModel ObjectReferenceOf(ObjectGraphNode node) =>
            node is ObjectGraphNode.Symbolic symbolic ? this.context.GetObjectReference(symbolic.Item) as ObjectReferenceViewModel : null;

        /// <summary>
        /// Adds the relations to the explored graph and their objects to the included objects (an
        /// object excluded before stays excluded), then redraws as asked.
        /// </summary>
        public void ConnectObjects(IEnumerable<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> connections, UpdateChoice update)
        {
            foreach (var (source, target, kind) in connections)
            {
                this.exploredDependencyGraphBuilder.Add(source, kind, target);
                this.IncludeNewObject(source);
                this.IncludeNewObject(target);
            }
            this.exploredDependencyGraph = this.exploredDependencyGraphBuilder.ToImmutable();
            this.UpdateGraph(update);
        }

        /// <summary>The node's id in the drawn graph: its symbol, or the reference's text for an object the index does not hold.</summary>
        internal string createObjectReferenceNodeId(ObjectGraphNode node) =>
            node is ObjectGraphNode.Symbolic symbolic ? "symbol:" + symbolic.Item : "reference:" + ((ObjectGraphNode.Syntactic)node).Item;

        /// <summary>The node's label: the object's name (with its namespace as a subtitle when subtitles are shown).</summary>
        internal string createObjectReferenceNodeLabel(ObjectGraphNode node)
        {
            if (node is not ObjectGraphNode.Symbolic symbolic)
            {
                return ((ObjectGraphNode.Syntactic)node).Item.ToString();
            }
            var symbols = this.context.Symbols;
            string name = symbols.UnqualifiedNameString(symbolic.Item);
            return this.showSubtitle && symbols.TryNamespaceName(symbolic.Item) is { Value: { } ns } ? name + "\n" + ns : name;
        }

        /// <summary>
        /// Rebuilds the drawn graph from the included objects and the explored relations among
        /// them (DontUpdate leaves the drawing as it is); the layout runs in the background when
        /// runAsync is set.
        /// </summary>
        public void UpdateGraph(UpdateChoice update, bool runAsync)
        {
            if (update.Equals(UpdateChoice.DontUpdate) || MsaglGraphControlOps.tryResolveViewer(this.graphControlRef) is not { Value: { } viewer })
            {
                return;
            }
            this.Invariant(InvariantLevel.Lax);
            this.GraphUpdateInProgress = true;
            var stopWatch = Stopwatch.StartNew();
            try
            {
                var graph = new Microsoft.Msagl.Drawing.Graph();
                MsaglGraphLayoutConfigModule.applyToGraph(this.layoutConfig, graph);
                this.PopulateGraph(graph);
                if (this.nodeFormattingEnabled)
                {
                    GraphStyler.formatEachNodes(graph, FuncConvert.FromAction<Microsoft.Msagl.Drawing.Node>(this.FormatNode));
                }
                stopWatch.Stop();
                this.GraphUpdateTimeSpan = stopWatch.Elapsed;
                this.graphUpdateCount++;
                this.lastGraphUpdateWasAsync = runAsync;
                viewer.RunLayoutAsync = runAsync;
                // The layout's end (raised by the viewer once the new graph is laid out) ends the
                // progress shown and gives its time; a graph swapped in before then takes over.
                if (this.pendingLayoutComplete != null)
                {
                    viewer.LayoutComplete -= this.pendingLayoutComplete;
                }
                var layoutWatch = Stopwatch.StartNew();
                EventHandler layoutComplete = null;
                layoutComplete = (_, _) =>
                {
                    viewer.LayoutComplete -= layoutComplete;
                    this.pendingLayoutComplete = null;
                    this.LayoutElapsed = layoutWatch.Elapsed;
                    this.LayoutInProgress = false;
                };
                this.pendingLayoutComplete = layoutComplete;
                viewer.LayoutComplete += layoutComplete;
                this.LayoutInProgress = true;
                viewer.Graph = graph;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex, "Table relations: graph update failed.");
            }
            finally
            {
                this.GraphUpdateInProgress = false;
                this.UpdateIncludedObjectsBindings();
                this.UpdateExcludedObjectsBindings();
            }
        }

        /// <summary>
        /// One node per included object (objects without a drawn relation only when unrelated
        /// objects are shown, the origin always), one edge per explored relation of an active kind
        /// between included objects.
        /// </summary>
        internal void PopulateGraph(Microsoft.Msagl.Drawing.Graph graph)
        {
            var relations = (
                from source in this.includedObjects
                from kind in this.ActiveRelationKinds
                from target in this.exploredDependencyGraph.GetTargetsSeq(source, kind)
                where this.includedObjects.Contains(target)
                select Tuple.Create(source, target)).Distinct().ToList();
            var related = new HashSet<ObjectGraphNode>(relations.SelectMany(r => new[] { r.Item1, r.Item2 }), this.nodeEqualityComparer);

            foreach (var node in this.includedObjects)
            {
                if (this.showUnrelatedObjects || related.Contains(node) || this.IsOriginObject(node))
                {
                    graph.AddNode(this.CreateNode(node));
                }
            }
            foreach (var (source, target) in relations)
            {
                var edge = graph.AddEdge(this.createObjectReferenceNodeId(source), this.createObjectReferenceNodeId(target));
                this.FormatEdge(edge);
            }
        }

        /// <summary>
        /// Keeps the graph's marks and the lists' selections in step. From the lists (Graph): each
        /// included row's selection marks its node. From the graph (List): each drawn node's mark
        /// selects its row. The selected-object sets follow the rows either way.
        /// </summary>
        internal void SynchronizeSelections(ObjectContext changed)
        {
            if (changed.Equals(ObjectContext.List) && MsaglGraphControlOps.tryResolveViewer(this.graphControlRef) != null)
            {
                foreach (var model in this.includedObjectViewModels)
                {
                    if (this.TryFindViewerEntity(model.Node) is { Value: { } entity })
                    {
                        model.IsSelected = entity.MarkedForDragging;
                    }
                }
            }
            else if (MsaglGraphControlOps.tryResolveViewer(this.graphControlRef) != null)
            {
                foreach (var model in this.includedObjectViewModels)
                {
                    this.UpdateObjectMarking(model.Node, model.IsSelected ? MarkingChoice.Marked : MarkingChoice.Unmarked);
                }
            }
            this.includedSelectedObjects = new HashSet<ObjectGraphNode>(this.includedObjectViewModels.Where(m => m.IsSelected).Select(m => m.Node), this.nodeEqualityComparer);
            this.excludedSelectedObjects = new HashSet<ObjectGraphNode>(this.excludedObjectViewModels.Where(m => m.IsSelected).Select(m => m.Node), this.nodeEqualityComparer);
        }

        public int ObjectsCountWhere(Criteria<SelectionChoice> selection, InclusionChoice inclusion) =>
            this.FindObjectViewModelsWhere(selection, inclusion).Count();

        /// <summary>Opens the object under the cursor in the workspace, and brings the workspace to the front.</summary>
        public Task NavigateAsync(object parameter)
        {
            if (this.ObjectUnderCursor is { Value: { } node } && this.TryFindObjectViewModel(node) is { Value: { ObjectReference: { } reference } })
            {
                reference.Dereference(ReloadPolicy.Load, null);
                this.shiftIntoForeground?.Invoke(null);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A right-click on a node or an edge of the graph offers the graph's menu: exploring the
        /// selection inbound, outbound (each also through the picker) and both ways, excluding it,
        /// the relation's details (on an edge) and navigating to the object (on a node). The
        /// clicked node becomes the selection first (BeforeOpenContextMenu); an entry whose command
        /// cannot run is left out. A click on empty canvas offers nothing.
        /// </summary>
        internal void OpenContextMenu(PrismGraphControl control)
        {
            if (control.GraphViewer.ObjectUnderMouseCursor == null)
            {
                return;
            }
            this.UpdateObjectUnderCursor();
            this.BeforeOpenContextMenu();
            var items = new[]
            {
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled("Debug", this.DebugCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExploreInObjectsText, this.ExploreInObjectsCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExploreInObjectsTextFiltered, this.ExploreInObjectsFilterCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExploreOutObjectsText, this.ExploreOutObjectsCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExploreOutObjectsTextFiltered, this.ExploreOutObjectsFilterCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExploreInOutObjectsText, this.ExploreInOutObjectsCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled(this.ExcludeObjectsText, this.ExcludeObjectsCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled("Show Details…", this.ShowTableRelationsDetailsCommand),
                Vallavan.Prism.Msagl.GraphNodeMenuItem.TryEnabled("Navigate to Object", this.NavigateCommand),
            };
            Vallavan.Prism.Msagl.MsaglExtensions.AddPopupMenus(control.GraphViewer, items.Where(item => item != null).Select(item => item.Value).ToArray());
        }

        /// <summary>Saves the drawn graph to a PNG file the user picks (at double scale), then shows it in the file explorer.</summary>
        public void SaveToPngFile()
        {
            var file = this.context.DialogService.SaveFileDialog("Save graph to image file", ".png", "Image files (*.png)|*.png", null, null);
            if (file == null || MsaglGraphControlOps.tryResolveControl(this.graphControlRef) is not { Value: { } control })
            {
                return;
            }
            control.SaveToPngFile(file.FullName, DpiScale.Double);
            Shell.revealInFileExplorer(file.FullName);
        }

        /// <summary>Stops the layout (and the drawing) under way; the graph is drawn again on the next update.</summary>
        public void CancelLayout()
        {
            if (MsaglGraphControlOps.tryResolveViewer(this.graphControlRef) is { Value: { } viewer })
            {
                if (this.pendingLayoutComplete != null)
                {
                    viewer.LayoutComplete -= this.pendingLayoutComplete;
                    this.pendingLayoutComplete = null;
                }
                viewer.Graph = null;
            }
            this.LayoutInProgress = false;
            this.RenderingInProgress = false;
        }

        /// <summary>Rule20: the node and edge under the cursor are drawn ones of the current graph.</summary>
        internal void CursorInvariant()
        {
            var graph = this.TryGetActiveGraph();
            if (this.nodeUnderCursor != null && (graph == null || !graph.Value.Nodes.Contains(this.nodeUnderCursor)))
            {
                throw new Exception("Rule20: the node under the cursor is not a node of the graph");
            }
            if (this.edgeUnderCursor != null && (graph == null || !graph.Value.Edges.Contains(this.edgeUnderCursor)))
            {
                throw new Exception("Rule21: the edge under the cursor is not an edge of the graph");
            }
        }

        /// <summary>Rule30: every viewer entity of a node stands for an included object.</summary>
        internal void EntitiesInvariant()
        {
            if (MsaglGraphControlOps.tryResolveViewer(this.graphControlRef) is not { Value: { } viewer })
            {
                return;
            }
            var strays = viewer.Entities
                .Select(entity => entity.DrawingObject)
                .OfType<Microsoft.Msagl.Drawing.Node>()
                .Count(node => node.UserData is not ObjectGraphNode objectNode || !this.includedObjects.Contains(objectNode));
            if (strays > 0)
            {
                throw new Exception($"Rule30: {strays} viewer entities stand for no included object");
            }
        }

        /// <summary>Before the first render: the drawn nodes' marks follow the rows' selections.</summary>
        internal void UpdateVisualsBeforeFirstRender(Microsoft.Msagl.WpfGraphControl.GraphViewer viewer)
        {
            if (viewer.Graph != null)
            {
                this.SynchronizeSelections(ObjectContext.Graph);
            }
        }
    }

    /// <summary>Object references of the syntax compared by what they name: their type and name, the name without regard to case.</summary>
    public sealed class ObjectReferenceEqualityComparer : IEqualityComparer<ObjectReference>
    {
        public static ObjectReferenceEqualityComparer Instance { get; } = new ObjectReferenceEqualityComparer();

        public bool Equals(ObjectReference x, ObjectReference y) =>
            ReferenceEquals(x, y) || (x is not null && y is not null && StringComparer.OrdinalIgnoreCase.Equals(x.ToString(), y.ToString()));

        public int GetHashCode(ObjectReference obj) => obj is null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ToString());
    }

    /// <summary>The index's symbol of a graph node: a symbolic node's own, none for a reference the index does not hold.</summary>
    internal static class ObjectGraphNodeSymbols
    {
        internal static FSharpValueOption<int> TryGetObjectSymbol(this WorkspaceSymbolIndex symbols, ObjectGraphNode node) => node.Symbol;
    }
}
