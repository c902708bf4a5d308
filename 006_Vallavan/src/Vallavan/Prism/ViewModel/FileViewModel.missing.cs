using global::Vallavan.FileSystem;

namespace Vallavan.Prism.ViewModel
{
    public partial class FileViewModel
    {
        /// <summary>
        /// A node for one entry of the provider, at the given depth of the tree that root shows.
        /// </summary>
        public FileViewModel(ExploreFileProviderContext context, ExploreFileProviderViewModel root, IFileProvider provider, FileName fileName, int level)
        {
            this.context = context;
            this.root = root;
            this.provider = provider;
            this.fileName = fileName;
            this.level = level;
        }
    }
}
