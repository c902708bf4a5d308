/*
 * Acts as the WPF view model for an inbound or outbound procedural flow graph drawn with MSAGL. A
 * builder first calls AddNode and AddEdge to fill the observable node and edge collections, the
 * lookup maps and the list of edge depths. CompleteInitialization must then run once to sort the
 * depths and pick the starting depth limit. Changes to the search text, selection, layout choices
 * or depth limit go through InvalidateView, which starts the asynchronous redraw in
 * ProceduralCodeGraph. The styling methods then colour each MSAGL node and edge from its visual
 * kind, the selection mode tag, the origin id and the highlighted ids. UseGraphControl binds a
 * graph control to this model, and every hook it installs is released when the given cancellation
 * token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.GraphControl;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[SealedAttribute]
public sealed partial class ProceduralGraphViewModel : WindowViewModel, IPrismGraphControlDataContext, IProceduralGraphContext
{
    /// <summary>
    /// Source of symbol and module data for the node cards. It is also exposed to helpers through
    /// IProceduralGraphContext.Workspace.
    /// </summary>
    internal IMemorySafeWorkspaceService workspace;

    /// <summary>
    /// Node id that gets the origin styling, on the node and on every edge touching it, while the
    /// selection mode tag is 0.
    /// </summary>
    internal int originId;

    internal Vallavan.Basis.Forest<int, Vallavan.Graph.GraphNode> forest;

    /// <summary>
    /// Chooses the window title. Only Inbound and Outbound have a title; reading WindowTitle with
    /// any other value throws.
    /// </summary>
    internal Vallavan.License.FlowDirection direction;

    internal static Vallavan.Basis.Trace<ProceduralGraphViewModel> trace;

    internal ObservableCollection<ProceduralGraphNodeViewModel> nodes;

    internal ObservableCollection<ProceduralGraphEdgeViewModel> edges;

    /// <summary>
    /// Distinct edge depths in the order they were first seen until CompleteInitialization sorts
    /// them. depthSet below keeps each depth to a single entry.
    /// </summary>
    internal ObservableCollection<int> depths;

    internal HashSet<int> depthSet;

    internal ObservableCollection<VisualFlowNodeKindViewModel> visualNodeKinds;

    /// <summary>
    /// Maps nodeId to its node view model. AddEdge looks both endpoints up here, so nodes must be
    /// added before the edges that join them.
    /// </summary>
    internal Dictionary<int, ProceduralGraphNodeViewModel> nodeMap;

    /// <summary>
    /// Keyed by the (source, target) pair. A second edge between the same two nodes is ignored even
    /// if its depth differs.
    /// </summary>
    internal Dictionary<EdgeId, ProceduralGraphEdgeViewModel> edgeMap;

    internal FSharpMap<VisualFlowNodeKind, VisualFlowNodeKindViewModel> visualNodeKindMap;

    /// <summary>
    /// Held weakly so this model does not keep the control alive. Code that resolves it through
    /// tryResolveViewer returns without effect once no viewer can be found.
    /// </summary>
    internal WeakReference<PrismGraphControl> graphControl;

    internal bool runLayoutAsync;

    internal bool isLayoutInProgress;

    internal Microsoft.Msagl.Drawing.Graph graph;

    internal bool isStatusVisible;

    internal int version;

    internal int objectUnderCursorVersion;

    internal IViewerObject viewerObjectUnderCursor;

    internal ProceduralGraphEntityViewModel viewModelUnderCursor;

    internal object toolTipUnderCursor;

    /// <summary>
    /// Tag 1 means a node is under the cursor. While cards are off, that node's label is drawn bold
    /// in applyDrawingNodeStyle.
    /// </summary>
    internal FSharpValueOption<ProceduralGraphNodeViewModel> nodeUnderCursor;

    internal FSharpValueOption<ProceduralGraphNodeViewModel> nodeUnderCursorAtDown;

    internal FSharpValueOption<ProceduralGraphEdgeViewModel> edgeUnderCursor;

    /// <summary>
    /// Busy-cursor handle taken from BusyCursor.Start while a layout runs. It is disposed when
    /// IsLayoutInProgress goes back to false.
    /// </summary>
    internal IDisposable layoutBusy;

    /// <summary>
    /// Largest depth seen across all added edges. AddEdge only ever raises it.
    /// </summary>
    internal int depthLimit;

    /// <summary>
    /// Depth limit chosen by the user. CompleteInitialization starts it at depthLimit, and every
    /// change triggers a redraw.
    /// </summary>
    internal int selectedDepthLimit;

    internal string searchExpression;

    /// <summary>
    /// Tag 0 means no filter is active. In search mode nothing then counts as a match.
    /// </summary>
    internal Vallavan.Syntax.IdNameFilter searchExpressionFilter;

    /// <summary>
    /// Node ids of the explicit selection, tested by the tag-2 branches of the styling and card
    /// code.
    /// </summary>
    internal FSharpSet<int> explicitSelection;

    /// <summary>
    /// The same ids converted to MSAGL node id strings and frozen with case-insensitive comparison.
    /// </summary>
    internal System.Collections.Frozen.FrozenSet<string> explicitSelectionMsagl;

    internal GraphSelectionMode selectionMode;

    /// <summary>
    /// MSAGL node ids currently highlighted. When this set is non-empty, edges touching none of
    /// them are dimmed, and so are unmatched nodes when cards are off.
    /// </summary>
    internal FSharpSet<string> highlightedIds;

    /// <summary>
    /// Id of the node whose card is marked as selected. ValueNone means no card is marked.
    /// </summary>
    internal FSharpValueOption<int> highlightedStartId;

    /// <summary>
    /// Holds the layout, edge-routing and layer-direction lists and choices. The three Selected…
    /// setters write straight into its fields by ref.
    /// </summary>
    internal MsaglGraphLayoutConfig layoutConfig;

    public override string WindowTitle
    {
        get
        {
            switch (this.direction)
            {
                case Vallavan.License.FlowDirection.Inbound:
                    return "Inbound procedural flow-graph";
                case Vallavan.License.FlowDirection.Outbound:
                    return "Outbound procedural flow-graph";
                default:
                    // Reached for any direction other than Inbound or Outbound, so reading the
                    // title throws MatchFailureException.
                    throw new MatchFailureException(
                        "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.ProceduralCodeGraph.fs",
                        1691, 14);
            }
        }
    }

    /// <summary>
    /// Delay defers the work, so tryNodeSemanticReference runs only when the returned async is
    /// started, and it runs again on every start.
    /// </summary>
    public FSharpAsync<FSharpOption<Vallavan.Graph.SemanticReference>> TryNodeSemanticReferenceAsync(ProceduralGraphNodeViewModel node)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder
            .Delay<FSharpOption<Vallavan.Graph.SemanticReference>>(
                FSharpFunc<Unit, FSharpAsync<FSharpOption<Vallavan.Graph.SemanticReference>>>.FromConverter(
                    unitVar => ProceduralCodeGraph.tryNodeSemanticReference(this, node)));
    }

    public FSharpAsync<FSharpOption<Vallavan.Semantics.DeclarationReference>> TryNodeDeclarationReferenceAsync(
        ProceduralGraphNodeViewModel node)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder
            .Delay<FSharpOption<Vallavan.Semantics.DeclarationReference>>(
                FSharpFunc<Unit, FSharpAsync<FSharpOption<Vallavan.Semantics.DeclarationReference>>>.FromConverter(
                    unitVar => ProceduralCodeGraph.tryNodeDeclarationReference(this, node)));
    }

    public FSharpAsync<object> GetNodeToolTipAsync(ProceduralGraphNodeViewModel node)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<object>(
            FSharpFunc<Unit, FSharpAsync<object>>.FromConverter(
                unitVar => ProceduralCodeGraph.getNodeToolTip(this, node)));
    }

    /// <summary>
    /// Passes the deferred tooltip computation to AsyncValueViewModelMapExtensions.ofAsync with
    /// null as its second argument, and returns whatever object that produces.
    /// </summary>
    public object GetNodeToolTip(ProceduralGraphNodeViewModel node)
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        return AsyncValueViewModelMapExtensions.ofAsync<object>(proceduralGraphViewModel.GetNodeToolTipAsync(node), null);
    }

    /// <summary>
    /// Edges offer no tooltip; this always returns null.
    /// </summary>
    public object GetEdgeToolTip(ProceduralGraphEdgeViewModel edge)
    {
        return null!;
    }

    public IProceduralGraphContext Context => (IProceduralGraphContext)this;

    public Microsoft.Msagl.Drawing.Graph Graph => this.graph;

    public int Version => this.version;

    public ObservableCollection<ProceduralGraphNodeViewModel> Nodes => this.nodes;

    public ObservableCollection<ProceduralGraphEdgeViewModel> Edges => this.edges;

    public int ObjectUnderCursorVersion => this.objectUnderCursorVersion;

    public bool HasViewerObjectUnderCursor => (object)this.viewerObjectUnderCursor != null;

    public IViewerObject? ViewerObjectUnderCursor => this.viewerObjectUnderCursor;

    public ProceduralGraphEntityViewModel? ViewModelUnderCursor => this.viewModelUnderCursor;

    public object ToolTipUnderCursor
    {
        get => this.toolTipUnderCursor;
        set => this.Set(ref this.toolTipUnderCursor, value, "ToolTipUnderCursor");
    }

    public GraphSelectionMode SelectionMode
    {
        get => this.selectionMode;
        internal set => this.Set(ref this.selectionMode, value, "SelectionMode");
    }

    /// <summary>
    /// Tag 0 gives false. Tag 1 gives true only while a search filter is active, so an empty search
    /// is not clearable. Tag 2 always gives true, and any other tag gives false.
    /// </summary>
    public bool HasClearableSelection
    {
        get
        {
            switch (this.selectionMode.Tag)
            {
                case 0:
                    return false;
                case 1:
                    return this.searchExpressionFilter.Tag != 0;
                case 2:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Duplicate steps collapse in the set, so the steps [3, 5, 3] select nodes {3, 5}. Any earlier
    /// highlight is dropped. SelectionMode is assigned last, so any change notification it raises
    /// already sees the new sets. No redraw is started here.
    /// </summary>
    public void SetShortestPathSelection(IEnumerable<int> steps)
    {
        this.explicitSelection = new FSharpSet<int>(steps);
        FSharpSet<int> explicitSelection = this.explicitSelection;
        this.explicitSelectionMsagl = System.Collections.Frozen.FrozenSet.ToFrozenSet(
            SeqModule.Map<int, string>(ProceduralCodeGraph.toMsaglNodeId, explicitSelection),
            StringComparer.OrdinalIgnoreCase);
        this.highlightedIds = SetModule.Empty<string>();
        this.highlightedStartId = FSharpValueOption<int>.ValueNone;
        this.SelectionMode = GraphSelectionMode.ShortestPath;
    }

    /// <summary>
    /// Calls ForceSetSearchExpression directly rather than using the SearchExpression setter. The
    /// setter only reaches that call when SetAndThen reports a change, so the clear still runs when
    /// the stored text is already empty.
    /// </summary>
    public void ClearSelection()
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        proceduralGraphViewModel.ForceSetSearchExpression("");
    }

    public string SearchExpression
    {
        get => this.searchExpression;
        set
        {
            ProceduralGraphViewModel proceduralGraphViewModel = this;
            // The filter and selection update runs only when SetAndThen reports a changed value.
            // Assigning the same text twice does nothing the second time.
            if (this.SetAndThen(ref this.searchExpression, value, "SearchExpression"))
                proceduralGraphViewModel.ForceSetSearchExpression(this.searchExpression);
        }
    }

    public bool RunLayoutAsync
    {
        get => this.runLayoutAsync;
        set => this.Set(ref this.runLayoutAsync, value, "RunLayoutAsync");
    }

    public bool IsLayoutInProgress
    {
        get => this.isLayoutInProgress;
        set
        {
            // SetAndThen gates both branches, so setting the same value twice neither starts a
            // second busy cursor nor disposes the handle twice.
            if (this.SetAndThen(ref this.isLayoutInProgress, value, "IsLayoutInProgress"))
            {
                if (value)
                {
                    this.layoutBusy = BusyCursor.Start(null!);
                }
                else
                {
                    // The null-conditional call covers a false value arriving before any true
                    // value, when no handle has been taken yet.
                    this.layoutBusy?.Dispose();
                }
            }
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<MsaglLayoutKind>> Layouts =>
        this.layoutConfig.Layouts;

    public ListItemViewModel<MsaglLayoutKind> SelectedLayout
    {
        get => this.layoutConfig.SelectedLayout;
        set
        {
            ProceduralGraphViewModel proceduralGraphViewModel = this;
            // The new choice is stored through a ref into layoutConfig's field, and only an actual
            // change triggers a redraw. The edge-routing and layer-direction setters below follow
            // the same pattern.
            if (this.SetAndThen(ref this.layoutConfig.selectedLayout, value, "SelectedLayout"))
                proceduralGraphViewModel.InvalidateView();
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<EdgeRoutingChoice>>
        EdgeRoutings => this.layoutConfig.EdgeRoutings;

    public ListItemViewModel<EdgeRoutingChoice> SelectedEdgeRouting
    {
        get => this.layoutConfig.SelectedEdgeRouting;
        set
        {
            ProceduralGraphViewModel proceduralGraphViewModel = this;
            if (this.SetAndThen(ref this.layoutConfig.selectedEdgeRouting, value, "SelectedEdgeRouting"))
                proceduralGraphViewModel.InvalidateView();
        }
    }

    public ReadOnlyObservableCollection<ListItemViewModel<LayerDirectionChoice>> LayerDirections =>
        this.layoutConfig.LayerDirections;

    public ListItemViewModel<LayerDirectionChoice> SelectedLayerDirection
    {
        get => this.layoutConfig.SelectedLayerDirection;
        set
        {
            ProceduralGraphViewModel proceduralGraphViewModel = this;
            if (this.SetAndThen(ref this.layoutConfig.selectedLayerDirection, value, "SelectedLayerDirection"))
                proceduralGraphViewModel.InvalidateView();
        }
    }

    public ObservableCollection<int> Depths => this.depths;

    /// <summary>
    /// True only when there are at least two distinct depths. A single depth leaves nothing to
    /// choose between.
    /// </summary>
    public bool HasDepths => ((System.Collections.Generic.ICollection<int>)this.depths).Count > 1;

    public int DepthLimit
    {
        get => this.depthLimit;
        internal set => this.Set(ref this.depthLimit, value, "DepthLimit");
    }

    public int SelectedDepthLimit
    {
        get => this.selectedDepthLimit;
        set
        {
            ProceduralGraphViewModel proceduralGraphViewModel = this;
            // On a change, the view is redrawn and both command properties are re-announced. Their
            // getters build a new command on every read, so bindings fetch commands whose
            // can-execute reflects the new limit.
            if (this.SetAndThen(ref this.selectedDepthLimit, value, "SelectedDepthLimit"))
            {
                proceduralGraphViewModel.InvalidateView();
                this.OnPropertiesChanged("LesserDepthLimitCommand", "GreaterDepthLimitCommand");
            }
        }
    }

    /// <summary>
    /// Each read creates a new command object around lesserDepthLimit and its can-execute check.
    /// </summary>
    public IRelayCommand<object> LesserDepthLimitCommand => Command.Sync<object>(
        ProceduralCodeGraph.lesserDepthLimit<object>(this),
        FSharpOption<FSharpFunc<object, bool>>.Some(ProceduralCodeGraph.canLesserDepthLimit<object>(this)));

    public IRelayCommand<object> GreaterDepthLimitCommand => Command.Sync<object>(
        ProceduralCodeGraph.greaterDepthLimit<object>(this),
        FSharpOption<FSharpFunc<object, bool>>.Some(ProceduralCodeGraph.canGreaterDepthLimit<object>(this)));

    public bool IsStatusVisible
    {
        get => this.isStatusVisible;
        set => this.Set(ref this.isStatusVisible, value, "IsStatusVisible");
    }

    /// <summary>
    /// A node whose nodeId is already present is ignored, and the first instance stays in both the
    /// collection and the map.
    /// </summary>
    public void AddNode(ProceduralGraphNodeViewModel node)
    {
        if (this.nodeMap.ContainsKey(node.nodeId))
            return;
        ((System.Collections.Generic.ICollection<ProceduralGraphNodeViewModel>)this.nodes).Add(node);
        this.nodeMap.Add(node.nodeId, node);
    }

    /// <summary>
    /// Example: edges added with depths 1, 3 and 2 leave depths as [1, 3, 2] and raise depthLimit
    /// to 3. CompleteInitialization later turns this into [1, 2, 3] with SelectedDepthLimit 3.
    /// </summary>
    public void AddEdge(int sourceId, int targetId, int depth)
    {
        EdgeId edgeId = new EdgeId(sourceId, targetId);
        if (this.edgeMap.ContainsKey(edgeId))
            return;
        // Both endpoints must already be in nodeMap. The indexer throws KeyNotFoundException for
        // an id that AddNode never registered.
        ProceduralGraphNodeViewModel proceduralGraphNodeViewModel = this.nodeMap[sourceId];
        ProceduralGraphNodeViewModel proceduralGraphNodeViewModel1 = this.nodeMap[targetId];
        ProceduralGraphEdgeViewModel edge = new ProceduralGraphEdgeViewModel(this,
            proceduralGraphNodeViewModel, proceduralGraphNodeViewModel1, depth);
        ((System.Collections.Generic.ICollection<ProceduralGraphEdgeViewModel>)this.edges).Add(edge);
        this.edgeMap.Add(edgeId, edge);
        // HashSet.Add returns false for a depth already seen, which keeps depths free of repeats.
        if (this.depthSet.Add(depth))
            ((System.Collections.Generic.ICollection<int>)this.depths).Add(depth);

        int depthLimit = this.depthLimit;
        // Takes the larger of the current limit and this edge's depth, so depthLimit never
        // decreases. With a limit of 4 and an edge depth of 2, it stays 4.
        int num = depthLimit < depth ? depth : depthLimit;
        this.Set(ref this.depthLimit, num, "DepthLimit");
    }

    /// <summary>
    /// Call once after all AddNode and AddEdge calls. Setting SelectedDepthLimit redraws the view
    /// whenever the value changes.
    /// </summary>
    public void CompleteInitialization()
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        proceduralGraphViewModel.SelectedDepthLimit = this.depthLimit;
        // ToList forces the sort into a separate list before depths is cleared. Clearing first
        // would leave the lazy sort reading an empty collection.
        FSharpList<int> list = SeqModule.ToList<int>(SeqModule.Sort<int>(this.depths));
        ((System.Collections.Generic.ICollection<int>)this.depths).Clear();
        foreach (int depth in list)
            ((System.Collections.Generic.ICollection<int>)this.depths).Add(depth);
    }

    public IRelayCommand<object> ResetCommand => Command.Sync<object>(
        ProceduralCodeGraph.reset<object>(this), (FSharpOption<FSharpFunc<object, bool>>)null);

    public IRelayCommand<object> SaveToPngFileCommand => Command.Sync<object>(
        ProceduralCodeGraph.saveToPngFile<object>(this), (FSharpOption<FSharpFunc<object, bool>>)null);

    /// <summary>
    /// Starts the redraw without waiting and without a cancellation token, so this method returns
    /// before ProceduralCodeGraph.invalidateView finishes.
    /// </summary>
    public void InvalidateView()
    {
        FSharpAsync<Unit> computation =
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar0 =>
                    ProceduralCodeGraph.invalidateView(this)));
        FSharpAsync.Start(computation, (FSharpOption<CancellationToken>)null);
    }

    /// <summary>
    /// Deferred like the other async members: goToNode runs only when the returned async is
    /// started.
    /// </summary>
    public FSharpAsync<Unit> GoToNodeAsync(ProceduralGraphNodeViewModel targetNode)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
            FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar0 =>
                ProceduralCodeGraph.goToNode(this, targetNode)));
    }

    IMemorySafeWorkspaceService IProceduralGraphContext.Workspace => this.workspace;

    void IProceduralGraphContext.InvalidateView()
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        proceduralGraphViewModel.InvalidateView();
    }

    /// <summary>
    /// Binds a graph control to this model. Every subscription and handler attached below is tied
    /// to cancellationToken, so cancelling the token detaches them.
    /// </summary>
    void IPrismGraphControlDataContext.UseGraphControl(PrismGraphControl control, CancellationToken cancellationToken)
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        this.graphControl.SetTarget(control);
        // When node cards are enabled and a graph already exists, it is redrawn so the newly bound
        // control gets its cards.
        if (PrismSettings.Instance.UseProceduralNodeCards && (object)this.graph != null)
            proceduralGraphViewModel.InvalidateView();

        cancellationToken.Register(() => ProceduralCodeGraph.onGraphControlReleased(this));
        GraphViewer graphViewer = control.GraphViewer;
        // The first lambda adapts the single-argument Rx handler to the EventHandler signature
        // that GraphViewer's event expects. The CancellationToken overload of Subscribe ends the
        // subscription on cancellation.
        Observable.FromEvent<EventHandler<ObjectUnderMouseCursorChangedEventArgs>, ObjectUnderMouseCursorChangedEventArgs>(
                handler => (_, args) => handler(args),
                handler => graphViewer.ObjectUnderMouseCursorChanged += handler,
                handler => graphViewer.ObjectUnderMouseCursorChanged -= handler)
            .Subscribe(
                arg => ProceduralCodeGraph.onObjectUnderMouseCursorChanged(this, control, arg),
                cancellationToken);
        // The delegate is kept in a reference cell so detachSettingsHandler can remove the exact
        // instance that was added. A newly created lambda would not match it when unsubscribing.
        FSharpRef<PropertyChangedEventHandler> fsharpRef = new FSharpRef<PropertyChangedEventHandler>(
            (PropertyChangedEventHandler)null!);
        fsharpRef.contents = (sender, args) => ProceduralCodeGraph.onSettingsPropertyChanged(this, sender, args);
        PrismSettings settings = PrismSettings.Instance;
        settings.PropertyChanged += fsharpRef.contents;
        cancellationToken.Register(() => ProceduralCodeGraph.detachSettingsHandler(fsharpRef));
        FSharpFunc<GraphHostPointer, Unit> cardCreate = FSharpFunc<GraphHostPointer, Unit>.FromConverter(ptr =>
            ProceduralCodeGraph.createCard(this, ptr));
        FSharpFunc<GraphHostPointer, Unit> cardUpdate = FSharpFunc<GraphHostPointer, Unit>.FromConverter(ptr =>
            ProceduralCodeGraph.updateCard(this, ptr));
        FSharpFunc<GraphHostPointer, Unit> cardActivate = FSharpFunc<GraphHostPointer, Unit>.FromConverter(ptr =>
            ProceduralCodeGraph.activateCard(this, ptr));

        // Only the click, right-click and background-click hooks are replaced (card create,
        // activate and update). Hover and the layout hooks keep their empty defaults.
        GraphHostHooks emptyHooks = GraphHostHooks.Empty;
        GraphHostInteractions.attach(control, cancellationToken, new GraphHostHooks(
            emptyHooks.Hover, cardCreate, cardActivate, cardUpdate,
            emptyHooks.LayoutStarted, emptyHooks.LayoutComplete));
    }

    /// <summary>
    /// True for selection mode tags 1 and 2. Unlike HasClearableSelection, tag 1 counts here even
    /// when no filter is active.
    /// </summary>
    internal bool hasSelection()
    {
        int tag = this.selectionMode.Tag;
        return tag == 1 || tag == 2;
    }

    /// <summary>
    /// Has no effect when the control has been collected or no viewer can be resolved.
    /// </summary>
    internal void invalidateViewerObject(IViewerObject viewerObject)
    {
        FSharpOption<GraphViewer> graphViewerOption =
            MsaglGraphControlOps.tryResolveViewer(this.graphControl);
        if (graphViewerOption == null)
            return;
        graphViewerOption.Value.Invalidate(viewerObject);
    }

    /// <summary>
    /// Builds a custom label only for drawing objects whose UserData is a node view model. Null
    /// input and every other object get null back.
    /// </summary>
    internal FrameworkElement createLabel(DrawingObject drawingObject)
    {
        if (drawingObject == null)
            return null!;
        object userData = drawingObject.UserData;
        if (userData is ProceduralGraphNodeViewModel n)
        {
            ProceduralGraphNodeViewModel proceduralGraphNodeViewModel = n;
            TextBlock textBlock1 = new TextBlock();
            textBlock1.Tag = proceduralGraphNodeViewModel;
            textBlock1.Text = proceduralGraphNodeViewModel.Name;
            textBlock1.FontFamily = new FontFamily("'Segoe UI','Cascadia Code',Consolas");
            textBlock1.FontSize = 14.0;
            textBlock1.FontStyle = FontStyles.Italic;
            textBlock1.Foreground = (Brush)SkinResources
                .lookupAs<System.Windows.Media.SolidColorBrush>("TextFillColorPrimaryBrush");
            // Measuring with infinite space yields the text's natural single-block size, which is
            // then fixed as the TextBlock's width and height.
            TextBlock textBlock2 = textBlock1;
            ((UIElement)textBlock2).Measure(new System.Windows.Size(double.PositiveInfinity,
                double.PositiveInfinity));
            textBlock2.Width = ((UIElement)textBlock2).DesiredSize.Width;
            textBlock2.Height = ((UIElement)textBlock2).DesiredSize.Height;
            return (FrameworkElement)textBlock2;
        }

        return null!;
    }

    /// <summary>
    /// The line width and colours are set only when Attr exists, and the label font colour only
    /// when a label exists. Each part is skipped independently.
    /// </summary>
    internal void applyDrawingNodeMatchStyle(Node drawingNode)
    {
        if (drawingNode == null)
            return;
        Skin.Graph.Procedural.Color color;
        if (drawingNode.Attr != null)
        {
            ((AttributeBase)drawingNode.Attr).LineWidth = 4.0;
            color = Skin.Graph.Procedural.Color.MatchNodeStrokeColor;
            ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
            color = Skin.Graph.Procedural.Color.MatchNodeBackgroundColor;
            drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
        }

        if (drawingNode.Label == null)
            return;
        color = Skin.Graph.Procedural.Color.MatchNodeTextFillColor;
        drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
    }

    internal void applyDrawingEdgeMatchStyle(Edge drawingEdge)
    {
        if (drawingEdge == null)
            return;
        Skin.Graph.Procedural.Color color;
        if (drawingEdge.Attr != null)
        {
            ((AttributeBase)drawingEdge.Attr).LineWidth = 4.0;
            color = Skin.Graph.Procedural.Color.MatchEdgeStrokeColor;
            ((AttributeBase)drawingEdge.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
        }

        if (drawingEdge.Label == null)
            return;
        color = Skin.Graph.Procedural.Color.MatchEdgeTextFillColor;
        drawingEdge.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
    }

    /// <summary>
    /// Restyles an edge in layers: defaults, then a dashed line for a Maybe trigger certainty on a
    /// dispatch source, then the selection mode rules, then dimming. UserData must hold an edge
    /// view model, or the cast throws.
    /// </summary>
    internal void applyDrawingEdgeStyle(Edge drawingEdge)
    {
        if (drawingEdge == null)
            return;
        ProceduralGraphEdgeViewModel edgeViewModel = (ProceduralGraphEdgeViewModel)drawingEdge.UserData;
        // Colour and width are reset first, so a match or origin colour left by an earlier pass is
        // replaced before the current rules apply.
        Skin.Graph.Color defaultColor = Skin.Graph.Color.DefaultEdgeStrokeColor;
        ((AttributeBase)drawingEdge.Attr).Color = SkinColors.lookupMsaglColor(defaultColor.ResourceKey);
        ((AttributeBase)drawingEdge.Attr).LineWidth = 1.0;
        ProceduralGraphNodeViewModel proceduralGraphNodeViewModel = edgeViewModel.source;
        if (proceduralGraphNodeViewModel is DispatchProceduralGraphNodeViewModel dispatchVm)
        {
            Vallavan.Graph.Certainty? certainty = dispatchVm.RimdPlusTriggerCertainty;
            if (certainty.HasValue)
            {
                Vallavan.Graph.Certainty value = certainty.Value;
                if (value.Equals(Vallavan.Graph.Certainty.Maybe))
                    ((AttributeBase)drawingEdge.Attr).AddStyle(Microsoft.Msagl.Drawing.Style.Dashed);
            }
        }

        switch (this.selectionMode.Tag)
        {
            case 0:
                // With selection tag 0, any edge that touches the origin node gets width 2 and the
                // origin colours, whichever way it points.
                if (edgeViewModel.source.nodeId == this.originId ||
                    edgeViewModel.target.nodeId == this.originId)
                {
                    ((AttributeBase)drawingEdge.Attr).LineWidth = 2.0;
                    Skin.Graph.Procedural.Color color = Skin.Graph.Procedural.Color.OriginEdgeStrokeColor;
                    ((AttributeBase)drawingEdge.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                    if (drawingEdge.Label != null)
                    {
                        color = Skin.Graph.Procedural.Color.OriginEdgeTextFillColor;
                        drawingEdge.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                    }
                }

                break;
            case 2:
                // Both ends must be selected. With the selection {1, 2, 3}, edge 1→2 is matched
                // and edge 1→4 keeps its plain style.
                if (this.explicitSelection.Contains(edgeViewModel.source.nodeId) &&
                    this.explicitSelection.Contains(edgeViewModel.target.nodeId))
                    this.applyDrawingEdgeMatchStyle(drawingEdge);
                break;
            default:
                break;
        }

        // Dimming only applies while something is highlighted. Example: with highlightedIds {"a"},
        // edge a→b stays as styled and edge b→c is dimmed.
        if (this.highlightedIds.IsEmpty)
            return;
        bool containsSource = this.highlightedIds.Contains(drawingEdge.Source);
        bool containsTarget = this.highlightedIds.Contains(drawingEdge.Target);
        if (containsSource || containsTarget)
            return;
        GraphStyler.applyEdgeHighlightDimming(drawingEdge);
    }

    /// <summary>
    /// Gives each visual kind 0–9 its shape and its fill, stroke and text colours. Kinds 3, 7 and 8
    /// are hexagons, and kinds 4, 5, 6 and 9 use italic text. Any other value leaves the node
    /// unchanged. Attr and Label must be non-null, since nothing is checked here.
    /// </summary>
    internal void applyDefaultDrawingNodeStyle(Node drawingNode, VisualFlowNodeKind visualKind)
    {
        Skin.Graph.Procedural.Color color;
        switch ((int)visualKind)
        {
            case 0:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.ProcedureBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.ProcedureStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.ProcedureTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                return;
            case 1:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.ProcedureIsEventPublisherBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.ProcedureIsEventPublisherStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.ProcedureIsEventPublisherTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                return;
            case 2:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.TriggerStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.TriggerBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.TriggerTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                return;
            case 3:
                drawingNode.Attr.Shape = Shape.Hexagon;
                color = Skin.Graph.Procedural.Color.StaticMethodStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.StaticMethodBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.StaticMethodTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                ((AttributeBase)drawingNode.Attr).AddStyle(Microsoft.Msagl.Drawing.Style.Bold);
                return;
            case 7:
                drawingNode.Attr.Shape = Shape.Hexagon;
                color = Skin.Graph.Procedural.Color.DispatchStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.DispatchBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.DispatchTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                return;
            case 8:
                drawingNode.Attr.Shape = Shape.Hexagon;
                color = Skin.Graph.Procedural.Color.DispatchIsEventPublisherStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.DispatchIsEventPublisherBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.DispatchIsEventPublisherTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Regular;
                return;
            case 4:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.QueryDataItemStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.QueryDataItemBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.QueryDataItemTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Italic;
                return;
            case 5:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.PagePartControlStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.PagePartControlBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.PagePartControlTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Italic;
                return;
            case 6:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.PropertyStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.PropertyBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.PropertyTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Italic;
                return;
            case 9:
                drawingNode.Attr.Shape = Shape.Box;
                color = Skin.Graph.Procedural.Color.UnknownStrokeColor;
                ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.UnknownBackgroundColor;
                drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                color = Skin.Graph.Procedural.Color.UnknownTextFillColor;
                drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                drawingNode.Label.FontStyle = Microsoft.Msagl.Drawing.FontStyle.Italic;
                return;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the node's full look in layers: defaults, kind colours, label text, special names,
    /// hover, selection mode and then dimming or card boundary. A later step overrides the colours
    /// an earlier one set. UserData must hold a node view model.
    /// </summary>
    internal void applyDrawingNodeStyle(Node drawingNode)
    {
        if (drawingNode == null)
            return;
        // Copying the view model onto the label lets code that only holds the label reach the node
        // behind it.
        ProceduralGraphNodeViewModel nodeViewModel = (ProceduralGraphNodeViewModel)drawingNode.UserData;
        ((DrawingObject)drawingNode.Label).UserData = (object)nodeViewModel;
        ((AttributeBase)drawingNode.Attr).LineWidth = 1.0;
        drawingNode.Attr.LabelMargin = 5;

        Skin.Graph.Color defaultColor = Skin.Graph.Color.DefaultNodeStrokeColor;
        ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(defaultColor.ResourceKey);
        VisualFlowNodeKind visualKind = nodeViewModel.VisualKind;
        this.applyDefaultDrawingNodeStyle(drawingNode, visualKind);
        Skin.Graph.Procedural.Color color;
        switch ((int)nodeViewModel.VisualKind)
        {
            case 0:
            {
                // For kind 0, an optional glyph from interfaceProcedureGlyph goes in front of the
                // name, separated by a space.
                FSharpValueOption<string> glyph = this.interfaceProcedureGlyph(nodeViewModel);
                string text;
                if (glyph.Tag != 0)
                    text = glyph.Item + " " + nodeViewModel.Name;
                else
                    text = nodeViewModel.Name;

                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel, text);
                break;
            }
            case 1:
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel, "⚡ " + nodeViewModel.Name);
                break;
            case 2:
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel, nodeViewModel.Name);
                break;
            case 3:
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel, nodeViewModel.Name);
                // The comparison ignores case, so a node named "commit" or "COMMIT" also gets the
                // Commit colours over the kind 3 defaults.
                if (string.Equals("Commit", nodeViewModel.Name, StringComparison.OrdinalIgnoreCase))
                {
                    color = Skin.Graph.Procedural.Color.CommitStaticMethodTextFillColor;
                    drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.CommitStaticMethodStrokeColor;
                    ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.CommitStaticMethodBackgroundColor;
                    drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                }

                break;
            case 7:
            {
                // Kinds 7 and 8 require a DispatchProceduralGraphNodeViewModel instance; any other
                // type throws InvalidCastException here.
                DispatchProceduralGraphNodeViewModel dispatchProceduralGraphNodeViewModel =
                    (DispatchProceduralGraphNodeViewModel)nodeViewModel;
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel,
                    dispatchProceduralGraphNodeViewModel.FormattedName);
                if (string.Equals("Delete", nodeViewModel.Name, StringComparison.OrdinalIgnoreCase))
                {
                    color = Skin.Graph.Procedural.Color.DeleteDispatchTextFillColor;
                    drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.DeleteDispatchStrokeColor;
                    ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.DeleteDispatchBackgroundColor;
                    drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                }

                break;
            }
            case 8:
            {
                DispatchProceduralGraphNodeViewModel dispatchProceduralGraphNodeViewModel2 =
                    (DispatchProceduralGraphNodeViewModel)nodeViewModel;
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel,
                    "⚡ " + dispatchProceduralGraphNodeViewModel2.FormattedName);
                break;
            }
            case 4:
            case 5:
            case 6:
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel, nodeViewModel.Name);
                break;
            case 9:
            {
                UnknownProceduralGraphNodeViewModel unknownProceduralGraphNodeViewModel =
                    (UnknownProceduralGraphNodeViewModel)nodeViewModel;
                drawingNode.LabelText = ProceduralCodeGraph.labelText(nodeViewModel,
                    ((ProceduralGraphNodeViewModel)unknownProceduralGraphNodeViewModel).Name);
                break;
            }
            default:
                break;
        }

        FSharpValueOption<ProceduralGraphNodeViewModel> nodeUnderCursor = this.nodeUnderCursor;
        if (nodeUnderCursor.Tag == 1)
        {
            ProceduralGraphNodeViewModel item = nodeUnderCursor.Item;
            // The hovered node is drawn bold only while node cards are off.
            if (item.nodeId == nodeViewModel.nodeId && !PrismSettings.Instance.UseProceduralNodeCards)
                ((AttributeBase)drawingNode.Attr).AddStyle(Microsoft.Msagl.Drawing.Style.Bold);
        }

        switch (this.selectionMode.Tag)
        {
            case 0:
            {
                // In selection tag 0 the origin node gets its own colours, bold text and width 4,
                // replacing the kind colours applied above.
                if (nodeViewModel.nodeId == this.originId)
                {
                    color = Skin.Graph.Procedural.Color.OriginNodeStrokeColor;
                    ((AttributeBase)drawingNode.Attr).Color = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.OriginNodeBackgroundColor;
                    drawingNode.Attr.FillColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                    color = Skin.Graph.Procedural.Color.OriginNodeTextFillColor;
                    drawingNode.Label.FontColor = SkinColors.lookupMsaglColor(color.ResourceKey);
                    ((AttributeBase)drawingNode.Attr).AddStyle(Microsoft.Msagl.Drawing.Style.Bold);
                    ((AttributeBase)drawingNode.Attr).LineWidth = 4.0;
                }

                break;
            }
            case 2:
            {
                if (this.explicitSelection.Contains(nodeViewModel.nodeId))
                    this.applyDrawingNodeMatchStyle(drawingNode);
                break;
            }
            case 1:
            {
                // The node is styled as a match only when a filter is active and that filter
                // accepts the node's name.
                bool hasFilter = this.searchExpressionFilter.Tag != 0;
                bool accepted = this.searchExpressionFilter.Accept(nodeViewModel.Name);
                if (hasFilter && accepted)
                    this.applyDrawingNodeMatchStyle(drawingNode);

                break;
            }
            default:
                break;
        }

        if (!PrismSettings.Instance.UseProceduralNodeCards)
        {
            // Uses the same match rule as buildCardIsMatch. Matched nodes are never dimmed, even
            // when highlightedIds would dim them.
            bool isMatch;
            switch (this.selectionMode.Tag)
            {
                case 0:
                    isMatch = false;
                    break;
                case 1:
                    isMatch = this.searchExpressionFilter.Tag == 0
                        ? false
                        : this.searchExpressionFilter.Accept(nodeViewModel.Name);
                    break;
                // Covers tag 2 and any other tag: a node matches when its id is in the explicit
                // selection.
                default:
                    isMatch = this.explicitSelection.Contains(nodeViewModel.nodeId);
                    break;
            }

            if (!isMatch && GraphHighlight.isDimmed(this.highlightedIds, drawingNode.Id))
                GraphStyler.applyHighlightDimming(drawingNode);
        }

        if (!PrismSettings.Instance.UseProceduralNodeCards)
            return;
        if (PrismSettings.Instance.UseProceduralNodeCards)
            GraphStyler.suppressBoundary(drawingNode);
    }

    /// <summary>
    /// Sends nodes and edges to their stylers. Labels and any other drawing objects are left
    /// untouched.
    /// </summary>
    internal void applyDrawingObjectStyle(DrawingObject drawingObject)
    {
        switch (drawingObject)
        {
            case Node drawingNode:
            {
                ProceduralGraphViewModel proceduralGraphViewModel = this;
                proceduralGraphViewModel.applyDrawingNodeStyle(drawingNode);
                return;
            }
            case Edge drawingEdge:
                this.applyDrawingEdgeStyle(drawingEdge);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Removes the card creators that pass cardCreatorFilter from the resolved viewer. Nothing
    /// happens when no viewer can be resolved.
    /// </summary>
    internal void clearRegisteredCreators()
    {
        FSharpOption<GraphViewer> graphViewerOption =
            MsaglGraphControlOps.tryResolveViewer(this.graphControl);
        if (graphViewerOption == null)
            return;
        GraphViewer graphViewer = graphViewerOption.Value;
        bool flag = GraphHostCardRegistry.clearRegisteredCreators(graphViewer, ProceduralCodeGraph.cardCreatorFilter);
    }

    /// <summary>
    /// Runs action between preserveViewportBefore and preserveViewportAfter, passing both to
    /// GraphHostViewport.withPreservedViewport.
    /// </summary>
    internal void withViewportPreserved(FSharpFunc<Unit, Unit> action)
    {
        GraphHostViewport.withPreservedViewport(this.graphControl, ProceduralCodeGraph.preserveViewportBefore, action,
            ProceduralCodeGraph.preserveViewportAfter);
    }

    /// <summary>
    /// A blank or whitespace-only name falls back to the node label in brackets; for example, label
    /// X gives "[X]". Kind 0 may gain a glyph prefix and kind 1 a ⚡ prefix.
    /// </summary>
    internal string buildCardNameText(ProceduralGraphNodeViewModel nodeVm)
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        string str;
        if (string.IsNullOrWhiteSpace(nodeVm.Name))
        {
            string str1 = "[";
            Vallavan.Graph.NodeLabel label = nodeVm.Label;
            string str2 = label.ToString();
            str = str1 + str2 + "]";
        }
        else
            str = nodeVm.Name;

        string str3 = str;
        switch ((int)nodeVm.VisualKind)
        {
            case 0:
            {
                FSharpValueOption<string> glyph =
                    proceduralGraphViewModel.interfaceProcedureGlyph(nodeVm);
                if (glyph.Tag != 0)
                    return glyph.Item + " " + str3;

                return str3;
            }
            case 1:
                return "⚡ " + str3;
            case 7:
            case 8:
            {
                // For kinds 7 and 8 the text is read from Name, without the bracketed fallback.
                // The ⚡ prefix is added only when VisualKind equals DispatchIsEventPublisher.
                DispatchProceduralGraphNodeViewModel dispatchNodeVm =
                    (DispatchProceduralGraphNodeViewModel)nodeVm;
                if (!nodeVm.VisualKind.Equals(VisualFlowNodeKind.DispatchIsEventPublisher))
                    return ((ProceduralGraphNodeViewModel)dispatchNodeVm).Name;
                return "⚡ " + ((ProceduralGraphNodeViewModel)dispatchNodeVm).Name;
            }
            default:
                return str3;
        }
    }

    /// <summary>
    /// Only dispatch kinds 7 and 8 with a trigger certainty get a suffix: the lower-cased Aligned
    /// form of that certainty. Every other case returns an empty string.
    /// </summary>
    internal string buildCardNameSuffix(ProceduralGraphNodeViewModel nodeVm)
    {
        switch ((int)nodeVm.VisualKind)
        {
            case 7:
            case 8:
            {
                DispatchProceduralGraphNodeViewModel dispatchNodeVm =
                    (DispatchProceduralGraphNodeViewModel)nodeVm;
                Vallavan.Graph.Certainty? dispatchTriggerCertainty = dispatchNodeVm.RimdPlusTriggerCertainty;
                if (dispatchTriggerCertainty.HasValue)
                {
                    Vallavan.Graph.Certainty certainty = dispatchTriggerCertainty.Value;
                    return certainty.ToString(Vallavan.Graph.CertaintyStringKind.Aligned).ToLowerInvariant();
                }

                return "";
            }
            default:
                return "";
        }
    }

    /// <summary>
    /// Nodes without an object symbol return an empty mnemonic. Otherwise the object type is looked
    /// up in the workspace symbols and labelled by ProceduralNodeCardFactory.kindLabel.
    /// </summary>
    internal string buildCardObjectTypeMnemonic(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            var objectType = this.workspace.Symbols.Object(objectSymbol.Value).ObjectType;
            return ProceduralNodeCardFactory.kindLabel(objectType);
        }

        return "";
    }

    /// <summary>
    /// Without an object symbol, the fixed RGB colour below is used in place of a kind-based
    /// accent.
    /// </summary>
    internal System.Windows.Media.Color buildCardObjectTypeAccent(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            var objectType = this.workspace.Symbols.Object(objectSymbol.Value).ObjectType;
            return ProceduralNodeCardFactory.kindAccent(objectType);
        }

        return System.Windows.Media.Color.FromRgb((byte)112, (byte)112, (byte)130);
    }

    /// <summary>
    /// A missing symbol and a null name both become an empty string, so card text is never null.
    /// </summary>
    internal string buildCardObjectName(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            string name = this.workspace.Symbols.Name(objectSymbol.Value);
            return name != null ? name : "";
        }

        return "";
    }

    internal string buildCardModulePublisher(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            // Looks up the module behind the node's object symbol. A missing symbol or a null
            // publisher yields an empty string.
            Vallavan.Workspace.Module module = this.workspace.Symbols.Module(objectSymbol.Value);
            if (module.Publisher == null)
                return "";
            return module.Publisher;
        }

        return "";
    }

    internal string buildCardModuleVersion(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            Vallavan.Workspace.Module module = this.workspace.Symbols.Module(objectSymbol.Value);
            string moduleVersion = module.Version?.ToString();
            if (moduleVersion == null || string.Equals(moduleVersion, "0.0.0.0"))
                return "";
            return moduleVersion;
        }

        return "";
    }

    internal string buildCardModuleName(ProceduralGraphNodeViewModel nodeVm)
    {
        int? objectSymbol = nodeVm.objectSymbol;
        if (objectSymbol.HasValue)
        {
            Vallavan.Workspace.Module module = this.workspace.Symbols.Module(objectSymbol.Value);
            string moduleName = module.Name;
            if (moduleName == null)
                return "";
            return moduleName;
        }

        return "";
    }

    /// <summary>
    /// Must agree with the isMatch rule in applyDrawingNodeStyle, so cards and plain nodes mark the
    /// same nodes as matches.
    /// </summary>
    internal bool buildCardIsMatch(ProceduralGraphNodeViewModel nodeVm)
    {
        switch (this.selectionMode.Tag)
        {
            case 0:
                return false;
            case 1:
                return this.searchExpressionFilter.Tag == 0
                    ? false
                    : this.searchExpressionFilter.Accept(nodeVm.Name);
            default:
                return this.explicitSelection.Contains(nodeVm.nodeId);
        }
    }

    /// <summary>
    /// True only when a start id is set and equals this node's id.
    /// </summary>
    internal bool buildCardIsSelected(ProceduralGraphNodeViewModel nodeVm)
    {
        FSharpValueOption<int> highlightedStartId = this.highlightedStartId;
        if (highlightedStartId.Tag != 1)
            return false;
        return nodeVm.nodeId == highlightedStartId.Item;
    }

    /// <summary>
    /// Nodes get a hand cursor. The object is then restyled and invalidated so the viewer repaints
    /// it with the new style.
    /// </summary>
    internal void applyViewerObjectStyle(IViewerObject viewerObject)
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        if (viewerObject == null)
            return;
        FSharpValueOption<IViewerNode> viewerNodeOption =
            MsaglActivePatterns.tryViewerNode(viewerObject);
        if (viewerNodeOption.Tag == 1)
        {
            IViewerNode viewerNode = viewerNodeOption.Item;
            global::Vallavan.Prism.Msagl.MsaglExtensions.SetCursor(viewerNode, Cursors.Hand);
        }

        proceduralGraphViewModel.applyDrawingObjectStyle(viewerObject.DrawingObject);
        this.invalidateViewerObject(viewerObject);
    }

    /// <summary>
    /// Passes this model's node and edge stylers to GraphStyler.formatEach for the given graph.
    /// </summary>
    internal void applyGraphEntityStyle(Microsoft.Msagl.Drawing.Graph graph)
    {
        GraphStyler.formatEach(graph, ProceduralCodeGraph.nodeStyler(this),
            ProceduralCodeGraph.edgeStyler(this));
    }

    internal void applyGraphStyle(Microsoft.Msagl.Drawing.Graph graph)
    {
        ProceduralGraphViewModel proceduralGraphViewModel = this;
        // The general graph style is applied before the per-node and per-edge styling.
        proceduralGraphViewModel.applyGeneralGraphStyle(graph);
        this.applyGraphEntityStyle(graph);
    }
}
