/*
 * Words an expiry as "today" (x ≤ 1), "tomorrow" (1 < x ≤ 2) or "in N days".
 */
using System;
using System.Globalization;
using static System.Math;

namespace Vallavan.Prism.ViewModel.Modules;

internal static class LicenseStatus
{
    internal static String DescribeExpiration(
        TimeSpan timeToExpiration,
        Double x
    )
    {
        // N comes from timeToExpiration's TotalDays, not from x, rounded to a whole number; for
        // example, 3.6 days reads "in 4 days".
        return x <= 1.0 ? "today" : 1.0 < x && x <= 2.0 ? "tomorrow" : "in " +
                Round(timeToExpiration.TotalDays, 0).ToString("F0", CultureInfo.InvariantCulture) + " days";
    }
}
