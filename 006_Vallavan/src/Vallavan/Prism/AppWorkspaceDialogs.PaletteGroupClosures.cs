using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

using Link = Vallavan.Semantics.Link;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        [Serializable]
        internal sealed partial class MatchPage : FSharpFunc<Tuple<PrismPageKind, string>, FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>
        {
            public override FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> Invoke(Tuple<PrismPageKind, string> tupledArg)
            {
                PrismPageKind kind = tupledArg.Item1;
                string title = tupledArg.Item2;
                FSharpValueOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> match;
                // A tag of 1 means the fuzzy pattern matched the page title. Only then are the
                // matched character positions computed for highlighting.
                FSharpValueOption<int> score = FuzzyScore.score(this.fuzzy, title);
                if (score.Tag == 1)
                {
                    match = FSharpValueOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.NewValueSome(new SearchPaletteHit(title, "Page", "Documentation", FuzzyScore.positions(this.fuzzy, title), kind, null));
                }
                else
                {
                    match = FSharpValueOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.ValueNone;
                }
                if (match.Tag == 1)
                {
                    return FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Some(match.Value);
                }
                // Null is how F# represents None for an option, so a title that does not match
                // yields no hit.
                return null;
            }
        }

        [Serializable]
        internal sealed class HitOfPairA : FSharpFunc<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
            internal static readonly HitOfPairA Instance = new HitOfPairA();

            internal HitOfPairA()
            {
            }

            public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> tupledArg)
            {
                return tupledArg.Item2;
            }
        }

        [Serializable]
        internal sealed class HitOfPairB : FSharpFunc<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
            internal static readonly HitOfPairB Instance = new HitOfPairB();

            internal HitOfPairB()
            {
            }

            public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> tupledArg)
            {
                return tupledArg.Item2;
            }
        }

        [Serializable]
        internal sealed class HitOfPairC : FSharpFunc<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
            internal static readonly HitOfPairC Instance = new HitOfPairC();

            internal HitOfPairC()
            {
            }

            public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> tupledArg)
            {
                return tupledArg.Item2;
            }
        }

        [Serializable]
        internal sealed class HitOfPairD : FSharpFunc<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
            internal static readonly HitOfPairD Instance = new HitOfPairD();

            internal HitOfPairD()
            {
            }

            public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> tupledArg)
            {
                return tupledArg.Item2;
            }
        }

        [Serializable]
        internal sealed class ToGroup : FSharpFunc<Tuple<string, FSharpList<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>>, SearchPaletteGroup>
        {
            internal static readonly ToGroup Instance = new ToGroup();

            internal ToGroup()
            {
            }

            public override SearchPaletteGroup Invoke(Tuple<string, FSharpList<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>> tupledArg)
            {
                string key = tupledArg.Item1;
                FSharpList<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> entries = tupledArg.Item2;
                // Each group keeps its entries in list order and drops the grouping key from every
                // pair.
                return new SearchPaletteGroup(key, new List<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(ListModule.Map<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(AppWorkspaceDialogs.HitOfPairD.Instance, entries)), true, 0);
            }
        }

        [Serializable]
        internal sealed class KeyOfPair : FSharpFunc<Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, string>
        {
            internal static readonly KeyOfPair Instance = new KeyOfPair();

            internal KeyOfPair()
            {
            }

            public override string Invoke(Tuple<string, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> tupledArg)
            {
                return tupledArg.Item1;
            }
        }

        [Serializable]
        internal sealed class IsHomePage : FSharpFunc<PageNavigationItemViewModel, bool>
        {
            internal static readonly IsHomePage Instance = new IsHomePage();

            internal IsHomePage()
            {
            }

            public override bool Invoke(PageNavigationItemViewModel page)
            {
                // object.Equals boxes both values, so the comparison is by enum value.
                return object.Equals(page.PageKind, PrismPageKind.Home);
            }
        }

        [Serializable]
        internal sealed class IsPageOfKind : FSharpFunc<PageNavigationItemViewModel, bool>
        {
            public PrismPageKind kind;

            internal IsPageOfKind(PrismPageKind kind)
            {
                this.kind = kind;
            }

            public override bool Invoke(PageNavigationItemViewModel page)
            {
                return object.Equals(page.PageKind, this.kind);
            }
        }

        [Serializable]
        internal sealed class MakeActionHit : FSharpFunc<Tuple<string, string, MenuItem>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
            internal static readonly MakeActionHit Instance = new MakeActionHit();

            internal MakeActionHit()
            {
            }

            public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(Tuple<string, string, MenuItem> tupledArg)
            {
                string title = tupledArg.Item1;
                string detail = tupledArg.Item2;
                MenuItem menuItem = tupledArg.Item3;
                // Action hits carry no highlighted positions and an empty kind label, and they are
                // grouped under "Actions". The menu item itself is the hit's target.
                return new SearchPaletteHit(title, "", "Actions", Array.Empty<int>(), menuItem, detail);
            }
        }

        [Serializable]
        internal sealed class MenuActions
        {
            public SearchPaletteHit openAction;

            public ContextMenu menu;

            public MenuActions(SearchPaletteHit openAction, ContextMenu menu)
            {
                this.openAction = openAction;
                this.menu = menu;
            }

            internal IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> Invoke()
            {
                // The action that opens the object always comes first, followed by every command
                // of the context menu flattened with " › " between the nested menu titles.
                FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> hits = FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(this.openAction, ListModule.Map<Tuple<string, string, MenuItem>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(AppWorkspaceDialogs.MakeActionHit.Instance, AppWorkspaceDialogs.commandsOf(" › ", this.menu.Items)));
                return new List<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(hits);
            }
        }

        [Serializable]
        internal sealed class AcceptAnyObject : FSharpFunc<ObjectReference, bool>
        {
            internal static readonly AcceptAnyObject Instance = new AcceptAnyObject();

            internal AcceptAnyObject()
            {
            }

            public override bool Invoke(ObjectReference oref)
            {
                return true;
            }
        }

        [Serializable]
        internal sealed class AcceptAnyLink : FSharpFunc<Link, bool>
        {
            internal static readonly AcceptAnyLink Instance = new AcceptAnyLink();

            internal AcceptAnyLink()
            {
            }

            public override bool Invoke(Link link)
            {
                return true;
            }
        }

        [Serializable]
        internal sealed class ObjectNameLookup : FSharpFunc<ObjectReference, string>
        {
            public WorkspaceSymbolIndex symbols;

            internal ObjectNameLookup(WorkspaceSymbolIndex symbols)
            {
                this.symbols = symbols;
            }

            public override string Invoke(ObjectReference oref)
            {
                // An object missing from the symbol index maps to a null name.
                FSharpOption<string> name = this.symbols.SearchObjectName(oref);
                if (name == null)
                {
                    return null;
                }
                return name.Value;
            }
        }

        [Serializable]
        internal sealed class LoadObjectWithSpans : FSharpFunc<Unit, FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>>
        {
            public WorkspaceSymbolIndex symbols;

            public ObjectIndexStore store;

            public ObjectReference oref;

            internal LoadObjectWithSpans(WorkspaceSymbolIndex symbols, ObjectIndexStore store, ObjectReference oref)
            {
                this.symbols = symbols;
                this.store = store;
                this.oref = oref;
            }

            public override FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string> Invoke(Unit unitVar)
            {
                // A load error is passed on unchanged, and lexing runs only when the load
                // succeeds.
                FSharpResult<CodeColoring.LoadedObject, string> loaded = CodeColoring.loadObject(this.symbols, this.store, this.oref);
                if (loaded.Tag != 0)
                {
                    return FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>.NewError(loaded.ErrorValue);
                }
                CodeColoring.LoadedObject loadedObject = loaded.ResultValue;
                // Lexical spans cover the whole loaded source, so one result can serve any preview
                // range of the same object.
                return FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>.NewOk(new Tuple<CodeColoring.LoadedObject, CodeSpan[]>(loadedObject, LexicalColoring.objectSpans(loadedObject.Source)));
            }
        }

