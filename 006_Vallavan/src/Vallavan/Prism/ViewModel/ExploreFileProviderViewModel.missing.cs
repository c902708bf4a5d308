using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class ExploreFileProviderViewModel
    {
        /// <summary>
        /// The nodes of a folder's own entries (not deeper), at the given level of the tree: folders
        /// first when asked, then by name. The classifying predicates are shared by every node of the
        /// tree, so they are handed on to all of them. A file, or a folder that is not there, has
        /// no entries.
        /// </summary>
        internal IEnumerable<FileTreeNodeViewModel> ExpandFolder(
            IFileProvider provider,
            int level,
            FilePath folder,
            bool foldersFirst,
            ExploreFileProviderContext context,
            FSharpFunc<string, bool> isCompilationUnit,
            FSharpFunc<string, bool> isModule,
            FSharpFunc<string, bool> isPackage,
            FSharpFunc<string, bool> isPackageManifest,
            FSharpFunc<string, bool> isPackageCacheCommit)
        {
            FileViewModel.isCompilationUnit = isCompilationUnit;
            FileViewModel.isModule = isModule;
            FileViewModel.isPackage = isPackage;
            FileViewModel.isPackageManifest = isPackageManifest;
            FileViewModel.isPackageCacheCommit = isPackageCacheCommit;
            IEnumerable<FileName> names = provider.List(folder, PathRecursionDepth.NewDownTo(0u));
            var ordered = foldersFirst
                ? names.OrderBy(name => !name.IsDirectory).ThenBy(name => name.Path.LastNameAsPath.Name, StringComparer.Ordinal)
                : names.OrderBy(name => name.Path.LastNameAsPath.Name, StringComparer.Ordinal);
            return ordered.Select(name => (FileTreeNodeViewModel)new FileViewModel(context, this, provider, name, level)).ToList();
        }
    }
}
