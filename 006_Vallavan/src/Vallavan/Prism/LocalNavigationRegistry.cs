/*
 * Maps navigation keys to targets through a dictionary. For a target whose node is an object
 * element view model, it also exposes that element's declaration reference. Every miss comes back
 * as null, which F# reads as None.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using Vallavan.Semantics;
using Serilog;
using Vallavan.Prism.ViewModel;
using Vallavan.Index.Symbol;

namespace Vallavan.Prism
{
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.SealedAttribute]
  public sealed partial class LocalNavigationRegistry
  {
    internal global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    internal global::Serilog.ILogger logger;
    internal Dictionary<NavigationKey, NavigationTarget> targets;
    internal FSharpList<global::System.Exception> errors;

    public FSharpOption<NavigationTarget> TryNavigationTarget(NavigationKey key)
    {
      IReadOnlyDictionary<NavigationKey, NavigationTarget> lookup = this.targets;
      // A missing key gives None rather than throwing.
      return lookup.TryGetValue(key, out var target) ? FSharpOption<NavigationTarget>.Some(target) : null;
    }

    public FSharpOption<DeclarationReference> TryDeclarationReference(global::Vallavan.Semantics.NavigationKey key)
    {
      var target = this.TryNavigationTarget(key);
      if (target is null)
      {
        return null;
      }
      // A target whose node is not an IObjectElementViewModel also yields None, so callers cannot
      // tell that case apart from a missing key.
      return target.Value.Node is IObjectElementViewModel element ? element.DeclarationReference : null;
    }
  }
}
