namespace Vallavan.Prism.ViewModel;


using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Notification;

/// <summary>
///   Site notices from the license site, for the notification box
/// </summary>
[RequireQualifiedAccess]
public static partial class SiteNotices {
    /// <summary>
    ///   Map a notice's severity to the notification box's status colour
    /// </summary>
    public static NotificationStatus notificationStatus(SiteNoticeSeverity severity) =>
        severity.Tag switch {
            SiteNoticeSeverity.Tags.Warning => Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus.Warning
          , SiteNoticeSeverity.Tags.Error => Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus.Error
          , SiteNoticeSeverity.Tags.Info => Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus.Information
          , _ /* notice */ => Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus.Success
        };

    /// <summary>
    ///   True when <paramref name="notice"/> equals any element of <paramref name="xs1"/> as <see cref="memEq"/> judges
    /// </summary>
    internal static bool mem<T>(SiteNotice notice, T _, FSharpList<SiteNotice> xs1) {
        // An F# list's empty node has a null tail, so the loop visits each non-empty node once. An
        // empty list returns false.
        while (xs1.TailOrNull is not null) {
            // The first match ends the search, so duplicates in the list do not matter.
            if (memEq(notice, xs1.HeadOrDefault)) {
                return true;
            }
            xs1 = xs1.TailOrNull;
        }
        return false;
    }
}
