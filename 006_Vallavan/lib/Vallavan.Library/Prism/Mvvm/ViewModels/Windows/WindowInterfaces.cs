namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

/// <summary>Records the user's answer to the telemetry consent question.</summary>
public interface ITelemetryConsent
{
    void SaveConsentChoice(bool hasUserConsent);
}
