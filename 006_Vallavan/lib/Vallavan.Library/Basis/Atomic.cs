namespace Vallavan.Basis;

/// <summary>A flag that threads set and read atomically, such as a disposed or a shutdown flag.</summary>
public sealed class AtomicBool
{
    internal int state;

    public AtomicBool(bool initial) => this.state = initial ? 1 : 0;

    public bool State => Volatile.Read(ref this.state) != 0;

    /// <summary>Sets the flag; true only for the call that found it unset.</summary>
    public bool TrySet() => Interlocked.Exchange(ref this.state, 1) == 0;

    /// <summary>Clears the flag; true only for the call that found it set.</summary>
    public bool TryReset() => Interlocked.Exchange(ref this.state, 0) != 0;

    public override string ToString() => this.State.ToString();
}
