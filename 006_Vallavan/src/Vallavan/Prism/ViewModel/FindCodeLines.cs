/*
 * Runs a text search over the code lines of workspace objects and keeps the results for display.
 * Search resets the result collections, the object-type chips, the status text and the progress.
 * It then hands a CodeSearch, fresh lookup tables and the UI dispatcher to an operation started
 * through the application's operation monitor. ShowPreview builds source lines around a chosen
 * usage and passes along the keys of the other hits in the same object from results. chipFor
 * reuses or adds one ObjectTypeChipViewModel per matching reference in typeChips, labelled from
 * the reference's tag and its hit count. The searching flag, set by Search, turns CanSubmitSearch
 * off.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using Application = System.Windows.Application;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

[Serializable]
public partial class FindCodeLinesViewModel : Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
{
	internal string windowTitle;

	/// <summary>
	/// Supplies the workspace for source lookup, the symbol index, and the application whose
	/// Operations run the search.
	/// </summary>
	internal IAppWorkspace context;

	internal ILogger logger;

	internal ObservableCollection<UsageViewModel> results;

	internal ObservableForest forest;

	internal string searchText;

	/// <summary>
	/// Set true by Search before the operation starts; while it is true, CanSubmitSearch is false.
	/// </summary>
	internal bool searching;

	internal bool cancelling;

	internal SearchScopeEnum searchScope;

	/// <summary>
	/// Reset at the start of each search to zero done with no known total.
	/// </summary>
	internal ProgressIndex progress;

	internal OperationViewModel? currentOp;

	internal ObservableCollection<CodePreviewLine> previewLines;

	internal string previewTitle;

	internal string statusText;

	internal Stopwatch stopwatch;

	internal ObservableCollection<ObjectTypeChipViewModel> typeChips;

	/// <summary>
	/// Its entry count is the object figure reported by foundText.
	/// </summary>
	internal Dictionary<ObservableTreeNode, int> rootTypes;

	/// <summary>
	/// Passed to CodePreviewLine.Around as the amount of context shown around the chosen line.
	/// </summary>
	internal int previewContextLines;

	public void ShowPreview(UsageViewModel usage)
	{
		// Cleared up front, so a usage without a key leaves an empty preview and an empty title,
		// and both change notifications below still fire.
		previewLines.Clear();
		previewTitle = "";
		FSharpOption<int> key = usage.link.Key;
		if (key != null)
		{
			int value = key.Value;
			ObjectReference usageObject = usage.UsageGroup.usageObject;
			string text = new FindCode.SourceCache(context.Workspace).Source(usageObject);
			// Keys of every result in the same object as the chosen usage; Choose drops results
			// that have no key.
			IEnumerable<int> fSharpList = SeqModule.Choose((FSharpFunc<UsageViewModel, FSharpOption<int>>)FindCodeLines.UsageKey.Instance, SeqModule.Filter((FSharpFunc<UsageViewModel, bool>)new FindCodeLines.UsageInObject(usageObject), (IEnumerable<UsageViewModel>)results));
			FSharpList<CodePreviewLine> fSharpList2 = CodePreviewLine.Around(text, value, fSharpList, previewContextLines);
			// Walks the F# list cell by cell: every non-empty cell has a non-null tail and the
			// empty terminator has none, so each line is added once and in order.
			for (FSharpList<CodePreviewLine> fSharpList3 = fSharpList2.TailOrNull; fSharpList3 != null; fSharpList3 = fSharpList2.TailOrNull)
			{
				CodePreviewLine headOrDefault = fSharpList2.HeadOrDefault;
				previewLines.Add(headOrDefault);
				fSharpList2 = fSharpList3;
			}

			UsageGroupViewModel usageGroup = usage.UsageGroup;
			// An object formatted as X with level text Y gives the title X  ›  Y.
			previewTitle = usageGroup.context.SymbolIndex.Format(usageGroup.usageObject) + "  ›  " + usage.UsageGroup.Level2AsString;
		}

		OnPropertyChanged("PreviewTitle");
		OnPropertyChanged("HasPreview");
	}

	public bool HasResults => forest.rootNodes.Count > 0;

	public string SearchText
	{
		set
		{
			// Only a real change calls UpdateBindings, so setting the same text again raises
			// nothing.
			if (!string.Equals(value, searchText))
			{
				searchText = value;
				UpdateBindings();
			}
		}
	}

	/// <summary>
	/// List.find throws if no option in All satisfies IsCurrentScope, so searchScope must be one of
	/// the listed scopes.
	/// </summary>
	public SearchScopeOption SelectedScopeOption => ListModule.Find((FSharpFunc<SearchScopeOption, bool>)new FindCodeLines.IsCurrentScope(this), SearchScopeOption.All);

	public bool CanSubmitSearch
	{
		get
		{
			if (!searching)
			{
				return !string.IsNullOrWhiteSpace(searchText);
			}
			return false;
		}
	}

	public void Search()
	{
		FindCodeLinesViewModel findCodeLinesViewModel = this;
		results.Clear();
		forest.rootNodes.Clear();
		rootTypes.Clear();
		typeChips.Clear();
		statusText = "Searching…";
		OnPropertyChanged("StatusText");
		stopwatch.Restart();
		previewLines.Clear();
		OnPropertyChanged("HasPreview");
		// Zero done, and ValueNone means no total is known yet.
		progress = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
		OnPropertyChanged("Progress");
		searching = true;
		findCodeLinesViewModel.UpdateBindings();
		// A null text searches for the empty string; otherwise surrounding whitespace is trimmed,
		// so " foo " searches for foo.
		string searchText = this.searchText;
		string text;
		if (searchText == null)
		{
			text = "";
		}
		else
		{
			text = searchText.Trim();
		}
		string text2 = text;

		FindCode.CodeSearch search = new FindCode.CodeSearch(text2, new FindCodeLines.InSearchScope(this));
		// New, empty tables for each search, handed to SearchOperation with the symbol index and
		// the dispatcher read here on the calling thread.
		var hoisted = new Dictionary<string, NodePathStepViewModel>();
		var hoisted2 = new Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>>();
		var hoisted3 = new Dictionary<string, ObservableTreeNode>();
		var hoisted4 = new List<ObjectReference>();
		WorkspaceSymbolIndex symbolIndex = context.SymbolIndex;
		Dispatcher dispatcher = global::System.Windows.Application.Current.Dispatcher;
		// The started operation is kept in currentOp, and Search returns without waiting for it.
		currentOp = context.Application.Operations.StartAndMonitor(FSharpFunc<OperationViewModel, FSharpAsync<Unit>>.FromConverter(new FindCodeLines.SearchOperation(this, search, hoisted, hoisted2, hoisted3, hoisted4, symbolIndex, dispatcher).Invoke), null, null, null);
	}

	/// <summary>
	/// Each read builds a new command object, so a change notification for these names makes bound
	/// controls fetch one with the current state.
	/// </summary>
	public FuncCommand SearchCommand => new FuncCommand(new FindCodeLines.CanSearch(this), new FindCodeLines.DoSearch(this));

	public FuncCommand CancelCommand => new FuncCommand(new FindCodeLines.CanCancel(this), new FindCodeLines.DoCancel(this));

	public ICommand ChangeSearchScopeCommand => new FuncCommand(FindCodeLines.AlwaysTrue.Instance, new FindCodeLines.SelectScope(this));

	public ICommand ChangeExpansionStateCommand => new FuncCommand(FindCodeLines.AlwaysEnabled.Instance, new FindCodeLines.ApplyExpansion(this));

	public ICommand CopyToClipboardCommand => new FuncCommand(new FindCodeLines.AnyResults(this), new FindCodeLines.ResultsAction(this));

	internal string foundText()
	{
		// For example, 5 results across 2 object roots gives "5 lines in 2 objects" (countText adds
		// the plural s).
		return FindCodeLines.countText(results.Count, "line") + " in " + FindCodeLines.countText(rootTypes.Count, "object");
	}

	internal ObjectTypeChipViewModel chipFor(ObjectReference oref)
	{
		// Reuses the chip that ChipOfType matches for this reference.
		FSharpOption<ObjectTypeChipViewModel> fSharpOption = SeqModule.TryFind((FSharpFunc<ObjectTypeChipViewModel, bool>)new FindCodeLines.ChipOfType(oref), (IEnumerable<ObjectTypeChipViewModel>)typeChips);
		if (fSharpOption != null)
		{
			return fSharpOption.Value;
		}
		ObjectTypeChipViewModel objectTypeChipViewModel = new ObjectTypeChipViewModel(oref, new FindCodeLines.ApplyTypeFilter(this));
		ObservableCollection<ObjectTypeChipViewModel> observableCollection = typeChips;
		// The new chip goes to the first index that ChipAfterType accepts. With no match,
		// DefaultArg falls back to Count and the chip is appended. For example, with three chips
		// and a match at index 1, the new chip takes index 1 and the old ones move to 2 and 3.
		FSharpOption<int> fSharpOption2 = SeqModule.TryFindIndex((FSharpFunc<ObjectTypeChipViewModel, bool>)new FindCodeLines.ChipAfterType(oref), (IEnumerable<ObjectTypeChipViewModel>)observableCollection);
		typeChips.Insert(Operators.DefaultArg<int>(fSharpOption2, typeChips.Count), objectTypeChipViewModel);
		return objectTypeChipViewModel;
	}
}

[Serializable]
public partial class SearchScopeOption
{
	internal string title;

	internal SearchScopeEnum scope;

	internal string description;

	/// <summary>
	/// The list behind All, which SelectedScopeOption searches.
	/// </summary>
	internal static FSharpList<SearchScopeOption> all;

	public string Title => title;

	public string Description => description;

	public SearchScopeEnum Scope => scope;

	public static FSharpList<SearchScopeOption> All => all;
}

[Serializable]
public partial class ObjectTypeChipViewModel : Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
{
	internal ObjectReference oref;

	internal FSharpFunc<Unit, Unit> onToggled;

	internal int count;

	internal bool isChecked;

	/// <summary>
	/// Tags 1 through 8 have their own names; every other tag, 0 included, reads as Table.
	/// </summary>
	public string Label => oref.Tag switch
	{
		1 => "Form", 
		2 => "Page", 
		3 => "Report", 
		4 => "Codeunit", 
		5 => "Dataport", 
		6 => "XMLport", 
		7 => "MenuSuite", 
		8 => "Query", 
		_ => "Table", 
	};

	public string ToolTip
	{
		get
		{
			// A count of 1 is singular; any other count uses the N0 format with group separators.
			// Under a comma-grouping culture, 1234 reads as 1,234 lines, giving a tooltip such as
			// Codeunit: 1,234 lines.
			string text = ((count == 1) ? "1 line" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, int>("%P(N0) lines", new object[1] { count }, null)));
			return Label + ": " + text;
		}
	}
}
