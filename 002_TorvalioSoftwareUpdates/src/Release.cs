namespace Torvalio.SoftwareUpdates;

/// <summary>
/// A single release of an application as returned by the software update
/// service.  Optional fields are <c>null</c> when the service does not
/// supply them.
/// </summary>
/// <param name="Version">Semantic version, e.g. <c>"1.2.3"</c>.</param>
/// <param name="Codename">Optional marketing/code name.</param>
/// <param name="Channel">Release channel name, e.g. "stable".</param>
/// <param name="IsMandatory">True if the update should be applied.</param>
/// <param name="PublishedAt">Time the release was cut server-side.</param>
/// <param name="ReleaseNotes">Markdown notes for this release.</param>
/// <param name="ChangeLogsUrl">Optional URL to a richer changelog page.</param>
/// <param name="VersionSort">Numeric sort key the service uses.</param>
/// <param name="Platform">Target platform name (e.g. "win32").</param>
/// <param name="Architecture">Target architecture (e.g. "x64", "arm64").</param>
/// <param name="MinimumOs">Optional minimum OS version requirement.</param>
/// <param name="FileName">Suggested file name for the download.</param>
/// <param name="FileSize">File size in bytes, if known.</param>
/// <param name="ChecksumSha256">Hex-encoded SHA-256 of the download.</param>
/// <param name="DownloadUrl">Server-resolved download URL (only present in some responses).</param>
public sealed record Release(
    string Version,
    string? Codename,
    string Channel,
    bool IsMandatory,
    DateTimeOffset? PublishedAt,
    string? ReleaseNotes,
    string? ChangeLogsUrl,
    long VersionSort,
    string Platform,
    string Architecture,
    string? MinimumOs,
    string FileName,
    long? FileSize,
    string? ChecksumSha256,
    string? DownloadUrl);
