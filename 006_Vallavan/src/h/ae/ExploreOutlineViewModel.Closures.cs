/*
 * Function objects that link the explore outline view model and its filter view model to
 * filtering, events, search scheduling and node counting. The filter functions read or change
 * OutlineFilterViewModel state. Kinds are tracked as a hidden set and access levels as a shown
 * set. A filter change records telemetry and then schedules the search debouncer. Most event
 * wiring comes in sets of four: a To…Handler wraps a curried callback in a delegate, an
 * Invoke…Callback hands it sender and arguments, and paired Add/Remove types attach and detach
 * that delegate on one fixed target. Node counting walks the outline tree and writes its totals
 * into two reference cells that the caller owns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System.Runtime.CompilerServices;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Al.Outline;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;
using FeatureTelemetry = Vallavan.Services.FeatureTelemetry;

namespace h.ae {
  internal static partial class Container {
      internal sealed partial class PresetMatchesOption : FSharpFunc<Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>>, bool> {
        /// <summary>
        /// A preset matches when the tuple's first string equals this.value.Value, using C#'s
        /// ordinal, case-sensitive string equality. The result depends on no other tuple item.
        /// </summary>
        public override bool Invoke(Tuple<string, string, FSharpSet<OutlineFilterType>, FSharpSet<ProcedureAccess>> tupledArg) {
          string s = tupledArg.Item1, b = tupledArg.Item2;
          FSharpSet<OutlineFilterType> excluded = tupledArg.Item3;
          FSharpSet<ProcedureAccess> excludedProcs = tupledArg.Item4;
          return s == this.value.Value;
        }
      }

      internal sealed partial class OutlineFilterShowOnlyItem : FSharpFunc<OutlineFilterItemViewModel, Unit> {
        /// <summary>
        /// Filter view model whose state and ShowOnly are used. It must be set before Invoke, or
        /// the first member access throws NullReferenceException.
        /// </summary>
        public OutlineFilterViewModel @this;

        /// <summary>
        /// Narrows the filter to the single kind named by the clicked item and keeps the current
        /// shown access levels; items whose key is not an OutlineFilterType do nothing.
        /// </summary>
        public override Unit Invoke(OutlineFilterItemViewModel item) {
          object key = item.Key;
          // The as-cast needs OutlineFilterType to be a reference type. Any other key, including
          // null, gives null, and the call returns without touching the filter.
          OutlineFilterType o = key as OutlineFilterType;
          if (o != null) {
            OutlineFilterType value = o;
            @this.ShowOnly(SetModule.Singleton(value), @this.state.Access);
            return null;
          }
          else
            return null;
        }
      }

      internal sealed partial class OutlineFilterReset : FSharpFunc<object, Unit> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// The argument is ignored, so any value, including null, resets the filter.
        /// </summary>
        public override Unit Invoke(object _arg93) {
          @this.Reset();
          return null;
        }
      }

      internal sealed partial class OutlineFilterScopeLabel : FSharpFunc<OutlineFilterType, string> {
        [DebuggerNonUserCode]
        internal OutlineFilterScopeLabel() {
        }

        /// <summary>
        /// Lower-cases with the invariant culture, so the label does not change with the current UI
        /// culture; a scope label of "ABC" yields "abc".
        /// </summary>
        public override string Invoke(OutlineFilterType filterType) {
          return OutlineFilterTypes.infoOf(filterType).scopeLabel.ToLowerInvariant();
        }
        /// <summary>
        /// One shared instance is enough because the function captures no state.
        /// </summary>
        internal static readonly OutlineFilterScopeLabel Instance = new OutlineFilterScopeLabel();
      }

      internal sealed partial class OutlineFilterIsTypeShown : FSharpFunc<OutlineFilterType, bool> {
        public OutlineFilterViewModel @this;

        public override bool Invoke(OutlineFilterType filterType) {
          // Kinds are tracked by exclusion: a kind is shown unless it is in Hidden. An empty
          // Hidden set shows every kind. Access levels instead use an inclusion set, so an empty
          // Access set shows none.
          return !@this.state.Hidden.Contains(filterType);
        }
      }

      internal sealed partial class OutlineFilterIsAccessShown : FSharpFunc<ProcedureAccess, bool> {
        public OutlineFilterViewModel @this;

        /// <summary>
        /// An access level is shown when it is in the state's set of shown access levels.
        /// </summary>
        public override bool Invoke(ProcedureAccess access) {
          return @this.state.Access.Contains(access);
        }
      }

      internal sealed partial class OutlineFilterAccessName : FSharpFunc<ProcedureAccess, string> {
        [DebuggerNonUserCode]
        internal OutlineFilterAccessName() {
        }

        public override string Invoke(ProcedureAccess access) {
          return OutlineFilterTypes.accessName(access);
        }
        /// <summary>
        /// Shared single instance; like the scope label, this function captures nothing.
        /// </summary>
        internal static readonly OutlineFilterAccessName Instance = new OutlineFilterAccessName();
      }

      internal sealed partial class ExploreOutlineFilterChanged : FSharpFunc<Unit, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ExploreOutlineViewModel @this;

        public override Unit Invoke(Unit unitVar0) {
          // Every filter change records a telemetry event tagged with the current workspace id
          // before the search is rescheduled. The last two arguments are passed as null.
          FeatureTelemetry.FeatureTelemetry.Trigger(
            FeatureTelemetry.TelemetryEventKind.OutlineFilterChange,
            FSharpOption<WorkspaceId>.Some(@this.workspaceService.Id),
            null,
            null);

          // No search runs here; the work is left to the debouncer. Its OnFire event carries a
          // CancellationTokenSource, the type that ExploreOutlineRunSearch accepts.
          SearchDebouncer sd = @this.searchDebouncer;
          {
            sd.Schedule();
          }

          return null;
        }
      }

      internal sealed partial class ExploreOutlineAddSettingsChangedHandler : FSharpFunc<FSharpHandler<ObjectViewSettingsChangedEvent>, Unit> {
        /// <summary>
        /// Settings view model whose settingsChanged event is targeted. It is fixed at
        /// construction, so one object serves one source only.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectViewSettingsViewModel eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineAddSettingsChangedHandler(ObjectViewSettingsViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes a handler to the settings-changed event; ExploreOutlineRemoveSettingsChangedHandler removes the same delegate, so
        /// pass the identical instance to unsubscribe.
        /// </summary>
        public override Unit Invoke(FSharpHandler<ObjectViewSettingsChangedEvent> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<ObjectViewSettingsChangedEvent>>)eventTarget.settingsChanged.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class ExploreOutlineRemoveSettingsChangedHandler : FSharpFunc<FSharpHandler<ObjectViewSettingsChangedEvent>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectViewSettingsViewModel eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineRemoveSettingsChangedHandler(ObjectViewSettingsViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Removal detaches only a delegate equal to one added earlier. Each
        /// ExploreOutlineToSettingsChangedHandler call wraps the callback in a new object, so the
        /// delegate returned by that call must be kept and passed here, not rebuilt.
        /// </summary>
        public override Unit Invoke(FSharpHandler<ObjectViewSettingsChangedEvent> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<ObjectViewSettingsChangedEvent>>)eventTarget.settingsChanged.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class ExploreOutlineInvokeSettingsChangedCallback {
        /// <summary>
        /// Curried callback that takes the sender first and the event args second.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback;

        public ExploreOutlineInvokeSettingsChangedCallback(FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, ObjectViewSettingsChangedEvent args) {
          // InvokeFast applies both curried arguments in one call, in sender-then-args order. The
          // Unit result is dropped to fit the void delegate shape that FSharpHandler expects.
          FSharpFunc<object, ObjectViewSettingsChangedEvent>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class ExploreOutlineToSettingsChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>>, FSharpHandler<ObjectViewSettingsChangedEvent>> {
        [DebuggerNonUserCode]
        internal ExploreOutlineToSettingsChangedHandler() {
        }
        
        public override FSharpHandler<ObjectViewSettingsChangedEvent> Invoke(FSharpFunc<object, FSharpFunc<ObjectViewSettingsChangedEvent, Unit>> callback) {
          // Each call builds a fresh wrapper. Two calls with the same callback therefore give
          // delegates with different targets, and those delegates do not compare equal.
          return new FSharpHandler<ObjectViewSettingsChangedEvent>(new ExploreOutlineInvokeSettingsChangedCallback(callback).Invoke);
        }
        /// <summary>
        /// Shared instance; the converter captures nothing.
        /// </summary>
        internal static readonly ExploreOutlineToSettingsChangedHandler Instance = new ExploreOutlineToSettingsChangedHandler();
      }

      internal sealed partial class ExploreOutlineAddFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit> {
        /// <summary>
        /// Filter view model whose changed event is targeted; fixed at construction.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineAddFilterChangedHandler(OutlineFilterViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes to the filter's changed event; ExploreOutlineRemoveFilterChangedHandler removes the handler again.
        /// </summary>
        public override Unit Invoke(FSharpHandler<Unit> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<Unit>>)eventTarget.changed.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class ExploreOutlineRemoveFilterChangedHandler : FSharpFunc<FSharpHandler<Unit>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public OutlineFilterViewModel eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineRemoveFilterChangedHandler(OutlineFilterViewModel eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Needs the exact delegate that was added; a delegate rebuilt from the same callback will
        /// not match.
        /// </summary>
        public override Unit Invoke(FSharpHandler<Unit> eventDelegate) {
          ((IDelegateEvent<FSharpHandler<Unit>>)eventTarget.changed.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class ExploreOutlineInvokeFilterChangedCallback {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<Unit, Unit>> callback;

        public ExploreOutlineInvokeFilterChangedCallback(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, Unit args) {
          // The args value is Unit for this event. It is forwarded only to satisfy the callback's
          // curried shape of sender, then Unit.
          FSharpFunc<object, Unit>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class ExploreOutlineToFilterChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Unit, Unit>>, FSharpHandler<Unit>> {
        [DebuggerNonUserCode]
        internal ExploreOutlineToFilterChangedHandler() {
        }
        
        public override FSharpHandler<Unit> Invoke(FSharpFunc<object, FSharpFunc<Unit, Unit>> callback) {
          // A new wrapper is made per call, so keep the returned delegate if it must be removed
          // later.
          return new FSharpHandler<Unit>(new ExploreOutlineInvokeFilterChangedCallback(callback).Invoke);
        }
        internal static readonly ExploreOutlineToFilterChangedHandler Instance = new ExploreOutlineToFilterChangedHandler();
      }

      internal sealed partial class ExploreOutlineAddSearchDebouncerFireHandler : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public SearchDebouncer eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineAddSearchDebouncerFireHandler(SearchDebouncer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate) {
          // Unlike the other Add types, this one attaches through the debouncer's own OnFire event
          // accessor rather than through a published IDelegateEvent.
          eventTarget.OnFire += eventDelegate;
          return null;
        }
      }

      internal sealed partial class ExploreOutlineRemoveSearchDebouncerFireHandler : FSharpFunc<FSharpHandler<CancellationTokenSource>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public SearchDebouncer eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineRemoveSearchDebouncerFireHandler(SearchDebouncer eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        public override Unit Invoke(FSharpHandler<CancellationTokenSource> eventDelegate) {
          // Detaches through the same OnFire accessor; pass the delegate that the Add type
          // attached.
          eventTarget.OnFire -= eventDelegate;
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class ExploreOutlineInvokeSearchDebouncerFireCallback {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback;

        public ExploreOutlineInvokeSearchDebouncerFireCallback(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, CancellationTokenSource args) {
          // Forwards sender and token source to the curried callback in one InvokeFast call.
          FSharpFunc<object, CancellationTokenSource>.InvokeFast<Unit>(this.callback, sender, args);
        }
      }

      internal sealed partial class ExploreOutlineToSearchDebouncerFireHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>>, FSharpHandler<CancellationTokenSource>> {
        [DebuggerNonUserCode]
        internal ExploreOutlineToSearchDebouncerFireHandler() {
        }
        
        public override FSharpHandler<CancellationTokenSource> Invoke(FSharpFunc<object, FSharpFunc<CancellationTokenSource, Unit>> callback) {
          // Fresh wrapper per call, as with the other To…Handler converters.
          return new FSharpHandler<CancellationTokenSource>(new ExploreOutlineInvokeSearchDebouncerFireCallback(callback).Invoke);
        }
        internal static readonly ExploreOutlineToSearchDebouncerFireHandler Instance = new ExploreOutlineToSearchDebouncerFireHandler();
      }

      internal sealed partial class ExploreOutlineRunSearch : FSharpFunc<CancellationTokenSource, Unit> {
        public ExploreOutlineViewModel @this;

        public override Unit Invoke(CancellationTokenSource cts) {
          // Passes the token source straight to RunSearch without checking it first. Any
          // cancellation check is left to RunSearch and whatever it calls.
          @this.RunSearch(cts);
          return null;
        }
      }

      internal sealed partial class ExploreOutlineAddSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Prism.ViewModel.ObservableForest eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineAddSelectedNodeChangedHandler(Vallavan.Prism.ViewModel.ObservableForest eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Subscribes to the forest's selected-node event; ExploreOutlineRemoveSelectedNodeChangedHandler removes the same delegate.
        /// </summary>
        public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
          ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)eventTarget.selectedNodeChanged.Publish).AddHandler(eventDelegate);
          return null;
        }
      }

      internal sealed partial class ExploreOutlineRemoveSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Prism.ViewModel.ObservableForest eventTarget;

        [DebuggerNonUserCode]
        internal ExploreOutlineRemoveSelectedNodeChangedHandler(Vallavan.Prism.ViewModel.ObservableForest eventTarget) {
          this.eventTarget = eventTarget;
        }
        
        /// <summary>
        /// Unsubscribes only the delegate instance that ExploreOutlineAddSelectedNodeChangedHandler
        /// received.
        /// </summary>
        public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
          ((IDelegateEvent<EventHandler<SelectedNodeChangedEventArgs>>)eventTarget.selectedNodeChanged.Publish).RemoveHandler(eventDelegate);
          return null;
        }
      }

      [Serializable]
      [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
      [CompilationMapping(SourceConstructFlags.Closure)]
      internal sealed partial class ExploreOutlineInvokeSelectedNodeChangedCallback {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback;

        public ExploreOutlineInvokeSelectedNodeChangedCallback(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback) {
          this.callback = callback;
        }
        
        internal void Invoke(object sender, SelectedNodeChangedEventArgs e) {
          // Uses the standard EventHandler shape, so sender and e arrive in the usual .NET order
          // and are forwarded in that order.
          FSharpFunc<object, SelectedNodeChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
        }
      }

      internal sealed partial class ExploreOutlineToSelectedNodeChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>>, EventHandler<SelectedNodeChangedEventArgs>> {
        [DebuggerNonUserCode]
        internal ExploreOutlineToSelectedNodeChangedHandler() {
        }
        
        public override EventHandler<SelectedNodeChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback) {
          return new EventHandler<SelectedNodeChangedEventArgs>(new ExploreOutlineInvokeSelectedNodeChangedCallback(callback).Invoke);
        }
        internal static readonly ExploreOutlineToSelectedNodeChangedHandler Instance = new ExploreOutlineToSelectedNodeChangedHandler();
      }

      internal sealed partial class ExploreOutlineSelectedNodeChanged : FSharpFunc<SelectedNodeChangedEventArgs, Unit> {
        /// <summary>
        /// Owner whose revealedNode field is read and cleared.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ExploreOutlineViewModel @this;
        public ExploreOutlineViewModel this0;

        public override Unit Invoke(SelectedNodeChangedEventArgs ev) {
          // Reference comparison: a selection change to exactly the node stored in revealedNode is
          // absorbed once. The field is cleared and no navigation happens, so a later change to
          // that same node does navigate. A null revealedNode matches only a null newValue.
          if (object.ReferenceEquals(ev.newValue, @this.revealedNode)) {
            @this.revealedNode = null;
            return null;
          }
          else {
            // Any other selection, including an equal but distinct node object, navigates with
            // false as the argument.
            this0.NavigateToSelectedNode(false);
            return null;
          }
        }
      }

      internal sealed partial class CountOutlineNodes : FSharpFunc<TreeNodeView<OutlineDataViewModel>, RecursionChoice> {
        
        /// <summary>
        /// Reference cells owned by the caller, which reads them after the walk, because Invoke
        /// itself returns only a recursion choice. They are only ever incremented, so start them at
        /// zero for a fresh count.
        /// </summary>
        public FSharpRef<int> shown;
        public FSharpRef<int> total;

        [DebuggerNonUserCode]
        internal CountOutlineNodes(FSharpRef<int> shown, FSharpRef<int> total) {
          this.shown = shown;
          this.total = total;
        }
        
        public override RecursionChoice Invoke(TreeNodeView<OutlineDataViewModel> view) {
          // A node whose Data is not an OutlineDataViewModel yields no value and is not counted.
          FSharpValueOption<OutlineDataViewModel> dataOption = TypeOperations.tryCastAs<OutlineDataViewModel>(view.node.Data);

          // Tag 1 is the ValueSome case of an F# value option.
          if (dataOption.Tag == 1) {
            OutlineDataViewModel data = dataOption.Item;
            // Reads the descriptor by reference instead of through a local copy.
            ref OutlineNodeDescriptor nd = ref data.descriptor;
            // Virtual nodes are left out of both counts, so shown never exceeds total. Example: A
            // (virtual, accepted), B (accepted) and C (not accepted) give total 2 and shown 1.
            if (!nd.attrs.HasFlag(OutlineNodeAttrs.Virtual)) {
              total.contents = total.contents + 1;
              if (view.node.IsAccepted) {
                shown.contents = shown.contents + 1;
              }
            }
          }
          // Recursion is always chosen, so children are still visited under skipped or virtual
          // nodes and the whole tree is counted.
          return RecursionChoice.Recurse;
        }
      }

      internal sealed partial class ExploreOutlineMatchNode : FSharpFunc<OutlineDataViewModel, NodeMatch> {
        public ExploreOutlineViewModel @this;

        public override NodeMatch Invoke(OutlineDataViewModel data) {
          // Forwards to the owner's matches, so the outcome follows the view model's current
          // matching rule at call time.
          return @this.matches(data);
        }
      }

      internal sealed partial class ExploreOutlineSearchMatch : FSharpFunc<OutlineDataViewModel, NodeMatch> {
        public ExploreOutlineViewModel @this;
      /// <summary>
      /// Same forwarding as ExploreOutlineMatchNode, but the owner is supplied through this
      /// constructor instead of a field assignment.
      /// </summary>
      internal ExploreOutlineSearchMatch(ExploreOutlineViewModel @this) { this.@this = @this; }

        public override NodeMatch Invoke(OutlineDataViewModel data) {
          return @this.matches(data);
        }
      }

      internal sealed partial class UpdateNodeCountsUnlessCancelled : FSharpFunc<Unit, FSharpAsync<Unit>> {
        public ExploreOutlineViewModel @this;
        /// <summary>
        /// Token source checked for cancellation. Because the check happens when Invoke runs, a
        /// cancel requested after that point does not stop the counts update.
        /// </summary>
        public CancellationTokenSource cts;
      internal UpdateNodeCountsUnlessCancelled(ExploreOutlineViewModel @this, CancellationTokenSource cts) { this.@this = @this; this.cts = cts; }

        public override FSharpAsync<Unit> Invoke(Unit _arg65) {
          // UpdateNodeCounts runs synchronously inside Invoke, not when the returned async runs.
          // Both branches return an empty async, so running it later does nothing further.
          if (cts.IsCancellationRequested) {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else {
            @this.UpdateNodeCounts();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
      }
    }
}
