/*
 * Helpers for a symbol search view: they build the badge pills shown on result rows, decide
 * whether an indexed object passes the active filters, and wire the search view model to its
 * filter and its debouncer. A filter property change reaches SearchPropertyChangedHandler. That
 * handler either regroups the results or calls BeginSearchDebounce, which marks the view model as
 * searching and restarts the debouncer's timer; when the debouncer's event fires, it hands a
 * CancellationTokenSource to RunSearchHandler and from there to RunSearch. SymbolFilterPredicate
 * chains four checks on an object symbol, and each check accepts everything when its filter is
 * absent. Opening a result row runs a delayed async chain that navigates to the hit's path and
 * only then switches the workspace to the editor page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Unit = Microsoft.FSharp.Core.Unit;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace h.ae
{
    internal static class SymbolSearch
    {
        /// <summary>
        /// Appends a pill only when its label has text. A null or empty label leaves the list
        /// unchanged, so callers can pass computed labels such as enum names without checking them
        /// first.
        /// </summary>
        internal static void AddPillIfNotEmpty(List<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectPillViewModel> pills, string text, string toolTip, Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent accent)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            else
            {
                pills.Add(new Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectPillViewModel(text, toolTip, accent));
                return;
            }
        }
        /// <summary>
        /// Reads an enum-literal property of the row's object node by name and compares it to value
        /// using ordinal, case-insensitive rules. A missing property yields false rather than
        /// matching anything. For example, a stored "Normal" equals a requested "normal".
        /// </summary>
        internal static bool EnumLiteralPropertyEquals(Vallavan.Prism.ViewModel.SymbolSearchRowViewModel @this, string name, string value)
        {
            FSharpOption<string> matchValue = @this.objectNode.TryEnumLiteralProperty(name);
            FSharpOption<string> a;
            if (matchValue == null)
            {
                return false;
            }
            else
            {
                a = matchValue;
                return string.Equals(a.Value, value, StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// Appends badges for one search hit according to the result's case. Tag 0 is handled as a
        /// procedure and tag 12 as a field; every other case adds nothing. The result is read
        /// straight from matchValue without testing for a value, so the caller must pass one that
        /// is present.
        /// </summary>
        internal static void AddSymbolPills(List<Vallavan.Prism.Mvvm.ViewModels.Al.Object.ObjectPillViewModel> pills, FSharpValueOption<Vallavan.Index.Symbol.ObjectIndexSearchResult<Vallavan.Index.Symbol.SymbolContext>> matchValue, Unit unitVar)
        {
            Vallavan.Index.Symbol.ObjectIndexSearchResult<Vallavan.Index.Symbol.SymbolContext> result;
            Vallavan.Syntax.FieldClass arg00_;
            Vallavan.Syntax.ObsoleteState arg00_1;
            result = matchValue.Item;
            {
                if (result.Tag == 0)
                {
                    var procedureIndex = (ObjectIndexSearchResult<SymbolContext>.ProcedureIndex)result;
                    var procedureNode = procedureIndex.Item1;
                    // Procedure badges are appended in a fixed order: event publisher, event
                    // subscriber, then local. A procedure that both publishes and subscribes
                    // therefore shows two pills, in that order.
                    if (procedureNode.IsEventPublisher)
                    {
                        AddPillIfNotEmpty(pills, "EventPublisher", "Procedure is an event publisher", Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent.Neutral);
                    }
                    else{ }
                    if (procedureNode.IsEventSubscriber)
                    {
                        AddPillIfNotEmpty(pills, "EventSubscriber", "Procedure subscribes to an event", Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent.Neutral);
                    }
                    else{ }
                    // Only the scope case with tag 0 gets the "local" pill; every other scope case
                    // adds none.
                    if (procedureNode.Scope.Tag == 0)
                    {
                        AddPillIfNotEmpty(pills, "local", "Procedure is local to its object", Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent.Neutral);
                    }
                    else{ }
                }
                else
                {
                    if (result.Tag == 12)
                    {
                        var fieldIndex = (ObjectIndexSearchResult<SymbolContext>.FieldIndex)result;
                        var fieldNode = fieldIndex.Item1;
                        arg00_ = fieldNode.FieldClass;
                        // A field whose class is Normal gets no pill. Any other class is shown by
                        // its enum name, and its tooltip has the value's text in place of %P(),
                        // followed by the fixed description.
                        if (!arg00_.Equals(FieldClass.Normal, LanguagePrimitives.GenericEqualityComparer))
                        {
                            var arg40_ = arg00_.ToString();
                            var arg10_ = fieldNode.FieldClass;
                            AddPillIfNotEmpty(pills, arg40_, PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Vallavan.Syntax.FieldClass>("FieldClass = %P() — Field classification", new object[]
                            {
                                arg10_
                            }, (Type[])null)), Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent.Neutral);
                        }
                        else{ }
                        arg00_1 = fieldNode.ObsoleteState;
                        // Any obsolete state other than No is flagged, with the Warning accent so
                        // it differs from the neutral class pill.
                        if (!arg00_1.Equals(ObsoleteState.No, LanguagePrimitives.GenericEqualityComparer))
                        {
                            var arg41_ = arg00_1.ToString();
                            var arg11_ = fieldNode.ObsoleteState;
                            AddPillIfNotEmpty(pills, arg41_, PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Vallavan.Syntax.ObsoleteState>("ObsoleteState = %P() — Field is scheduled for removal", new object[]
                            {
                                arg11_
                            }, (Type[])null)), Vallavan.Prism.Mvvm.ViewModels.Al.Object.PillAccent.Warning);
                        }
                        else{ }
                    }
                    else{ }
                }
            }

        }
        /// <summary>
        /// Called whenever a search-relevant input changes. IsSearching is raised only on the
        /// change from idle to searching, so repeated calls within one debounce window send no
        /// extra notifications.
        /// </summary>
        internal static void BeginSearchDebounce(Vallavan.Prism.ViewModel.SymbolSearchViewModel @this, Unit unitVar0)
        {
            if (!@this.searching)
            {
                @this.searching = true;
                ((Vallavan.Prism.Mvvm.ViewModels.ViewModel)@this).OnPropertyChanged("IsSearching");
            }
            // Stopping before starting makes each call restart the timer's interval instead of
            // leaving an earlier countdown running. A burst of calls therefore leads to one firing
            // after the last call. This method never clears the searching flag.
            var arg00_ = @this.debouncer;
            arg00_.timer.Stop();
            arg00_.timer.Start();
            return;
        }
        /// <summary>
        /// Origin filter. None means there is no origin filter, so every object is accepted; Some
        /// with an empty set accepts none. Otherwise the object's module is looked up and its
        /// source must be in the set. An object whose module has no known source is rejected.
        /// </summary>
        internal static bool IsAcceptedOrigin(FSharpOption<FSharpSet<Vallavan.Workspace.ModuleSource>> acceptedOrigins, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, int objectSymbol, Unit unitVar0)
        {
            FSharpOption<FSharpSet<Vallavan.Workspace.ModuleSource>> matchValue;
            FSharpSet<Vallavan.Workspace.ModuleSource> a;
            FSharpOption<Vallavan.Workspace.ModuleSource> matchValue0;
            FSharpOption<Vallavan.Workspace.ModuleSource> b;
            if (acceptedOrigins == null)
            {
                return true;
            }
            else
            {
                matchValue = acceptedOrigins;
                a = matchValue.Value;
                // The empty set is rejected before any index lookup is made.
                if (a.Count == 0)
                {
                    return false;
                }
                else
                {
                    matchValue0 = symbols.TryGetModuleSource(symbols.ModuleId(objectSymbol));
                    if (matchValue0 == null)
                    {
                        return false;
                    }
                    else
                    {
                        b = matchValue0;
                        return a.Contains(b.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Module filter. None accepts every object; otherwise the object's module id must be in
        /// the set. An empty set therefore rejects everything without needing a special case.
        /// </summary>
        internal static bool IsAcceptedModuleId(FSharpOption<FSharpSet<Guid>> acceptedModuleIds, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, int objectSymbol, Unit unitVar0)
        {
            FSharpOption<FSharpSet<Guid>> matchValue;
            FSharpSet<Guid> a;
            if (acceptedModuleIds == null)
            {
                return true;
            }
            else
            {
                matchValue = acceptedModuleIds;
                a = matchValue.Value;
                return a.Contains(symbols.ModuleId(objectSymbol));
            }
        }
        /// <summary>
        /// Namespace filter with three outcomes. ValueNone accepts every object. An Error result
        /// rejects every object. An Ok namespace accepts only objects whose namespace is known and
        /// equal to it.
        /// </summary>
        internal static bool IsAcceptedNamespace(FSharpValueOption<FSharpResult<NamespaceName, Unit>> acceptedNamespace, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, int objectSymbol, Unit unitVar0)
        {
            FSharpValueOption<FSharpResult<NamespaceName, Unit>> matchValue;
            FSharpResult<NamespaceName, Unit> result;
            NamespaceName wanted;
            FSharpOption<NamespaceName> matchValue0;
            FSharpOption<NamespaceName> a;
            if (! (acceptedNamespace.Tag == 1))
            {
                return true;
            }
            else
            {
                matchValue = acceptedNamespace;
                result = matchValue.Item;
                // Tag 0 is the Ok case. The Error case carries nothing to compare against, so it
                // can only reject.
                if (result.Tag != 0)
                {
                    return false;
                }
                else
                {
                    wanted = result.ResultValue;
                    matchValue0 = symbols.TryNamespaceName(objectSymbol);
                    if (matchValue0 == null)
                    {
                        return false;
                    }
                    else
                    {
                        a = matchValue0;
                        // Uses F# structural equality, so two separately built namespace values
                        // with equal contents match.
                        return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<NamespaceName>(a.Value, wanted);
                    }
                }
            }
        }
        /// <summary>
        /// Object id filter. An empty range list accepts every object. Otherwise the object must
        /// have an id, and that id must fall inside at least one range; whenever any range is
        /// given, objects without an id are rejected.
        /// </summary>
        internal static bool IsInObjectIdRanges(FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> objectIdRanges, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, int objectSymbol, Unit unitVar0)
        {
            FSharpValueOption<int> matchValue;
            int id;
            // TailOrNull is null only for the empty list, so this line is an emptiness test.
            if (objectIdRanges.TailOrNull == null)
            {
                return true;
            }
            else
            {
                matchValue = symbols.Id(objectSymbol);
                if (matchValue.Tag == 1)
                {
                }
                else
                {
                    return false;
                }
                id = matchValue.Item;
                // Tests each (lower, upper) range in list order and stops at the first one that
                // matches.
                return ListModule.Exists<Tuple<FSharpOption<int>, FSharpOption<int>>>(new ObjectIdRangeMatcher(id), objectIdRanges);
            }
        }
        /// <summary>
        /// Builds a predicate that is true while the view model's results collection is non-empty;
        /// the argument it receives plays no part.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateHasResultsPredicate<T>(Vallavan.Prism.ViewModel.SymbolSearchViewModel viewModel)
        {
            return new HasResultsPredicate<T>(viewModel);
        }
        internal static FSharpFunc<T, Unit> CreateSearchTrigger<T>(Vallavan.Prism.ViewModel.SymbolSearchViewModel viewModel)
        {
            return new SearchTriggerFunc<T>(viewModel);
        }
        /// <summary>
        /// Second stage of StringFuncCurryOuter: forwards the second string argument to the
        /// function that the first argument produced.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapper : FSharpFunc<string, string>
        {
            /// <summary>
            /// Function produced by applying the first argument; every call is forwarded to it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal StringFuncWrapper(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Adapts a curried string -&gt; string -&gt; string function. Applying the first string
        /// calls Outer at once and wraps the result in StringFuncWrapper. Calling both stages gives
        /// the same string as calling Outer directly with both arguments.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurryOuter : FSharpFunc<string, FSharpFunc<string, string>>
        {
            /// <summary>
            /// Curried function whose first stage is applied in Invoke.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;
            [DebuggerNonUserCode]
            internal StringFuncCurryOuter(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> arg00_;
                arg00_ = Outer.Invoke(arg10);
                return new StringFuncWrapper(arg00_);
            }
        }
        /// <summary>
        /// Same forwarding as StringFuncWrapper, paired with StringFuncCurryAlt.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapperAlt : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal StringFuncWrapperAlt(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Same adapter as StringFuncCurryOuter, except that its second stage is
        /// StringFuncWrapperAlt.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurryAlt : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;
            [DebuggerNonUserCode]
            internal StringFuncCurryAlt(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> arg00_;
                arg00_ = Outer.Invoke(arg10);
                return new StringFuncWrapperAlt(arg00_);
            }
        }
        /// <summary>
        /// Last step of the navigation chain. It runs after the navigation computation has
        /// finished, switches the workspace to the editor page, and then completes with no further
        /// work.
        /// </summary>
        [Serializable]
        internal sealed class SelectPageContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Row whose workspace gets the page switch.
            /// </summary>
            public Vallavan.Prism.ViewModel.SymbolSearchRowViewModel Row;
            [DebuggerNonUserCode]
            internal SelectPageContinuation(Vallavan.Prism.ViewModel.SymbolSearchRowViewModel row)
            {
                this.Row = row;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                Row.workspace.SelectPage(PrismPageKind.Editor);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Runs computation and continues with SelectPageContinuation when it completes. Because
        /// this is a bind, an exception or cancellation in the navigation skips the continuation,
        /// so the editor page is not selected in that case.
        /// </summary>
        [Serializable]
        internal sealed class BindNavigationAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchRowViewModel Row;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal BindNavigationAsync(Vallavan.Prism.ViewModel.SymbolSearchRowViewModel row, FSharpAsync<Unit> computation)
            {
                this.Row = row;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                var arg00_ = computation;
                Vallavan.Prism.ViewModel.SymbolSearchRowViewModel arg10_ = Row;
                AsyncReturn arg10_1 = AsyncPrimitives.Bind<Unit, Unit>(ctxt, arg00_, new SelectPageContinuation(arg10_));
                return arg10_1;
            }
        }
        /// <summary>
        /// Builds the navigation to the row's hit path and wraps it in BindNavigationAsync, so the
        /// page switch comes after it.
        /// </summary>
        [Serializable]
        internal sealed class NavigateToHitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchRowViewModel Row;
            [DebuggerNonUserCode]
            internal NavigateToHitAsync(Vallavan.Prism.ViewModel.SymbolSearchRowViewModel row)
            {
                this.Row = row;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The hit's path decides where to navigate; the second argument is passed as null.
                FSharpAsync<Unit> arg00_ = Row.workspace.NavigateToPathAsync(Row.hit.Path, null);
                Vallavan.Prism.ViewModel.SymbolSearchRowViewModel arg10_ = Row;
                FSharpAsync<Unit> arg10_1 = AsyncPrimitives.MakeAsync<Unit>(new BindNavigationAsync(arg10_, arg00_));
                return arg10_1;
            }
        }
        /// <summary>
        /// Entry point of the row's open action. The object argument is ignored, and Delay
        /// postpones building the navigation until the returned async is started, so creating it
        /// does nothing by itself.
        /// </summary>
        [Serializable]
        internal sealed class DelayedNavigation : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchRowViewModel Row;
            [DebuggerNonUserCode]
            internal DelayedNavigation(Vallavan.Prism.ViewModel.SymbolSearchRowViewModel row)
            {
                this.Row = row;
            }
            public override FSharpAsync<Unit> Invoke(object _arg1)
            {
                Vallavan.Prism.ViewModel.SymbolSearchRowViewModel arg10_ = Row;
                FSharpAsync<Unit> arg10_1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigateToHitAsync(arg10_));
                return arg10_1;
            }
        }
        /// <summary>
        /// Attaches a handler to the debouncer's onFire event, whose payload is a
        /// CancellationTokenSource. SearchDebouncerRemoveHandler performs the matching removal.
        /// </summary>
        [Serializable]
        internal sealed class SearchDebouncerAddHandler : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.SearchDebouncer eventTarget;
            [DebuggerNonUserCode]
            internal SearchDebouncerAddHandler(Vallavan.Prism.ViewModel.SearchDebouncer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate)
            {
                ((IDelegateEvent<FSharpHandler<CancellationTokenSource>>)eventTarget.onFire.Publish).AddHandler(eventDelegate);
                // Returns null because the F# unit value is represented as null.
                return null;
            }
        }
        /// <summary>
        /// Detaches a handler from the debouncer's onFire event. Delegate removal takes effect only
        /// when the same delegate that was added is passed.
        /// </summary>
        [Serializable]
        internal sealed class SearchDebouncerRemoveHandler : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Vallavan.Prism.ViewModel.SearchDebouncer eventTarget;
            [DebuggerNonUserCode]
            internal SearchDebouncerRemoveHandler(Vallavan.Prism.ViewModel.SearchDebouncer eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate)
            {
                ((IDelegateEvent<FSharpHandler<CancellationTokenSource>>)eventTarget.onFire.Publish).RemoveHandler(eventDelegate);
                return null;
            }
        }
        /// <summary>
        /// Holds a curried callback that takes a sender and then a token source, and exposes it
        /// with the two-argument signature an FSharpHandler delegate needs.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CancellationCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback;
            public CancellationCallbackInvoker(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, CancellationTokenSource delegateArg1)
            {
                // InvokeFast applies both arguments in one call when the callback supports that,
                // instead of building the intermediate function.
                FSharpFunc<object, CancellationTokenSource>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Turns a curried callback into an FSharpHandler delegate for the debouncer event. The
        /// factory holds no state, so the single Instance can be shared.
        /// </summary>
        [Serializable]
        internal sealed class CancellationHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>>, FSharpHandler<CancellationTokenSource>>
        {
            [DebuggerNonUserCode]
            internal CancellationHandlerFactory()
            {
            }
            public override FSharpHandler<CancellationTokenSource> Invoke(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback)
            {
                return new FSharpHandler<CancellationTokenSource>(new CancellationCallbackInvoker(callback).Invoke);
            }
            internal static readonly CancellationHandlerFactory Instance = new CancellationHandlerFactory();
        }
        [Serializable]
        internal sealed class RunSearchHandler : FSharpFunc<CancellationTokenSource, Unit>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchViewModel @this;
            public override Unit Invoke(CancellationTokenSource cts)
            {
                @this.RunSearch(cts);
                return null;
            }
        }
        /// <summary>
        /// Subscribes a handler to the filter view model's PropertyChanged event through its
        /// ObservableObject base.
        /// </summary>
        [Serializable]
        internal sealed class FilterPropertyChangedAdd : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Vallavan.Prism.Mvvm.ViewModels.Search.SymbolSearchFilterViewModel eventTarget;
            [DebuggerNonUserCode]
            internal FilterPropertyChangedAdd(Vallavan.Prism.Mvvm.ViewModels.Search.SymbolSearchFilterViewModel eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                ((ObservableObject)eventTarget).PropertyChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Unsubscribes a handler from the filter view model's PropertyChanged event. The same
        /// delegate instance that was added must be passed.
        /// </summary>
        [Serializable]
        internal sealed class FilterPropertyChangedRemove : FSharpFunc<PropertyChangedEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Vallavan.Prism.Mvvm.ViewModels.Search.SymbolSearchFilterViewModel eventTarget;
            [DebuggerNonUserCode]
            internal FilterPropertyChangedRemove(Vallavan.Prism.Mvvm.ViewModels.Search.SymbolSearchFilterViewModel eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                ((ObservableObject)eventTarget).PropertyChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same role as CancellationCallbackInvoker for PropertyChanged events: adapts a curried
        /// (sender, args) callback to the PropertyChangedEventHandler shape.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PropertyChangedInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;
            public PropertyChangedInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object delegateArg0, PropertyChangedEventArgs delegateArg1)
            {
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// Produces PropertyChangedEventHandler delegates from curried callbacks. It holds no
        /// state, hence the shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class PropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
        {
            [DebuggerNonUserCode]
            internal PropertyChangedHandlerFactory()
            {
            }
            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
            {
                return new PropertyChangedEventHandler(new PropertyChangedInvoker(callback).Invoke);
            }
            internal static readonly PropertyChangedHandlerFactory Instance = new PropertyChangedHandlerFactory();
        }
        /// <summary>
        /// Reacts to filter property changes. GroupBy only regroups the current results through
        /// applyGrouping with the new value and does not search again. The listed search inputs
        /// restart the debounce. Any other property, including a null name, is ignored.
        /// </summary>
        [Serializable]
        internal sealed class SearchPropertyChangedHandler : FSharpFunc<PropertyChangedEventArgs, Unit>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchViewModel @this;
            public override Unit Invoke(PropertyChangedEventArgs e)
            {
                var arg00_ = e.PropertyName;
                // string.Equals here is ordinal and case-sensitive, so property names must match
                // exactly.
                if (!string.Equals(arg00_, "GroupBy"))
                {
                    if (string.Equals(arg00_, "SearchExpression")
                        || string.Equals(arg00_, "Namespace")
                        || string.Equals(arg00_, "IncludeExtensions")
                        || string.Equals(arg00_, "IncludeWorkspace")
                        || string.Equals(arg00_, "IncludePackageModule")
                        || string.Equals(arg00_, "IncludePackageCacheModule")
                        || string.Equals(arg00_, "KindsChipLabel")
                        || string.Equals(arg00_, "ModulesChipLabel"))
                    {
                        BeginSearchDebounce(@this, null);
                    }
                    return null;
                }
                else
                {
                    @this.applyGrouping(@this.filter.GroupBy);
                    return null;
                }
            }
        }
        /// <summary>
        /// Tests one (lower, upper) pair with inclusive bounds, where a missing bound leaves that
        /// side open. With id 50010: (Some 50000, Some 50099) matches, (Some 50011, None) fails on
        /// the lower bound, and (None, Some 50010) matches because the upper bound is inclusive.
        /// </summary>
        [Serializable]
        internal sealed class ObjectIdRangeMatcher : FSharpFunc<Tuple<FSharpOption<int>, FSharpOption<int>>, bool>
        {
            /// <summary>
            /// Object id that every range is tested against.
            /// </summary>
            public int id;
            [DebuggerNonUserCode]
            internal ObjectIdRangeMatcher(int id)
            {
                this.id = id;
            }
            public override bool Invoke(Tuple<FSharpOption<int>, FSharpOption<int>> tupledArg)
            {
                FSharpOption<int> matchValue;
                FSharpOption<int> matchValue0;
                matchValue = tupledArg.Item1;
                matchValue0 = tupledArg.Item2;
                // With no lower bound, control falls through to the upper-bound check.
                if (matchValue == null)
                {
                }
                else
                {
                    if (matchValue.Value > id)
                    {
                        return false;
                    }
                    else
                    {
                    }
                }
                if (matchValue0 == null)
                {
                    return true;
                }
                else
                {
                    return id <= matchValue0.Value;
                }
            }
        }
        /// <summary>
        /// Combined filter over object symbols, evaluated in the order origin, module id,
        /// namespace, id ranges. An object passes only if all four checks accept it. The &amp;&amp;
        /// operator stops at the first rejection, so later lookups such as the id lookup are
        /// skipped for symbols already rejected.
        /// </summary>
        [Serializable]
        internal sealed class SymbolFilterPredicate : FSharpFunc<int, bool>
        {
            public FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> objectIdRanges;
            public FSharpOption<FSharpSet<ModuleSource>> acceptedOrigins;
            public FSharpOption<FSharpSet<Guid>> acceptedModuleIds;
            public FSharpValueOption<FSharpResult<NamespaceName, Unit>> acceptedNamespace;
            /// <summary>
            /// Index that every check uses to look up an object's module, namespace and id.
            /// </summary>
            public WorkspaceSymbolIndex symbols;
            [DebuggerNonUserCode]
            internal SymbolFilterPredicate(FSharpList<Tuple<FSharpOption<int>, FSharpOption<int>>> objectIdRanges, FSharpOption<FSharpSet<ModuleSource>> acceptedOrigins, FSharpOption<FSharpSet<Guid>> acceptedModuleIds, FSharpValueOption<FSharpResult<NamespaceName, Unit>> acceptedNamespace, WorkspaceSymbolIndex symbols)
            {
                this.objectIdRanges = objectIdRanges;
                this.acceptedOrigins = acceptedOrigins;
                this.acceptedModuleIds = acceptedModuleIds;
                this.acceptedNamespace = acceptedNamespace;
                this.symbols = symbols;
            }
            public override bool Invoke(int objectSymbol)
            {
                if (IsAcceptedOrigin(acceptedOrigins, symbols, objectSymbol, null) && IsAcceptedModuleId(acceptedModuleIds, symbols, objectSymbol, null) && IsAcceptedNamespace(acceptedNamespace, symbols, objectSymbol, null))
                {
                    return IsInObjectIdRanges(objectIdRanges, symbols, objectSymbol, null);
                }
                else
                {
                    return false;
                }
            }
        }
        [Serializable]
        internal sealed class SearchInvoker : FSharpFunc<object, Unit>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchViewModel @this;
            public override Unit Invoke(object _arg4)
            {
                @this.Search();
                return null;
            }
        }
        /// <summary>
        /// Predicate that ignores its argument and always returns true; the single Instance is
        /// shared.
        /// </summary>
        [Serializable]
        internal sealed class AlwaysTruePredicate : FSharpFunc<object, bool>
        {
            [DebuggerNonUserCode]
            internal AlwaysTruePredicate()
            {
            }
            public override bool Invoke(object _arg3)
            {
                return true;
            }
            internal static readonly AlwaysTruePredicate Instance = new AlwaysTruePredicate();
        }
        /// <summary>
        /// True while the view model's results collection holds at least one row. The argument is
        /// ignored, so the answer depends only on the results at the moment of the call.
        /// </summary>
        [Serializable]
        internal sealed class HasResultsPredicate<T> : FSharpFunc<T, bool>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchViewModel ViewModel;
            [DebuggerNonUserCode]
            internal HasResultsPredicate(Vallavan.Prism.ViewModel.SymbolSearchViewModel viewModel)
            {
                this.ViewModel = viewModel;
            }
            public override bool Invoke(T _arg2)
            {
                return !(((System.Collections.ObjectModel.Collection<Vallavan.Prism.ViewModel.SymbolSearchRowViewModel>)ViewModel.results).Count == 0);
            }
        }
        /// <summary>
        /// Same forwarding as StringFuncWrapper, paired with StringFuncCurryB.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapperB : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal StringFuncWrapperB(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Same adapter as StringFuncCurryOuter, except that its second stage is
        /// StringFuncWrapperB.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurryB : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;
            [DebuggerNonUserCode]
            internal StringFuncCurryB(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> arg00_;
                arg00_ = Outer.Invoke(arg10);
                return new StringFuncWrapperB(arg00_);
            }
        }
        /// <summary>
        /// Same forwarding as StringFuncWrapper, paired with StringFuncCurryC.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncWrapperC : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Inner;
            [DebuggerNonUserCode]
            internal StringFuncWrapperC(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }
            public override string Invoke(string arg20)
            {
                return Inner.Invoke(arg20);
            }
        }
        /// <summary>
        /// Same adapter as StringFuncCurryOuter, except that its second stage is
        /// StringFuncWrapperC.
        /// </summary>
        [Serializable]
        internal sealed class StringFuncCurryC : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Outer;
            [DebuggerNonUserCode]
            internal StringFuncCurryC(FSharpFunc<string, FSharpFunc<string, string>> outer)
            {
                this.Outer = outer;
            }
            public override FSharpFunc<string, string> Invoke(string arg10)
            {
                FSharpFunc<string, string> arg00_;
                arg00_ = Outer.Invoke(arg10);
                return new StringFuncWrapperC(arg00_);
            }
        }
        /// <summary>
        /// Function object holding the view model that was passed to CreateSearchTrigger.
        /// </summary>
        [Serializable]
        internal sealed class SearchTriggerFunc<T> : FSharpFunc<T, Unit>
        {
            public Vallavan.Prism.ViewModel.SymbolSearchViewModel ViewModel;
            [DebuggerNonUserCode]
            internal SearchTriggerFunc(Vallavan.Prism.ViewModel.SymbolSearchViewModel viewModel)
            {
                this.ViewModel = viewModel;
            }
        }
    }

}