#if OTHER_VERSION // the closure of another version of PreviewText; the built PreviewText is in AppWorkspaceDialogs.HitActionsAndPreview.cs
        [Serializable]
        internal sealed class PreviewText
        {
            public WorkspaceSymbolIndex symbols;

            public ObjectIndexStore store;

            public ConcurrentDictionary<SearchPaletteHit, (ObjectReference, int, int, int[])> previewOrigins;

            public SearchPaletteHit hit;

            public CancellationToken ct;

            public PrismPath path;

            public PreviewText(WorkspaceSymbolIndex symbols, ObjectIndexStore store, ConcurrentDictionary<SearchPaletteHit, (ObjectReference, int, int, int[])> previewOrigins, SearchPaletteHit hit, CancellationToken ct, PrismPath path)
            {
                this.symbols = symbols;
                this.store = store;
                this.previewOrigins = previewOrigins;
                this.hit = hit;
                this.ct = ct;
                this.path = path;
            }

            internal string Invoke()
            {
                // Checks cancellation before running the source query, so a palette selection that
                // has already moved on does no work.
                this.ct.ThrowIfCancellationRequested();
                FSharpResult<SourceQueryResult, SourceQueryError> result = SourceQuery.run(this.path, this.symbols, this.store);
                if (result.Tag == 0)
                {
                    SourceQueryResult source = result.ResultValue;
                    string text = source.Source;
                    // Only the first 40 lines of the query result are shown; longer sources are
                    // cut off in the preview.
                    string window = LineWindow.slice(text, LineWindow.count(text), 0, 40).Text;
                    int start = source.Range.StartOffset;
                    int[] removed = PalettePreview.dedentedColumns(window);
                    // The stored range runs from the match start over the window text before
                    // dedenting, so it spans the original source rather than the dedented preview.
                    // Example: start 100 and a 30-character window give stop 130.
                    int stop = start + window.Length;
                    // Records where this hit's preview came from so the colouring step can map
                    // source spans back onto the dedented preview. The entry is written only when
                    // the query succeeds, so a failed query leaves no origin for the hit.
                    this.previewOrigins[this.hit] = (source.ObjectReference, start, stop, removed);
                    return PalettePreview.dedentFollowingLines(window).TrimEnd();
                }
                // A failed query yields an empty preview rather than an error.
                return "";
            }
        }
