namespace Vallavan.Prism.ViewModel
{
    using System.Collections.Generic;
    using Vallavan.Prism.Mvvm.ViewModels.Tree;

    /// <summary>
    /// Walks of the workbench tree that TreeNodeViewModel hands on to (levels, descendants, the flat
    /// list). The name TreeNode is taken in this namespace by files' alias of ObservableTreeNode. Its first use sets the shared indentation step of the nodes.
    /// </summary>
    internal static class TreeNodeWalk
    {
        static TreeNodeWalk()
        {
            TreeNodeViewModel.defaultThickness = default(System.Windows.Thickness);
            // A node at level 3 is indented 3 * 20 = 60.
            TreeNodeViewModel.indentationFactor = 20;
        }

        /// <summary>All nodes below the given one, each followed by its own descendants.</summary>
        internal static IEnumerable<TreeNodeViewModel> DescendantsDepthFirst(TreeNodeViewModel item)
        {
            foreach (var child in item.readOnlyChildren)
            {
                yield return child;

                foreach (var descendant in DescendantsDepthFirst(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>Gives the node the level and each child one level more (a code block's chunks too).</summary>
        internal static void ApplyLevels(TreeNodeViewModel node, int level)
        {
            node.Level = level;

            foreach (var child in node.readOnlyChildren)
            {
                ApplyLevels(child, level + 1);
            }

            foreach (var chunk in (node as CodeBlockViewModel)?.Chunks ?? [])
            {
                ApplyLevels(chunk, level + 1);
            }
        }

        /// <summary>
        /// The node and all nodes below it in pre-order; a node at level 0 (a root) is left out itself.
        /// A code block gives its chunks in place of its lines.
        /// </summary>
        internal static IEnumerable<TreeNodeViewModel> Flatten(TreeNodeViewModel node)
        {
            if (node.Level > 0)
            {
                yield return node;
            }

            foreach (var child in (node as CodeBlockViewModel)?.Chunks ?? node.readOnlyChildren)
            {
                foreach (var descendant in Flatten(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
