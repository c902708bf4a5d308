/*
 * Holds the function objects behind the navigator's history lookups and its asynchronous
 * navigation steps, each keeping the navigator and call arguments it needs in public fields. Four
 * are predicates over history items: link equivalence under the workspace symbols, a matching
 * context-free object symbol, and two identical id comparisons. Navigating to a link records the
 * optional source, then the possibly rewritten target, in history, awaits the workspace navigation
 * to the recorded link, and finally raises reset and property-change notifications. Going to the
 * current item navigates to its link in the current view and then updates the recent entry for it,
 * and reloading runs that path with only the reload policy changed. The remaining small types
 * chain these steps with AsyncPrimitives.Bind and complete with unit.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace Vallavan.Prism;

internal static partial class NavigatorClosures
{
    /// <summary>
    /// Predicate that keeps the navigator itself rather than its symbols, so the workspace symbol
    /// table is read each time Invoke runs, not when the object is created.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class IsEquivalentHistoryItem
    {
        public Vallavan.Prism.Navigator navigator;

        public Mvvm.ViewModels.History.HistoryItem newHistoryItem;

        public IsEquivalentHistoryItem(
Vallavan.Prism.Navigator navigator,
Mvvm.ViewModels.History.HistoryItem newHistoryItem)
        {
            this.navigator = navigator;
            this.newHistoryItem = newHistoryItem;
        }

        /// <summary>
        /// True when the candidate's link is equivalent to the new item's link as decided by
        /// Link.IsEquivalentTo with the workspace symbols, not by reference or by history id.
        /// </summary>
        internal bool Invoke(Mvvm.ViewModels.History.HistoryItem _arg1) => _arg1.Link.IsEquivalentTo(newHistoryItem.Link, navigator.workspace.Symbols);
    }

    [Serializable]
    internal sealed class HasObjectSymbol : FSharpFunc<Mvvm.ViewModels.History.HistoryItem, bool>
    {
        public Vallavan.Prism.Navigator navigator;

        public int symbol;

        [DebuggerNonUserCode]
        internal HasObjectSymbol(
Vallavan.Prism.Navigator navigator,
int symbol)
        {
            this.navigator = navigator;
            this.symbol = symbol;
        }

        public override bool Invoke(Mvvm.ViewModels.History.HistoryItem item)
        {
            // Items whose link yields no context-free object symbol never match, whatever the
            // captured symbol is.
            FSharpValueOption<int> a = item.Link.TryContextFreeObjectSymbol(navigator.workspace.Symbols);
            // Tag 1 is the ValueSome case; ValueNone falls through to false.
            if (a.Tag == 1)
            {
                if (this.symbol == a.Item)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Compares ids with F# generic equality, which goes through the HistoryId's own equality
    /// rather than reference identity.
    /// </summary>
    [Serializable]
    internal sealed class MatchesHistoryId : FSharpFunc<Mvvm.ViewModels.History.HistoryItem, bool>
    {
        public Mvvm.ViewModels.History.HistoryId id;

        [DebuggerNonUserCode]
        internal MatchesHistoryId(Mvvm.ViewModels.History.HistoryId id)
        {
            this.id = id;
        }

        public override bool Invoke(Mvvm.ViewModels.History.HistoryItem x) => GenericEqualityIntrinsic(x.Id, id);
    }

    [Serializable]
    internal sealed partial class NavigateToLink : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public Vallavan.Prism.LinkNavigationOptions options;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            Vallavan.Prism.INavigator self = (Vallavan.Prism.INavigator)@this;
            FSharpAsync<Unit> computation;
            if (options.Source != null)
            {
                // When the options carry the link navigated from, it is added before the delayed step runs,
                // so the history holds that place ahead of the link added afterwards. The
                // returned link is discarded.
                _ = self.AddHistoryItem(options.Source.Value);
                computation = DefaultAsyncBuilder.Zero();
            }
            else
            {
                computation = DefaultAsyncBuilder.Zero();
            }
            // Delay defers AddHistoryAndNavigate until the returned async is run and the first
            // step has finished, so the target is added to history after any source entry.
            FSharpAsync<Unit> computation2 = DefaultAsyncBuilder.Delay(new AddHistoryAndNavigate(@this, options, self));
            FSharpFunc<Unit, FSharpAsync<Unit>> part = new ReturnComputation(computation2);
            // Binds the empty first step to the delayed second one; the whole operation completes
            // only when the navigation and notifications inside it complete.
            return AsyncPrimitives.MakeAsync(new BindComputation(computation, part));
        }
    }

    [Serializable]
    internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal ReturnComputation(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        /// <summary>
        /// Ignores its unit argument and hands back the same captured computation each time,
        /// letting a ready-made async serve as a bind continuation.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar0) => computation2;
    }

    [Serializable]
    internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        /// <summary>
        /// Runs computation1 in the caller's activation context and, once it succeeds, continues
        /// with part2.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation1, part2);
    }

    [Serializable]
    internal sealed partial class AddHistoryAndNavigate : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public Vallavan.Prism.LinkNavigationOptions options;

        public Vallavan.Prism.INavigator self;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            Vallavan.Prism.INavigator navigator = self;
            Semantics.Link link;
            // Only external reference links are rewritten, and only when the options ask to show
            // in the base object; every other target is recorded unchanged.
            if (options.Target is Semantics.Link.ExternalReferenceLink external && options.IsShowInBaseObject)
            {
                Vallavan.Semantics.LinkInfo info = external.Item;
                // Copies each field of the LinkInfo except the value between View and ShownIn,
                // which is set to true.
                link = Semantics.Link.NewExternalReferenceLink(new Vallavan.Semantics.LinkInfo(info.Object, info.Local, info.Resolution, info.View, true, info.ShownIn, info.LineNo, info.IsSkipped, info.Source));
            }
            else
            {
                link = options.Target;
            }
            // The link returned by AddHistoryItem, not the one built above, is the one handed to
            // the workspace.
            Semantics.Link link2 = navigator.AddHistoryItem(link);
            // Source is null in these options, so this navigation carries no origin of its own;
            // the behavior options are passed through as given.
            FSharpAsync<Unit> computation = @this.workspace.NavigateToLinkAsync(new Vallavan.Prism.LinkNavigationOptions(link2, null, options.Behavior));
            // History notifications are raised only after the workspace navigation completes; if
            // that navigation fails, Bind never reaches them.
            return AsyncPrimitives.MakeAsync(new BindNavigateThenNotify(@this, computation));
        }
    }

    [Serializable]
    internal sealed partial class NotifyHistoryChanged : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public override FSharpAsync<Unit> Invoke(Unit _arg2)
        {
            // A Reset action tells bound views to reread the whole history rather than apply a
            // single item change.
            @this.collectionChanged.Trigger((object)@this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            // Adding an item can change the count, the position and each of the three Can flags,
            // so all of them are announced.
            @this.OnPropertyChanged("Count");
            @this.OnPropertyChanged("History");
            @this.OnPropertyChanged("Index");
            @this.OnPropertyChanged("CanGoBack");
            @this.OnPropertyChanged("CanGoForward");
            @this.OnPropertyChanged("CanGoCurrent");
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class BindNavigateThenNotify : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Prism.Navigator @this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, new NotifyHistoryChanged(@this));
    }

    [Serializable]
    internal sealed partial class GoToCurrent : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public Vallavan.Prism.LinkNavigationBehaviorOptions behavior;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpOption<Mvvm.ViewModels.History.HistoryItem> fSharpOption = ((Vallavan.Prism.INavigator)@this).Current;
            // A null FSharpOption is None: with no current item the result is an async that does
            // nothing.
            if (fSharpOption == null)
            {
                return DefaultAsyncBuilder.Zero();
            }
            Mvvm.ViewModels.History.HistoryItem value = fSharpOption.Value;
            // Forces the current view on the item's link, whatever view it was recorded with.
            Semantics.Link arg00 = value.Link.WithView(Vallavan.Semantics.LinkView.Current);
            // Source is null and the caller's behavior is wrapped in Some, so it is always applied
            // to this navigation.
            Vallavan.Prism.LinkNavigationOptions arg01 = new Vallavan.Prism.LinkNavigationOptions(arg00, null, FSharpOption<Vallavan.Prism.LinkNavigationBehaviorOptions>.Some(behavior));
            FSharpAsync<Unit> computation = @this.workspace.NavigateToLinkAsync(arg01);
            // UpdateRecent receives the item captured before navigation, even if Current changes
            // while the navigation is under way.
            return AsyncPrimitives.MakeAsync(new BindNavigateThenUpdateRecent(@this, value, computation));
        }
    }

    [Serializable]
    internal sealed partial class UpdateRecentItem : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public Mvvm.ViewModels.History.HistoryItem current;

        public override FSharpAsync<Unit> Invoke(Unit _arg3)
        {
            // Runs only after the navigation to the current item has succeeded.
            @this.UpdateRecent(current);
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class BindNavigateThenUpdateRecent : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Prism.Navigator @this;

        public Mvvm.ViewModels.History.HistoryItem current;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, new UpdateRecentItem(@this, current));
    }

    [Serializable]
    internal sealed partial class ReloadCurrent : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Prism.Navigator @this;

        public Vallavan.Prism.ReloadPolicy policy;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            Vallavan.Prism.LinkNavigationBehaviorOptions arg00;
            Vallavan.Prism.LinkNavigationBehaviorOptions _ = Vallavan.Prism.LinkNavigationBehaviorOptions.Default;
            // Only the reload policy differs from the defaults; the base object override, the object
            // page, the index focus and the error policy stay at their default values.
            arg00 = new Vallavan.Prism.LinkNavigationBehaviorOptions(_.ShowInBaseObject, policy, _.EnsureObjectPageShown, _.FocusInObjectIndex, _.ErrorPolicy);
            FSharpAsync<Unit> computation = ((Vallavan.Prism.INavigator)@this).GoToCurrentAsync(arg00);
            // Wraps the GoToCurrent computation so the reload completes with unit once that
            // navigation has finished.
            return AsyncPrimitives.MakeAsync(new BindThenReturnUnit(computation));
        }
    }

    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal ReturnUnit()
        {
        }

        /// <summary>
        /// Completes the activation at once; null is how unit is represented at runtime.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        /// <summary>
        /// Holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly ReturnUnit Instance = new();
    }

    [Serializable]
    internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ReturnUnitAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg4) => AsyncPrimitives.MakeAsync(ReturnUnit.Instance);

        internal static readonly ReturnUnitAsync Instance = new();
    }

    [Serializable]
    internal sealed class BindThenReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindThenReturnUnit(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        /// <summary>
        /// Runs the captured computation and, when it succeeds, continues with the shared step that
        /// just returns unit.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, ReturnUnitAsync.Instance);
    }

    /// <summary>
    /// Same test as MatchesHistoryId: true when the item's id equals the captured id under F#
    /// generic equality.
    /// </summary>
    [Serializable]
    internal sealed class SameHistoryId : FSharpFunc<Mvvm.ViewModels.History.HistoryItem, bool>
    {
        public Mvvm.ViewModels.History.HistoryId id;

        [DebuggerNonUserCode]
        internal SameHistoryId(Mvvm.ViewModels.History.HistoryId id)
        {
            this.id = id;
        }

        public override bool Invoke(Mvvm.ViewModels.History.HistoryItem x) => GenericEqualityIntrinsic(x.Id, id);
    }
}
