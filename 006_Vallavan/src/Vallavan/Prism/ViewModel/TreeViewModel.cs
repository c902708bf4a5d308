/*
 * Wraps sequences of tree nodes as TreeNodeView objects and walks a node's ancestor chain.
 * toTreeNodeViewsWithData keeps only wrappers whose HasData is true. Both Iterate variants recurse
 * up Parent first and invoke the action while unwinding, giving root-to-node order. RevealNode
 * expands the given node and each ancestor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using TreeNode = Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode;

namespace Vallavan.Prism.ViewModel;

public static class TreeNodeViewSeq
{
  public static IEnumerable<TreeNodeView<TData>> toTreeNodeViews<TData>(IEnumerable<TreeNode> xs) where TData : class
  {
    // Select is lazy, so fresh wrappers are built each time the result is enumerated.
    return xs.Select(node => new TreeNodeView<TData>(node));
  }

  public static IEnumerable<TreeNodeView<TData>> toTreeNodeViewsWithData<TData>(IEnumerable<TreeNode> xs) where TData : class
  {
    var vs = toTreeNodeViews<TData>(xs);
    return vs.Where(v => v.HasData);
  }
}

[AutoOpen]
public static class ObservableTreeNodeExtensions
{
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static void Iterate(TreeNode @this, [InlineIfLambda] FSharpFunc<TreeNode, Unit> action)
  {
    void IterateImpl(TreeNode node)
    {
      if (node.Parent is not null)
      {
        IterateImpl(node.Parent);
      }

      // Recursion depth equals the node's depth in the tree, one stack frame per ancestor.
      action.Invoke(node);
    }

    IterateImpl(@this);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static void IterateWithData<TData>(TreeNode @this, [InlineIfLambda] FSharpFunc<TreeNodeView<TData>, Unit> action) where TData : class
  {
    void IterateImpl(TreeNode node)
    {
      if (node.Parent is not null)
      {
        IterateImpl(node.Parent);
      }

      var view = new TreeNodeView<TData>(node);
      action.Invoke(view);
    }

    IterateImpl(@this);
  }

  internal static void RevealNode(TreeNode node)
  {
    void RevealImpl(TreeNode current)
    {
      // Expanding before recursing still reaches every ancestor; order does not matter here.
      current.IsExpanded = true;

      if (current.Parent is not null)
      {
        RevealImpl(current.Parent);
      }
    }

    RevealImpl(node);
  }
}
