namespace Vallavan.Basis;

/// <summary>
/// A value made on first read and kept until it is invalidated; the next read after that makes
/// it again.
/// </summary>
public sealed class LazyCache<T>
{
    private readonly Func<T> create;
    private readonly object gate = new();
    private bool hasValue;
    private T value;

    public LazyCache(Func<T> create) => this.create = create;

    public T Value
    {
        get
        {
            lock (this.gate)
            {
                if (!this.hasValue)
                {
                    this.value = this.create();
                    this.hasValue = true;
                }
                return this.value;
            }
        }
    }

    public bool IsValueCreated
    {
        get { lock (this.gate) return this.hasValue; }
    }

    /// <summary>Drops the kept value, so the next read makes a new one.</summary>
    public void Invalidate()
    {
        lock (this.gate)
        {
            this.hasValue = false;
            this.value = default;
        }
    }
}