#endif

        [Serializable]
        internal sealed class ObjectLoader
        {
            public WorkspaceSymbolIndex symbols;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObjectIndexStore store;

            public ObjectLoader(WorkspaceSymbolIndex symbols, ObjectIndexStore store)
            {
                this.symbols = symbols;
                this.store = store;
            }

            internal Lazy<FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>> Invoke(ObjectReference delegateArg0)
            {
                Lazy<FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>> result;
                // Returns a Lazy, so nothing is loaded until its Value is first read.
                result = AppWorkspaceDialogs.LoadColouredObject(this.symbols, this.store, delegateArg0);
                return result;
            }
        }

        [Serializable]
        internal sealed class PreviewColouring
        {
            public WorkspaceSymbolIndex symbols;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ObjectIndexStore store;

            public ConcurrentDictionary<ObjectReference, Lazy<FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>>> loadedObjects;

            public SemaphoreSlim colouring;

            public FSharpRef<SearchPaletteHit> latestColouring;

            public SearchPaletteHit hit;

            public CancellationToken ct;

            public int stop;

            public int start;

            public int[] removed;

            public ObjectReference oref;

            public PreviewColouring(WorkspaceSymbolIndex symbols, ObjectIndexStore store, ConcurrentDictionary<ObjectReference, Lazy<FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string>>> loadedObjects, SemaphoreSlim colouring, FSharpRef<SearchPaletteHit> latestColouring, SearchPaletteHit hit, CancellationToken ct, int stop, int start, int[] removed, ObjectReference oref)
            {
                this.symbols = symbols;
                this.store = store;
                this.loadedObjects = loadedObjects;
                this.colouring = colouring;
                this.latestColouring = latestColouring;
                this.hit = hit;
                this.ct = ct;
                this.stop = stop;
                this.start = start;
                this.removed = removed;
                this.oref = oref;
            }

            internal IReadOnlyList<Vallavan.Prism.Mvvm.SnippetStyleSpan> Invoke()
            {
                // Only one colouring runs at a time. Waiting with the token lets a cancelled
                // request stop waiting without ever taking the semaphore, which is why Wait sits
                // outside the try block: the finally must release only what was acquired.
                this.colouring.Wait(this.ct);
                try
                {
                    // Colouring is skipped when a newer hit has become the latest one, compared by
                    // reference, so only the most recent selection spends time on loading and
                    // lexing.
                    if (this.ct.IsCancellationRequested || !object.ReferenceEquals(this.latestColouring.contents, this.hit))
                    {
                        return null;
                    }
                    // The per-object Lazy in the shared dictionary makes concurrent requests for
                    // the same object share one load and one lexing pass. A failed load is cached
                    // too, so it is not retried for that object.
                    FSharpResult<Tuple<CodeColoring.LoadedObject, CodeSpan[]>, string> loaded = this.loadedObjects.GetOrAdd(this.oref, new ObjectLoader(this.symbols, this.store).Invoke).Value;
                    if (loaded.Tag == 0)
                    {
                        CodeColoring.LoadedObject loadedObject = loaded.ResultValue.Item1;
                        CodeSpan[] objectSpans = loaded.ResultValue.Item2;
                        // Checked after the possibly slow load so a cancelled request does not go
                        // on to compute range spans.
                        this.ct.ThrowIfCancellationRequested();
                        CodeSpan[] rangeSpans = CodeColoring.spansWithin(this.symbols, loadedObject, this.start, this.stop);
                        // Lexical spans for the whole object and semantic spans for the previewed
                        // range are merged, then shifted into preview coordinates using the line
                        // starts, the range start and the removed indentation columns.
                        CodeSpan[] spans = CodeColoring.previewSpans(loadedObject.LineStarts, this.start, this.removed, ArrayModule.Append(objectSpans, rangeSpans));
                        return Array.ConvertAll(spans, (CodeSpan span) => new SnippetStyleSpan(span.Line, span.Column, span.Length, CodeStyles.Key(span.Kind)));
                    }
                    // Returns null both when the load failed and when the request was superseded
                    // or cancelled.
                    return null;
                }
                finally
                {
                    this.colouring.Release();
                }
            }
        }

        [Serializable]
        internal sealed class PaletteSearch
        {
            public AppWorkspaceDialogContext ctx;

            public WorkspaceSymbolIndex symbols;

            public Task<Tuple<PaletteObject[], PaletteMember[]>> index;

            public FSharpList<Tuple<string, string, HistoryLink>> recents;

            public FSharpList<Tuple<PrismPageKind, string>> pages;

            public FSharpList<Tuple<string, string, MenuItem>> commands;

            public FSharpOption<ObjectReference> currentObject;

            public FSharpOption<string> currentObjectName;

            public FSharpRef<FSharpOption<PaletteMatches>> lastMatches;

            public PaletteSearch(AppWorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Task<Tuple<PaletteObject[], PaletteMember[]>> index, FSharpList<Tuple<string, string, HistoryLink>> recents, FSharpList<Tuple<PrismPageKind, string>> pages, FSharpList<Tuple<string, string, MenuItem>> commands, FSharpOption<ObjectReference> currentObject, FSharpOption<string> currentObjectName, FSharpRef<FSharpOption<PaletteMatches>> lastMatches)
            {
                this.ctx = ctx;
                this.symbols = symbols;
                this.index = index;
                this.recents = recents;
                this.pages = pages;
                this.commands = commands;
                this.currentObject = currentObject;
                this.currentObjectName = currentObjectName;
                this.lastMatches = lastMatches;
            }

            internal SearchPaletteResults Invoke(SearchPaletteRequest delegateArg0, CancellationToken delegateArg1)
            {
                // Forwards the captured workspace state together with each request and its
                // cancellation token. lastMatches is a shared reference cell, so every query sees
                // and updates the same previous matches.
                return AppWorkspaceDialogs.QueryPalette(this.ctx, this.symbols, this.index, this.recents, this.pages, this.commands, this.currentObject, this.currentObjectName, this.lastMatches, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class HitApplier
        {
            public AppWorkspaceDialogContext ctx;

            public FSharpFunc<FSharpResult<Vallavan.Syntax.PrismPath.PrismPath, Exception>, bool> goToPrismPath;

            public FSharpFunc<int, bool> goToPosition;

            public WorkspaceSymbolIndex symbols;

            public HitApplier(AppWorkspaceDialogContext ctx, FSharpFunc<FSharpResult<Vallavan.Syntax.PrismPath.PrismPath, Exception>, bool> goToPrismPath, FSharpFunc<int, bool> goToPosition, WorkspaceSymbolIndex symbols)
            {
                this.ctx = ctx;
                this.goToPrismPath = goToPrismPath;
                this.goToPosition = goToPosition;
                this.symbols = symbols;
            }

            internal Task Invoke(SearchPaletteHit delegateArg0)
            {
                Task result;
                // Opening a hit needs both navigators: one for Prism paths, which reports failure
                // through an exception result, and one for a position in the current source.
                result = AppWorkspaceDialogs.ApplyHit(this.ctx, this.goToPrismPath, this.goToPosition, this.symbols, delegateArg0);
                return result;
            }
        }
    }
}
