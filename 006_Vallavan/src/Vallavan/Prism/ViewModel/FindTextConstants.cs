/*
 * Searches text constants in workspace objects within the chosen scope and lists each hit as a
 * TextConstantSearchResultViewModel. Search clears the results, sets the searching flag and
 * refreshes the bindings. It then starts a TextConstantSearch through the application's operation
 * monitor, passing a result list and the UI dispatcher. The results view is grouped by each
 * result's Group, the formatted name of the object holding the constant. Each result splits its
 * matched text into language and value, keeps the declaration path below the object, and navigates
 * to its link when selected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Syntax;
using Application = System.Windows.Application;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

[Serializable]
public partial class FindTextConstantsViewModel : Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
{
	internal string windowTitle;

	internal IAppWorkspace context;

	internal ILogger logger;

	/// <summary>
	/// Source collection behind resultsView; Search clears it before each run.
	/// </summary>
	internal ObservableCollection<TextConstantSearchResultViewModel> results;

	internal ICollectionView resultsView;

	internal ObservableForest forest;

	internal string searchText;

	internal bool searching;

	/// <summary>
	/// Guards the one-time grouping setup in Search, since each further Add to GroupDescriptions
	/// would add another, nested grouping level.
	/// </summary>
	internal bool groupingEstablished;

	internal SearchScopeEnum searchScope;

	internal OperationViewModel? currentOp;

	public bool HasResults => forest.rootNodes.Count > 0;

	/// <summary>
	/// Raises the changes of the commands and of the search state together, so that buttons and the
	/// text box re-read whether they are enabled after a search starts or ends or the text changes.
	/// </summary>
	internal void UpdateBindings()
	{
		OnPropertyChanged("SearchCommand");
		OnPropertyChanged("CancelCommand");
		OnPropertyChanged("CanSubmitSearch");
		OnPropertyChanged("HasResults");
		OnPropertyChanged("CopyToClipboardCommand");
	}

	public string SearchText
	{
		set
		{
			if (!string.Equals(value, searchText))
			{
				searchText = value;
				UpdateBindings();
			}
		}
	}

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
		results.Clear();
		forest.rootNodes.Clear();
		// Refresh makes the grouped view reflect the cleared collection at once.
		resultsView.Refresh();
		searching = true;
		UpdateBindings();
		context.Application.BusyCursor.Cycle(null);
		ICollectionView? iCollectionView;
		if (!groupingEstablished)
		{
			iCollectionView = resultsView;
			iCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
			groupingEstablished = true;
		}

		// The scope test is handed to the search together with the text as typed; unlike the
		// code-line search, the text is not trimmed here.
		FSharpFunc<Vallavan.Workspace.QualifiedObjectReference, bool> isMatching = new FindTextConstants.IsInScope(this);
		TextConstantSearch search = new TextConstantSearch(searchText, isMatching);
		// An empty list is passed to RunSearch together with the dispatcher, which is read here on
		// the calling thread.
		List<TextConstantSearchResultViewModel> list = new List<TextConstantSearchResultViewModel>();
		Dispatcher dispatcher = global::System.Windows.Application.Current.Dispatcher;
		currentOp = context.Application.Operations.StartAndMonitor(new FindTextConstants.RunSearch(this, search, list, dispatcher), null, null, null);
	}

	public FuncCommand SearchCommand => new FuncCommand(new FindTextConstants.CanSearch(this), new FindTextConstants.StartSearch(this));

	public FuncCommand CancelCommand => new FuncCommand(new FindTextConstants.CanCancel(this), new FindTextConstants.CancelSearch(this));

	public ICommand ChangeExpansionStateCommand => new FuncCommand(FindTextConstants.ExpansionAlwaysEnabled.Instance, new FindTextConstants.ChangeExpansionState(this));

	public ICommand CopyToClipboardCommand => new FuncCommand(new FindTextConstants.CanCopyToClipboard(this), new FindTextConstants.CopyToClipboard(this));
}

[Serializable]
public class TextConstantSearchResultViewModel : Prism.Mvvm.ViewModels.Tree.TreeNodeViewModel
{
	internal Vallavan.Semantics.Link link;

	internal IAppWorkspace context;

	internal string constantName;

	internal string constantLanguage;

	/// <summary>
	/// Empty unless the link is an external reference, as set in the constructor.
	/// </summary>
	internal FSharpList<Vallavan.Semantics.DeclarationReference> declarationPath;

	/// <summary>
	/// One found text constant: its link, and the text that matched as "LANG=value" (its language
	/// and its value; a text without a language tag is the value alone). The declaration path is the
	/// link's resolution below the object (the procedure or trigger that declares a local).
	/// </summary>
	public TextConstantSearchResultViewModel(IAppWorkspace context, Vallavan.Semantics.Link link, string text)
	{
		this.context = context;
		this.link = link;
		// For ENU=Hello the '=' is at index 3, giving language ENU and value Hello. A leading '='
		// is at index 0 and fails the > 0 test, so =abc is kept whole as the value with no
		// language; a null text becomes an empty value.
		int equals = text == null ? -1 : text.IndexOf('=');
		this.constantLanguage = equals > 0 ? text.Substring(0, equals) : "";
		this.constantName = equals > 0 ? text.Substring(equals + 1) : text ?? "";
		// Only an ExternalReferenceLink contributes a path: its resolution steps minus the object
		// references. Any other link gets the empty list.
		this.declarationPath = link is Vallavan.Semantics.Link.ExternalReferenceLink external
			? ListModule.OfSeq(System.Linq.Enumerable.Where(external.Item.Resolution, d => !d.IsObjectReference))
			: FSharpList<Vallavan.Semantics.DeclarationReference>.Empty;
	}

	public Vallavan.Semantics.Link Link => link;

	public string Name => link.Name;

	public string ConstantName => constantName;

	/// <summary>
	/// Returns the same text as ConstantName.
	/// </summary>
	public string ConstantValue => constantName;

	public string ConstantLanguage => constantLanguage;

	/// <summary>
	/// Formatted name of the object that holds the constant; this is the property the view groups
	/// by.
	/// </summary>
	public string? Group => context.SymbolIndex.Format(link.ObjectReference.Object);

	public NodePathStepViewModel ObjectStep
	{
		get
		{
			ObjectReference objectReference = link.ObjectReference.Object;
			WorkspaceSymbolIndex symbolIndex = context.SymbolIndex;
			return NodePathBuilder.objectStep(objectReference, symbolIndex);
		}
	}

	public NodePathStepViewModel? DeclarationStep
	{
		get
		{
			// TailOrNull is null only for the empty F# list, so a result with no declaration path
			// has no declaration step.
			if (declarationPath.TailOrNull == null)
			{
				return null;
			}
			return NodePathBuilder.searchDeclarationStep(declarationPath, context.SymbolIndex);
		}
	}

	/// <summary>
	/// Each read creates a new command bound to this result.
	/// </summary>
	public ICommand NavigateCommand => FuncCommand.New(new FindTextConstants.Navigate(this));

	public ICommand CopyCommand => FuncCommand.New(new FindTextConstants.Copy(this));

	public ICommand NavigateObjectCommand => FuncCommand.New(new FindTextConstants.NavigateObject(this));

	/// <summary>
	/// Path building is deferred into a LazyViewModel, which is created anew on each read.
	/// </summary>
	public LazyViewModel NodePath => new LazyViewModel(new FindTextConstants.BuildNodePath(this).Invoke);

	public void Dereference()
	{
		context.Navigator.GoTo(new LinkNavigationOptions(link, null, null));
	}

	/// <summary>
	/// Selecting the row navigates straight to the link.
	/// </summary>
	public override void OnSelect()
	{
		Dereference();
	}

	/// <summary>
	/// The link formatted through the symbol index, shown as the tooltip.
	/// </summary>
	public string? ToolTipLabel => link.Format(context.SymbolIndex, true);
}
