using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using LibGit2Sharp;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    internal static class ExploreFileProvider
    {
        /// <summary>
        /// Hands the workspace path patterns to FileViewModel once, before this provider is first
        /// used, so file classification follows the workspace rules.
        /// </summary>
        static ExploreFileProvider()
        {
            FileViewModel.isCompilationUnit = WorkspaceFilePatterns.CompilationUnitFilePathPattern.Compile;
            FileViewModel.isModule = WorkspaceFilePatterns.ModuleFilePathPattern.Compile;
            FileViewModel.isPackage = WorkspaceFilePatterns.PackageFilePathPattern.Compile;
            FileViewModel.isPackageManifest = WorkspaceFilePatterns.PackageManifestFilePathPattern.Compile;
            FileViewModel.isPackageCacheCommit = WorkspaceFilePatterns.PackageCacheCommitFilePathPattern.Compile;
        }

        /// <summary>
        /// Wraps the callback in a new torvalio, so this subscription cannot be removed by
        /// UnsubscribePropertyChanged with the original callback.
        /// </summary>
        internal static void SubscribePropertyChanged(ObservableTreeNode eventTarget, Action<object, PropertyChangedEventArgs> callback)
        {
            ((INotifyPropertyChanged)eventTarget).PropertyChanged += (sender, e) => callback(sender, e);
        }

        internal static void UnsubscribePropertyChanged(ObservableTreeNode eventTarget, PropertyChangedEventHandler eventDelegate)
        {
            ((INotifyPropertyChanged)eventTarget).PropertyChanged -= eventDelegate;
        }

        /// <summary>
        /// Lazy iterator: nothing is listed, read or opened until the caller enumerates, and each
        /// enumeration repeats the work, including opening Git repositories again.
        /// </summary>
        internal static IEnumerable<FileTreeNodeViewModel> GetChildren(FileViewModel @this)
        {
            FileName fileName = @this.fileName;
            if (!fileName.IsDirectory)
            {
                FilePath filePath = fileName.Path;
                // Only compilation units opened in a workspace context expand into their objects;
                // any other file yields no children.
                if (@this.IsCompilationUnit && @this.context is ExploreFileProviderContext.Workspace workspace)
                {
                    IMemorySafeWorkspaceService context = workspace.item;
                    FSharpOption<CompilationUnitInfo> compilationUnit = context.Symbols.TryGetCompilationUnit(filePath);
                    if (compilationUnit != null)
                    {
                        // Objects are listed only when the unit belongs to a known module.
                        FSharpOption<Guid> moduleId = context.Symbols.TryGetCompilationUnitModule(compilationUnit.Value.Filestamp.Path);
                        if (moduleId != null)
                        {
                            foreach (AlObjectInfo objectInfo in compilationUnit.Value.AlObjects)
                            {
                                yield return new AlObjectInfoViewModel(objectInfo, context);
                            }
                        }
                    }
                }
            }
            else
            {
#if OTHER_VERSION
                FilePath directoryPath = fileName.directoryPath;
                // Lists only the immediate entries (depth 0), folders first because false sorts
                // before true, then by name with ordinal comparison so the order does not depend
                // on culture.
                IEnumerable<FileName> names = @this.provider.List(directoryPath, PathRecursionDepth.NewDownTo(0u))
                    .OrderBy(x => !x.IsDirectory)
                    .ThenBy(x => x.Name, StringComparer.Ordinal);
                foreach (FileName name in names)
                {
                    FileViewModel child = new FileViewModel(@this.context, @this.root, @this.provider, name, @this.level + 1);
                    FSharpOption<FileSystemInfo> info = @this.provider.TryGet(name);
                    // Version details are optional; a missing file system entry or one without
                    // version info leaves Version unset.
                    FSharpOption<VersionInfo> versionInfo = info != null ? FileSystemInfoExtensions.TryGetVersionInfo(info.Value) : null;
                    if (versionInfo != null)
                    {
                        child.Version = VersionInfoViewModel.Create(versionInfo.Value);
                    }

                    if (child.IsGitDirectory)
                    {
                        FSharpOption<FileName> localPath = info != null ? FileSystemInfoExtensions.TryGetPath(info.Value) : null;
                        if (localPath != null)
                        {
                            // The repository is handed to root.Manage so it is tracked by the tree
                            // root rather than by this enumeration, which stops once the node is
                            // yielded.
                            Repository repository = new Repository(localPath.Value.Name);
                            @this.root.Manage(repository);
                            IFileProvider gitProvider = new GitFileProvider(repository, null);
                            // A Git directory is replaced by a node over its repository contents,
                            // rooted at the empty directory name of the Git provider, at the level
                            // the plain folder would have had.
                            FileViewModel repositoryNode = new FileViewModel(@this.context, @this.root, gitProvider, FileName.FromDirectoryName(""), @this.level + 1);
                            repositoryNode.Version = new RepositoryVersionViewModel();
                            yield return repositoryNode;
                        }
                    }
                    else
                    {
                        yield return child;
                    }
                }
#else
                // A folder lists its own entries through the view model's ExpandFolder, which
                // FileViewModel.GenerateChildren calls too.
                foreach (FileTreeNodeViewModel child in @this.root.ExpandFolder(@this.provider, @this.level + 1, fileName.Path, true, @this.context,
                    FileViewModel.isCompilationUnit, FileViewModel.isModule, FileViewModel.isPackage, FileViewModel.isPackageManifest, FileViewModel.isPackageCacheCommit))
                {
                    yield return child;
                }
#endif
            }
        }

        /// <summary>
        /// The temp file is deleted when the process exits; this only fires if the caller has
        /// enabled raising events on the process.
        /// </summary>
        internal static void DeleteOnExit(Process proc, FilePath filePath)
        {
            proc.Exited += (sender, e) => System.IO.File.Delete(filePath.Name);
        }

        /// <summary>
        /// Only files with a local path can be revealed; entries from a Git repository or other
        /// non-local providers are excluded.
        /// </summary>
        internal static bool CanRevealInFileExplorer(FileViewModel file)
        {
            return IFileProvider.TryPhysicalFileName(file.provider, file.fileName) != null;
        }

        internal static void RevealInFileExplorer(FileViewModel file)
        {
            FSharpOption<FileName> localPath = IFileProvider.TryPhysicalFileName(file.provider, file.fileName);
            if (localPath == null)
            {
                return;
            }
            Shell.revealInFileExplorer(localPath.Value.Name);
        }

        internal static bool CanOpenAsText(FileViewModel file)
        {
            return file.IsTextFile;
        }

        internal static void CopyToClipboard(FileViewModel file)
        {
            string text = file.ReadAllText();
            Clipboard.SetText(text);
            NotificationCollectionViewModel notifications = GetNotifications(file.context);
            notifications.NotifySuccess("Copied to clipboard", null, null, null, null, null, null);
        }

        internal static void Open(FileViewModel file)
        {
            file.OpenFile(true, false, null);
        }

        internal static void OpenWithOption(FileViewModel file)
        {
            file.OpenFile(true, false, FSharpOption<bool>.Some(true));
        }

        /// <summary>
        /// Writes the content to a temp file first so files without a local path can still be shown
        /// in the file explorer.
        /// </summary>
        internal static void RevealTempFileInFileExplorer(FileViewModel file)
        {
            FilePath tempFilePath = file.WriteToTempFilePath();
            Shell.revealInFileExplorer(tempFilePath.Name);
        }

        internal static void OpenWithDefaultProgram(FileViewModel file)
        {
            file.OpenFile(false, true, null);
        }

        internal static FSharpAsync<Unit> OpenObject(AlObjectInfoViewModel item)
        {
            FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay defers the symbol lookup until the async is run, not when it is created.
            return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
            {
                WorkspaceSymbolIndex symbols = item.context.Symbols;
                Link link = Link.NewExternalObjectLink(symbols.Object(item.objectSymbol).QualifiedNameReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone);
                return item.context.Navigator.GoToAsync(new LinkNavigationOptions(link, null, null));
            }));
        }

        internal static FSharpAsync<Unit> CopyObjectSource(AlObjectInfoViewModel item)
        {
            FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Looks up the source file, reads its text, then copies it and posts a notification;
            // nothing is copied if either step fails.
            return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                builder.Bind(
                    ObjectLookup.SourceFileInfoAsync(item.context.Symbols, item.objectSymbol),
                    FuncConvert.FromFunc<SourceFileInfo, FSharpAsync<Unit>>(sourceInfo =>
                        builder.Bind(
                            sourceInfo.Source.ReadTextAsync(),
                            FuncConvert.FromFunc<string, FSharpAsync<Unit>>(txt =>
                            {
                                Clipboard.SetText(txt);
                                item.context.Notifications.NotifySuccess("Copied to clipboard", null, null, null, null, null, null);
                                return builder.Zero();
                            }))))));
        }

        /// <summary>
        /// Assumes the context is either Prism or Workspace; any other case throws an invalid cast
        /// exception.
        /// </summary>
        private static NotificationCollectionViewModel GetNotifications(ExploreFileProviderContext context)
        {
            if (context is ExploreFileProviderContext.Prism prism)
            {
                return prism.item.Notifications;
            }
            ExploreFileProviderContext.Workspace workspace = (ExploreFileProviderContext.Workspace)context;
            return workspace.item.Notifications;
        }
    }
}
