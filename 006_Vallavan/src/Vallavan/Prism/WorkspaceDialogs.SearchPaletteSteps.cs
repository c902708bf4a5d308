/*
 * Builds the search palette's hit list and the lexical coloring of a loaded source object as F#
 * async computations, each step written as a closure class deriving from FSharpFunc. Each pipeline
 * has three kinds of step: a body or binder that creates the first async step, a Bind class that
 * passes that step's result to the next function, and Return classes that finish the activation
 * with a value that is already computed. For the palette, SearchPaletteBody gets searches from
 * searchesForPath, then SearchPaletteForSearches merges them with the open and insight actions
 * through paletteHits; NodePathHits does the same work from an optional NodePath. For coloring,
 * ColoringBody loads the object by symbol id, and ColoringForLoadedObject either turns a
 * successful load into spans or carries the load error forward.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Hits = System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>;
using HitList = Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>;
using SyntaxPrismPath = Vallavan.Syntax.PrismPath.PrismPath;
using LoadResult = Microsoft.FSharp.Core.FSharpResult<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, string>;
using ColoringResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<Vallavan.Services.WorkspaceQuery.CodeColoring.LoadedObject, Vallavan.Services.WorkspaceQuery.CodeSpan[]>, string>;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        internal sealed partial class NodePathHits : FSharpFunc<FSharpValueOption<NodePath>, FSharpAsync<Hits>>
        {
            /// <summary>
            /// Turns the result of an async node-path lookup into palette hits; BindNodePath
            /// applies this binder once the lookup completes.
            /// </summary>
            public override FSharpAsync<Hits> Invoke(FSharpValueOption<NodePath> nodePath)
            {
                // With no node, the palette offers only the open action, so the result is a list
                // of exactly one hit.
                if (nodePath.IsNone)
                {
                    // Cons onto Empty makes a one-element F# list, which is copied into a List so
                    // it fits the IReadOnlyList alias Hits.
                    Hits openOnly = new List<SearchPaletteHit>(HitList.Cons(openAction, HitList.Empty));
                    return AsyncPrimitives.MakeAsync<Hits>(new ReturnOpenActionOnly(openOnly));
                }

                NodePath node = nodePath.Item;
                // The node is resolved to a qualified prism path against the symbol index, so the
                // hits refer to the same path shape that SearchPaletteBody works with.
                SyntaxPrismPath prismPath = Vallavan.Semantics.PrismPath.PrismPathResolution.nodePathToPrismPath(node, Vallavan.Semantics.PrismPath.QNaming.Qualified, symbols);
                Hits hits = paletteHits(openAction, insightActions, nodeSearches(tryMemberSearch, node), prismPath);
                // The hits are computed synchronously here, and MakeAsync only wraps them so the
                // caller's Bind can continue with them.
                return AsyncPrimitives.MakeAsync<Hits>(new ReturnNodeHits(hits));
            }
        }

        [Serializable]
        internal sealed class BindNodePath : FSharpFunc<AsyncActivation<Hits>, AsyncReturn>
        {
            /// <summary>
            /// Runs first; its optional NodePath becomes the argument to binder.
            /// </summary>
            public FSharpAsync<FSharpValueOption<NodePath>> computation;
            public FSharpFunc<FSharpValueOption<NodePath>, FSharpAsync<Hits>> binder;

            internal BindNodePath(FSharpAsync<FSharpValueOption<NodePath>> computation, FSharpFunc<FSharpValueOption<NodePath>, FSharpAsync<Hits>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Hits> ctxt)
            {
                // Bind runs computation and passes its result to binder, then continues with the
                // async computation that binder returns, using the same activation context.
                return AsyncPrimitives.Bind<Hits, FSharpValueOption<NodePath>>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class ReturnNodeHits : FSharpFunc<AsyncActivation<Hits>, AsyncReturn>
        {
            /// <summary>
            /// The finished hit list that is handed to the continuation.
            /// </summary>
            public Hits value;

            internal ReturnNodeHits(Hits value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Hits> ctxt)
            {
                // Completes the activation at once with the stored value, so nothing here waits or
                // does more work.
                return AsyncActivation<Hits>.Success(ctxt, value);
            }
        }

        [Serializable]
        internal sealed class ReturnOpenActionOnly : FSharpFunc<AsyncActivation<Hits>, AsyncReturn>
        {
            /// <summary>
            /// Holds the one-element open-action list built when nodePath is None.
            /// </summary>
            public Hits value;

            internal ReturnOpenActionOnly(Hits value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Hits> ctxt)
            {
                // Works the same way as ReturnNodeHits, but for the open-action-only result.
                return AsyncActivation<Hits>.Success(ctxt, value);
            }
        }

        [Serializable]
        internal sealed class SearchPaletteForSearches : FSharpFunc<HitList, FSharpAsync<Hits>>
        {
            public SearchPaletteHit openAction;
            public HitList insightActions;
            /// <summary>
            /// Must be the same path that searchesForPath was called with, so the searches and the
            /// hits describe one location.
            /// </summary>
            public SyntaxPrismPath path;

            internal SearchPaletteForSearches(SearchPaletteHit openAction, HitList insightActions, SyntaxPrismPath path)
            {
                this.openAction = openAction;
                this.insightActions = insightActions;
                this.path = path;
            }

            /// <summary>
            /// searches is the list produced by the earlier searchesForPath step, and paletteHits
            /// combines it with the fixed actions.
            /// </summary>
            public override FSharpAsync<Hits> Invoke(HitList searches)
            {
                Hits hits = paletteHits(openAction, insightActions, searches, path);
                return AsyncPrimitives.MakeAsync<Hits>(new ReturnSearchHits(hits));
            }
        }

        [Serializable]
        internal sealed class ReturnSearchHits : FSharpFunc<AsyncActivation<Hits>, AsyncReturn>
        {
            public Hits value;

            internal ReturnSearchHits(Hits value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Hits> ctxt)
            {
                return AsyncActivation<Hits>.Success(ctxt, value);
            }
        }

        [Serializable]
        internal sealed class BindSearches : FSharpFunc<AsyncActivation<Hits>, AsyncReturn>
        {
            /// <summary>
            /// Produces the list of search hits that binder turns into the final palette hits.
            /// </summary>
            public FSharpAsync<HitList> computation;
            public FSharpFunc<HitList, FSharpAsync<Hits>> binder;

            internal BindSearches(FSharpAsync<HitList> computation, FSharpFunc<HitList, FSharpAsync<Hits>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Hits> ctxt)
            {
                return AsyncPrimitives.Bind<Hits, HitList>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class SearchPaletteBody : FSharpFunc<Unit, FSharpAsync<Hits>>
        {
            public WorkspaceSymbolIndex symbols;
            /// <summary>
            /// A curried function from a node and a search kind to an optional feature command; it
            /// is passed through to searchesForPath.
            /// </summary>
            public FSharpFunc<NodePath, FSharpFunc<SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch;
            public SearchPaletteHit openAction;
            public HitList insightActions;
            public SyntaxPrismPath path;

            internal SearchPaletteBody(WorkspaceSymbolIndex symbols, FSharpFunc<NodePath, FSharpFunc<SearchKind, FSharpOption<FeatureCommand>>> tryMemberSearch, SearchPaletteHit openAction, HitList insightActions, SyntaxPrismPath path)
            {
                this.symbols = symbols;
                this.tryMemberSearch = tryMemberSearch;
                this.openAction = openAction;
                this.insightActions = insightActions;
                this.path = path;
            }

            public override FSharpAsync<Hits> Invoke(Unit unitVar)
            {
                // Building searches here does not run it; it runs when BindSearches is invoked by
                // the async machinery, and toHits then receives its result.
                FSharpAsync<HitList> searches = searchesForPath(symbols, tryMemberSearch, path);
                FSharpFunc<HitList, FSharpAsync<Hits>> toHits = new SearchPaletteForSearches(openAction, insightActions, path);
                // Palette pipeline: searchesForPath, then SearchPaletteForSearches, then
                // paletteHits, then ReturnSearchHits.
                return AsyncPrimitives.MakeAsync<Hits>(new BindSearches(searches, toHits));
            }
        }

        [Serializable]
        internal sealed class ColoringForLoadedObject : FSharpFunc<LoadResult, FSharpAsync<ColoringResult>>
        {
            public WorkspaceSymbolIndex symbols;

            internal ColoringForLoadedObject(WorkspaceSymbolIndex symbols)
            {
                this.symbols = symbols;
            }

            public override FSharpAsync<ColoringResult> Invoke(LoadResult loaded)
            {
                // Only an Ok load is colored; an error skips lexing entirely.
                if (!loaded.IsError)
                {
                    CodeColoring.LoadedObject loadedObject = loaded.ResultValue;
                    // The lexer gets the object's source together with a preprocessor state
                    // computed from the symbol index and the loaded object, and returns the spans
                    // for that source.
                    CodeSpan[] spans = LexicalColoring.spans(loadedObject.Source, CodeColoring.preprocessorState(symbols, loadedObject));
                    // The loaded object is returned alongside its spans, so the caller has the
                    // source and its coloring together.
                    ColoringResult colored = ColoringResult.NewOk(Tuple.Create(loadedObject, spans));
                    return AsyncPrimitives.MakeAsync<ColoringResult>(new ReturnColoringOk(colored));
                }

                // The error string is wrapped again because the Ok type changes from LoadedObject
                // to a tuple, so the load Result cannot be reused as it is.
                ColoringResult failed = ColoringResult.NewError(loaded.ErrorValue);
                return AsyncPrimitives.MakeAsync<ColoringResult>(new ReturnColoringError(failed));
            }
        }

        [Serializable]
        internal sealed class BindLoadedObject : FSharpFunc<AsyncActivation<ColoringResult>, AsyncReturn>
        {
            public FSharpAsync<LoadResult> computation;
            /// <summary>
            /// Receives the load Result and chooses whether to color it or pass the error on.
            /// </summary>
            public FSharpFunc<LoadResult, FSharpAsync<ColoringResult>> binder;

            internal BindLoadedObject(FSharpAsync<LoadResult> computation, FSharpFunc<LoadResult, FSharpAsync<ColoringResult>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<ColoringResult> ctxt)
            {
                return AsyncPrimitives.Bind<ColoringResult, LoadResult>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class ColoringBody : FSharpFunc<Unit, FSharpAsync<ColoringResult>>
        {
            public WorkspaceSymbolIndex symbols;
            /// <summary>
            /// An integer symbol id passed straight to CodeColoring.loadObject to choose which
            /// object to load.
            /// </summary>
            public int objectSymbol;

            internal ColoringBody(WorkspaceSymbolIndex symbols, int objectSymbol)
            {
                this.symbols = symbols;
                this.objectSymbol = objectSymbol;
            }

            public override FSharpAsync<ColoringResult> Invoke(Unit unitVar)
            {
                // Coloring pipeline: loadObject, then ColoringForLoadedObject, then
                // ReturnColoringOk or ReturnColoringError.
                FSharpAsync<LoadResult> loading = CodeColoring.loadObject(symbols, objectSymbol);
                FSharpFunc<LoadResult, FSharpAsync<ColoringResult>> toColoring = new ColoringForLoadedObject(symbols);
                return AsyncPrimitives.MakeAsync<ColoringResult>(new BindLoadedObject(loading, toColoring));
            }
        }

        [Serializable]
        internal sealed class ReturnColoringOk : FSharpFunc<AsyncActivation<ColoringResult>, AsyncReturn>
        {
            /// <summary>
            /// Always an Ok result that holds the loaded object and its spans.
            /// </summary>
            public ColoringResult value;

            internal ReturnColoringOk(ColoringResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<ColoringResult> ctxt)
            {
                return AsyncActivation<ColoringResult>.Success(ctxt, value);
            }
        }

        [Serializable]
        internal sealed partial class ReturnColoringError : FSharpFunc<AsyncActivation<ColoringResult>, AsyncReturn>
        {
            /// <summary>
            /// The Error result that carries the original load failure message.
            /// </summary>
            public ColoringResult value;
        }
    }
}
