/*
 * Case-insensitive ordinal substring match of query in text; null text never matches.
 */
namespace af.ae;

using System;

internal static class RecentItems
{
    internal static bool containsQuery(string query, string text)
    {
        if (text == null) return false;
        return text.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
