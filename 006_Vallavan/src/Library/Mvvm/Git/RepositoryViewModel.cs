// The WPF app's own library: the git repository a workspace's modules are in, and the
// functions of its module (Vallavan.Prism.ViewModel.RepositoryViewModelModule) that make it. Here
// beside the app because it reads the repository through LibGit2Sharp, which the app references.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LibGit2Sharp;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using ViewModel = Vallavan.Prism.Mvvm.ViewModels.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Git
{
    /// <summary>
    /// A git repository the workspace's modules are in: where it is, whether the modules' folders
    /// are tracked by it, and whether it is the one repository of every module (IsCommon).
    /// </summary>
    [Serializable]
    public sealed class RepositoryViewModel : ViewModel
    {
        internal bool isCommon;

        public RepositoryViewModel(string path, string workingDirectory, bool isTracked)
        {
            this.Path = path;
            this.WorkingDirectory = workingDirectory;
            this.IsTracked = isTracked;
        }

        /// <summary>The repository's .git folder.</summary>
        public string Path { get; }

        /// <summary>The folder checked out; null for a bare repository.</summary>
        public string WorkingDirectory { get; }

        /// <summary>Whether the modules' folders hold files the repository tracks.</summary>
        public bool IsTracked { get; }

        public bool IsCommon
        {
            get => this.isCommon;
            set => this.Set(ref this.isCommon, value);
        }
    }
}

namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Prism.Mvvm.ViewModels.Git;

    public static partial class RepositoryViewModelModule
    {
        /// <summary>
        /// The repository at the path; it counts as tracking the modules when the index holds a file
        /// under one of the module folders given.
        /// </summary>
        public static RepositoryViewModel create(FilePath repositoryPath, IEnumerable<string> representativeModuleFolders)
        {
            using var repository = new Repository(repositoryPath.Value);
            string workingDirectory = repository.Info.WorkingDirectory;
            bool isTracked = false;
            if (workingDirectory is not null)
            {
                var prefixes = representativeModuleFolders
                    .Select(folder => System.IO.Path.GetRelativePath(workingDirectory, folder).Replace('\\', '/'))
                    .Where(relative => !relative.StartsWith("..", StringComparison.Ordinal))
                    .Select(relative => relative == "." ? "" : relative.TrimEnd('/') + "/")
                    .ToArray();
                isTracked = repository.Index.Any(entry => prefixes.Any(prefix => entry.Path.Replace('\\', '/').StartsWith(prefix, StringComparison.Ordinal)));
            }
            return new RepositoryViewModel(repository.Info.Path, workingDirectory, isTracked);
        }

        /// <summary>The repository's head commit and when it was made; None when the repository has no commit or cannot be read.</summary>
        public static FSharpValueOption<Tuple<string, DateTime>> stateKey(FilePath repositoryPath)
        {
            try
            {
                using var repository = new Repository(repositoryPath.Value);
                var tip = repository.Head?.Tip;
                return tip is null
                    ? FSharpValueOption<Tuple<string, DateTime>>.ValueNone
                    : FSharpValueOption<Tuple<string, DateTime>>.NewValueSome(Tuple.Create(tip.Sha, tip.Committer.When.UtcDateTime));
            }
            catch (RepositoryNotFoundException)
            {
                return FSharpValueOption<Tuple<string, DateTime>>.ValueNone;
            }
        }
    }
}
