using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel
{
    public abstract partial class FileTreeNodeViewModel
    {
        /// <summary>Each file node stands on its own tree node, which carries the node as its data.</summary>
        protected FileTreeNodeViewModel()
        {
            node = new ObservableTreeNode { Data = this };
        }

        /// <summary>The tree node's children follow the view model's children, in their order.</summary>
        private void syncChildren()
        {
            node.ClearChildren();
            if (children == null)
            {
                return;
            }
            foreach (var child in children)
            {
                node.AddChild(child.node);
            }
        }
    }
}
