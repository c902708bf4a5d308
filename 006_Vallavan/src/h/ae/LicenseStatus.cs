/*
 * Converts a license status into a pair of display strings, a short title and a longer
 * explanation. `GetLicenseStatusMessage` branches on trial versus subscription and on validity.
 * Valid subscriptions go to `BuildSubscriptionMessage`, which picks text by days remaining and by
 * user type. `FormatDaysUntil` turns the remaining time into a relative phrase. All time
 * arithmetic uses local `DateTime.Now`.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace h.ae
{
    internal static class LicenseStatus
    {
        /// <summary>
        /// `x` is the total days remaining. A value of 1 or less, including negatives, gives
        /// "today", and a value up to 2 gives "tomorrow". Anything larger prints the rounded day
        /// count. `Math.Round` rounds midpoints to even, so 2.5 days gives "in 2 days" and 5.6
        /// gives "in 6 days".
        /// </summary>
        internal static string FormatDaysUntil(TimeSpan timeToExpiration, double x)
        {
            if (x <= 1.0)
            {
                return "today";
            }

            if (1 < x && x <= 2)
            {
                return "tomorrow";
            }

            return FormattableString.Invariant($"in {Math.Round(timeToExpiration.TotalDays, 0):F0} days");
        }

        /// <summary>
        /// Chooses text by days until expiry: 16 or fewer, 32 or fewer, or more than 32. Within the
        /// first two bands the wording depends on user type. Example: 20 days left for a person
        /// gives "soon up for renewal" with the expiry date.
        /// </summary>
        internal static Tuple<string, string> BuildSubscriptionMessage(Vallavan.License.PrismLicense license, Unit unitVar)
        {
            TimeSpan timeToExpiration = license.ExpirationDate - DateTime.Now;
            string invoicingDateBrief = Stripe.ShortInvoiceDateFormat(license.ExpirationDate);
            double x = timeToExpiration.TotalDays;

            // Within a band the checks run Person, Enterprise, Unknown; any other user type falls
            // to the band's default text, which asks for the invoice to be paid.
            if (x <= 16)
            {
                Vallavan.License.LicenseUserType matchValue = license.UserType;

                if (matchValue.IsPerson)
                {
                    return new Tuple<string, string>(
                        $"Expires {LicenseStatus.FormatDaysUntil(timeToExpiration, x)}.",
                        "Your subscription is up for renewal and we have emailed the renewal invoice to your company's contact person.");
                }

                if (matchValue.IsEnterprise)
                {
                    return new Tuple<string, string>(
                        $"Expires {LicenseStatus.FormatDaysUntil(timeToExpiration, x)}.",
                        "Please await Vallavan to send you a new license key.");
                }

                if (matchValue.IsUnknown)
                {
                    // An unknown user type carries its own message, which becomes the detail text
                    // under the title "Invalid.".
                    var unknown = (Vallavan.License.LicenseUserType.Unknown)matchValue;
                    return new Tuple<string, string>(
                        "Invalid.",
                        unknown.message);
                }

                return new Tuple<string, string>(
                    $"Expires {LicenseStatus.FormatDaysUntil(timeToExpiration, x)}. Please renew by paying the invoice.",
                    "Your subscription is up for renewal and we have sent (or will very soon send) the renewal invoice to your invoicing email address. You can also find the invoice in self-care on licensing.example.");
            }

            if (x <= 32)
            {
                Vallavan.License.LicenseUserType matchValue = license.UserType;

                if (matchValue.IsPerson)
                {
                    return new Tuple<string, string>(
                        "Your subscription is soon up for renewal.",
                        $"We are (or will get) in touch with your company's contact person. Your licence key is valid until {invoicingDateBrief}.");
                }

                if (matchValue.IsEnterprise)
                {
                    return new Tuple<string, string>(
                        "Valid license",
                        $"Your licence is valid until {invoicingDateBrief}.");
                }

                if (matchValue.IsUnknown)
                {
                    var unknown = (Vallavan.License.LicenseUserType.Unknown)matchValue;
                    return new Tuple<string, string>(
                        "Invalid.",
                        unknown.message);
                }

                return new Tuple<string, string>(
                    "Your subscription is soon up for renewal.",
                    $"On your renewal date we will email the renewal invoice to your invoicing email address. Your licence key remains valid until {invoicingDateBrief}.");
            }

            // More than 32 days remaining reads as a plain valid license regardless of user type.
            return new Tuple<string, string>(
                "Valid license",
                $"Your licence is valid until {invoicingDateBrief}.");
        }

        /// <summary>
        /// Precondition: `matchValue` must be the `Licensed` case, since the unconditional cast
        /// throws `InvalidCastException` otherwise. Trial licenses are tested as valid, expired,
        /// not valid on this machine, then anything else. Subscriptions are tested as valid,
        /// expired, then invalid.
        /// </summary>
        internal static Tuple<string, string> GetLicenseStatusMessage(Vallavan.License.PrismLicenseStatus matchValue, Unit unitVar)
        {
            var licensed = (Vallavan.License.PrismLicenseStatus.Licensed)matchValue;

            var license = licensed.Item;

            if (license.IsTrial)
            {
                if (license.IsValid)
                {
                    var timeSpan = license.ExpirationDate - DateTime.Now;
                    var x = timeSpan.TotalDays;

                    // Uses the same thresholds and rounding as `FormatDaysUntil`, applied directly
                    // to the total days.
                    string expirationDayBrief = (x <= 1) ? "today" : ((1 < x && x <= 2) ? "tomorrow" : FormattableString.Invariant($"in {Math.Round(x, 0):F0} days"));

                    return new Tuple<string, string>(
                        $"Your trial expires {expirationDayBrief}.",
                        "Visit licensing.example to buy a subscription.");
                }

                if (license.IsExpired)
                {
                    return new Tuple<string, string>("Your trial has expired", "Your trial license has expired; please visit licensing.example to buy a subscription.");
                }

                if (license.IsNotValidOnThisMachine)
                {
                    return new Tuple<string, string>("Not valid on this machine", "This trial license can only be used on the machine from which you requested the license; please contact us.");
                }

                return new Tuple<string, string>("Invalid trial license", "Your trial license is invalid, please contact us.");
            }

            if (license.IsValid)
            {
                return LicenseStatus.BuildSubscriptionMessage(license, null);
            }

            if (license.IsExpired)
            {
                return new Tuple<string, string>("Expired", "Your license has expired, please contact us.");
            }

            // A null F# option means no reason was recorded, in which case a generic message
            // pointing to the log file is used.
            FSharpOption<string> fallbackReason = license.FallbackReason;
            string reason = fallbackReason != null
                ? fallbackReason.Value
                : "Your license is invalid, please review log file or contact us.";
            return new Tuple<string, string>("Invalid", reason);
        }
    }
}
