namespace Prism.Desktop;

/// <summary>A viewport's depth target.</summary>
public enum ViewportDepth
{
    /// <summary>
    /// D32 is zero, so a default depth setting has a depth target; None must be asked for.
    /// </summary>
    D32 = 0,
    D24S8 = 1,
    None = 2,
}

/// <summary>A viewport's colour range.</summary>
public enum ViewportFormat
{
    Sdr = 0,
    Hdr = 1,
}

/// <summary>How an HDR viewport is tone mapped.</summary>
public enum ViewportTonemap
{
    /// <summary>
    /// Aces is zero, the default tone map; any value other than Reinhard or Linear maps as Aces.
    /// </summary>
    Aces = 0,
    Reinhard = 1,
    Linear = 2,
}
