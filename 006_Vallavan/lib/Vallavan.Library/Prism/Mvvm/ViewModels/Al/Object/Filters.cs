using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>How an immediate-insight button shows itself: its icon, its name, or both.</summary>
public enum ImmediateInsightButtonStyle
{
    Icon,
    Name,
    IconAndName,
}

/// <summary>Which object types a type filter offers: all, the base objects, or the kinds that extend them.</summary>
public enum ObjectTypeFilterScope
{
    All,
    Base,
    BaseObjects,
    Extensions,
    Customizations,
    PageCustomizations,
}

/// <summary>How a filter treats obsolete items: show them with the rest, hide them, or show only them.</summary>
public enum ObsoleteStateFilterMode
{
    Any,
    All,
    AnyObsoleteMode,
    Hide,
    HideObsolete,
    RejectedObsoleteMode,
    Only,
    OnlyObsolete,
    AcceptedObsoleteMode,
}

/// <summary>Whether a filter requires items whose obsolete state is accepted or rejected.</summary>
public enum ObsoleteStateFilterKind : byte
{
    AcceptedObsoleteState,
    RejectedObsoleteState,
}

/// <summary>One choice of a filter's option list: the value, its title and the view's automation id.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class FilterOption<T>
{
    public FilterOption(T value, string title, string automationId)
    {
        this.Value = value;
        this.Title = title;
        this.AutomationId = automationId;
    }

    public T Value { get; }

    public string Title { get; }

    public string AutomationId { get; }

    public override string ToString() => this.Title;
}

/// <summary>One line of the summary of the filters in force: what is filtered, and how.</summary>
[Serializable]
public sealed record FilterSummaryLine(string Label, string Value);

/// <summary>
/// A toggle that filters dependencies by their kind: the kind's label, its tooltip and icon, and how
/// many dependencies are of it.
/// </summary>
[Serializable]
public sealed class DependencyKindFilterViewModel : ViewModel
{
    internal bool isSelected;

    public DependencyKindFilterViewModel(string label, string toolTip, string icon, int count)
    {
        this.Label = label;
        this.ToolTip = toolTip;
        this.Icon = icon;
        this.Count = count;
    }

    public string Label { get; }

    public string ToolTip { get; }

    public string Icon { get; }

    public int Count { get; }

    public bool IsSelected
    {
        get => this.isSelected;
        set => this.Set(ref this.isSelected, value);
    }
}
