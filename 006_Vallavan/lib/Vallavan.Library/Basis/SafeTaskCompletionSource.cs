namespace Vallavan.Basis;

/// <summary>
/// A task completion source whose continuations run asynchronously (never inline on the thread that
/// completes it), and whose completions are all attempts, so completing it twice is harmless.
/// </summary>
public sealed class SafeTaskCompletionSource<T>
{
    internal readonly TaskCompletionSource<T> source = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<T> Task => this.source.Task;

    /// <summary>Completes the task with the type's default value (unit for Unit).</summary>
    public bool TrySetResult() => this.source.TrySetResult(default!);

    public bool TrySetResult(T result) => this.source.TrySetResult(result);

    public bool TrySetCanceled() => this.source.TrySetCanceled();

    public bool TrySetException(Exception exception) => this.source.TrySetException(exception);
}
