/*
 * Converts the syntax layer's procedure-scope and positioning unions into OutlineNodeAttrs flags,
 * and turns positioning flags back into display text. OfProcedureScope and OfPositioning each
 * return a single flag, with a default for any tag their switch does not name, while
 * PositioningText reads the flags back in a fixed order.
 */
using System.Runtime.CompilerServices;
using static Vallavan.Prism.ViewModel.OutlineNodeAttrs;
using static Vallavan.Syntax.ProcedureScope;
using static Vallavan.Syntax.Positioning;

namespace Vallavan.Prism.ViewModel;

public static class OutlineNodeAttrsModule
{

    /// <summary>
    /// Conversion helper method that obtains the short name text for the
    /// medium-sized proper-case name used for rendering.
    /// </summary>
    public static string PositioningText(OutlineNodeAttrs attrs)
    {
        // Tests Before, After, First, Last in that order, so if attrs carries more than one
        // positioning flag the earliest test decides.
        if (attrs.HasFlag(PositioningBefore))
        {
            return "Before";
        }

        if (attrs.HasFlag(PositioningAfter))
        {
            return "After";
        }
        if (attrs.HasFlag(PositioningFirst))
        {
            return "First";
        }
        if (attrs.HasFlag(PositioningLast))
        {
            return "Last";
        }
        // Attrs without any positioning flag fall through to this marker string rather than to an
        // empty name.
        return "?MISSING_POSITIONING¿";
    }
  public static OutlineNodeAttrs OfProcedureScope(Vallavan.Syntax.ProcedureScope scope) {

      // Local, Internal and Protected map to their own scope flags; every other tag falls to
      // ScopeGlobal, which accessOf does not test.
      switch (scope.Tag)
      {
          case Vallavan.Syntax.ProcedureScope.Tags.Local:
              return OutlineNodeAttrs.ScopeLocal;
          case Vallavan.Syntax.ProcedureScope.Tags.Internal:
              return OutlineNodeAttrs.ScopeInternal;
          case Vallavan.Syntax.ProcedureScope.Tags.Protected:
              return OutlineNodeAttrs.ScopeProtected;
          default:
              return OutlineNodeAttrs.ScopeGlobal;
      }
    }

    public static OutlineNodeAttrs OfPositioning(Vallavan.Syntax.Positioning psng) {
        // The Before tag has no case of its own and reaches PositioningBefore through default, as
        // does any other tag.
        switch (psng.Tag) {
            case Vallavan.Syntax.Positioning.Tags.After:
                return OutlineNodeAttrs.PositioningAfter;
            case Vallavan.Syntax.Positioning.Tags.First:
                return OutlineNodeAttrs.PositioningFirst;
            case Vallavan.Syntax.Positioning.Tags.Last:
                return OutlineNodeAttrs.PositioningLast;
            default:
                return OutlineNodeAttrs.PositioningBefore;
        }
    }
}
