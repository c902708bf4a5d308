/*
 * Builds the entries of a search palette from a context menu, from feature commands and from a
 * resolved workspace location, using small F# closure objects. PaletteActionsClosure puts an open
 * action first and follows it with one "Actions" hit per menu command. CanExecuteCommand and
 * FeatureCommandToHit test and convert single feature commands. ResolvePathHits resolves a path to
 * an optional node path and, through BindResolution and MemberHitsFromResolution, turns it into
 * member search hits. LinkHits looks up a node path from a link and passes the result to
 * NodePathHits. The captured symbol index and the curried member search are handed unchanged from
 * closure to closure, and the stateless ones share a single Instance.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    public static partial class WorkspaceDialogs
    {
        /// <summary>
        /// This adapts tryMemberSearch to a two-argument F# function, so a node path and a search kind can be
        /// passed as one curried value. Each call returns the member search command for that pair,
        /// or None.
        /// </summary>
        [Serializable]
        internal sealed class TryMemberSearchClosure : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>
        {
          /// <summary>
          /// Captured dialog context, passed unchanged to every tryMemberSearch call this closure
          /// makes.
          /// </summary>
          public WorkspaceDialogContext ctx;
          /// <summary>
          /// Captured symbol index, passed through together with ctx on each call.
          /// </summary>
          public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal TryMemberSearchClosure(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols)
          {
            this.ctx = ctx;
            this.symbols = symbols;
          }
          /// <summary>
          /// The base type is the two-argument optimized closure, so F# code that applies both
          /// arguments at once calls this override directly and builds no intermediate closure for
          /// the first argument.
          /// </summary>
          public override Microsoft.FSharp.Core.FSharpOption<FeatureCommand> Invoke(Vallavan.Semantics.NodePath nodePath, Vallavan.License.SearchKind kind)
          {
            return Vallavan.Prism.WorkspaceDialogs.tryMemberSearch(this.ctx, this.symbols, nodePath, kind);
          }
        }
    
        /// <summary>
        /// Holds an open action and a context menu, and on each Invoke builds the flat list of
        /// palette hits for them.
        /// </summary>
        [CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        internal sealed class PaletteActionsClosure
        {
            /// <summary>
            /// Always becomes element 0 of the list that Invoke returns, ahead of every menu
            /// command.
            /// </summary>
            public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction;
            /// <summary>
            /// Its Items collection is read on each Invoke rather than at construction, so menu
            /// changes made between calls show up in the next result.
            /// </summary>
            public System.Windows.Controls.ContextMenu menu;
            public PaletteActionsClosure(Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction, System.Windows.Controls.ContextMenu menu)
            {
              this.openAction = openAction;
              this.menu = menu;
            }
            /// <summary>
            /// Order is fixed: the open action comes first, then the menu commands in the order
            /// commandsOf yields them. A menu that yields two commands gives three hits, and an
            /// empty menu gives a one-element list holding only openAction.
            /// </summary>
            internal System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> Invoke()
            {
              // commandsOf receives the separator " › " and the menu's items and yields (title,
              // path, MenuItem) tuples. Each tuple is mapped through the shared MenuCommandToHit,
              // and openAction is then consed onto the front of the mapped list.
              Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> hits = Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Cons(this.openAction, Microsoft.FSharp.Collections.ListModule.Map<System.Tuple<System.String, System.String, System.Windows.Controls.MenuItem>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>(MenuCommandToHit.Instance, Vallavan.Prism.WorkspaceDialogs.commandsOf(" › ", ((System.Windows.Controls.ItemsControl) this.menu).Items)));
              // The F# list is copied into a new List on each call, so callers get an
              // IReadOnlyList that no other call shares.
              return new System.Collections.Generic.List<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>((System.Collections.Generic.IEnumerable<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>) hits);
            }
        }
    
        /// <summary>
        /// Stateless mapper from a (title, path, MenuItem) tuple to a palette hit. Because it holds
        /// no state, one Instance serves every call.
        /// </summary>
        [Serializable]
        internal sealed class MenuCommandToHit : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.String, System.String, System.Windows.Controls.MenuItem>, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
          [System.Diagnostics.DebuggerNonUserCode()]
          internal MenuCommandToHit()
          {
          }
          public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(System.Tuple<System.String, System.String, System.Windows.Controls.MenuItem> tupledArg)
          {
            System.String title = tupledArg.Item1;
            System.String path = tupledArg.Item2;
            System.Windows.Controls.MenuItem item = tupledArg.Item3;
            // The tuple's title goes first, then an empty string, the "Actions" label and an empty
            // int array. The MenuItem itself is the payload object, and the path is the last
            // argument.
            return new Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit(title, "", (System.Object) "Actions", System.Array.Empty<System.Int32>(), (System.Object) item, path);
          }
          /// <summary>
          /// A single shared instance, which works because the mapper has no fields.
          /// </summary>
          internal static readonly Vallavan.Prism.WorkspaceDialogs.MenuCommandToHit Instance = new MenuCommandToHit();
        }
    
        /// <summary>
        /// Stateless predicate that asks a feature command whether it can run with no real
        /// parameter.
        /// </summary>
        [Serializable]
        internal sealed class CanExecuteCommand : Microsoft.FSharp.Core.FSharpFunc<FeatureCommand, System.Boolean>
        {
          [System.Diagnostics.DebuggerNonUserCode()]
          internal CanExecuteCommand()
          {
          }
          public override System.Boolean Invoke(FeatureCommand command)
          {
            // The argument is Some wrapping null, which is a different value from None. CanExecute
            // therefore receives a parameter that is present but null.
            return command.CanExecute(Microsoft.FSharp.Core.FSharpOption<System.Object>.Some((System.Object) null));
          }
          /// <summary>
          /// A single shared instance of the field-less predicate.
          /// </summary>
          internal static readonly Vallavan.Prism.WorkspaceDialogs.CanExecuteCommand Instance = new CanExecuteCommand();
        }
    
        /// <summary>
        /// Stateless mapper that turns one feature command into an "Actions" palette hit.
        /// </summary>
        [Serializable]
        internal sealed class FeatureCommandToHit : Microsoft.FSharp.Core.FSharpFunc<FeatureCommand, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>
        {
          [System.Diagnostics.DebuggerNonUserCode()]
          internal FeatureCommandToHit()
          {
          }
          public override Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit Invoke(FeatureCommand command)
          {
            // Built with the same shape as a menu hit, except that the command is the payload
            // object and the last argument is null where a menu hit carries its path.
            return new Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit(command.Title, "", (System.Object) "Actions", System.Array.Empty<System.Int32>(), (System.Object) command, (System.String) null);
          }
          internal static readonly Vallavan.Prism.WorkspaceDialogs.FeatureCommandToHit Instance = new FeatureCommandToHit();
        }
    
        /// <summary>
        /// The continuation that runs after a path resolution finishes and turns its result into an
        /// async list of member search hits.
        /// </summary>
        [Serializable]
        internal sealed class MemberHitsFromResolution : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>>
        {
          /// <summary>
          /// Held in curried form, so a TryMemberSearchClosure fits here, and handed unchanged to
          /// nodeSearches.
          /// </summary>
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal MemberHitsFromResolution(Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch)
          {
            this.tryMemberSearch = tryMemberSearch;
          }
          /// <summary>
          /// Only an Ok result that carries Some node path produces hits. Both Error and Ok None
          /// produce an async that completes with an empty list, so a resolution error is not
          /// raised to the caller.
          /// </summary>
          public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> Invoke(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError> result)
          {
            Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath> resolved;
            Vallavan.Semantics.NodePath nodePath;
            Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> hits;
            // Tag 0 is the Ok case of an F# Result. A null ResultValue is Ok None, because F#
            // represents None as null.
            if (result.Tag == 0 && result.ResultValue != null)
            {
              resolved = result.ResultValue;
              nodePath = resolved.Value;
              // nodeSearches runs here, synchronously inside Invoke, and the async built below
              // only returns its list.
              hits = Vallavan.Prism.WorkspaceDialogs.nodeSearches(this.tryMemberSearch, nodePath);
              return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>) new ReturnMemberHits(hits));
            }
            // Error and Ok None both end here, and the caller sees an empty hit list rather than
            // an exception.
            hits = Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>.Empty;
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>) new ReturnNoHits(hits));
          }
        }
    
        /// <summary>
        /// Async body that runs the resolution computation and then feeds its result to the binder,
        /// with the binder's async continuing on the same activation.
        /// </summary>
        [Serializable]
        internal sealed class BindResolution : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>
        {
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>> computation;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>> binder;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal BindResolution(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>> binder)
          {
            this.computation = computation;
            this.binder = binder;
          }
          public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> ctxt)
          {
            // Bind starts computation under ctxt and passes its Result to binder, whose async then
            // completes ctxt with the hit list.
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>, Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>>(ctxt, this.computation, this.binder);
          }
        }
    
        /// <summary>
        /// Unit-taking function whose body builds the async that resolves path and returns member
        /// hits for the resolved node.
        /// </summary>
        [Serializable]
        internal sealed class ResolvePathHits : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>>
        {
          /// <summary>
          /// Symbol index used by resolveAsync to resolve path.
          /// </summary>
          public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch;
          /// <summary>
          /// The path to be resolved, captured at construction.
          /// </summary>
          public Vallavan.Syntax.PrismPath.PrismPath path;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal ResolvePathHits(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch, Vallavan.Syntax.PrismPath.PrismPath path)
          {
            this.symbols = symbols;
            this.tryMemberSearch = tryMemberSearch;
            this.path = path;
          }
          public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
          {
            // The resolution async is built again on each Invoke from the captured path and symbol
            // index.
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>> resolution = Vallavan.Semantics.PrismPath.PrismPathResolution.resolveAsync(this.path, this.symbols);
            // The binder receives only the member search, because the node path it needs comes
            // from the resolution result.
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.NodePath>, Vallavan.Semantics.PrismPath.PrismPathResolutionError>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>> binder = new MemberHitsFromResolution(this.tryMemberSearch);
            // The returned async runs the resolution first and then the binder. For example,
            // Ok(Some p) gives nodeSearches(tryMemberSearch, p), while Error e gives an empty
            // list.
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>) new BindResolution(resolution, binder));
          }
        }
    
        /// <summary>
        /// Async body that completes at once with the list captured at construction, and does no
        /// work of its own.
        /// </summary>
        [Serializable]
        internal sealed class ReturnMemberHits : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>
        {
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> value;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal ReturnMemberHits(Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> value)
          {
            this.value = value;
          }
          public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> ctxt)
          {
            return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>.Success(ctxt, this.value);
          }
        }
    
        /// <summary>
        /// Built the same way as ReturnMemberHits. MemberHitsFromResolution only ever constructs it
        /// with the empty list.
        /// </summary>
        [Serializable]
        internal sealed class ReturnNoHits : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>
        {
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> value;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal ReturnNoHits(Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> value)
          {
            this.value = value;
          }
          public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> ctxt)
          {
            return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>.Success(ctxt, this.value);
          }
        }
    
        /// <summary>
        /// Unit-taking function that, for one link, finds an optional node path and hands it to
        /// NodePathHits to build the palette hits.
        /// </summary>
        [Serializable]
        internal sealed class LinkHits : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>>
        {
          /// <summary>
          /// Used only to reach WorkspaceService for the node path lookup.
          /// </summary>
          public WorkspaceDialogContext ctx;
          /// <summary>
          /// Used to find the link's object symbol and then passed on to NodePathHits.
          /// </summary>
          public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch;
          /// <summary>
          /// Not used by this closure directly; it is passed on to NodePathHits.
          /// </summary>
          public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> insightActions;
          /// <summary>
          /// The link whose location is looked up. It is read in Invoke and is not passed to the
          /// binder.
          /// </summary>
          public Vallavan.Semantics.Link link;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal LinkHits(WorkspaceDialogContext ctx, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction, Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> insightActions, Vallavan.Semantics.Link link)
          {
            this.ctx = ctx;
            this.symbols = symbols;
            this.tryMemberSearch = tryMemberSearch;
            this.openAction = openAction;
            this.insightActions = insightActions;
            this.link = link;
          }
          /// <summary>
          /// Key extraction runs synchronously inside Invoke, before the returned async does any
          /// work, and only the node path lookup is asynchronous.
          /// </summary>
          public override Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
          {
            Vallavan.Semantics.Link localized = this.link.Localize;
            Microsoft.FSharp.Core.FSharpValueOption<System.Int32> localKey = this.link.LocalKey;
            Microsoft.FSharp.Core.FSharpValueOption<System.Tuple<System.Int32, System.Int32>> keys;
            // A localized link whose tag is 52, or a link with no local key (ValueOption tag 0 is
            // ValueNone), gives no key pair and so no lookup. In that case
            // TryContextFreeObjectSymbol is not called.
            if (localized.Tag == 52 || localKey.Tag == 0)
            {
              keys = Microsoft.FSharp.Core.FSharpValueOption<System.Tuple<System.Int32, System.Int32>>.ValueNone;
            }
            else
            {
              // The object symbol is resolved against the symbol index without context, and if it
              // is missing the key pair is dropped.
              Microsoft.FSharp.Core.FSharpValueOption<System.Int32> objectSymbol = this.link.TryContextFreeObjectSymbol(this.symbols);
              // ValueOption tag 1 is ValueSome. For example, object symbol 7 with local key 3
              // becomes the pair (7, 3), and the lookup below is then TryNodePathAsync(7, 3).
              if (objectSymbol.Tag == 1)
                keys = Microsoft.FSharp.Core.FSharpValueOption<System.Tuple<System.Int32, System.Int32>>.NewValueSome(new System.Tuple<System.Int32, System.Int32>(objectSymbol.Item, localKey.Item));
              else
                keys = Microsoft.FSharp.Core.FSharpValueOption<System.Tuple<System.Int32, System.Int32>>.ValueNone;
            }
            Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> nodePath;
            // With no key pair, a delayed async yielding ValueNone is used, so both branches have
            // the same type and one binder handles both.
            if (keys.Tag == 0)
              nodePath = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>(NoNodePath.Instance);
            else
              nodePath = ((IMemoryUnsafeWorkspaceService) this.ctx.WorkspaceService).TryNodePathAsync(keys.Item.Item1, keys.Item.Item2);
            // The binder receives the symbol index, the member search, the open action and the
            // insight actions, but not ctx or link.
            Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>, Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>> binder = new NodePathHits(this.symbols, this.tryMemberSearch, this.openAction, this.insightActions);
            // BindNodePath runs the node path async and passes the optional node path it produces
            // to NodePathHits.
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>, Microsoft.FSharp.Control.AsyncReturn>) new BindNodePath(nodePath, binder));
          }
        }
    
        /// <summary>
        /// Async body that completes at once with the captured optional node path.
        /// </summary>
        [Serializable]
        internal sealed class ReturnNodePath : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Microsoft.FSharp.Control.AsyncReturn>
        {
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> value;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal ReturnNodePath(Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> value)
          {
            this.value = value;
          }
          public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> ctxt)
          {
            return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>.Success(ctxt, this.value);
          }
        }
    
        /// <summary>
        /// Stateless Delay body used when a link yields no key pair. Its async completes with
        /// ValueNone and does no lookup.
        /// </summary>
        [Serializable]
        internal sealed class NoNodePath : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>>
        {
          [System.Diagnostics.DebuggerNonUserCode()]
          internal NoNodePath()
          {
          }
          public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
          {
            Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> none = Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>.ValueNone;
            // The ValueNone async is built when Delay runs this body, not when LinkHits builds its
            // result.
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Microsoft.FSharp.Control.AsyncReturn>) new ReturnNodePath(none));
          }
          /// <summary>
          /// A single shared instance of the field-less body.
          /// </summary>
          internal static readonly Vallavan.Prism.WorkspaceDialogs.NoNodePath Instance = new NoNodePath();
        }
    
        [Serializable]
        internal sealed partial class NodePathHits : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>, Microsoft.FSharp.Control.FSharpAsync<System.Collections.Generic.IReadOnlyList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit>>>
        {
          /// <summary>
          /// Symbol index copied from LinkHits when the binder is built.
          /// </summary>
          public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch;
          /// <summary>
          /// Open action copied from LinkHits.
          /// </summary>
          public Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> insightActions;
          [System.Diagnostics.DebuggerNonUserCode()]
          internal NodePathHits(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, Microsoft.FSharp.Core.FSharpFunc<Vallavan.License.SearchKind, Microsoft.FSharp.Core.FSharpOption<FeatureCommand>>> tryMemberSearch, Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit openAction, Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.Windows.SearchPaletteHit> insightActions)
          {
            this.symbols = symbols;
            this.tryMemberSearch = tryMemberSearch;
            this.openAction = openAction;
            this.insightActions = insightActions;
          }
        }
    }
}
