using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.Msagl;

namespace Vallavan.Prism.ViewModel;

// The procedural flow-graph window as the workspace dialogs open it, its search and its general
// graph style.
public sealed partial class ProceduralGraphViewModel
{
    static ProceduralGraphViewModel()
    {
        trace = new Vallavan.Basis.Trace<ProceduralGraphViewModel>(Vallavan.Basis.PrismActivitySources.activitySource);
    }

    /// <summary>
    /// An empty graph around the origin node of the flow search; the dialog adds the nodes and
    /// edges, then calls CompleteInitialization.
    /// </summary>
    public ProceduralGraphViewModel(IMemorySafeWorkspaceService workspace, int originId, Vallavan.Basis.Forest<int, Vallavan.Graph.GraphNode> forest, Vallavan.License.FlowDirection direction)
    {
        this.workspace = workspace;
        this.originId = originId;
        this.forest = forest;
        this.direction = direction;
        this.nodes = new ObservableCollection<ProceduralGraphNodeViewModel>();
        this.edges = new ObservableCollection<ProceduralGraphEdgeViewModel>();
        this.depths = new ObservableCollection<int>();
        this.depthSet = new HashSet<int>();
        this.visualNodeKinds = new ObservableCollection<VisualFlowNodeKindViewModel>();
        this.nodeMap = new Dictionary<int, ProceduralGraphNodeViewModel>();
        this.edgeMap = new Dictionary<EdgeId, ProceduralGraphEdgeViewModel>();
        this.visualNodeKindMap = MapModule.Empty<VisualFlowNodeKind, VisualFlowNodeKindViewModel>();
        this.graphControl = new WeakReference<PrismGraphControl>(null);
        // The window's notices (a graph cut at the edge limit says so there).
        this.notifications = new Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel();
        this.runLayoutAsync = true;
        this.isStatusVisible = true;
        this.searchExpression = "";
        this.searchExpressionFilter = Vallavan.Syntax.IdNameFilter.NotFiltered;
        this.explicitSelection = SetModule.Empty<int>();
        this.explicitSelectionMsagl = System.Collections.Frozen.FrozenSet.ToFrozenSet(Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
        this.selectionMode = GraphSelectionMode.Origin;
        this.highlightedIds = SetModule.Empty<string>();
        this.highlightedStartId = FSharpValueOption<int>.ValueNone;
        this.nodeUnderCursor = FSharpValueOption<ProceduralGraphNodeViewModel>.ValueNone;
        this.nodeUnderCursorAtDown = FSharpValueOption<ProceduralGraphNodeViewModel>.ValueNone;
        this.edgeUnderCursor = FSharpValueOption<ProceduralGraphEdgeViewModel>.ValueNone;
        this.layoutConfig = MsaglGraphLayoutConfigModule.create(
            FuncConvert.FromFunc<MsaglLayoutKind, bool>(_ => true),
            MsaglLayoutKind.Layered,
            Microsoft.Msagl.Core.Routing.EdgeRoutingMode.SugiyamaSplines,
            MsaglGraphLayoutConfigModule.layerDirections,
            LayerDirectionChoice.Auto);
    }

    /// <summary>
    /// Sets the search text even when it is unchanged: a non-empty text selects the nodes whose
    /// names it accepts, an empty one goes back to the origin view; the graph is restyled.
    /// </summary>
    internal void ForceSetSearchExpression(string text)
    {
        text ??= "";
        this.Set(ref this.searchExpression, text, "SearchExpression");
        this.searchExpressionFilter = Vallavan.Syntax.IdNameFilter.Parse(text, Vallavan.Basis.TextSearchKind.SubstringWithWildcards, null, null);
        this.explicitSelection = SetModule.Empty<int>();
        this.SelectionMode = string.IsNullOrWhiteSpace(text) ? GraphSelectionMode.Origin : GraphSelectionMode.SearchExpression;
        this.OnPropertiesChanged("HasClearableSelection");
        if ((object)this.graph != null)
        {
            this.applyGraphEntityStyle(this.graph);
            if (GraphHost.MsaglGraphControlOps.tryResolveViewer(this.graphControl) is { Value: { } viewer })
                viewer.Invalidate();
        }
    }

    /// <summary>A procedure declared in an interface carries the interface glyph on its card.</summary>
    internal FSharpValueOption<string> interfaceProcedureGlyph(ProceduralGraphNodeViewModel nodeVm)
    {
        if (nodeVm.objectSymbol is int symbol && this.workspace.Symbols.Object(symbol).ObjectType == Vallavan.Syntax.ObjectType.Interface)
            return FSharpValueOption<string>.NewValueSome("◇");
        return FSharpValueOption<string>.ValueNone;
    }

    /// <summary>The whole graph's look: a transparent background, so the window's skin shows through.</summary>
    internal void applyGeneralGraphStyle(Microsoft.Msagl.Drawing.Graph graph)
    {
        graph.Attr.BackgroundColor = Microsoft.Msagl.Drawing.Color.Transparent;
    }

    /// <summary>The node with the id; the id must be one added with AddNode.</summary>
    public ProceduralGraphNodeViewModel FindNode(int nodeId) => this.nodeMap[nodeId];
}
