/*
 * Gives each kind of VersionInfo its own view model with a display Label and a WPF TextBlock
 * tooltip. Create switches on the case of a VersionInfo, copies the fields of its Item into the
 * matching subclass constructor, and returns the result as this base type.
 */
using System;
using System.Windows.Controls;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public abstract class VersionInfoViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
	public abstract string Label
	{
		get;
	}

	public abstract TextBlock ToolTipUI
	{
		get;
	}

	public static VersionInfoViewModel Create(Vallavan.FileSystem.VersionInfo info)
	{
		switch (info)
		{
			// Cases that carry data pass the fields of their Item, while the list cases below
			// carry nothing and get parameterless view models.
			case Vallavan.FileSystem.VersionInfo.Branch branch:
				var item = branch.Item;
				return new BranchVersionViewModel(item.FriendlyName, item.CanonicalName, item.RemoteName);
			case Vallavan.FileSystem.VersionInfo.WorkTree workTree:
				var item2 = workTree.Item;
				return new WorkTreeVersionViewModel(item2.Name, item2.IsLocked, item2.LockReason);
			case Vallavan.FileSystem.VersionInfo.Stash stash:
				var item3 = stash.Item;
				return new StashVersionViewModel(item3.Message);
			case Vallavan.FileSystem.VersionInfo.Commit commit:
				var item4 = commit.Item;
				return new CommitVersionViewModel(item4.Id, item4.Message, item4.MessageShort, item4.Author, 
					item4.Committer);
			case Vallavan.FileSystem.VersionInfo.Tree tree:
				var item5 = tree.Item;
				return new TreeVersionViewModel(item5.Id);
			case Vallavan.FileSystem.VersionInfo.File file:
				var item6 = file.Item;
				return new FileVersionViewModel(item6.Mode, item6.Name, item6.TargetType, item6.Path);
			case Vallavan.FileSystem.VersionInfo.OtherTreeEntry otherTreeEntry:
				var item7 = otherTreeEntry.Item;
				return new OtherTreeEntryVersionViewModel(item7.Mode);
			case Vallavan.FileSystem.VersionInfo.WorkTreeList _:
				return new WorkTreeListVersionViewModel();
			case Vallavan.FileSystem.VersionInfo.StashList _:
				return new StashListVersionViewModel();
			case Vallavan.FileSystem.VersionInfo.CommitList _:
				return new CommitListVersionViewModel();
			case Vallavan.FileSystem.VersionInfo.BranchList _:
				return new BranchListVersionViewModel();
			default:
				// Reached by any case not matched above, and also by a null info, since type
				// patterns never match null.
				return new RepositoryVersionViewModel();
		}
	}
}
