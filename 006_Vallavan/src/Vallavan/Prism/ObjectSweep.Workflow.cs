using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.Helpers;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism;

[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class ObjectSweep
{
    /// <summary>
    /// Gathered once at type initialization; the product and title are null when the runtime
    /// assembly lacks those attributes.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static ObjectSweepBuild build
    {
        get;
    } = new ObjectSweepBuild(BuildMetadata.Git.Sha, BuildMetadata.Git.Branch, BuildMetadata.Git.HasPendingChanges);

    /// <summary>
    /// Limits for the settle waits; the build limit bounds the whole graph wait, including the
    /// start window.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static TimeSpan idleWaitLimit
    {
        get;
    } = TimeSpan.FromSeconds(30.0);

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static TimeSpan systemInfoLimit
    {
        get;
    } = TimeSpan.FromSeconds(5.0);

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static TimeSpan graphStartLimit
    {
        get;
    } = TimeSpan.FromSeconds(30.0);

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static TimeSpan graphBuildLimit
    {
        get;
    } = TimeSpan.FromSeconds(300.0);

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static FSharpAsync<bool> waitForCodeGraphAsync(WorkspaceCodeGraphViewModel graph, CancellationToken cancellationToken)
    {
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter(unitVar =>
        {
            Stopwatch clock = Stopwatch.StartNew();
            FSharpAsync<Unit> delay = builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unitVar1 => FSharpAsync.Sleep(250)));
            // Polls every 250 ms until the graph is no longer busy, the 300 s build limit passes,
            // or cancellation is requested; none of these exits throws.
            FSharpAsync<Unit> loop = builder.While(
                FSharpFunc<Unit, bool>.FromConverter(unitVar2 => graphBusy(graph, clock, null)
                    && clock.Elapsed < graphBuildLimit && !cancellationToken.IsCancellationRequested), delay
            );
            // True means the graph reached some status other than Inactive, even when the loop
            // stopped on the time limit or cancellation.
            FSharpAsync<bool> result = builder.Delay(FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter(unitVar3 => builder.Return(graph.Status != CodeGraphStatusKind.Inactive)));
            return builder.Bind(loop, FSharpFunc<Unit, FSharpAsync<bool>>.FromConverter(unitVar4 => result));
        }));
    }

    internal static void afterNextFrame(FSharpFunc<Unit, Unit> action)
    {
        FSharpRef<EventHandler> callback = new FSharpRef<EventHandler>(null);
        // The handler unsubscribes itself after one run; it reads the reference cell so removal
        // targets the same delegate that was added.
        callback.contents = delegate
        {
            action.Invoke(null);
            CompositionTarget.Rendering -= callback.contents;
        };
        // Subscribing to Rendering runs the action on the UI thread just before the next frame is
        // drawn.
        CompositionTarget.Rendering += callback.contents;
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static IDisposable watchFirstFrame(WorkspaceViewModel viewModel, FSharpFunc<Unit, Unit> @record)
    {
        FSharpRef<bool> first = new FSharpRef<bool>(true);
        PropertyChangedEventHandler propertyChanged = delegate (object? sender, PropertyChangedEventArgs args)
        {
            // Fires once: the flag is cleared before scheduling, so later CodeFrame changes never
            // record again, and the frame must be non-null to count.
            if (first.contents && args.PropertyName == "CurrentObject" && viewModel.CurrentObject is not null)
            {
                first.contents = false;
                // Recording waits for the next rendered frame so the measurement covers the frame
                // that actually shows the code, not just the property change.
                afterNextFrame(@record);
            }
        };
        viewModel.PropertyChanged += propertyChanged;
        // Disposing detaches the handler; without it the view model keeps this closure alive and
        // could trigger a record later.
        return Disposable.Create(() => viewModel.PropertyChanged -= propertyChanged);
    }

    internal static int countVisuals(DependencyObject element)
    {
        // Counts the element itself plus every descendant, so a leaf gives 1.
        int count = 1;
        int childCount;
        int num = 0;
        // Child count minus one is the last index; with no children it is -1 and the loop is
        // skipped.
        childCount = VisualTreeHelper.GetChildrenCount(element) - 1;
        if (childCount >= num)
        {
            do
            {
                count += countVisuals(VisualTreeHelper.GetChild(element, num));
                num++;
            } while (num != childCount + 1);
        }
        return count;
    }

    internal static int countInlines(DependencyObject element)
    {
        int num;
        // Only TextBlocks contribute runs; other elements add 0 themselves but their visual
        // children are still searched.
        if (element is TextBlock textBlock)
        {
            num = countInlines(textBlock.Inlines);
        }
        else
        {
            num = 0;
        }
        int count = num;
        int childCount;
        int num2 = 0;
        childCount = VisualTreeHelper.GetChildrenCount(element) - 1;
        if (childCount >= num2)
        {
            do
            {
                count += countInlines(VisualTreeHelper.GetChild(element, num2));
                num2++;
            } while (num2 != childCount + 1);
        }
        return count;
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static FSharpOption<ListView> objectList(DependencyObject element, object lines)
    {
        // Matches by reference to the given items source and only when visible, so a hidden list
        // bound to the same lines is skipped.
        if (element is ListView view && object.ReferenceEquals(view.ItemsSource, lines) && view.IsVisible)
        {
            return FSharpOption<ListView>.Some(view);
        }
        IEnumerable<DependencyObject> children = Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element))
            .Select(index => VisualTreeHelper.GetChild(element, index));
        // Depth-first, returning the first match in child order; None when no list in the subtree
        // matches.
        return SeqModule.TryPick(FSharpFunc<DependencyObject, FSharpOption<ListView>>.FromConverter(child => objectList(child, lines)), children);
    }

