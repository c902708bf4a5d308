/*
 * Finds or creates the chain of declaration rows under an object row in a usages tree, one row per
 * group, and returns the deepest row. The rows dictionary is shared across calls and is keyed by
 * the formatted usage object plus the Level2Key path so far. Groups that share a prefix therefore
 * reuse the same rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
public static class UsageDeclarationRows
{
	public static ObservableTreeNode rowFor(IAppWorkspace context, Dictionary<string, ObservableTreeNode> rows, ObservableTreeNode objectRow, FSharpList<UsageGroupViewModel> groups)
	{
		ObservableTreeNode observableTreeNode = objectRow;
		string text = "";
		FSharpList<UsageGroupViewModel> fsharpList = groups;
		FSharpList<UsageGroupViewModel> fsharpList2 = fsharpList.TailOrNull;
		while (fsharpList2 != null)
		{
			UsageGroupViewModel usageGroupViewModel = fsharpList.HeadOrDefault;
			// The key grows by one segment per level. For Level2Key values "A" then "B" it becomes
			// "|A" then "|A|B", each time prefixed with the formatted object, so a row is
			// identified by its whole path.
			text = text + "|" + usageGroupViewModel.Level2Key;
			string text2 = usageGroupViewModel.context.SymbolIndex.Format(usageGroupViewModel.usageObject) + text;
			ObservableTreeNode observableTreeNode2 = null;
			ObservableTreeNode observableTreeNode3;
			if (rows.TryGetValue(text2, out observableTreeNode2))
			{
				observableTreeNode3 = observableTreeNode2;
			}
			else
			{
				UsageDeclarationRows.NavigateDeclaration navigateDeclaration = new UsageDeclarationRows.NavigateDeclaration(usageGroupViewModel);
				Action action = new Action(navigateDeclaration.Invoke);
				FSharpOption<ICommand> fsharpOption = UsageGroupFindUsages.forDeclaration(context, usageGroupViewModel.usageObject, usageGroupViewModel.declarationPath);
				ObservableTreeNode observableTreeNode4 = new ObservableTreeNode();
				observableTreeNode4.Data = new UsageDeclarationGroupData(usageGroupViewModel.Level2, usageGroupViewModel.Level2AsString, action, fsharpOption);
				ObservableTreeNode observableTreeNode5 = observableTreeNode4;
				// The new row is cached and attached to its parent in the same step, so a later
				// cache hit always returns a node that is already in the tree.
				rows[text2] = observableTreeNode5;
				observableTreeNode.AddChild(observableTreeNode5);
				observableTreeNode3 = observableTreeNode5;
			}
			observableTreeNode = observableTreeNode3;
			fsharpList = fsharpList2;
			fsharpList2 = fsharpList.TailOrNull;
		}
		// With an empty groups list the loop never runs and objectRow itself is returned.
		return observableTreeNode;
	}

	/// <summary>
	/// Holds one group so that the row's action can later run that group's
	/// NavigateDeclarationCommand with a null parameter.
	/// </summary>
	internal sealed class NavigateDeclaration
	{
		public NavigateDeclaration(UsageGroupViewModel group)
		{
			this.group = group;
		}

		internal void Invoke()
		{
			this.group.NavigateDeclarationCommand.Execute(null);
		}

		public UsageGroupViewModel group;
	}
}
