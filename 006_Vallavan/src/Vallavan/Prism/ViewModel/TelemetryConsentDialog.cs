using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel;

/// <summary>Asks the user whether usage data may be sent, and keeps the answer.</summary>
public static class TelemetryConsentDialog
{
    /// <summary>
    /// Allowing stores consent; declining stores its refusal; closing the dialog keeps what was
    /// stored before.
    /// </summary>
    public static void Ask(IDialogService dialogService, ITelemetryConsent consent)
    {
        var answer = dialogService.ContentDialog(
            "Usage data",
            "Send anonymous usage data to help improve the product?",
            "You can change this later in the settings.",
            "Allow",
            "Decline",
            "Not now",
            ContentDialogButton.Primary);
        if (answer == ContentDialogResult.Primary)
            consent.SaveConsentChoice(true);
        else if (answer == ContentDialogResult.Secondary)
            consent.SaveConsentChoice(false);
    }
}
