using System;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The telemetry consent prompt: its accept and decline commands (the TelemetryConsent
    /// closures) store the answer in the settings, then close the window.
    /// </summary>
    [Serializable]
    public sealed class TelemetryConsentViewModel : WindowViewModel
    {
        internal readonly ITelemetryConsent consent;

        public TelemetryConsentViewModel(ITelemetryConsent consent)
        {
            this.consent = consent;
        }

        public void SaveConsentChoice(bool hasUserConsent) => this.consent.SaveConsentChoice(hasUserConsent);
    }
}
