using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LibGit2Sharp;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
  // The parts of the object sweep that join its steps: the loop over the selected objects (SweepNextObject for
  // each one, then the report in RunSweep), the hand-over between the per-object steps, and the
  // measurements the steps call (scrolling, jumping, frame checks, logged errors, git state).
  public static partial class ObjectSweep
  {
    /// <summary>
    /// Once the code graph wait is over, opens the selected objects one after another until all are
    /// done or the sweep stops early, closes the progress window, and builds the report.
    /// </summary>
    internal static FSharpAsync<ObjectSweepReport> buildReportAsync(
      WorkspaceDialogContext ctx,
      ObjectSweepOptions options,
      CancellationTokenSource cts,
      WorkspaceSymbolIndex symbols,
      string filterExpr,
      ProgressDialogViewModel progress,
      FSharpList<Tuple<QualifiedObjectReference, IdAndName>> selected,
      Window win,
      IDictionary<string, string> settings,
      FSharpOption<ObjectSweepGitState> git,
      FSharpOption<FSharpList<string>> systemInfo,
      IBindingFailureMetrics bindingMetrics,
      Stopwatch sw,
      FSharpAsync<bool> codeGraphLoaded)
    {
      FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      return builder.Bind(codeGraphLoaded, FSharpFunc<bool, FSharpAsync<ObjectSweepReport>>.FromConverter(codeGraphActive =>
      {
        double codeGraphWait = sw.Elapsed.TotalMilliseconds;
        DateTimeOffset started = DateTimeOffset.Now;
        Stopwatch clock = Stopwatch.StartNew();
        List<ObjectSweepEntry> entries = new List<ObjectSweepEntry>();
        Dictionary<string, int> rowCounts = new Dictionary<string, int>();
        List<ObjectSweepRowSample> rowSamples = new List<ObjectSweepRowSample>();
        FSharpRef<FSharpOption<string>> stoppedEarly = new FSharpRef<FSharpOption<string>>(null);
        FSharpRef<int> index = new FSharpRef<int>(0);
        progress.Label = "Opening objects...";
        FSharpAsync<Unit> loop = builder.While(
          FSharpFunc<Unit, bool>.FromConverter(_ => stoppedEarly.contents == null && index.contents < selected.Length),
          // Each object starts on the UI thread, whichever thread the last wait ended on.
          builder.Bind(UIThreadExtensions.switchToUI(), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            builder.Delay(new SweepNextObject(ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, selected)))));
        // The window closes and the binding listener is detached also when the loop fails.
        FSharpAsync<Unit> swept = builder.TryFinally(
          AsyncPrimitives.MakeAsync(new RunLogged(ctx, loop)),
          new CloseProgressWindow(ctx, progress, win, bindingMetrics, clock));
        return builder.Bind(swept, FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>.FromConverter(_ =>
          builder.Delay(new RunSweep(ctx, options, filterExpr, selected, settings, git, systemInfo, bindingMetrics,
            codeGraphActive, codeGraphWait, entries, rowCounts, rowSamples, stoppedEarly, started, clock))));
      }));
    }

    internal sealed partial class SweepNextObject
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
      public FSharpList<Tuple<QualifiedObjectReference, IdAndName>> selected;

      internal SweepNextObject(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationTokenSource cts, WorkspaceSymbolIndex symbols,
        ProgressDialogViewModel progress, IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries,
        Dictionary<string, int> rowCounts, List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly,
        FSharpRef<int> index, FSharpList<Tuple<QualifiedObjectReference, IdAndName>> selected)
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
        this.selected = selected;
      }
    }

    /// <summary>After the object's page is open: follows its declaration lines (ObjectPass) and goes on from there.</summary>
    internal sealed partial class StartObjectPass
    {
      public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ObjectPass(ctx, options, cts, symbols, progress, bindingMetrics, entries,
          rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations,
          pageTimes, jumpTimes, objectClock, firstFrame));
    }

    internal sealed partial class ObjectPass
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

    /// <summary>The last step for one object: settles it and records its entry (RecordEntryStep).</summary>
    [Serializable]
    internal sealed class SettleAndRecordObject : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public WorkspaceDialogContext ctx;
      public ObjectSweepOptions options;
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
      public double opened;
      public FSharpMap<ObjectOpenStage, double> openStages;
      public FSharpRef<bool> idle;

      internal SettleAndRecordObject(WorkspaceDialogContext ctx, ObjectSweepOptions options, WorkspaceSymbolIndex symbols, ProgressDialogViewModel progress,
        IBindingFailureMetrics bindingMetrics, List<ObjectSweepEntry> entries, Dictionary<string, int> rowCounts,
        List<ObjectSweepRowSample> rowSamples, FSharpRef<FSharpOption<string>> stoppedEarly, FSharpRef<int> index,
        QualifiedObjectReference qoref, IdAndName idAndName, Link link, int logged, int bindingFailures, List<string> errors,
        List<string> details, FSharpRef<int> declarations, FSharpRef<FSharpList<double>> pageTimes,
        FSharpRef<FSharpList<double>> jumpTimes, Stopwatch objectClock, FSharpRef<FSharpOption<double>> firstFrame, double opened,
        FSharpMap<ObjectOpenStage, double> openStages, FSharpRef<bool> idle)
      {
        this.ctx = ctx;
        this.options = options;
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
        this.idle = idle;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
        settleObjectAsync(ctx, symbols, progress, link, logged, errors, details, objectClock, opened, openStages,
          (stages, loggedErrors) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new RecordEntryStep(ctx, options, progress,
            bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly, index, qoref, idAndName, bindingFailures, errors, details,
            declarations, pageTimes, jumpTimes, objectClock, firstFrame, idle, stages, loggedErrors)));
    }

    internal sealed partial class JumpThroughView
    {
      internal JumpThroughView(CancellationTokenSource cts, FSharpRef<FSharpList<double>> jumpTimes, FSharpRef<bool> idle)
      {
        this.cts = cts;
        this.jumpTimes = jumpTimes;
        this.idle = idle;
      }

      /// <summary>Jumps through one view; its jump times are appended and its idle result joins the others.</summary>
      public override FSharpAsync<Unit> Invoke(ScrollViewer viewer) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(jumpThroughAsync(viewer, cts.Token),
          FSharpFunc<Tuple<FSharpList<double>, bool>, FSharpAsync<Unit>>.FromConverter(jump =>
          {
            jumpTimes.contents = ListModule.Append(jumpTimes.contents, jump.Item1);
            idle.contents = idle.contents && jump.Item2;
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }));
    }

    /// <summary>The computation's result, handed on on the UI thread (the steps after it touch the window).</summary>
    static FSharpAsync<T> onUiThread<T>(FSharpAsync<T> computation) =>
      ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(computation, FSharpFunc<T, FSharpAsync<T>>.FromConverter(result =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(UIThreadExtensions.switchToUI(), FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
          ExtraTopLevelOperators.DefaultAsyncBuilder.Return(result)))));

    /// <summary>How many events the log holds now; the errors an object logs are those after this count.</summary>
    internal static int logEventCount(WorkspaceDialogContext ctx) =>
      ctx.environment.LogService.GetInMemoryLogLines(null, false).Length;

    /// <summary>The error lines logged after the first <paramref name="logged"/> events.</summary>
    internal static FSharpList<string> loggedErrorsSince(WorkspaceDialogContext ctx, int logged) =>
      SeqModule.ToList(ctx.environment.LogService.GetInMemoryLogLines(null, false)
        .Skip(logged)
        .Where(line => line.Contains("[Error]", StringComparison.Ordinal) || line.Contains("[Fatal]", StringComparison.Ordinal)));

    /// <summary>Records an error met while opening the object: the error with where it happened, and its full text.</summary>
    internal static void recordLinkError(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Link link, List<string> errors, List<string> details, Exception ex)
    {
      errors.Add(describeError(ctx, symbols, link, ex));
      details.Add(ex.ToString());
    }

    /// <summary>The repository the folder is in, at its current commit, with its uncommitted changes counted; None outside a repository.</summary>
    internal static FSharpOption<ObjectSweepGitState> gitState(string path)
    {
      string found = Repository.Discover(path);
      if (found == null)
      {
        return null;
      }
      using Repository repository = new Repository(found);
      Commit tip = repository.Head.Tip;
      RepositoryStatus status = repository.RetrieveStatus(new StatusOptions());
      return FSharpOption<ObjectSweepGitState>.Some(new ObjectSweepGitState(
        repository.Info.WorkingDirectory ?? repository.Info.Path,
        tip?.Sha ?? "",
        tip?.Author.Name ?? "",
        tip?.MessageShort ?? "",
        tip?.Author.When ?? DateTimeOffset.MinValue,
        status.Added.Count() + status.Untracked.Count(),
        status.Modified.Count(),
        status.Removed.Count() + status.Missing.Count()));
    }

    /// <summary>The inlines in the collection, each Span with the inlines it holds.</summary>
    internal static int countInlines(InlineCollection inlines) => inlines.Sum(countInline);

    /// <summary>Waits until the dispatcher has run the work the last change queued, and what that work queued in turn.</summary>
    [Serializable]
    internal sealed class WaitForDeferredWork : FSharpFunc<Unit, FSharpAsync<bool>>
    {
      internal static readonly WaitForDeferredWork Instance = new WaitForDeferredWork();

      public override FSharpAsync<bool> Invoke(Unit unitVar) => onUiThread(waitForNoImageSourceSizeChangedAsync());
    }

    /// <summary>The scroll viewer of a view; none when the view is missing or hidden.</summary>
    [Serializable]
    internal sealed class ViewersInFrame : FSharpFunc<FrameworkElement, FSharpList<ScrollViewer>>
    {
      internal static readonly ViewersInFrame Instance = new ViewersInFrame();

      public override FSharpList<ScrollViewer> Invoke(FrameworkElement view) => getScrollViewers(view);
    }

    /// <summary>
    /// Runs on the next frames until the viewer's offset has left <see cref="offset"/>, then completes with the time
    /// since <see cref="clock"/> started; after ten more frames without a move, completes with none.
    /// </summary>
    [Serializable]
    internal sealed class FrameCheck : FSharpFunc<Unit, Unit>
    {
      public ScrollViewer viewer;
      public double offset;
      public Stopwatch clock;
      public TaskCompletionSource<FSharpOption<double>> shown;
      public int frames;

      internal FrameCheck(ScrollViewer viewer, double offset, Stopwatch clock, TaskCompletionSource<FSharpOption<double>> shown, int frames)
      {
        this.viewer = viewer;
        this.offset = offset;
        this.clock = clock;
        this.shown = shown;
        this.frames = frames;
      }

      public override Unit Invoke(Unit unitVar)
      {
        if (viewer.VerticalOffset != offset)
        {
          shown.TrySetResult(FSharpOption<double>.Some(clock.Elapsed.TotalMilliseconds));
        }
        else if (frames >= 10)
        {
          shown.TrySetResult(null);
        }
        else
        {
          scheduleFrameCheck(viewer, offset, clock, shown, frames + 1);
        }
        return null;
      }
    }

    /// <summary>Moves the viewer by <paramref name="move"/> and waits for the frame that shows the move; none when it never moved.</summary>
    static Task<FSharpOption<double>> timeMoveAsync(ScrollViewer viewer, Action move)
    {
      double offset = viewer.VerticalOffset;
      Stopwatch clock = Stopwatch.StartNew();
      TaskCompletionSource<FSharpOption<double>> shown = new TaskCompletionSource<FSharpOption<double>>();
      move();
      scheduleFrameCheck(viewer, offset, clock, shown, 0);
      return shown.Task;
    }

    /// <summary>
    /// Pages down from the top to the end of the viewer, timing each page until it is shown; then waits for the
    /// deferred work (its result is the idle flag) and goes back to the top.
    /// </summary>
    [Serializable]
    internal sealed class ScrollThrough : FSharpFunc<Unit, FSharpAsync<Tuple<FSharpList<double>, bool>>>
    {
      public ScrollViewer viewer;
      public CancellationToken cancellationToken;

      internal ScrollThrough(ScrollViewer viewer, CancellationToken cancellationToken)
      {
        this.viewer = viewer;
        this.cancellationToken = cancellationToken;
      }

      public override FSharpAsync<Tuple<FSharpList<double>, bool>> Invoke(Unit unitVar) =>
        onUiThread(FSharpAsync.AwaitTask(scrollAsync()));

      async Task<Tuple<FSharpList<double>, bool>> scrollAsync()
      {
        List<double> pages = new List<double>();
        viewer.ScrollToTop();
        await FSharpAsync.StartImmediateAsTask(waitForIdleAsync(), null);
        while (!cancellationToken.IsCancellationRequested && viewer.VerticalOffset < viewer.ScrollableHeight)
        {
          FSharpOption<double> page = await timeMoveAsync(viewer, viewer.PageDown);
          if (page == null)
          {
            break;
          }
          pages.Add(page.Value);
        }
        bool settled = await FSharpAsync.StartImmediateAsTask(waitForDeferredWorkAsync(), null);
        viewer.ScrollToTop();
        return Tuple.Create(SeqModule.ToList(pages), settled);
      }
    }

    /// <summary>
    /// Jumps to each tenth of the viewer's height in turn, timing each jump until it is shown; then waits for the
    /// deferred work (its result is the idle flag) and goes back to the top.
    /// </summary>
    [Serializable]
    internal sealed class JumpThrough : FSharpFunc<Unit, FSharpAsync<Tuple<FSharpList<double>, bool>>>
    {
      public ScrollViewer viewer;
      public CancellationToken cancellationToken;

      internal JumpThrough(ScrollViewer viewer, CancellationToken cancellationToken)
      {
        this.viewer = viewer;
        this.cancellationToken = cancellationToken;
      }

      public override FSharpAsync<Tuple<FSharpList<double>, bool>> Invoke(Unit unitVar) =>
        onUiThread(FSharpAsync.AwaitTask(jumpAsync()));

      async Task<Tuple<FSharpList<double>, bool>> jumpAsync()
      {
        List<double> jumps = new List<double>();
        viewer.ScrollToTop();
        await FSharpAsync.StartImmediateAsTask(waitForIdleAsync(), null);
        for (int tenth = 1; tenth <= 10 && !cancellationToken.IsCancellationRequested; tenth++)
        {
          double target = viewer.ScrollableHeight * tenth / 10.0;
          FSharpOption<double> jump = await timeMoveAsync(viewer, () => viewer.ScrollToVerticalOffset(target));
          if (jump == null)
          {
            break;
          }
          jumps.Add(jump.Value);
        }
        bool settled = await FSharpAsync.StartImmediateAsTask(waitForDeferredWorkAsync(), null);
        viewer.ScrollToTop();
        return Tuple.Create(SeqModule.ToList(jumps), settled);
      }
    }

    /// <summary>The lines the system information command prints, within the time limit; one line telling why when it fails.</summary>
    [Serializable]
    internal sealed class SystemInfo : FSharpFunc<Unit, FSharpAsync<FSharpList<string>>>
    {
      internal static readonly SystemInfo Instance = new SystemInfo();

      public override FSharpAsync<FSharpList<string>> Invoke(Unit unitVar) => FSharpAsync.AwaitTask(readAsync());

      static async Task<FSharpList<string>> readAsync()
      {
        try
        {
          using CancellationTokenSource limit = new CancellationTokenSource(systemInfoLimit);
          using Process process = Process.Start(new ProcessStartInfo("systeminfo")
          {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
          });
          string output = await process.StandardOutput.ReadToEndAsync(limit.Token);
          await process.WaitForExitAsync(limit.Token);
          return SeqModule.ToList(output.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => !string.IsNullOrWhiteSpace(line)));
        }
        catch (Exception ex)
        {
          return FSharpList<string>.Cons("systeminfo failed: " + ex.Message, FSharpList<string>.Empty);
        }
      }
    }
  }
}
