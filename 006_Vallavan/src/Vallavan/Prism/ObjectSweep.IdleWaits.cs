/*
 * Waits for the WPF dispatcher to go idle and watches a scroll viewer's scrollable height settle,
 * exposing each operation as an F# async. Each public async wraps a task factory through asAsync,
 * so the work starts anew every time the async is run, and nested calls turn it back into a task
 * with asTask. waitForIdleAsync is the building block: the double-idle check awaits it twice and
 * the stabilization loop awaits it once per sample. getScrollViewers picks the kind of viewer that
 * stabilizeScrollViewerAsync watches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Prism.Mvvm.Helpers;

namespace Vallavan.Prism;

public static partial class ObjectSweep
{
    /// <summary>
    /// Yields the direct visual children lazily, re-reading the child count on each step.
    /// </summary>
    static IEnumerable<DependencyObject> children(DependencyObject element) { for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i += 1) { yield return VisualTreeHelper.GetChild(element, i); } }

    /// <summary>
    /// Delay defers calling start until the async runs, so each run creates a fresh task.
    /// </summary>
    static FSharpAsync<T> asAsync<T>(Func<Task<T>> start) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => FSharpAsync.AwaitTask(start())));

    /// <summary>
    /// Passing null for both options uses StartAsTask's default creation options and cancellation
    /// token.
    /// </summary>
    static Task<T> asTask<T>(FSharpAsync<T> computation) =>
        FSharpAsync.StartAsTask(computation, null, null);

    public static FSharpAsync<bool> waitForIdleAsync() => asAsync(async () =>
    {
        // Queues a no-op at ApplicationIdle priority, so it runs only after the UI thread has
        // drained all higher-priority work.
        DispatcherOperation idle = UIThread.InvokeAsync<Unit>(FSharpFunc<Unit, Unit>.FromConverter(_ => null), FSharpOption<DispatcherPriority>.Some(DispatcherPriority.ApplicationIdle));
        using (var limit = new CancellationTokenSource(idleWaitLimit))
        {
            // The delay is cancelled once idleWaitLimit elapses. WhenAny does not throw for a
            // cancelled task, so the race simply ends at whichever finishes first.
            await Task.WhenAny(idle.Task, Task.Delay(Timeout.Infinite, limit.Token));
            if (idle.Status == DispatcherOperationStatus.Completed)
            {
                return true;
            }
            // Removes the still-queued no-op so it does not run after the caller has given up.
            idle.Abort();
            return false;
        }
    });

    public static FSharpAsync<bool> waitForNoImageSourceSizeChangedAsync() => asAsync(async () =>
    {
        // Both waits always run, even if the first times out. The result is true only when the
        // dispatcher reached idle twice, each time within the limit.
        bool first = await asTask(waitForIdleAsync());
        await asTask(FSharpAsync.Sleep(1));
        bool second = await asTask(waitForIdleAsync());
        return first && second;
    });

    public static FSharpList<ScrollViewer> getScrollViewers(FrameworkElement view)
    {
        // A null or hidden view yields an empty list.
        if (view == null || !view.IsVisible)
        {
            return FSharpList<ScrollViewer>.Empty;
        }
        // Take(1) keeps only the first visible descendant that can scroll vertically, so the list
        // has zero or one element.
        return ListModule.OfSeq(
            TreeHelper.VisualDescendants<ScrollViewer>(view)
                .Where(viewer => viewer.IsVisible && viewer.ScrollableHeight > 0)
                .Take(1));
    }

    public static FSharpAsync<Tuple<FSharpList<double>, bool>> stabilizeScrollViewerAsync(ScrollViewer viewer, CancellationToken cancellationToken) => asAsync(async () =>
    {
        var list = new List<double>();
        bool executing = true;
        bool stable = true;
        // Cancellation is checked only between samples. While the heights pass the checks, only
        // cancellation ends the loop, and stable then stays true.
        while (executing && !cancellationToken.IsCancellationRequested)
        {
            await asTask(waitForIdleAsync());
            // A zero height ends the run as unstable without recording that sample.
            if (viewer.ScrollableHeight == 0)
            {
                Log.Information("stabilizeScrollViewer: ScrollableHeight is zero for {viewerType}. scrolledContentType: {scrolledContentType}; visibility: {visibility}", viewer.GetType().Name, viewer.Content.GetType().Name, viewer.Visibility);
                stable = false;
                executing = false;
            }
            else
            {
                Log.Information("stabilizeScrollViewer: limit not reached for {viewerType}. list count: {listCount}; ScrollableHeight: {scrollableHeight}; scrolledContentType: {scrolledContentType}; visibility: {visibility}", viewer.GetType().Name, list.Count, viewer.ScrollableHeight, viewer.Content.GetType().Name, viewer.Visibility);
                list.Add(viewer.ScrollableHeight);
                // The drift check starts at the eleventh sample.
                if (list.Count > 10)
                {
                    var vs = list.Take(10);
                    // This is the spread of the first ten samples. It is only logged and does not
                    // change the result.
                    bool initiallyUnstable = (vs.Max() - vs.Min()) > 0.0;

                    Log.Information("stabilizeScrollViewer: unstableness check for {viewerType}. initiallyUnstable: {initiallyUnstable}; list.First: {first}; list.Last: {last}; ScrollableHeight: {scrollableHeight}; scrolledContentType: {scrolledContentType}; visibility: {visibility}", viewer.GetType().Name, initiallyUnstable, list.First(), list.Last(), viewer.ScrollableHeight, viewer.Content.GetType().Name, viewer.Visibility);
                    // Only growth of more than ten over the first sample stops the loop. For
                    // example, a first sample of 100 and a latest of 111 gives 11, which is
                    // unstable. A drop to 80 gives -20, and sampling continues.
                    if ((list.Last() - list.First()) > 10.0)
                    {
                        Log.Warning("stabilizeScrollViewer: viewer no longer stable for {viewerType}. initiallyUnstable: {initiallyUnstable}; list.First: {first}; list.Last: {last}; ScrollableHeight: {scrollableHeight}; scrolledContentType: {scrolledContentType}; visibility: {visibility}", viewer.GetType().Name, initiallyUnstable, list.First(), list.Last(), viewer.ScrollableHeight, viewer.Content.GetType().Name, viewer.Visibility);
                        stable = false;
                        executing = false;
                    }
                }
            }
        }

        // Returns every recorded height in order, together with the flag.
        return Tuple.Create(ListModule.OfSeq(list), stable);
    });
}
