using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  /// Display helpers for a buffer parse error.
  [RequireQualifiedAccess]
  [CompilationMapping (SourceConstructFlags.Module)]
  public static class ParseErrorViewModule
  {
    /// <summary>
    /// Cap on listed alternatives; with 15 expected tokens the hint shows 12 and ends with "and 3
    /// more."
    /// </summary>
    private const int maxShown = 12;

    /// The expected set as a user-facing sentence, or null when there is nothing to show.
    /// Truncated so a recovery set over a deeply nested expression doesn't swamp the UI.
    internal static string? expectedText (FSharpList<string> expected)
    {
      // An empty set yields null rather than an empty sentence, so the caller can hide the hint
      // entirely.
      if (expected.IsEmpty)
        return null;
      if (expected.Length > maxShown)
      {
        var shown = String.Join (", ", expected.Take (maxShown));
        // The remainder count is always positive here because this branch needs more than maxShown
        // items.
        return $"Expected one of: {shown}, and {expected.Length - maxShown} more.";
      }
      return $"Expected one of: {String.Join (", ", expected)}.";
    }
  }
}
