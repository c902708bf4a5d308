using System.Linq;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class ExploreFileProviderViewModel
    {
        /// <summary>
        /// The explorer of a file provider from a root folder: its entries (folders first) are the
        /// files and the tree's root nodes, each expanding into its own entries. Files are classified
        /// by the workspace's path patterns FileViewModel holds (ExploreFileProvider sets them).
        /// </summary>
        public ExploreFileProviderViewModel(ExploreFileProviderContext context, IFileProvider provider, FileName root)
        {
            foreach (var entry in this.ExpandFolder(provider, 0, root.Path, true, context,
                FileViewModel.isCompilationUnit, FileViewModel.isModule, FileViewModel.isPackage, FileViewModel.isPackageManifest, FileViewModel.isPackageCacheCommit))
            {
                if (entry is FileViewModel file)
                    this.files.Add(file);
            }
            this.rootNodes = this.files.Select(file => new ObservableTreeNode { Data = file }).ToArray();
        }
    }
}
