/*
 * Immutable tagged unions for a page's layout, actions and views, and for the changes page
 * extensions make to each. Every abstract base exposes an int Tag with Is* tests, shared
 * singletons for cases with no data, factory methods and sealed nested case classes holding
 * readonly items. Sequences are binary trees built from an empty singleton, a node joining two
 * subtrees, and a leaf pairing one concrete item with an ImmutableArray<Position>. Concrete items
 * in turn hold subtrees, as a group control holds controls and actions. Equality and hashing are
 * structural: tag first, then every item in order, recursing through whole subtrees.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>The kind of a page group: a group, a repeater, a cue group, a fixed part or a grid.</summary>
    [Serializable]
    public abstract partial class PageGroupKind : IEquatable<PageGroupKind>
    {
        /// <summary>
        /// Tag values of the five kinds; each case class returns its own value from Tag.
        /// </summary>
        public static class Tags
        {
            public const int Group = 0;
            public const int Repeater = 1;
            public const int Cue = 2;
            public const int Fixed = 3;
            public const int Grid = 4;
        }

        /// <summary>
        /// Tells the cases apart without type tests. Equals and GetHashCode switch on it, and the
        /// Is* properties compare it with Tags.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsGroup => Tag == Tags.Group;
        public bool IsRepeater => Tag == Tags.Repeater;
        public bool IsCue => Tag == Tags.Cue;
        public bool IsFixed => Tag == Tags.Fixed;
        public bool IsGrid => Tag == Tags.Grid;

        /// <summary>
        /// One shared instance per kind. The case classes are internal, so code outside the
        /// assembly gets kinds only through these properties.
        /// </summary>
        public static PageGroupKind Group { get; } = new _Group();
        public static PageGroupKind Repeater { get; } = new _Repeater();
        public static PageGroupKind Cue { get; } = new _Cue();
        public static PageGroupKind Fixed { get; } = new _Fixed();
        public static PageGroupKind Grid { get; } = new _Grid();

        /// <summary>
        /// A kind with no data; its Tag is all that marks it.
        /// </summary>
        [Serializable]
        internal sealed class _Group : PageGroupKind { public override int Tag => Tags.Group; }
        [Serializable]
        internal sealed class _Repeater : PageGroupKind { public override int Tag => Tags.Repeater; }
        [Serializable]
        internal sealed class _Cue : PageGroupKind { public override int Tag => Tags.Cue; }
        [Serializable]
        internal sealed class _Fixed : PageGroupKind { public override int Tag => Tags.Fixed; }
        [Serializable]
        internal sealed class _Grid : PageGroupKind { public override int Tag => Tags.Grid; }

        /// <summary>
        /// Kinds carry no data, so two kinds are equal exactly when their tags match, and the
        /// switch keeps only its default arm. A new case that carries data would need its own arm
        /// here and in GetHashCode.
        /// </summary>
        public bool Equals(PageGroupKind other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                default: return true;
            }
        }
        /// <summary>
        /// Anything that is not a PageGroupKind, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj) => obj is PageGroupKind other && Equals(other);
        /// <summary>
        /// Hashes the tag alone, matching Equals, so every instance of one kind hashes like its
        /// singleton.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-safe. Two nulls are equal and a null and a kind are not; otherwise Equals decides,
        /// not reference identity.
        /// </summary>
        public static bool operator ==(PageGroupKind a, PageGroupKind b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PageGroupKind a, PageGroupKind b) => !(a == b);
    }

    /// <summary>A control of a page layout: a field, a group of controls, a part, a system part, a
    /// chart part, a user control or a label.</summary>
    [Serializable]
    public abstract partial class ConcretePageControl : IEquatable<ConcretePageControl>
    {
        /// <summary>
        /// Tag values of the seven control cases, used by the switches in Equals and GetHashCode. A
        /// new case needs a value here, an arm in both switches and an arm in Identifier.
        /// </summary>
        public static class Tags
        {
            public const int PageField = 0;
            public const int PageGroupControl = 1;
            public const int PagePart = 2;
            public const int PageSystemPart = 3;
            public const int PageChartPart = 4;
            public const int PageUserControl = 5;
            public const int PageLabel = 6;
        }

        /// <summary>
        /// Each case class overrides this with its own constant from Tags.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsPageField => Tag == Tags.PageField;
        public bool IsPageGroupControl => Tag == Tags.PageGroupControl;
        public bool IsPagePart => Tag == Tags.PagePart;
        public bool IsPageSystemPart => Tag == Tags.PageSystemPart;
        public bool IsPageChartPart => Tag == Tags.PageChartPart;
        public bool IsPageUserControl => Tag == Tags.PageUserControl;
        public bool IsPageLabel => Tag == Tags.PageLabel;

        /// <summary>
        /// Factories return the base type. The case constructors are internal, so outside the
        /// assembly these are the only way to build controls, and no argument is checked.
        /// </summary>
        public static ConcretePageControl NewPageField(Identifier item1, Expression item2, Property item3, Position item4) => new PageField(item1, item2, item3, item4);
        /// <summary>
        /// A group takes its kind, name and properties, then a nested control tree and a nested
        /// action tree, so groups can nest to any depth.
        /// </summary>
        public static ConcretePageControl NewPageGroupControl(PageGroupKind item1, Identifier item2, Property item3, PageControl item4, PageAction item5) => new PageGroupControl(item1, item2, item3, item4, item5);
        /// <summary>
        /// A part names the object it shows by object reference.
        /// </summary>
        public static ConcretePageControl NewPagePart(Identifier item1, ObjectReference item2, Property item3) => new PagePart(item1, item2, item3);
        /// <summary>
        /// System parts and chart parts name their target by identifier, not by object reference.
        /// </summary>
        public static ConcretePageControl NewPageSystemPart(Identifier item1, Identifier item2, Property item3) => new PageSystemPart(item1, item2, item3);
        public static ConcretePageControl NewPageChartPart(Identifier item1, Identifier item2, Property item3) => new PageChartPart(item1, item2, item3);
        public static ConcretePageControl NewPageUserControl(Identifier item1, ObjectReference item2, Property item3) => new PageUserControl(item1, item2, item3);
        /// <summary>
        /// A label holds only its name and properties.
        /// </summary>
        public static ConcretePageControl NewPageLabel(Identifier item1, Property item2) => new PageLabel(item1, item2);

        [Serializable]
        public sealed partial class PageField : ConcretePageControl
        {
            /// <summary>
            /// Items are set once in the constructor. Equals and GetHashCode read these fields
            /// directly, and the Item properties expose them read-only.
            /// </summary>
            internal readonly Identifier _item1;
            internal readonly Expression _item2;
            internal readonly Property _item3;
            internal readonly Position _item4;
            public Identifier Item1 => _item1;
            public Expression Item2 => _item2;
            public Property Item3 => _item3;
            public Position Item4 => _item4;
            /// <summary>
            /// Stores the values as given. None is checked, so null items are possible and compare
            /// through the default comparer.
            /// </summary>
            internal PageField(Identifier item1, Expression item2, Property item3, Position item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.PageField;
        }
        [Serializable]
        public sealed partial class PageGroupControl : ConcretePageControl
        {
            /// <summary>
            /// The group kind comes first, so a group's own name is Item2, unlike the other control
            /// cases, where the name is Item1.
            /// </summary>
            internal readonly PageGroupKind _item1;
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            /// <summary>
            /// Child controls of the group, as a control tree that may be NoControls.
            /// </summary>
            internal readonly PageControl _item4;
            /// <summary>
            /// Actions declared inside the group, as an action tree that may be NoActions.
            /// </summary>
            internal readonly PageAction _item5;
            public PageGroupKind Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            public PageControl Item4 => _item4;
            public PageAction Item5 => _item5;
            internal PageGroupControl(PageGroupKind item1, Identifier item2, Property item3, PageControl item4, PageAction item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.PageGroupControl;
        }
        [Serializable]
        public sealed partial class PagePart : ConcretePageControl
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The object the part shows.
            /// </summary>
            internal readonly ObjectReference _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public ObjectReference Item2 => _item2;
            public Property Item3 => _item3;
            internal PagePart(Identifier item1, ObjectReference item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PagePart;
        }
        [Serializable]
        public sealed partial class PageSystemPart : ConcretePageControl
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// Named target of the system part.
            /// </summary>
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            internal PageSystemPart(Identifier item1, Identifier item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageSystemPart;
        }
        [Serializable]
        public sealed partial class PageChartPart : ConcretePageControl
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// Named target of the chart part.
            /// </summary>
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            internal PageChartPart(Identifier item1, Identifier item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageChartPart;
        }
        [Serializable]
        public sealed partial class PageUserControl : ConcretePageControl
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The object reference the user control carries.
            /// </summary>
            internal readonly ObjectReference _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public ObjectReference Item2 => _item2;
            public Property Item3 => _item3;
            internal PageUserControl(Identifier item1, ObjectReference item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageUserControl;
        }
        [Serializable]
        public sealed partial class PageLabel : ConcretePageControl
        {
            /// <summary>
            /// The label's name, which Identifier returns.
            /// </summary>
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal PageLabel(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageLabel;
        }

        /// <summary>
        /// Structural equality: same tag, then each item compared in order with
        /// EqualityComparer&lt;T&gt;.Default, which handles nulls and calls the items' own Equals.
        /// The first unequal item ends the check.
        /// </summary>
        public bool Equals(ConcretePageControl other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A field compares name, expression, properties and position, so two fields alike
                // except for position are unequal.
                case Tags.PageField: { var a = (PageField)this; var b = (PageField)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Position>.Default.Equals(a._item4, b._item4); }
                // Also compares the nested control and action trees, so the cost grows with the
                // size of the group's subtree.
                case Tags.PageGroupControl: { var a = (PageGroupControl)this; var b = (PageGroupControl)other; return global::System.Collections.Generic.EqualityComparer<PageGroupKind>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<PageControl>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<PageAction>.Default.Equals(a._item5, b._item5); }
                case Tags.PagePart: { var a = (PagePart)this; var b = (PagePart)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ObjectReference>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                case Tags.PageSystemPart: { var a = (PageSystemPart)this; var b = (PageSystemPart)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                case Tags.PageChartPart: { var a = (PageChartPart)this; var b = (PageChartPart)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                case Tags.PageUserControl: { var a = (PageUserControl)this; var b = (PageUserControl)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ObjectReference>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                case Tags.PageLabel: { var a = (PageLabel)this; var b = (PageLabel)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                // Reached only by a tag that has no arm above, and each of the seven tags has one.
                default: return true;
            }
        }
        /// <summary>
        /// Other types and null are never equal.
        /// </summary>
        public override bool Equals(object obj) => obj is ConcretePageControl other && Equals(other);
        /// <summary>
        /// Hashes the tag, then the same items that Equals compares, so equal controls hash alike.
        /// HashCode.Add accepts null items.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageField: { var x = (PageField)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                // Hashing a group walks its whole control and action subtrees, as Equals does.
                case Tags.PageGroupControl: { var x = (PageGroupControl)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
                case Tags.PagePart: { var x = (PagePart)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageSystemPart: { var x = (PageSystemPart)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageChartPart: { var x = (PageChartPart)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageUserControl: { var x = (PageUserControl)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageLabel: { var x = (PageLabel)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-safe value comparison; two nulls are equal.
        /// </summary>
        public static bool operator ==(ConcretePageControl a, ConcretePageControl b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcretePageControl a, ConcretePageControl b) => !(a == b);
        /// <summary>
        /// The control's name. For a group this is Item2, because its Item1 is the kind; for the
        /// other cases it is Item1. The last arm casts to PageLabel, the one case left.
        /// </summary>
        public Identifier Identifier => this switch { PageField f => f.Item1, PageGroupControl g => g.Item2, PagePart p => p.Item1, PageSystemPart s => s.Item1, PageChartPart c => c.Item1, PageUserControl u => u.Item1, _ => ((PageLabel)this).Item1 };
    }

    /// <summary>The controls of a page, as a tree: none, two lists joined, or one control.</summary>
    [Serializable]
    public abstract partial class PageControl : IEquatable<PageControl>
    {
        /// <summary>
        /// Tag values of the three tree shapes: empty, join and leaf.
        /// </summary>
        public static class Tags
        {
            public const int NoControls = 0;
            public const int PageControls = 1;
            public const int Control = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoControls => Tag == Tags.NoControls;
        public bool IsPageControls => Tag == Tags.PageControls;
        public bool IsControl => Tag == Tags.Control;

        /// <summary>
        /// The empty tree, shared by every value that has no controls.
        /// </summary>
        public static PageControl NoControls { get; } = new _NoControls();
        /// <summary>
        /// Joins two subtrees into one, and a run of controls is built from these nodes. Three
        /// controls a, b, c may be PageControls(a, PageControls(b, c)) or
        /// PageControls(PageControls(a, b), c). Equals compares shape, so those two are unequal
        /// though they hold the same controls in the same order.
        /// </summary>
        public static PageControl NewPageControls(PageControl item1, PageControl item2) => new PageControls(item1, item2);
        /// <summary>
        /// A leaf: one control plus its positions.
        /// </summary>
        public static PageControl NewControl(ConcretePageControl item1, ImmutableArray<Position> item2) => new Control(item1, item2);

        [Serializable]
        internal sealed class _NoControls : PageControl { public override int Tag => Tags.NoControls; }
        [Serializable]
        public sealed partial class PageControls : PageControl
        {
            /// <summary>
            /// The two joined subtrees; either may be NoControls, another join or a leaf.
            /// </summary>
            internal readonly PageControl _item1;
            internal readonly PageControl _item2;
            public PageControl Item1 => _item1;
            public PageControl Item2 => _item2;
            internal PageControls(PageControl item1, PageControl item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageControls;
        }
        [Serializable]
        public sealed partial class Control : PageControl
        {
            internal readonly ConcretePageControl _item1;
            /// <summary>
            /// Positions of the control. ImmutableArray&lt;T&gt; equality compares the underlying
            /// array instance, not its elements, so Equals and GetHashCode treat two position
            /// arrays as the same only when they share one array.
            /// </summary>
            internal readonly ImmutableArray<Position> _item2;
            public ConcretePageControl Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal Control(ConcretePageControl item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Control;
        }

        /// <summary>
        /// Compares two trees node by node; the recursion goes as deep as the tree.
        /// </summary>
        public bool Equals(PageControl other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its left and right subtrees are equal, each on its own
                // side.
                case Tags.PageControls: { var a = (PageControls)this; var b = (PageControls)other; return global::System.Collections.Generic.EqualityComparer<PageControl>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<PageControl>.Default.Equals(a._item2, b._item2); }
                // A leaf needs an equal control and the same positions array.
                case Tags.Control: { var a = (Control)this; var b = (Control)other; return global::System.Collections.Generic.EqualityComparer<ConcretePageControl>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                // Reached for the empty tree, so any two NoControls values are equal.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is PageControl other && Equals(other);
        /// <summary>
        /// Hashes the tag and then the subtrees, matching Equals; for a large tree this visits
        /// every node.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageControls: { var x = (PageControls)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Control: { var x = (Control)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-safe value comparison; two nulls are equal.
        /// </summary>
        public static bool operator ==(PageControl a, PageControl b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PageControl a, PageControl b) => !(a == b);
    }

    /// <summary>The areas of a page layout (content, factboxes, ...), as a tree.</summary>
    [Serializable]
    public abstract partial class PageControlArea : IEquatable<PageControlArea>
    {
        /// <summary>
        /// Tag values of the area tree: empty, join and single area.
        /// </summary>
        public static class Tags
        {
            public const int NoControlAreas = 0;
            public const int PageControlAreas = 1;
            public const int ControlArea = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoControlAreas => Tag == Tags.NoControlAreas;
        public bool IsPageControlAreas => Tag == Tags.PageControlAreas;
        public bool IsControlArea => Tag == Tags.ControlArea;

        /// <summary>
        /// The empty area tree, shared by every value that has no areas.
        /// </summary>
        public static PageControlArea NoControlAreas { get; } = new _NoControlAreas();
        /// <summary>
        /// Joins two area subtrees; as with control joins, the nesting is part of what Equals
        /// compares.
        /// </summary>
        public static PageControlArea NewPageControlAreas(PageControlArea item1, PageControlArea item2) => new PageControlAreas(item1, item2);
        /// <summary>
        /// One area: its name, its control tree and its properties. Areas carry no position array,
        /// unlike control leaves.
        /// </summary>
        public static PageControlArea NewControlArea(Identifier item1, PageControl item2, Property item3) => new ControlArea(item1, item2, item3);

        [Serializable]
        internal sealed class _NoControlAreas : PageControlArea { public override int Tag => Tags.NoControlAreas; }
        [Serializable]
        public sealed partial class PageControlAreas : PageControlArea
        {
            /// <summary>
            /// The two joined area subtrees.
            /// </summary>
            internal readonly PageControlArea _item1;
            internal readonly PageControlArea _item2;
            public PageControlArea Item1 => _item1;
            public PageControlArea Item2 => _item2;
            internal PageControlAreas(PageControlArea item1, PageControlArea item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageControlAreas;
        }
        [Serializable]
        public sealed partial class ControlArea : PageControlArea
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The controls placed in this area.
            /// </summary>
            internal readonly PageControl _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public PageControl Item2 => _item2;
            public Property Item3 => _item3;
            internal ControlArea(Identifier item1, PageControl item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.ControlArea;
        }

        /// <summary>
        /// Same tag, then items in order; an area comparison also compares its whole control tree.
        /// </summary>
        public bool Equals(PageControlArea other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.PageControlAreas: { var a = (PageControlAreas)this; var b = (PageControlAreas)other; return global::System.Collections.Generic.EqualityComparer<PageControlArea>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<PageControlArea>.Default.Equals(a._item2, b._item2); }
                // Compares name, then control tree, then properties, and stops at the first
                // difference.
                case Tags.ControlArea: { var a = (ControlArea)this; var b = (ControlArea)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<PageControl>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                // Reached for the empty area tree, so any two such values are equal.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is PageControlArea other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares, walking the area's control tree.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageControlAreas: { var x = (PageControlAreas)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ControlArea: { var x = (ControlArea)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(PageControlArea a, PageControlArea b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PageControlArea a, PageControlArea b) => !(a == b);
    }

    /// <summary>An action of a page: an action, a group of actions, a reference to an action, a
    /// separator, a custom action or a system action.</summary>
    [Serializable]
    public abstract partial class ConcretePageAction : IEquatable<ConcretePageAction>
    {
        /// <summary>
        /// Tag values of the six action cases, used by the switches in Equals and GetHashCode and
        /// mirrored by Identifier.
        /// </summary>
        public static class Tags
        {
            public const int PageAction = 0;
            public const int PageActionGroup = 1;
            public const int PageActionRef = 2;
            public const int PageActionSeparator = 3;
            public const int PageCustomAction = 4;
            public const int PageSystemAction = 5;
        }

        /// <summary>
        /// Each case class overrides this with its own constant from Tags.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsPageAction => Tag == Tags.PageAction;
        public bool IsPageActionGroup => Tag == Tags.PageActionGroup;
        public bool IsPageActionRef => Tag == Tags.PageActionRef;
        public bool IsPageActionSeparator => Tag == Tags.PageActionSeparator;
        public bool IsPageCustomAction => Tag == Tags.PageCustomAction;
        public bool IsPageSystemAction => Tag == Tags.PageSystemAction;

        /// <summary>
        /// This case is named PageAction like the action tree type, so inside this class a plain
        /// PageAction means the case. The tree type is always written with global::.
        /// </summary>
        public static ConcretePageAction NewPageAction(Identifier item1, Property item2) => new PageAction(item1, item2);
        /// <summary>
        /// A group holds its nested actions as an action tree, so action groups nest to any depth.
        /// </summary>
        public static ConcretePageAction NewPageActionGroup(Identifier item1, Property item2, global::Vallavan.Syntax.PageAction item3) => new PageActionGroup(item1, item2, item3);
        /// <summary>
        /// A reference carries two identifiers; nothing here resolves what the second one names.
        /// </summary>
        public static ConcretePageAction NewPageActionRef(Identifier item1, Identifier item2, Property item3) => new PageActionRef(item1, item2, item3);
        public static ConcretePageAction NewPageActionSeparator(Identifier item1, Property item2) => new PageActionSeparator(item1, item2);
        public static ConcretePageAction NewPageCustomAction(Identifier item1, Property item2) => new PageCustomAction(item1, item2);
        /// <summary>
        /// A system action carries a second identifier after its name.
        /// </summary>
        public static ConcretePageAction NewPageSystemAction(Identifier item1, Identifier item2, Property item3) => new PageSystemAction(item1, item2, item3);

        [Serializable]
        public sealed partial class PageAction : ConcretePageAction
        {
            /// <summary>
            /// The action's name and its properties.
            /// </summary>
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal PageAction(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageAction;
        }
        [Serializable]
        public sealed partial class PageActionGroup : ConcretePageAction
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            /// <summary>
            /// The actions inside the group. This is the outer tree type, not the PageAction case
            /// nested beside it.
            /// </summary>
            internal readonly global::Vallavan.Syntax.PageAction _item3;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            public global::Vallavan.Syntax.PageAction Item3 => _item3;
            internal PageActionGroup(Identifier item1, Property item2, global::Vallavan.Syntax.PageAction item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageActionGroup;
        }
        [Serializable]
        public sealed partial class PageActionRef : ConcretePageAction
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// Second identifier of the reference.
            /// </summary>
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            internal PageActionRef(Identifier item1, Identifier item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageActionRef;
        }
        [Serializable]
        public sealed partial class PageActionSeparator : ConcretePageAction
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal PageActionSeparator(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageActionSeparator;
        }
        [Serializable]
        public sealed partial class PageCustomAction : ConcretePageAction
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal PageCustomAction(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageCustomAction;
        }
        [Serializable]
        public sealed partial class PageSystemAction : ConcretePageAction
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// Second identifier of the system action.
            /// </summary>
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            internal PageSystemAction(Identifier item1, Identifier item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.PageSystemAction;
        }

        /// <summary>
        /// Same tag, then each item in order through the default comparer, which handles nulls.
        /// </summary>
        public bool Equals(ConcretePageAction other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.PageAction: { var a = (PageAction)this; var b = (PageAction)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                // Comparing groups recurses into their action trees, so the cost follows the
                // subtree size.
                case Tags.PageActionGroup: { var a = (PageActionGroup)this; var b = (PageActionGroup)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.PageAction>.Default.Equals(a._item3, b._item3); }
                case Tags.PageActionRef: { var a = (PageActionRef)this; var b = (PageActionRef)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                case Tags.PageActionSeparator: { var a = (PageActionSeparator)this; var b = (PageActionSeparator)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                case Tags.PageCustomAction: { var a = (PageCustomAction)this; var b = (PageCustomAction)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                case Tags.PageSystemAction: { var a = (PageSystemAction)this; var b = (PageSystemAction)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                // Reached only by a tag that has no arm above, and each of the six tags has one.
                default: return true;
            }
        }
        /// <summary>
        /// Other types and null are never equal.
        /// </summary>
        public override bool Equals(object obj) => obj is ConcretePageAction other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares, so equal actions hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageAction: { var x = (PageAction)this; h.Add(x._item1); h.Add(x._item2); break; }
                // Hashing a group walks its whole action subtree.
                case Tags.PageActionGroup: { var x = (PageActionGroup)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageActionRef: { var x = (PageActionRef)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.PageActionSeparator: { var x = (PageActionSeparator)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.PageCustomAction: { var x = (PageCustomAction)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.PageSystemAction: { var x = (PageSystemAction)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Null-safe value comparison; two nulls are equal.
        /// </summary>
        public static bool operator ==(ConcretePageAction a, ConcretePageAction b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcretePageAction a, ConcretePageAction b) => !(a == b);
        /// <summary>
        /// The action's name, which each case keeps in Item1. The last arm casts to
        /// PageSystemAction, the one case left.
        /// </summary>
        public Identifier Identifier => this switch { PageAction a => a.Item1, PageActionGroup g => g.Item1, PageActionRef r => r.Item1, PageActionSeparator s => s.Item1, PageCustomAction c => c.Item1, _ => ((PageSystemAction)this).Item1 };
    }

    /// <summary>The actions of a page, as a tree.</summary>
    [Serializable]
    public abstract partial class PageAction : IEquatable<PageAction>
    {
        /// <summary>
        /// Tag values of the action tree: empty, the join node PageActions2, and the leaf.
        /// </summary>
        public static class Tags
        {
            public const int NoActions = 0;
            public const int PageActions2 = 1;
            public const int Action = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoActions => Tag == Tags.NoActions;
        public bool IsPageActions2 => Tag == Tags.PageActions2;
        public bool IsAction => Tag == Tags.Action;

        /// <summary>
        /// The empty action tree, shared by every value with no actions, including groups and areas
        /// that hold none.
        /// </summary>
        public static PageAction NoActions { get; } = new _NoActions();
        /// <summary>
        /// Joins two action subtrees; as with control joins, the nesting is part of what Equals
        /// compares.
        /// </summary>
        public static PageAction NewPageActions2(global::Vallavan.Syntax.PageAction item1, global::Vallavan.Syntax.PageAction item2) => new PageActions2(item1, item2);
        /// <summary>
        /// A leaf: one action plus its positions.
        /// </summary>
        public static PageAction NewAction(ConcretePageAction item1, ImmutableArray<Position> item2) => new Action(item1, item2);

        [Serializable]
        internal sealed class _NoActions : PageAction { public override int Tag => Tags.NoActions; }
        [Serializable]
        public sealed partial class PageActions2 : PageAction
        {
            /// <summary>
            /// The two joined subtrees, written with global:: to name this same tree type.
            /// </summary>
            internal readonly global::Vallavan.Syntax.PageAction _item1;
            internal readonly global::Vallavan.Syntax.PageAction _item2;
            public global::Vallavan.Syntax.PageAction Item1 => _item1;
            public global::Vallavan.Syntax.PageAction Item2 => _item2;
            internal PageActions2(global::Vallavan.Syntax.PageAction item1, global::Vallavan.Syntax.PageAction item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageActions2;
        }
        [Serializable]
        public sealed partial class Action : PageAction
        {
            internal readonly ConcretePageAction _item1;
            /// <summary>
            /// Positions of the action; as an ImmutableArray they compare by array instance, not by
            /// elements.
            /// </summary>
            internal readonly ImmutableArray<Position> _item2;
            public ConcretePageAction Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal Action(ConcretePageAction item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Action;
        }

        public bool Equals(PageAction other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its subtrees are equal, each on its own side.
                case Tags.PageActions2: { var a = (PageActions2)this; var b = (PageActions2)other; return global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.PageAction>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.PageAction>.Default.Equals(a._item2, b._item2); }
                // A leaf needs an equal action and the same positions array.
                case Tags.Action: { var a = (Action)this; var b = (Action)other; return global::System.Collections.Generic.EqualityComparer<ConcretePageAction>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                // Reached for the empty tree, so any two NoActions values are equal.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is PageAction other && Equals(other);
        /// <summary>
        /// Hashes the tag and then the subtrees, matching Equals and visiting every node.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageActions2: { var x = (PageActions2)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Action: { var x = (Action)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(PageAction a, PageAction b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PageAction a, PageAction b) => !(a == b);
    }

    /// <summary>The action areas of a page (processing, navigation, ...), as a tree.</summary>
    [Serializable]
    public abstract partial class PageActionArea : IEquatable<PageActionArea>
    {
        /// <summary>
        /// Tag values of the action area tree: empty, join and single area.
        /// </summary>
        public static class Tags
        {
            public const int NoActionAreas = 0;
            public const int PageActionAreas = 1;
            public const int ActionArea = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoActionAreas => Tag == Tags.NoActionAreas;
        public bool IsPageActionAreas => Tag == Tags.PageActionAreas;
        public bool IsActionArea => Tag == Tags.ActionArea;

        /// <summary>
        /// The empty action area tree.
        /// </summary>
        public static PageActionArea NoActionAreas { get; } = new _NoActionAreas();
        public static PageActionArea NewPageActionAreas(PageActionArea item1, PageActionArea item2) => new PageActionAreas(item1, item2);
        /// <summary>
        /// One action area: its name, its action tree and its properties, with no position array.
        /// </summary>
        public static PageActionArea NewActionArea(Identifier item1, global::Vallavan.Syntax.PageAction item2, Property item3) => new ActionArea(item1, item2, item3);

        [Serializable]
        internal sealed class _NoActionAreas : PageActionArea { public override int Tag => Tags.NoActionAreas; }
        [Serializable]
        public sealed partial class PageActionAreas : PageActionArea
        {
            /// <summary>
            /// The two joined area subtrees.
            /// </summary>
            internal readonly PageActionArea _item1;
            internal readonly PageActionArea _item2;
            public PageActionArea Item1 => _item1;
            public PageActionArea Item2 => _item2;
            internal PageActionAreas(PageActionArea item1, PageActionArea item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.PageActionAreas;
        }
        [Serializable]
        public sealed partial class ActionArea : PageActionArea
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The actions placed in this area.
            /// </summary>
            internal readonly global::Vallavan.Syntax.PageAction _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public global::Vallavan.Syntax.PageAction Item2 => _item2;
            public Property Item3 => _item3;
            internal ActionArea(Identifier item1, global::Vallavan.Syntax.PageAction item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.ActionArea;
        }

        public bool Equals(PageActionArea other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.PageActionAreas: { var a = (PageActionAreas)this; var b = (PageActionAreas)other; return global::System.Collections.Generic.EqualityComparer<PageActionArea>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<PageActionArea>.Default.Equals(a._item2, b._item2); }
                // Compares name, then the whole action tree, then properties.
                case Tags.ActionArea: { var a = (ActionArea)this; var b = (ActionArea)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.PageAction>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is PageActionArea other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares, walking the area's action tree.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.PageActionAreas: { var x = (PageActionAreas)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ActionArea: { var x = (ActionArea)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(PageActionArea a, PageActionArea b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(PageActionArea a, PageActionArea b) => !(a == b);
    }

    /// <summary>A change a page extension makes to the layout: add controls at an anchor, modify a
    /// control, or move controls.</summary>
    [Serializable]
    public abstract partial class ConcreteControlChange : IEquatable<ConcreteControlChange>
    {
        /// <summary>
        /// Tag values of the three layout changes: add, modify and move.
        /// </summary>
        public static class Tags
        {
            public const int Add = 0;
            public const int Modify = 1;
            public const int Move = 2;
        }

        public abstract int Tag { get; }
        public bool IsAdd => Tag == Tags.Add;
        public bool IsModify => Tag == Tags.Modify;
        public bool IsMove => Tag == Tags.Move;

        /// <summary>
        /// An add holds its positioning, the anchor control's name and the control tree to insert
        /// there.
        /// </summary>
        public static ConcreteControlChange NewAdd(Positioning item1, Identifier item2, PageControl item3) => new Add(item1, item2, item3);
        /// <summary>
        /// A modify names the control it changes and the properties it sets.
        /// </summary>
        public static ConcreteControlChange NewModify(Identifier item1, Property item2) => new Modify(item1, item2);
        /// <summary>
        /// A move holds its positioning, an anchor name and the list of controls moved.
        /// </summary>
        public static ConcreteControlChange NewMove(Positioning item1, Identifier item2, FSharpList<Identifier> item3) => new Move(item1, item2, item3);

        [Serializable]
        public sealed partial class Add : ConcreteControlChange
        {
            /// <summary>
            /// Where the change applies relative to the anchor.
            /// </summary>
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// The controls inserted, as a control tree that may itself hold nested groups.
            /// </summary>
            internal readonly PageControl _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public PageControl Item3 => _item3;
            internal Add(Positioning item1, Identifier item2, PageControl item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Add;
        }
        [Serializable]
        public sealed partial class Modify : ConcreteControlChange
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal Modify(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Modify;
        }
        [Serializable]
        public sealed partial class Move : ConcreteControlChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// Names of the moved controls. An F# list compares element by element in order, so
            /// moving [a; b] is unequal to moving [b; a].
            /// </summary>
            internal readonly FSharpList<Identifier> _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public FSharpList<Identifier> Item3 => _item3;
            internal Move(Positioning item1, Identifier item2, FSharpList<Identifier> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Move;
        }

        /// <summary>
        /// Same tag, then items in order; the nested Add, Modify and Move classes here are distinct
        /// from the ones in ConcreteActionChange.
        /// </summary>
        public bool Equals(ConcreteControlChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Comparing adds recurses into the inserted control tree.
                case Tags.Add: { var a = (Add)this; var b = (Add)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<PageControl>.Default.Equals(a._item3, b._item3); }
                case Tags.Modify: { var a = (Modify)this; var b = (Modify)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                // Moves compare positioning, anchor and the moved names in order.
                case Tags.Move: { var a = (Move)this; var b = (Move)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpList<Identifier>>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ConcreteControlChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Add: { var x = (Add)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Modify: { var x = (Modify)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Move: { var x = (Move)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ConcreteControlChange a, ConcreteControlChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcreteControlChange a, ConcreteControlChange b) => !(a == b);
    }

    [Serializable]
    public abstract partial class ControlChange : IEquatable<ControlChange>
    {
        /// <summary>
        /// Tag values of the layout change tree: empty, join and single change.
        /// </summary>
        public static class Tags
        {
            public const int NoControlChanges = 0;
            public const int ControlChanges = 1;
            public const int ControlChangeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoControlChanges => Tag == Tags.NoControlChanges;
        public bool IsControlChanges => Tag == Tags.ControlChanges;
        public bool IsControlChangeItem => Tag == Tags.ControlChangeItem;

        /// <summary>
        /// The empty change tree.
        /// </summary>
        public static ControlChange NoControlChanges { get; } = new _NoControlChanges();
        /// <summary>
        /// Joins two change subtrees; the nesting is part of what Equals compares.
        /// </summary>
        public static ControlChange NewControlChanges(ControlChange item1, ControlChange item2) => new ControlChanges(item1, item2);
        /// <summary>
        /// A leaf: one change plus its positions.
        /// </summary>
        public static ControlChange NewControlChangeItem(ConcreteControlChange item1, ImmutableArray<Position> item2) => new ControlChangeItem(item1, item2);

        [Serializable]
        internal sealed class _NoControlChanges : ControlChange { public override int Tag => Tags.NoControlChanges; }
        [Serializable]
        public sealed partial class ControlChanges : ControlChange
        {
            internal readonly ControlChange _item1;
            internal readonly ControlChange _item2;
            public ControlChange Item1 => _item1;
            public ControlChange Item2 => _item2;
            internal ControlChanges(ControlChange item1, ControlChange item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ControlChanges;
        }
        [Serializable]
        public sealed partial class ControlChangeItem : ControlChange
        {
            internal readonly ConcreteControlChange _item1;
            /// <summary>
            /// Positions of the change; as an ImmutableArray they compare by array instance.
            /// </summary>
            internal readonly ImmutableArray<Position> _item2;
            public ConcreteControlChange Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal ControlChangeItem(ConcreteControlChange item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ControlChangeItem;
        }

        public bool Equals(ControlChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its subtrees are equal.
                case Tags.ControlChanges: { var a = (ControlChanges)this; var b = (ControlChanges)other; return global::System.Collections.Generic.EqualityComparer<ControlChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ControlChange>.Default.Equals(a._item2, b._item2); }
                case Tags.ControlChangeItem: { var a = (ControlChangeItem)this; var b = (ControlChangeItem)other; return global::System.Collections.Generic.EqualityComparer<ConcreteControlChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                // Reached for the empty change tree, so any two such values are equal.
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ControlChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the subtrees, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.ControlChanges: { var x = (ControlChanges)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ControlChangeItem: { var x = (ControlChangeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ControlChange a, ControlChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ControlChange a, ControlChange b) => !(a == b);
    }

    /// <summary>A change a page extension makes to the actions.</summary>
    [Serializable]
    public abstract partial class ConcreteActionChange : IEquatable<ConcreteActionChange>
    {
        /// <summary>
        /// Tag values of the three action changes, parallel to the layout changes but over actions.
        /// </summary>
        public static class Tags
        {
            public const int Add = 0;
            public const int Modify = 1;
            public const int Move = 2;
        }

        public abstract int Tag { get; }
        public bool IsAdd => Tag == Tags.Add;
        public bool IsModify => Tag == Tags.Modify;
        public bool IsMove => Tag == Tags.Move;

        /// <summary>
        /// An add holds its positioning, the anchor action's name and the action tree to insert.
        /// </summary>
        public static ConcreteActionChange NewAdd(Positioning item1, Identifier item2, global::Vallavan.Syntax.PageAction item3) => new Add(item1, item2, item3);
        /// <summary>
        /// A modify names the action it changes and the properties it sets.
        /// </summary>
        public static ConcreteActionChange NewModify(Identifier item1, Property item2) => new Modify(item1, item2);
        /// <summary>
        /// A move holds its positioning, an anchor name and the list of actions moved.
        /// </summary>
        public static ConcreteActionChange NewMove(Positioning item1, Identifier item2, FSharpList<Identifier> item3) => new Move(item1, item2, item3);

        [Serializable]
        public sealed partial class Add : ConcreteActionChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// The actions inserted, as an action tree.
            /// </summary>
            internal readonly global::Vallavan.Syntax.PageAction _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public global::Vallavan.Syntax.PageAction Item3 => _item3;
            internal Add(Positioning item1, Identifier item2, global::Vallavan.Syntax.PageAction item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Add;
        }
        [Serializable]
        public sealed partial class Modify : ConcreteActionChange
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal Modify(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Modify;
        }
        [Serializable]
        public sealed partial class Move : ConcreteActionChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// Names of the moved actions; order matters to Equals.
            /// </summary>
            internal readonly FSharpList<Identifier> _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public FSharpList<Identifier> Item3 => _item3;
            internal Move(Positioning item1, Identifier item2, FSharpList<Identifier> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.Move;
        }

        /// <summary>
        /// Same tag, then items in order through the default comparer.
        /// </summary>
        public bool Equals(ConcreteActionChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Comparing adds recurses into the inserted action tree.
                case Tags.Add: { var a = (Add)this; var b = (Add)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<global::Vallavan.Syntax.PageAction>.Default.Equals(a._item3, b._item3); }
                case Tags.Modify: { var a = (Modify)this; var b = (Modify)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                case Tags.Move: { var a = (Move)this; var b = (Move)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpList<Identifier>>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ConcreteActionChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Add: { var x = (Add)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Modify: { var x = (Modify)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Move: { var x = (Move)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ConcreteActionChange a, ConcreteActionChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcreteActionChange a, ConcreteActionChange b) => !(a == b);
    }

    [Serializable]
    public abstract partial class ActionChange : IEquatable<ActionChange>
    {
        /// <summary>
        /// Tag values of the action change tree: empty, join and single change.
        /// </summary>
        public static class Tags
        {
            public const int NoActionChanges = 0;
            public const int ActionChanges = 1;
            public const int ActionChangeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoActionChanges => Tag == Tags.NoActionChanges;
        public bool IsActionChanges => Tag == Tags.ActionChanges;
        public bool IsActionChangeItem => Tag == Tags.ActionChangeItem;

        /// <summary>
        /// The empty action change tree.
        /// </summary>
        public static ActionChange NoActionChanges { get; } = new _NoActionChanges();
        /// <summary>
        /// Joins two action change subtrees; the nesting is part of what Equals compares.
        /// </summary>
        public static ActionChange NewActionChanges(ActionChange item1, ActionChange item2) => new ActionChanges(item1, item2);
        /// <summary>
        /// A leaf: one action change plus its positions.
        /// </summary>
        public static ActionChange NewActionChangeItem(ConcreteActionChange item1, ImmutableArray<Position> item2) => new ActionChangeItem(item1, item2);

        [Serializable]
        internal sealed class _NoActionChanges : ActionChange { public override int Tag => Tags.NoActionChanges; }
        [Serializable]
        public sealed partial class ActionChanges : ActionChange
        {
            internal readonly ActionChange _item1;
            internal readonly ActionChange _item2;
            public ActionChange Item1 => _item1;
            public ActionChange Item2 => _item2;
            internal ActionChanges(ActionChange item1, ActionChange item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ActionChanges;
        }
        [Serializable]
        public sealed partial class ActionChangeItem : ActionChange
        {
            internal readonly ConcreteActionChange _item1;
            /// <summary>
            /// Positions of the change; as an ImmutableArray they compare by array instance.
            /// </summary>
            internal readonly ImmutableArray<Position> _item2;
            public ConcreteActionChange Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal ActionChangeItem(ConcreteActionChange item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ActionChangeItem;
        }

        public bool Equals(ActionChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its subtrees are equal.
                case Tags.ActionChanges: { var a = (ActionChanges)this; var b = (ActionChanges)other; return global::System.Collections.Generic.EqualityComparer<ActionChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ActionChange>.Default.Equals(a._item2, b._item2); }
                case Tags.ActionChangeItem: { var a = (ActionChangeItem)this; var b = (ActionChangeItem)other; return global::System.Collections.Generic.EqualityComparer<ConcreteActionChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ActionChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the subtrees, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.ActionChanges: { var x = (ActionChanges)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ActionChangeItem: { var x = (ActionChangeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ActionChange a, ActionChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ActionChange a, ActionChange b) => !(a == b);
    }

    /// <summary>A view of a page or a page extension's change to the views.</summary>
    [Serializable]
    public abstract partial class ConcreteViewChange : IEquatable<ConcreteViewChange>
    {
        /// <summary>
        /// Tag values of the three view changes: add, modify and move.
        /// </summary>
        public static class Tags
        {
            public const int AddView = 0;
            public const int ModifyView = 1;
            public const int MoveView = 2;
        }

        public abstract int Tag { get; }
        public bool IsAddView => Tag == Tags.AddView;
        public bool IsModifyView => Tag == Tags.ModifyView;
        public bool IsMoveView => Tag == Tags.MoveView;

        /// <summary>
        /// An add holds its positioning, an anchor name and a list of views. Each tuple carries one
        /// view's name, its properties, an optional layout and its positions.
        /// </summary>
        public static ConcreteViewChange NewAddView(Positioning item1, Identifier item2, FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> item3) => new AddView(item1, item2, item3);
        /// <summary>
        /// A modify names the view it changes and the properties it sets.
        /// </summary>
        public static ConcreteViewChange NewModifyView(Identifier item1, Property item2) => new ModifyView(item1, item2);
        /// <summary>
        /// A move holds its positioning, an anchor name and the list of views moved.
        /// </summary>
        public static ConcreteViewChange NewMoveView(Positioning item1, Identifier item2, FSharpList<Identifier> item3) => new MoveView(item1, item2, item3);

        [Serializable]
        public sealed partial class AddView : ConcreteViewChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// The added views in order; a None layout is a null option.
            /// </summary>
            internal readonly FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> Item3 => _item3;
            internal AddView(Positioning item1, Identifier item2, FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.AddView;
        }
        [Serializable]
        public sealed partial class ModifyView : ConcreteViewChange
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal ModifyView(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ModifyView;
        }
        [Serializable]
        public sealed partial class MoveView : ConcreteViewChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            /// <summary>
            /// Names of the moved views; order matters to Equals.
            /// </summary>
            internal readonly FSharpList<Identifier> _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public FSharpList<Identifier> Item3 => _item3;
            internal MoveView(Positioning item1, Identifier item2, FSharpList<Identifier> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.MoveView;
        }

        public bool Equals(ConcreteViewChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Adds compare their view lists in order, tuple by tuple, so views listed in
                // another order make the adds unequal.
                case Tags.AddView: { var a = (AddView)this; var b = (AddView)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>>.Default.Equals(a._item3, b._item3); }
                case Tags.ModifyView: { var a = (ModifyView)this; var b = (ModifyView)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                case Tags.MoveView: { var a = (MoveView)this; var b = (MoveView)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpList<Identifier>>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ConcreteViewChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the same items Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.AddView: { var x = (AddView)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.ModifyView: { var x = (ModifyView)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.MoveView: { var x = (MoveView)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ConcreteViewChange a, ConcreteViewChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcreteViewChange a, ConcreteViewChange b) => !(a == b);
    }

    [Serializable]
    public abstract partial class ViewChange : IEquatable<ViewChange>
    {
        /// <summary>
        /// Tag values of the view change tree: empty, join and single change.
        /// </summary>
        public static class Tags
        {
            public const int NoViewChanges = 0;
            public const int ViewChanges = 1;
            public const int ViewChangeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoViewChanges => Tag == Tags.NoViewChanges;
        public bool IsViewChanges => Tag == Tags.ViewChanges;
        public bool IsViewChangeItem => Tag == Tags.ViewChangeItem;

        /// <summary>
        /// The empty view change tree.
        /// </summary>
        public static ViewChange NoViewChanges { get; } = new _NoViewChanges();
        /// <summary>
        /// Joins two view change subtrees; the nesting is part of what Equals compares.
        /// </summary>
        public static ViewChange NewViewChanges(ViewChange item1, ViewChange item2) => new ViewChanges(item1, item2);
        /// <summary>
        /// A leaf: one view change plus its positions.
        /// </summary>
        public static ViewChange NewViewChangeItem(ConcreteViewChange item1, ImmutableArray<Position> item2) => new ViewChangeItem(item1, item2);

        [Serializable]
        internal sealed class _NoViewChanges : ViewChange { public override int Tag => Tags.NoViewChanges; }
        [Serializable]
        public sealed partial class ViewChanges : ViewChange
        {
            internal readonly ViewChange _item1;
            internal readonly ViewChange _item2;
            public ViewChange Item1 => _item1;
            public ViewChange Item2 => _item2;
            internal ViewChanges(ViewChange item1, ViewChange item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ViewChanges;
        }
        [Serializable]
        public sealed partial class ViewChangeItem : ViewChange
        {
            internal readonly ConcreteViewChange _item1;
            internal readonly ImmutableArray<Position> _item2;
            public ConcreteViewChange Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal ViewChangeItem(ConcreteViewChange item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ViewChangeItem;
        }

        public bool Equals(ViewChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its subtrees are equal.
                case Tags.ViewChanges: { var a = (ViewChanges)this; var b = (ViewChanges)other; return global::System.Collections.Generic.EqualityComparer<ViewChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ViewChange>.Default.Equals(a._item2, b._item2); }
                case Tags.ViewChangeItem: { var a = (ViewChangeItem)this; var b = (ViewChangeItem)other; return global::System.Collections.Generic.EqualityComparer<ConcreteViewChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ViewChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the subtrees, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.ViewChanges: { var x = (ViewChanges)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.ViewChangeItem: { var x = (ViewChangeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ViewChange a, ViewChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ViewChange a, ViewChange b) => !(a == b);
    }

    [Serializable]
    public abstract partial class AnalysisViewChange : IEquatable<AnalysisViewChange>
    {
        /// <summary>
        /// Tag values of a separate tree that reuses ConcreteViewChange for its items.
        /// </summary>
        public static class Tags
        {
            public const int NoAnalysisViewChanges = 0;
            public const int AnalysisViewChanges = 1;
            public const int AnalysisViewChangeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoAnalysisViewChanges => Tag == Tags.NoAnalysisViewChanges;
        public bool IsAnalysisViewChanges => Tag == Tags.AnalysisViewChanges;
        public bool IsAnalysisViewChangeItem => Tag == Tags.AnalysisViewChangeItem;

        /// <summary>
        /// The empty analysis view change tree.
        /// </summary>
        public static AnalysisViewChange NoAnalysisViewChanges { get; } = new _NoAnalysisViewChanges();
        /// <summary>
        /// Joins two subtrees of this tree only; the subtrees cannot be ViewChange values.
        /// </summary>
        public static AnalysisViewChange NewAnalysisViewChanges(AnalysisViewChange item1, AnalysisViewChange item2) => new AnalysisViewChanges(item1, item2);
        /// <summary>
        /// A leaf: one view change plus its positions, with the same item type as ViewChange
        /// leaves.
        /// </summary>
        public static AnalysisViewChange NewAnalysisViewChangeItem(ConcreteViewChange item1, ImmutableArray<Position> item2) => new AnalysisViewChangeItem(item1, item2);

        [Serializable]
        internal sealed class _NoAnalysisViewChanges : AnalysisViewChange { public override int Tag => Tags.NoAnalysisViewChanges; }
        [Serializable]
        public sealed partial class AnalysisViewChanges : AnalysisViewChange
        {
            internal readonly AnalysisViewChange _item1;
            internal readonly AnalysisViewChange _item2;
            public AnalysisViewChange Item1 => _item1;
            public AnalysisViewChange Item2 => _item2;
            internal AnalysisViewChanges(AnalysisViewChange item1, AnalysisViewChange item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.AnalysisViewChanges;
        }
        [Serializable]
        public sealed partial class AnalysisViewChangeItem : AnalysisViewChange
        {
            internal readonly ConcreteViewChange _item1;
            internal readonly ImmutableArray<Position> _item2;
            public ConcreteViewChange Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal AnalysisViewChangeItem(ConcreteViewChange item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.AnalysisViewChangeItem;
        }

        public bool Equals(AnalysisViewChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // A join is equal when both its subtrees are equal.
                case Tags.AnalysisViewChanges: { var a = (AnalysisViewChanges)this; var b = (AnalysisViewChanges)other; return global::System.Collections.Generic.EqualityComparer<AnalysisViewChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<AnalysisViewChange>.Default.Equals(a._item2, b._item2); }
                case Tags.AnalysisViewChangeItem: { var a = (AnalysisViewChangeItem)this; var b = (AnalysisViewChangeItem)other; return global::System.Collections.Generic.EqualityComparer<ConcreteViewChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        /// <summary>
        /// A ViewChange is never equal to an AnalysisViewChange, even with the same items, because
        /// only this base type passes.
        /// </summary>
        public override bool Equals(object obj) => obj is AnalysisViewChange other && Equals(other);
        /// <summary>
        /// Hashes the tag and the subtrees, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.AnalysisViewChanges: { var x = (AnalysisViewChanges)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.AnalysisViewChangeItem: { var x = (AnalysisViewChangeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(AnalysisViewChange a, AnalysisViewChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(AnalysisViewChange a, AnalysisViewChange b) => !(a == b);
    }
}
