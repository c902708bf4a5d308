using System;

namespace Vallavan.Prism.ViewModel;

public static partial class RecentItemContext
{
    /// <summary>The folder's names, split at either separator, without empty ones: C:\a\b\ gives C:, a and b.</summary>
    internal static string[] segments(string folder) => folder.Split(separators, StringSplitOptions.RemoveEmptyEntries);
}
