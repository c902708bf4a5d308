/*
 * Runs one object of a sweep. It takes the current selected entry and turns it into an external
 * object link. Unless the CancellationTokenSource has been cancelled, it navigates the workspace
 * there and then hands control to StartObjectPass. The classes are F# async closures chained with
 * Delay, Bind and TryWith, so each object runs: pause 1 ms, navigate, pause 1 ms, then the object
 * pass, all inside a Using that disposes the first-frame watch when the chain ends. A navigation
 * exception is written into that object's errors and details lists instead of ending the sweep.
 * The lists, reference cells and stopwatch made for the object are passed by reference through
 * every closure, so each step sees what earlier steps wrote.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

public static partial class ObjectSweep
{
  internal sealed partial class SweepNextObject : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // index is a shared reference cell, so this reads whatever position the cell holds right
      // now, and that position must be valid for selected.
      Tuple<QualifiedObjectReference, IdAndName> tuple = selected[index.contents];
      QualifiedObjectReference item = tuple.Item1;
      IdAndName idAndName = tuple.Item2;
      // ValueNone attaches no usage metadata; the link names only the qualified object.
      Link link = Link.NewExternalObjectLink(item, FSharpValueOption<ObjectUsageMetadata>.ValueNone);
      // This is set before the cancellation check, so a cancelled sweep still shows the object it
      // stopped on.
      progress.CurrentObject = link.Format(symbols, true);
      CancellationToken cancellationToken = cts.Token;
      // Cancellation is checked once per object, before any navigation, timing or frame watch is
      // started for it.
      if (cancellationToken.IsCancellationRequested)
      {
        // stoppedEarly records the reason, and Zero completes this step with unit, leaving
        // entries, rowCounts and rowSamples untouched for this object.
        stoppedEarly.contents = FSharpOption<string>.Some("Cancelled");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // These two counts are snapshots taken before navigation and are carried forward as logged
      // and bindingFailures, so later steps have the totals as they stood before this object.
      int logEventCount = ObjectSweep.logEventCount(ctx);
      int errorCount = bindingMetrics.ErrorCount;
      // These are fresh per-object accumulators; errors and details are the same list instances
      // that NavigationErrorHandler fills if navigation throws.
      List<string> errors = new List<string>();
      List<string> details = new List<string>();
      FSharpRef<int> declarations = new FSharpRef<int>(0);
      FSharpRef<FSharpList<double>> pageTimes = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
      FSharpRef<FSharpList<double>> jumpTimes = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
      // The clock starts before the 1 ms pause and the navigation, so any first-frame time
      // includes them.
      Stopwatch objectClock = Stopwatch.StartNew();
      // A null FSharpOption is None, meaning no frame has been seen yet for this object.
      FSharpRef<FSharpOption<double>> firstFrame = new FSharpRef<FSharpOption<double>>((FSharpOption<double>)null);
      // The watch is created after the clock starts, so FirstFrameCallback never reads a clock
      // that has not started.
      IDisposable frameWatch = ObjectSweep.watchFirstFrame(ctx.ViewModel, new FirstFrameCallback(objectClock, firstFrame));
      // Using disposes frameWatch when SweepObjectBody's computation finishes or throws, so the
      // watch lives for exactly one object.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(frameWatch, new SweepObjectBody(ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, item, idAndName, link, logEventCount, errorCount, errors, details, declarations, pageTimes, jumpTimes, objectClock, firstFrame));
    }
  }

  /// <summary>
  /// Callback passed to watchFirstFrame; it turns the object clock's reading into the firstFrame
  /// value.
  /// </summary>
  [Serializable]
  internal sealed class FirstFrameCallback : FSharpFunc<Unit, Unit>
  {
    public Stopwatch objectClock;

    public FSharpRef<FSharpOption<double>> firstFrame;

    [DebuggerNonUserCode]
    internal FirstFrameCallback(Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame)
    {
      this.objectClock = objectClock;
      this.firstFrame = firstFrame;
    }

    /// <summary>
    /// Each call overwrites firstFrame, so the stored value comes from the latest call; a call 180
    /// ms after StartNew stores Some 180.0.
    /// </summary>
    public override Unit Invoke(Unit unitVar0)
    {
      double num;
      TimeSpan elapsed = objectClock.Elapsed;
      num = elapsed.TotalMilliseconds;
      firstFrame.contents = FSharpOption<double>.Some(num);
      return null;
    }
  }

  /// <summary>
  /// Holds every per-object value captured in SweepNextObject and builds the navigate-then-pass
  /// chain from them when Using supplies the frame watch.
  /// </summary>
  [Serializable]
  internal sealed class SweepObjectBody : FSharpFunc<IDisposable, FSharpAsync<Unit>>
  {
    public WorkspaceDialogContext ctx;

    public ObjectSweepOptions options;

    public CancellationTokenSource cts;

    public WorkspaceSymbolIndex symbols;

    public ProgressDialogViewModel progress;

    public IBindingFailureMetrics bindingMetrics;

    public List<ObjectSweepEntry> entries;

    public Dictionary<string, int> rowCounts;

    public List<ObjectSweepRowSample> rowSamples;

    public FSharpRef<FSharpOption<string>> stoppedEarly;

    public FSharpRef<int> index;

    public QualifiedObjectReference qoref;

    public IdAndName idAndName;

    public Link link;

    /// <summary>
    /// Log event count taken before navigation; as an int it is a copy, unlike the reference cells
    /// below.
    /// </summary>
    public int logged;

    /// <summary>
    /// Binding failure count from bindingMetrics taken before navigation, also a plain copy.
    /// </summary>
    public int bindingFailures;

    public List<string> errors;

    public List<string> details;

    public FSharpRef<int> declarations;

    public FSharpRef<FSharpList<double>> pageTimes;

    public FSharpRef<FSharpList<double>> jumpTimes;

    public Stopwatch objectClock;

    public FSharpRef<FSharpOption<double>> firstFrame;

    [DebuggerNonUserCode]
    internal SweepObjectBody(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, WorkspaceSymbolIndex symbols, ProgressDialogViewModel progress, IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index, QualifiedObjectReference qoref, IdAndName idAndName, Link link, int logged, int bindingFailures, List<string> errors, List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame)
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
    }

    /// <summary>
    /// The order is fixed: navigate, and catch any failure, then run StartObjectPass to collect results.
    /// Because the catch sits around navigation only, a failed page still produces a result, and
    /// failures inside StartObjectPass are not caught here.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IDisposable frameWatch)
    {
      // Delay means NavigateWithSettle does not build or start anything until the bound
      // computation runs.
      FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigateWithSettle(ctx, link));
      // Only the navigation computation is wrapped, so recordLinkError sees exceptions from the
      // pauses and NavigateToLinkAsync but not from the pass.
      FSharpAsync<Unit> computation = AsyncPrimitives.MakeAsync<Unit>(new NavigationTryWith(ctx, symbols, link, errors, details, computation2));
      // Reusing computation2 is harmless because the try-with on the line above has already
      // captured the navigation computation.
      computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StartObjectPass(ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations, pageTimes, jumpTimes, objectClock, firstFrame));
      // The pass is built now but runs only after navigation completes, through BindComputations.
      FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ReturnComputation(computation2);
      return AsyncPrimitives.MakeAsync<Unit>(new BindComputations(computation, part2));
    }
  }

  /// <summary>
  /// Hands a navigation exception to recordLinkError, which receives the errors and details lists. It then
  /// reports success, so the sweep moves on to the result step instead of failing.
  /// </summary>
  [Serializable]
  internal sealed class NavigationErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public WorkspaceDialogContext ctx;

    public WorkspaceSymbolIndex symbols;

    public Link link;

    public List<string> errors;

    public List<string> details;

    [DebuggerNonUserCode]
    internal NavigationErrorHandler(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Link link, List<string> errors, List<string> details)
    {
      this.ctx = ctx;
      this.symbols = symbols;
      this.link = link;
      this.errors = errors;
      this.details = details;
    }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
    {
      recordLinkError(ctx, symbols, link, errors, details, x);
      // Returning Some tells TryWith that the exception was handled, and Zero supplies the unit
      // result that lets the bind go on to StartObjectPass.
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  /// <summary>
  /// Runs the wrapped navigation under AsyncPrimitives.TryWith, with a NavigationErrorHandler built
  /// on each invocation from the shared lists.
  /// </summary>
  [Serializable]
  internal sealed class NavigationTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspaceDialogContext ctx;

    public WorkspaceSymbolIndex symbols;

    public Link link;

    public List<string> errors;

    public List<string> details;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal NavigationTryWith(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Link link, List<string> errors, List<string> details, FSharpAsync<Unit> computation)
    {
      this.ctx = ctx;
      this.symbols = symbols;
      this.link = link;
      this.errors = errors;
      this.details = details;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new NavigationErrorHandler(ctx, symbols, link, errors, details));
    }
  }

  /// <summary>
  /// Continuation that ignores its unit argument and returns the computation it was given, so the
  /// same async instance is bound after navigation.
  /// </summary>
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

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      return computation2;
    }
  }

  /// <summary>
  /// Runs computation1 and then the computation that part2 returns; here that is navigation
  /// followed by StartObjectPass.
  /// </summary>
  [Serializable]
  internal sealed class BindComputations : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal BindComputations(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Starts the actual workspace navigation to link and chains the settle pause after it.
  /// </summary>
  [Serializable]
  internal sealed class NavigateToLink : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspaceDialogContext ctx;

    public Link link;

    [DebuggerNonUserCode]
    internal NavigateToLink(WorkspaceDialogContext ctx, Link link)
    {
      this.ctx = ctx;
      this.link = link;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      // The behavior options pass ReloadPolicy.Load and NavigationErrorPolicy.Fail; any exception
      // the navigation raises propagates to NavigationTryWith.
      FSharpAsync<Unit> computation = ctx.WorkspaceService.NavigateToLinkAsync(new LinkNavigationOptions(link, null, FSharpOption<LinkNavigationBehaviorOptions>.Some(new LinkNavigationBehaviorOptions(FSharpValueOption<bool>.ValueNone, ReloadPolicy.Load, true, false, NavigationErrorPolicy.Fail))));
      return AsyncPrimitives.MakeAsync<Unit>(new BindNavigationThenSettle(computation));
    }
  }

  /// <summary>
  /// Completes an activation with unit; it keeps no state, so one shared Instance serves every
  /// object.
  /// </summary>
  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    internal static readonly ReturnUnit Instance = new ReturnUnit();

    [DebuggerNonUserCode]
    internal ReturnUnit()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
    }
  }

  /// <summary>
  /// Wraps ReturnUnit as the async that ends the settle chain; it is also stateless and shared.
  /// </summary>
  [Serializable]
  internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();

    [DebuggerNonUserCode]
    internal ReturnUnitAsync()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
    }
  }

  /// <summary>
  /// Binds the settle sleep to ReturnUnitAsync, so the chain after navigation ends with unit once
  /// the sleep completes.
  /// </summary>
  [Serializable]
  internal sealed class BindSleepThenReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindSleepThenReturn(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind(ctxt, computation, ReturnUnitAsync.Instance);
    }
  }

  /// <summary>
  /// Runs after NavigateToLinkAsync completes and adds a 1 ms pause before control goes back to
  /// SweepObjectBody's bind.
  /// </summary>
  [Serializable]
  internal sealed class SettleAfterNavigate : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly SettleAfterNavigate Instance = new SettleAfterNavigate();

    [DebuggerNonUserCode]
    internal SettleAfterNavigate()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      // FSharpAsync.Sleep takes milliseconds, so this yields for about 1 ms rather than blocking
      // the thread.
      FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindSleepThenReturn(sleep));
    }
  }

  /// <summary>
  /// Binds the navigation to SettleAfterNavigate, so the pause starts only after
  /// NavigateToLinkAsync has finished.
  /// </summary>
  [Serializable]
  internal sealed class BindNavigationThenSettle : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindNavigationThenSettle(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind(ctxt, computation, SettleAfterNavigate.Instance);
    }
  }

  /// <summary>
  /// Binds the opening 1 ms sleep to NavigateToLink, so navigation begins only after that pause.
  /// </summary>
  [Serializable]
  internal sealed class BindSleepThenNavigate : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspaceDialogContext ctx;

    public Link link;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindSleepThenNavigate(WorkspaceDialogContext ctx, Link link, FSharpAsync<Unit> computation)
    {
      this.ctx = ctx;
      this.link = link;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind(ctxt, computation, new NavigateToLink(ctx, link));
    }
  }

  /// <summary>
  /// Entry point of the navigation chain that SweepObjectBody delays: sleep 1 ms, navigate, sleep 1
  /// ms.
  /// </summary>
  [Serializable]
  internal sealed class NavigateWithSettle : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspaceDialogContext ctx;

    public Link link;

    [DebuggerNonUserCode]
    internal NavigateWithSettle(WorkspaceDialogContext ctx, Link link)
    {
      this.ctx = ctx;
      this.link = link;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // A new Sleep is created on each invocation, so each object gets its own opening pause.
      FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1);
      return AsyncPrimitives.MakeAsync<Unit>(new BindSleepThenNavigate(ctx, link, sleep));
    }
  }

  [Serializable]
  internal sealed partial class StartObjectPass : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
      /// <summary>
      /// Receives the same instances SweepObjectBody holds, so the lists, reference cells and
      /// stopwatch it reads are the ones navigation and FirstFrameCallback have already written;
      /// logged and bindingFailures arrive as the pre-navigation snapshots.
      /// </summary>
      internal StartObjectPass(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, WorkspaceSymbolIndex symbols, ProgressDialogViewModel progress, IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index, QualifiedObjectReference qoref, IdAndName idAndName, Link link, int logged, int bindingFailures, List<string> errors, List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes, FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame) { this.ctx = ctx; this.options = options; this.cts = cts; this.symbols = symbols; this.progress = progress; this.bindingMetrics = bindingMetrics; this.entries = entries; this.rowCounts = rowCounts; this.rowSamples = rowSamples; this.stoppedEarly = stoppedEarly; this.index = index; this.qoref = qoref; this.idAndName = idAndName; this.link = link; this.logged = logged; this.bindingFailures = bindingFailures; this.errors = errors; this.details = details; this.declarations = declarations; this.pageTimes = pageTimes; this.jumpTimes = jumpTimes; this.objectClock = objectClock; this.firstFrame = firstFrame; }
    public WorkspaceDialogContext ctx;

    public ObjectSweepOptions options;

    public CancellationTokenSource cts;

    public WorkspaceSymbolIndex symbols;

    public ProgressDialogViewModel progress;

    public IBindingFailureMetrics bindingMetrics;

    public List<ObjectSweepEntry> entries;

    public Dictionary<string, int> rowCounts;

    public List<ObjectSweepRowSample> rowSamples;

    public FSharpRef<FSharpOption<string>> stoppedEarly;

    public FSharpRef<int> index;

    public QualifiedObjectReference qoref;

    public IdAndName idAndName;

    public Link link;

    public int logged;

    public int bindingFailures;

    public List<string> errors;

    public List<string> details;

    public FSharpRef<int> declarations;

    public FSharpRef<FSharpList<double>> pageTimes;

    public FSharpRef<FSharpList<double>> jumpTimes;

    public Stopwatch objectClock;

    public FSharpRef<FSharpOption<double>> firstFrame;
  }
}
