/*
 * Turns a PrismLicenseStatus and a caller-supplied current time into the parts of the license
 * status line: a severity, a brush resource key, a glyph, a kind title, and a label with tooltip.
 * Severity drives brushKey and glyph. labelAndTooltip reuses the same 16- and 32-day thresholds,
 * so the text agrees with the colour. The functions keep no state and take now as a parameter, so
 * a single captured instant gives consistent results across calls.
 */
namespace Vallavan.Prism
{
    using System;
    using System.Globalization;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.License;
    using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

    /// <summary>
    /// Status-line display for <see cref="PrismLicenseStatus"/>: severity, Segoe Fluent glyph, tinted label, and tooltip.
    /// </summary>
    /// <remarks>
    /// Severity uses subscription-license dates only; the trial block below ignores <see cref="PrismLicense.UserType"/>.
    /// </remarks>
    [RequireQualifiedAccess]
    public static class LicenseStatusLine
    {
        /// <summary>
        /// From optional <see cref="DateTime"/> (same instant as <c>App.LicenseStatus</c> capture): <see cref="LicenseSeverity.Critical"/> when unlicensed or inactive;
        /// caution for expiry in 16–32 calendar days; otherwise success.
        /// </summary>
        public static LicenseSeverity severity(DateTime now, PrismLicenseStatus status)
        {
            if (!status.IsLicensed)
                return LicenseSeverity.Critical;
            // This downcast to the Licensed case runs only after IsLicensed is true.
            var lic = ((PrismLicenseStatus.Licensed)status).Item;
            if (!lic.IsValid || lic.IsExpired)
                return LicenseSeverity.Critical;
            // TotalDays is fractional and becomes negative after expiry. An expiration 20.3 days
            // after now gives 20.3, which is above 16 but at most 32, so Caution. Exactly 16.0
            // gives Critical, and 40 gives Success.
            var daysLeft = (lic.ExpirationDate - now).TotalDays;
            if (daysLeft <= 16)
                return LicenseSeverity.Critical;
            if (daysLeft <= 32)
                return LicenseSeverity.Caution;
            return LicenseSeverity.Success;
        }

        /// <summary>INotificationBrush dictionary key for the bar icon/label.</summary>
        public static string brushKey(LicenseSeverity severity)
        {
            if (severity.IsCritical)
                return "SystemFillColorCriticalBrush";
            if (severity.IsCaution)
                return "SystemFillColorCautionBrush";
            if (severity.IsSuccess)
                return "SystemFillColorSuccessBrush";
            // Fallback for any severity that matches none of the three checks above.
            return "TextFillColorSecondaryBrush";
        }

        /// <summary>Segoe Fluent icon: Unlicensed ? Error Badge; licensed keys use the global severity icon language.</summary>
        public static string glyph(LicenseSeverity severity)
        {
            if (severity.IsCritical)
                return "\uEA39";
            if (severity.IsCaution)
                return "\uE7BA";
            if (severity.IsSuccess)
                return "\uE31B";
            // Uses the same check order as brushKey, so a severity outside the three named ones
            // gets this default glyph.
            return "\uE946";
        }

        /// <summary>
        /// Current-state kind name for the status line: empty when
        /// unlicensed, otherwise the Item1 of <see cref="LicenseKeyPreview.title"/>
        /// on <see cref="PrismLicense.Kind"/>.
        /// </summary>
        public static string kindTitle(PrismLicenseStatus status) =>
            status.IsLicensed ? LicenseKeyPreview.title(((PrismLicenseStatus.Licensed)status).Item)
            : "";

