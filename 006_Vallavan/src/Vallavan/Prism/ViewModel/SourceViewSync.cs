using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
  /// Derives which model section the source text view should follow
  /// from which line is currently visible in the code editor.
  [RequireQualifiedAccess]
  [CompilationMapping (SourceConstructFlags.Module)]
  public static class SourceViewSync
  {
    /// Decides whether the source view should navigate to a newly visible section.
    ///
    /// `selected` is the section currently followed, `visible` the sections of every code
    /// line visible in the code editor (topmost first). A selection that is still visible
    /// is kept, so navigating the code editor doesn't force-drag the source view along;
    /// only scrolling the selected section out of view navigates to the topmost remaining one.
    public static FSharpOption<int>? pick (FSharpOption<int>? selected, FSharpList<FSharpOption<int>> visible)
    {
      // A still-visible selection wins over the topmost line, so moving the caret within view
      // never re-targets the source view; Contains compares options by value, so Some 3 matches
      // Some 3.
      if (selected is not null && visible.Contains (selected))
        return selected;
      // Lines outside any section carry None and are skipped; when no visible line has a section
      // the result is None and the caller gets no target.
      return visible.FirstOrDefault (section => section is not null);
    }

    /// The start position of a code line item, or None for anything else.
    internal static FSharpOption<int>? positionOf (object item)
    {
      // Only code lines carry a start position; headers, blanks and any other row type yield None
      // so pick can skip them.
      if (item is CodeLineViewModel line)
        return line.AbsoluteStartIndex;
      return null;
    }
  }
}
