using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>The edition a licence is issued for; KeyPreview ranks them Viewer, Trial, Developer.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class PrismEdition : IEquatable<PrismEdition>
{
    internal readonly int _tag;

    internal PrismEdition(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static PrismEdition Viewer { get; } = new PrismEdition(0);

    public static PrismEdition Trial { get; } = new PrismEdition(1);

    public static PrismEdition Developer { get; } = new PrismEdition(2);

    public bool IsViewer => this._tag == 0;

    public bool IsTrial => this._tag == 1;

    public bool IsDeveloper => this._tag == 2;

    public bool Equals(PrismEdition other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is PrismEdition other && this.Equals(other);

    public override int GetHashCode() => this._tag;

    public override string ToString() => this._tag switch { 0 => "Viewer", 1 => "Trial", _ => "Developer" };
}

/// <summary>
/// What a run may do: the named set of enabled features that the licence status makes active.
/// Without a valid licence the Unlicensed profile is active, which enables no feature.
/// </summary>
[Serializable]
public sealed class PrismApplicationProfile
{
    internal readonly string name;
    internal readonly PrismEdition edition;
    internal readonly FSharpSet<PrismFeature> features;
    internal readonly bool isEndUserFeatureLimited;

    internal PrismApplicationProfile(string name, PrismEdition edition, IEnumerable<PrismFeature> features, bool isEndUserFeatureLimited)
    {
        this.name = name;
        this.edition = edition;
        this.features = SetModule.OfSeq(features);
        this.isEndUserFeatureLimited = isEndUserFeatureLimited;
    }

    public string Name => this.name;

    public PrismEdition Edition => this.edition;

    public FSharpSet<PrismFeature> Features => this.features;

    /// <summary>True while the profile holds back the end-user features (no valid licence).</summary>
    public bool IsEndUserFeatureLimited => this.isEndUserFeatureLimited;

    public bool IsEnabled(PrismFeature feature) => this.features.Contains(feature);

    public bool HasDeveloperFeatures => this.IsEnabled(PrismFeature.Developer);

    /// <summary>Whether the usages searches ("used by") are offered: the profile enables finding an object's usages.</summary>
    public ApplicationFeature UsedByFeature => this.IsEnabled(PrismFeature.FindObjectUsages) ? ApplicationFeature.Enabled : ApplicationFeature.Disabled;

    /// <summary>The name and every enabled feature, one a line, for the log.</summary>
    public string ToVerboseString() =>
        this.name + " (" + this.edition + ")" + Environment.NewLine
        + string.Join(Environment.NewLine, this.features.Select(feature => "  " + feature));

    public override string ToString() => this.name;

    /// <summary>No licence, or none that holds: nothing is enabled.</summary>
    public static PrismApplicationProfile Unlicensed { get; } =
        new PrismApplicationProfile("Unlicensed", PrismEdition.Viewer, Array.Empty<PrismFeature>(), true);

    /// <summary>The profile a valid licence of the given edition makes active.</summary>
    public static PrismApplicationProfile ForEdition(PrismEdition edition) =>
        edition.IsDeveloper
            ? new PrismApplicationProfile("Developer", edition, PrismFeature.All, false)
            : new PrismApplicationProfile(edition.IsTrial ? "Trial" : "Viewer", edition,
                PrismFeature.All.Where(feature => !feature.Equals(PrismFeature.Developer)), false);
}
