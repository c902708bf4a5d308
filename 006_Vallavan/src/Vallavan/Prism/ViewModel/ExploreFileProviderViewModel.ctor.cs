using System.Linq;
using System.Runtime.CompilerServices;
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
            // The workspace path patterns are set by the ExploreFileProvider module's static
            // constructor; run it before any entry is classified.
            RuntimeHelpers.RunClassConstructor(typeof(ExploreFileProvider).TypeHandle);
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
