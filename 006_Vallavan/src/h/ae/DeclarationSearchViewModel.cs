/*
 * Holds the closures behind a declaration search screen: commands, predicates, the asynchronous
 * search and the tree of results. StartSearchOperation delays building the search until it runs.
 * The search streams each found link into a shared list and reports progress into the operation's
 * titles. A try/finally then hands that list to ShowSearchResults whether the search completes,
 * fails or is cancelled. Selector and factory closures key links by module, object type and object
 * id and build a node for each key, expansion commands walk that tree recursively, and
 * ResultsUpdater copies its object rows to the clipboard.
 */
namespace h.ae
{
	using FSharp.Control;
	using Vallavan.Basis;
	using Vallavan.Prism;
	using Vallavan.Prism.ViewModel;
	using Vallavan.Semantics;
	using Vallavan.Syntax;
	using Vallavan.Workspace;
	using Vallavan.Prism.Mvvm.ViewModels.Operation;
	using Vallavan.Prism.Mvvm.ViewModels.Tree;
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using System;
	using System.Collections.Generic;
	using System.Text;

	internal static partial class DeclarationSearch
	{
		/// <summary>
		/// The returned predicate ignores its T argument and is true while the view model's results
		/// collection is non-empty.
		/// </summary>
		internal static FSharpFunc<T, bool> CreateHasResultsPredicate<T>(DeclarationSearchViewModel viewModel)
		{
			return new HasResultsPredicate<T>(viewModel);
		}

		/// <summary>
		/// Example: ("Mod", "Table", "Customers") writes "Mod\tTable\tCustomers" followed by a line
		/// break; values are appended exactly as given.
		/// </summary>
		internal static void AppendRow(StringBuilder sb, string historyLifetime, string objectType, string objectName)
		{
			sb.Append(historyLifetime).Append("\t").Append(objectType).Append("\t").Append(objectName).AppendLine();
		}

		/// <summary>
		/// T is the command parameter type; the returned action ignores the parameter and copies
		/// the current results to the clipboard.
		/// </summary>
		internal static FSharpFunc<T, Unit> CreateResultsUpdater<T>(DeclarationSearchViewModel viewModel)
		{
			return new ResultsUpdater<T>(viewModel);
		}

		/// <summary>
		/// Depth-first and pre-order: the node's own flag is set first. Then each child goes
		/// through ExpandNodeAction, which calls back into this method, so the whole subtree ends
		/// up in the same state. Recursion depth equals the height of the subtree.
		/// </summary>
		internal static void SetExpansionRecursive(bool isExpanded, TreeNodeViewModel node)
		{
			FSharpFunc<TreeNodeViewModel, Unit> iter = new ExpandNodeAction(isExpanded);

			node.Set(ref node.isExpanded, isExpanded, "IsExpanded");
			var child = node.Children;
			SeqModule.Iterate<TreeNodeViewModel>(iter, child);
		}

		/// <summary>
		/// Only module nodes currently in results are visited, but through the recursion every
		/// level below them follows.
		/// </summary>
		internal static void SetAllModuleExpansion(DeclarationSearchViewModel @this, bool isExpanded)
		{
			var results = @this.results;
			SeqModule.Iterate<ModuleNodeDeclarationSearchViewModel>(new ExpandModuleNodeAction(isExpanded), results);
		}

		[Serializable]
		internal sealed partial class ObjectFilterPredicate : FSharpFunc<QualifiedObjectReference, bool>
		{
			/// <summary>
			/// searchScope and context are read from the view model on every call, so a scope
			/// change affects later filtering without building a new predicate.
			/// </summary>
			public DeclarationSearchViewModel @this;

