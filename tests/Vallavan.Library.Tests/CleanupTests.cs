/*
 * Checks that a CleanupQueue runs its entries in reverse order of pushing, goes on past one that
 * throws, and does nothing on a second dispose. Also checks that a ResourceTracker runs its
 * dispose function only once across repeated async and sync calls, and shows as active in the
 * global metrics until then.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Cleanup;

namespace Vallavan.Library.Tests;

public sealed class CleanupTests
{
    [Fact]
    public async Task TheQueueRunsItsCleanupsLastFirstAndAFailureDoesNotStopTheOthers()
    {
        var queue = new CleanupQueue<string>();
        var ran = new List<string>();
        CleanupQueueExtensions.pushAction(queue.WithTag("first"), FuncConvert.FromAction(() => ran.Add("first")));
        // Throws during disposal; "first" still runs after it.
        CleanupQueueExtensions.pushAction(queue.WithTag("failing"), FuncConvert.FromAction(() => throw new InvalidOperationException("cleanup failed")));
        CleanupQueueExtensions.pushDisposable(queue.WithTag("last"), new Disposable(() => ran.Add("last")));

        await FSharpAsync.StartAsTask(queue.DisposeAsync(), null, null);
        // A second DisposeAsync adds nothing to ran.
        await FSharpAsync.StartAsTask(queue.DisposeAsync(), null, null);

        // Last pushed runs first; the failing entry added nothing.
        Assert.Equal(new[] { "last", "first" }, ran);
    }

    [Fact]
    public async Task AResourceIsDisposedOnceAndCountsAsActiveUntilThen()
    {
        var tracker = new ResourceTracker<CleanupTests>();
        // Creating the tracker alone is enough for its type to show an active count.
        Assert.Contains(GlobalResourceTracker.LeakyMetrics, m => m.Type == typeof(CleanupTests) && m.ActiveCount > 0);
        int disposals = 0;
        // The F# unit value is null when seen from C#.
        var dispose = FuncConvert.FromFunc<Unit, Task<Unit>>(_ => { disposals++; return Task.FromResult<Unit>(null!); });

        await tracker.DisposeAsync(dispose);
        await tracker.DisposeAsync(dispose);
        tracker.DisposeSync(FuncConvert.FromAction(() => disposals++));

        // Only the first of the three dispose calls ran its function.
        Assert.Equal(1, disposals);
        Assert.True(tracker.IsDisposed);
    }

    private sealed class Disposable(Action dispose) : IDisposable
    {
        public void Dispose() => dispose();
    }
}
