using System;
using LibGit2Sharp;

namespace Vallavan.FileSystem;

/// <summary>
/// What a node of a git repository's tree in the file explorer stands for: the repository itself,
/// one of its lists (branches, work trees, stashes, commits) or one item of them, or a tree or an
/// entry of a commit's tree. The items are the repository's own (LibGit2Sharp) objects.
/// </summary>
[Serializable]
public abstract class VersionInfo
{
    private VersionInfo() { }

    public sealed class Repository : VersionInfo { }

    public sealed class BranchList : VersionInfo { }

    public sealed class WorkTreeList : VersionInfo { }

    public sealed class StashList : VersionInfo { }

    public sealed class CommitList : VersionInfo { }

    public sealed class Branch : VersionInfo
    {
        public Branch(LibGit2Sharp.Branch item) => this.Item = item;
        public LibGit2Sharp.Branch Item { get; }
    }

    public sealed class WorkTree : VersionInfo
    {
        public WorkTree(Worktree item) => this.Item = item;
        public Worktree Item { get; }
    }

    public sealed class Stash : VersionInfo
    {
        public Stash(LibGit2Sharp.Stash item) => this.Item = item;
        public LibGit2Sharp.Stash Item { get; }
    }

    public sealed class Commit : VersionInfo
    {
        public Commit(LibGit2Sharp.Commit item) => this.Item = item;
        public LibGit2Sharp.Commit Item { get; }
    }

    public sealed class Tree : VersionInfo
    {
        public Tree(LibGit2Sharp.Tree item) => this.Item = item;
        public LibGit2Sharp.Tree Item { get; }
    }

    /// <summary>A blob entry of a commit's tree (a file).</summary>
    public sealed class File : VersionInfo
    {
        public File(TreeEntry item) => this.Item = item;
        public TreeEntry Item { get; }
    }

    /// <summary>Any other entry of a commit's tree (a submodule link).</summary>
    public sealed class OtherTreeEntry : VersionInfo
    {
        public OtherTreeEntry(TreeEntry item) => this.Item = item;
        public TreeEntry Item { get; }
    }
}
