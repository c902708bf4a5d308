using System;

namespace Vallavan.Basis;

/// <summary>
/// A value computed when first asked for and kept until it is invalidated; the next Value after
/// Invalidate computes it again.
/// </summary>
public sealed class LazyCache<T>
{
    readonly Func<T> compute;
    readonly object gate = new object();
    bool hasValue;
    T value;

    public LazyCache(Func<T> compute) => this.compute = compute;

    public T Value
    {
        get
        {
            lock (this.gate)
            {
                if (!this.hasValue)
                {
                    this.value = this.compute();
                    this.hasValue = true;
                }
                return this.value;
            }
        }
    }

    public bool IsValueCreated
    {
        get
        {
            lock (this.gate)
                return this.hasValue;
        }
    }

    public void Invalidate()
    {
        lock (this.gate)
        {
            this.hasValue = false;
            this.value = default;
        }
    }
}
