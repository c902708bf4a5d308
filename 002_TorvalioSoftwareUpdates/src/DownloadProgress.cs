namespace Torvalio.SoftwareUpdates;

/// <summary>
/// Progress information emitted while downloading an update.
/// </summary>
/// <param name="BytesReceived">Cumulative bytes received.</param>
/// <param name="TotalBytes">Total expected, or -1 if the server did not advertise it.</param>
public readonly record struct DownloadProgress(long BytesReceived, long TotalBytes)
{
    /// <summary>0..1, or 0 if total is unknown.</summary>
    public double Fraction => TotalBytes > 0
        ? Math.Clamp((double)BytesReceived / TotalBytes, 0, 1)
        : 0;
}
