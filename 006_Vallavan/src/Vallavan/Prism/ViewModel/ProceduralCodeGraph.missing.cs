using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.ViewModel.GraphHost;

namespace Vallavan.Prism.ViewModel
{
    // The procedural flow-graph window's jobs: drawing the graph up to the selected depth, the
    // depth steps, the pointer and the settings it follows.
    public static partial class ProceduralCodeGraph
    {
        /// <summary>A node's MSAGL id: its graph node id in invariant digits.</summary>
        public static readonly FSharpFunc<int, string> toMsaglNodeId =
            FuncConvert.FromFunc<int, string>(nodeId => nodeId.ToString(CultureInfo.InvariantCulture));

        /// <summary>A drawn node's label: the name (or id and label) with the hidden-flow markers.</summary>
        public static string labelText(ProceduralGraphNodeViewModel node, string name) =>
            Vallavan.Prism.ViewModel.Internal.ProceduralCodeGraph.FormatNodeLabel(node, name);

        public static FSharpFunc<Node, Unit> nodeStyler(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<Node>(graph.applyDrawingNodeStyle);

        public static FSharpFunc<Edge, Unit> edgeStyler(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<Edge>(graph.applyDrawingEdgeStyle);

        /// <summary>A card creator that fails to clear is traced and skipped.</summary>
        public static readonly FSharpFunc<Exception, Unit> cardCreatorFilter =
            FuncConvert.FromAction<Exception>(ex => System.Diagnostics.Trace.TraceWarning("Procedural graph card creator: {0}", ex.Message));

        /// <summary>No anchor: the viewport keeps its own centre across the redraw.</summary>
        public static readonly FSharpFunc<PrismGraphControl.ViewportSnapshot, FSharpOption<Tuple<double, double>>> preserveViewportBefore =
            FuncConvert.FromFunc<PrismGraphControl.ViewportSnapshot, FSharpOption<Tuple<double, double>>>(_ => null);

        public static readonly FSharpFunc<Exception, Unit> preserveViewportAfter =
            FuncConvert.FromAction<Exception>(ex => System.Diagnostics.Trace.TraceWarning("Procedural graph viewport: {0}", ex.Message));

        static FSharpAsync<T> ret<T>(T value) => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(value);

        // The depth steps move the selected limit to the next smaller or larger depth present.
        static int[] sortedDepths(ProceduralGraphViewModel graph) => graph.Depths.Distinct().OrderBy(d => d).ToArray();

        public static FSharpFunc<T, Unit> lesserDepthLimit<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<T>(_ =>
            {
                int[] lower = sortedDepths(graph).Where(d => d < graph.SelectedDepthLimit).ToArray();
                if (lower.Length > 0)
                    graph.SelectedDepthLimit = lower[^1];
            });

        public static FSharpFunc<T, bool> canLesserDepthLimit<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromFunc<T, bool>(_ => sortedDepths(graph).Any(d => d < graph.SelectedDepthLimit));

        public static FSharpFunc<T, Unit> greaterDepthLimit<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<T>(_ =>
            {
                int[] higher = sortedDepths(graph).Where(d => d > graph.SelectedDepthLimit).ToArray();
                if (higher.Length > 0)
                    graph.SelectedDepthLimit = higher[0];
            });

        public static FSharpFunc<T, bool> canGreaterDepthLimit<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromFunc<T, bool>(_ => sortedDepths(graph).Any(d => d > graph.SelectedDepthLimit));

        /// <summary>Back to the first view: no search, selection or highlight, every depth shown.</summary>
        public static FSharpFunc<T, Unit> reset<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<T>(_ =>
            {
                graph.highlightedIds = SetModule.Empty<string>();
                graph.highlightedStartId = FSharpValueOption<int>.ValueNone;
                graph.explicitSelection = SetModule.Empty<int>();
                graph.ForceSetSearchExpression("");
                if (graph.SelectedDepthLimit != graph.DepthLimit)
                    graph.SelectedDepthLimit = graph.DepthLimit;
                else
                    graph.InvalidateView();
            });

        /// <summary>Saves the drawn graph to a PNG file the user picks, at double scale.</summary>
        public static FSharpFunc<T, Unit> saveToPngFile<T>(ProceduralGraphViewModel graph) =>
            FuncConvert.FromAction<T>(_ =>
            {
                if (!graph.graphControl.TryGetTarget(out PrismGraphControl control) || control == null)
                    return;
                var dialog = new Microsoft.Win32.SaveFileDialog { Title = "Save graph to image file", DefaultExt = ".png", Filter = "Image files (*.png)|*.png" };
                if (dialog.ShowDialog() != true)
                    return;
                control.SaveToPngFile(dialog.FileName, Vallavan.Prism.Mvvm.Helpers.DpiScale.Double);
            });

        /// <summary>
        /// Draws the nodes and the edges up to the selected depth limit (or as their nodes were expanded), styled, into the attached
        /// control; without a control only the graph is built.
        /// </summary>
        public static FSharpAsync<Unit> invalidateView(ProceduralGraphViewModel graph)
        {
            var drawing = new Microsoft.Msagl.Drawing.Graph();
            foreach (ProceduralGraphEdgeViewModel edge in graph.Edges.Where(graph.IsEdgeShown))
            {
                string sourceId = toMsaglNodeId.Invoke(edge.source.nodeId);
                string targetId = toMsaglNodeId.Invoke(edge.target.nodeId);
                drawing.AddNode(sourceId).UserData = edge.source;
                drawing.AddNode(targetId).UserData = edge.target;
                Edge drawingEdge = drawing.AddEdge(sourceId, targetId);
                drawingEdge.UserData = edge;
            }
            // The origin is drawn even when no edge reaches it.
            if (graph.nodeMap.TryGetValue(graph.originId, out ProceduralGraphNodeViewModel origin))
                drawing.AddNode(toMsaglNodeId.Invoke(origin.nodeId)).UserData = origin;
            graph.applyGraphStyle(drawing);
            graph.graph = drawing;
            graph.version++;
            graph.OnPropertiesChanged("Graph", "Version");
            if (MsaglGraphControlOps.tryResolveViewer(graph.graphControl) is { Value: { } viewer })
            {
                // The redraw is started on a pool thread; the control is touched on its own.
                Action draw = () =>
                {
                    graph.clearRegisteredCreators();
                    graph.withViewportPreserved(FuncConvert.FromAction(() =>
                    {
                        viewer.RunLayoutAsync = graph.RunLayoutAsync;
                        viewer.Graph = drawing;
                    }));
                };
                System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current?.Dispatcher;
                if (dispatcher == null || dispatcher.CheckAccess())
                    draw();
                else
                    dispatcher.Invoke(draw);
            }
            return ret<Unit>(null);
        }

        /// <summary>Highlights the node with its neighbours and repaints it.</summary>
        public static FSharpAsync<Unit> goToNode(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel targetNode)
        {
            highlight(graph, targetNode);
            if (MsaglGraphControlOps.tryResolveViewer(graph.graphControl) is { Value: { } viewer }
                && viewer.Entities.OfType<IViewerNode>().FirstOrDefault(n => n.Node.UserData == (object)targetNode) is { } viewerNode)
                viewer.Invalidate(viewerNode);
            return ret<Unit>(null);
        }

        /// <summary>The node and its direct neighbours stay bright; the rest is dimmed.</summary>
        static void highlight(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel node)
        {
            FSharpSet<string> ids = SetModule.Singleton(toMsaglNodeId.Invoke(node.nodeId));
            foreach (ProceduralGraphEdgeViewModel edge in graph.Edges)
            {
                if (edge.source.nodeId == node.nodeId)
                    ids = ids.Add(toMsaglNodeId.Invoke(edge.target.nodeId));
                else if (edge.target.nodeId == node.nodeId)
                    ids = ids.Add(toMsaglNodeId.Invoke(edge.source.nodeId));
            }
            graph.highlightedIds = ids;
            graph.highlightedStartId = FSharpValueOption<int>.NewValueSome(node.nodeId);
            restyle(graph);
        }

        static void restyle(ProceduralGraphViewModel graph)
        {
            if ((object)graph.graph == null)
                return;
            graph.applyGraphEntityStyle(graph.graph);
            if (MsaglGraphControlOps.tryResolveViewer(graph.graphControl) is { Value: { } viewer })
                viewer.Invalidate();
        }

        public static void onGraphControlReleased(ProceduralGraphViewModel graph)
        {
            graph.clearRegisteredCreators();
            graph.graphControl.SetTarget(null);
        }

        /// <summary>Tracks the object under the pointer and restyles the one left and the one entered.</summary>
        public static void onObjectUnderMouseCursorChanged(ProceduralGraphViewModel graph, PrismGraphControl control, ObjectUnderMouseCursorChangedEventArgs args)
        {
            IViewerObject newObject = args.NewObject;
            graph.viewerObjectUnderCursor = newObject;
            graph.nodeUnderCursor = VisualGraphActivePatterns.TryGetNodeViewModel(newObject);
            graph.edgeUnderCursor = VisualGraphActivePatterns.TryGetEdgeViewModel(newObject);
            FSharpValueOption<ProceduralGraphEntityViewModel> entity = VisualGraphActivePatterns.TryGetEntityViewModel(newObject);
            graph.viewModelUnderCursor = entity.IsSome ? entity.Item : null;
            graph.ToolTipUnderCursor = graph.nodeUnderCursor.IsSome ? graph.GetNodeToolTip(graph.nodeUnderCursor.Item)
                : graph.edgeUnderCursor.IsSome ? graph.GetEdgeToolTip(graph.edgeUnderCursor.Item) : null;
            graph.objectUnderCursorVersion++;
            graph.OnPropertiesChanged("ObjectUnderCursorVersion", "HasViewerObjectUnderCursor", "ViewerObjectUnderCursor", "ViewModelUnderCursor");
            graph.applyViewerObjectStyle(args.OldObject);
            graph.applyViewerObjectStyle(newObject);
        }

        /// <summary>Turning node cards on or off redraws the graph.</summary>
        public static void onSettingsPropertyChanged(ProceduralGraphViewModel graph, object sender, PropertyChangedEventArgs args)
        {
            if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == nameof(PrismSettings.UseProceduralNodeCards))
                graph.InvalidateView();
        }

        public static void detachSettingsHandler(FSharpRef<PropertyChangedEventHandler> handler)
        {
            if (handler.contents != null)
                PrismSettings.Instance.PropertyChanged -= handler.contents;
        }

        /// <summary>A click on a node highlights it with its neighbours.</summary>
        public static Unit createCard(ProceduralGraphViewModel graph, GraphHostPointer pointer)
        {
            if (pointer.viewerObject != null && VisualGraphActivePatterns.TryGetNodeViewModel(pointer.viewerObject.Value) is { IsSome: true } node)
                highlight(graph, node.Item);
            return null;
        }

        /// <summary>A right-click on a node opens its declaration.</summary>
        public static Unit activateCard(ProceduralGraphViewModel graph, GraphHostPointer pointer)
        {
            if (pointer.viewerObject != null && VisualGraphActivePatterns.TryGetNodeViewModel(pointer.viewerObject.Value) is { IsSome: true } node
                && graph.workspace.ActiveGraphService is { Value: { } service }
                && service.DeclarationOfNode(node.Item.nodeId, graph.workspace.Symbols) is { Value: { } declaration })
                graph.workspace.NavigateToLink(new LinkNavigationOptions(Vallavan.Semantics.DeclarationReferenceLinkExtensions.ToLink(declaration, graph.workspace.Symbols), null, null));
            return null;
        }

        /// <summary>A click on the background clears the highlight.</summary>
        public static Unit updateCard(ProceduralGraphViewModel graph, GraphHostPointer pointer)
        {
            if (pointer.viewerObject != null)
                return null;
            graph.highlightedIds = SetModule.Empty<string>();
            graph.highlightedStartId = FSharpValueOption<int>.ValueNone;
            restyle(graph);
            return null;
        }

        /// <summary>The declaration the node was made from, through the workspace's active code graph.</summary>
        public static FSharpAsync<FSharpOption<Vallavan.Semantics.DeclarationReference>> tryNodeDeclarationReference(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel node)
        {
            FSharpOption<Vallavan.Graph.ICodeGraphService> service = graph.workspace.ActiveGraphService;
            return ret(service == null ? null : service.Value.DeclarationOfNode(node.nodeId, graph.workspace.Symbols));
        }

        public static FSharpAsync<FSharpOption<Vallavan.Graph.SemanticReference>> tryNodeSemanticReference(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel node)
        {
            FSharpOption<Vallavan.Graph.ICodeGraphService> service = graph.workspace.ActiveGraphService;
            FSharpOption<Vallavan.Semantics.DeclarationReference> declaration = service == null ? null : service.Value.DeclarationOfNode(node.nodeId, graph.workspace.Symbols);
            return ret(declaration == null ? null : FSharpOption<Vallavan.Graph.SemanticReference>.Some(new Vallavan.Graph.SemanticReference(node.nodeId, declaration.Value)));
        }

        /// <summary>
        /// The object symbol of the object node the node hangs under in the forest (its nearest
        /// object ancestor, or itself), looked up by type and name; None when there is none.
        /// </summary>
        internal static FSharpValueOption<int> tryObjectSymbol(Vallavan.Basis.Forest<int, Vallavan.Graph.GraphNode> forest, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Vallavan.Graph.GraphNode node)
        {
            FSharpValueOption<Vallavan.Graph.GraphNode> current = FSharpValueOption<Vallavan.Graph.GraphNode>.NewValueSome(node);
            while (current.IsSome)
            {
                if (current.Item is Vallavan.Graph.GraphNode.Object obj)
                {
                    foreach (int symbol in symbols.Lookup(obj.objectType, obj.name))
                        return FSharpValueOption<int>.NewValueSome(symbol);
                    return FSharpValueOption<int>.ValueNone;
                }
                current = Vallavan.Basis.Forest.tryFindParent(current.Item, forest);
            }
            return FSharpValueOption<int>.ValueNone;
        }

        /// <summary>The tooltip of a node: its kind, name and object.</summary>
        public static FSharpAsync<object> getNodeToolTip(ProceduralGraphViewModel graph, ProceduralGraphNodeViewModel node)
        {
            string objectName = graph.buildCardObjectName(node);
            string text = string.Concat(node.VisualKind.ToString(), ": ", graph.buildCardNameText(node), objectName.Length == 0 ? "" : "\n" + objectName);
            return ret<object>(text);
        }
    }
}