			internal ObjectFilterPredicate(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// AllObjects accepts every reference. CurrentObjectFilter resolves the reference to
			/// exactly one id and name and lets the object index filter decide. Any other enum
			/// value throws.
			/// </summary>
			public override bool Invoke(QualifiedObjectReference qoref)
			{
				switch (this.@this.searchScope)
				{
					case SearchScopeEnum.AllObjects:
						return true;

					case SearchScopeEnum.CurrentObjectFilter:
						var qorefObjOpt = this.@this.context.Symbols.TryExactlyOneIdAndName(qoref);
						// A null option is F# None, meaning there was no single match. The failing
						// print throws, so the Value reads below only run on Some.
						if (qorefObjOpt == null)
						{
							PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(new PrintfFormat<Unit, Unit, string, Unit, QualifiedObjectReference>("Expected Some of Object Reference: %A%P()", new object[] { qoref }, new Type[] { typeof(QualifiedObjectReference) }));
						}
						var i = qorefObjOpt.Value.Id;
						var n = qorefObjOpt.Value.Name;
						return this.@this.context.ObjectIndexFilter.Accept(i, n);

					default:
						// Throws with the unexpected scope formatted into the message; no bool is
						// ever returned from this branch.
						return PrintfModule.PrintFormatToStringThenFail<bool, bool>(new PrintfFormat<bool, Unit, string, bool, SearchScopeEnum>("Unexpected Enum value: %A%P()", new object[] { this.@this.searchScope }, new Type[] { typeof(SearchScopeEnum) }));
				}
			}
		}

		/// <summary>
		/// Copies each progress report into the operation. The title becomes "Searching for
		/// declarations: " plus the report title, the detail title is the bare report title, and
		/// the progress value passes through unchanged.
		/// </summary>
		[Serializable]
		internal sealed class SearchProgressReporter : FSharpFunc<ProgressInfo, Unit>
		{
			public OperationViewModel op;

			internal SearchProgressReporter(OperationViewModel op)
			{
				this.op = op;
			}

			public override Unit Invoke(ProgressInfo x)
			{
				op.Title = $"{"Searching for declarations"}: {x.Title}";
				op.DetailTitle = x.Title;
				op.Progress = x.Progress;
				// F# unit is represented as null, which is what every Unit-returning closure here
				// returns.
				return null;
			}
		}

		/// <summary>
		/// Appends links in the order the async sequence yields them. The list is the same instance
		/// later given to ShowSearchResults, so whatever arrived before completion, failure or
		/// cancellation is what gets shown.
		/// </summary>
		[Serializable]
		internal sealed class AddLinkToResults : FSharpFunc<Link, Unit>
		{
			public List<Link> searchResults;

			internal AddLinkToResults(List<Link> searchResults)
			{
				this.searchResults = searchResults;
			}

			public override Unit Invoke(Link item)
			{
				searchResults.Add(item);
				return null;
			}
		}

		/// <summary>
		/// Start function of an async that does no work and succeeds at once with unit.
		/// </summary>
		[Serializable]
		internal sealed class UnitAsyncStart : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal UnitAsyncStart()
			{
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}

			/// <summary>
			/// Stateless, so one shared instance serves every use; the same holds for the other
			/// Instance fields below.
			/// </summary>
			internal static readonly UnitAsyncStart Instance = new UnitAsyncStart();
		}

		/// <summary>
		/// Continuation for BindUnitAsync: it discards the unit result and yields the
		/// immediate-unit async, so the bind means "run the computation, then return unit".
		/// </summary>
		[Serializable]
		internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal UnitAsyncFactory()
			{
			}

			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				return AsyncPrimitives.MakeAsync<Unit>(UnitAsyncStart.Instance);
			}

