using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism;

/// <summary>
/// Tells the user when the licence runs out: each time the licence status changes, a licence that
/// expires within the caution span, or has expired, is noticed once. It reads the status the licence
/// manager checked and grants nothing.
/// </summary>
public static class LicenseExpirationWatch
{
    internal enum Notice
    {
        None,
        ExpiringSoon,
        Expired
    }

    internal static Notice noticeOf(PrismLicenseStatus status, TimeProvider timeProvider)
    {
        if (status.IsExpired)
            return Notice.Expired;
        if (status.IsExpiringSoon(timeProvider))
            return Notice.ExpiringSoon;
        return Notice.None;
    }

    /// <summary>Watches the licence status for the service's lifetime, on the given clock (the system's by default).</summary>
    public static void subscribe(PrismService service, [OptionalArgument] FSharpOption<TimeProvider> timeProvider)
    {
        TimeProvider clock = timeProvider != null ? timeProvider.Value : TimeProvider.System;
        Notice told = Notice.None;
        void check()
        {
            PrismLicenseStatus status = LicenseManager.Instance.CurrentLicenseStatus;
            Notice notice = noticeOf(status, clock);
            if (notice == told)
                return;
            told = notice;
            if (notice == Notice.None || service.viewModel == null)
                return;
            string message = notice == Notice.Expired
                ? "The licence has expired. Enter a new licence key to go on using the licensed features."
                : "The licence expires soon. Enter a new licence key before it runs out.";
            service.logger.Warning("Licence: {Notice}", notice);
            NotificationViewModelMapExtensions.Notify(service.viewModel.Notifications, "Licence", FSharpOption<string>.Some(message), null,
                FSharpOption<NotificationStatus>.Some(notice == Notice.Expired ? NotificationStatus.Error : NotificationStatus.Warning), null, null, null, null);
        }
        LicenseManager.Instance.LicenseStatusChanged += (sender, args) => UIThread.Safe<Unit>(FuncConvert.FromAction(check), null);
        check();
    }
}
