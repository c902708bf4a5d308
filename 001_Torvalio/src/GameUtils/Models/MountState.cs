namespace Torvalio.GameUtils.Models;

/// <summary>What a mount.cfg entry's folder was found to be.</summary>
public enum MountState
{
    /// <summary>The folder is there and has content.</summary>
    Ok,

    /// <summary>The folder is there but empty: it mounts nothing, and does no harm.</summary>
    Empty,

    /// <summary>The folder has gone.</summary>
    Missing,
}
