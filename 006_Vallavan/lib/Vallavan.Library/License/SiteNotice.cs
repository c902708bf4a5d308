using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>How much a site notice matters: information (tag 0), a warning (tag 1) or an error (tag 2).</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class SiteNoticeSeverity : IEquatable<SiteNoticeSeverity>
{
    internal readonly int _tag;

    internal SiteNoticeSeverity(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static class Tags
    {
        public const int Info = 0;
        public const int Warning = 1;
        public const int Error = 2;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static SiteNoticeSeverity Info { get; } = new SiteNoticeSeverity(0);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static SiteNoticeSeverity Warning { get; } = new SiteNoticeSeverity(1);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static SiteNoticeSeverity Error { get; } = new SiteNoticeSeverity(2);

    public bool Equals(SiteNoticeSeverity other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is SiteNoticeSeverity other && this.Equals(other);

    public override int GetHashCode() => this._tag;

    public override string ToString() => this._tag switch { 0 => "Info", 1 => "Warning", _ => "Error" };
}

/// <summary>
/// A notice the licence site publishes with the product's status (an outage, a change of terms):
/// its id, title, text, severity and the page it links to. Notices are the same when their ids are.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class SiteNotice
{
    public SiteNotice(string id, string title, string message, SiteNoticeSeverity severity, FSharpOption<Uri> link)
    {
        this.Id = id;
        this.Title = title;
        this.Message = message;
        this.Severity = severity;
        this.Link = link;
    }

    public string Id { get; }
    public string Title { get; }
    public string Message { get; }
    public SiteNoticeSeverity Severity { get; }

    /// <summary>None when the notice links nowhere.</summary>
    public FSharpOption<Uri> Link { get; }

    public override string ToString() => this.Id;
}