			internal static readonly UnitAsyncFactory Instance = new UnitAsyncFactory();
		}

		[Serializable]
		internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public FSharpAsync<Unit> computation;

			internal BindUnitAsync(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				// The computation runs under the caller's activation, so its errors and
				// cancellation propagate, and only after it finishes does UnitAsyncFactory produce
				// the final unit.
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, UnitAsyncFactory.Instance);
			}
		}

		[Serializable]
		internal sealed partial class SearchAsyncComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public DeclarationSearchViewModel @this;
			public IdentifierSearch searchDescriptor;
			public List<Link> searchResults;
			public OperationViewModel op;

			internal SearchAsyncComputation(DeclarationSearchViewModel @this, IdentifierSearch searchDescriptor, List<Link> searchResults, OperationViewModel op)
			{
				this.@this = @this;
				this.searchDescriptor = searchDescriptor;
				this.searchResults = searchResults;
				this.op = op;
			}

			/// <summary>
			/// Runs only when the delayed async starts. It sets the general title from the search
			/// kind and builds the progress sink. It then returns an async that feeds every link
			/// from findDeclarationsAsync into searchResults and completes.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				op.GeneralTitle = PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, DeclarationSearchKind>("Search for %P() declarations", new object[] { this.@this.searchKind }, null));
				// The reporter is wrapped by UIThread.Progress before the search receives it, and
				// ProgressInfo values reach SearchProgressReporter through that wrapper.
				var prgs = UIThread.Progress<ProgressInfo>(new SearchProgressReporter(op));
				FSharpAsync<Unit> findDeclarations = FSharp.Control.AsyncSeq.iter<Link>(new AddLinkToResults(searchResults), Vallavan.Prism.DeclarationSearch.findDeclarationsAsync(searchDescriptor, this.@this.context.Symbols, prgs));
				return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync(findDeclarations));
			}
		}

		[Serializable]
		internal sealed partial class AddModuleNodeResult : FSharpFunc<Tuple<Guid, IEnumerable<Link>>, Unit>
		{
			public DeclarationSearchViewModel @this;

			internal AddModuleNodeResult(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// Each (module id, links) pair becomes one module node appended to results; the node
			/// receives the shared workspace context.
			/// </summary>
			public override Unit Invoke(Tuple<Guid, IEnumerable<Link>> tupledArg)
			{
				Guid module = tupledArg.Item1;
				IEnumerable<Link> links = tupledArg.Item2;
				this.@this.results.Add(new ModuleNodeDeclarationSearchViewModel(this.@this.context, module, links));
				return null;
			}
		}

		[Serializable]
		internal sealed class LinkModuleSelector : FSharpFunc<Link, Guid>
		{
			internal LinkModuleSelector()
			{
			}

			/// <summary>
			/// Top-level grouping key: the module GUID of the link's object reference.
			/// </summary>
			public override Guid Invoke(Link link)
			{
				return link.ObjectReference.Module;
			}

			internal static readonly LinkModuleSelector Instance = new LinkModuleSelector();
		}

		[Serializable]
		internal sealed partial class SafeSearchCleanup : FSharpFunc<Unit, Unit>
		{
			public DeclarationSearchViewModel @this;
			public List<Link> searchResults;

			internal SafeSearchCleanup(DeclarationSearchViewModel @this, List<Link> searchResults)
			{
				this.@this = @this;
				this.searchResults = searchResults;
			}

			/// <summary>
			/// This is the finally block's body; it passes the shared list to ShowSearchResults
			/// through UIThread.Safe.
			/// </summary>
			public override Unit Invoke(Unit unitVar)
			{
				return UIThread.Safe<Unit>(new ShowSearchResults(this.@this, searchResults), null);
			}
		}

		[Serializable]
		internal sealed partial class TryFinallySearch : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public DeclarationSearchViewModel @this;
			public List<Link> searchResults;
			public FSharpAsync<Unit> computation;

			internal TryFinallySearch(DeclarationSearchViewModel @this, List<Link> searchResults, FSharpAsync<Unit> computation)
			{
				this.@this = @this;
				this.searchResults = searchResults;
				this.computation = computation;
			}

			/// <summary>
			/// Wraps the search in try/finally, so SafeSearchCleanup runs when the search
			/// completes, throws or is cancelled.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, new SafeSearchCleanup(this.@this, searchResults));
			}
		}

		[Serializable]
		internal sealed partial class DelayedSearchComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public DeclarationSearchViewModel @this;
			public IdentifierSearch searchDescriptor;
			public List<Link> searchResults;
			public OperationViewModel op;

			internal DelayedSearchComputation(DeclarationSearchViewModel @this, IdentifierSearch searchDescriptor, List<Link> searchResults, OperationViewModel op)
			{
				this.@this = @this;
				this.searchDescriptor = searchDescriptor;
				this.searchResults = searchResults;
				this.op = op;
			}

			/// <summary>
			/// The second Delay places the title setup and the call to findDeclarationsAsync inside
			/// the protected region, so an exception thrown while starting still reaches the
			/// cleanup.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> search = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SearchAsyncComputation(this.@this, searchDescriptor, searchResults, op));
				return AsyncPrimitives.MakeAsync<Unit>(new TryFinallySearch(this.@this, searchResults, search));
			}
		}

		[Serializable]
		internal sealed partial class StartSearchOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
		{
			public DeclarationSearchViewModel @this;
			public IdentifierSearch searchDescriptor;
			public List<Link> searchResults;

			internal StartSearchOperation(DeclarationSearchViewModel @this, IdentifierSearch searchDescriptor, List<Link> searchResults)
			{
				this.@this = @this;
				this.searchDescriptor = searchDescriptor;
				this.searchResults = searchResults;
			}

			/// <summary>
			/// Because of Delay, nothing happens, not even the title change, until the returned
			/// async runs, and each run builds the computation afresh.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(OperationViewModel op)
			{
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedSearchComputation(this.@this, searchDescriptor, searchResults, op));
			}
		}

		[Serializable]
		internal sealed partial class SearchCommandHandler : FSharpFunc<object, Unit>
		{
			public DeclarationSearchViewModel @this;

			internal SearchCommandHandler(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			public override Unit Invoke(object parameter)
			{
				this.@this.Search();
				return null;
			}
		}

		[Serializable]
		internal sealed partial class CanSubmitSearchPredicate : FSharpFunc<object, bool>
		{
			public DeclarationSearchViewModel @this;

			internal CanSubmitSearchPredicate(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// Reads CanSubmitSearch on every query, so the answer is current whenever the command
			/// is re-evaluated.
			/// </summary>
			public override bool Invoke(object parameter)
			{
				return this.@this.CanSubmitSearch;
			}
		}

		[Serializable]
		internal sealed partial class CancelSearchHandler : FSharpFunc<object, Unit>
		{
			public DeclarationSearchViewModel @this;

			internal CancelSearchHandler(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			public override Unit Invoke(object parameter)
			{
				this.@this.CancelSearch();
				return null;
			}
		}

		[Serializable]
		internal sealed partial class IsSearchingPredicate : FSharpFunc<object, bool>
		{
			public DeclarationSearchViewModel @this;

			internal IsSearchingPredicate(DeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// True while the searching flag is set; ShowSearchResults clears it at the end of a
			/// search.
			/// </summary>
			public override bool Invoke(object parameter)
			{
				return this.@this.searching;
			}
		}

		[Serializable]
		internal sealed class HasResultsPredicate<T> : FSharpFunc<T, bool>
		{
			public DeclarationSearchViewModel viewModel;

			internal HasResultsPredicate(DeclarationSearchViewModel viewModel)
			{
				this.viewModel = viewModel;
			}

			/// <summary>
			/// The argument is unused. Only the emptiness of results matters, so the predicate
			/// turns false again after a search that finds nothing.
			/// </summary>
			public override bool Invoke(T parameter)
			{
				return !(viewModel.results.Count == 0);
			}
		}

		[Serializable]
		internal sealed partial class ResultsUpdater<T> : FSharpFunc<T, Unit>
		{
			public DeclarationSearchViewModel viewModel;

			internal ResultsUpdater(DeclarationSearchViewModel viewModel)
			{
				this.viewModel = viewModel;
			}
		}

		[Serializable]
		internal sealed class ExpandNodeAction : FSharpFunc<TreeNodeViewModel, Unit>
		{
			public bool isExpanded;

			internal ExpandNodeAction(bool isExpanded)
			{
				this.isExpanded = isExpanded;
			}

			/// <summary>
			/// Lets SeqModule.Iterate call SetExpansionRecursive for each child, which is how the
			/// recursion descends.
			/// </summary>
			public override Unit Invoke(TreeNodeViewModel node)
			{
				SetExpansionRecursive(isExpanded, node);
				return null;
			}
		}

		[Serializable]
		internal sealed class ExpandModuleNodeAction : FSharpFunc<ModuleNodeDeclarationSearchViewModel, Unit>
		{
			public bool isExpanded;

			internal ExpandModuleNodeAction(bool isExpanded)
			{
				this.isExpanded = isExpanded;
			}

			/// <summary>
			/// Same as ExpandNodeAction but typed for module nodes, so the results collection can
			/// be iterated directly.
			/// </summary>
			public override Unit Invoke(ModuleNodeDeclarationSearchViewModel node)
			{
				SetExpansionRecursive(isExpanded, node);
				return null;
			}
		}

		[Serializable]
		internal sealed class ExpansionCommandHandler : FSharpFunc<ExpansionCommand, Unit>
		{
			public DeclarationSearchViewModel viewModel;

			internal ExpansionCommandHandler(DeclarationSearchViewModel viewModel)
			{
				this.viewModel = viewModel;
			}

			/// <summary>
			/// Expand opens every module subtree and Collapse closes it; any other value does
			/// nothing.
			/// </summary>
			public override Unit Invoke(ExpansionCommand expandCmd)
			{
				switch (expandCmd)
				{
					case ExpansionCommand.Expand:
						SetAllModuleExpansion(viewModel, true);
						return null;

					case ExpansionCommand.Collapse:
						SetAllModuleExpansion(viewModel, false);
						return null;

					default:
						return null;
				}
			}
		}

		[Serializable]
		internal sealed partial class LinkNodeFactory : FSharpFunc<Link, LinkNodeDeclarationSearchViewModel>
		{
			public ObjectNodeDeclarationSearchViewModel @this;

			internal LinkNodeFactory(ObjectNodeDeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// Builds one leaf node per link, reusing the object node's context.
			/// </summary>
			public override LinkNodeDeclarationSearchViewModel Invoke(Link link)
			{
				return new LinkNodeDeclarationSearchViewModel(this.@this.context, link);
			}
		}

		[Serializable]
		internal sealed partial class ObjectNodeFactory : FSharpFunc<Tuple<int, IEnumerable<Link>>, ObjectNodeDeclarationSearchViewModel>
		{
			public ObjectTypeNodeDeclarationSearchViewModel @this;
			public IMemorySafeWorkspaceService context;

			internal ObjectNodeFactory(ObjectTypeNodeDeclarationSearchViewModel @this, IMemorySafeWorkspaceService context)
			{
				this.@this = @this;
				this.context = context;
			}

			/// <summary>
			/// Builds an object node from an (object id, links) pair and passes it the parent's
			/// object type, so the node knows its type without inspecting its links.
			/// </summary>
			public override ObjectNodeDeclarationSearchViewModel Invoke(Tuple<int, IEnumerable<Link>> tupledArg)
			{
				int objectId = tupledArg.Item1;
				IEnumerable<Link> links = tupledArg.Item2;
				return new ObjectNodeDeclarationSearchViewModel(context, this.@this.objectType, objectId, links);
			}
		}

		[Serializable]
		internal sealed class ContextFreeSymbolSelector : FSharpFunc<Link, int>
		{
			public IMemorySafeWorkspaceService context;

			internal ContextFreeSymbolSelector(IMemorySafeWorkspaceService context)
			{
				this.context = context;
			}

			/// <summary>
			/// The integer comes from resolving the link against the workspace symbols; it matches
			/// the key type ObjectNodeFactory expects in its (id, links) pairs.
			/// </summary>
			public override int Invoke(Link link)
			{
				return link.ContextFreeObjectSymbol(context.Symbols);
			}
		}

		[Serializable]
		internal sealed partial class ObjectTypeNodeFactory : FSharpFunc<Tuple<ObjectType, IEnumerable<Link>>, ObjectTypeNodeDeclarationSearchViewModel>
		{
			public ModuleNodeDeclarationSearchViewModel @this;

			internal ObjectTypeNodeFactory(ModuleNodeDeclarationSearchViewModel @this)
			{
				this.@this = @this;
			}

			/// <summary>
			/// Builds one object-type node from an (object type, links) pair, handing down the
			/// module node's context.
			/// </summary>
			public override ObjectTypeNodeDeclarationSearchViewModel Invoke(Tuple<ObjectType, IEnumerable<Link>> tupledArg)
			{
				ObjectType k = tupledArg.Item1;
				IEnumerable<Link> s = tupledArg.Item2;
				return new ObjectTypeNodeDeclarationSearchViewModel(this.@this.context, k, s);
			}
		}

		[Serializable]
		internal sealed class ObjectTypeSelector : FSharpFunc<Link, ObjectType>
		{
			internal ObjectTypeSelector()
			{
			}

			/// <summary>
			/// Key for the object-type level: the Type of the referenced object.
			/// </summary>
			public override ObjectType Invoke(Link link)
			{
				ObjectReference objectReference = link.ObjectReference.Object;
				return objectReference.Type;
			}

			internal static readonly ObjectTypeSelector Instance = new ObjectTypeSelector();
		}
	}

	internal static partial class DeclarationSearch
	{
		/// <summary>
		/// The end of a search, on the UI thread: the links found (up to the limit) become one node
		/// per module, the count and the excluded remainder are shown, and the search state clears.
		/// </summary>
		[Serializable]
		internal sealed class ShowSearchResults : FSharpFunc<Unit, Unit>
		{
			public DeclarationSearchViewModel @this;
			public List<Link> searchResults;

			internal ShowSearchResults(DeclarationSearchViewModel @this, List<Link> searchResults)
			{
				this.@this = @this;
				this.searchResults = searchResults;
			}

			public override Unit Invoke(Unit unitVar)
			{
				// Example: with a limit of 100 and 250 links, the first 100 are shown, ResultCount
				// is 250 and ExcludedByLimitCount is 150. A limit of zero or below shows every
				// link and excludes none.
				int limit = this.@this.limit;
				int count = searchResults.Count;
				// GetRange takes a prefix of the list, so which links survive the limit depends on
				// the order in which the search produced them.
				IEnumerable<Link> shown = limit > 0 && count > limit ? searchResults.GetRange(0, limit) : searchResults;
				// Old module nodes are removed first, so repeated searches do not accumulate
				// results.
				this.@this.results.Clear();
				SeqModule.Iterate<Tuple<Guid, IEnumerable<Link>>>(new AddModuleNodeResult(this.@this),
					SeqModule.GroupBy<Link, Guid>(LinkModuleSelector.Instance, shown));
				this.@this.ResultCount = count;
				this.@this.ExcludedByLimitCount = limit > 0 && count > limit ? count - limit : 0;
				this.@this.searching = false;
				// All state is set before this call, so anything it refreshes reads the finished
				// search, with results filled in and searching false.
				this.@this.UpdateBindings();
				return null;
			}
		}

		internal sealed partial class ResultsUpdater<T>
		{
			/// <summary>
			/// Copies the results to the clipboard, one tab-separated row per object: its module, its
			/// type and its name.
			/// </summary>
			public override Unit Invoke(T parameter)
			{
				// Walks three levels: module, object type, object. Only third-level nodes that are
				// object nodes produce rows, and any other node is skipped.
				StringBuilder sb = new StringBuilder();
				foreach (ModuleNodeDeclarationSearchViewModel module in viewModel.results)
					foreach (TreeNodeViewModel typeNode in module.Children)
						foreach (TreeNodeViewModel objectNode in typeNode.Children)
							if (objectNode is ObjectNodeDeclarationSearchViewModel obj)
								AppendRow(sb, module.Name, obj.ObjectType.ToString(), obj.Name);
				// The text replaces the clipboard contents, including when no rows were written.
				System.Windows.Clipboard.SetText(sb.ToString());
				return null;
			}
		}
	}
}
