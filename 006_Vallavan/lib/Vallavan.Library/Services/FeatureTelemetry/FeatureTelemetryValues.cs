namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// Names the feature an event kind counts: its stable id (stored counts are keyed by it), the
/// version it came in, and the version its behaviour last changed in, when it did.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class FeatureIdAttribute : Attribute
{
    public FeatureIdAttribute(string id, string introducedInVersion)
    {
        this.Id = id;
        this.IntroducedInVersion = Version.Parse(introducedInVersion);
    }

    public FeatureIdAttribute(string id, string introducedInVersion, string updatedInVersion)
        : this(id, introducedInVersion)
    {
        this.UpdatedInVersion = Version.Parse(updatedInVersion);
    }

    public string Id { get; }

    public Version IntroducedInVersion { get; }

    /// <summary>Null when the feature has not changed since it came in.</summary>
    public Version UpdatedInVersion { get; }
}

/// <summary>How a search ended when it did not give results: it found nothing, or it was cancelled.</summary>
public enum SearchOutcome
{
    Nothing,
    Cancelled,
}

/// <summary>Whether a feature is new in this version, changed in it, or neither.</summary>
public enum FeatureFreshness
{
    Unchanged,
    New,
    Updated,
}

/// <summary>What the dashboard counts of one feature: how often it was used, and whether the user dismissed it.</summary>
[Serializable]
public sealed class TelemetryEventKindMetric
{
    public int Usage { get; set; }

    public bool Dismissed { get; set; }
}
