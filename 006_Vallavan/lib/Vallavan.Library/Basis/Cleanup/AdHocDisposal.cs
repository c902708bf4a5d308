using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Cleanup;

/// <summary>Disposals put together where they are needed (Dispose.AdHoc).</summary>
public static class Dispose
{
    /// <summary>
    /// An empty list of disposal steps that run, in the order they are added, on the given
    /// synchronization context (on the calling thread when None).
    /// </summary>
    public static AdHocDisposal AdHoc(FSharpOption<SynchronizationContext> context) =>
        new AdHocDisposal(context?.Value);
}

/// <summary>Disposal steps run in the order they were added.</summary>
public sealed class AdHocDisposal
{
    readonly SynchronizationContext context;
    readonly List<Func<Task>> steps = new();

    internal AdHocDisposal(SynchronizationContext context) => this.context = context;

    public AdHocDisposal AddDisposable(IDisposable disposable)
    {
        this.steps.Add(() => { disposable?.Dispose(); return Task.CompletedTask; });
        return this;
    }

    public AdHocDisposal AddAsyncDisposable(IAsyncDisposable disposable)
    {
        this.steps.Add(() => disposable is null ? Task.CompletedTask : disposable.DisposeAsync().AsTask());
        return this;
    }

    public AdHocDisposal AddSync(FSharpFunc<Unit, Unit> dispose)
    {
        this.steps.Add(() => { dispose.Invoke(null); return Task.CompletedTask; });
        return this;
    }

    /// <summary>
    /// Runs the steps. With continueOnError (Some true) a failing step does not stop the ones
    /// after it, and the failures are thrown together at the end; else the first failure stops
    /// the disposal.
    /// </summary>
    public Task ExecuteAsync(FSharpOption<bool> continueOnError)
    {
        bool keepGoing = continueOnError is not null && continueOnError.Value;
        if (this.context is null || SynchronizationContext.Current == this.context)
            return this.RunAsync(keepGoing);
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        this.context.Post(async _ =>
        {
            try
            {
                await this.RunAsync(keepGoing);
                done.TrySetResult();
            }
            catch (Exception ex)
            {
                done.TrySetException(ex);
            }
        }, null);
        return done.Task;
    }

    async Task RunAsync(bool keepGoing)
    {
        var errors = new List<Exception>();
        foreach (var step in this.steps)
        {
            try
            {
                await step();
            }
            catch (Exception ex) when (keepGoing)
            {
                errors.Add(ex);
            }
        }
        if (errors.Count > 0)
            throw new AggregateException(errors);
    }
}
