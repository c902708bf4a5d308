/*
 * Base view model for graph entities: subclasses supply an identity and a kind, and visibility and
 * version are written only through the base Set helper.
 */
using System;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public abstract class ProceduralGraphEntityViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
  internal ProceduralGraphViewModel graph;
  internal bool isVisible;
  internal int version;

  public abstract object EntityId { get; }

  public abstract object EntityKind { get; }

  public bool IsVisible
  {
    set => Set(ref isVisible, value);
  }

  public int Version
  {
    set => Set(ref version, value);
  }
}
