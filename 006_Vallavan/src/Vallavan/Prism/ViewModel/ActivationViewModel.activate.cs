using System;
using Microsoft.FSharp.Collections;
using Vallavan.License;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;

// Installing a key from the activation window, and the key the last save replaced (so the window
// can offer it back). The licence service checks every key it loads, so an installed key that does
// not hold leaves the application unlicensed.
public sealed partial class ActivationViewModel
{
    /// <summary>
    /// Saves the key as the installed licence and reloads the status; the licence notifications
    /// close with the window. A failure stays in the window as the activation error.
    /// </summary>
    internal void Activate(string code, PrismLicense license, FSharpList<string> stepDowns)
    {
        this._logger.Information("Activating license {License}", license);
        if (!stepDowns.IsEmpty)
        {
            this._logger.Information("The license is a step down: {StepDowns}", string.Join(" ", stepDowns));
        }
        try
        {
            this._licenseService.SaveLicense(code);
            FeatureTelemetry.Trigger(TelemetryEventKind.UpdateLicenseStatus, null, null, null);
            this._licenseService.LoadLicense();
            this._notifications.CloseWithTag(TryActivateNotificationTag);
            this._notifications.CloseWithTag(LicenseExpiresSoonNotificationTag);
            base.CloseWindow();
        }
        catch (Exception ex)
        {
            this._logger.Error(ex, "Error activating license");
            this.SetPreview(this._preview, "Couldn't activate the license: " + ex.Message);
        }
    }

    /// <summary>
    /// The newest key a save replaced, when it still reads as a licence: its code, the licence and
    /// how it is a step down from the installed one; null otherwise.
    /// </summary>
    internal Tuple<string, PrismLicense, FSharpList<string>> previousLicense()
    {
        FSharpList<string> codes = this._licenseService.PreviousLicenseCodes;
        if (codes == null || codes.IsEmpty)
        {
            return null;
        }
        string code = codes.Head;
        PrismLicenseStatus status;
        try
        {
            status = this._licenseService.CheckLicense(code);
        }
        catch (Exception ex)
        {
            this._logger.Warning(ex, "Checking the previous license key failed");
            return null;
        }
        return status is PrismLicenseStatus.Licensed licensed
            ? Tuple.Create(code, licensed.Item, KeyPreviewModule.stepDowns(this._installed, licensed.Item))
            : null;
    }
}
