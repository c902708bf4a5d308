/*
 * Sends a trial-license request and reports the outcome. Send shows a busy cursor around
 * SendRequestAsync. SendRequestAsync records telemetry, builds the request from the form fields,
 * the app version and the machine code, and awaits the client. The window closes when a license
 * was issued or already exists, but stays open on failure so the form can be sent again. CanSend
 * gates the command on the required fields.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Services;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.Trial;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel;

public partial class TrialLicenseRequestViewModel
{
    [RelayCommand(CanExecute = nameof(CanSend))]
    async Task Send()
    {
        // The busy cursor is disposed only after the awaited request finishes, including when it
        // throws.
        using (BusyCursor.Start(null))
            await SendRequestAsync();
    }

    internal async Task SendRequestAsync()
    {
        FeatureTelemetry.Trigger(TelemetryEventKind.TrialLicenseRequest, null, null, null);

        var options = new TrialLicenseOptions(
                name,
                email,
                company,
                phone,
                howDidYouLearn,
                typeof(PrismEnv).Assembly.GetName().Version.ToString(3),
                licenseService.GetLocalMachineCode()
            );
        var response = await FSharpAsync.StartImmediateAsTask(TrialLicenseClient.requestAsync(options, logger), null);

        // The license-exists guard is tested first, then Failed. Any other response falls to
        // default and is treated as success.
        switch (response)
        {
            case var _ when response.IsLicenseExists:
                NotificationViewModelMapExtensions.InformationalTrace(
                    notifications,
                    "A trial license was recently issued",
                    FSharpOption<string>.Some("We have recently issued a trial license to you. Please email us at sales@vendor.example if you need a new trial license."),
                    null, null, null, null, null
                );
                CloseWindow();
                break;

            case TrialLicenseClient.Response.Failed:
                NotificationViewModelMapExtensions.ErrorTrace(
                    notifications,
                    "The trial license processing failed",
                    FSharpOption<string>.Some("Ooops, something went wrong. Please try again or email us at sales@vendor.example to get a trial license."),
                    null, null, null, null, null
                );
                break;

            default:
                NotificationViewModelMapExtensions.SuccessTrace(
                    notifications,
                    "Your trial license has been issued",
                    FSharpOption<string>.Some($"We have just emailed your trial license to {email}. Please check your inbox."),
                    null, null, null, null, null
                );
                CloseWindow();
                break;
        }
    }

    /// <summary>
    /// Phone and how-did-you-learn are optional. The toolkit re-queries this only when the
    /// generated command's NotifyCanExecuteChanged is raised.
    /// </summary>
    bool CanSend() =>
           (!string.IsNullOrWhiteSpace(name)
            && !string.IsNullOrWhiteSpace(email)
            && !string.IsNullOrWhiteSpace(company)
            && !DataErrorInfo.HasErrors);

    [RelayCommand]
    void OpenPrivacyPolicy() => dialogService.Browse(VallavanSite.Current.PrivacyPolicy);
}
