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
