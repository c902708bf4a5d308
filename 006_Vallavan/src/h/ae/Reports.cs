/*
 * Holds the function objects behind two view models: a developer panel that creates, advances,
 * fails, completes or cancels a demonstration operation, and a reports panel that lists and checks
 * report outputs, runs a batch and shows its results. The developer commands share the view
 * model's completion source and Operation. CreateOperation sets both, the operation body polls
 * them about every 100 ms while ticking progress once a second, and ClearOperation resets them in
 * a finally step. A batch splits off targets that cannot run and writes an error text for them. It
 * passes everything to RunBatch, then switches to the UI thread to build a two-column grid of
 * status rows and posts it as a notification whose status reflects any error or cancellation. Each
 * async step is a small function object: a Bind class runs a first computation and an After class
 * then yields the next step, so the order in which the chain is built is the order in which it
 * runs.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections;
using System.Linq;
using Microsoft.FSharp.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.FSharp.Control;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SkinResources=Vallavan.Prism.SkinResources;
using UIThreadExtensions=Vallavan.Prism.UIThreadExtensions;
using Block=Vallavan.Basis.Block;
using StringBuilderOperators=Vallavan.Basis.StringBuilderOperators;
using ReportOutputSpec=Vallavan.Prism.Reporting.ReportOutputSpec;
using ReportKind=Vallavan.Prism.Reporting.ReportKind;
using ReportOutputKind=Vallavan.Prism.Reporting.ReportOutputKind;
using ObservableList=Vallavan.Prism.Mvvm.ViewModels.ObservableList;
using OperationViewModel=Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;
using NotificationStatus=Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus;
using NotificationCollectionViewModel=Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel;
using NotificationViewModelMapExtensions=Vallavan.Prism.ViewModel.NotificationViewModelMapExtensions;
using NotificationRequest=Vallavan.Prism.ViewModel.NotificationRequest;
using NotificationRequestBuilder=Vallavan.Prism.ViewModel.NotificationRequestBuilder;
using NotificationRequestBuilderModule=Vallavan.Prism.ViewModel.NotificationRequestBuilderModule;
using ProgressIndex=Vallavan.Basis.ProgressIndex;
using Shell=Vallavan.Basis.Shell;

namespace h.ae;

internal static partial class Reports
{
  /// <summary>
  /// Enables the create command only while HasOperation is false on the developer view model, so no
  /// second demonstration operation can be started from here until ClearOperation has reset the
  /// first.
  /// </summary>
  [Serializable]
  internal sealed class CanCreateOperation<T> : FSharpFunc<T,bool>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override bool Invoke(T _) {
      return !@this.HasOperation;
    }
  }
  /// <summary>
  /// Starts a suspendable operation whose body is RunOperation and records it as the view model's
  /// Operation. It also prepares a fresh completion source, which the complete and fail commands
  /// settle later.
  /// </summary>
  [Serializable]
  internal sealed class CreateOperation<T> : FSharpFunc<T,Unit>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(T _) {
      // RunOperation is the body that the operation host invokes with the operation and its
      // suspend/resume gate; it captures this view model so the loop can reach the completion
      // source.
      FSharpFunc<Tuple<OperationViewModel,FSharpAsync<Unit>>,FSharpAsync<Unit>> newCompletion = new RunOperation(@this);
      // The completion source must exist before the operation starts, because the body's loop
      // reads completion.Task on every pass. RunContinuationsAsynchronously keeps code awaiting
      // that task from running inline inside TrySetResult or TrySetException, which are called
      // from command handlers.
      @this.completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
      // The operations collection and logger come from the workspace; the two trailing nulls fill
      // the remaining arguments of StartSuspendableOperation.
      var op = Vallavan.Prism.ViewModel.OperationsViewModelMapExtensions.StartSuspendableOperation(@this.workspace.Operations, newCompletion, @this.workspace.Application.Logger, null, null);
      // Tagging with the shared DeveloperOperationTag instance marks the operation as one created
      // from this panel.
      op.Tag = Vallavan.Prism.ViewModel.DeveloperOperationTag.Instance;
      op.Title = @this.newOperationTitle;
      // An indeterminate operation keeps whatever progress the host gave it. Otherwise progress
      // starts at 0 out of newOperationTotal; for example, a total of 5 gives 0/5, and each tick
      // or increment moves the first number up by one.
      if(@this.newOperationIsIndeterminate) 
      {
      } else 
      {
        op.Progress = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome((uint)@this.newOperationTotal));
      }
      // Stored only after title and progress are set; ClearOperation puts it back to null when the
      // body ends.
      @this.Operation = op;
      return null;
    }
  }
  [Serializable]
  internal sealed partial class RunOperation : FSharpFunc<Tuple<OperationViewModel,FSharpAsync<Unit>>,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Entry point of the operation body. It splits the host's tuple into the operation and the
    /// suspend/resume gate, and it delays building the real work until the async is started, so
    /// nothing runs when RunOperation is merely invoked.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override FSharpAsync<Unit> Invoke(Tuple<OperationViewModel,FSharpAsync<Unit>> tupledArg) {
      var op = tupledArg.Item1;
      var suspendResume = tupledArg.Item2;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RunOperationBody(@this, op, suspendResume));
    }
  }
  [Serializable]
  internal sealed partial class RunOperationWithCleanup : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    /// <summary>
    /// Runs the loop computation inside try/finally, so ClearOperation runs whether the loop ends
    /// normally, faults or is canceled, and the view model is left ready for a new operation.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, new ClearOperation(@this));
    }
  }
  [Serializable]
  internal sealed partial class RunOperationBody : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Builds the loop computation lazily and wraps it with the cleanup; the finally therefore also
    /// covers the title change in RunOperationSteps.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RunOperationSteps(@this, op, suspendResume));
      return AsyncPrimitives.MakeAsync<Unit>(new RunOperationWithCleanup(@this, computation));
    }
  }
  [Serializable]
  internal sealed partial class RunOperationSteps : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Sets the general title first. It then binds the current async cancellation token before
      // entering the loop.
      op.GeneralTitle = "Create operation";
      FSharpAsync<CancellationToken> computation = FSharpAsync.CancellationToken;
      return AsyncPrimitives.MakeAsync<Unit>(new BindCancellationToken(@this, op, suspendResume, computation));
    }
  }
  [Serializable]
  internal sealed partial class RunOperationLoop : FSharpFunc<CancellationToken,FSharpAsync<Unit>>
  {
    /// <summary>
    /// The loop state lives in two shared references created per run: cont, cleared by either
    /// completion check, and clock, a stopwatch started here that paces progress ticks.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    public override FSharpAsync<Unit> Invoke(CancellationToken _) {
      var cont = new FSharpRef<bool>(true);
      var clock = new FSharpRef<Stopwatch>(Stopwatch.StartNew());
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoopIteration(@this, op, suspendResume, cont, clock));
      // While evaluates LoopCondition before each pass; cont starts true, so the first pass always
      // runs.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.While(new LoopCondition(cont), computation);
    }
  }
  [Serializable]
  internal sealed partial class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    /// <summary>
    /// Passes the token produced by the bound computation on to RunOperationLoop, which starts the
    /// loop.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<CancellationToken> computation;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,CancellationToken>(ctxt, computation, new RunOperationLoop(@this, op, suspendResume));
    }
  }
  /// <summary>
  /// Loop guard that reads the shared flag; the flag turns false only through
  /// StopOnOperationCompleted or StopOnCompletionCompleted.
  /// </summary>
  [Serializable]
  internal sealed class LoopCondition : FSharpFunc<Unit,bool>
  {
    public FSharpRef<bool> cont;
    [DebuggerNonUserCode]
    internal LoopCondition(FSharpRef<bool> cont) {
      this.cont = cont;
    }
    public override bool Invoke(Unit unitVar) {
      return cont.contents;
    }
  }
  [Serializable]
  internal sealed partial class LoopIteration : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// One pass of the loop, in this order: wait on the suspend/resume gate, check the operation's
    /// Completion, check the view model's completion source, sleep if still continuing, then
    /// possibly tick progress.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    public FSharpRef<bool> cont;
    public FSharpRef<Stopwatch> clock;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return AsyncPrimitives.MakeAsync<Unit>(new BindSuspendResume(@this, op, suspendResume, cont, clock));
    }
  }
  /// <summary>
  /// Continuation that ignores the unit result of the first step and yields the prepared second
  /// step, which here is the check on the view model's completion source.
  /// </summary>
  [Serializable]
  internal sealed class AfterOperationCheck : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterOperationCheck(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the operation-completion check and then its continuation; every Bind/After pair below has
  /// this same run-first-then-continue shape.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterOperationCheck : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterOperationCheck(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  [Serializable]
  internal sealed partial class CheckOperationCompleted : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// First check of a pass. If the operation's own Completion task has already finished, for
    /// example after the cancel command, awaiting it ends the loop. A faulted or canceled task
    /// makes the await raise, which also ends the body and still runs ClearOperation.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpRef<bool> cont;
    public FSharpRef<Stopwatch> clock;
    public override FSharpAsync<Unit> Invoke(Unit _) {
      FSharpAsync<Unit> computation1;
      if(op.Completion.IsCompleted) 
      {
        var awaitCompletion = FSharpAsync.AwaitTask(op.Completion);
        computation1 = AsyncPrimitives.MakeAsync<Unit>(new AwaitOperationCompletion(cont, awaitCompletion));
      } else 
      {
        // Zero is the do-nothing branch taken while the operation is still running.
        computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // The second check is delayed so that it reads completion state when it runs, after the
      // first check has finished.
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CheckCompletionCompleted(@this, op, cont, clock));
      var part2 = new AfterOperationCheck(computation);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterOperationCheck(computation1, part2));
    }
  }
  [Serializable]
  internal sealed partial class BindSuspendResume : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    /// <summary>
    /// Waits on suspendResume first, so a suspended operation pauses at the top of each pass before
    /// any check, sleep or tick.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpAsync<Unit> suspendResume;
    public FSharpRef<bool> cont;
    public FSharpRef<Stopwatch> clock;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, suspendResume, new CheckOperationCompleted(@this, op, cont, clock));
    }
  }
  /// <summary>
  /// Clears the loop flag once the awaited Completion has returned normally. The rest of the pass
  /// still runs: the sleep is skipped because cont is false, but the tick check still runs before
  /// While stops.
  /// </summary>
  [Serializable]
  internal sealed class StopOnOperationCompleted : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public FSharpRef<bool> cont;
    [DebuggerNonUserCode]
    internal StopOnOperationCompleted(FSharpRef<bool> cont) {
      this.cont = cont;
    }
    public override FSharpAsync<Unit> Invoke(Unit _) {
      cont.contents = false;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Awaits the finished task and only then clears the flag; if the await raises, the flag is not
  /// touched and the exception ends the loop instead.
  /// </summary>
  [Serializable]
  internal sealed class AwaitOperationCompletion : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    public FSharpRef<bool> cont;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerNonUserCode]
    internal AwaitOperationCompletion(FSharpRef<bool> cont, FSharpAsync<Unit> computation) {
      this.cont = cont;
      this.computation = computation;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, new StopOnOperationCompleted(cont));
    }
  }
  /// <summary>
  /// Continuation that yields the prepared sleep-and-tick step after the completion-source check.
  /// </summary>
  [Serializable]
  internal sealed class AfterCompletionCheck : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterCompletionCheck(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the completion-source check and then the sleep-and-tick step.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterCompletionCheck : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterCompletionCheck(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  [Serializable]
  internal sealed partial class CheckCompletionCompleted : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Second check of a pass. If the complete or fail command has settled the view model's
    /// completion source, awaiting its task ends the loop: normally after TrySetResult, or by
    /// raising the stored exception after TrySetException.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public OperationViewModel op;
    public FSharpRef<bool> cont;
    public FSharpRef<Stopwatch> clock;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<Unit> computation1;
      // The task is read at the moment of the check, so a command pressed during the 100 ms sleep
      // is noticed on the following pass.
      if(@this.completion.Task.IsCompleted) 
      {
        var awaitCompletion = FSharpAsync.AwaitTask(@this.completion.Task);
        computation1 = AsyncPrimitives.MakeAsync<Unit>(new AwaitCompletion(cont, awaitCompletion));
      } else 
      {
        computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SleepIfContinuing(op, cont, clock));
      var part2 = new AfterCompletionCheck(computation);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterCompletionCheck(computation1, part2));
    }
  }
  /// <summary>
  /// Clears the loop flag after the completion-source task has been awaited without error.
  /// </summary>
  [Serializable]
  internal sealed class StopOnCompletionCompleted : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public FSharpRef<bool> cont;
    [DebuggerNonUserCode]
    internal StopOnCompletionCompleted(FSharpRef<bool> cont) {
      this.cont = cont;
    }
    public override FSharpAsync<Unit> Invoke(Unit _) {
      cont.contents = false;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Awaits the settled completion task, then clears the flag; a faulted task raises before the
  /// flag is reached.
  /// </summary>
  [Serializable]
  internal sealed class AwaitCompletion : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    public FSharpRef<bool> cont;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerNonUserCode]
    internal AwaitCompletion(FSharpRef<bool> cont, FSharpAsync<Unit> computation) {
      this.cont = cont;
      this.computation = computation;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, new StopOnCompletionCompleted(cont));
    }
  }
  /// <summary>
  /// Continuation that yields the progress tick after the optional sleep.
  /// </summary>
  [Serializable]
  internal sealed class AfterSleep : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterSleep(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the optional sleep and then the progress tick.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterSleep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterSleep(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Sleeps 100 ms only while the loop continues, then always runs the progress tick. With the
  /// one-second threshold in TickProgress, this gives roughly ten passes per tick.
  /// </summary>
  [Serializable]
  internal sealed class SleepIfContinuing : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public OperationViewModel op;
    public FSharpRef<bool> cont;
    public FSharpRef<Stopwatch> clock;
    [DebuggerNonUserCode]
    internal SleepIfContinuing(OperationViewModel op, FSharpRef<bool> cont, FSharpRef<Stopwatch> clock) {
      this.op = op;
      this.cont = cont;
      this.clock = clock;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<Unit> computation1;
      // After a completion check has cleared cont, no sleep is taken, so the loop exits as soon as
      // the pass ends.
      if(cont.contents) 
      {
        var sleep = FSharpAsync.Sleep(100);
        computation1 = AsyncPrimitives.MakeAsync<Unit>(new AwaitSleep(sleep));
      } else 
      {
        computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new TickProgress(op, clock));
      var part2 = new AfterSleep(computation);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterSleep(computation1, part2));
    }
  }
  /// <summary>
  /// Shared async body that succeeds at once with unit, which is represented as null.
  /// </summary>
  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal ReturnUnit() {
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }
    internal static readonly ReturnUnit Instance = new ReturnUnit();
  }
  /// <summary>
  /// Wraps ReturnUnit as an async value; AwaitSleep uses it to yield unit after the sleep.
  /// </summary>
  [Serializable]
  internal sealed class ReturnUnitAsync : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal ReturnUnitAsync() {
    }
    public override FSharpAsync<Unit> Invoke(Unit _) {
      return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
    }
    internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();
  }
  /// <summary>
  /// Runs the sleep computation, then finishes with unit.
  /// </summary>
  [Serializable]
  internal sealed class AwaitSleep : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerNonUserCode]
    internal AwaitSleep(FSharpAsync<Unit> computation) {
      this.computation = computation;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, ReturnUnitAsync.Instance);
    }
  }
  /// <summary>
  /// Ticks at most once per pass, and only when at least one second has passed since the last tick.
  /// </summary>
  [Serializable]
  internal sealed class TickProgress : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public OperationViewModel op;
    public FSharpRef<Stopwatch> clock;
    [DebuggerNonUserCode]
    internal TickProgress(OperationViewModel op, FSharpRef<Stopwatch> clock) {
      this.op = op;
      this.clock = clock;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      var elapsed = clock.contents.Elapsed;
      // Restarting the clock drops any time left over. For example, 1.05 s elapsed gives one tick,
      // and the next tick still needs another full second from the restart.
      if(elapsed.TotalSeconds >= 1.0) 
      {
        clock.contents.Restart();
        // The increment runs after switchToUI, so the change to the operation's progress happens
        // on the UI thread.
        var computation = UIThreadExtensions.switchToUI();
        return AsyncPrimitives.MakeAsync<Unit>(new BindIncrementProgress(op, computation));
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Reads the current progress and stores its Increment, which is one more completed step.
  /// </summary>
  [Serializable]
  internal sealed class IncrementProgress : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public OperationViewModel op;
    [DebuggerNonUserCode]
    internal IncrementProgress(OperationViewModel op) {
      this.op = op;
    }
    public override FSharpAsync<Unit> Invoke(Unit _) {
      var value = op;
      var oldValue = op.Progress;
      value.Progress = oldValue.Increment;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Switches to the UI thread, then runs IncrementProgress.
  /// </summary>
  [Serializable]
  internal sealed class BindIncrementProgress : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    public OperationViewModel op;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerNonUserCode]
    internal BindIncrementProgress(OperationViewModel op, FSharpAsync<Unit> computation) {
      this.op = op;
      this.computation = computation;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, new IncrementProgress(op));
    }
  }
  [Serializable]
  internal sealed partial class ClearOperation : FSharpFunc<Unit,Unit>
  {
    /// <summary>
    /// Finally step of the operation body. It drops both the completion source and the operation,
    /// so a later create command starts from a clean state with a new source.
    /// </summary>
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(Unit unitVar) {
      @this.completion = null;
      @this.Operation = null;
      return null;
    }
  }
  /// <summary>
  /// Enables the increment command only while an operation exists.
  /// </summary>
  [Serializable]
  internal sealed class CanIncrementOperation<T> : FSharpFunc<T,bool>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override bool Invoke(T _) {
      return @this.HasOperation;
    }
  }
  /// <summary>
  /// Advances the current operation by one step directly, without the one-second pacing the loop
  /// uses.
  /// </summary>
  [Serializable]
  internal sealed class IncrementOperation<T> : FSharpFunc<T,Unit>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(T _) {
      var value = @this.operation;
      var oldValue = @this.operation.Progress;
      value.Progress = oldValue.Increment;
      return null;
    }
  }
  /// <summary>
  /// Enables the cancel command only while an operation exists.
  /// </summary>
  [Serializable]
  internal sealed class CanCancelOperation<T> : FSharpFunc<T,bool>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override bool Invoke(T _) {
      return @this.HasOperation;
    }
  }
  /// <summary>
  /// Asks the operation itself to cancel; the loop ends through op.Completion once that task
  /// reports completion.
  /// </summary>
  [Serializable]
  internal sealed class CancelOperation<T> : FSharpFunc<T,Unit>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(T _) {
      @this.operation.TryCancel();
      return null;
    }
  }
  /// <summary>
  /// Enables the fail command only while an operation exists.
  /// </summary>
  [Serializable]
  internal sealed class CanFailOperation<T> : FSharpFunc<T,bool>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override bool Invoke(T _) {
      return @this.HasOperation;
    }
  }
  /// <summary>
  /// Faults the completion source with a fixed exception. TrySetException does nothing if the
  /// source was already settled, so repeated presses have no further effect. The loop raises this
  /// exception when it awaits the task.
  /// </summary>
  [Serializable]
  internal sealed class FailOperation<T> : FSharpFunc<T,Unit>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(T _) {
      @this.completion.TrySetException(new System.Exception("Foobar"));
      return null;
    }
  }
  /// <summary>
  /// Enables the complete command only while an operation exists.
  /// </summary>
  [Serializable]
  internal sealed class CanCompleteOperation<T> : FSharpFunc<T,bool>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override bool Invoke(T _) {
      return @this.HasOperation;
    }
  }
  /// <summary>
  /// Settles the completion source successfully, so the loop stops on its next pass and the body
  /// ends normally.
  /// </summary>
  [Serializable]
  internal sealed class CompleteOperation<T> : FSharpFunc<T,Unit>
  {
    public Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this;
    public override Unit Invoke(T _) {
      @this.completion.TrySetResult();
      return null;
    }
  }
  /// <summary>
  /// Predicate that selects outputs whose isEnabled field is set.
  /// </summary>
  [Serializable]
  internal sealed class IsOutputEnabled : FSharpFunc<Vallavan.Prism.ViewModel.ReportOutputViewModel,bool>
  {
    [DebuggerNonUserCode]
    internal IsOutputEnabled() {
    }
    public override bool Invoke(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      return output.isEnabled;
    }
    internal static readonly IsOutputEnabled Instance = new IsOutputEnabled();
  }
  /// <summary>
  /// Projects a report to its outputs collection, so outputs of several reports can be flattened
  /// into one sequence.
  /// </summary>
  [Serializable]
  internal sealed class GetOutputs : FSharpFunc<Vallavan.Prism.ViewModel.ReportViewModel,ObservableCollection<Vallavan.Prism.ViewModel.ReportOutputViewModel>>
  {
    [DebuggerNonUserCode]
    internal GetOutputs() {
    }
    public override ObservableCollection<Vallavan.Prism.ViewModel.ReportOutputViewModel> Invoke(Vallavan.Prism.ViewModel.ReportViewModel report) {
      return report.outputs;
    }
    internal static readonly GetOutputs Instance = new GetOutputs();
  }
  /// <summary>
  /// Predicate that selects outputs whose isAvailable field is set.
  /// </summary>
  [Serializable]
  internal sealed class IsOutputAvailable : FSharpFunc<Vallavan.Prism.ViewModel.ReportOutputViewModel,bool>
  {
    [DebuggerNonUserCode]
    internal IsOutputAvailable() {
    }
    public override bool Invoke(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      return output.isAvailable;
    }
    internal static readonly IsOutputAvailable Instance = new IsOutputAvailable();
  }
  /// <summary>
  /// Same isEnabled test as IsOutputEnabled, held as its own singleton.
  /// </summary>
  [Serializable]
  internal sealed class IsOutputEnabled2 : FSharpFunc<Vallavan.Prism.ViewModel.ReportOutputViewModel,bool>
  {
    [DebuggerNonUserCode]
    internal IsOutputEnabled2() {
    }
    public override bool Invoke(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      return output.isEnabled;
    }
    internal static readonly IsOutputEnabled2 Instance = new IsOutputEnabled2();
  }
  /// <summary>
  /// Same isEnabled test as IsOutputEnabled, held as its own singleton.
  /// </summary>
  [Serializable]
  internal sealed class IsOutputEnabled3 : FSharpFunc<Vallavan.Prism.ViewModel.ReportOutputViewModel,bool>
  {
    [DebuggerNonUserCode]
    internal IsOutputEnabled3() {
    }
    public override bool Invoke(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      return output.isEnabled;
    }
    internal static readonly IsOutputEnabled3 Instance = new IsOutputEnabled3();
  }
  /// <summary>
  /// Keeps output specs that do not require a developer feature.
  /// </summary>
  [Serializable]
  internal sealed class IsGeneralOutput : FSharpFunc<ReportOutputSpec,bool>
  {
    [DebuggerNonUserCode]
    internal IsGeneralOutput() {
    }
    public override bool Invoke(ReportOutputSpec x) {
      return !x.RequiresDeveloperFeature;
    }
    internal static readonly IsGeneralOutput Instance = new IsGeneralOutput();
  }
  /// <summary>
  /// Union tag 1 maps to the "Developer" group name; every other tag, including 0, maps to
  /// "General".
  /// </summary>
  [Serializable]
  internal sealed class GroupNameOfReport : FSharpFunc<Vallavan.Prism.ViewModel.ReportViewModel,string>
  {
    [DebuggerNonUserCode]
    internal GroupNameOfReport() {
    }
    public override string Invoke(Vallavan.Prism.ViewModel.ReportViewModel report) {
      return report.group.Tag == 1 ? "Developer" : "General";
    }
    internal static readonly GroupNameOfReport Instance = new GroupNameOfReport();
  }
  /// <summary>
  /// Turns one grouped pair of group name and reports into a group view model, placing the reports
  /// in an observable list.
  /// </summary>
  [Serializable]
  internal sealed class CreateReportGroup : FSharpFunc<Tuple<string,IEnumerable<Vallavan.Prism.ViewModel.ReportViewModel>>,Vallavan.Prism.ViewModel.ReportGroupViewModel>
  {
    [DebuggerNonUserCode]
    internal CreateReportGroup() {
    }
    public override Vallavan.Prism.ViewModel.ReportGroupViewModel Invoke(Tuple<string,IEnumerable<Vallavan.Prism.ViewModel.ReportViewModel>> tupledArg) {
      var name = tupledArg.Item1;
      var reports = tupledArg.Item2;
      return new Vallavan.Prism.ViewModel.ReportGroupViewModel(name, ObservableList.Of<Vallavan.Prism.ViewModel.ReportViewModel>(reports));
    }
    internal static readonly CreateReportGroup Instance = new CreateReportGroup();
  }
  /// <summary>
  /// Subscribes the supplied handler to the output's PropertyChanged event through the interface;
  /// RemoveOutputPropertyChanged undoes this with the same delegate.
  /// </summary>
  [Serializable]
  internal sealed class AddOutputPropertyChanged : FSharpFunc<PropertyChangedEventHandler,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportOutputViewModel output;
    [DebuggerNonUserCode]
    internal AddOutputPropertyChanged(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      this.output = output;
    }
    public override Unit Invoke(PropertyChangedEventHandler eventDelegate) {
      ((INotifyPropertyChanged)(output)).PropertyChanged += eventDelegate;
      return null;
    }
  }
  /// <summary>
  /// Unsubscribing takes effect only for the same delegate instance that was added.
  /// </summary>
  [Serializable]
  internal sealed class RemoveOutputPropertyChanged : FSharpFunc<PropertyChangedEventHandler,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportOutputViewModel output;
    [DebuggerNonUserCode]
    internal RemoveOutputPropertyChanged(Vallavan.Prism.ViewModel.ReportOutputViewModel output) {
      this.output = output;
    }
    public override Unit Invoke(PropertyChangedEventHandler eventDelegate) {
      ((INotifyPropertyChanged)(output)).PropertyChanged -= eventDelegate;
      return null;
    }
  }
  /// <summary>
  /// Adapts a curried F# callback, which takes the sender and then the event arguments, to the
  /// two-argument PropertyChangedEventHandler; InvokeFast applies both arguments in one call.
  /// </summary>
  [Serializable]
  internal sealed class PropertyChangedForwarder
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback;
    public PropertyChangedForwarder(FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback) {
      this.callback = callback;
    }
    internal void Invoke(object sender, PropertyChangedEventArgs e) {
      FSharpFunc<object,PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }
  }
  /// <summary>
  /// Each call builds a new forwarder and delegate, so a caller must keep the instance it
  /// subscribed in order to remove it later.
  /// </summary>
  [Serializable]
  internal sealed class CreatePropertyChangedHandler : FSharpFunc<FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>>,PropertyChangedEventHandler>
  {
    [DebuggerNonUserCode]
    internal CreatePropertyChangedHandler() {
    }
    public override PropertyChangedEventHandler Invoke(FSharpFunc<object,FSharpFunc<PropertyChangedEventArgs,Unit>> callback) {
      return new PropertyChangedEventHandler(new PropertyChangedForwarder(callback).Invoke);
    }
    internal static readonly CreatePropertyChangedHandler Instance = new CreatePropertyChangedHandler();
  }
  /// <summary>
  /// Lazy sequence of (report kind, output spec) pairs, one for each output in each report's
  /// EnabledOutputs, following the order of owner.reports. The pc field records where it stands: 0
  /// not started, 1 between reports, 2 just opened a report's outputs, 3 after yielding an output,
  /// 4 finished.
  /// </summary>
  [Serializable]
  internal sealed class EnabledOutputSpecs : GeneratedSequenceBase<Tuple<ReportKind,ReportOutputSpec>>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel owner;
    public Vallavan.Prism.ViewModel.ReportViewModel report;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<Vallavan.Prism.ViewModel.ReportViewModel> reportEnumerator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IEnumerator<Vallavan.Prism.ViewModel.ReportOutputViewModel> outputEnumerator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int pc;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Tuple<ReportKind,ReportOutputSpec> current;
    public EnabledOutputSpecs(Vallavan.Prism.ViewModel.ReportsViewModel owner, Vallavan.Prism.ViewModel.ReportViewModel report, IEnumerator<Vallavan.Prism.ViewModel.ReportViewModel> reportEnumerator, IEnumerator<Vallavan.Prism.ViewModel.ReportOutputViewModel> outputEnumerator, int pc, Tuple<ReportKind,ReportOutputSpec> current) {
      this.owner = owner;
      this.report = report;
      this.reportEnumerator = reportEnumerator;
      this.outputEnumerator = outputEnumerator;
      this.pc = pc;
      this.current = current;
    }
    /// <summary>
    /// Resumes from pc. It returns 1 after putting a pair into current, and 0 once every report has
    /// been visited. For example, report A with outputs a1 and a2, then report B with none, yields
    /// (A,a1) and (A,a2), then ends after B's empty enumerator is disposed.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<Tuple<ReportKind,ReportOutputSpec>> next) {
      // Once finished, every further call returns 0 with no current value.
      if(this.pc == 4) 
      {
        this.current = null;
        return 0;
      }
      // The reports enumerator is opened on the first call, not in the constructor, so reports are
      // read only when enumeration starts.
      if(this.pc == 0) 
      {
        this.reportEnumerator = ((IEnumerable<Vallavan.Prism.ViewModel.ReportViewModel>)this.owner.reports).GetEnumerator();
        this.pc = 1;
      }
      while(true) 
      {
        // Inner step: yield the next output of the current report, or dispose its enumerator and
        // fall back to the outer loop over reports.
        if(this.pc == 2 || this.pc == 3) 
        {
          if(this.outputEnumerator.MoveNext()) 
          {
            Vallavan.Prism.ViewModel.ReportOutputViewModel output = this.outputEnumerator.Current;
            this.pc = 3;
            this.current = new Tuple<ReportKind,ReportOutputSpec>(this.report.kind, output.spec);
            return 1;
          }
          this.pc = 1;
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Vallavan.Prism.ViewModel.ReportOutputViewModel>>(this.outputEnumerator);
          this.outputEnumerator = null;
          this.report = null;
        }
        // Moves to the next report and opens its enabled outputs; a report without any is passed
        // over on the next turn of the loop.
        if(this.reportEnumerator.MoveNext()) 
        {
          this.report = this.reportEnumerator.Current;
          this.outputEnumerator = this.report.EnabledOutputs.GetEnumerator();
          this.pc = 2;
        } else 
        {
          // No reports are left, so the outer enumerator is disposed and the sequence is marked
          // finished.
          this.pc = 4;
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Vallavan.Prism.ViewModel.ReportViewModel>>(this.reportEnumerator);
          this.reportEnumerator = null;
          this.current = null;
          return 0;
        }
      }
    }
    /// <summary>
    /// Early stop: disposes the open output enumerator before the reports enumerator. Because pc is
    /// updated before each Dispose, a throwing Dispose makes the loop continue with the next level,
    /// and the last exception is rethrown once pc reaches 4.
    /// </summary>
    public override void Close() {
      System.Exception error = null;
      while(this.pc != 4) 
      {
        try 
        {
          if(this.pc == 2 || this.pc == 3) 
          {
            this.pc = 1;
            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Vallavan.Prism.ViewModel.ReportOutputViewModel>>(this.outputEnumerator);
          }
          if(this.pc == 1) 
          {
            this.pc = 4;
            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Vallavan.Prism.ViewModel.ReportViewModel>>(this.reportEnumerator);
          }
          this.pc = 4;
          this.current = null;
        } catch(System.Exception e) 
        {
          error = e;
        }
      }
      if(error != null) 
      {
        throw error;
      }
    }
    /// <summary>
    /// Only a sequence that has started and not yet finished holds enumerators that Close must
    /// dispose.
    /// </summary>
    public override bool CheckClose {
      get {
        switch (this.pc) {
          case 0:
          case 4:
            return false;
          default:
            return true;
        }
      }
    }
    [DebuggerNonUserCode]
    public override Tuple<ReportKind,ReportOutputSpec> LastGenerated {
      get {
        return this.current;
      }
    }
    /// <summary>
    /// A fresh enumeration starts again from pc 0 with only the owner, so it reads the current
    /// reports.
    /// </summary>
    [DebuggerNonUserCode]
    public override IEnumerator<Tuple<ReportKind,ReportOutputSpec>> GetFreshEnumerator() {
      return new EnabledOutputSpecs(this.owner, null, null, null, 0, null);
    }
  }
  /// <summary>
  /// Pairs each target's report kind with the owner's checkSpec verdict for it: Ok holding the
  /// spec, or Error holding a message.
  /// </summary>
  [Serializable]
  internal sealed class CheckTarget : FSharpFunc<Tuple<ReportKind,ReportOutputSpec>,Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public override Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> Invoke(Tuple<ReportKind,ReportOutputSpec> tupledArg) {
      var reportKind = tupledArg.Item1;
      var reportOutput = tupledArg.Item2;
      return new Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>(reportKind, @this.checkSpec(reportKind, reportOutput));
    }
  }
  /// <summary>
  /// Command body that enables every report through SetAllReportsEnabled(true).
  /// </summary>
  [Serializable]
  internal sealed class EnableAllReports : FSharpFunc<object,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public override Unit Invoke(object _) {
      @this.SetAllReportsEnabled(true);
      return null;
    }
  }
  /// <summary>
  /// Command body that disables every report through SetAllReportsEnabled(false).
  /// </summary>
  [Serializable]
  internal sealed class DisableAllReports : FSharpFunc<object,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public override Unit Invoke(object _) {
      @this.SetAllReportsEnabled(false);
      return null;
    }
  }
  /// <summary>
  /// Opens the file explorer at lastReportPath, read at the moment the command runs.
  /// </summary>
  [Serializable]
  internal sealed class RevealLastReport : FSharpFunc<object,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel owner;
    [DebuggerNonUserCode]
    internal RevealLastReport(Vallavan.Prism.ViewModel.ReportsViewModel owner) {
      this.owner = owner;
    }
    public override Unit Invoke(object _) {
      Shell.revealInFileExplorer(owner.lastReportPath);
      return null;
    }
  }
  /// <summary>
  /// Batch entry. It reads CheckedTargets once, splits off the targets that cannot run, writes a
  /// message listing them, and then continues in RunBatch with all of this state.
  /// </summary>
  [Serializable]
  internal sealed class ExecuteBatch : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Generic usability predicate, passed on to RunBatch as a type function.
      var isUsableTarget = IsUsableTargetFunc.Instance;
      var checkedTargets = this.@this.CheckedTargets;
      StringBuilder unusableTargetsMsg = new StringBuilder();
      // A target counts as unusable exactly when TargetCanRun is false for it.
      var unusableTargets = Block.filter<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>(IsUnusableTarget.Instance, checkedTargets);
      FSharpAsync<Unit> computation;
      // With no unusable targets, the message builder stays empty and the step that lists them is
      // skipped.
      if(unusableTargets.Length > 0) 
      {
        // A header and an empty entry come first, followed by one bullet per failing target from
        // AppendUnusableTarget.
        StringBuilderOperators.op_PlusDivideEquals<string>(unusableTargetsMsg, "Some reports could not be processed:");
        StringBuilderOperators.op_PlusDivideEquals<string>(unusableTargetsMsg, "");
        IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> objs1 = ((IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>)(unusableTargets));
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>(objs1, new AppendUnusableTarget(unusableTargetsMsg));
      } else 
      {
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // RunBatch is delayed so it starts only after the message has been built.
      var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RunBatch(this.@this, isUsableTarget, checkedTargets, unusableTargetsMsg, unusableTargets));
      var part2 = new AfterUnusableTargetsMessage(computation1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterUnusableTargetsMessage(computation, part2));
    }
  }
  /// <summary>
  /// Generic predicate held as a type function: three Specialize calls fix TKind, TValue and TError
  /// in turn and produce an IsUsableTarget for those types.
  /// </summary>
  [Serializable]
  internal sealed class IsUsableTargetFunc : FSharpTypeFunc
  {
    [DebuggerNonUserCode]
    internal IsUsableTargetFunc() {
    }
    [DebuggerNonUserCode]
    public override object Specialize<TKind>() {
      return new IsUsableTargetFunc1<TKind>(this);
    }
    internal static readonly IsUsableTargetFunc Instance = new IsUsableTargetFunc();
  }
  /// <summary>
  /// Second level: TKind is fixed; it keeps the root and fixes TValue next.
  /// </summary>
  [Serializable]
  internal sealed class IsUsableTargetFunc1<TKind> : FSharpTypeFunc
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc root;
    [DebuggerNonUserCode]
    internal IsUsableTargetFunc1(IsUsableTargetFunc root) {
      this.root = root;
    }
    [DebuggerNonUserCode]
    public override object Specialize<TValue>() {
      return new IsUsableTargetFunc2<TKind,TValue>(root, this);
    }
  }
  /// <summary>
  /// Third level: TKind and TValue are fixed; it fixes TError and yields the predicate.
  /// </summary>
  [Serializable]
  internal sealed class IsUsableTargetFunc2<TKind,TValue> : FSharpTypeFunc
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc root;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc1<TKind> kindFunc;
    [DebuggerNonUserCode]
    internal IsUsableTargetFunc2(IsUsableTargetFunc root, IsUsableTargetFunc1<TKind> kindFunc) {
      this.root = root;
      this.kindFunc = kindFunc;
    }
    [DebuggerNonUserCode]
    public override object Specialize<TError>() {
      return new IsUsableTarget<TKind,TValue,TError>(root, kindFunc, this);
    }
  }
  /// <summary>
  /// Forwards the pair unchanged to TargetCanRun; the fields only keep the levels that produced it.
  /// </summary>
  [Serializable]
  internal sealed class IsUsableTarget<TKind,TValue,TError> : FSharpFunc<Tuple<TKind,FSharpResult<TValue,TError>>,bool>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc root;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc1<TKind> kindFunc;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IsUsableTargetFunc2<TKind,TValue> valueFunc;
    [DebuggerNonUserCode]
    internal IsUsableTarget(IsUsableTargetFunc root, IsUsableTargetFunc1<TKind> kindFunc, IsUsableTargetFunc2<TKind,TValue> valueFunc) {
      this.root = root;
      this.kindFunc = kindFunc;
      this.valueFunc = valueFunc;
    }
    public override bool Invoke(Tuple<TKind,FSharpResult<TValue,TError>> tupledArg) {
      return af.ae.Reports.TargetCanRun<TKind, TValue, TError>(tupledArg);
    }
  }
  /// <summary>
  /// Exact complement of IsUsableTarget for concrete report types; ExecuteBatch uses it to pick the
  /// targets for the error message.
  /// </summary>
  [Serializable]
  internal sealed class IsUnusableTarget : FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,bool>
  {
    [DebuggerNonUserCode]
    internal IsUnusableTarget() {
    }
    public override bool Invoke(Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> x) {
      return !af.ae.Reports.TargetCanRun<ReportKind, ReportOutputSpec, string>(x);
    }
    internal static readonly IsUnusableTarget Instance = new IsUnusableTarget();
  }
  /// <summary>
  /// Continuation that yields the delayed RunBatch step once the message step has finished.
  /// </summary>
  [Serializable]
  internal sealed class AfterUnusableTargetsMessage : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterUnusableTargetsMessage(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the message step, which may do nothing, and then RunBatch.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterUnusableTargetsMessage : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterUnusableTargetsMessage(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Appends one bullet and an empty entry for each target checked as Error.
  /// </summary>
  [Serializable]
  internal sealed class AppendUnusableTarget : FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,FSharpAsync<Unit>>
  {
    public StringBuilder unusableTargetsMsg;
    [DebuggerNonUserCode]
    internal AppendUnusableTarget(StringBuilder unusableTargetsMsg) {
      this.unusableTargetsMsg = unusableTargetsMsg;
    }
    public override FSharpAsync<Unit> Invoke(Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> target) {
      ReportKind reportKind = target.Item1;
      FSharpResult<ReportOutputSpec,string> result = target.Item2;
      // Only tag 1, the Error case of FSharpResult, adds text. For example, a kind named "Summary"
      // with error "no data" appends "* Summary: no data"; an Ok result that failed TargetCanRun
      // adds nothing.
      if(result.Tag == 1) 
      {
        string error = result.ErrorValue;
        StringBuilderOperators.op_PlusDivideEquals<string>(unusableTargetsMsg, string.Concat("* ", reportKind.Name, ": ", error));
        StringBuilderOperators.op_PlusDivideEquals<string>(unusableTargetsMsg, "");
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Builds the key (report kind, output kind) from a checked target; TargetOutputKind derives the
  /// output kind from the result.
  /// </summary>
  [Serializable]
  internal sealed class ToOutputKey : FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,Tuple<ReportKind,ReportOutputKind>>
  {
    [DebuggerNonUserCode]
    internal ToOutputKey() {
    }
    public override Tuple<ReportKind,ReportOutputKind> Invoke(Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> tupledArg) {
      ReportKind reportKind = tupledArg.Item1;
      FSharpResult<ReportOutputSpec,string> result = tupledArg.Item2;
      return new Tuple<ReportKind,ReportOutputKind>(reportKind, af.ae.Reports.TargetOutputKind<string>(result));
    }
    internal static readonly ToOutputKey Instance = new ToOutputKey();
  }
  [Serializable]
  internal sealed partial class ShowBatchResults : FSharpFunc<FSharpMap<Tuple<ReportKind,ReportOutputKind>,OperationViewModel>,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Receives the map of finished operations keyed by report and output kind, and the unusable
    /// targets that are listed after them.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public override FSharpAsync<Unit> Invoke(FSharpMap<Tuple<ReportKind,ReportOutputKind>,OperationViewModel> rawResults) {
      // Converts each entry to a display row; FSharpMap enumerates in ascending key order, so rows
      // follow that order.
      ImmutableArray<ReportBatchResult<bool, bool, string, string>> results = ImmutableArray.CreateRange<ReportBatchResult<bool, bool, string, string>>(SeqModule.Map<KeyValuePair<Tuple<ReportKind,ReportOutputKind>,OperationViewModel>,ReportBatchResult<bool, bool, string, string>>(ToBatchResult.Instance, rawResults));
      // WPF controls are built next, so the chain switches to the UI thread first.
      var computation = UIThreadExtensions.switchToUI();
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterThreadSwitch(this.@this, unusableTargets, results, computation));
    }
  }
  /// <summary>
  /// Waits for the map of finished operations, then hands it and the unusable targets to
  /// ShowBatchResults.
  /// </summary>
  [Serializable]
  internal sealed class BindBatchResults : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<FSharpMap<Tuple<ReportKind,ReportOutputKind>,OperationViewModel>> computation;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,FSharpMap<Tuple<ReportKind,ReportOutputKind>,OperationViewModel>>(ctxt, computation, new ShowBatchResults(this.@this, unusableTargets));
    }
  }
  /// <summary>
  /// Summarises one finished operation as canceled flag, faulted flag, output file name and a note.
  /// </summary>
  [Serializable]
  internal sealed class ToBatchResult : FSharpFunc<KeyValuePair<Tuple<ReportKind,ReportOutputKind>,OperationViewModel>,ReportBatchResult<bool, bool, string, string>>
  {
    [DebuggerNonUserCode]
    internal ToBatchResult() {
    }
    public override ReportBatchResult<bool, bool, string, string> Invoke(KeyValuePair<Tuple<ReportKind,ReportOutputKind>,OperationViewModel> kv) {
      Tuple<ReportKind,ReportOutputKind> patternInput = kv.Key;
      ReportOutputKind output = patternInput.Item2;
      ReportKind report = patternInput.Item1;
      OperationViewModel op = kv.Value;
      string note;
      // Cancellation is tested before faults, so a canceled operation is never reported as an
      // error.
      if(op.Completion.IsCanceled) 
      {
        // For example, Title "Export" gives "Canceled: Export", and DetailTitle "step 2" gives
        // "Canceled: Export (step 2)". A blank or whitespace-only DetailTitle is left out.
        note = string.IsNullOrWhiteSpace(op.DetailTitle) ? string.Concat("Canceled: ", op.Title) : string.Concat("Canceled: ", op.Title, " (", op.DetailTitle, ")");
      } else if(op.Completion.IsFaulted) 
      {
        // Line breaks in the exception message become the ⮒ symbol, so the note stays on one row;
        // for example, "a\nb" becomes "a⮒b".
        note = string.Concat("Error (see log for details): ", ((System.Exception)op.Completion.Exception).Message.ReplaceLineEndings("⮒"));
      } else if(op.Completion.IsCompletedSuccessfully) 
      {
        note = "Completed successfully";
      } else 
      {
        // Fallback for a task not yet in a final state; the note names its TaskStatus, for example
        // "Task Status = Running".
        note = string.Concat("Task Status = ", op.Completion.Status.ToString());
      }
      // The file name is the report's FileName followed directly by the output kind's Extension,
      // with no separator added.
      string outputFileName = string.Concat(report.FileName, output.Extension);
      bool hasOperationFaulted = op.Completion.IsFaulted;
      // Argument order matters: AddResultCells reads these back as IsCanceled, IsFaulted, Report
      // and Status.
      return new ReportBatchResult<bool, bool, string, string>(op.Completion.IsCanceled, hasOperationFaulted, outputFileName, note);
    }
    internal static readonly ToBatchResult Instance = new ToBatchResult();
  }
  [Serializable]
  internal sealed partial class BuildResultsTable : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Builds the results grid on the UI thread. It uses two columns, adds one row per batch
    /// result, then rows for the unusable targets, and only then places cells.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public ImmutableArray<ReportBatchResult<bool, bool, string, string>> results;
    public override FSharpAsync<Unit> Invoke(Unit _) {
      Grid resultsTable = new Grid();
      // Column 0 holds the file name or report name, and column 1 holds the status text.
      resultsTable.ColumnDefinitions.Add(new ColumnDefinition());
      resultsTable.ColumnDefinitions.Add(new ColumnDefinition());
      FSharpAsync<Unit> computation1;
      IEnumerable<ReportBatchResult<bool, bool, string, string>> other = (IEnumerable<ReportBatchResult<bool, bool, string, string>>)results;
      // The row item is ignored; only the count of results matters here.
      computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<ReportBatchResult<bool, bool, string, string>>(other, new AddResultRow(resultsTable));
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AddUnusableTargetRows(this.@this, unusableTargets, results, resultsTable));
      var part2 = new AfterResultRows(computation);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterResultRows(computation1, part2));
    }
  }
  [Serializable]
  internal sealed partial class BindAfterThreadSwitch : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    /// <summary>
    /// Runs the UI-thread switch and only then BuildResultsTable, so the Grid is created on the UI
    /// thread.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public ImmutableArray<ReportBatchResult<bool, bool, string, string>> results;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation, new BuildResultsTable(this.@this, unusableTargets, results));
    }
  }
  /// <summary>
  /// Adds one row definition for a result and ignores its content.
  /// </summary>
  [Serializable]
  internal sealed class AddResultRow : FSharpFunc<ReportBatchResult<bool, bool, string, string>,FSharpAsync<Unit>>
  {
    public Grid resultsTable;
    [DebuggerNonUserCode]
    internal AddResultRow(Grid resultsTable) {
      this.resultsTable = resultsTable;
    }
    public override FSharpAsync<Unit> Invoke(ReportBatchResult<bool, bool, string, string> _) {
      resultsTable.RowDefinitions.Add(new RowDefinition());
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Continuation that yields the step adding rows for unusable targets.
  /// </summary>
  [Serializable]
  internal sealed class AfterResultRows : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterResultRows(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the result-row step and then the unusable-target rows.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterResultRows : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterResultRows(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Adds one row definition for an unusable target and ignores its content.
  /// </summary>
  [Serializable]
  internal sealed class AddUnusableTargetRow : FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,FSharpAsync<Unit>>
  {
    public Grid resultsTable;
    [DebuggerNonUserCode]
    internal AddUnusableTargetRow(Grid resultsTable) {
      this.resultsTable = resultsTable;
    }
    public override FSharpAsync<Unit> Invoke(Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>> _) {
      resultsTable.RowDefinitions.Add(new RowDefinition());
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Continuation that yields the cell-filling step.
  /// </summary>
  [Serializable]
  internal sealed class AfterUnusableTargetRows : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterUnusableTargetRows(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the unusable-target rows and then fills the cells.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterUnusableTargetRows : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterUnusableTargetRows(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  [Serializable]
  internal sealed partial class AddUnusableTargetRows : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Adds one more row per unusable target; with 3 results and 2 unusable targets, the grid ends
    /// with 5 row definitions.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public ImmutableArray<ReportBatchResult<bool, bool, string, string>> results;
    public Grid resultsTable;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<Unit> computation;
      IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> other = (IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>)unusableTargets;
      computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>(other, new AddUnusableTargetRow(resultsTable));
      var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FillResultsTable(this.@this, unusableTargets, results, resultsTable));
      var part2 = new AfterUnusableTargetRows(computation1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterUnusableTargetRows(computation, part2));
    }
  }
  [Serializable]
  internal sealed partial class FillResultsTable : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Fills the grid's cells. Results come first, and unusable targets continue from the same row
    /// counter.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public ImmutableArray<ReportBatchResult<bool, bool, string, string>> results;
    public Grid resultsTable;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // The row counter starts at 0. The two flags start false and record whether any row was an
      // error or a cancellation; NotifyBatchCompleted reads them at the end.
      FSharpRef<int> row = new FSharpRef<int>(0);
      FSharpRef<bool> hasErrors = new FSharpRef<bool>(false);
      FSharpRef<bool> hasCancelations = new FSharpRef<bool>(false);
      FSharpAsync<Unit> computation1;
      IEnumerable<ReportBatchResult<bool, bool, string, string>> other = (IEnumerable<ReportBatchResult<bool, bool, string, string>>)results;
      // Each result goes through AddResultCells, which shares the row counter and both flags.
      computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<ReportBatchResult<bool, bool, string, string>>(other, new AddResultCells(resultsTable, row, hasErrors, hasCancelations));
      var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FillUnusableTargets(this.@this, this.unusableTargets, resultsTable, row, hasErrors, hasCancelations));
      var part2 = new AfterResultCells(computation);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterResultCells(computation1, part2));
    }
  }
  /// <summary>
  /// Builds the name cell and status cell for one result, colours the status, and leaves placement
  /// to PlaceResultCells.
  /// </summary>
  [Serializable]
  internal sealed class AddResultCells : FSharpFunc<ReportBatchResult<bool, bool, string, string>,FSharpAsync<Unit>>
  {
    public Grid resultsTable;
    public FSharpRef<int> row;
    public FSharpRef<bool> hasErrors;
    public FSharpRef<bool> hasCancelations;
    [DebuggerNonUserCode]
    internal AddResultCells(Grid resultsTable, FSharpRef<int> row, FSharpRef<bool> hasErrors, FSharpRef<bool> hasCancelations) {
      this.resultsTable = resultsTable;
      this.row = row;
      this.hasErrors = hasErrors;
      this.hasCancelations = hasCancelations;
    }
    public override FSharpAsync<Unit> Invoke(ReportBatchResult<bool, bool, string, string> result) {
      TextBlock col1 = new TextBlock();
      string value = result.Report;
      // A null report name, or later a null status, is shown as empty text.
      string reportText = string.Equals(value, null) ? "" : value;
      col1.Text = reportText;
      // The 10-unit right margin separates the name column from the status.
      col1.Margin = new Thickness(0, 0, 10, 0);
      Grid.SetRow(col1, row.contents);
      Grid.SetColumn(col1, 0);
      TextBlock col2 = new TextBlock();
      string value1 = result.Status;
      string statusText = string.Equals(value1, null) ? "" : value1;
      col2.Text = statusText;
      FSharpAsync<Unit> computation;
      // Canceled is checked before faulted, matching ToBatchResult. Canceled rows are orange-red
      // and set hasCancelations; faulted rows use the skin's critical brush and set hasErrors;
      // other rows keep the default colour.
      if(result.IsCanceled) 
      {
        col2.Foreground = Brushes.OrangeRed;
        hasCancelations.contents = true;
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      } else if(result.IsFaulted) 
      {
        // lookupAs fetches the brush from the skin resources by key as a SolidColorBrush.
        col2.Foreground = SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
        hasErrors.contents = true;
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      } else 
      {
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // Placement is delayed until after the status branch; it uses the same row value already
      // given to col1.
      var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PlaceResultCells(resultsTable, row, col1, col2));
      var part2 = new AfterResultStatus(computation1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterResultStatus(computation, part2));
    }
  }
  /// <summary>
  /// Continuation that yields the unusable-target pass after all result rows.
  /// </summary>
  [Serializable]
  internal sealed class AfterResultCells : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterResultCells(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs every result row, then the unusable-target pass.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterResultCells : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterResultCells(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Continuation that yields the placement step after the status colour is chosen.
  /// </summary>
  [Serializable]
  internal sealed class AfterResultStatus : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterResultStatus(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the status branch, then the placement step.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterResultStatus : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterResultStatus(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Puts the status cell in column 1 of the current row, adds both cells, then advances the row.
  /// For example, with row 2 both cells go to row 2 and the next item uses row 3.
  /// </summary>
  [Serializable]
  internal sealed class PlaceResultCells : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public Grid resultsTable;
    public FSharpRef<int> row;
    public TextBlock col1;
    public TextBlock col2;
    [DebuggerNonUserCode]
    internal PlaceResultCells(Grid resultsTable, FSharpRef<int> row, TextBlock col1, TextBlock col2) {
      this.resultsTable = resultsTable;
      this.row = row;
      this.col1 = col1;
      this.col2 = col2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      Grid.SetRow(col2, row.contents);
      Grid.SetColumn(col2, 1);
      resultsTable.Children.Add(col1);
      resultsTable.Children.Add(col2);
      row.contents = row.contents + 1;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  [Serializable]
  internal sealed partial class AddUnusableTargetCells : FSharpFunc<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Handles one unusable target per call, using the shared grid, row counter and error flag; it
    /// has no field for the cancellation flag.
    /// </summary>
    public Grid resultsTable;
    public FSharpRef<int> row;
    public FSharpRef<bool> hasErrors;
    [DebuggerNonUserCode]
    internal AddUnusableTargetCells(Grid resultsTable, FSharpRef<int> row, FSharpRef<bool> hasErrors) {
      this.resultsTable = resultsTable;
      this.row = row;
      this.hasErrors = hasErrors;
    }
  }
  /// <summary>
  /// Continuation that yields the notification step after the unusable-target cells.
  /// </summary>
  [Serializable]
  internal sealed class AfterUnusableTargetCells : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterUnusableTargetCells(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs the unusable-target cells, then the notification step.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterUnusableTargetCells : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterUnusableTargetCells(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  [Serializable]
  internal sealed partial class FillUnusableTargets : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Writes the unusable-target rows, then raises the notification with the flags collected over
    /// both passes.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets;
    public Grid resultsTable;
    public FSharpRef<int> row;
    public FSharpRef<bool> hasErrors;
    public FSharpRef<bool> hasCancelations;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<Unit> computation;
      IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> other = (IEnumerable<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>)unusableTargets;
      computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>>(other, new AddUnusableTargetCells(resultsTable, row, hasErrors));
      var computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NotifyBatchCompleted(this.@this, resultsTable, hasErrors, hasCancelations));
      var part2 = new AfterUnusableTargetCells(computation1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindAfterUnusableTargetCells(computation, part2));
    }
  }
  /// <summary>
  /// Continuation that yields a prepared next step; it pairs with BindAfterUnusableTargetStatus.
  /// </summary>
  [Serializable]
  internal sealed class AfterUnusableTargetStatus : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;
    [DebuggerNonUserCode]
    internal AfterUnusableTargetStatus(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }
  /// <summary>
  /// Runs a first computation, then the step that AfterUnusableTargetStatus yields.
  /// </summary>
  [Serializable]
  internal sealed class BindAfterUnusableTargetStatus : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit,FSharpAsync<Unit>> part2;
    [DebuggerNonUserCode]
    internal BindAfterUnusableTargetStatus(FSharpAsync<Unit> computation1, FSharpFunc<Unit,FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit,Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Same placement as PlaceResultCells, used for unusable-target rows: column 1, add both cells,
  /// advance the row.
  /// </summary>
  [Serializable]
  internal sealed class PlaceUnusableTargetCells : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    public Grid resultsTable;
    public FSharpRef<int> row;
    public TextBlock col1;
    public TextBlock col2;
    [DebuggerNonUserCode]
    internal PlaceUnusableTargetCells(Grid resultsTable, FSharpRef<int> row, TextBlock col1, TextBlock col2) {
      this.resultsTable = resultsTable;
      this.row = row;
      this.col1 = col1;
      this.col2 = col2;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      Grid.SetRow(col2, row.contents);
      Grid.SetColumn(col2, 1);
      resultsTable.Children.Add(col1);
      resultsTable.Children.Add(col2);
      row.contents = row.contents + 1;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  [Serializable]
  internal sealed partial class NotifyBatchCompleted : FSharpFunc<Unit,FSharpAsync<Unit>>
  {
    /// <summary>
    /// Final step of a batch: posts the results grid as the body of a notification.
    /// </summary>
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public Grid resultsTable;
    public FSharpRef<bool> hasErrors;
    public FSharpRef<bool> hasCancelations;
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      NotificationStatus status;
      // Errors outrank cancellations: any error gives an error notification, otherwise any
      // cancellation gives a warning, otherwise success.
      if(hasErrors.contents) 
      {
        status = NotificationStatus.Error;
      } else if(hasCancelations.contents) 
      {
        status = NotificationStatus.Warning;
      } else 
      {
        status = NotificationStatus.Success;
      }
      // A disposed workspace gets no notification, but the step still completes.
      if(!this.@this.workspace.IsDisposed) 
      {
        NotificationCollectionViewModel notifications = this.@this.workspace.Notifications;
        NotificationRequestBuilder notification = NotificationRequestBuilderModule.notification;
        NotificationRequestBuilder builder = NotificationRequestBuilderModule.notification;
        // The builder chain sets the status, then the fixed title, then attaches the results grid
        // as the message content.
        NotificationRequest request = notification.messageUi(builder.title(NotificationRequestBuilderModule.notification.status(null, FSharpOption<NotificationStatus>.Some(status)), "Report batch completed"), resultsTable);
        NotificationViewModelMapExtensions.Notify(notifications, request);
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Adapts the command's object parameter, which is ignored, to ExecuteAsync.
  /// </summary>
  [Serializable]
  internal sealed class ExecuteCommand : FSharpFunc<object,FSharpAsync<Unit>>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel @this;
    public override FSharpAsync<Unit> Invoke(object _) {
      return this.@this.ExecuteAsync();
    }
  }
  /// <summary>
  /// Asks the owner to recompute availability; it takes unit, so it can be passed wherever a unit
  /// callback is expected.
  /// </summary>
  [Serializable]
  internal sealed class RefreshAvailability : FSharpFunc<Unit,Unit>
  {
    public Vallavan.Prism.ViewModel.ReportsViewModel owner;
    [DebuggerNonUserCode]
    internal RefreshAvailability(Vallavan.Prism.ViewModel.ReportsViewModel owner) {
      this.owner = owner;
    }
    public override Unit Invoke(Unit _) {
      owner.refreshAvailability();
      return null;
    }
  }
}
