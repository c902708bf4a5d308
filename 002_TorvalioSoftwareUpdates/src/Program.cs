namespace Torvalio.SoftwareUpdates;

/// <summary>The release channels.</summary>
public enum ReleaseChannel
{
    /// <summary>
    /// Channel offered to users; Beta and Alpha follow it in order.
    /// </summary>
    Stable,

    Beta,

    Alpha,
}
