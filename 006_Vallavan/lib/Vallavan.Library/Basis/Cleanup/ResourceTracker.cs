using System.Collections.Concurrent;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Cleanup;

/// <summary>How many resources of one type are in use (not disposed) and how many disposed ones are still alive.</summary>
public interface IGlobalResourceMetrics
{
    Type Type { get; }

    /// <summary>Made and not disposed yet.</summary>
    int ActiveCount { get; }

    /// <summary>Disposed, but not collected at the last reap: something still holds them.</summary>
    int AliveCount { get; }
}

/// <summary>
/// Counts the tracked resources of every type, to find those that are never disposed, or are
/// disposed but kept alive.
/// </summary>
public static class GlobalResourceTracker
{
    internal sealed class Metrics : IGlobalResourceMetrics
    {
        internal int active;
        internal readonly ConcurrentDictionary<WeakReference, byte> disposed = new ConcurrentDictionary<WeakReference, byte>();

        /// <summary>The objects TrackObject was given (alive or collected since the last reap).</summary>
        internal readonly ConcurrentDictionary<WeakReference, byte> tracked = new ConcurrentDictionary<WeakReference, byte>();

        internal Metrics(Type type) => this.Type = type;

        public Type Type { get; }

        public int ActiveCount => Volatile.Read(ref this.active);

        public int AliveCount => this.disposed.Keys.Count(reference => reference.IsAlive);
    }

    internal static readonly ConcurrentDictionary<Type, Metrics> metrics = new ConcurrentDictionary<Type, Metrics>();

    internal static Metrics of(Type type) => metrics.GetOrAdd(type, t => new Metrics(t));

    /// <summary>Keeps a weak reference to the object under its type, so how many such objects are still alive can be told.</summary>
    public static void TrackObject(object resource)
    {
        if (resource is not null)
            of(resource.GetType()).tracked.TryAdd(new WeakReference(resource), 0);
    }

    /// <summary>Forgets the disposed resources that have been collected.</summary>
    public static void ForceReap()
    {
        foreach (var entry in metrics.Values)
            foreach (var reference in entry.disposed.Keys.Where(reference => !reference.IsAlive).ToArray())
                entry.disposed.TryRemove(reference, out _);
        foreach (var entry in metrics.Values)
            foreach (var reference in entry.tracked.Keys.Where(reference => !reference.IsAlive).ToArray())
                entry.tracked.TryRemove(reference, out _);
    }

    /// <summary>The types that have resources in use or disposed ones still alive.</summary>
    public static FSharpList<IGlobalResourceMetrics> LeakyMetrics =>
        ListModule.OfSeq(metrics.Values.Where(m => m.ActiveCount > 0 || m.AliveCount > 0).Cast<IGlobalResourceMetrics>());
}

/// <summary>
/// Guards the disposal of one resource of type T: the disposal runs once, however often it is
/// asked for, and the global counts follow it.
/// </summary>
public sealed class ResourceTracker<T>
{
    internal int disposed;
    internal readonly GlobalResourceTracker.Metrics metrics;

    public ResourceTracker()
    {
        this.metrics = GlobalResourceTracker.of(typeof(T));
        Interlocked.Increment(ref this.metrics.active);
    }

    public bool IsDisposed => Volatile.Read(ref this.disposed) != 0;

    /// <summary>Whether the resource is still in use (not disposed yet).</summary>
    public bool IsUsing => !this.IsDisposed;
    /// <summary>Refuses use of a disposed resource (ObjectDisposedException).</summary>
    public void Guard(FSharpOption<object> owner)
    {
        if (this.IsDisposed)
            throw new ObjectDisposedException(owner?.Value?.ToString() ?? typeof(T).Name);
    }

    /// <summary>Marks the resource disposed; true only the first time.</summary>
    internal bool markDisposed(object owner)
    {
        if (Interlocked.Exchange(ref this.disposed, 1) != 0)
            return false;
        Interlocked.Decrement(ref this.metrics.active);
        if (owner is not null)
            this.metrics.disposed.TryAdd(new WeakReference(owner), 0);
        return true;
    }

    /// <summary>Runs the disposal the first time; later calls do nothing.</summary>
    public ValueTask DisposeAsync(FSharpFunc<Unit, Task<Unit>> next, FSharpOption<object> owner = null) =>
        this.markDisposed(owner?.Value) ? new ValueTask(next.Invoke(null)) : ValueTask.CompletedTask;

    /// <summary>Runs the disposal the first time; later calls do nothing.</summary>
    public void DisposeSync(FSharpFunc<Unit, Unit> next, FSharpOption<object> owner = null)
    {
        if (this.markDisposed(owner?.Value))
            next.Invoke(null);
    }
}

public static class ResourceTracker
{
    public static ResourceTracker<T> CreateSync<T>() => new ResourceTracker<T>();
}
