using System.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Basis;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObservableForest
{
    /// <summary>
    /// Set to 2 once the trace is made; the forest's search and refresh closures refuse to run
    /// before that.
    /// </summary>
    internal static int traceInit;

    static ObservableForest()
    {
        trace = new Trace<ObservableForest>(PrismActivitySources.activitySource);
        Volatile.Write(ref traceInit, 2);
    }

    /// <summary>An empty forest: no roots, no pinned nodes, nothing selected.</summary>
    public ObservableForest()
    {
        this.selectedNodeChanged = new Microsoft.FSharp.Control.FSharpEvent<System.EventHandler<SelectedNodeChangedEventArgs>, SelectedNodeChangedEventArgs>();
        this.rootNodes = new System.Collections.ObjectModel.ObservableCollection<ObservableTreeNode>();
        // The roots' view shows the visible roots, as each node's children view shows its visible children.
        this.rootNodesView = new ListCollectionView<ObservableTreeNode, System.Collections.ObjectModel.ObservableCollection<ObservableTreeNode>>(this.rootNodes)
        {
            Filter = node => ((ObservableTreeNode)node).IsVisible,
        };
        this.pinnedNodes = new System.Collections.ObjectModel.ObservableCollection<ObservableTreeNode>();
        this.pinnedNodesView = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ObservableTreeNode>(this.pinnedNodes);
    }

    /// <summary>
    /// Applies an expansion command to every node of the forest. The test gives a node's data its
    /// expansion level (module, object); with none given, no node has a level.
    /// </summary>
    public void SetExpansion(ExpansionCommand command, FSharpOption<FSharpFunc<object, FSharpOption<ExpansionLevel>>> test)
    {
        FSharpFunc<object, FSharpOption<ExpansionLevel>> levelOf = test is null ? h.ae.ObservableForest.NoExpansionLevel.Instance : test.Value;
        this.RecurseDepthFirst<object>(new h.ae.ObservableForest.ApplyExpansion(command, levelOf));
    }
}
