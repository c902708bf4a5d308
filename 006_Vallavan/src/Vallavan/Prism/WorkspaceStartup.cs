/*
 * Builds the startup view model's asynchronous workflows and a module row's computed display
 * values out of small F# function objects, each doing one step and handing the next step to
 * `AsyncPrimitives.Bind`. `StartAsync` opens a trace activity, logs, and moves to the UI thread.
 * There it subscribes to discovery and new-module events, registers the agent and a periodic UI
 * refresh in the cleanup queue, and then starts the agent. `RunAsync` runs `StartAsync`, moves to
 * the thread pool and waits, inside a try-with, for the agent's completion task. On success it
 * sets the `Result` state on the UI thread and returns `Some` index; on error it records the
 * exception and continues on the UI thread. `Cancel` sets the `Cancelled` state and completes the
 * agent, while the module-row functions derive publisher text and brushes and raise property
 * notifications only for values that changed. Every traced body checks the static initialization
 * state that the static constructor publishes.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Workspace;
using IndexResult = Microsoft.FSharp.Core.FSharpOption<Vallavan.Basis.ResetRef<Vallavan.Index.Symbol.WorkspaceSymbolIndex>>;

namespace Vallavan.Prism
{
    internal static partial class WorkspaceStartup
    {
        internal static int init;

        /// <summary>
        /// Sets up the shared trace used by every traced workflow body, then publishes the
        /// initialization state those bodies check before they touch the trace.
        /// </summary>
        static WorkspaceStartup()
        {
            WorkspaceStartupViewModel.trace = new Vallavan.Basis.Trace<WorkspaceStartupViewModel>(PrismActivitySources.activitySource);
            // The volatile write comes after the trace assignment, so any thread that reads 5
            // through `Volatile.Read` also sees the assigned trace.
            Volatile.Write(ref WorkspaceStartupViewModel.initializationState, 5);
        }

        /// <summary>
        /// Maps any module row to the property name "Group" and ignores its argument; the shared
        /// `Instance` avoids allocating a new function object per use.
        /// </summary>
        internal sealed class GroupingKey : FSharpFunc<ModuleStatusViewModel, string>
        {
            internal static readonly GroupingKey Instance = new GroupingKey();

            internal GroupingKey()
            {
            }

            public override string Invoke(ModuleStatusViewModel x)
            {
                return "Group";
            }
        }

        /// <summary>
        /// Maps any module row to "Group", the same result as `GroupingKey`, and also ignores its
        /// argument.
        /// </summary>
        internal sealed class GroupKey : FSharpFunc<ModuleStatusViewModel, string>
        {
            internal static readonly GroupKey Instance = new GroupKey();

            internal GroupKey()
            {
            }

            public override string Invoke(ModuleStatusViewModel x)
            {
                return "Group";
            }
        }

        /// <summary>
        /// Maps any module row to "Sort1"; `RefreshProgress` raises change notifications for
        /// "Group", "Sort1" and "Sort2" when a row's completion flag changes.
        /// </summary>
        internal sealed class Sort1Key : FSharpFunc<ModuleStatusViewModel, string>
        {
            internal static readonly Sort1Key Instance = new Sort1Key();

            internal Sort1Key()
            {
            }

            public override string Invoke(ModuleStatusViewModel x)
            {
                return "Sort1";
            }
        }

        /// <summary>
        /// Maps any module row to "Sort2" regardless of the row passed in.
        /// </summary>
        internal sealed class Sort2Key : FSharpFunc<ModuleStatusViewModel, string>
        {
            internal static readonly Sort2Key Instance = new Sort2Key();

            internal Sort2Key()
            {
            }

            public override string Invoke(ModuleStatusViewModel x)
            {
                return "Sort2";
            }
        }

        /// <summary>
        /// Predicate that tests each value against the captured target using F# generic equality,
        /// so F# records and unions compare by content rather than by reference.
        /// </summary>
        internal sealed class EqualsTarget : FSharpFunc<object, bool>
        {
            public object target;

            internal EqualsTarget(object target)
            {
                this.target = target;
            }

            public override bool Invoke(object value)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<object>(target, value);
            }
        }

        /// <summary>
        /// Indexed mapper from (position, link) to a requirement-link row. It captures the whole
        /// list so it can tell the first link from the last. Example: for three links, index 0 gets
        /// `IsFirst`, index 2 gets `IsBroken`, and index 1 gets neither; a single link gets both
        /// flags.
        /// </summary>
        internal sealed class ToRequirementLink : OptimizedClosures.FSharpFunc<int, ResolutionExplanation.Link, RequirementLinkViewModel>
        {
            /// <summary>
            /// Read only for its `Length`; it must be the same list being mapped, otherwise
            /// `IsBroken` lands on the wrong row.
            /// </summary>
            public FSharpList<ResolutionExplanation.Link> links;

            internal ToRequirementLink(FSharpList<ResolutionExplanation.Link> links)
            {
                this.links = links;
            }

            public override RequirementLinkViewModel Invoke(int i, ResolutionExplanation.Link link)
            {
                RequirementLinkViewModel viewModel = new RequirementLinkViewModel();
                viewModel.Name = link.Name;
                // An F# option's `None` is null at run time, so this test picks the `Some` case;
                // `None` becomes an empty string so the binding never receives null.
                viewModel.Requirement = link.Requirement != null
                    ? ResolutionExplanation.requirementText(link.Requirement.Value)
                    : "";
                // Prefixes the value with "has ", so a `Has` value that renders as "2.0" shows as
                // "has 2.0"; `None` shows nothing.
                viewModel.Has = link.Has != null
                    ? "has " + link.Has.Value
                    : "";
                viewModel.IsFirst = i == 0;
                // Marks only the last position, computed as `Length - 1`; for an empty list no
                // index is ever passed, so nothing is marked.
                viewModel.IsBroken = i == links.Length - 1;
                return viewModel;
            }
        }

        /// <summary>
        /// Turns a (constraint, path) pair into a competing-requirement row. The text depends on
        /// both the captured failure and the constraint, while the chain text depends on the path
        /// alone.
        /// </summary>
        internal sealed class ToCompetingRequirement : FSharpFunc<Tuple<TraceableVersionConstraint, FSharpList<ResolutionExplanation.Step>>, CompetingRequirementViewModel>
        {
            /// <summary>
            /// The resolution failure every pair is described against; it is the same for all rows
            /// produced by one instance.
            /// </summary>
            public ResolutionExplanation.Failure failure;

            internal ToCompetingRequirement(ResolutionExplanation.Failure failure)
            {
                this.failure = failure;
            }

            /// <summary>
            /// Unpacks the tuple explicitly because the function takes the pair as a single `Tuple`
            /// argument rather than two curried parameters.
            /// </summary>
            public override CompetingRequirementViewModel Invoke(Tuple<TraceableVersionConstraint, FSharpList<ResolutionExplanation.Step>> tupledArg)
            {
                TraceableVersionConstraint constraint = tupledArg.Item1;
                FSharpList<ResolutionExplanation.Step> path = tupledArg.Item2;
                CompetingRequirementViewModel viewModel = new CompetingRequirementViewModel();
                viewModel.Text = ResolutionExplanation.competingText(failure, constraint);
                viewModel.Chain = ResolutionExplanation.pathText(path);
                return viewModel;
            }
        }

        /// <summary>
        /// First step of `StartAsync`. It opens a "StartAsync" activity and runs the rest under
        /// `Using`, so the activity is disposed when the workflow ends, whether it succeeds, fails
        /// or is cancelled.
        /// </summary>
        internal sealed class StartAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The view model the whole start chain operates on; each later step receives the same
            /// instance.
            /// </summary>
            public WorkspaceStartupViewModel @_;

            internal StartAsyncBody(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // If the static constructor has not yet published its state, the trace may still
                // be unassigned; `FailStaticInit` raises an error instead of calling `Info` on it.
                if (Volatile.Read(ref WorkspaceStartupViewModel.initializationState) < 5)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                Activity activity = WorkspaceStartupViewModel.trace.Info("StartAsync");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StartAsyncTraced(@_));
            }
        }

        /// <summary>
        /// Logs that startup began, then continues on the UI thread through `StartAsyncSwitchToUI`.
        /// </summary>
        internal sealed class StartAsyncTraced : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @_;

            internal StartAsyncTraced(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<Unit> Invoke(Activity activity)
            {
                @_.logger.Verbose("{descriptor:l} starting up...", @_.descriptor);
                // F# asyncs are cold, so creating the switch does not change threads; the switch
                // happens only when `StartAsyncSwitchToUI` binds it.
                FSharpAsync<Unit> switchToUI = ThreadingExtensions.SwitchToUIThread();
                return AsyncPrimitives.MakeAsync<Unit>(new StartAsyncSwitchToUI(@_, switchToUI));
            }
        }

        /// <summary>
        /// Runs on the UI thread after the switch. It registers two event subscriptions, the agent
        /// and a refresh timer in the view model's cleanup queue, each under its own tag, then
        /// starts the agent.
        /// </summary>
        internal sealed class StartAsyncOnUIThread : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @_;

            internal StartAsyncOnUIThread(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Discovery events may arrive on any thread; `ObserveOn` marshals each one onto
                // the UI synchronization context before `OnDiscoveryUpdateUI` runs, so the handler
                // can update bound state.
                CleanupQueueExtensions.AddDisposable(
                    @_.cleanup.WithTag("OnDiscoveryUpdateUI"),
                    ObservableExtensions.Subscribe(
                        Observable.ObserveOn((IObservable<WorkspaceDiscovery>)@_.startupAgent.Discovery.OnDiscovery, UIThreadSynchronizationContext.Current),
                        new Action<WorkspaceDiscovery>(new OnDiscoveryUpdateUI(@_).Invoke)));
                // New-module events are marshalled to the UI context the same way before
                // `OnNewModuleUpdateUI` handles them.
                CleanupQueueExtensions.AddDisposable(
                    @_.cleanup.WithTag("OnNewModuleUpdateUI"),
                    ObservableExtensions.Subscribe(
                        Observable.ObserveOn((IObservable<IWorkspaceModule>)@_.startupAgent.Workspace.OnNewModule, UIThreadSynchronizationContext.Current),
                        new Action<IWorkspaceModule>(new OnNewModuleUpdateUI(@_).Invoke)));
                // The agent is handed to the cleanup queue as an async disposable, so tearing down
                // the queue also disposes the agent.
                CleanupQueueExtensions.AddAsyncDisposable(
                    @_.cleanup.WithTag("StartupAgent"),
                    (IAsyncDisposable)@_.startupAgent);
                // Runs `TimerUpdateUI` every `updateInterval` on the UI context. `Delay` makes
                // each tick run the body afresh instead of reusing a finished result, and
                // disposing the returned handle through the cleanup queue stops the timer.
                CleanupQueueExtensions.AddDisposable(
                    @_.cleanup.WithTag("TimerUpdateUI"),
                    AsyncExtensions.RunPeriodically(
                        @_.updateInterval,
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new TimerUpdateUI(@_)),
                        FSharpOption<SynchronizationContext>.Some(UIThreadSynchronizationContext.Current)));
                @_.logger.Verbose("{descriptor:l} subscribed to UI update event.", @_.descriptor);
                // Both subscriptions are in place before the agent is started, so events it raises
                // once started reach the handlers; the start is bound in `StartAsyncAwaitAgent` so
                // that "started up" is logged only after it finishes.
                FSharpAsync<Unit> agentStart = @_.startupAgent.StartAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new StartAsyncAwaitAgent(@_, agentStart));
            }
        }

        /// <summary>
        /// Binds the UI-thread switch and continues with `StartAsyncOnUIThread` once the switch has
        /// completed.
        /// </summary>
        internal sealed class StartAsyncSwitchToUI : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @_;
            public FSharpAsync<Unit> computation;

            internal StartAsyncSwitchToUI(WorkspaceStartupViewModel @_, FSharpAsync<Unit> computation)
            {
                this.@_ = @_;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new StartAsyncOnUIThread(@_));
            }
        }

        internal sealed partial class OnDiscoveryUpdateUI
        {
            /// <summary>
            /// The view model each discovery event updates; the subscription above invokes this
            /// object once per event on the UI context.
            /// </summary>
            public WorkspaceStartupViewModel @_;

            public OnDiscoveryUpdateUI(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }
        }

        internal sealed partial class OnNewModuleUpdateUI
        {
            /// <summary>
            /// The view model each newly reported module updates, invoked on the UI context for
            /// every new module.
            /// </summary>
            public WorkspaceStartupViewModel @_;

            public OnNewModuleUpdateUI(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }
        }

        /// <summary>
        /// Body of the periodic refresh. Each tick calls `UpdateUI` through the view model's `self`
        /// reference; `CheckThis` raises an error if that reference is still null when the timer
        /// fires.
        /// </summary>
        internal sealed class TimerUpdateUI : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @_;

            internal TimerUpdateUI(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                LanguagePrimitives.IntrinsicFunctions.CheckThis(@_.self.contents).UpdateUI();
                // Returns a completed unit computation, so each tick ends right after the update
                // and the timer can schedule the next one.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Last step of `StartAsync`; it runs only after the agent's own start has completed and
        /// logs at Information level.
        /// </summary>
        internal sealed class StartAsyncStarted : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @_;

            internal StartAsyncStarted(WorkspaceStartupViewModel @_)
            {
                this.@_ = @_;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                @_.logger.Information("{descriptor:l} started up.", @_.descriptor);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Binds the agent's start computation and continues with `StartAsyncStarted` once it
        /// completes.
        /// </summary>
        internal sealed class StartAsyncAwaitAgent : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @_;
            public FSharpAsync<Unit> computation;

            internal StartAsyncAwaitAgent(WorkspaceStartupViewModel @_, FSharpAsync<Unit> computation)
            {
                this.@_ = @_;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new StartAsyncStarted(@_));
            }
        }

        internal sealed partial class RunAsyncBody : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// First step of `RunAsync`. It checks static initialization, then opens a "RunAsync"
            /// activity under `Using`, so the span covers startup, the wait for completion and the
            /// handoff of the result.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                if (Volatile.Read(ref WorkspaceStartupViewModel.initializationState) < 5)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                Activity activity = WorkspaceStartupViewModel.trace.Info("RunAsync");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, IndexResult>(activity, new RunAsyncTraced(this.@this));
            }
        }

        internal sealed partial class RunAsyncTraced : FSharpFunc<Activity, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Runs the view model's own `StartAsync` first, so the subscriptions, timer and agent
            /// start are all in place before the wait for completion begins.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Activity span)
            {
                FSharpAsync<Unit> start = this.@this.StartAsync();
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncAwaitStart(this.@this, span, start));
            }
        }

        internal sealed partial class RunAsyncOnThreadPool : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;

            /// <summary>
            /// Moves the continuation onto the thread pool, so the guarded wait and its logging
            /// start from a pool thread rather than the thread `StartAsync` finished on.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                FSharpAsync<Unit> switchToThreadPool = FSharpAsync.SwitchToThreadPool();
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncSwitchToThreadPool(this.@this, span, switchToThreadPool));
            }
        }

        internal sealed partial class RunAsyncOnError : FSharpFunc<Exception, FSharpOption<FSharpAsync<IndexResult>>>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;

            /// <summary>
            /// Handler of the try-with around the wait. It records the exception on the span and
            /// always returns `Some`, so every exception raised inside the guarded part counts as
            /// handled here and continues on the UI thread with `RunAsyncHandleError`.
            /// </summary>
            public override FSharpOption<FSharpAsync<IndexResult>> Invoke(Exception ex)
            {
                OTelExtensions.RecordException(span, ex);
                FSharpAsync<Unit> switchToUI = ThreadingExtensions.SwitchToUIThread();
                return FSharpOption<FSharpAsync<IndexResult>>.Some(
                    AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncAwaitErrorUI(this.@this, ex, switchToUI)));
            }
        }

        internal sealed partial class RunAsyncTryWith : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;
            public FSharpAsync<IndexResult> computation;

            /// <summary>
            /// Only the guarded part is inside this try. An exception from `StartAsync`, which is
            /// bound earlier, escapes `RunAsync` without being recorded here, though `Using` still
            /// disposes the span.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.TryWith<IndexResult>(ctxt, computation, new RunAsyncOnError(this.@this, span));
            }
        }

        internal sealed partial class RunAsyncGuarded : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;

            /// <summary>
            /// `Delay` builds the completion body only when the try starts running it, so an
            /// exception raised while building it, such as one from reading the agent's completion
            /// task, is still caught by `RunAsyncOnError`.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                FSharpAsync<IndexResult> completion = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IndexResult>(new RunAsyncCompletion(this.@this, span));
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncTryWith(this.@this, span, completion));
            }
        }

        internal sealed partial class RunAsyncSwitchToThreadPool : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Binds the thread-pool switch and continues with the guarded part.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncGuarded(this.@this, span));
            }
        }

        internal sealed partial class RunAsyncAwaitStart : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Binds the view model's `StartAsync` and continues with the thread-pool step once
            /// startup has finished.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncOnThreadPool(this.@this, span));
            }
        }

        internal sealed partial class RunAsyncOnCompletion : FSharpFunc<ResetRef<WorkspaceSymbolIndex>, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;

            /// <summary>
            /// Receives the index the agent produced. It marks the span with a
            /// "StartupAgent.Completion" event, logs, and carries the index onto the UI thread for
            /// `RunAsyncSetResult`.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(ResetRef<WorkspaceSymbolIndex> result)
            {
                OTelExtensions.AddEvent(span, "StartupAgent.Completion");
                this.@this.logger.Information("{descriptor:l} completed.", this.@this.descriptor);
                FSharpAsync<Unit> switchToUI = ThreadingExtensions.SwitchToUIThread();
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncSwitchToUI(this.@this, result, switchToUI));
            }
        }

        internal sealed partial class RunAsyncAwaitCompletion : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;
            public FSharpAsync<ResetRef<WorkspaceSymbolIndex>> computation;

            /// <summary>
            /// Binds the awaited completion task, so `RunAsyncOnCompletion` runs only with the
            /// task's result.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, ResetRef<WorkspaceSymbolIndex>>(ctxt, computation, new RunAsyncOnCompletion(this.@this, span));
            }
        }

        internal sealed partial class RunAsyncCompletion : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;
            public Activity span;

            /// <summary>
            /// `AwaitTask` turns the agent's completion task into an async. If the task faults, the
            /// exception is raised inside the guarded part and reaches `RunAsyncOnError`.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                FSharpAsync<ResetRef<WorkspaceSymbolIndex>> completion = FSharpAsync.AwaitTask<ResetRef<WorkspaceSymbolIndex>>(this.@this.startupAgent.Completion);
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncAwaitCompletion(this.@this, span, completion));
            }
        }

        internal sealed partial class RunAsyncSetResult : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public WorkspaceStartupViewModel @this;
            public ResetRef<WorkspaceSymbolIndex> result;

            /// <summary>
            /// Runs on the UI thread and sets the `Result` state, which makes `CanConfirm` true and
            /// `CanCancel` false. The index is returned only after a 1 ms sleep and a yield back to
            /// the UI thread at Normal dispatcher priority.
            /// </summary>
            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                this.@this.WorkflowState = WorkflowState.Result;
                FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1);
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncAwaitSleep(result, sleep));
            }
        }

        internal sealed partial class RunAsyncSwitchToUI : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public ResetRef<WorkspaceSymbolIndex> result;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Binds the UI-thread switch and continues with `RunAsyncSetResult`, so the state
            /// change happens on the UI thread.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncSetResult(this.@this, result));
            }
        }

        /// <summary>
        /// Runs after the short sleep and yields back to the UI thread at
        /// `DispatcherPriority.Normal` before the result is returned.
        /// </summary>
        internal sealed class RunAsyncYieldToUI : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public ResetRef<WorkspaceSymbolIndex> result;

            internal RunAsyncYieldToUI(ResetRef<WorkspaceSymbolIndex> result)
            {
                this.result = result;
            }

            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                FSharpAsync<Unit> yieldToUI = UIThreadExtensions.YieldToUIThread(DispatcherPriority.Normal);
                return AsyncPrimitives.MakeAsync<IndexResult>(new RunAsyncAwaitYield(result, yieldToUI));
            }
        }

        /// <summary>
        /// The only step on the success path that produces a value. It wraps the index in `Some`,
        /// so a run that gets this far yields `Some`, never `None`.
        /// </summary>
        internal sealed class RunAsyncReturnResult : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public ResetRef<WorkspaceSymbolIndex> result;

            internal RunAsyncReturnResult(ResetRef<WorkspaceSymbolIndex> result)
            {
                this.result = result;
            }

            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                IndexResult value = IndexResult.Some(result);
                return AsyncPrimitives.MakeAsync<IndexResult>(new ReturnResult(value));
            }
        }

        /// <summary>
        /// Completes the async activation with the captured option value, ending the workflow with
        /// that result.
        /// </summary>
        internal sealed class ReturnResult : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public IndexResult value;

            internal ReturnResult(IndexResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncActivation<IndexResult>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Binds the UI yield and continues with `RunAsyncReturnResult` carrying the same index.
        /// </summary>
        internal sealed class RunAsyncAwaitYield : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public ResetRef<WorkspaceSymbolIndex> result;
            public FSharpAsync<Unit> computation;

            internal RunAsyncAwaitYield(ResetRef<WorkspaceSymbolIndex> result, FSharpAsync<Unit> computation)
            {
                this.result = result;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncReturnResult(result));
            }
        }

        /// <summary>
        /// Binds the 1 ms sleep and continues with `RunAsyncYieldToUI`, passing the index through
        /// unchanged.
        /// </summary>
        internal sealed class RunAsyncAwaitSleep : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public ResetRef<WorkspaceSymbolIndex> result;
            public FSharpAsync<Unit> computation;

            internal RunAsyncAwaitSleep(ResetRef<WorkspaceSymbolIndex> result, FSharpAsync<Unit> computation)
            {
                this.result = result;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncYieldToUI(result));
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns the stored computation, so a ready-made async can
        /// stand where a continuation function is expected.
        /// </summary>
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            public FSharpAsync<IndexResult> computation2;

            internal ReturnComputation(FSharpAsync<IndexResult> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Sequences two steps: it runs `computation1`, discards its unit result, and then
        /// continues with `part2`, whose result becomes the overall result.
        /// </summary>
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<IndexResult>> part2;

            internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<IndexResult>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation1, part2);
            }
        }

        internal sealed partial class RunAsyncAwaitErrorUI : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public Exception ex;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Binds the UI-thread switch and passes the caught exception to `RunAsyncHandleError`,
            /// so error handling runs on the UI thread.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncPrimitives.Bind<IndexResult, Unit>(ctxt, computation, new RunAsyncHandleError(this.@this, ex));
            }
        }

        internal sealed partial class WaitForOk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Logs and then suspends until the `ok` task completes; if that task never completes,
            /// this step never resumes.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.logger.Information("{descriptor:l} Waiting for user to press ok.", this.@this.descriptor);
                FSharpAsync<Unit> okPressed = FSharpAsync.AwaitTask<Unit>(this.@this.ok.Task);
                return AsyncPrimitives.MakeAsync<Unit>(new AwaitOk(this.@this, okPressed));
            }
        }

        internal sealed partial class WaitForOkBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Runs the stored computation first and continues with `WaitForOk` only after it
            /// completes.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WaitForOk(this.@this));
            }
        }

        internal sealed partial class OkPressed : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Runs once the `ok` task has completed. It logs the confirmation, then switches back
            /// to the UI thread and ends with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.logger.Information("{descriptor:l} User pressed ok.", this.@this.descriptor);
                FSharpAsync<Unit> switchToUI = ThreadingExtensions.SwitchToUIThread();
                return AsyncPrimitives.MakeAsync<Unit>(new AwaitThenReturn(switchToUI));
            }
        }

        internal sealed partial class AwaitOk : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceStartupViewModel @this;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Binds the awaited `ok` task and continues with `OkPressed` once it completes.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new OkPressed(this.@this));
            }
        }

        /// <summary>
        /// Completes an activation with unit; F# represents unit as null at run time, so null here
        /// is the unit value.
        /// </summary>
        internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal static readonly ReturnUnit Instance = new ReturnUnit();

            internal ReturnUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }
        }

        /// <summary>
        /// Shared continuation that ignores its argument and returns an async completing with unit.
        /// </summary>
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();

            internal ReturnUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
            }
        }

        /// <summary>
        /// Runs the stored computation, discards its result and ends with unit; `OkPressed` uses it
        /// to finish after its UI switch.
        /// </summary>
        internal sealed class AwaitThenReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            internal AwaitThenReturn(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ReturnUnitAsync.Instance);
            }
        }

        /// <summary>
        /// Yields an empty index result; F# represents `None` as null at run time, so the null here
        /// is `None`.
        /// </summary>
        internal sealed class ReturnNone : FSharpFunc<Unit, FSharpAsync<IndexResult>>
        {
            internal static readonly ReturnNone Instance = new ReturnNone();

            internal ReturnNone()
            {
            }

            public override FSharpAsync<IndexResult> Invoke(Unit unit)
            {
                IndexResult none = null;
                return AsyncPrimitives.MakeAsync<IndexResult>(new ReturnOption(none));
            }
        }

        /// <summary>
        /// Completes an activation with whatever option value it was given, whether `Some` or
        /// `None`.
        /// </summary>
        internal sealed class ReturnOption : FSharpFunc<AsyncActivation<IndexResult>, AsyncReturn>
        {
            public IndexResult value;

            internal ReturnOption(IndexResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<IndexResult> ctxt)
            {
                return AsyncActivation<IndexResult>.Success(ctxt, value);
            }
        }

        internal sealed partial class CanConfirm<T> : FSharpFunc<T, bool>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Allows confirming only while the workflow state is `Result`, which
            /// `RunAsyncSetResult` sets.
            /// </summary>
            public override bool Invoke(T parameter)
            {
                return this.@this.workflowState.IsResult;
            }
        }

        internal sealed partial class Confirm<T> : FSharpFunc<T, Unit>
        {
            /// <summary>
            /// The view model whose workflow the confirm action acts on.
            /// </summary>
            public WorkspaceStartupViewModel @this;
        }

        internal sealed partial class CanCancel<T> : FSharpFunc<T, bool>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Allows cancelling only while the workflow state is `Starting`; once `CancelTraced`
            /// sets `Cancelled`, this reports false.
            /// </summary>
            public override bool Invoke(T parameter)
            {
                return this.@this.workflowState.IsStarting;
            }
        }

        internal sealed partial class Cancel<T> : FSharpFunc<T, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// `Delay` builds a fresh cancel body each time the returned async is run, so the init
            /// check and the "CancelCommand" activity happen at run time rather than when the
            /// command creates the computation.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(T parameter)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CancelBody(this.@this));
            }
        }

        internal sealed partial class CancelBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Checks static initialization before using the shared trace, then runs the
            /// cancellation under a "CancelCommand" activity that is disposed when it ends.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (Volatile.Read(ref WorkspaceStartupViewModel.initializationState) < 5)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                Activity activity = WorkspaceStartupViewModel.trace.Info("CancelCommand");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new CancelTraced(this.@this));
            }
        }

        internal sealed partial class CancelTraced : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public WorkspaceStartupViewModel @this;

            /// <summary>
            /// Sets the `Cancelled` state before asking the agent to complete, so `CanCancel` turns
            /// false at once, while the returned async finishes only after the agent's
            /// `CompleteAsync` has finished.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity activity)
            {
                this.@this.logger.Debug("{descriptor:l} CancelCommand was invoked.", this.@this.descriptor);
                this.@this.WorkflowState = WorkflowState.Cancelled;
                FSharpAsync<Unit> complete = this.@this.startupAgent.CompleteAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new CancelAwaitComplete(complete));
            }
        }

        /// <summary>
        /// Completes the cancel workflow's activation with unit, which is null at run time.
        /// </summary>
        internal sealed class CancelReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal static readonly CancelReturnUnit Instance = new CancelReturnUnit();

            internal CancelReturnUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }
        }

        /// <summary>
        /// Shared final continuation for cancellation that produces an async completing with unit.
        /// </summary>
        internal sealed class CancelReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly CancelReturnUnitAsync Instance = new CancelReturnUnitAsync();

            internal CancelReturnUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(CancelReturnUnit.Instance);
            }
        }

        /// <summary>
        /// Binds the agent's `CompleteAsync` and then ends the cancel workflow with unit.
        /// </summary>
        internal sealed class CancelAwaitComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;

            internal CancelAwaitComplete(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, CancelReturnUnitAsync.Instance);
            }
        }

        /// <summary>
        /// Publisher text for a module row. For an `Agent` row it reads the publisher from the
        /// module's resolution. For an `Unresolved` row the first version constraint decides: none
        /// gives "Unknown", `Application` gives a fixed publisher name, and `Dependency` or
        /// `Intrinsic` gives the publisher carried by that constraint.
        /// </summary>
        internal sealed class PublisherText : FSharpFunc<Unit, string>
        {
            public ModuleStatusViewModel @_;

            internal PublisherText(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }

            public override string Invoke(Unit unit)
            {
                ModuleDataModel data = @_.data;
                if (!(data is ModuleDataModel.Unresolved unresolved))
                {
                    // Any data that is not `Unresolved` is cast to `Agent`; a different case would
                    // throw `InvalidCastException`.
                    ModuleDataModel.Agent agent = (ModuleDataModel.Agent)data;
                    return agent._agent.Module.Resolution.Value.Module.Publisher;
                }
                // Only the first constraint counts, so a module required both by the application
                // and by a dependency shows the publisher of whichever constraint comes first.
                FSharpOption<TraceableVersionConstraint> first = SeqModule.TryHead(unresolved._status.VersionConstraints.Item);
                if (first == null)
                {
                    return "Unknown";
                }
                TraceableVersionConstraint constraint = first.Value;
                if (constraint is TraceableVersionConstraint.Application)
                {
                    return "Microsoft";
                }
                if (constraint is TraceableVersionConstraint.Dependency dependency)
                {
                    return dependency.Item3.Publisher;
                }
                // Every constraint that is neither `Application` nor `Dependency` is cast to
                // `Intrinsic`; another case would throw `InvalidCastException`.
                return ((TraceableVersionConstraint.Intrinsic)constraint).Item2.Publisher;
            }
        }

        /// <summary>
        /// Publisher brush: the tertiary brush is used only for unresolved rows with no
        /// constraints, the same rows whose publisher text is "Unknown"; all other rows get the
        /// primary brush.
        /// </summary>
        internal sealed class PublisherForeground : FSharpFunc<Unit, SolidColorBrush>
        {
            public ModuleStatusViewModel @_;

            internal PublisherForeground(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }

            public override SolidColorBrush Invoke(Unit unit)
            {
                ModuleDataModel data = @_.data;
                if (!(data is ModuleDataModel.Unresolved unresolved))
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                }
                if (SeqModule.TryHead(unresolved._status.VersionConstraints.Item) == null)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                }
                return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
            }
        }

        internal sealed partial class DetailText : FSharpFunc<Unit, string>
        {
            public ModuleStatusViewModel @_;

            internal DetailText(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }
        }

        /// <summary>
        /// Name brush, following the same rule as the publisher brush: tertiary only for unresolved
        /// rows with no constraints, primary otherwise.
        /// </summary>
        internal sealed class NameForeground : FSharpFunc<Unit, SolidColorBrush>
        {
            public ModuleStatusViewModel @_;

            internal NameForeground(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }

            public override SolidColorBrush Invoke(Unit unit)
            {
                ModuleDataModel data = @_.data;
                if (!(data is ModuleDataModel.Unresolved unresolved))
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                }
                if (SeqModule.TryHead(unresolved._status.VersionConstraints.Item) == null)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorTertiaryBrush");
                }
                return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
            }
        }

        internal sealed partial class StatusText : FSharpFunc<Unit, string>
        {
            public ModuleStatusViewModel @_;

            internal StatusText(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }
        }

        /// <summary>
        /// Status brush. `Agent` rows and unresolved rows whose constraints resolve get the primary
        /// brush. A resolution conflict gets the caution brush when it is unconstrained and not
        /// `MultipleExactVersions`, and the critical brush in every other case.
        /// </summary>
        internal sealed class StatusForeground : FSharpFunc<Unit, SolidColorBrush>
        {
            public ModuleStatusViewModel @_;

            internal StatusForeground(ModuleStatusViewModel @_)
            {
                this.@_ = @_;
            }

            public override SolidColorBrush Invoke(Unit unit)
            {
                ModuleDataModel data = @_.data;
                if (!(data is ModuleDataModel.Unresolved unresolved))
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                }
                FSharpResult<VersionConstraint, VersionConstraintsConflict> resolved = unresolved._status.VersionConstraints.Resolve;
                if (!resolved.IsError)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush");
                }
                VersionConstraintsConflict conflict = resolved.ErrorValue;
                // A `MultipleExactVersions` conflict always falls through to the critical brush;
                // only a conflict of another kind that reports `IsUnconstrained` gets the caution
                // brush.
                if (!(conflict is VersionConstraintsConflict.MultipleExactVersions) && conflict.IsUnconstrained)
                {
                    return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCautionBrush");
                }
                return SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
            }
        }

        internal sealed partial class RefreshProgress : FSharpFunc<Unit, Unit>
        {
            public ModuleStatusViewModel @this;

            /// <summary>
            /// Refreshes progress for `Agent` rows only and does nothing for other rows. It
            /// compares each fresh value with the stored one and raises notifications only when
            /// they differ, storing the new value before raising so handlers read it.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                ModuleDataModel data = this.@this.data;
                if (!(data is ModuleDataModel.Agent agent))
                {
                    return null;
                }
                IWorkspaceModule module = agent._agent;
                ProgressIndex progress = module.Progress;
                ProgressIndex previous = this.@this.progress;
                if (!previous.Equals(progress, LanguagePrimitives.GenericEqualityComparer))
                {
                    this.@this.progress = progress;
                    this.@this.OnPropertyChanged("Progress");
                    this.@this.OnPropertyChanged("HasWorkingProgress");
                }
                // `previous` was read before the store above, so a completion flag flipping either
                // way raises "Group", "Sort1" and "Sort2", the names the key functions above
                // return.
                if (previous.HasCompleted != progress.HasCompleted)
                {
                    this.@this.OnPropertyChanged("Group");
                    this.@this.OnPropertyChanged("Sort1");
                    this.@this.OnPropertyChanged("Sort2");
                }
                // An F# option's `None` is null at run time; with no cache, only the module's own
                // progress is refreshed.
                if (module.Cache != null)
                {
                    // Wraps the extraction progress as `ValueSome`, so it always differs from a
                    // stored `ValueNone` and the first refresh with a cache raises its
                    // notifications.
                    FSharpValueOption<ProgressIndex> extraction = FSharpValueOption<ProgressIndex>.NewValueSome(module.Cache.Value.PackageExtractionProgress);
                    if (!extraction.Equals(this.@this.extractionProgress, LanguagePrimitives.GenericEqualityComparer))
                    {
                        this.@this.extractionProgress = extraction;
                        this.@this.OnPropertyChanged("ExtractionProgress");
                        this.@this.OnPropertyChanged("HasExtractionProgress");
                        this.@this.OnPropertyChanged("HasWorkingExtractionProgress");
                    }
                    // Partition progress is already a value option and may be `ValueNone`; it is
                    // compared and stored as is.
                    FSharpValueOption<ProgressIndex> partitioning = module.Cache.Value.SymbolPartitionProgress;
                    if (!partitioning.Equals(this.@this.symbolPartitioningProgress, LanguagePrimitives.GenericEqualityComparer))
                    {
                        this.@this.symbolPartitioningProgress = partitioning;
                        this.@this.OnPropertyChanged("SymbolPartitioningProgress");
                        this.@this.OnPropertyChanged("HasSymbolPartitioningProgress");
                        this.@this.OnPropertyChanged("HasWorkingSymbolPartitioningProgress");
                    }
                    // The cache-text notifications are raised on every refresh that finds a cache,
                    // whether or not any cache progress changed.
                    this.@this.OnPropertyChanged("CacheText");
                    this.@this.OnPropertyChanged("IsCacheTextVisible");
                    this.@this.OnPropertyChanged("CacheProgressBarHeight");
                    return null;
                }
                return null;
            }
        }
    }
}
