using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel
{
  /// <summary>
  /// Helpers that word the object index filters for summaries and hints.
  /// </summary>
  [CompilationMapping (SourceConstructFlags.Module)]
  public static partial class ObjectIndexFilterModule
  {
    /// A user-facing name for one filter, used to describe the active filter set.
    public static string describe (ObjectIndexFilter filter)
    {
      // Any tag not listed, including the search text filter itself, falls through to the search
      // text wording.
      switch (filter.Tag)
      {
        case ObjectIndexFilter.Tags.ObjectType: return "the object type filter";
        case ObjectIndexFilter.Tags.Area: return "the design area / ID range filter";
        case ObjectIndexFilter.Tags.Property: return "the object property filter";
        default: return "the search text";
      }
    }

    /// A user-facing sentence describing the whole active filter set ("a, b and c").
    public static string describeAll (FSharpList<ObjectIndexFilter> filters)
    {
      // Filters are described in list order; duplicates are not merged, so two filters of one kind
      // produce the same phrase twice.
      var names = filters.Select (describe).ToList ();
      // No active filters gives an empty string, not None, so callers must test for empty text.
      if (names.Count == 0)
        return "";
      if (names.Count == 1)
        return names[0];
      // Example: three filters give "a, b and c"; two give "a and b" with no comma.
      return $"{String.Join (", ", names.Take (names.Count - 1))} and {names[names.Count - 1]}";
    }

    /// The (capitalized, lowercase) plural names for an object type, used by filter summaries.
    public static Tuple<string, string> typeNames (ObjectType objectType)
    {
      // MenuSuites and XMLports keep their capitals in the lowercase form because they are written
      // that way mid-sentence too.
      switch (objectType)
      {
        case ObjectType.Codeunit:  return Tuple.Create ("Codeunits", "codeunits");
        case ObjectType.Table:     return Tuple.Create ("Tables", "tables");
        case ObjectType.FORM:      return Tuple.Create ("Forms", "forms");
        case ObjectType.Page:      return Tuple.Create ("Pages", "pages");
        case ObjectType.Report:    return Tuple.Create ("Reports", "reports");
        case ObjectType.MENUSUITE: return Tuple.Create ("MenuSuites", "MenuSuites");
        case ObjectType.Query:     return Tuple.Create ("Queries", "queries");
        case ObjectType.XmlPort:   return Tuple.Create ("XMLports", "XMLports");
        case ObjectType.DATAPORT:  return Tuple.Create ("Dataports", "dataports");
        // Types without a hand-written plural fall back to the enum name for both forms,
        // unpluralised.
        default: return Tuple.Create (objectType.ToString (), objectType.ToString ());
      }
    }

    /// A summary of the object types currently shown / hidden by the type filter, or None when
    /// the whole listing is shown. When most types are selected it names the few hidden ones;
    /// otherwise it names the ones shown.
    public static FSharpOption<string>? describeShown (FSharpList<string> shown, FSharpList<string> hidden)
    {
      // Nothing hidden means the full listing, so no summary is shown.
      if (hidden.IsEmpty)
        return FSharpOption<string>.None;
      // Names the smaller side; a tie (e.g. 3 shown, 3 hidden) is worded as hiding.
      if (hidden.Length <= shown.Length)
        return FSharpOption<string>.Some ("Hiding " + String.Join (", ", hidden));
      return FSharpOption<string>.Some ("Only " + String.Join (", ", shown));
    }
  }
}
