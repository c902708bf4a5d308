using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Serilog;

namespace Vallavan.Prism.ViewModel;

public sealed partial class TrialLicenseRequestViewModel(
    NotificationCollectionViewModel notifications,
    Serilog.ILogger logger,
    ILicenseService licenseService,
    IDialogService dialogService
    ) : Prism.Mvvm.ViewModels.Windows.WindowViewModel
{
    internal NotificationCollectionViewModel notifications = notifications;
    internal Serilog.ILogger logger = logger;
    internal ILicenseService licenseService = licenseService;
    internal IDialogService dialogService = dialogService;
    internal string name = "";
    internal string email = "";
    internal string company = "";
    internal string phone = "";
    internal string howDidYouLearn = "";

    public string Phone
    {
        set => this.Set(ref this.phone, value, nameof(this.Phone));
    }

    public string HowDidYouLearn
    {
        set => this.Set(ref this.howDidYouLearn, value, nameof(this.HowDidYouLearn));
    }

#if OTHER_VERSION // another version of SendRequestAsync; the built copy is in TrialLicenseRequestViewModel.2.cs
    internal async Task SendRequestAsync()
    {
        try
        {
            // The thank-you is shown before the request is made, so it appears even if the request
            // later fails through onFail.
            notifications.Notify(
                string.Empty,
                "Thank you. We'll reach out to you within 1-business-day.",
                NotificationTemplate.Flash.With(size: new(250, 80)));

            // The outcome arrives through the callbacks; a failure reported to onFail does not
            // reach the catch below.
            licenseService.RequestTrialLicense(
                new(this.email, this.name, this.company),
                onReceived: ack => this.notifications.Notify(
                    string.Empty,
                    $"A Prism trial license request was emailed to {ack.Email}, valid for {ack.ValidDays} days. Please check your email, or the junk folder",
                    NotificationTemplate.Flash.With(size: new(250, 80))),
                onFail: e => TrialLicenseRequest.reportErrorAsync(
                    TrialLicenseRequest.context,
                    e,
                    "Unable to request Vallavan Prism trial license."));

            // Runs right after the request call, without waiting for onReceived.
            this.dialogService.ShowRestartApplication();
        }
        catch (Exception e)
        {
            // The @ operator makes Serilog destructure the exception into structured properties
            // instead of logging only its string form.
            logger.Error(
                "{@e}",
                e);

            // Appends the exception message so the user sees the cause as well as the fallback
            // advice.
            notifications.Notify(
                string.Empty,
                $"Failed to request a trial license. Please try again later or join directly from the VS Code extension.\n\n{e.Message}",
                NotificationTemplate.FatalError.With(size: new(250, 100)));
        }
    }
#endif

    public IRelayCommand<object?> PrivacyPolicyCommand =>
        Command.Sync<object?>(FuncConvert.FromAction<object?>(_ => this.OpenPrivacyPolicy()), null);
}