#if OTHER_VERSION // another version of waitForIdleAsync; the built copy is in ObjectSweep.IdleWaits.cs
    internal static FSharpAsync<bool> waitForIdleAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(WaitForIdle.Instance);
    }
#endif

    internal static FSharpAsync<bool> waitForDeferredWorkAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(WaitForDeferredWork.Instance);
    }

    internal static FSharpList<ScrollViewer> virtualizedViews(Window window)
    {
        // Collects scroll viewers from the three named views in this order; a view that is not
        // found contributes nothing.
        return ListModule.Collect<FrameworkElement, ScrollViewer>(ViewersInFrame.Instance,
            FSharpList<FrameworkElement>.Cons(window.FindInFrame<FrameworkElement>("RootContentFrame", "ExtendedObjectListView"),
            FSharpList<FrameworkElement>.Cons(window.FindInFrame<FrameworkElement>("RootContentFrame", "ObjectListView"),
            FSharpList<FrameworkElement>.Cons(window.FindInFrame<FrameworkElement>("RootContentFrame", "ObjectOutlineView"),
            FSharpList<FrameworkElement>.Empty))));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static FSharpAsync<Tuple<FSharpList<double>, bool>> scrollThroughAsync(ScrollViewer viewer, CancellationToken cancellationToken)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<FSharpList<double>, bool>>(new ScrollThrough(viewer, cancellationToken));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static FSharpAsync<Tuple<FSharpList<double>, bool>> jumpThroughAsync(ScrollViewer viewer, CancellationToken cancellationToken)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<FSharpList<double>, bool>>(new JumpThrough(viewer, cancellationToken));
    }

    internal static FSharpAsync<FSharpList<string>> systemInfoAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpList<string>>(SystemInfo.Instance);
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    internal static IEnumerable<string> lastLogLines(WorkspaceDialogContext ctx, int count)
    {
        // Both options stay None, so the whole in-memory buffer is read without filtering or
        // removal.
        bool remove = false;
        FSharpOption<Ulid> browseLogId = null;
        ImmutableArray<string> logLines = ctx.environment.LogService.GetInMemoryLogLines(browseLogId, remove);
        // Takes the last count lines; when count is at least the buffered length the skip is
        // clamped to 0 and all lines are returned.
        int keep = logLines.Length - count;
        int num;
        if (0 < keep)
        {
            num = keep;
        }
        else
        {
            num = 0;
        }
        return SeqModule.Skip(num, logLines);
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1,
        1
    })]
    public static FSharpAsync<ObjectSweepReport> runAsync(WorkspaceDialogContext ctx, ObjectSweepOptions options, CancellationToken cancellationToken)
    {
        // The sweep opens a window and objects, so it runs on the UI thread.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(UIThreadExtensions.switchToUI(),
            FSharpFunc<Unit, FSharpAsync<ObjectSweepReport>>.FromConverter(_ => asyncRun(ctx, options, cancellationToken)));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1,
        1,
        1
    })]
    internal static FSharpAsync<ObjectSweepReport> saveAsync(WorkspaceDialogContext ctx, string path, ObjectSweepOptions options, ObjectSweepReport report)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ObjectSweepReport>(new SaveReportInBackground(ctx, path, options, report));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1,
        1
    })]
    public static FSharpAsync<Unit> exportAsync(WorkspaceDialogContext ctx, Uri outputFile, ObjectSweepOptions options)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SweepToFileWorkflow(ctx, outputFile, options));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    public static void sweepToDesktop(WorkspaceDialogContext ctx, ObjectSweepOptions options)
    {
        FSharpAsync<Unit> sweep = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SweepToDesktopWorkflow(ctx, options));
        // Starts without waiting and without a cancellation token, so the caller returns at once
        // and the sweep cannot be stopped from here.
        FSharpAsync.Start(sweep, null);
    }

    internal static bool graphBusy(WorkspaceCodeGraphViewModel graph, Stopwatch clock, Unit unitVar0)
    {
        switch (graph.Status)
        {
            case CodeGraphStatusKind.Inactive:
                // An inactive graph that builds on open and can still start counts as busy for up
                // to 30 s, giving the service time to leave Inactive before the wait gives up.
                if (graph.BuildsOnOpen && graph.StartServiceCommand.CanExecute(FSharpOption<object>.Some(null)))
                {
                    // Both limits share one clock, so the start window is part of the overall
                    // build limit, not added to it.
                    return clock.Elapsed < graphStartLimit;
                }
                return false;
            // Only these two states mean work is under way; any other status ends the wait at
            // once.
            case CodeGraphStatusKind.Provisioning:
            case CodeGraphStatusKind.Activating:
                return true;
            default:
                return false;
        }
    }

    internal static void scheduleFrameCheck(ScrollViewer viewer, double offset, Stopwatch clock, TaskCompletionSource<FSharpOption<double>> shown, int frames)
    {
        afterNextFrame(new FrameCheck(viewer, offset, clock, shown, frames));
    }

    internal static int countInline(Inline inline)
    {
        if (inline is Span span)
        {
            // A Span counts as 1 plus every nested inline, so Span(Run, Run) gives 3.
            return 1 + countInlines(span.Inlines);
        }
        return 1;
    }

    internal static FSharpList<ResourceDictionary> resourceDictionaries(DependencyObject element)
    {
        ListCollector<ResourceDictionary> collector = default;
        if (element != null)
        {
            // Ancestors are added first, so the list runs from the root down to this element.
            collector.AddMany(resourceDictionaries(VisualTreeHelper.GetParent(element)));
            if (element is FrameworkElement frameworkElement
                && (frameworkElement.Resources.Count > 0 || frameworkElement.Resources.MergedDictionaries.Count > 0))
            {
                collector.Add(frameworkElement.Resources);
            }
        }
        return collector.Close();
    }

    internal static string describeError(WorkspaceDialogContext ctx, WorkspaceSymbolIndex symbols, Link link, Exception ex)
    {
        string description;
        try
        {
            CompilationUnitInfo unit = symbols.CompilationUnit(symbols.ContextFreeObjectSymbol(link.ObjectReference));
            Uri file = new Uri(unit.Filestamp.Path.Value);
            description = printAny(file) + " / " + printAny(link) + ": " + ex.GetType().Name + ": " + ex.Message;
        }
        catch (Exception)
        {
            description = printAny(link) + ": " + ex.GetType().Name + ": " + ex.Message;
        }
        return description;

        // Formats with %A so links and URIs print in structured F# form rather than via ToString.
        static string printAny<T>(T value) =>
            PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<T, string>, Unit, string, string, T>("%A")).Invoke(value);
    }
}
