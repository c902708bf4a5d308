using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

// The forest's filter by node views that the free text search's refresh calls (FreeTextSearchViewModel.Refresh.cs).
public sealed partial class ObservableForest
{
    /// <summary>
    /// Filters the forest at once: a node the match accepts is shown with the nodes above it; a node
    /// that rejects itself and its descendants is hidden with its whole subtree; a rejected node is
    /// shown only above an accepted one. The match, visible and hidden counts are set from the result.
    /// </summary>
    public void Search<TData>(FSharpFunc<TreeNodeView<TData>, NodeMatch> match) where TData : class
    {
        int matched = 0, visible = 0, hidden = 0;
        void Hide(ObservableTreeNode node)
        {
            node.IsVisible = false;
            hidden++;
            foreach (var child in node.Children.ToList())
                Hide(child);
        }
        bool Visit(ObservableTreeNode node)
        {
            NodeMatch result = match.Invoke(new TreeNodeView<TData>(node));
            if (result.Equals(NodeMatch.RejectDescendantsAndSelf))
            {
                Hide(node);
                return false;
            }
            bool childShown = false;
            foreach (var child in node.Children.ToList())
                childShown |= Visit(child);
            bool accepted = result.Equals(NodeMatch.Accept);
            if (accepted)
                matched++;
            bool shown = accepted || childShown;
            node.IsVisible = shown;
            if (shown) visible++; else hidden++;
            return shown;
        }
        foreach (var root in this.rootNodes.ToList())
            Visit(root);
        this.MatchNodeCount = matched;
        this.VisibleNodeCount = visible;
        this.InvisibleNodeCount = hidden;
        this.rootNodesView?.Refresh();
    }
}
