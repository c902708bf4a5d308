/*
 * Holds one list entry: a value of type T, its title and an optional tooltip.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[System.Serializable, System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Because of MVVM")]
public sealed class ListItemViewModel<T> : ViewModel
{
  internal T value;
  /// <summary>
  /// An F# option; None is stored as null.
  /// </summary>
  internal FSharpOption<object> tooltip;
  internal string title;
}
