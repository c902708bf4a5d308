using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Semantics;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
  // The registration side of the navigation registry: each shown declaration registers the link
  // that leads to it under the link's navigation key (keys compared as NavigationKeyEqualityComparer
  // compares them); a key registered twice is an error kept for the developer's view. Each new page
  // registers its places in an emptied registry.
  public sealed partial class LocalNavigationRegistry
  {
    public LocalNavigationRegistry(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, global::Serilog.ILogger logger)
    {
      this.symbols = symbols;
      this.logger = logger;
      this.targets = new Dictionary<NavigationKey, NavigationTarget>(NavigationKeyEqualityComparer.Instance);
      this.errors = FSharpList<Exception>.Empty;
    }

    /// <summary>A link that names no object has no key and is not registered.</summary>
    public void RegisterLink(Link link, ITreeNode node)
    {
      var key = link.NavigationKey(this.symbols);
      if (key.IsNone)
      {
        return;
      }
      if (this.targets.TryGetValue(key.Value, out var existing))
      {
        this.errors = FSharpList<Exception>.Cons(
          new InvalidOperationException($"Navigation key {key.Value} is already registered for {existing.Link}; {link} is not."),
          this.errors);
        return;
      }
      this.targets[key.Value] = NavigationTarget.Of(node, link, FSharpOption<StackTrace>.Some(new StackTrace()));
    }

    public bool HasErrors => !this.errors.IsEmpty;

    /// <summary>Forgets the registered places and their errors: a new page registers its own.</summary>
    public void Clear()
    {
      this.targets.Clear();
      this.errors = FSharpList<Exception>.Empty;
    }

    /// <summary>Logs the registration errors met while the object was shown, then forgets them.</summary>
    public void ShowErrors(QualifiedObjectReference objectReference)
    {
      foreach (var error in ListModule.Reverse(this.errors))
      {
        this.logger.Warning("{Object}: {Error}", objectReference, error.Message);
      }
      this.errors = FSharpList<Exception>.Empty;
    }
  }
}
