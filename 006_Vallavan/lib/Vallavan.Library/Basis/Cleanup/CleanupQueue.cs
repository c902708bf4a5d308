using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Basis.Cleanup;

/// <summary>
/// The cleanups of an object, each under the tag of what it releases. DisposeAsync runs them in the
/// reverse order of their registration, each once; one that fails is logged with its tag and the
/// others still run.
/// </summary>
public sealed class CleanupQueue<TTag>
{
    internal readonly List<Tuple<TTag, FSharpAsync<Unit>>> entries = new List<Tuple<TTag, FSharpAsync<Unit>>>();
    internal readonly object gate = new object();

    /// <summary>Where the next cleanups go, under the given tag.</summary>
    public TaggedCleanupQueue<TTag> WithTag(TTag tag) => new TaggedCleanupQueue<TTag>(this, tag);

    internal bool addingCompleted;

    internal void push(TTag tag, FSharpAsync<Unit> cleanup)
    {
        lock (this.gate)
        {
            if (this.addingCompleted)
                throw new InvalidOperationException($"The cleanup queue takes no more cleanups (adding {tag}).");
            this.entries.Add(Tuple.Create(tag, cleanup));
        }
    }

    /// <summary>Adds a cleanup that logs, when it runs, that what the name says is cleaned up for the tag.</summary>
    public void Add(string name, TTag tag) =>
        this.push(tag, ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            Log.Debug("{Tag} cleanup: {Name}", tag, name);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        })));

    /// <summary>Closes the queue: no cleanup is added after this (a later one throws).</summary>
    public void CompleteAdding()
    {
        lock (this.gate)
            this.addingCompleted = true;
    }

    public FSharpAsync<Unit> DisposeAsync() => FSharpAsync.AwaitTask(this.disposeTask());

    internal async Task disposeTask()
    {
        Tuple<TTag, FSharpAsync<Unit>>[] pending;
        lock (this.gate)
        {
            pending = this.entries.ToArray();
            this.entries.Clear();
        }
        for (int i = pending.Length - 1; i >= 0; i--)
        {
            try
            {
                await FSharpAsync.StartAsTask(pending[i].Item2, null, null).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Cleanup {Tag} failed", pending[i].Item1);
            }
        }
    }
}

/// <summary>Where cleanups go: a cleanup queue under one tag.</summary>
public interface ITaggedCleanupQueue
{
    void Push(FSharpAsync<Unit> cleanup);
}

/// <summary>A cleanup queue together with the tag its next cleanups go under.</summary>
public readonly struct TaggedCleanupQueue<TTag> : ITaggedCleanupQueue
{
    internal readonly CleanupQueue<TTag> queue;
    internal readonly TTag tag;

    internal TaggedCleanupQueue(CleanupQueue<TTag> queue, TTag tag)
    {
        this.queue = queue;
        this.tag = tag;
    }

    public TTag Tag => this.tag;

    public void Push(FSharpAsync<Unit> cleanup) => this.queue.push(this.tag, cleanup);
}

/// <summary>The kinds of cleanup a tagged queue takes.</summary>
public static class CleanupQueueExtensions
{
    internal static FSharpAsync<Unit> ofAction(Action action) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            action();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));

    internal static FSharpAsync<Unit> ofTask(Func<Task> task) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(task())));

    public static void pushAction(ITaggedCleanupQueue queue, FSharpFunc<Unit, Unit> action) =>
        queue.Push(ofAction(() => action.Invoke(null)));

    public static void pushAsync(ITaggedCleanupQueue queue, FSharpAsync<Unit> cleanup) => queue.Push(cleanup);

    public static void pushDisposable(ITaggedCleanupQueue queue, IDisposable disposable) =>
        queue.Push(ofAction(() => disposable?.Dispose()));

    public static void AddDisposable(ITaggedCleanupQueue queue, IDisposable disposable) => pushDisposable(queue, disposable);

    public static void AddAsyncDisposable(ITaggedCleanupQueue queue, IAsyncDisposable disposable) =>
        queue.Push(ofTask(() => disposable is null ? Task.CompletedTask : disposable.DisposeAsync().AsTask()));

    /// <summary>Disposes the items the sequence holds when the cleanup runs, asynchronously where they can.</summary>
    public static void pushDisposables<T>(ITaggedCleanupQueue queue, IEnumerable<T> items) =>
        queue.Push(ofTask(async () =>
        {
            foreach (var item in items.ToArray())
            {
                if (item is IAsyncDisposable asyncDisposable)
                    await asyncDisposable.DisposeAsync().ConfigureAwait(false);
                else if (item is IDisposable disposable)
                    disposable.Dispose();
            }
        }));
}
