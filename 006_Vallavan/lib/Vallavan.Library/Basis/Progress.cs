using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// How far a piece of work is: the number of steps done and, when it is known, how many there are.
/// A value: Increment gives the next one.
/// </summary>
[Serializable]
[Struct]
[CompilationMapping(SourceConstructFlags.RecordType)]
public readonly struct ProgressIndex : IEquatable<ProgressIndex>
{
    internal readonly uint index;
    internal readonly FSharpValueOption<uint> total;

    public ProgressIndex(uint index, FSharpValueOption<uint> total)
    {
        this.index = index;
        this.total = total;
    }

    public uint Index => this.index;

    public FSharpValueOption<uint> Total => this.total;

    /// <summary>No step done, total unknown.</summary>
    public static ProgressIndex Unknown => new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);

    /// <summary>No step done of none: already complete.</summary>
    public static ProgressIndex Zero => new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(0u));

    /// <summary>One more step done.</summary>
    public ProgressIndex Increment => new ProgressIndex(this.index + 1u, this.total);

    /// <summary>Every step done: the index set to the total, and a total of the index when it was unknown.</summary>
    public ProgressIndex Completed =>
        this.total.IsSome ? new ProgressIndex(this.total.Value, this.total) : new ProgressIndex(this.index, FSharpValueOption<uint>.NewValueSome(this.index));

    /// <summary>The given number of steps more done.</summary>
    public ProgressIndex IncrementBy(uint steps) => new ProgressIndex(this.index + steps, this.total);

    /// <summary>The given number of steps more to do: added to the total, or the total when it was unknown.</summary>
    public ProgressIndex AddOrSetTotal(uint steps) =>
        new ProgressIndex(this.index, FSharpValueOption<uint>.NewValueSome(this.total.IsSome ? this.total.Value + steps : steps));

    /// <summary>All steps done; never while the total is unknown.</summary>
    public bool HasCompleted => this.total.IsSome && this.index >= this.total.Value;

    /// <summary>
    /// The time the remaining steps take at the pace so far, given the time the done ones took; none
    /// while the total is unknown or no step is done.
    /// </summary>
    public FSharpValueOption<TimeSpan> RemainingTime(TimeSpan elapsed)
    {
        if (this.total.IsNone || this.index == 0u)
            return FSharpValueOption<TimeSpan>.ValueNone;
        uint remaining = this.total.Value > this.index ? this.total.Value - this.index : 0u;
        return FSharpValueOption<TimeSpan>.NewValueSome(TimeSpan.FromTicks(elapsed.Ticks / this.index * remaining));
    }

    /// <summary>Two phases as one: the steps add up, and the total is known only when both are.</summary>
    public static ProgressIndex operator +(ProgressIndex a, ProgressIndex b) =>
        new ProgressIndex(a.index + b.index,
            a.total.IsSome && b.total.IsSome ? FSharpValueOption<uint>.NewValueSome(a.total.Value + b.total.Value) : FSharpValueOption<uint>.ValueNone);

    public bool Equals(ProgressIndex other) => this.index == other.index && this.total.Equals(other.total);

    public override bool Equals(object obj) => obj is ProgressIndex other && this.Equals(other);

    public override int GetHashCode() => HashCode.Combine(this.index, this.total);

    public override string ToString() => this.total.IsSome ? $"{this.index} of {this.total.Value}" : this.index.ToString();
}

/// <summary>A progress report: what is being done, and how far it is.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ProgressInfo
{
    public ProgressInfo(string title, ProgressIndex progress)
    {
        this.Title = title;
        this.Progress = progress;
    }

    public string Title { get; }

    public ProgressIndex Progress { get; }

    public override string ToString() => this.Title + " " + this.Progress;
}

/// <summary>
/// Lets a running operation be paused: the operation binds Token at the points where it may wait,
/// and Token returns at once unless the source is suspended, then when it is resumed.
/// </summary>
public sealed class SuspendResumeTokenSource
{
    internal readonly object gate = new object();
    internal TaskCompletionSource resumed;

    /// <summary>Raised when the source is suspended, and when it is resumed.</summary>
    public event EventHandler Suspended, Resumed;

    public bool IsSuspended
    {
        get { lock (this.gate) return this.resumed is not null; }
    }

    public void Suspend()
    {
        bool changed;
        lock (this.gate)
        {
            changed = this.resumed is null;
            this.resumed ??= new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        }
        if (changed)
            this.Suspended?.Invoke(this, EventArgs.Empty);
    }

    public void Resume()
    {
        TaskCompletionSource release;
        lock (this.gate)
        {
            release = this.resumed;
            this.resumed = null;
        }
        if (release is not null)
        {
            release.TrySetResult();
            this.Resumed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Waits while the source is suspended.</summary>
    public Microsoft.FSharp.Control.FSharpAsync<Unit> Token =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>(_ =>
        {
            Task wait;
            lock (this.gate)
                wait = this.resumed?.Task ?? Task.CompletedTask;
            return Microsoft.FSharp.Control.FSharpAsync.AwaitTask(wait);
        }));
}
