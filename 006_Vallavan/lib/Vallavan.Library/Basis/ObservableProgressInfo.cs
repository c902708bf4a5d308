namespace Vallavan.Basis;

/// <summary>
/// The progress of an operation of counted steps, reported as it changes: each new title, total
/// and step sends a ProgressInfo (the title and how many steps of the total are done) to Progress.
/// Steps may be counted from several threads at once.
/// </summary>
public sealed class ObservableProgressInfo
{
    readonly object gate = new object();
    string title = "";
    ProgressIndex index = ProgressIndex.Unknown;

    /// <summary>Where the changes are reported; null reports nothing.</summary>
    public IProgress<ProgressInfo> Progress { get; init; }

    public string Title
    {
        get { lock (this.gate) return this.title; }
        set { lock (this.gate) { this.title = value ?? ""; this.report(); } }
    }

    public ProgressIndex Index
    {
        get { lock (this.gate) return this.index; }
    }

    public void SetTotal(uint total)
    {
        lock (this.gate)
        {
            this.index = new ProgressIndex(this.index.Index, Microsoft.FSharp.Core.FSharpValueOption<uint>.NewValueSome(total));
            this.report();
        }
    }

    public void Increment()
    {
        lock (this.gate)
        {
            this.index = this.index.Increment;
            this.report();
        }
    }

    void report() => this.Progress?.Report(new ProgressInfo(this.title, this.index));
}
