/*
 * Gives each git version case the short label shown beside a file explorer node and a tooltip of
 * caption and value lines. The list cases (repository, branches, work trees, stashes, commits)
 * return fixed text. The other cases store values taken from LibGit2Sharp objects and build their
 * tooltip through VersionInfoToolTip.Of, which drops every line whose value is null or empty. As a
 * result, a local branch's tooltip shows only its Branch and Reference lines.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using LibGit2Sharp;

namespace Vallavan.Prism.ViewModel;

// The view models of the git version cases (VersionInfoViewModel.Create): the label a file
// explorer node shows beside its name, and its tooltip's lines.

internal static class VersionInfoToolTip
{
	/// <summary>A tooltip of "caption: value" lines; empty values are left out.</summary>
	internal static TextBlock Of(params (string Caption, string Value)[] lines)
	{
		var block = new TextBlock();
		foreach (var (caption, value) in lines)
		{
			// A skipped value adds nothing, not even a line break.
			if (string.IsNullOrEmpty(value))
				continue;
			// A break goes only between shown lines, so skipping the first lines leaves no blank
			// line at the top. For example, the values "main", "" and "origin" give "Branch:
			// main", a break, and then "Remote: origin".
			if (block.Inlines.Count > 0)
				block.Inlines.Add(new LineBreak());
			block.Inlines.Add(new Bold(new Run(caption + ": ")));
			block.Inlines.Add(new Run(value));
		}
		return block;
	}

	/// <summary>
	/// A null signature gives an empty string, so Of leaves out its Author or Committer line. The
	/// time is formatted to the minute.
	/// </summary>
	internal static string Of(Signature signature) =>
		signature == null ? "" : $"{signature.Name} <{signature.Email}> {signature.When:yyyy-MM-dd HH:mm}";
}

[Serializable]
public sealed class RepositoryVersionViewModel : VersionInfoViewModel
{
	public override string Label => "repository";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Git", "Repository"));
}

[Serializable]
public sealed class BranchListVersionViewModel : VersionInfoViewModel
{
	public override string Label => "branches";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Git", "The repository's branches"));
}

[Serializable]
public sealed class WorkTreeListVersionViewModel : VersionInfoViewModel
{
	public override string Label => "work trees";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Git", "The repository's work trees"));
}

[Serializable]
public sealed class StashListVersionViewModel : VersionInfoViewModel
{
	public override string Label => "stashes";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Git", "The repository's stashes"));
}

[Serializable]
public sealed class CommitListVersionViewModel : VersionInfoViewModel
{
	public override string Label => "commits";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Git", "The current branch's commits"));
}

[Serializable]
public sealed class BranchVersionViewModel : VersionInfoViewModel
{
	internal string friendlyName;
	internal string canonicalName;
	internal string remoteName;

	public BranchVersionViewModel(string friendlyName, string canonicalName, string remoteName)
	{
		this.friendlyName = friendlyName;
		this.canonicalName = canonicalName;
		this.remoteName = remoteName;
	}

	/// <summary>
	/// The label depends only on whether a remote name was given; null and empty count the same.
	/// </summary>
	public override string Label => string.IsNullOrEmpty(remoteName) ? "branch" : "remote branch";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Branch", friendlyName), ("Reference", canonicalName), ("Remote", remoteName));
}

[Serializable]
public sealed class WorkTreeVersionViewModel : VersionInfoViewModel
{
	internal string name;
	internal bool isLocked;
	internal string lockReason;

	public WorkTreeVersionViewModel(string name, bool isLocked, string lockReason)
	{
		this.name = name;
		this.isLocked = isLocked;
		this.lockReason = lockReason;
	}

	public override string Label => isLocked ? "work tree (locked)" : "work tree";
	/// <summary>
	/// When the work tree is not locked, the Locked value is empty, so the line is dropped. A lock
	/// without a reason reads "yes".
	/// </summary>
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Work tree", name), ("Locked", isLocked ? (string.IsNullOrEmpty(lockReason) ? "yes" : lockReason) : ""));
}

[Serializable]
public sealed class StashVersionViewModel : VersionInfoViewModel
{
	internal string message;

	public StashVersionViewModel(string message) => this.message = message;

	public override string Label => "stash";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Stash", message));
}

[Serializable]
public sealed class CommitVersionViewModel : VersionInfoViewModel
{
	internal ObjectId id;
	internal string message;
	internal string messageShort;
	internal Signature author;
	internal Signature committer;

	public CommitVersionViewModel(ObjectId id, string message, string messageShort, Signature author, Signature committer)
	{
		this.id = id;
		this.message = message;
		this.messageShort = messageShort;
		this.author = author;
		this.committer = committer;
	}

	/// <summary>
	/// ToString(7) gives the first seven hex characters of the id. A null id leaves that part of
	/// the label empty.
	/// </summary>
	public override string Label => "commit " + (id == null ? "" : id.ToString(7)) + " " + messageShort;
	/// <summary>
	/// The full message is trimmed at the end so trailing line breaks add no blank lines. A null id
	/// or message drops its line.
	/// </summary>
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Commit", id?.Sha), ("Author", VersionInfoToolTip.Of(author)),
		("Committer", VersionInfoToolTip.Of(committer)), ("Message", message?.TrimEnd()));
}

[Serializable]
public sealed class TreeVersionViewModel : VersionInfoViewModel
{
	internal ObjectId id;

	public TreeVersionViewModel(ObjectId id) => this.id = id;

	public override string Label => "tree " + (id == null ? "" : id.ToString(7));
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Tree", id?.Sha));
}

[Serializable]
public sealed class FileVersionViewModel : VersionInfoViewModel
{
	internal Mode mode;
	internal string name;
	internal TreeEntryTargetType targetType;
	internal string path;

	public FileVersionViewModel(Mode mode, string name, TreeEntryTargetType targetType, string path)
	{
		this.mode = mode;
		this.name = name;
		this.targetType = targetType;
		this.path = path;
	}

	/// <summary>
	/// Only executable files and symbolic links get a label; every other mode gives an empty label.
	/// </summary>
	public override string Label => mode == Mode.ExecutableFile ? "executable" : mode == Mode.SymbolicLink ? "link" : "";
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("File", name), ("Path", path), ("Mode", mode.ToString()), ("Kind", targetType.ToString()));
}

[Serializable]
public sealed class OtherTreeEntryVersionViewModel : VersionInfoViewModel
{
	internal Mode mode;

	public OtherTreeEntryVersionViewModel(Mode mode) => this.mode = mode;

	/// <summary>
	/// The GitLink mode is shown as "submodule"; any other mode shows its enum name.
	/// </summary>
	public override string Label => mode == Mode.GitLink ? "submodule" : mode.ToString();
	public override TextBlock ToolTipUI => VersionInfoToolTip.Of(("Entry", mode.ToString()));
}
