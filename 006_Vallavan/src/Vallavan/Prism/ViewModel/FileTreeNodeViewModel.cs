/*
 * Base for a node in the file tree view that wraps an observable tree node and forwards its
 * expansion state to it. It also tracks whether the node matched a search and holds a child list
 * that subclasses produce through GenerateChildren.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    public abstract partial class FileTreeNodeViewModel : ViewModel
    {
        private readonly ObservableTreeNode node;
        private bool isSearchResult;
        private ObservableCollection<FileTreeNodeViewModel> children;

        public ObservableTreeNode Node => node;

        public ObservableCollection<FileTreeNodeViewModel> Children
        {
            get => children;
            set
            {
                // Raises the change notification first; syncChildren then runs on every
                // assignment, with the new list already stored.
                Set(ref children, value, "Children");
                syncChildren();
            }
        }

        public bool IsSearchResult
        {
            get => isSearchResult;
            set => Set(ref isSearchResult, value, "IsSearchResult");
        }

        public bool IsExpanded
        {
            get => node.IsExpanded;
            // Writes straight to the wrapped node and raises no notification of its own here.
            set => node.IsExpanded = value;
        }

        public abstract IEnumerable<FileTreeNodeViewModel> GenerateChildren();
    }
}
