/*
 * Builds the commands and path display for one recent-workspace entry, each function taking a
 * RecentItemViewModel and working through its recent record and context. Opening has two stages:
 * the two-argument OpenCommand checks that the entry exists when its async starts, then the
 * three-argument overload parses the path, fetches service-backed sources again and opens the
 * workspace. The other commands wrap one context, dialog or shell call in an F# function that
 * ignores its argument and returns unit. BuildPathSegments lazily splits the entry's path into an
 * optional alias segment, a parent segment and an optional name segment.
 */
using System;
using System.Collections.Generic;
using Vallavan.Basis;
using Vallavan.FileSystem;
using static Vallavan.Prism.BcService.BcServiceInfo;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    internal static class RecentItem
    {
        // Commands

        internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> OpenCommand<T>(
            RecentItemViewModel @this,
            Microsoft.FSharp.Core.FSharpOption<bool> redownload,
            T arg
        )
        {
            // Delay defers the body, so the path is parsed and a branch chosen each time the
            // returned async is started, not when OpenCommand is called; arg is never read.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                Microsoft.FSharp.Core.FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                    delegate (Microsoft.FSharp.Core.Unit unit)
                    {
                        // Only the Ok or Error case of this parse steers the branches below; the
                        // workspace handed to OpenWorkspaceAsync is @this.recent.hik in both open
                        // paths.
                        Microsoft.FSharp.Core.FSharpResult<WorkspaceSourceRef, Microsoft.FSharp.Core.FSharpOption<WorkspaceSourceType>> sourceRef =
                            WorkspaceSourceRef.FromFilePath(@this.recent.Path);
                        if (sourceRef.IsOk)
                        {
                            var source = @this.recent.hik;
                            // Service sources are downloaded again before opening, while every
                            // other source kind opens directly in the else branch.
                            if (source is WorkspaceSourceRef.Service)
                            {
                                var service = (WorkspaceSourceRef.Service)source;
                                var serviceInfo = service.serviceInfo;
                                var servicePath = service.Item1;

                                // redownload is passed through unchanged as an option, so both
                                // None and Some reach ReDownloadAsync as the caller gave them.
                                var download = OpenFromServiceViewModel.ReDownloadAsync(@this.context, servicePath, serviceInfo, redownload);

                                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                                    download,
                                    Microsoft.FSharp.Core.FuncConvert.FromFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                                        delegate (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> result)
                                        {
                                            // On an Error result the workflow ends with Zero: no
                                            // workspace is opened and no notification is raised
                                            // here.
                                            if (result.IsOk)
                                            {
                                                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                                                    @this.context.OpenWorkspaceAsync(@this.recent.hik),
                                                    Microsoft.FSharp.Core.FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                                                        delegate (Microsoft.FSharp.Core.Unit opened)
                                                        {
                                                            // Returning null is how F# unit is expressed from
                                                            // C#, so the async completes with unit once the
                                                            // workspace has opened.
                                                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Microsoft.FSharp.Core.Unit>(null);
                                                        }));
                                            }
                                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                        }));
                            }
                            else
                            {
                                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                                    @this.context.OpenWorkspaceAsync(@this.recent.hik),
                                    Microsoft.FSharp.Core.FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                                        delegate (Microsoft.FSharp.Core.Unit opened)
                                        {
                                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Return<Microsoft.FSharp.Core.Unit>(null);
                                        }));
                            }
                        }
                        else if (sourceRef.ErrorValue == null)
                        {
                            string errorMessage = "Recent item path \"" + @this.recent.Path.Name + "\" not found";
                            // The NotifyError result is discarded; the trailing nulls fill its
                            // remaining optional parameters.
                            _ = @this.context.Notifications.NotifyError("Error", Microsoft.FSharp.Core.FSharpOption<string>.Some(errorMessage), null, null, null, null, null);
                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        else
                        {
                            string errorMessage = "Recent item path \"" + @this.recent.Path.Name + "\" not found (unknown file type)";
                            _ = @this.context.Notifications.NotifyError("Error", Microsoft.FSharp.Core.FSharpOption<string>.Some(errorMessage), null, null, null, null, null);
                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                    }));
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
            OpenCommand<T>(RecentItemViewModel @this, Microsoft.FSharp.Core.FSharpOption<bool> redownload)
        {
            // Each call of the returned function builds a fresh delayed async, so the existence
            // check below is repeated on every invocation.
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                    delegate (T arg)
                    {
                        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                                    Microsoft.FSharp.Core.FuncConvert.FromFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(
                                    delegate (Microsoft.FSharp.Core.Unit unit)
                                    {
                                        // Exists is read when the async runs, so a file removed
                                        // after the command was created is caught here rather than
                                        // failing inside the parse.
                                        if (@this.Exists)
                                        {
                                            return OpenCommand(@this, redownload, arg);
                                        }
                                        else
                                        {
                                            // Bindings are refreshed before the error is reported,
                                            // and no open or download is attempted for a missing
                                            // entry.
                                            @this.UpdateBindings();
                                            string errorMessage = "Recent item path \"" + @this.recent.Path.Name + "\" not found";
                                            _ = @this.context.Notifications.NotifyError("Error", Microsoft.FSharp.Core.FSharpOption<string>.Some(errorMessage), null, null, null, null, null);
                                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                        }
                                    }));
                    });
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
            ExploreCommand<T>(RecentItemViewModel viewModel, ServiceInfo serviceInfo)
        {
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, Microsoft.FSharp.Core.Unit>(
                    delegate (T arg)
                    {
                        // The URL comes from the serviceInfo captured when the command was built,
                        // not from the entry or from arg.
                        viewModel.context.DialogService.Browse(serviceInfo.ApplicationUrl);
                        return null;
                    });
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
            RemoveCommand<T>(RecentItemViewModel viewModel)
        {
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, Microsoft.FSharp.Core.Unit>(
                        delegate (T arg)
                        {
                            // Removes only this entry's recent record; the rest of the list is
                            // left to the context.
                            viewModel.context.RemoveRecentItem(viewModel.recent);
                            return null;
                        });
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
            ClearCommand<T>(RecentItemViewModel viewModel)
        {
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, Microsoft.FSharp.Core.Unit>(
                        delegate (T arg)
                        {
                            // If the user declines, the list is left unchanged; both branches
                            // return unit, so the caller cannot tell which happened.
                            if (viewModel.context.DialogService.ConfirmDialog("Clear recent items", "Are you sure you wish to clear the list?"))
                            {
                                viewModel.context.RemoveAllRecentItems();
                                return null;
                            }
                            else
                            {
                                return null;
                            }
                        });
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, bool> CanExecuteCommand<T>(RecentItemViewModel @this)
        {
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, bool>(
                    delegate (T arg)
                    {
                        // Uses the same Exists check as the open command, evaluated on each call
                        // so the enabled state follows the file system.
                        return @this.Exists;
                    });
        }

        internal static Microsoft.FSharp.Core.FSharpFunc<T, Microsoft.FSharp.Core.Unit>
            RevealCommand<T>(RecentItemViewModel @this)
        {
            return Microsoft.FSharp.Core.FuncConvert.FromFunc<T, Microsoft.FSharp.Core.Unit>(
                    delegate (T arg)
                    {
                        // Passes the path's Name string to the shell helper, which is the same
                        // string shown in the error messages.
                        Shell.RevealInFileExplorer(@this.recent.Path.Name);
                        return null;
                    });
        }

        /// <summary>
        /// An iterator, so nothing is computed until enumeration, and the path is read again on
        /// each enumeration; it yields one to three segments in order: alias, parent, name.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<AbstractRecentPathSegmentViewModel> BuildPathSegments(RecentItemViewModel viewModel, bool includeName)
        {
            var recentPath = viewModel.recent.Path;
            // Ok holds an aliased path whose Subpath is the remainder after the alias; Error holds
            // the unaliased path string, and alias matching ignores case.
            var aliasing = PathAliasing.RewritePathWithCommonAliasing(recentPath.Name, StringComparison.InvariantCultureIgnoreCase);
            FilePath path2;
            string infix;
            string name;
            if (aliasing.IsOk)
            {
                var path = aliasing.ResultValue;
                // Both branches derive infix and name the same way, differing only in whether the
                // aliased Subpath or the raw string is split.
                path2 = FilePath.New(path.Subpath);
                infix = path2.Parent.Name;
                name = path2.LastName.ToString();
            }
            else
            {
                var unaliasedPath = aliasing.ErrorValue;
                path2 = FilePath.New(unaliasedPath);
                infix = path2.Parent.Name;
                name = path2.LastName.ToString();
            }
            // The alias segment is yielded first so it appears before the parent segment it
            // prefixes.
            if (aliasing.IsOk)
            {
                var path = aliasing.ResultValue;
                yield return new AliasedRecentPathSegmentViewModel(path);
            }
            // Appends the platform separator only when missing: with a backslash separator, an
            // infix of "docs" becomes "docs\", while an infix that already ends in "\" is yielded
            // as is.
            yield return new RecentPathSegmentViewModel(infix + ((infix.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) ? "" : System.IO.Path.DirectorySeparatorChar.ToString()));
            // With includeName false only the alias and parent segments are produced, leaving the
            // final name out of the display.
            if (includeName)
            {
                yield return new RecentPathSegmentViewModel(name);
            }
            yield break;
        }
    }
}
