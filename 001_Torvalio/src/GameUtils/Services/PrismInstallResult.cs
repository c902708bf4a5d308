namespace Torvalio.GameUtils.Services;

/// <summary>How a Prism install ended.</summary>
public enum PrismInstallResult
{
    Installed,
    Cancelled,
    Failed,
}
