// The WPF app's own library: the page layout a page's visualizer draws. Here beside the
// app because a field's class is the language model's.
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Services.WorkspaceQuery;

/// <summary>What kind of page a layout is drawn as (its tag picks the caption the visualizer shows).</summary>
[Serializable]
public sealed class PageLayoutKind : IEquatable<PageLayoutKind>
{
    internal PageLayoutKind(int tag) => this.Tag = tag;

    public int Tag { get; }

    /// <summary>A card or document page: fast tabs of fields.</summary>
    public static PageLayoutKind CardDocument { get; } = new PageLayoutKind(0);

    /// <summary>A list or worksheet: a repeater of columns.</summary>
    public static PageLayoutKind ListGrid { get; } = new PageLayoutKind(1);

    public static PageLayoutKind RoleCenter { get; } = new PageLayoutKind(2);

    /// <summary>A part embedded in other pages.</summary>
    public static PageLayoutKind EmbeddedPart { get; } = new PageLayoutKind(3);

    public bool Equals(PageLayoutKind other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => obj is PageLayoutKind other && this.Equals(other);

    public override int GetHashCode() => this.Tag;
}

/// <summary>How a section takes its height: fitted to its content (tag 0), fitted up to a limit (1), or filling the page (2).</summary>
[Serializable]
public sealed class SectionSizing : IEquatable<SectionSizing>
{
    internal SectionSizing(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static SectionSizing Fit { get; } = new SectionSizing(0);

    public static SectionSizing FitLimited { get; } = new SectionSizing(1);

    public static SectionSizing Fill { get; } = new SectionSizing(2);

    public bool Equals(SectionSizing other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => obj is SectionSizing other && this.Equals(other);

    public override int GetHashCode() => this.Tag;
}

/// <summary>Whether a field shows by default (Standard) or only when the user asks for more (Additional).</summary>
[Serializable]
public sealed class FieldVisibility : IEquatable<FieldVisibility>
{
    internal FieldVisibility(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static FieldVisibility Standard { get; } = new FieldVisibility(0);

    public static FieldVisibility Additional { get; } = new FieldVisibility(1);

    public bool Equals(FieldVisibility other) => other is not null && other.Tag == this.Tag;

    public bool Equals(FieldVisibility other, System.Collections.IEqualityComparer comparer) => this.Equals(other);

    public override bool Equals(object obj) => obj is FieldVisibility other && this.Equals(other);

    public override int GetHashCode() => this.Tag;
}

/// <summary>
/// One field of a page layout: its control name and caption, the table field it shows (its name,
/// type, class and formula), where it is declared (Source: the symbol to navigate to), whether an
/// extension adds or moves it, and how it shows.
/// </summary>
[Serializable]
public sealed partial record LayoutField(
    int Id,
    string Name,
    FSharpOption<string> Caption,
    FSharpOption<string> FieldName,
    FSharpOption<string> NameAndCaption,
    FSharpOption<string> SourceExpr,
    FSharpOption<string> DataType,
    FSharpOption<Vallavan.Syntax.FieldClass> FieldClass,
    FSharpOption<string> CalcFormula,
    bool HasValidate,
    bool ShowMandatory,
    FSharpOption<bool> Visible,
    FieldVisibility Visibility,
    int Width,
    FSharpOption<int> Source,
    bool IsFromExtension,
    FSharpOption<string> ExtensionName,
    FSharpList<Tuple<string, FSharpOption<int>>> ExtensionMoveItems)
{
    /// <summary>The text the field is labelled with: its caption, else its name.</summary>
    public string Label => this.Caption is null ? this.Name : this.Caption.Value;
}

/// <summary>One item of a fast tab: a field, a grid of fields, a group of fields, or a part.</summary>
[Serializable]
public abstract class FastTabItem
{
    public static class Tags
    {
        public const int Field = 0;
        public const int Grid = 1;
        public const int SubGroup = 2;
        public const int Part = 3;
    }

    public abstract int Tag { get; }

    public bool IsField => this.Tag == Tags.Field;

    public static FastTabItem NewField(LayoutField item) => new Field(item);

    public static FastTabItem NewGrid(FSharpList<LayoutField> cells) => new Grid(cells);

    public static FastTabItem NewSubGroup(FSharpOption<string> caption, FSharpList<LayoutField> fields) => new SubGroup(caption, fields);

    public static FastTabItem NewPart(string name, FSharpOption<string> relatedPage) => new Part(name, relatedPage);

    /// <summary>The fields the item holds.</summary>
    public FSharpList<LayoutField> LayoutFields => this switch
    {
        Field f => FSharpList<LayoutField>.Cons(f.Item, FSharpList<LayoutField>.Empty),
        Grid grid => grid.cells,
        SubGroup subGroup => subGroup.fields,
        _ => FSharpList<LayoutField>.Empty,
    };

    /// <summary>The labels of the fields the item holds.</summary>
    public FSharpList<string> Fields => ListModule.Map(FuncConvert.FromFunc<LayoutField, string>(lf => lf.Label), this.LayoutFields);

    public string Name => this switch
    {
        Field f => f.Item.Name,
        SubGroup { caption: not null } subGroup => subGroup.caption.Value,
        Part part => part.name,
        _ => "",
    };

    /// <summary>A field's data type; None for the other items.</summary>
    public FSharpOption<string> TypeDescription => this is Field f ? f.Item.DataType : null;

    /// <summary>Where a field is declared; None for the other items.</summary>
    public FSharpOption<int> TermIndex => this is Field f ? f.Item.Source : null;

    public sealed class Field : FastTabItem
    {
        public Field(LayoutField item) => this.Item = item;

        public LayoutField Item { get; }

        public override int Tag => Tags.Field;
    }

    public sealed class Grid : FastTabItem
    {
        public readonly FSharpList<LayoutField> cells;

        public Grid(FSharpList<LayoutField> cells) => this.cells = cells;

        public override int Tag => Tags.Grid;
    }

    public sealed class SubGroup : FastTabItem
    {
        public readonly FSharpOption<string> caption;
        public readonly FSharpList<LayoutField> fields;

        public SubGroup(FSharpOption<string> caption, FSharpList<LayoutField> fields)
        {
            this.caption = caption;
            this.fields = fields;
        }

        public override int Tag => Tags.SubGroup;
    }

    public sealed class Part : FastTabItem
    {
        public readonly string name;
        public readonly FSharpOption<string> relatedPage;

        public Part(string name, FSharpOption<string> relatedPage)
        {
            this.name = name;
            this.relatedPage = relatedPage;
        }

        public override int Tag => Tags.Part;
    }
}

/// <summary>A fast tab: a captioned section whose items stand in a left and a right column.</summary>
[Serializable]
public sealed record FastTab(
    FSharpOption<string> Caption,
    FSharpOption<string> Kind,
    FSharpList<FastTabItem> Left,
    FSharpList<FastTabItem> Right,
    SectionSizing Sizing)
{
    /// <summary>The items of both columns, left first.</summary>
    public FSharpList<FastTabItem> Items => ListModule.Append(this.Left, this.Right);
}

/// <summary>A fact box: a part beside the page, showing fields of a related page or a cue group.</summary>
[Serializable]
public sealed record FactBox(
    string Name,
    FSharpOption<string> Caption,
    FSharpOption<string> Related,
    FSharpList<LayoutField> Fields,
    bool IsCueGroup,
    SectionSizing Sizing,
    FSharpOption<PageLayout> FullLayout);

/// <summary>An action of the page, or a group of actions.</summary>
[Serializable]
public abstract class ActionNode
{
    public abstract int Tag { get; }

    public static ActionNode NewLeaf(string name, FSharpOption<int> source) => new Leaf(name, source);

    public static ActionNode NewGroup(string name, FSharpList<ActionNode> items) => new Group(name, items);

    public sealed class Leaf : ActionNode
    {
        public readonly string name;
        public readonly FSharpOption<int> source;

        public Leaf(string name, FSharpOption<int> source)
        {
            this.name = name;
            this.source = source;
        }

        public override int Tag => 0;
    }

    public sealed class Group : ActionNode
    {
        public readonly string name;
        public readonly FSharpList<ActionNode> items;

        public Group(string name, FSharpList<ActionNode> items)
        {
            this.name = name;
            this.items = items;
        }

        public override int Tag => 1;
    }
}

/// <summary>
/// The layout of a page as the user sees it: its kind, its fast tabs (header, content and footer),
/// the repeater of a list with its columns, its actions and its fact boxes.
/// </summary>
[Serializable]
public sealed record PageLayout(
    PageLayoutKind Kind,
    FSharpList<FastTab> HeaderTabs,
    FSharpList<FastTab> ContentTabs,
    FSharpList<FastTab> FooterTabs,
    FSharpOption<string> Repeater,
    FSharpList<LayoutField> RepeaterColumns,
    FSharpList<ActionNode> Actions,
    FSharpList<FactBox> FactBoxes);
