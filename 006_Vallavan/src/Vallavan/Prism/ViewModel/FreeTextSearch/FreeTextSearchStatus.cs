using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.FreeTextSearch;

/// <summary>The free text search's status line and its result limits.</summary>
public static class FreeTextSearchStatus
{
    /// <summary>How much of the candidate objects a stopped search had searched, 0 to 100 (all of none).</summary>
    public static int searchedPercent(int searchedObjects, int candidateObjects) =>
        candidateObjects <= 0 ? 100 : Math.Clamp(searchedObjects * 100 / candidateObjects, 0, 100);

    /// <summary>
    /// "12 lines in 3 objects of 2 modules (0.4 s)", then why the search ended when it did not
    /// complete: the result limit, or a stop with how much was searched.
    /// </summary>
    public static string text(FreeTextSearchEnd end, int lineCount, int objectCount, int moduleCount, TimeSpan elapsed)
    {
        string counts = string.Format(CultureInfo.InvariantCulture, "{0:N0} {1} in {2:N0} {3} of {4:N0} {5} ({6:0.0} s)",
            lineCount, lineCount == 1 ? "line" : "lines",
            objectCount, objectCount == 1 ? "object" : "objects",
            moduleCount, moduleCount == 1 ? "module" : "modules",
            elapsed.TotalSeconds);
        if (end is FreeTextSearchEnd.Stopped stopped)
        {
            return counts + string.Format(CultureInfo.InvariantCulture, ", stopped after {0}% searched", stopped.searchedPercent);
        }

        return end.IsCompleted ? counts : counts + ", result limit reached";
    }

    /// <summary>The next larger result limit than the one in use; none when it is the largest.</summary>
    public static FSharpOption<int> nextLimit(IEnumerable<int> limits, int current)
    {
        var larger = limits.Where(limit => limit > current).ToList();
        return larger.Count == 0 ? null : FSharpOption<int>.Some(larger.Min());
    }
}
