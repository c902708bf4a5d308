using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>The record's fields under their F# names.</summary>
public sealed partial class LocationTerms
{
  internal FSharpList<NamespaceTerm> namespaces => _namespaces;
  internal FSharpList<FSharpList<string>> folders => _folders;
}

public static partial class LocationTermsModule
{
  /// <summary>The token's text after the prefix (matched in any case), when the token starts with it.</summary>
  internal static FSharpOption<string> tryRemovePrefix(string token, string prefix) =>
    token.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
      ? FSharpOption<string>.Some(token.Substring(prefix.Length))
      : null;

  /// <summary>
  /// The location terms ("ns:..." and "path:...") at the front of a search expression, and the rest
  /// of the expression after them.
  /// </summary>
  public static Tuple<LocationTerms, string> split(string expression) =>
    collectTerms(empty, expression ?? "");

  /// <summary>Whether the terms name no namespace and no folder.</summary>
  public static bool isEmpty(LocationTerms terms) =>
    terms.namespaces.IsEmpty && terms.folders.IsEmpty;
}