        /// <summary>Status line label + tooltip; branches on subscription validity, trial handling, and computed expiry.</summary>
        public static Tuple<string, string> labelAndTooltip(DateTime now, PrismLicenseStatus status)
        {
            if (status.IsLicensed)
            {
                var licensed = ((PrismLicenseStatus.Licensed)status).Item;
                // The invariant culture keeps the English month abbreviation and the d MMM yyyy
                // layout whatever the user's locale; the day has no leading zero.
                var expDate = licensed.ExpirationDate
                    .ToString("d MMM yyyy", CultureInfo.InvariantCulture);
                var daysLeft = (licensed.ExpirationDate - now).TotalDays;
                // Example values: daysLeft 0.4 gives today, 1.7 gives tomorrow, and 9.6 gives in
                // 10 more days. Any value at or below 1, including a negative one, reads today.
                var whenText = daysLeft <= 1 ? "today" : daysLeft <= 2 ? "tomorrow"
                    : $"in {Math.Round(daysLeft, 0):F0} more days";
                // Trials are handled entirely here, before any user-type or threshold check, so a
                // valid trial reads Trial expires whatever its days left.
                if (licensed.IsTrial)
                {
                    if (!licensed.IsValid)
                    {
                        // Expiry is checked before the machine mismatch, so an expired trial from
                        // another machine still reports as expired.
                        if (licensed.IsExpired)
                            return Tuple.Create($"Trial expired {expDate}",
                                "Your trial license has expired; please visit "
                                + "vendor.example to buy a subscription.");
                        if (licensed.IsNotValidOnThisMachine)
                            return Tuple.Create("Not valid on this machine",
                                "This trial license can only be used on the machine from which you requested the license; please contact us.");
                        return Tuple.Create("Invalid trial license", "Your trial license is invalid, please contact us.");
                    }
                    return Tuple.Create($"Trial expires {whenText}",
                        "Visit vendor.example to buy a subscription.");
                }
                if (!licensed.IsValid)
                {
                    if (licensed.IsExpired)
                        return Tuple.Create($"Expired {expDate}", "Your license has expired, please contact us.");
                    // FallbackReason is an F# option, and None is null from C#; only a Some value
                    // replaces the generic invalid message.
                    var reasonText = licensed.FallbackReason is var reason && reason != null
                        ? reason.Value
                        : "Your license is invalid, please review log file or contact us.";
                    return Tuple.Create("Invalid", reasonText);
                }
                var userType = licensed.UserType;
                // Same 16-day cut-off as severity, so this branch coincides with the Critical
                // colour.
                if (daysLeft <= 16)
                {
                    if (userType.IsProspect)
                        return Tuple.Create($"Expires {whenText}", "Please await Vallavan to send you a new license key.");
                    if (userType.IsPowerUser)
                        return Tuple.Create($"Expires {whenText}", "Your subscription is up for renewal and we have emailed the renewal invoice to your company's contact person.");
                    // An Unknown user type yields Invalid with its own message, whatever the days
                    // left.
                    if (userType.IsUnknown)
                        return Tuple.Create("Invalid", ((LicenseUserType.Unknown)userType).message);
                    // Any other user type, neither prospect, power user nor unknown, gets the
                    // invoice wording.
                    return Tuple.Create($"Expires {whenText}", "Please renew by paying the invoice. Your subscription is up for renewal and we have sent "
                        + "(or will very soon send) the renewal invoice to your invoicing email address. "
                        + "You can also find the invoice in self-care on vendor.example.");
                }
                else if (daysLeft <= 32)
                {
                    // Math.Round uses banker's rounding by default, so 24.5 becomes 24 and 25.5
                    // becomes 26. A result of 1 selects the singular wording.
                    var roundedDays = (int)Math.Round(daysLeft, 0);
                    var daysLeftText = roundedDays == 1 ? "1 more day" : $"{roundedDays} more days";
                    if (userType.IsProspect)
                        return Tuple.Create($"Valid until {expDate}", $"Your license is valid until {expDate}.");
                    if (userType.IsPowerUser)
                        return Tuple.Create("Up for renewal", $"Your subscription is soon up for renewal.{Environment.NewLine}"
                            + $"We are (or will get) in touch with your company's contact person.{Environment.NewLine}"
                            + $"Your license key remains valid for {daysLeftText}, until {expDate}.");
                    if (userType.IsUnknown)
                        return Tuple.Create("Invalid", ((LicenseUserType.Unknown)userType).message);
                    return Tuple.Create($"Up for renewal", $"Your subscription is soon up for renewal.{Environment.NewLine}"
                        + $"On your renewal date we will email the renewal invoice to your invoicing email address.{Environment.NewLine}"
                        + $"Your license key remains valid for {daysLeftText}, until {expDate}.");
                }
                // Beyond 32 days, every valid non-trial license shows the plain validity date,
                // whatever its user type.
                return Tuple.Create($"Valid until {expDate}", $"Your license is valid until {expDate}.");
            }
            // Reached only when the status is not Licensed; the cast to Unlicensed exposes the
            // Item that follows the prefix.
            return Tuple.Create("Unlicensed", $"Unlicensed: {((PrismLicenseStatus.Unlicensed)status).Item}");
        }
    }
}
