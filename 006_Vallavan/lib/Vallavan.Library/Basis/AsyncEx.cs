using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// Async workflows run beside or under something else: a periodic side job while a workflow runs,
/// and a workflow that a token of its own can cancel (the code graph's start).
/// </summary>
public static class AsyncEx
{
    /// <summary>
    /// Runs the computation and, while it runs, the periodic workflow once every period (the first
    /// time one period after the start). The periodic runs end when the computation ends; the result
    /// is the computation's. A periodic run that fails fails the whole.
    /// </summary>
    public static FSharpAsync<T> withPeriodic<T>(TimeSpan period, FSharpAsync<Unit> periodic, FSharpAsync<T> computation) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            FSharpAsync.CancellationToken,
            FSharpFunc<CancellationToken, FSharpAsync<T>>.FromConverter(ct => FSharpAsync.AwaitTask(RunWithPeriodicAsync(period, periodic, computation, ct))));

    static async Task<T> RunWithPeriodicAsync<T>(TimeSpan period, FSharpAsync<Unit> periodic, FSharpAsync<T> computation, CancellationToken ct)
    {
        using var stop = CancellationTokenSource.CreateLinkedTokenSource(ct);
        Task ticks = Task.Run(async () =>
        {
            using var timer = new PeriodicTimer(period);
            while (await timer.WaitForNextTickAsync(stop.Token).ConfigureAwait(false))
                await FSharpAsync.StartAsTask(periodic, null, FSharpOption<CancellationToken>.Some(stop.Token)).ConfigureAwait(false);
        });
        try
        {
            return await FSharpAsync.StartAsTask(computation, null, FSharpOption<CancellationToken>.Some(ct)).ConfigureAwait(false);
        }
        finally
        {
            stop.Cancel();
            try
            {
                await ticks.ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (stop.IsCancellationRequested)
            {
            }
        }
    }

    /// <summary>
    /// Runs the computation so that cancelling either the token or the caller's own workflow
    /// cancels it; a cancelled run ends with an OperationCanceledException.
    /// </summary>
    public static FSharpAsync<T> withCancellation<T>(CancellationToken token, FSharpAsync<T> computation) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            FSharpAsync.CancellationToken,
            FSharpFunc<CancellationToken, FSharpAsync<T>>.FromConverter(ct => FSharpAsync.AwaitTask(RunWithCancellationAsync(token, computation, ct))));

    static async Task<T> RunWithCancellationAsync<T>(CancellationToken token, FSharpAsync<T> computation, CancellationToken ct)
    {
        using var linked = CancellationTokenSource.CreateLinkedTokenSource(token, ct);
        return await FSharpAsync.StartAsTask(computation, null, FSharpOption<CancellationToken>.Some(linked.Token)).ConfigureAwait(false);
    }
}
