using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels;

/// <summary>One entry of a choice list: the value it stands for, the text shown and an optional tooltip.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class ListItemViewModel<T> : ViewModel
{
    internal T value;
    internal string title;
    internal FSharpOption<object> tooltip;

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

/// <summary>Read-only observable lists of items given once.</summary>
public static class ObservableList
{
    public static System.Collections.ObjectModel.ReadOnlyObservableCollection<T> Of<T>(IEnumerable<T> items) =>
        new System.Collections.ObjectModel.ReadOnlyObservableCollection<T>(new System.Collections.ObjectModel.ObservableCollection<T>(items ?? Enumerable.Empty<T>()));
}
