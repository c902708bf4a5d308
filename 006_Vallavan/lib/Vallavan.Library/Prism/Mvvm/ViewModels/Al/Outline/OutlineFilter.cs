using System.Collections.ObjectModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Outline;

/// <summary>
/// One toggle of the outline filter panel: a node type or an access level (its key), with its name,
/// icon, automation id and how many nodes of it the outline holds. Whether it is on is read from and
/// written to the filter's state through the two functions the filter hands in, so the toggle never
/// holds a copy of that state.
/// </summary>
[Serializable]
public sealed class OutlineFilterItemViewModel : ViewModel
{
    private readonly Func<bool> isChecked;
    private readonly Action<bool> setChecked;

    public OutlineFilterItemViewModel(object key, string name, string iconKey, string automationId, int count, Func<bool> isChecked, Action<bool> setChecked)
    {
        this.Key = key;
        this.Name = name;
        this.IconKey = iconKey;
        this.AutomationId = automationId;
        this.Count = count;
        this.isChecked = isChecked;
        this.setChecked = setChecked;
    }

    /// <summary>The node type or access level the toggle stands for.</summary>
    public object Key { get; }

    public string Name { get; }

    public string IconKey { get; }

    public string AutomationId { get; }

    /// <summary>How many nodes of this key the outline holds.</summary>
    public int Count { get; }

    public bool IsChecked
    {
        get => this.isChecked();
        set
        {
            if (value == this.isChecked())
            {
                return;
            }
            this.setChecked(value);
            this.OnPropertyChanged(nameof(IsChecked));
        }
    }
}

/// <summary>A titled group of toggles in the outline filter panel (Code, Data, Layout, Metadata).</summary>
[Serializable]
public sealed class OutlineFilterGroup
{
    public OutlineFilterGroup(string name, ReadOnlyObservableCollection<OutlineFilterItemViewModel> items)
    {
        this.Name = name;
        this.Items = items;
    }

    public string Name { get; }

    public ReadOnlyObservableCollection<OutlineFilterItemViewModel> Items { get; }
}
