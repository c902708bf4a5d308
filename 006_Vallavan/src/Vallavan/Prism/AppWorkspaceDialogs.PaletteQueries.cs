/*
 * Routes search palette input to the right result source and carries out the hit a user activates.
 * The request overload computes index completions and drops an unfinished trailing token. It
 * splits filter tokens from the remaining text and picks help, commands, paths, member search or
 * the text overload by that text's prefix. The text overload handles line jumps, then recents,
 * then the index search, and lastMatches is only passed on to queryIndex. queryActivated maps a
 * hit's target type to a navigation or command, and symbolContextView builds the context items for
 * an object hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

public static partial class AppWorkspaceDialogs
{
	/// <summary>
	/// Handles the text left after prefixes and filter tokens are removed. A line query wins over
	/// everything else, empty input with no filter and no completions shows recents, and all other
	/// input goes to the index search; unitVar is not read.
	/// </summary>
	internal static SearchPaletteResults queryText(
		AppWorkspaceDialogContext ctx,
		Task<Tuple<PaletteObject[], PaletteMember[]>> index,
		FSharpList<Tuple<string, string, HistoryLink>> recents,
		FSharpList<Tuple<PrismPageKind, string>> pages,
		FSharpList<Tuple<string, string, MenuItem>> commands,
		FSharpOption<string> currentObjectName,
		FSharpRef<FSharpOption<PaletteMatches>> lastMatches,
		SearchPaletteRequest request,
		CancellationToken ct,
		FSharpList<PaletteCompletion> completions,
		FSharpList<SearchPaletteGroup> completionGroups,
		string finished,
		string text,
		PaletteFilter filter,
		Unit unitVar
	)
	{
		if (lineQuery.IsMatch (text))
		{
			var lineText = lineQuery.Match (text).Groups ["line"].Value;
			// The status message puts the missing object before the missing number, so with no
			// object and no digits the user is told to open an object; with both present it is
			// null.
			return new SearchPaletteResults (
				[new SearchPaletteGroup ("Lines",
					[..(currentObjectName is { } objectName
					&& int.TryParse (lineText, out var line)
						? FSharpList<SearchPaletteHit>.Cons (
							new SearchPaletteHit ($"Go to line {line}", objectName.Value,
								"Elements", [], PaletteAction.NewGoToLine (line), null),
							FSharpList<SearchPaletteHit>.Empty)
						: FSharpList<SearchPaletteHit>.Empty)],
					false, 0)],
				currentObjectName is null ? "Open an object to go to one of its lines"
				: lineText == "" ? "Type a line number"
				: null);
		}

		// Here text has had its unfinished token dropped, so input whose last token was dropped
		// but still yields completions goes to the index search with those completions instead of
		// to recents.
		if (text == "" && filter.IsEmpty && completions.IsEmpty)
			return showRecents (recents, null);

		return queryIndex (
			ctx, index, pages, commands, lastMatches, request,
			ct, completionGroups, finished, text, filter, null);
	}

	internal static SearchPaletteResults queryText(
		AppWorkspaceDialogContext ctx,
		WorkspaceSymbolIndex symbols,
		Task<Tuple<PaletteObject[], PaletteMember[]>> index,
		FSharpList<Tuple<string, string, HistoryLink>> recents,
		FSharpList<Tuple<PrismPageKind, string>> pages,
		FSharpList<Tuple<string, string, MenuItem>> commands,
		FSharpOption<ObjectReference> currentObject,
		FSharpOption<string> currentObjectName,
		FSharpRef<FSharpOption<PaletteMatches>> lastMatches,
		SearchPaletteRequest request,
		CancellationToken ct
	)
	{
		var text = request.Query;

		// Completions are taken only once the index task has succeeded, from the raw query
		// including any unfinished token; until then the list is empty, so the query never waits
		// on the index.
		var completions = index.IsCompletedSuccessfully
			? PaletteFilterModule.completions (index.Result.Item1, text, 12)
			: FSharpList<PaletteCompletion>.Empty;

		// One palette group per key of each completion's second item, with each completion as its
		// own hit target.
		var completionGroups = ListModule.Map (
			FSharpFunc<Tuple<string, FSharpList<PaletteCompletion>>, SearchPaletteGroup>.FromConverter (kv => new SearchPaletteGroup (
				kv.Item1,
				[..kv.Item2.Select (c => new SearchPaletteHit (c.Display, c.Detail, c.Hint, c.Ranges, c, c.Sample))],
				false, 0)),
			ListModule.GroupBy (
				FSharpFunc<PaletteCompletion, string>.FromConverter (c => c.Item2.Key),
				completions));

		// The filter and remaining text come from the query without its unfinished token, so the
		// prefix checks below see only finished input.
		var finished = PaletteFilterModule.dropUnfinishedToken (text);
		var ( filter, within ) = PaletteFilterModule.split (finished);
		// Checks run in order on the remaining text: exactly "?" shows help, then the ">",
		// "prism:" (any case) and "@" prefixes; everything else, line queries included, reaches
		// the text overload.
		if (within == "?")
			return new SearchPaletteResults (
				[new SearchPaletteGroup ("Help",
					[..FSharpList<SearchPaletteHit>.Cons (
						hintHit ("cust", "A name, matched letter by letter: word starts and capitals rank first"),
						FSharpList<SearchPaletteHit>.Cons (
							hintHit ("\"sales line\"", "Names that contain the quoted text, ignoring case; no fuzzy matches"),
							FSharpList<SearchPaletteHit>.Cons (
								hintHit ("18, 50000..59999, 18|21, Sales*", "Ids, id ranges, alternatives and wildcards"),
								FSharpList<SearchPaletteHit>.Cons (
									hintHit ("cu 80, t18, form 21", "An object type, then a name or an id"),
									FSharpList<SearchPaletteHit>.Cons (
										hintHit ("CODEUNIT::\"Sales-Post\"", "An object as code, an export or a client address names it"),
										FSharpList<SearchPaletteHit>.Cons (
											hintHit ("prism:Codeunit/…", "A Prism Path, completed with Tab"),
											FSharpList<SearchPaletteHit>.Cons (
												hintHit (":120", "A line of the open object"),
												FSharpList<SearchPaletteHit>.Cons (
													hintHit ("@post", "The open object's members"),
													FSharpList<SearchPaletteHit>.Cons (
														hintToken ("k:table", "Kinds: an object type, field, procedure, trigger, key, variable, event, property, object or member"),
														FSharpList<SearchPaletteHit>.Cons (
															hintToken ("is:publisher", "Event publishers; is:subscriber, is:procedure"),
															FSharpList<SearchPaletteHit>.Cons (
																hintToken ("is:obsolete", "Flags: obsolete, local, singleton, global, noprint, norequest"),
																FSharpList<SearchPaletteHit>.Cons (
																	hintToken ("subtype:", "Codeunits by SubType, as the workspace has them"),
																	FSharpList<SearchPaletteHit>.Cons (
																		hintToken ("pagetype:", "Pages by PageType, as the workspace has them"),
																		FSharpList<SearchPaletteHit>.Cons (
																			hintToken ("in:view", "The objects the objects panel's filter shows"),
																			FSharpList<SearchPaletteHit>.Cons (
																				hintToken ("v:NAVW1*", "Objects whose Version List has a matching tag, and their members"),
																				FSharpList<SearchPaletteHit>.Cons (
																					hintToken ("of:", "One object's members, by name, id or id range: of:50100, of:50000..59999"),
																					FSharpList<SearchPaletteHit>.Empty))))))))))))))))],
					false, 0)],
				null);

		// Everything after ">" is fuzzy-matched against the commands, with 50 passed along.
		if (within.StartsWith (">"))
			return new SearchPaletteResults (
				[new SearchPaletteGroup ("Commands",
					[..showCommands (commands, FuzzyQuery.Parse (within.Substring (1)), 50)],
					false, 0)],
				null);

		if (within.StartsWith ("prism:", StringComparison.OrdinalIgnoreCase))
			return new SearchPaletteResults (
				[new SearchPaletteGroup ("Paths",
					[..showPathCompletions (index, within)],
					false, 0)],
				null);

		// Member search gets the filter and current object, but not recents, pages or commands.
		if (within.StartsWith ("@"))
			return querySymbolText (symbols, index, currentObject, currentObjectName, ct, within, filter, null);

		return queryText (
			ctx, index, recents, pages, commands, currentObjectName, lastMatches, request,
			ct, completions, completionGroups, finished, within, filter, null);
	}

	/// <summary>
	/// Dispatches on the runtime type of the hit's target and finishes synchronously, returning a
	/// completed task. Targets of other types, and actions other than the three handled, do
	/// nothing.
	/// </summary>
	internal static Task queryActivated (
		AppWorkspaceDialogContext ctx,
		FSharpFunc<FSharpResult<PrismPath, Exception>, bool> goToPrismPath,
		FSharpFunc<int, bool> goToPosition,
		WorkspaceSymbolIndex symbols,
		SearchPaletteHit hit
	)
	{
		switch (hit.Target)
		{
			// The id-resolved reference is used when the symbol index finds one, else the
			// reference as given. Only the object, path and recent cases close all looks first.
			case ObjectReference obj:
				closeAllLooks (ctx, null);
				ctx.workspace.Navigator.GoTo (
					Vallavan.Semantics.Link.NewExternalObjectLink (symbols.IdReference (obj)?.Value ?? obj), null);
				break;

			case PrismPath path:
				closeAllLooks (ctx, null);
				goToPrismPath.Invoke (FSharpResult<PrismPath, Exception>.NewOk (path));
				break;

			case SearchPaletteRecent recent:
				closeAllLooks (ctx, null);
				ctx.workspace.Navigator.GoToId (recent.Item);
				break;

			// Selecting the matching navigation item is what switches the page; if no item
			// matches, nothing happens.
			case PrismPageKind page:
				FSharpOption<PageNavigationItemViewModel> item = SeqModule.TryFind (
					FSharpFunc<PageNavigationItemViewModel, bool>.FromConverter (it => it.PageKind.Equals (page)),
					ctx.viewModel.Pages);
				if (item is { } found)
					found.Value.IsSelected = true;
				break;

			case MenuItem menu:
				if (menu.Command.CanExecute (menu.CommandParameter))
					menu.Command.Execute (menu.CommandParameter);
				break;

			// Whitespace-only text becomes None, so code lines open without a search term.
			case SearchPaletteCodeSearch directive:
				var term = directive.Text.Trim ();
				openCodeLines (ctx, false, term == "" ? null : FSharpOption<string>.Some (term));
				break;

			case PaletteAction action:
				switch (action)
				{
					// The "prism:" scheme is prepended so the copied text has the form the
					// palette's path prefix accepts.
					case PaletteAction.CopyPath copy:
						Clipboard.SetText ("prism:" + copy.path);
						break;

					case PaletteAction.FindUsages usages:
						usagesWindow (ctx, usages.search);
						break;

					case PaletteAction.GoToLine goToLine:
						var line = goToLine.line;
						var source = ctx.workspace.Source;
						if (line >= 1 && line <= LineWindow.count (source))
							goToPosition.Invoke (LineWindow.offsetOfLine (source, line - 1));
						break;
				}
				break;
		}

		return Task.CompletedTask;
	}

	/// <summary>
	/// Builds an object's context hits from the ObjectReferenceContextMenu resource bound to the
	/// resolved object; when the resource is missing or the object is not in the index, only
	/// openAction is offered.
	/// </summary>
	internal static Task<IReadOnlyList<SearchPaletteHit>> symbolContextView (
		AppWorkspaceDialogContext ctx,
		WorkspaceSymbolIndex symbols,
		SearchPaletteHit openAction,
		ObjectReference oref
	)
	{
		var resolved = symbols.IdReference (oref)?.Value ?? oref;
		if (Application.Current.TryFindResource ("ObjectReferenceContextMenu") is ContextMenu menuTemplate
				&& symbols.Lookup (resolved) is { } resolvedNode)
		{
			// The DataContext is set before the items are read, so the items are built for this
			// object.
			menuTemplate.DataContext = new ObjectReferenceViewModel (
				ctx.workspace, resolved, resolvedNode.Value.Name);
			// Items are read through the menu's dispatcher at Loaded priority, so the returned
			// task completes only when the dispatcher runs that work.
			return menuTemplate.Dispatcher.InvokeAsync (
				() => (IReadOnlyList<SearchPaletteHit>)
					[..SearchPaletteHit.itemsOfMenu (menuTemplate)],
				DispatcherPriority.Loaded).Task;
		}
		return Task.FromResult<IReadOnlyList<SearchPaletteHit>> ([openAction]);
	}
}
