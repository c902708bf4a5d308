/*
 * Holds the workspace's dialog entry points and the search palette helpers. The save dialogs ask
 * for an XML path and then either start a monitored usages export or write one object's XML form.
 * The go-to dialogs open a modal window whose view model calls back into the F# function passed
 * in. For palette text starting with "prism:", the search puts a pinned go-to hit first and then
 * fuzzy matches from a background index of objects and members. The local search lists the members
 * of the current object. Both read the index task's result only after it has completed
 * successfully, so neither blocks on an index that is still being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Services;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Xform;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism
{
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class AppWorkspaceDialogs
{
    public static void saveUsagesDialog(AppWorkspaceDialogContext ctx)
    {
        FSharpOption<FileInfo> fileInfoOption = ctx.workspace.Application.SaveFileDialog("Save Usages", ".xml", "XML file (*.xml)|*.xml");
        // F# represents None as null, so a null option means no file came back and nothing is
        // started.
        if (fileInfoOption == null)
        {
            return;
        }

        var fileInfoOption2 = fileInfoOption;
        var fileInfo = fileInfoOption2.Value;
        // The lambda reads the current nav object and the window service's search settings when
        // the operation runner invokes it, not when this dialog closes.
        var operation = ctx.workspace.Application.Operations.StartAndMonitor(op => UsagesSearchHelpers.execute(ctx.workspace.Application.Logger, op, ctx.objectStore, ctx.workspace.CurrentNavObject, ctx.windowService.SourceSearchSettings, ctx.windowService.SearchExpressionSettings, ctx.windowService.IcoHashSearchSettings, ctx.windowService.Control, ctx.windowService.UsagesVM, fileInfo), null, null, null);
    }

    public static void saveObjectAstDialog(AppWorkspaceDialogContext ctx, FSharpOption<ObjectReference> target)
    {
        FSharpOption<FileInfo> fileInfoOption = ctx.workspace.Application.SaveFileDialog("Save Object AST", ".xml", "XML file (*.xml)|*.xml");
        if (fileInfoOption == null)
        {
            return;
        }

        var fileInfoOption2 = fileInfoOption;
        var fileInfo = fileInfoOption2.Value;
        // An explicit target wins over the workspace's current object; when both are None nothing
        // is written.
        FSharpOption<ObjectReference> oreference = target ?? ctx.workspace.CurrentObjectReference;
        if (oreference == null)
        {
            return;
        }

        ObjectReference o = oreference.Value;
        NavObject obj = ctx.objectStore.Load(o);
        var app = ctx.workspace.Application;
        // The object is loaded fully from the store before it is transformed, and the XML is
        // written to the chosen file.
        XmlXform.xformObject(obj).Save(fileInfo);
    }

    public static void goToPositionDialog(AppWorkspaceDialogContext ctx, FSharpFunc<int, bool> goToPosition)
    {
        var window = ctx.windowService.GetWindow(WindowKind.GoToPositionWindow, null);
        window.Owner = ctx.window;
        // The dialog starts at position 0, and each caret the view model submits is forwarded to
        // the caller's function.
        window.DataContext = new GoToPositionViewModel(0, caret => goToPosition.Invoke(caret), PrismSettings.Instance, "Go to position");
        // ShowDialog blocks until the window closes; setting Owner first keeps the dialog tied to
        // the workspace window.
        var result = window.ShowDialog();
    }

    public static void goToPrismPathDialog(AppWorkspaceDialogContext ctx, FSharpFunc<FSharpResult<PrismPath, Exception>, bool> goToPrismPath)
    {
        var window = ctx.windowService.GetWindow(WindowKind.GoToPrismPathWindow, null);
        window.Owner = ctx.window;

        // The view model passes the parse result through as either a PrismPath or the parse
        // exception.
        window.DataContext = new GoToPrismPathViewModel(path => goToPrismPath.Invoke(path), PrismSettings.Instance, "Go to Prism Path");
        var result = window.ShowDialog();
    }

    internal static Action openObjectAction(AppWorkspaceDialogContext ctx, ObjectReference oref)
    {
        // Returns a deferred call: openObject runs with the captured ctx and oref only when the
        // Action is invoked.
        return new Action(() => openObject(ctx, oref));
    }

    internal static FSharpAsync<Unit> usagesSearchFailed(AppWorkspaceDialogContext ctx, Dispatcher dispatcher, OperationViewModel op, Exception _arg3)
    {
        // Cancellation counts as a normal end, so the operation is not marked failed and nothing
        // is logged.
        if (_arg3 is OperationCanceledException)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        var error = _arg3;
        // Dispatcher.Invoke runs markFailed synchronously on the dispatcher's thread before the
        // error is logged.
        dispatcher.Invoke(() => markFailed(op));
        ctx.workspace.Application.Logger.Error(error, "Find usages error");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    internal static FSharpAsync<Unit> searchUsages(AppWorkspaceDialogContext ctx, DeclarationReferenceSearch declRefSearch, DeclarationReference declRef, ObjectReference targetOref, bool isFieldSearch, bool isRecordSystemFunctionSearch, ObjectIndexStore store, List<UsageViewModel> usagesList, Dispatcher dispatcher, OperationViewModel op)
    {
        // Delay postpones runUsagesSearch until the async is started, so each start runs a fresh
        // search.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => runUsagesSearch(ctx, declRefSearch, declRef, targetOref, isFieldSearch, isRecordSystemFunctionSearch, store, usagesList, dispatcher, op)));
    }

    /// <summary>
    /// Headers that are neither a string nor a TextBlock yield an empty string, so callers never
    /// get null.
    /// </summary>
    internal static string menuItemHeader(MenuItem item)
    {
        switch (item.Header)
        {
            case string text: return text;
            case TextBlock block: return block.Text;
            default: return "";
        }
    }
#region jet-extensions

	/// <summary>
	/// Searches the logical tree depth-first for the first Menu whose IsMainMenu is set. A Menu
	/// that is not the main menu falls through to the DependencyObject case, so its children are
	/// searched too. TryPick stops at the first Some, and non-dependency children such as plain
	/// text content return None.
	/// </summary>
	internal static Microsoft.FSharp.Core.FSharpOption<System.Windows.Controls.Menu> findMainMenu(object node)
		{
			switch (node)
				{
					case Menu m when m.IsMainMenu: return Microsoft.FSharp.Core.FSharpOption<System.Windows.Controls.Menu>.Some(m);
					case System.Windows.DependencyObject dependency:
						return SeqModule.TryPick(FSharpFunc<object, FSharpOption<Menu>>.FromConverter(child => findMainMenu(child)), SeqModule.Cast<object>(System.Windows.LogicalTreeHelper.GetChildren(dependency)));
					default: return null;
				}
		}

	internal static Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> rankHits(Microsoft.FSharp.Collections.FSharpList<Tuple<string, string, System.Windows.Controls.MenuItem>> commands, FuzzyQuery fuzzy, int limit)
		{
			// Each command is tagged with its original index before scoring. Commands that
			// scoreCommand rejects (None) are dropped. OrderBy is stable, so entries with equal
			// keys keep their list order, and at most limit hits are kept.
			var ranked = commands
				.Select((c, i) => Tuple.Create(i, c.Item1, c.Item2, c.Item3))
				.Select(entry => scoreCommand(fuzzy, entry))
				.Where(scored => scored != null)
				.Select(scored => scored.Value)
				.OrderBy(t => t.Item1)
				.Take(limit)
				.Select(t => t.Item2);
			return ListModule.OfSeq(ranked);
		}

	internal static int[] highlightPositions(FSharpValueOption<FuzzyQuery> highlight, string name)
		{
			// Without a fuzzy part there is nothing to highlight, so an empty array is returned.
			return highlight.IsSome ? FuzzyScore.positions(highlight.Item, name) : Array.Empty<int>();
		}

	internal static Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> searchPrismPath(System.Threading.Tasks.Task<Tuple<PaletteObject[], PaletteMember[]>> index, string[] segments, Microsoft.FSharp.Core.Unit _arg2)
		{
			// Result would block on an unfinished task, so the caller only reaches this once the
			// index has completed.
			var snapshot = index.Result;
			var objects = snapshot.Item1;
			var members = snapshot.Item2;
			var pool = objects.Where(p => !Vallavan.Prism.ViewModel.ObjectWorkspaceViewModel.isExcluded(p.Reference.TypeName)).ToArray();

			// With at most two segments, such as "A" or "A/\"B", object names are searched using
			// the second segment with its quotes trimmed.
			if (segments.Length <= 2)
				{
					var q0 = FuzzyQuery.Parse(segments.Length == 2 ? segments[1].Trim('"') : "");
					return
					ListModule.OfSeq(
					pool
						.Select((PaletteObject o) =>
						{
							// An empty query gives every object score 0, so the order then depends
							// only on name length.
							if (q0.Atoms.Length == 0) return Tuple.Create(0, o);
							var score = o.NameScore(q0);
							return score == null ? null : Tuple.Create(score.Value.Score, o);
						})
						.Where(t => t != null)
						.OrderBy(t => Tuple.Create(t.Item1, t.Item2.Name.Length + (t.Item2.Id == null ? 1 : 0)))
						.Take(20)
						.Select(t => new SearchPaletteHit(t.Item2.Name, t.Item2.Reference.TypeName, t.Item2.IconKey, Array.Empty<int>(), t.Item2, null)));
				}

			// With three or more segments, such as "A/\"B\"/c/d", the owners are the objects of
			// type A named exactly B, and "c/d" becomes the member query.
			var ownerNeed = segments[1].Trim('"');
			var matching = pool.Where(o => o.Reference.TypeName == segments[0] && o.Name == ownerNeed).ToArray();
			// Putting the owner references in a set lets each member's owner be checked in
			// constant time.
			var allowed = new System.Collections.Generic.HashSet<ObjectReference>(matching.Select(o => o.Reference));
			var q = FuzzyQuery.Parse(string.Join("/", segments.Skip(2)));
			return
			ListModule.OfSeq(
			members
				.Where(x => allowed.Contains(x.Object.Reference))
				.Select((PaletteMember x) =>
				{
					var score = x.Score(q);
					// This relies on Indices returning Some whenever Score does; those positions
					// become the hit's highlights.
					return score == null ? null : Tuple.Create(score.Value.Score, x.Indices(q).Value, x);
				})
				.Where(t => t != null)
				.OrderBy(t => Tuple.Create(t.Item1, t.Item3.Name.Length))
				.Take(30)
				.Select(t => new SearchPaletteHit(t.Item3.Name, t.Item3.KindLabel, t.Item3.IconKey, t.Item2, t.Item3.Path, null)));
		}

	internal static Microsoft.FSharp.Collections.FSharpList<SearchPaletteHit> searchPrism(System.Threading.Tasks.Task<Tuple<PaletteObject[], PaletteMember[]>> index, string text)
		{
			// Text must start with "prism:", otherwise Substring cuts off the wrong characters or
			// throws on text shorter than the prefix.
			var segments = text.Substring("prism:".Length).Split('/');
			// The full text is parsed on its own, and a valid path adds a go-to hit that is always
			// placed ahead of the index matches.
			var parsed = PrismPathModule.tryParse(text);
			var pinned =
				parsed == null
				? FSharpList<SearchPaletteHit>.Empty
				: FSharpList<SearchPaletteHit>.Cons(new SearchPaletteHit("Go to " + ("prism:" + parsed.Value.ToString()), "Prism Path", "Elements", Array.Empty<System.Int32>(), parsed.Value, null), FSharpList<SearchPaletteHit>.Empty);
			// While the index task is unfinished or has failed, only the pinned hit, if any, is
			// returned.
			return
			Microsoft.FSharp.Core.Operators.op_Append(pinned, (index.IsCompletedSuccessfully ? searchPrismPath(index, segments, null) : FSharpList<SearchPaletteHit>.Empty));
		}

	internal static SearchPaletteOwner ownerOf(PaletteObject it)
		{
				FSharpOption<string> o1;
				var temp1 = it.Id;
				if (temp1 != null) {
					var ido = temp1;
					var id = ido.Value;
					// Invariant culture makes the owner id text the same under any UI culture; an
					// object without an Id gets a null id.
					o1 = FSharpOption<string>.Some(id.ToString("D", System.Globalization.CultureInfo.InvariantCulture));
				} else {
					o1 = null;
				}
				return new SearchPaletteOwner(it.Reference.TypeName, o1 == null ? (string)null : o1.Value, it.Name);
		}

	internal static SearchPaletteHit memberHit(PaletteMember m, string detail, int[] positions)
		{
			// Besides the base hit, the owner, kind label, a "TypeName Name" object label and
			// pills built from the member's flags are attached.
			return new SearchPaletteHit(m.Name, detail, m.IconKey, positions, m.Path, null) {Owner = ownerOf(m.Object), Kind = m.KindLabel, ObjectName = m.Object.Reference.TypeName + " " + m.Object.Name, Pills = FlagPills.ofFlags(m.Flags, true)};
		}

	internal static SearchPaletteResults searchLocal(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, System.Threading.Tasks.Task<Tuple<PaletteObject[], PaletteMember[]>> index, FSharpOption<ObjectReference> currentObject, FSharpOption<string> currentObjectName, CancellationToken ct, string text, Vallavan.Services.WorkspaceQuery.PaletteFilter filter, Microsoft.FSharp.Core.Unit _arg8)
		{

			// There are three outcomes: no current object gives a prompt to open one, a missing
			// name or an unready index gives a waiting message, and otherwise results are
			// returned.
			if (currentObject != null) {
				var current = currentObject;
				if (currentObjectName != null && index.IsCompletedSuccessfully) {
					var obj = currentObjectName;
					// The first character of the text is dropped before parsing, so the text must
					// not be empty.
					var parsed = ParsedQueryModule.parse(text.Substring(1));
					// A parse whose Tag is 0 is replaced with an empty fuzzy query, so the search
					// still runs.
					var q = parsed.Tag == 0 ? ParsedQuery.NewFuzzy(FuzzyQuery.Parse("")) : parsed;
					var highlight = ParsedQueryModule.fuzzyPart(q);
					// Visibility is checked against the resolved id reference, falling back to the
					// current reference when none resolves.
					var resolved = symbols.IdReference(current.Value);
					var forward = resolved != null ? resolved.Value : current.Value;
					// At most 500 members are taken, the search honours the cancellation token,
					// and each hit's highlights come from the fuzzy part of the query.
					var hits =
						ListModule.OfSeq(
						PaletteMemberSearch.run(
						index.Result.Item2,
						FSharpFunc<PaletteMember, bool>.FromConverter(pm => pm.visible(symbols, filter, forward)),
						q, 500, ct).Select(h => memberHit(h.Member1, h.Detail1, highlightPositions(highlight, h.Member1.Name))));

					var groups =
						FSharpList<SearchPaletteGroup>.Cons(new SearchPaletteGroup
						(obj.Value,
						new List<SearchPaletteHit>(hits),
						true,
						0),
						FSharpList<SearchPaletteGroup>.Empty);
					string n;
					// An empty hit list gets an explanatory message; otherwise the message is
					// null.
					if (hits.IsEmpty)
					{
						n = "Nothing in this object matches";
					}
					else
					{
						n = null;
					}
					var message = n;
					return new SearchPaletteResults
					(new List<SearchPaletteGroup>(groups),
					message);
				}
				return new SearchPaletteResults(new List<SearchPaletteGroup>(), "The members are still being gathered; the list fills in when they are ready");
			}
			return new SearchPaletteResults(new List<SearchPaletteGroup>(), "Open an object to search its members");
		}
#endregion

}
}
