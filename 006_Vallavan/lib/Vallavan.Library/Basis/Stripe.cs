using System.Globalization;

namespace Vallavan.Basis;

/// <summary>Date formats of the licence and release lines (the invoice date style: "12 Dec 2026").</summary>
public static class Stripe
{
    /// <summary>The day, the abbreviated month and the year, in the invariant culture.</summary>
    public static string ShortInvoiceDateFormat(DateTime date) =>
        date.ToString("d MMM yyyy", CultureInfo.InvariantCulture);
}
