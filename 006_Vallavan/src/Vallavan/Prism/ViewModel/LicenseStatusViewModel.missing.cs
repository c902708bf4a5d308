namespace Vallavan.Prism.ViewModel;

using System;
using System.Globalization;
using Vallavan.License;

// The licence status line's licensee and title, read from the licence it shows, and the text of
// the time left before a licence expires.
public sealed partial class LicenseStatusViewModel
{
    /// <summary>Whom the licence is for; null without a licence.</summary>
    public string LicensedToUser => this.status is PrismLicenseStatus.Licensed licensed ? licensed.Item.LicensedToUser : null;

    /// <summary>The licensee's company; null without a licence.</summary>
    public string LicensedToCompany => this.status is PrismLicenseStatus.Licensed licensed ? licensed.Item.LicensedToCompany : null;

    /// <summary>The kind of licence as a title; without a licence plainly "License".</summary>
    public string LicenseTitle =>
        this.status is PrismLicenseStatus.Licensed licensed ? KeyPreviewModule.title(licensed.Item) : "License";

    /// <summary>The tooltip's text (the longer half of the status).</summary>
    public string LicenseStatusTooltipText => this.LicenseToolTip;
}

/// <summary>Texts of the licence status.</summary>
internal static class LicenseStatus
{
    /// <summary>
    /// When a licence runs out: up to one day left (or already past) reads "today", up to two
    /// "tomorrow", else the whole days left, for example "in 6 more days" for 5.6 days.
    /// </summary>
    internal static string FormatTimeLeft(TimeSpan timeLeft, double daysLeft) =>
        timeLeft <= TimeSpan.FromDays(1.0) || daysLeft <= 1.0 ? "today"
        : daysLeft <= 2.0 ? "tomorrow"
        : "in " + Math.Round(daysLeft, 0).ToString("F0", CultureInfo.InvariantCulture) + " more days";
}
