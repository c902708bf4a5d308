using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Full garbage collections the user or a closing workspace asks for.</summary>
public static class GarbageCollection
{
    internal static void collectNow()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    /// <summary>Collects, then waits a second so finalizers and released handles settle.</summary>
    public static FSharpAsync<Unit> collect1sAsync() => collectUntilAsync(TimeSpan.FromSeconds(1.0));

    /// <summary>Collects repeatedly, off the calling thread, until the time is up.</summary>
    public static FSharpAsync<Unit> collectUntilAsync(TimeSpan duration) =>
        FSharpAsync.AwaitTask(Task.Run(async () =>
        {
            var until = DateTime.UtcNow + duration;
            do
            {
                collectNow();
                await Task.Delay(TimeSpan.FromMilliseconds(100));
            }
            while (DateTime.UtcNow < until);
        }));
}

/// <summary>
/// A reference that its owner can reset: the value is held until Reset, so a large value (a
/// workspace's index) can be let go of while the reference itself is still held.
/// </summary>
[Serializable]
public sealed class ResetRef<T> where T : class
{
    internal T value;

    public ResetRef(T value) => this.value = value;

    /// <summary>The value; throws once the reference has been reset.</summary>
    public T Value => this.value ?? throw new ObjectDisposedException(typeof(T).Name, "The reference has been reset.");

    public bool IsReset => this.value is null;

    public void Reset() => this.value = null;
}

/// <summary>
/// An event whose triggers can be suspended: while any suspension is open, triggers are held back;
/// when the last one closes, one trigger with the last held argument goes out.
/// </summary>
public sealed class RefCountedSuspendableEvent<T>
{
    internal readonly FSharpEvent<T> inner = new FSharpEvent<T>();
    internal readonly object gate = new object();
    internal int suspensions;
    internal bool pending;
    internal T pendingArg;

    public IEvent<FSharpHandler<T>, T> Event => this.inner.Publish;

    public void Trigger(T arg)
    {
        lock (this.gate)
        {
            if (this.suspensions > 0)
            {
                this.pending = true;
                this.pendingArg = arg;
                return;
            }
        }
        this.inner.Trigger(arg);
    }

    /// <summary>Holds triggers back until the returned object is disposed.</summary>
    public IDisposable Suspend()
    {
        lock (this.gate)
            this.suspensions++;
        return new Suspension(this);
    }

    internal void resume()
    {
        bool fire;
        T arg;
        lock (this.gate)
        {
            this.suspensions--;
            fire = this.suspensions == 0 && this.pending;
            arg = this.pendingArg;
            if (fire)
            {
                this.pending = false;
                this.pendingArg = default;
            }
        }
        if (fire)
            this.inner.Trigger(arg);
    }

    internal sealed class Suspension : IDisposable
    {
        internal RefCountedSuspendableEvent<T> owner;

        internal Suspension(RefCountedSuspendableEvent<T> owner) => this.owner = owner;

        public void Dispose() => Interlocked.Exchange(ref this.owner, null)?.resume();
    }
}

/// <summary>A translation's source and target language.</summary>
[Serializable]
public sealed class LanguageToLanguage : IEquatable<LanguageToLanguage>
{
    public LanguageToLanguage(LanguageTag source, LanguageTag target)
    {
        this.Source = source;
        this.Target = target;
    }

    public LanguageTag Source { get; }

    public LanguageTag Target { get; }

    public bool Equals(LanguageToLanguage other) => other is not null && Equals(other.Source, this.Source) && Equals(other.Target, this.Target);

    public override bool Equals(object obj) => obj is LanguageToLanguage other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.Source, this.Target);
}
