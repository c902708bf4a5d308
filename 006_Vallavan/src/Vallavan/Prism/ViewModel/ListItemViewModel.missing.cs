using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

// What the choice lists built in this namespace (layouts, edge routings, layer directions) take
// and read of an entry: the constructor from title, value and tooltip, and the shown members.
public sealed partial class ListItemViewModel<T>
{
  public ListItemViewModel()
  {
  }

  public ListItemViewModel(string title, T value, FSharpOption<object> tooltip)
  {
    this.title = title;
    this.value = value;
    this.tooltip = tooltip;
  }

  public T Value
  {
    get => this.value;
    set => this.Set(ref this.value, value, nameof(this.Value));
  }

  public string Title
  {
    get => this.title;
    set => this.Set(ref this.title, value, nameof(this.Title));
  }

  /// <summary>The tooltip, or null when the entry shows none.</summary>
  public object Tooltip => this.tooltip?.Value;

  public override string ToString() => this.title;
}
