/*
 * Recurses up the Parent chain before acting, so the action gets a TreeNodeView of each ancestor
 * root first and the given node last.
 */
using Microsoft.FSharp.Core;
using TreeNode = Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode;

namespace Vallavan.Prism.ViewModel;

internal static class ObservableTreeNodeModule
{
  internal static void IterateNode<TData>(FSharpFunc<TreeNodeView<TData>, Unit> action, TreeNode node) where TData : class
  {
    if (node.Parent is not null)
    {
      IterateNode<TData>(action, node.Parent);
    }

    action.Invoke(new TreeNodeView<TData>(node));
  }
}
