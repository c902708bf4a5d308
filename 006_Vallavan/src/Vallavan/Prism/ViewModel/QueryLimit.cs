/*
 * Wraps an optional query limit and exposes it to the UI both as a nullable number and as display
 * text. An absent limit is shown as "All".
 */
using System;
using System.Globalization;
using Vallavan.Prism.ViewModel;
using Microsoft.FSharp.Core;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public class QueryLimit
{
  internal FSharpOption<int> limit;

  public int? NullableLimit
  {
    get
    {
      FSharpOption<int> l = this.limit;
      int? nullable;
      // F# represents None as null, so a null option means there is no limit.
      if (l != null)
      {
        FSharpOption<int> some = l;
        nullable = some.Value;
      }
      else
      {
        nullable = new int?();
      }
      return nullable;
    }
  }

  public string DisplayText
  {
    get
    {
      string text;
      FSharpOption<int> option = this.limit;
      if (option != null)
      {
        FSharpOption<int> some = option;
        int num = some.Value;
        string prefix = "≤";
        // Invariant culture with the N0 format gives fixed grouping: 10000 shows as ≤10,000 in
        // every locale.
        string formatted = num.ToString("N0", CultureInfo.InvariantCulture);
        text = prefix + formatted;
      }
      else
      {
        text = "All";
      }
      return text;
    }
  }
}
