/*
 * Looks up a Git repository for a file path by passing the path's Name to
 * LibGit2SharpHelper.Discover and returning its optional FilePath result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LibGit2Sharp;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Git;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Windows.Threading;
using System.Windows;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism.ViewModel
{
    public static partial class RepositoryViewModelModule
    {
        public static FSharpOption<FilePath> discover(FilePath path)
            => LibGit2SharpHelper.Discover(path.Name);
    }
}
