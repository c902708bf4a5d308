namespace Torvalio.SoftwareUpdates;

/// <summary>
/// Result of a check for updates.  <see cref="None"/> is the "no update"
/// result.
/// </summary>
/// <param name="UpdateAvailable">True if the server has a newer release.</param>
/// <param name="Latest">The release the server reported.</param>
public sealed record UpdateCheck(bool? UpdateAvailable, Release? Latest)
{
    /// <summary>A "no update" result.</summary>
    public static UpdateCheck None { get; } = new(false, null);

    /// <summary>True if <see cref="UpdateAvailable"/> and <see cref="Latest"/> has a download URL.</summary>
    public bool HasUpdate => UpdateAvailable is true && Latest?.DownloadUrl is not null;

    /// <summary>True if the server flagged the release as mandatory.</summary>
    public bool IsMandatory => HasUpdate && Latest!.IsMandatory;
}
