namespace Torvalio.SoftwareUpdates;

/// <summary>
/// Configuration for <see cref="SoftwareUpdateClient"/>.  All fields are
/// fixed at startup.
/// </summary>
public sealed record SoftwareUpdateOptions
{
    /// <summary>
    /// Base URL of the deployment.  Defaults to the public service.
    /// </summary>
    public Uri BaseUrl { get; init; } = new("https://updates.example/");

    /// <summary>Project unique code (e.g. <c>"demo"</c>).</summary>
    public required string UniqueCode { get; init; }

    /// <summary>The app's current version string (e.g. <c>"0.2.1"</c>).</summary>
    public required string CurrentVersion { get; init; }

    /// <summary>Channel to ask about.</summary>
    public ReleaseChannel Channel { get; init; } = ReleaseChannel.Stable;

    /// <summary>
    /// Platform to ask about (e.g. <c>"win32"</c>, <c>"osx"</c>,
    /// <c>"linux"</c>).  Null lets the server pick or return everything.
    /// </summary>
    public string? Platform { get; init; }

    /// <summary>
    /// Architecture to ask about (e.g. <c>"x64"</c>, <c>"arm64"</c>).  Null
    /// lets the server pick or return everything.
    /// </summary>
    public string? Architecture { get; init; }
}
