/*
 * Builds the per-object and wrap-up stages of an Object Sweep run as F# async computations made
 * from function objects. RecordEntryStep turns the timing, stage and error state that earlier
 * steps left in shared FSharpRef cells and lists into an ObjectSweepEntry, may sample rows of the
 * open object list, and then binds to AdvanceStep, which updates the stop flag, the progress bar
 * and the index. CloseProgressWindow stops timing, detaches the binding listener and closes the
 * progress window. SaveReportInBackground moves to the thread pool before SaveAndLogReport writes
 * and logs the report and yields the saved copy. LogFailure logs an exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Prism.Automation;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.ViewModel;
using Vallavan.Remoting.Interface;
using Vallavan.Syntax;
using Vallavan.Workspace;
namespace Vallavan.Prism
{
  public static partial class ObjectSweep
  {

    internal sealed partial class RecordEntryStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {

      /// <summary>
      /// Stores everything one object's entry needs. The FSharpRef cells, lists and dictionary are
      /// held by reference, so Invoke reads their contents as they stand when it runs, not as they
      /// stood when this object was built.
      /// </summary>
      [DebuggerNonUserCode]
      internal RecordEntryStep(
        WorkspaceDialogContext ctx,
        ObjectSweepOptions options,
        ProgressDialogViewModel progress,
        IBindingFailureMetrics bindingMetrics,
        List<ObjectSweepEntry> entries,
        Dictionary<string, int> rowCounts,
        List<ObjectSweepRowSample> rowSamples,
        FSharpRef<FSharpOption<string>> stoppedEarly,
        FSharpRef<int> index,
        QualifiedObjectReference qoref,
        IdAndName idAndName,
        int bindingFailures,
        List<string> errors,
        List<string> details,
        FSharpRef<int> declarations,
        FSharpRef<FSharpList<double>> pageTimes,
        FSharpRef<FSharpList<double>> jumpTimes,
        Stopwatch objectClock,
        FSharpRef<FSharpOption<double>> firstFrame,
        FSharpRef<bool> idle,
        FSharpMap<ObjectOpenStage, double> stages,
        FSharpList<string> loggedErrors
      )
      {
        this.ctx = ctx;
        this.options = options;
        this.progress = progress;
        this.bindingMetrics = bindingMetrics;
        this.entries = entries;
        this.rowCounts = rowCounts;
        this.rowSamples = rowSamples;
        this.stoppedEarly = stoppedEarly;
        this.index = index;
        this.qoref = qoref;
        this.idAndName = idAndName;
        this.bindingFailures = bindingFailures;
        this.errors = errors;
        this.details = details;
        this.declarations = declarations;
        this.pageTimes = pageTimes;
        this.jumpTimes = jumpTimes;
        this.objectClock = objectClock;
        this.firstFrame = firstFrame;
        this.idle = idle;
        this.stages = stages;
        this.loggedErrors = loggedErrors;
      }

      /// <summary>
      /// Records the entry for the current object straight away, then returns an async that runs
      /// the optional row-cost step followed by AdvanceStep.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        List<ObjectSweepEntry> target = entries;
        // The fields are read at this moment. The elapsed time comes from objectClock in
        // milliseconds, the ref cells are dereferenced, and idle is inverted before it is stored.
        // The binding failure count is the metric's current ErrorCount minus the bindingFailures
        // value passed in: with 12 now and 9 passed in, the entry gets 3. SeqModule.ToList copies
        // errors and details into F# lists, so later changes to the mutable lists do not reach the
        // entry.
        ObjectSweepEntry item = new ObjectSweepEntry(
          qoref.Object.Type.ToString(),
          qoref.Module.ToString(null, CultureInfo.InvariantCulture),
          idAndName.Id,
          idAndName.Name,
          objectClock.Elapsed.TotalMilliseconds,
          stages,
          firstFrame.contents,
          declarations.contents,
          pageTimes.contents,
          jumpTimes.contents,
          !idle.contents,
          bindingMetrics.ErrorCount - bindingFailures,
          SeqModule.ToList(errors),
          SeqModule.ToList(details),
          loggedErrors
        );
        // The entry has to be in the list before AdvanceStep runs, because errorLimitReached
        // inspects every entry, including this one.
        target.Add(item);
        FSharpAsync<Unit> afterEntry;
        // Rows are only counted when the RowCosts option is set and no errors were recorded for
        // this object. Every branch ends with the same empty async, so any row work happens
        // synchronously inside Invoke and afterEntry does nothing.
        if (options.RowCosts && errors.Count == 0)
        {
          ListCollectionView currentObjectLines = ctx.ViewModel.CurrentObjectLines;
          // objectList returns an F# option, and a null reference here is None, meaning no
          // matching ListView was found, so row measuring is skipped.
          FSharpOption<ListView> objectList = ObjectSweep.objectList(ctx.Window, currentObjectLines);
          if (objectList != null)
          {
            ListView value = objectList.Value;
            // countRows adds into the shared rowCounts dictionary, and the samples from
            // measureRows are appended to rowSamples, so both build up across objects.
            ObjectSweep.countRows(value, rowCounts);
            rowSamples.AddRange(ObjectSweep.measureRows(value));
            afterEntry = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else
          {
            afterEntry = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
        else
        {
          afterEntry = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpAsync<Unit> computation = afterEntry;
        // Delay defers AdvanceStep until the bound computation reaches it, so the progress and
        // index updates do not happen during this Invoke.
        FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          new AdvanceStep(progress, entries, stoppedEarly, index)
        );
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ThenStep(computation2);
        // Binds afterEntry to ThenStep, which hands back the delayed AdvanceStep, giving one async
        // that advances once afterEntry completes.
        return AsyncPrimitives.MakeAsync<Unit>(new BindStep(computation, part2));
      }
    }

    /// <summary>
    /// A continuation for Bind that ignores its unit argument and returns the stored computation
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ThenStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {

      [DebuggerNonUserCode]
      internal ThenStep(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return computation2;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;
    }

    /// <summary>
    /// When started with an activation context, runs computation1 and passes its unit result on to
    /// part2 through AsyncPrimitives.Bind.
    /// </summary>
    [Serializable]
    internal sealed class BindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {

      [DebuggerNonUserCode]
      internal BindStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
    }

    /// <summary>
    /// Runs after an entry is recorded and moves the sweep forward by one object.
    /// </summary>
    [Serializable]
    internal sealed class AdvanceStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {

      [DebuggerNonUserCode]
      internal AdvanceStep(
        ProgressDialogViewModel progress,
        List<ObjectSweepEntry> entries,
        FSharpRef<FSharpOption<string>> stoppedEarly,
        FSharpRef<int> index
      )
      {
        this.progress = progress;
        this.entries = entries;
        this.stoppedEarly = stoppedEarly;
        this.index = index;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Recomputed over the whole entries list each time and overwrites the previous value, so
        // the flag reflects all entries recorded so far.
        stoppedEarly.contents = ObjectSweepReportModule.errorLimitReached(entries);
        progress.Increment();
        // The index cell is shared with whoever built this step, so the increment is visible to
        // them once this step has run.
        index.contents = (index.contents + 1);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      public ProgressDialogViewModel progress;
      public List<ObjectSweepEntry> entries;
      public FSharpRef<FSharpOption<string>> stoppedEarly;
      public FSharpRef<int> index;
    }

    /// <summary>
    /// Ends the run's UI side: stops timing, stops progress, detaches the binding listener and
    /// closes the progress window.
    /// </summary>
    [Serializable]
    internal sealed class CloseProgressWindow : FSharpFunc<Unit, Unit>
    {

      [DebuggerNonUserCode]
      internal CloseProgressWindow(
        WorkspaceDialogContext ctx,
        ProgressDialogViewModel progress,
        Window win,
        IBindingFailureMetrics bindingMetrics,
        Stopwatch clock
      )
      {
        this.ctx = ctx;
        this.progress = progress;
        this.win = win;
        this.bindingMetrics = bindingMetrics;
        this.clock = clock;
      }

      public override Unit Invoke(Unit unitVar)
      {
        // The clock is stopped first, so the measured run time does not include the progress stop,
        // the listener removal or the window close that follow.
        clock.Stop();
        progress.Stop();
        TraceListener listener = bindingMetrics as TraceListener;
        // The listener is only removed from the data-binding trace source when the metrics object
        // is itself a TraceListener; other implementations are left untouched.
        if (listener != null)
        {
          PresentationTraceSources.DataBindingSource.Listeners.Remove(listener);
        }
        // A failure to close the window is logged as a warning and swallowed, so teardown still
        // returns normally; null is the F# unit result.
        try
        {
          win.Close();
        }
        catch (Exception ex)
        {
          ctx.Logger.Warning(ex, "Could not close the Object Sweep progress window");
        }
        return null;
      }

      public WorkspaceDialogContext ctx;
      public ProgressDialogViewModel progress;
      public Window win;
      public IBindingFailureMetrics bindingMetrics;
      public Stopwatch clock;
    }

    [Serializable]
    internal sealed partial class RunSweep : FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>
    {

      /// <summary>
      /// Stores the inputs and accumulators for one sweep run. The collections and ref cell are
      /// kept by reference, so changes made through other holders of the same instances are visible
      /// here.
      /// </summary>
      [DebuggerNonUserCode]
      internal RunSweep(
        WorkspaceDialogContext ctx,
        ObjectSweepOptions options,
        string filterExpr,
        FSharpList<Tuple<QualifiedObjectReference, IdAndName>> selected,
        IDictionary<string, string> settings,
        FSharpOption<ObjectSweepGitState> git,
        FSharpOption<FSharpList<string>> systemInfo,
        IBindingFailureMetrics bindingMetrics,
        bool codeGraphActive,
        double codeGraphWait,
        List<ObjectSweepEntry> entries,
        Dictionary<string, int> rowCounts,
        List<ObjectSweepRowSample> rowSamples,
        FSharpRef<FSharpOption<string>> stoppedEarly,
        DateTimeOffset started,
        Stopwatch clock
      )
      {
        this.ctx = ctx;
        this.options = options;
        this.filterExpr = filterExpr;
        this.selected = selected;
        this.settings = settings;
        this.git = git;
        this.systemInfo = systemInfo;
        this.bindingMetrics = bindingMetrics;
        this.codeGraphActive = codeGraphActive;
        this.codeGraphWait = codeGraphWait;
        this.entries = entries;
        this.rowCounts = rowCounts;
        this.rowSamples = rowSamples;
        this.stoppedEarly = stoppedEarly;
        this.started = started;
        this.clock = clock;
      }

      public WorkspaceDialogContext ctx;
      public ObjectSweepOptions options;
      public string filterExpr;
      public FSharpList<Tuple<QualifiedObjectReference, IdAndName>> selected;
      public IDictionary<string, string> settings;
      public FSharpOption<ObjectSweepGitState> git;
      public FSharpOption<FSharpList<string>> systemInfo;
      public IBindingFailureMetrics bindingMetrics;
      public bool codeGraphActive;
      public double codeGraphWait;
      public List<ObjectSweepEntry> entries;
      public Dictionary<string, int> rowCounts;
      public List<ObjectSweepRowSample> rowSamples;
      public FSharpRef<FSharpOption<string>> stoppedEarly;
      public DateTimeOffset started;
      public Stopwatch clock;
    }

    /// <summary>
    /// Completes an async immediately with the report it was given.
    /// </summary>
    [Serializable]
    internal sealed class ReturnReport : FSharpFunc<AsyncActivation<ObjectSweepReport>, AsyncReturn>
    {

      [DebuggerNonUserCode]
      internal ReturnReport(ObjectSweepReport value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<ObjectSweepReport> ctxt)
      {
        return AsyncActivation<ObjectSweepReport>.Success(ctxt, value);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObjectSweepReport value;
    }

    /// <summary>
    /// Projects a selected (reference, id-and-name) pair to its object type string. The function
    /// holds no state, so one shared Instance is used.
    /// </summary>
    [Serializable]
    internal sealed class ObjectTypeOf : FSharpFunc<Tuple<QualifiedObjectReference, IdAndName>, string>
    {

      [DebuggerNonUserCode]
      internal ObjectTypeOf() { }

      public override string Invoke(Tuple<QualifiedObjectReference, IdAndName> tupledArg)
      {
        return tupledArg.Item1.Object.Type.ToString();
      }

      internal static readonly ObjectTypeOf Instance = new ObjectTypeOf();
    }
    /// <summary>
    /// Converts a dictionary entry into a tuple with the same key and value, for example a pair of
    /// "Form" and 4 becomes ("Form", 4). Stateless, so a single Instance is shared.
    /// </summary>
    [Serializable]
    internal sealed class PairToTuple :
      FSharpFunc<KeyValuePair<string, int>, Tuple<string, int>>
    {

      [DebuggerNonUserCode]
      internal PairToTuple() { }

      public override Tuple<string, int> Invoke(KeyValuePair<string, int> pair)
      {
        return new Tuple<string, int>(pair.Key, pair.Value);
      }

      internal static readonly PairToTuple Instance = new PairToTuple();
    }

    /// <summary>
    /// Saves the report, logs its summary and yields the saved report rather than the one passed
    /// in.
    /// </summary>
    [Serializable]
    internal sealed class SaveAndLogReport : FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>
    {

      [DebuggerNonUserCode]
      internal SaveAndLogReport(
        WorkspaceDialogContext ctx,
        string path,
        ObjectSweepOptions options,
        ObjectSweepReport report
      )
      {
        this.ctx = ctx;
        this.path = path;
        this.options = options;
        this.report = report;
      }

      public override FSharpAsync<ObjectSweepReport> Invoke(Unit _arg1)
      {
        // save receives the path, the options, a callback that fetches recent log lines and the
        // report, and returns the report that is logged and returned below.
        ObjectSweepReport saved = ObjectSweepReportModule.save(
          path,
          options,
          new LastLogLines(ctx),
          report
        );
        string summary = string.Join(
          Environment.NewLine,
          ObjectSweepReportModule.summaryLines(saved)
        );
        FSharpAsync<Unit> computation;
        // A StoppedEarly of null is F# None, so a full run logs at Information level. Any Some
        // value logs the same template at Error level instead.
        if (saved.StoppedEarly == null)
        {
          ctx.Logger.Information<string, string>(
            "Object Sweep report {Path}\n{Summary}",
            path,
            summary
          );
          computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          ctx.Logger.Error<string, string>(
            "Object Sweep report {Path}\n{Summary}",
            path,
            summary
          );
          computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        FSharpAsync<Unit> computation2 = computation;
        // The logging above has already happened by now. What remains is an async that yields the
        // saved report once the empty computation is bound through.
        FSharpAsync<ObjectSweepReport> computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ObjectSweepReport>(
          new DelayedReport(saved)
        );
        FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>> part2 = new ThenReport(computation3);
        return AsyncPrimitives.MakeAsync<ObjectSweepReport>(new BindReportStep(computation2, part2));
      }

      public WorkspaceDialogContext ctx;
      public string path;
      public ObjectSweepOptions options;
      public ObjectSweepReport report;
    }

    /// <summary>
    /// Runs computation first and only then starts SaveAndLogReport, so the save runs wherever
    /// computation leaves execution.
    /// </summary>
    [Serializable]
    internal sealed class BindSaveReport : FSharpFunc<AsyncActivation<ObjectSweepReport>, AsyncReturn>
    {

      [DebuggerNonUserCode]
      internal BindSaveReport(
        WorkspaceDialogContext ctx,
        string path,
        ObjectSweepOptions options,
        ObjectSweepReport report,
        FSharpAsync<Unit> computation
      )
      {
        this.ctx = ctx;
        this.path = path;
        this.options = options;
        this.report = report;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<ObjectSweepReport> ctxt)
      {
        return AsyncPrimitives.Bind<ObjectSweepReport, Unit>(
          ctxt,
          computation,
          new SaveAndLogReport(ctx, path, options, report)
        );
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      public WorkspaceDialogContext ctx;
      public string path;
      public ObjectSweepOptions options;
      public ObjectSweepReport report;
    }

    /// <summary>
    /// Builds the save pipeline so that SwitchToThreadPool comes before saving and logging, which
    /// moves the file work onto a thread-pool thread.
    /// </summary>
    [Serializable]
    internal sealed class SaveReportInBackground : FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>
    {

      [DebuggerNonUserCode]
      internal SaveReportInBackground(
        WorkspaceDialogContext ctx,
        string path,
        ObjectSweepOptions options,
        ObjectSweepReport report
      )
      {
        this.ctx = ctx;
        this.path = path;
        this.options = options;
        this.report = report;
      }

      public override FSharpAsync<ObjectSweepReport> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation = FSharpAsync.SwitchToThreadPool();
        return AsyncPrimitives.MakeAsync<ObjectSweepReport>(
          new BindSaveReport(ctx, path, options, report, computation)
        );
      }

      public WorkspaceDialogContext ctx;
      public string path;
      public ObjectSweepOptions options;
      public ObjectSweepReport report;
    }
    /// <summary>
    /// Adapts lastLogLines to the int-to-lines function that save expects; save decides how many
    /// lines to ask for.
    /// </summary>
    [Serializable]
    internal sealed class LastLogLines : FSharpFunc<int, IEnumerable<string>>
    {

      [DebuggerNonUserCode]
      internal LastLogLines(WorkspaceDialogContext ctx)
      {
        this.ctx = ctx;
      }

      public override IEnumerable<string> Invoke(int count)
      {
        return ObjectSweep.lastLogLines(ctx, count);
      }

      public WorkspaceDialogContext ctx;
    }

    /// <summary>
    /// The report-typed counterpart of ThenStep: ignores its unit argument and returns the stored
    /// computation.
    /// </summary>
    [Serializable]
    internal sealed class ThenReport : FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>
    {

      [DebuggerNonUserCode]
      internal ThenReport(FSharpAsync<ObjectSweepReport> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<ObjectSweepReport> Invoke(Unit unitVar0)
      {
        return computation2;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<ObjectSweepReport> computation2;
    }
    /// <summary>
    /// Runs the unit computation1, then continues with part2, whose report becomes the result of
    /// the whole async.
    /// </summary>
    [Serializable]
    internal sealed class BindReportStep : FSharpFunc<AsyncActivation<ObjectSweepReport>, AsyncReturn>
    {

      [DebuggerNonUserCode]
      internal BindReportStep(
        FSharpAsync<Unit> computation1,
        FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>> part2
      )
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<ObjectSweepReport> ctxt)
      {
        return AsyncPrimitives.Bind<ObjectSweepReport, Unit>(ctxt, computation1, part2);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>> part2;
    }
    /// <summary>
    /// Produces a fresh async that yields the stored report each time it is invoked, so the report
    /// is only supplied once the delayed step runs.
    /// </summary>
    [Serializable]
    internal sealed class DelayedReport : FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>
    {

      [DebuggerNonUserCode]
      internal DelayedReport(ObjectSweepReport report)
      {
        this.report = report;
      }

      public override FSharpAsync<ObjectSweepReport> Invoke(Unit unitVar)
      {
        return AsyncPrimitives.MakeAsync<ObjectSweepReport>(new ReportSuccess(report));
      }

      public ObjectSweepReport report;
    }

    /// <summary>
    /// Finishes the activation successfully with the stored report.
    /// </summary>
    [Serializable]
    internal sealed class ReportSuccess : FSharpFunc<AsyncActivation<ObjectSweepReport>, AsyncReturn>
    {

      [DebuggerNonUserCode]
      internal ReportSuccess(ObjectSweepReport report)
      {
        this.report = report;
      }

      public override AsyncReturn Invoke(AsyncActivation<ObjectSweepReport> ctxt)
      {
        return AsyncActivation<ObjectSweepReport>.Success(ctxt, report);
      }

      public ObjectSweepReport report;
    }
    /// <summary>
    /// Logs the exception as an Object Sweep failure and then rethrows it. It never returns an
    /// option, so the failure still reaches the caller.
    /// </summary>
    [Serializable]
    internal sealed class LogFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {

      [DebuggerNonUserCode]
      internal LogFailure(WorkspaceDialogContext ctx)
      {
        this.ctx = ctx;
      }

      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
      {
        LoggerErrorExtensions.LogError(
          ctx.Logger,
          ex,
          "Object Sweep failed",
          new object[0]
        );
        throw ex;
      }

      public WorkspaceDialogContext ctx;
    }

    [Serializable]
    internal sealed partial class RunLogged : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {

      /// <summary>
      /// Pairs the workspace context, which supplies the logger, with the unit computation that
      /// this activation function runs.
      /// </summary>
      [DebuggerNonUserCode]
      internal RunLogged(WorkspaceDialogContext ctx, FSharpAsync<Unit> computation)
      {
        this.ctx = ctx;
        this.computation = computation;
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      public WorkspaceDialogContext ctx;
    }
  }
}
