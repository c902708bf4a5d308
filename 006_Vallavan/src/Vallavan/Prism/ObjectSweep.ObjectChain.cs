/*
 * Builds the per-object step of a sweep as a chain of F# async function objects: wait for deferred
 * work, then, if enabled, scroll every virtualized view and jump through views, then settle and
 * record the object. WaitThenExerciseObject starts the wait, and AwaitDeferredWork passes its bool
 * to ScrollJumpThenRecord, which stores it in a shared idle ref. ScrollThroughView and
 * AwaitViewScroll scroll one viewer each, and RecordPageTimes appends that viewer's page times and
 * ANDs its idle result into the ref. ScrollThenJump and ExerciseThenRecord order the stages with
 * Bind, so each stage starts only after the previous one completes. Ref cells and collections are
 * shared by every step that holds them, while plain ints and doubles travel as copies.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
namespace Vallavan.Prism
{
  public static partial class ObjectSweep
  {
    /// <summary>
    /// Entry closure for one object. It holds the whole per-object state and passes it on
    /// unchanged. Because it is an FSharpFunc over unit, nothing happens until a caller invokes it
    /// and runs the async it returns.
    /// </summary>
    [Serializable]
    internal sealed class WaitThenExerciseObject : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Its Window is the root that the scroll and jump steps search for virtualized views.
      /// </summary>
      public WorkspaceDialogContext ctx;

      public ObjectSweepOptions options;

      public CancellationTokenSource cts;

      public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

      public Vallavan.Prism.ViewModel.ProgressDialogViewModel progress;

      public Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics;

      public List<ObjectSweepEntry> entries;

      public Dictionary<string, int> rowCounts;

      public List<ObjectSweepRowSample> rowSamples;

      /// <summary>
      /// Ref cell, so a value set in any later step is seen by every holder of the same cell, not
      /// only by this closure.
      /// </summary>
      public FSharpRef<FSharpOption<string>> stoppedEarly;

      /// <summary>
      /// Shared ref like stoppedEarly. Other closures in the chain read or change it through the
      /// same cell.
      /// </summary>
      public FSharpRef<int> index;

      public Vallavan.Workspace.QualifiedObjectReference qoref;

      public Vallavan.Syntax.IdAndName idAndName;

      public Vallavan.Semantics.Link link;

      /// <summary>
      /// Plain int, copied into each closure in turn. A change made by a later step does not flow
      /// back to this field.
      /// </summary>
      public int logged;

      public int bindingFailures;

      public List<string> errors;

      public List<string> details;

      public FSharpRef<int> declarations;

      /// <summary>
      /// Shared with ScrollThroughView and RecordPageTimes, which append each viewer's page timings
      /// to the end of this list.
      /// </summary>
      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<FSharpList<double>> jumpTimes;

      /// <summary>
      /// The same Stopwatch instance is handed down the chain, so every step that reads it sees one
      /// running clock for this object.
      /// </summary>
      public Stopwatch objectClock;

      public FSharpRef<FSharpOption<double>> firstFrame;

      /// <summary>
      /// Plain double copied by value, like logged, unlike the ref-wrapped timings.
      /// </summary>
      public double opened;

      /// <summary>
      /// F# maps are immutable, so passing this along shares one fixed snapshot of the open stages.
      /// No step can change what another step sees.
      /// </summary>
      public FSharpMap<ObjectOpenStage, double> openStages;

      /// <summary>
      /// Stores every argument as given, with no checks. A null reaches the later steps unchanged.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      internal WaitThenExerciseObject(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Vallavan.Prism.ViewModel.ProgressDialogViewModel progress, Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index, Vallavan.Workspace.QualifiedObjectReference qoref, Vallavan.Syntax.IdAndName idAndName, Vallavan.Semantics.Link link, int logged, int bindingFailures, List<string> errors, List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame, double opened, FSharpMap<ObjectOpenStage, double> openStages)
      {
        this.ctx = ctx;
        this.options = options;
        this.cts = cts;
        this.symbols = symbols;
        this.progress = progress;
        this.bindingMetrics = bindingMetrics;
        this.entries = entries;
        this.rowCounts = rowCounts;
        this.rowSamples = rowSamples;
        this.stoppedEarly = stoppedEarly;
        this.index = index;
        this.qoref = qoref;
        this.idAndName = idAndName;
        this.link = link;
        this.logged = logged;
        this.bindingFailures = bindingFailures;
        this.errors = errors;
        this.details = details;
        this.declarations = declarations;
        this.pageTimes = pageTimes;
        this.jumpTimes = jumpTimes;
        this.objectClock = objectClock;
        this.firstFrame = firstFrame;
        this.opened = opened;
        this.openStages = openStages;
      }

      /// <summary>
      /// First step for one object: waits for deferred work to settle. Its bool result becomes the
      /// starting idle value in ScrollJumpThenRecord.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // The wait is created only when this Invoke runs, when the object's async starts, not when
        // the closure is constructed.
        FSharpAsync<bool> computation = ObjectSweep.waitForDeferredWorkAsync();
        // MakeAsync defers the Bind in AwaitDeferredWork until the returned async is actually run
        // in an activation.
        return AsyncPrimitives.MakeAsync(new ObjectSweep.AwaitDeferredWork(ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations, pageTimes, jumpTimes, objectClock, firstFrame, opened, openStages, computation));
      }
    }

    /// <summary>
    /// Continuation that receives the deferred-work result. It carries the same per-object fields
    /// as WaitThenExerciseObject, copied one to one.
    /// </summary>
    [Serializable]
    internal sealed class ScrollJumpThenRecord : FSharpFunc<bool, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;

      public ObjectSweepOptions options;

      public CancellationTokenSource cts;

      public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

      public Vallavan.Prism.ViewModel.ProgressDialogViewModel progress;

      public Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics;

      public List<ObjectSweepEntry> entries;

      public Dictionary<string, int> rowCounts;

      public List<ObjectSweepRowSample> rowSamples;

      public FSharpRef<FSharpOption<string>> stoppedEarly;

      public FSharpRef<int> index;

      public Vallavan.Workspace.QualifiedObjectReference qoref;

      public Vallavan.Syntax.IdAndName idAndName;

      public Vallavan.Semantics.Link link;

      /// <summary>
      /// Copy of the value WaitThenExerciseObject held. It is passed as is to
      /// SettleAndRecordObject.
      /// </summary>
      public int logged;

      public int bindingFailures;

      public List<string> errors;

      public List<string> details;

      public FSharpRef<int> declarations;

      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<FSharpList<double>> jumpTimes;

      public Stopwatch objectClock;

      /// <summary>
      /// Ref cell, so a first-frame time set by one step is visible to SettleAndRecordObject
      /// through the same cell.
      /// </summary>
      public FSharpRef<FSharpOption<double>> firstFrame;

      public double opened;

      public FSharpMap<ObjectOpenStage, double> openStages;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ScrollJumpThenRecord(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Vallavan.Prism.ViewModel.ProgressDialogViewModel progress, Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index, Vallavan.Workspace.QualifiedObjectReference qoref, Vallavan.Syntax.IdAndName idAndName, Vallavan.Semantics.Link link, int logged, int bindingFailures, List<string> errors, List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame, double opened, FSharpMap<ObjectOpenStage, double> openStages)
      {
        this.ctx = ctx;
        this.options = options;
        this.cts = cts;
        this.symbols = symbols;
        this.progress = progress;
        this.bindingMetrics = bindingMetrics;
        this.entries = entries;
        this.rowCounts = rowCounts;
        this.rowSamples = rowSamples;
        this.stoppedEarly = stoppedEarly;
        this.index = index;
        this.qoref = qoref;
        this.idAndName = idAndName;
        this.link = link;
        this.logged = logged;
        this.bindingFailures = bindingFailures;
        this.errors = errors;
        this.details = details;
        this.declarations = declarations;
        this.pageTimes = pageTimes;
        this.jumpTimes = jumpTimes;
        this.objectClock = objectClock;
        this.firstFrame = firstFrame;
        this.opened = opened;
        this.openStages = openStages;
      }

      /// <summary>
      /// Runs once the deferred-work wait has finished, with its result as idleAfterOpen. The
      /// scroll and jump steps run first, if they run at all, and the recording step in SettleAndRecordObject runs
      /// after them in every case.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(bool idleAfterOpen)
      {
        // The flag goes into a shared ref so that the scroll steps can clear it and SettleAndRecordObject reads the
        // final value. A plain bool would reach SettleAndRecordObject only as a copy of the value it had at this
        // point.
        FSharpRef<bool> idle = new FSharpRef<bool>(idleAfterOpen);
        // part1 is the optional scroll-and-jump stage. Both branches below assign it before it is
        // used.
        FSharpAsync<Unit> part1;
          // Reused twice: first for the per-view scroll loop, then, at the reassignment below, for
          // the whole of part1.
          FSharpAsync<Unit> cancellableTask;
          // Also reused: first for the jump continuation inside part1, then for the continuation
          // that records the object.
          FSharpFunc<Unit, FSharpAsync<Unit>> part2;
          // Scrolling and jumping run only when options.Scroll is set and no error has been recorded
          // for this object yet. Otherwise part1 is an empty async, and the object is still
          // recorded, only without page or jump timings.
          if ((options.Scroll && (errors.Count == 0)))
          {
            // Each virtualized view under ctx.Window is scrolled through in turn, one after another
            // and never in parallel. All of them use the same cts, so cancelling it stops the
            // remaining views as well as the jump step.
            cancellableTask = ExtraTopLevelOperators.DefaultAsyncBuilder.For<global::System.Windows.Controls.ScrollViewer>(ObjectSweep.virtualizedViews(ctx.Window), new ObjectSweep.ScrollThroughView(cts, pageTimes, idle));

            // The jump computation gets the same cts and idle ref as the scroll loop. Because it
            // is bound after the loop, it is awaited only after every view has been scrolled.
            FSharpAsync<Unit> computation1 = ObjectSweep.jumpThroughViewsAsync(ctx, cts, jumpTimes, idle);

            part2 = new ObjectSweep.ThenJumpThroughViews(computation1);

            // Bind order: the scroll loop must complete before ThenJumpThroughViews hands over the
            // jump computation.
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn> scrollThenJump = new ObjectSweep.ScrollThenJump(cancellableTask, part2);

            part1 = AsyncPrimitives.MakeAsync(scrollThenJump);
          }
          else
          {
            // Zero completes at once with unit, so recording follows the wait with no scroll or
            // jump timings added.
            part1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }

        cancellableTask = part1;

        // Delay keeps the record body from running until part1 has completed.
        // SettleAndRecordObject then reads idle after every scroll and jump update, not before.
        FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ObjectSweep.SettleAndRecordObject(ctx, options, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations, pageTimes, jumpTimes, objectClock, firstFrame, opened, openStages, idle));

        part2 = new ObjectSweep.ThenSettleAndRecord(computation);

        // Runs part1 and then the recording. Under Bind, if part1 raises or is cancelled, the
        // outcome goes to ctxt's exception or cancellation continuation and the recording step
        // does not run.
        return AsyncPrimitives.MakeAsync(new ObjectSweep.ExerciseThenRecord(cancellableTask, part2));
      }
    }

    /// <summary>
    /// Binds the deferred-work wait to ScrollJumpThenRecord, passing all the per-object state along unchanged.
    /// </summary>
    [Serializable]
    internal sealed class AwaitDeferredWork : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public WorkspaceDialogContext ctx;

      public ObjectSweepOptions options;

      public CancellationTokenSource cts;

      public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;

      public Vallavan.Prism.ViewModel.ProgressDialogViewModel progress;

      public Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics;

      public List<ObjectSweepEntry> entries;

      public Dictionary<string, int> rowCounts;

      public List<ObjectSweepRowSample> rowSamples;

      public FSharpRef<FSharpOption<string>> stoppedEarly;

      public FSharpRef<int> index;

      public Vallavan.Workspace.QualifiedObjectReference qoref;

      public Vallavan.Syntax.IdAndName idAndName;

      public Vallavan.Semantics.Link link;

      public int logged;

      public int bindingFailures;

      public List<string> errors;

      public List<string> details;

      public FSharpRef<int> declarations;

      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<FSharpList<double>> jumpTimes;

      public Stopwatch objectClock;

      public FSharpRef<FSharpOption<double>> firstFrame;

      public double opened;

      public FSharpMap<ObjectOpenStage, double> openStages;

      /// <summary>
      /// The deferred-work async whose bool result becomes idleAfterOpen. Bind starts it inside the
      /// caller's activation.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<bool> computation;

      [System.Diagnostics.DebuggerNonUserCode]
      internal AwaitDeferredWork(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Vallavan.Prism.ViewModel.ProgressDialogViewModel progress, Vallavan.Prism.Mvvm.Helpers.Bindings.IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index, Vallavan.Workspace.QualifiedObjectReference qoref, Vallavan.Syntax.IdAndName idAndName, Vallavan.Semantics.Link link, int logged, int bindingFailures, List<string> errors, List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame, double opened, FSharpMap<ObjectOpenStage, double> openStages, FSharpAsync<bool> computation)
      {
        this.ctx = ctx;
        this.options = options;
        this.cts = cts;
        this.symbols = symbols;
        this.progress = progress;
        this.bindingMetrics = bindingMetrics;
        this.entries = entries;
        this.rowCounts = rowCounts;
        this.rowSamples = rowSamples;
        this.stoppedEarly = stoppedEarly;
        this.index = index;
        this.qoref = qoref;
        this.idAndName = idAndName;
        this.link = link;
        this.logged = logged;
        this.bindingFailures = bindingFailures;
        this.errors = errors;
        this.details = details;
        this.declarations = declarations;
        this.pageTimes = pageTimes;
        this.jumpTimes = jumpTimes;
        this.objectClock = objectClock;
        this.firstFrame = firstFrame;
        this.opened = opened;
        this.openStages = openStages;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // A fresh ScrollJumpThenRecord is built on every invocation, so running the async twice
        // never shares continuation objects. Only the ref cells and collections they point to are
        // shared.
        return AsyncPrimitives.Bind(ctxt, this.computation, new ObjectSweep.ScrollJumpThenRecord(ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations, pageTimes, jumpTimes, objectClock, firstFrame, opened, openStages));
      }
    }

    /// <summary>
    /// Continuation that ignores its unit input and returns the already-built record computation.
    /// Every call hands back that same async instance.
    /// </summary>
    [Serializable]
    internal sealed class ThenSettleAndRecord : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ThenSettleAndRecord(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Top-level sequencing for one object: computation1 is the scroll-and-jump stage (or Zero),
    /// and part2 leads to SettleAndRecordObject.
    /// </summary>
    [Serializable]
    internal sealed class ExerciseThenRecord : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ExerciseThenRecord(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind runs computation1 in ctxt and calls part2 with its unit result, chaining the two
        // without blocking a thread.
        return AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Body of the per-view loop. The For over virtualizedViews calls Invoke once per ScrollViewer,
    /// in enumeration order, and awaits each result before asking for the next viewer.
    /// </summary>
    [Serializable]
    internal sealed class ScrollThroughView : FSharpFunc<global::System.Windows.Controls.ScrollViewer, FSharpAsync<Unit>>
    {
      public CancellationTokenSource cts;

      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<bool> idle;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ScrollThroughView(CancellationTokenSource cts, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<bool> idle)
      {
        this.cts = cts;
        this.pageTimes = pageTimes;
        this.idle = idle;
      }

      public override FSharpAsync<Unit> Invoke(global::System.Windows.Controls.ScrollViewer viewer)
      {
        // The token is read from cts at the moment each viewer's scroll starts. The result pairs
        // that viewer's page times with its idle flag.
        FSharpAsync<Tuple<FSharpList<double>, bool>> computation = ObjectSweep.scrollThroughAsync(viewer, this.cts.Token);
        // Wrapped so the scroll starts only when the loop runs this viewer's async, and its tuple
        // is then handed to RecordPageTimes.
        return AsyncPrimitives.MakeAsync(new ObjectSweep.AwaitViewScroll(pageTimes, idle, computation));
      }
    }

    /// <summary>
    /// Continuation that ignores the unit from the scroll loop and returns the stored jump
    /// computation.
    /// </summary>
    [Serializable]
    internal sealed class ThenJumpThroughViews : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ThenJumpThroughViews(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Same Bind pattern as ExerciseThenRecord, one level down: the jump stage starts only after
    /// the scroll loop completes.
    /// </summary>
    [Serializable]
    internal sealed class ScrollThenJump : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ScrollThenJump(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Folds one viewer's scroll result into the shared state. Page times are appended, and the
    /// idle flag becomes a running AND across viewers.
    /// </summary>
    [Serializable]
    internal sealed class RecordPageTimes : FSharpFunc<Tuple<FSharpList<double>, bool>, FSharpAsync<Unit>>
    {
      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<bool> idle;

      [System.Diagnostics.DebuggerNonUserCode]
      internal RecordPageTimes(FSharpRef<FSharpList<double>> pageTimes, FSharpRef<bool> idle)
      {
        this.pageTimes = pageTimes;
        this.idle = idle;
      }

      public override FSharpAsync<Unit> Invoke(Tuple<FSharpList<double>, bool> scrollResult)
      {
        bool isIdle = scrollResult.Item2;

        FSharpList<double> times = scrollResult.Item1;

        // List append keeps viewer order. For example, [a] then [b; c] gives [a; b; c]. Its cost
        // grows with the length of the times already stored.
        pageTimes.contents = Microsoft.FSharp.Core.Operators.op_Append<double>(pageTimes.contents, times);

        // target, next and idle all alias the same ref cell as this.idle, so the single write
        // below always lands in the shared flag.
        FSharpRef<bool> idle = this.idle;
        FSharpRef<bool> target = idle;

        bool stillIdle;
        // Once any viewer has reported not idle, the flag stays false. For example, views
        // reporting false then true leave it false, because the second view takes the else branch.
        if (idle.contents)
        {
          FSharpRef<bool> next = idle;
          target = next;
          // Only while every earlier viewer was idle does this viewer's own result decide the
          // flag.
          stillIdle = isIdle;
        }
        else
        {
          stillIdle = false;
        }
        target.contents = stillIdle;

        // Zero returns unit at once. All the effect of this step lies in the two ref writes above.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Binds the scroll of one viewer to RecordPageTimes, which folds its result in.
    /// </summary>
    [Serializable]
    internal sealed class AwaitViewScroll : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpRef<FSharpList<double>> pageTimes;

      public FSharpRef<bool> idle;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<FSharpList<double>, bool>> computation;

      [System.Diagnostics.DebuggerNonUserCode]
      internal AwaitViewScroll(FSharpRef<FSharpList<double>> pageTimes, FSharpRef<bool> idle, FSharpAsync<Tuple<FSharpList<double>, bool>> computation)
      {
        this.pageTimes = pageTimes;
        this.idle = idle;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind runs the viewer's scroll computation in ctxt and passes its tuple to a new
        // RecordPageTimes that shares this closure's ref cells.
        return AsyncPrimitives.Bind(ctxt, this.computation, new ObjectSweep.RecordPageTimes(pageTimes, idle));
      }
    }

    [Serializable]
    internal sealed partial class JumpThroughView : FSharpFunc<global::System.Windows.Controls.ScrollViewer, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Source whose token can stop the jumping, the same kind of cancellation source that
      /// ScrollThroughView holds for scrolling.
      /// </summary>
      public CancellationTokenSource cts;

      /// <summary>
      /// Ref cell for jump timings. Appends made through it are seen by every holder of the same
      /// cell.
      /// </summary>
      public FSharpRef<FSharpList<double>> jumpTimes;

      /// <summary>
      /// The shared idle flag. Jumping can clear it, and the recording step reads the final value.
      /// </summary>
      public FSharpRef<bool> idle;
    }
  }
}
