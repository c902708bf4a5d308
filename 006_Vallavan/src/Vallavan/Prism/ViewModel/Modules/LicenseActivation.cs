/*
 * Searches a list of candidate license keys for the first one that the view model's checkCode
 * reports as Accepted, and reports failed activations. FindAcceptedKey walks the list in a loop
 * rather than by recursion, so stack depth does not grow with list length. ReportActivationError
 * sends a telemetry event, logs the message and shows it next to the current preview.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using Vallavan.License;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel.Modules;

internal static class LicenseActivation
{
    internal static FSharpOption<Tuple<string, PrismLicense, FSharpList<string>>> FindAcceptedKey(ActivationViewModel @this, FSharpList<string> list)
    {
        while (true)
        {
            // An F# list node with a null tail is the empty list, so reaching it ends the search
            // with None (null); an empty input returns None at once.
            if (list.TailOrNull != null)
            {
                var options = list;
                var tail = options.TailOrNull;
                var head = options.HeadOrDefault;
                var activation = @this.checkCode(head);
                FSharpOption<Tuple<string, PrismLicense, FSharpList<string>>> match = null;
                if (activation.Tag == KeyPreview.Tags.Accepted)
                {
                    var accepted = (KeyPreview.Accepted)activation;
                    var stepDowns = accepted._stepDowns;
                    var license = accepted._license;
                    // The result keeps the key that matched together with its license and
                    // step-downs, so the caller learns which candidate won.
                    match = FSharpOption<Tuple<string, PrismLicense, FSharpList<string>>>.Some(Tuple.Create(head, license, stepDowns));
                }
                if (match != null)
                {
                    return match;
                }
                else
                {
                    list = tail;
                }
            }
            else
            {
                return null;
            }
        }
    }

    internal static void ReportActivationError(ActivationViewModel @this, string message)
    {
        FeatureTelemetry.Trigger(TelemetryEventKind.ActivateLicenseFailed, null, null, null);
        @this._logger.Warning("Completed license activation with error {Error}", message);
        // The preview itself is passed back unchanged; only the message shown with it is replaced.
        @this.SetPreview(@this._preview, message);
    }
}
