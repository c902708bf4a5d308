/*
 * Immutable syntax-tree nodes for the bodies of reports, report extensions, queries, xmlports and
 * dotnet packages, each written as a tagged union: an abstract base with an integer Tag, static
 * factories, and sealed nested cases whose fields are set once by an internal constructor. A list
 * type is a binary tree, so three items can be Pair(Pair(a,b),c) or Pair(a,Pair(b,c)); both hold
 * a, b, c in order, but they are different values. The types nest: a data item holds elements that
 * hold columns or further data items, a query data item holds query elements, xmlport elements
 * hold child nodes, and an assembly holds type declarations. Every union compares and hashes by
 * tag and then field by field through the default comparers, walking the whole subtree on each
 * call unless both sides are the same instance. The six records above get the same structural
 * equality from the record rules, and their ImmutableArray positions compare by array instance.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    // The bodies of reports, report extensions, queries, xmlports and dotnet packages, in the
    // shape the app's folds take them (a list is a union of none, a pair, and one item; a section
    // is a record of its content and its positions).

    /// <summary>A report's dataset section: its data items.</summary>
    [Serializable]
    public sealed record DataSet(ReportDataItems Item1, ImmutableArray<Position> Item2);
    /// <summary>A report's rendering section: its layouts.</summary>
    [Serializable]
    public sealed record Rendering(ReportLayout Item1, ImmutableArray<Position> Item2);
    /// <summary>A report's labels section.</summary>
    [Serializable]
    public sealed record Labels(ReportLabel Item1, ImmutableArray<Position> Item2);
    /// <summary>A report extension's dataset section: its changes to the data set.</summary>
    [Serializable]
    public sealed record DataSetChanges(DataSetChange Item1, ImmutableArray<Position> Item2);
    /// <summary>A query's elements section.</summary>
    [Serializable]
    public sealed record QueryElements(QueryElement Item1, ImmutableArray<Position> Item2);
    /// <summary>An xmlport's schema section.</summary>
    [Serializable]
    public sealed record XmlPortSchema(XmlPortNode Item1, ImmutableArray<Position> Item2);

    /// <summary>A report's data items: none, two lists in order, or one data item (name, table, nested columns and data items, properties, positions).</summary>
    [Serializable]
    public abstract partial class ReportDataItems : IEquatable<ReportDataItems>
    {
        /// <summary>
        /// Tag values for the three cases. Each nested case's Tag override returns one of these,
        /// and the Is* properties and both switches below branch on them, so a new case needs its
        /// own constant and an arm in Equals and GetHashCode alike.
        /// </summary>
        public static class Tags
        {
            /// <summary>
            /// Zero marks the empty list; GetHashCode of that case adds nothing but this value, so
            /// every empty list hashes the same.
            /// </summary>
            public const int NoDataItems = 0;
            public const int DataItems = 1;
            public const int DataItem = 2;
        }

        /// <summary>
        /// Each concrete case answers with a fixed constant. Equals casts both sides once their
        /// tags match, so a subclass must return a tag unique to its class or those casts throw
        /// InvalidCastException.
        /// </summary>
        public abstract int Tag { get; }
        public bool IsNoDataItems => Tag == Tags.NoDataItems;
        public bool IsDataItems => Tag == Tags.DataItems;
        public bool IsDataItem => Tag == Tags.DataItem;

        /// <summary>
        /// One shared empty instance. Code outside the assembly has to use it because the empty
        /// class is internal. Equals does not depend on identity here: any two objects of the empty
        /// case are equal through the default arm.
        /// </summary>
        public static ReportDataItems NoDataItems { get; } = new _NoDataItems();
        /// <summary>
        /// Joins two lists in order without flattening them. NewDataItems(NoDataItems, x) makes a
        /// new pair node that does not equal x, since Equals compares tree shape and not the flat
        /// sequence of items.
        /// </summary>
        public static ReportDataItems NewDataItems(ReportDataItems item1, ReportDataItems item2) => new DataItems(item1, item2);
        /// <summary>
        /// Builds one data item. The element list in item3 can hold further ReportDataItems, which
        /// is how nesting below a data item is represented. No argument is checked for null; a null
        /// field simply compares and hashes as null.
        /// </summary>
        public static ReportDataItems NewDataItem(Identifier item1, ObjectReference item2, ReportDataItemElement item3, Property item4, ImmutableArray<Position> item5) => new DataItem(item1, item2, item3, item4, item5);

        /// <summary>
        /// The empty case carries no fields, so its Tag is all that Equals and GetHashCode look at.
        /// </summary>
        [Serializable]
        internal sealed class _NoDataItems : ReportDataItems { public override int Tag => Tags.NoDataItems; }
        [Serializable]
        public sealed partial class DataItems : ReportDataItems
        {
            /// <summary>
            /// Left sub-list, whose items come before those of the right one. Either side may
            /// itself be a pair, the empty list or a single data item.
            /// </summary>
            internal readonly ReportDataItems _item1;
            internal readonly ReportDataItems _item2;
            public ReportDataItems Item1 => _item1;
            public ReportDataItems Item2 => _item2;
            internal DataItems(ReportDataItems item1, ReportDataItems item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DataItems;
        }
        [Serializable]
        public sealed partial class DataItem : ReportDataItems
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The table the data item reads, as an ObjectReference, so it may be given by id or by
            /// name. Its equality compares object type and then the reference, and an id reference
            /// never equals a name reference.
            /// </summary>
            internal readonly ObjectReference _item2;
            /// <summary>
            /// The data item's content. Its entries are columns or further nested data items, so
            /// this is where the recursive structure continues downward.
            /// </summary>
            internal readonly ReportDataItemElement _item3;
            internal readonly Property _item4;
            /// <summary>
            /// Positions take part in equality through ImmutableArray's own Equals, which asks
            /// whether both wrap the same array instance rather than comparing the elements one by
            /// one.
            /// </summary>
            internal readonly ImmutableArray<Position> _item5;
            public Identifier Item1 => _item1;
            public ObjectReference Item2 => _item2;
            public ReportDataItemElement Item3 => _item3;
            public Property Item4 => _item4;
            public ImmutableArray<Position> Item5 => _item5;
            /// <summary>
            /// Internal, so code outside the assembly creates data items only through NewDataItem.
            /// The fields are readonly and set once here, so a node never changes after
            /// construction and can be shared between trees.
            /// </summary>
            internal DataItem(Identifier item1, ObjectReference item2, ReportDataItemElement item3, Property item4, ImmutableArray<Position> item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.DataItem;
        }

        /// <summary>
        /// Structural equality: same instance first, then the same Tag, then a field-by-field
        /// comparison for that tag's case. Pairs recurse into both children, so comparing two large
        /// lists walks them in full unless they share subtrees by reference.
        /// </summary>
        public bool Equals(ReportDataItems other)
        {
            // The identity shortcut lets a shared subtree compare equal without being walked, and
            // it also covers a comparison with itself.
            if (ReferenceEquals(this, other)) return true;
            // A tag mismatch settles inequality before any cast is made. The casts below depend on
            // it: equal tags mean both objects are the same nested class.
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Pair equality depends on shape: item1 is compared with item1 and item2 with
                // item2. So Pair(Pair(a,b),c) and Pair(a,Pair(b,c)) are unequal.
                // EqualityComparer.Default accepts a null child on either side without throwing.
                case Tags.DataItems: { var a = (DataItems)this; var b = (DataItems)other; return global::System.Collections.Generic.EqualityComparer<ReportDataItems>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportDataItems>.Default.Equals(a._item2, b._item2); }
                // Every field takes part, positions included, so two data items with the same
                // name, table, content and properties but separate position arrays compare
                // unequal. The && chain stops at the first field that differs.
                case Tags.DataItem: { var a = (DataItem)this; var b = (DataItem)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ObjectReference>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ReportDataItemElement>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item5, b._item5); }
                // Only the empty case arrives here. It has no fields, so matching tags are enough
                // to call the two equal.
                default: return true;
            }
        }
        /// <summary>
        /// Null, and any argument that is not a ReportDataItems, gives false. A ReportDataItems
        /// argument goes to the typed Equals above.
        /// </summary>
        public override bool Equals(object obj) => obj is ReportDataItems other && Equals(other);
        /// <summary>
        /// Mirrors Equals: the tag is added first, then the same fields in the same order, so
        /// objects that Equals calls equal get equal hashes. The hash is recomputed through the
        /// whole tree on every call; nothing is cached.
        /// </summary>
        public override int GetHashCode()
        {
            // System.HashCode is seeded randomly per process, so these values differ between runs
            // and must not be stored or compared across processes.
            var h = new HashCode();
            // Hashing the tag first keeps cases with similar fields apart, and for the empty list
            // it is the whole hash.
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.DataItems: { var x = (DataItems)this; h.Add(x._item1); h.Add(x._item2); break; }
                // ImmutableArray hashes the array it wraps by reference, which matches the
                // instance comparison Equals uses for the positions.
                case Tags.DataItem: { var x = (DataItem)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Both operators route through Equals. A null left operand equals only a null right one,
        /// and a non-null left with a null right reaches Equals, which returns false, so neither
        /// case throws.
        /// </summary>
        public static bool operator ==(ReportDataItems a, ReportDataItems b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportDataItems a, ReportDataItems b) => !(a == b);
    }

    /// <summary>A data item's columns: none, two lists in order, or one column (name, source expression, properties, the expression's position, positions).</summary>
    [Serializable]
    public abstract partial class ReportColumns : IEquatable<ReportColumns>
    {
        /// <summary>
        /// Same three-way scheme as the data item list. Column's constant must stay apart from
        /// Columns' because Equals casts on a tag match.
        /// </summary>
        public static class Tags
        {
            public const int NoColumns = 0;
            public const int Columns = 1;
            public const int Column = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoColumns => Tag == Tags.NoColumns;
        public bool IsColumns => Tag == Tags.Columns;
        public bool IsColumn => Tag == Tags.Column;

        /// <summary>
        /// Shared empty column list. Empty lists that do not share this instance still compare
        /// equal through the default arm of Equals.
        /// </summary>
        public static ReportColumns NoColumns { get; } = new _NoColumns();
        /// <summary>
        /// Concatenation keeps order, with item1's columns first. NewColumns(NewColumns(c1, c2),
        /// c3) holds c1, c2, c3, but it does not equal NewColumns(c1, NewColumns(c2, c3)).
        /// </summary>
        public static ReportColumns NewColumns(ReportColumns item1, ReportColumns item2) => new Columns(item1, item2);
        /// <summary>
        /// Unlike a data item, a column has a single Position of its own in item4 as well as the
        /// position array in item5. Both take part in equality.
        /// </summary>
        public static ReportColumns NewColumn(Identifier item1, Expression item2, Property item3, Position item4, ImmutableArray<Position> item5) => new Column(item1, item2, item3, item4, item5);

        [Serializable]
        internal sealed class _NoColumns : ReportColumns { public override int Tag => Tags.NoColumns; }
        [Serializable]
        public sealed partial class Columns : ReportColumns
        {
            internal readonly ReportColumns _item1;
            internal readonly ReportColumns _item2;
            public ReportColumns Item1 => _item1;
            public ReportColumns Item2 => _item2;
            internal Columns(ReportColumns item1, ReportColumns item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Columns;
        }
        [Serializable]
        public sealed partial class Column : ReportColumns
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The source expression the column takes its value from. Equals defers to Expression's
            /// own equality, so how two columns compare on this field is decided by that type.
            /// </summary>
            internal readonly Expression _item2;
            internal readonly Property _item3;
            /// <summary>
            /// A single Position value, compared through EqualityComparer&lt;Position&gt;.Default,
            /// which uses Position's own Equals rather than identity unless Position defines none.
            /// </summary>
            internal readonly Position _item4;
            internal readonly ImmutableArray<Position> _item5;
            public Identifier Item1 => _item1;
            public Expression Item2 => _item2;
            public Property Item3 => _item3;
            public Position Item4 => _item4;
            public ImmutableArray<Position> Item5 => _item5;
            /// <summary>
            /// Internal, like every case constructor here, so columns come only from NewColumn and
            /// never change after construction.
            /// </summary>
            internal Column(Identifier item1, Expression item2, Property item3, Position item4, ImmutableArray<Position> item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.Column;
        }

        /// <summary>
        /// Same algorithm as ReportDataItems.Equals, applied to columns. Nested column lists
        /// recurse only through the Columns pair case; a single Column holds no further columns.
        /// </summary>
        public bool Equals(ReportColumns other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Columns: { var a = (Columns)this; var b = (Columns)other; return global::System.Collections.Generic.EqualityComparer<ReportColumns>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportColumns>.Default.Equals(a._item2, b._item2); }
                // Checks run name, expression, properties, expression position, then positions.
                // Changing the order changes which comparisons run before a mismatch, never the
                // result.
                case Tags.Column: { var a = (Column)this; var b = (Column)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Position>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item5, b._item5); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReportColumns other && Equals(other);
        /// <summary>
        /// Tag then fields, matching Equals, so a column list works as a key in a HashSet or
        /// Dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Columns: { var x = (Columns)this; h.Add(x._item1); h.Add(x._item2); break; }
                // The fields hashed must be a subset of those Equals compares, or equal objects
                // could hash differently. Here they are the same five.
                case Tags.Column: { var x = (Column)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Inequality is the negation of ==, so it inherits the same null handling and the same
        /// shape-sensitive comparison of pairs.
        /// </summary>
        public static bool operator ==(ReportColumns a, ReportColumns b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportColumns a, ReportColumns b) => !(a == b);
    }

    /// <summary>What a data item holds: its columns or its nested data items.</summary>
    [Serializable]
    public abstract partial class ReportElement : IEquatable<ReportElement>
    {
        /// <summary>
        /// Two cases and no empty one: an element always holds either a column list or a data item
        /// list, though the list inside may be empty.
        /// </summary>
        public static class Tags
        {
            public const int ColumnElement = 0;
            public const int DataItemElement = 1;
        }

        public abstract int Tag { get; }
        public bool IsColumnElement => Tag == Tags.ColumnElement;
        public bool IsDataItemElement => Tag == Tags.DataItemElement;

        /// <summary>
        /// Wraps a whole column list as one element of a data item; a data item whose columns are
        /// written in several places can hold several such elements.
        /// </summary>
        public static ReportElement NewColumnElement(ReportColumns item) => new ColumnElement(item);
        /// <summary>
        /// Wraps a data item list. This closes the cycle from ReportDataItems to
        /// ReportDataItemElement to ReportElement and back to ReportDataItems, which lets data
        /// items nest to any depth.
        /// </summary>
        public static ReportElement NewDataItemElement(ReportDataItems item) => new DataItemElement(item);

        [Serializable]
        public sealed partial class ColumnElement : ReportElement
        {
            internal readonly ReportColumns _item;
            public ReportColumns Item => _item;
            internal ColumnElement(ReportColumns item)
            {
                this._item = item;
            }
            public override int Tag => Tags.ColumnElement;
        }
        [Serializable]
        public sealed partial class DataItemElement : ReportElement
        {
            internal readonly ReportDataItems _item;
            public ReportDataItems Item => _item;
            internal DataItemElement(ReportDataItems item)
            {
                this._item = item;
            }
            public override int Tag => Tags.DataItemElement;
        }

        /// <summary>
        /// Each case compares its single wrapped list, so an element holding an empty column list
        /// and one holding an empty data item list are unequal: their tags differ.
        /// </summary>
        public bool Equals(ReportElement other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.ColumnElement: { var a = (ColumnElement)this; var b = (ColumnElement)other; return global::System.Collections.Generic.EqualityComparer<ReportColumns>.Default.Equals(a._item, b._item); }
                case Tags.DataItemElement: { var a = (DataItemElement)this; var b = (DataItemElement)other; return global::System.Collections.Generic.EqualityComparer<ReportDataItems>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReportElement other && Equals(other);
        /// <summary>
        /// The hash is the tag plus the wrapped list's hash, and that in turn walks the entire list
        /// tree below it.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.ColumnElement: { var x = (ColumnElement)this; h.Add(x._item); break; }
                case Tags.DataItemElement: { var x = (DataItemElement)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Operators route through Equals, with null equal only to null.
        /// </summary>
        public static bool operator ==(ReportElement a, ReportElement b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportElement a, ReportElement b) => !(a == b);
    }

    /// <summary>The elements inside a data item, in source order.</summary>
    [Serializable]
    public abstract partial class ReportDataItemElement : IEquatable<ReportDataItemElement>
    {
        /// <summary>
        /// List of elements inside a data item, built from the same empty, pair and item scheme.
        /// Here the item case is named Element and wraps one ReportElement.
        /// </summary>
        public static class Tags
        {
            public const int NoDataItemElements = 0;
            public const int DataItemElements = 1;
            public const int Element = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoDataItemElements => Tag == Tags.NoDataItemElements;
        public bool IsDataItemElements => Tag == Tags.DataItemElements;
        public bool IsElement => Tag == Tags.Element;

        /// <summary>
        /// Element list with no entries. Every object of this case equals every other through
        /// Equals' default arm.
        /// </summary>
        public static ReportDataItemElement NoDataItemElements { get; } = new _NoDataItemElements();
        /// <summary>
        /// Order-preserving join. A data item body with a column group followed by nested data
        /// items can be NewDataItemElements(NewElement(columns), NewElement(dataItems)), where each
        /// argument is a ReportElement wrapped by NewElement.
        /// </summary>
        public static ReportDataItemElement NewDataItemElements(ReportDataItemElement item1, ReportDataItemElement item2) => new DataItemElements(item1, item2);
        /// <summary>
        /// Lifts one element into a single-entry list so it can be joined with others by
        /// NewDataItemElements.
        /// </summary>
        public static ReportDataItemElement NewElement(ReportElement item) => new Element(item);

        [Serializable]
        internal sealed class _NoDataItemElements : ReportDataItemElement { public override int Tag => Tags.NoDataItemElements; }
        [Serializable]
        public sealed partial class DataItemElements : ReportDataItemElement
        {
            internal readonly ReportDataItemElement _item1;
            internal readonly ReportDataItemElement _item2;
            public ReportDataItemElement Item1 => _item1;
            public ReportDataItemElement Item2 => _item2;
            internal DataItemElements(ReportDataItemElement item1, ReportDataItemElement item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DataItemElements;
        }
        [Serializable]
        public sealed partial class Element : ReportDataItemElement
        {
            internal readonly ReportElement _item;
            public ReportElement Item => _item;
            internal Element(ReportElement item)
            {
                this._item = item;
            }
            public override int Tag => Tags.Element;
        }

        /// <summary>
        /// Compares the pair tree node by node. An Element compares its wrapped ReportElement,
        /// which recurses on into column or data item lists, so equality here covers everything
        /// nested below.
        /// </summary>
        public bool Equals(ReportDataItemElement other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                // Both children must match in place, so a list with an extra pair node around an
                // empty side is a different value even though it holds the same items.
                case Tags.DataItemElements: { var a = (DataItemElements)this; var b = (DataItemElements)other; return global::System.Collections.Generic.EqualityComparer<ReportDataItemElement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportDataItemElement>.Default.Equals(a._item2, b._item2); }
                case Tags.Element: { var a = (Element)this; var b = (Element)other; return global::System.Collections.Generic.EqualityComparer<ReportElement>.Default.Equals(a._item, b._item); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReportDataItemElement other && Equals(other);
        /// <summary>
        /// Tag-first hash. The empty case contributes only its tag, 0, and the others add their
        /// children in the order Equals compares them.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.DataItemElements: { var x = (DataItemElements)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Element: { var x = (Element)this; h.Add(x._item); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ReportDataItemElement a, ReportDataItemElement b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportDataItemElement a, ReportDataItemElement b) => !(a == b);
    }

    /// <summary>A report's rendering layouts: none, two lists in order, or one layout (name, properties).</summary>
    [Serializable]
    public abstract partial class ReportLayout : IEquatable<ReportLayout>
    {
        /// <summary>
        /// Layout list tags. The item case, Layout, carries only a name and properties, with no
        /// positions.
        /// </summary>
        public static class Tags
        {
            public const int NoLayouts = 0;
            public const int Layouts = 1;
            public const int Layout = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoLayouts => Tag == Tags.NoLayouts;
        public bool IsLayouts => Tag == Tags.Layouts;
        public bool IsLayout => Tag == Tags.Layout;

        /// <summary>
        /// Shared empty layout list, for a rendering section that declares no layouts.
        /// </summary>
        public static ReportLayout NoLayouts { get; } = new _NoLayouts();
        /// <summary>
        /// Order-preserving join of two layout lists; the tree may be unbalanced, and its shape is
        /// part of its equality.
        /// </summary>
        public static ReportLayout NewLayouts(ReportLayout item1, ReportLayout item2) => new Layouts(item1, item2);
        /// <summary>
        /// Holds no position array, unlike most item cases in this file, so two layouts with equal
        /// name and properties compare equal wherever they were written.
        /// </summary>
        public static ReportLayout NewLayout(Identifier item1, Property item2) => new Layout(item1, item2);

        [Serializable]
        internal sealed class _NoLayouts : ReportLayout { public override int Tag => Tags.NoLayouts; }
        [Serializable]
        public sealed partial class Layouts : ReportLayout
        {
            internal readonly ReportLayout _item1;
            internal readonly ReportLayout _item2;
            public ReportLayout Item1 => _item1;
            public ReportLayout Item2 => _item2;
            internal Layouts(ReportLayout item1, ReportLayout item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Layouts;
        }
        [Serializable]
        public sealed partial class Layout : ReportLayout
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal Layout(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Layout;
        }

        /// <summary>
        /// Same structure as the other list Equals methods. The Layout arm compares only name and
        /// properties, since those are its only fields.
        /// </summary>
        public bool Equals(ReportLayout other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Layouts: { var a = (Layouts)this; var b = (Layouts)other; return global::System.Collections.Generic.EqualityComparer<ReportLayout>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportLayout>.Default.Equals(a._item2, b._item2); }
                case Tags.Layout: { var a = (Layout)this; var b = (Layout)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReportLayout other && Equals(other);
        /// <summary>
        /// Hashes the tag and, for a Layout, only its name and properties, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Layouts: { var x = (Layouts)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Layout: { var x = (Layout)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ReportLayout a, ReportLayout b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportLayout a, ReportLayout b) => !(a == b);
    }

    /// <summary>A report's labels: none, two lists in order, a label (name, text, its attributes, positions) or a multi-language label.</summary>
    [Serializable]
    public abstract partial class ReportLabel : IEquatable<ReportLabel>
    {
        /// <summary>
        /// Four tags: next to empty, pair and a plain label, a MultiLanguageLabel carries a list of
        /// identifier/string entries in place of one text.
        /// </summary>
        public static class Tags
        {
            public const int NoLabels = 0;
            public const int ReportLabels = 1;
            public const int Label = 2;
            public const int MultiLanguageLabel = 3;
        }

        public abstract int Tag { get; }
        public bool IsNoLabels => Tag == Tags.NoLabels;
        public bool IsReportLabels => Tag == Tags.ReportLabels;
        public bool IsLabel => Tag == Tags.Label;
        public bool IsMultiLanguageLabel => Tag == Tags.MultiLanguageLabel;

        /// <summary>
        /// Shared empty label list, for a labels section with no entries.
        /// </summary>
        public static ReportLabel NoLabels { get; } = new _NoLabels();
        /// <summary>
        /// Joins two label lists in order, the same unflattened tree as the other lists.
        /// </summary>
        public static ReportLabel NewReportLabels(ReportLabel item1, ReportLabel item2) => new ReportLabels(item1, item2);
        /// <summary>
        /// item2 is the label text as a plain string and item3 an optional LabelAttributes. Passing
        /// null for item3 is how F# represents None, and Equals and GetHashCode accept it.
        /// </summary>
        public static ReportLabel NewLabel(Identifier item1, string item2, FSharpOption<LabelAttributes> item3, ImmutableArray<Position> item4) => new Label(item1, item2, item3, item4);
        /// <summary>
        /// The entries are an F# list, which compares and hashes element by element, unlike the
        /// ImmutableArray positions next to it.
        /// </summary>
        public static ReportLabel NewMultiLanguageLabel(Identifier item1, FSharpList<IdentifierEqualsString> item2, ImmutableArray<Position> item3) => new MultiLanguageLabel(item1, item2, item3);

        [Serializable]
        internal sealed class _NoLabels : ReportLabel { public override int Tag => Tags.NoLabels; }
        [Serializable]
        public sealed partial class ReportLabels : ReportLabel
        {
            internal readonly ReportLabel _item1;
            internal readonly ReportLabel _item2;
            public ReportLabel Item1 => _item1;
            public ReportLabel Item2 => _item2;
            internal ReportLabels(ReportLabel item1, ReportLabel item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.ReportLabels;
        }
        [Serializable]
        public sealed partial class Label : ReportLabel
        {
            internal readonly Identifier _item1;
            /// <summary>
            /// The text is compared with the default string comparer, which is ordinal and
            /// case-sensitive, so labels differing only in letter case are unequal.
            /// </summary>
            internal readonly string _item2;
            internal readonly FSharpOption<LabelAttributes> _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Identifier Item1 => _item1;
            public string Item2 => _item2;
            public FSharpOption<LabelAttributes> Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal Label(Identifier item1, string item2, FSharpOption<LabelAttributes> item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.Label;
        }
        [Serializable]
        public sealed partial class MultiLanguageLabel : ReportLabel
        {
            internal readonly Identifier _item1;
            internal readonly FSharpList<IdentifierEqualsString> _item2;
            internal readonly ImmutableArray<Position> _item3;
            public Identifier Item1 => _item1;
            public FSharpList<IdentifierEqualsString> Item2 => _item2;
            public ImmutableArray<Position> Item3 => _item3;
            internal MultiLanguageLabel(Identifier item1, FSharpList<IdentifierEqualsString> item2, ImmutableArray<Position> item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.MultiLanguageLabel;
        }

        /// <summary>
        /// A label equals only a label with the same tag. A Label and a MultiLanguageLabel with the
        /// same name are unequal whatever their text.
        /// </summary>
        public bool Equals(ReportLabel other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.ReportLabels: { var a = (ReportLabels)this; var b = (ReportLabels)other; return global::System.Collections.Generic.EqualityComparer<ReportLabel>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportLabel>.Default.Equals(a._item2, b._item2); }
                // Text comparison is ordinal. The optional attributes compare through
                // FSharpOption's own equality, where None equals only None and Some compares the
                // attributes inside.
                case Tags.Label: { var a = (Label)this; var b = (Label)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpOption<LabelAttributes>>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                // The entry list compares in order, so the same identifier/string entries listed
                // in another order make unequal labels.
                case Tags.MultiLanguageLabel: { var a = (MultiLanguageLabel)this; var b = (MultiLanguageLabel)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpList<IdentifierEqualsString>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item3, b._item3); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ReportLabel other && Equals(other);
        /// <summary>
        /// For a Label the hash includes text and attributes; for a MultiLanguageLabel it includes
        /// the F# list, whose hash combines its elements.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.ReportLabels: { var x = (ReportLabels)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Label: { var x = (Label)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.MultiLanguageLabel: { var x = (MultiLanguageLabel)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ReportLabel a, ReportLabel b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ReportLabel a, ReportLabel b) => !(a == b);
    }

    /// <summary>One change a report extension makes to the data set: columns added to a data item, data items added next to another, or an element's properties changed.</summary>
    [Serializable]
    public abstract partial class ConcreteDataSetChange : IEquatable<ConcreteDataSetChange>
    {
        /// <summary>
        /// No empty or pair case: tags start with AddColumns at zero, and every object is one
        /// concrete change. Lists of changes are built by DataSetChange, which wraps these one at a
        /// time.
        /// </summary>
        public static class Tags
        {
            public const int AddColumns = 0;
            public const int AddDataItems = 1;
            public const int Modify = 2;
        }

        public abstract int Tag { get; }
        public bool IsAddColumns => Tag == Tags.AddColumns;
        public bool IsAddDataItems => Tag == Tags.AddDataItems;
        public bool IsModify => Tag == Tags.Modify;

        /// <summary>
        /// item1 names the data item the columns are added to, and item2 is a full column list,
        /// which may itself be empty or a tree of pairs.
        /// </summary>
        public static ConcreteDataSetChange NewAddColumns(Identifier item1, ReportColumns item2) => new AddColumns(item1, item2);
        /// <summary>
        /// The Positioning value and the identifier together say where the new data items go
        /// relative to an existing one; item3 is an ordinary data item list.
        /// </summary>
        public static ConcreteDataSetChange NewAddDataItems(Positioning item1, Identifier item2, ReportDataItems item3) => new AddDataItems(item1, item2, item3);
        /// <summary>
        /// Names the element to change and gives the properties applied to it.
        /// </summary>
        public static ConcreteDataSetChange NewModify(Identifier item1, Property item2) => new Modify(item1, item2);

        [Serializable]
        public sealed partial class AddColumns : ConcreteDataSetChange
        {
            internal readonly Identifier _item1;
            internal readonly ReportColumns _item2;
            public Identifier Item1 => _item1;
            public ReportColumns Item2 => _item2;
            internal AddColumns(Identifier item1, ReportColumns item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.AddColumns;
        }
        [Serializable]
        public sealed partial class AddDataItems : ConcreteDataSetChange
        {
            internal readonly Positioning _item1;
            internal readonly Identifier _item2;
            internal readonly ReportDataItems _item3;
            public Positioning Item1 => _item1;
            public Identifier Item2 => _item2;
            public ReportDataItems Item3 => _item3;
            internal AddDataItems(Positioning item1, Identifier item2, ReportDataItems item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.AddDataItems;
        }
        [Serializable]
        public sealed partial class Modify : ConcreteDataSetChange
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

        /// <summary>
        /// Each case compares its own fields. A Modify and an AddColumns for the same identifier
        /// are unequal because their tags differ.
        /// </summary>
        public bool Equals(ConcreteDataSetChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.AddColumns: { var a = (AddColumns)this; var b = (AddColumns)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ReportColumns>.Default.Equals(a._item2, b._item2); }
                // Positioning is compared first with its default comparer, so two additions with
                // the same anchor and data items but a different Positioning are unequal.
                case Tags.AddDataItems: { var a = (AddDataItems)this; var b = (AddDataItems)other; return global::System.Collections.Generic.EqualityComparer<Positioning>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<ReportDataItems>.Default.Equals(a._item3, b._item3); }
                case Tags.Modify: { var a = (Modify)this; var b = (Modify)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is ConcreteDataSetChange other && Equals(other);
        /// <summary>
        /// Tag first, then the same fields Equals checks, case by case.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.AddColumns: { var x = (AddColumns)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.AddDataItems: { var x = (AddDataItems)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.Modify: { var x = (Modify)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(ConcreteDataSetChange a, ConcreteDataSetChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ConcreteDataSetChange a, ConcreteDataSetChange b) => !(a == b);
    }

    /// <summary>A report extension's data set changes: none, two lists in order, or one change with its positions.</summary>
    [Serializable]
    public abstract partial class DataSetChange : IEquatable<DataSetChange>
    {
        /// <summary>
        /// The list form of dataset changes. Its item case pairs one ConcreteDataSetChange with
        /// positions, which keeps the positions outside the concrete change.
        /// </summary>
        public static class Tags
        {
            public const int NoDataSetChanges = 0;
            public const int DataSetChangePair = 1;
            public const int DataSetChangeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoDataSetChanges => Tag == Tags.NoDataSetChanges;
        public bool IsDataSetChangePair => Tag == Tags.DataSetChangePair;
        public bool IsDataSetChangeItem => Tag == Tags.DataSetChangeItem;

        /// <summary>
        /// Shared empty change list, for a report extension dataset section with no changes.
        /// </summary>
        public static DataSetChange NoDataSetChanges { get; } = new _NoDataSetChanges();
        /// <summary>
        /// Joins in order, so changes in item1 come before those in item2; the resulting tree may
        /// be unbalanced.
        /// </summary>
        public static DataSetChange NewDataSetChangePair(DataSetChange item1, DataSetChange item2) => new DataSetChangePair(item1, item2);
        /// <summary>
        /// Positions stay on this wrapper. Two identical concrete changes at different places
        /// compare equal as ConcreteDataSetChange, but as items here they are unequal unless both
        /// wrap the same position array.
        /// </summary>
        public static DataSetChange NewDataSetChangeItem(ConcreteDataSetChange item1, ImmutableArray<Position> item2) => new DataSetChangeItem(item1, item2);

        [Serializable]
        internal sealed class _NoDataSetChanges : DataSetChange { public override int Tag => Tags.NoDataSetChanges; }
        [Serializable]
        public sealed partial class DataSetChangePair : DataSetChange
        {
            internal readonly DataSetChange _item1;
            internal readonly DataSetChange _item2;
            public DataSetChange Item1 => _item1;
            public DataSetChange Item2 => _item2;
            internal DataSetChangePair(DataSetChange item1, DataSetChange item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DataSetChangePair;
        }
        [Serializable]
        public sealed partial class DataSetChangeItem : DataSetChange
        {
            internal readonly ConcreteDataSetChange _item1;
            internal readonly ImmutableArray<Position> _item2;
            public ConcreteDataSetChange Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal DataSetChangeItem(ConcreteDataSetChange item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.DataSetChangeItem;
        }

        /// <summary>
        /// Pair and item cases compare their fields; two empty lists are equal through the default
        /// arm.
        /// </summary>
        public bool Equals(DataSetChange other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.DataSetChangePair: { var a = (DataSetChangePair)this; var b = (DataSetChangePair)other; return global::System.Collections.Generic.EqualityComparer<DataSetChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<DataSetChange>.Default.Equals(a._item2, b._item2); }
                // The concrete change is compared first and the positions only if it matches,
                // through ImmutableArray's instance comparison.
                case Tags.DataSetChangeItem: { var a = (DataSetChangeItem)this; var b = (DataSetChangeItem)other; return global::System.Collections.Generic.EqualityComparer<ConcreteDataSetChange>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is DataSetChange other && Equals(other);
        /// <summary>
        /// Same tag-first hashing as the other lists; the positions' hash is that of the wrapped
        /// array reference.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.DataSetChangePair: { var x = (DataSetChangePair)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.DataSetChangeItem: { var x = (DataSetChangeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(DataSetChange a, DataSetChange b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DataSetChange a, DataSetChange b) => !(a == b);
    }

    /// <summary>A query's elements: none, two lists in order, or one element with its positions.</summary>
    [Serializable]
    public abstract partial class QueryElement : IEquatable<QueryElement>
    {
        /// <summary>
        /// Query element list: empty, pair, or an item wrapping one AbstractQueryElement with its
        /// positions, the same shape as DataSetChange.
        /// </summary>
        public static class Tags
        {
            public const int NoQueryElements = 0;
            public const int QueryElementPair = 1;
            public const int QueryElementItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoQueryElements => Tag == Tags.NoQueryElements;
        public bool IsQueryElementPair => Tag == Tags.QueryElementPair;
        public bool IsQueryElementItem => Tag == Tags.QueryElementItem;

        /// <summary>
        /// Shared empty element list, for a query or a query data item with no elements.
        /// </summary>
        public static QueryElement NoQueryElements { get; } = new _NoQueryElements();
        /// <summary>
        /// Order-preserving join; the element tree's shape is part of its equality.
        /// </summary>
        public static QueryElement NewQueryElementPair(QueryElement item1, QueryElement item2) => new QueryElementPair(item1, item2);
        /// <summary>
        /// Wraps one query element with its positions so it can take part in a list.
        /// </summary>
        public static QueryElement NewQueryElementItem(AbstractQueryElement item1, ImmutableArray<Position> item2) => new QueryElementItem(item1, item2);

        [Serializable]
        internal sealed class _NoQueryElements : QueryElement { public override int Tag => Tags.NoQueryElements; }
        [Serializable]
        public sealed partial class QueryElementPair : QueryElement
        {
            internal readonly QueryElement _item1;
            internal readonly QueryElement _item2;
            public QueryElement Item1 => _item1;
            public QueryElement Item2 => _item2;
            internal QueryElementPair(QueryElement item1, QueryElement item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.QueryElementPair;
        }
        [Serializable]
        public sealed partial class QueryElementItem : QueryElement
        {
            internal readonly AbstractQueryElement _item1;
            internal readonly ImmutableArray<Position> _item2;
            public AbstractQueryElement Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal QueryElementItem(AbstractQueryElement item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.QueryElementItem;
        }

        /// <summary>
        /// Pairs compare child by child and items compare the element and its positions. Comparing
        /// a nested query data item recurses back into this method through its element list.
        /// </summary>
        public bool Equals(QueryElement other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.QueryElementPair: { var a = (QueryElementPair)this; var b = (QueryElementPair)other; return global::System.Collections.Generic.EqualityComparer<QueryElement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<QueryElement>.Default.Equals(a._item2, b._item2); }
                case Tags.QueryElementItem: { var a = (QueryElementItem)this; var b = (QueryElementItem)other; return global::System.Collections.Generic.EqualityComparer<AbstractQueryElement>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is QueryElement other && Equals(other);
        /// <summary>
        /// Tag-first hash; an item case adds the element, whose own hash may walk a nested element
        /// list.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.QueryElementPair: { var x = (QueryElementPair)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.QueryElementItem: { var x = (QueryElementItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(QueryElement a, QueryElement b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(QueryElement a, QueryElement b) => !(a == b);
    }

    /// <summary>One query element: a data item (name, table, nested elements, properties), a column (name, the data item field it reads, properties) or a filter (name, field, properties).</summary>
    [Serializable]
    public abstract partial class AbstractQueryElement : IEquatable<AbstractQueryElement>
    {
        /// <summary>
        /// Three element kinds and no empty case. Only QueryDataItem nests, holding a QueryElement
        /// list of further elements.
        /// </summary>
        public static class Tags
        {
            public const int QueryDataItem = 0;
            public const int QueryColumn = 1;
            public const int QueryFilter = 2;
        }

        public abstract int Tag { get; }
        public bool IsQueryDataItem => Tag == Tags.QueryDataItem;
        public bool IsQueryColumn => Tag == Tags.QueryColumn;
        public bool IsQueryFilter => Tag == Tags.QueryFilter;

        /// <summary>
        /// item3 is the nested element list, so a query is a tree: data items hold columns, filters
        /// and further data items at any depth.
        /// </summary>
        public static AbstractQueryElement NewQueryDataItem(Identifier item1, ObjectReference item2, QueryElement item3, Property item4, ImmutableArray<Position> item5) => new QueryDataItem(item1, item2, item3, item4, item5);
        /// <summary>
        /// The field identifier is optional. Null for item2 stands for None, and such a column
        /// still compares and hashes through the default comparers without throwing.
        /// </summary>
        public static AbstractQueryElement NewQueryColumn(Identifier item1, FSharpOption<Identifier> item2, Property item3, ImmutableArray<Position> item4) => new QueryColumn(item1, item2, item3, item4);
        /// <summary>
        /// Unlike a column's, a filter's field identifier is required: item2 is a plain Identifier,
        /// not an option.
        /// </summary>
        public static AbstractQueryElement NewQueryFilter(Identifier item1, Identifier item2, Property item3, ImmutableArray<Position> item4) => new QueryFilter(item1, item2, item3, item4);

        [Serializable]
        public sealed partial class QueryDataItem : AbstractQueryElement
        {
            internal readonly Identifier _item1;
            internal readonly ObjectReference _item2;
            internal readonly QueryElement _item3;
            internal readonly Property _item4;
            internal readonly ImmutableArray<Position> _item5;
            public Identifier Item1 => _item1;
            public ObjectReference Item2 => _item2;
            public QueryElement Item3 => _item3;
            public Property Item4 => _item4;
            public ImmutableArray<Position> Item5 => _item5;
            internal QueryDataItem(Identifier item1, ObjectReference item2, QueryElement item3, Property item4, ImmutableArray<Position> item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.QueryDataItem;
        }
        [Serializable]
        public sealed partial class QueryColumn : AbstractQueryElement
        {
            internal readonly Identifier _item1;
            internal readonly FSharpOption<Identifier> _item2;
            internal readonly Property _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Identifier Item1 => _item1;
            public FSharpOption<Identifier> Item2 => _item2;
            public Property Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal QueryColumn(Identifier item1, FSharpOption<Identifier> item2, Property item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.QueryColumn;
        }
        [Serializable]
        public sealed partial class QueryFilter : AbstractQueryElement
        {
            internal readonly Identifier _item1;
            internal readonly Identifier _item2;
            internal readonly Property _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Identifier Item1 => _item1;
            public Identifier Item2 => _item2;
            public Property Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal QueryFilter(Identifier item1, Identifier item2, Property item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.QueryFilter;
        }

        /// <summary>
        /// Case-by-case structural equality. Comparing a QueryDataItem recurses into its nested
        /// element list, so equality of a top-level data item covers its whole subtree.
        /// </summary>
        public bool Equals(AbstractQueryElement other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.QueryDataItem: { var a = (QueryDataItem)this; var b = (QueryDataItem)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ObjectReference>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<QueryElement>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item5, b._item5); }
                // The optional field compares through FSharpOption equality: two columns with no
                // field agree on that point, and a column with a field never equals one without.
                case Tags.QueryColumn: { var a = (QueryColumn)this; var b = (QueryColumn)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<FSharpOption<Identifier>>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                case Tags.QueryFilter: { var a = (QueryFilter)this; var b = (QueryFilter)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is AbstractQueryElement other && Equals(other);
        /// <summary>
        /// Hashes the tag and every field per case; a QueryDataItem's hash walks its nested element
        /// list, so hashing a large query costs a full traversal.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.QueryDataItem: { var x = (QueryDataItem)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
                case Tags.QueryColumn: { var x = (QueryColumn)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.QueryFilter: { var x = (QueryFilter)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(AbstractQueryElement a, AbstractQueryElement b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(AbstractQueryElement a, AbstractQueryElement b) => !(a == b);
    }

    /// <summary>An xmlport schema's nodes: none, two lists in order, or one node with its positions.</summary>
    [Serializable]
    public abstract partial class XmlPortNode : IEquatable<XmlPortNode>
    {
        /// <summary>
        /// Xmlport node list: empty, pair, or an item wrapping one AbstractXmlPortNode with its
        /// positions.
        /// </summary>
        public static class Tags
        {
            public const int NoXmlPortNodes = 0;
            public const int XmlPortNodePair = 1;
            public const int XmlPortNodeItem = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoXmlPortNodes => Tag == Tags.NoXmlPortNodes;
        public bool IsXmlPortNodePair => Tag == Tags.XmlPortNodePair;
        public bool IsXmlPortNodeItem => Tag == Tags.XmlPortNodeItem;

        /// <summary>
        /// Shared empty node list, used for a schema or an element with no child nodes.
        /// </summary>
        public static XmlPortNode NoXmlPortNodes { get; } = new _NoXmlPortNodes();
        /// <summary>
        /// Joins two node lists in order; child order in the schema is kept by the tree's
        /// left-to-right order.
        /// </summary>
        public static XmlPortNode NewXmlPortNodePair(XmlPortNode item1, XmlPortNode item2) => new XmlPortNodePair(item1, item2);
        /// <summary>
        /// Wraps one node with its positions so it can be joined with others.
        /// </summary>
        public static XmlPortNode NewXmlPortNodeItem(AbstractXmlPortNode item1, ImmutableArray<Position> item2) => new XmlPortNodeItem(item1, item2);

        [Serializable]
        internal sealed class _NoXmlPortNodes : XmlPortNode { public override int Tag => Tags.NoXmlPortNodes; }
        [Serializable]
        public sealed partial class XmlPortNodePair : XmlPortNode
        {
            internal readonly XmlPortNode _item1;
            internal readonly XmlPortNode _item2;
            public XmlPortNode Item1 => _item1;
            public XmlPortNode Item2 => _item2;
            internal XmlPortNodePair(XmlPortNode item1, XmlPortNode item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.XmlPortNodePair;
        }
        [Serializable]
        public sealed partial class XmlPortNodeItem : XmlPortNode
        {
            internal readonly AbstractXmlPortNode _item1;
            internal readonly ImmutableArray<Position> _item2;
            public AbstractXmlPortNode Item1 => _item1;
            public ImmutableArray<Position> Item2 => _item2;
            internal XmlPortNodeItem(AbstractXmlPortNode item1, ImmutableArray<Position> item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.XmlPortNodeItem;
        }

        /// <summary>
        /// Pairs compare child by child; an item compares its node, which for element nodes
        /// recurses into their child lists.
        /// </summary>
        public bool Equals(XmlPortNode other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.XmlPortNodePair: { var a = (XmlPortNodePair)this; var b = (XmlPortNodePair)other; return global::System.Collections.Generic.EqualityComparer<XmlPortNode>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<XmlPortNode>.Default.Equals(a._item2, b._item2); }
                case Tags.XmlPortNodeItem: { var a = (XmlPortNodeItem)this; var b = (XmlPortNodeItem)other; return global::System.Collections.Generic.EqualityComparer<AbstractXmlPortNode>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item2, b._item2); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is XmlPortNode other && Equals(other);
        /// <summary>
        /// Tag-first hash over the same fields as Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.XmlPortNodePair: { var x = (XmlPortNodePair)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.XmlPortNodeItem: { var x = (XmlPortNodeItem)this; h.Add(x._item1); h.Add(x._item2); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(XmlPortNode a, XmlPortNode b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(XmlPortNode a, XmlPortNode b) => !(a == b);
    }

    /// <summary>One xmlport node: a table element (name, table), a text element, a field element (name, source field), a text attribute or a field attribute; elements hold nested nodes.</summary>
    [Serializable]
    public abstract partial class AbstractXmlPortNode : IEquatable<AbstractXmlPortNode>
    {
        /// <summary>
        /// Five node kinds. Three are elements that carry a nested XmlPortNode list; the two
        /// attributes carry none, so the tree ends at them.
        /// </summary>
        public static class Tags
        {
            public const int TableElement = 0;
            public const int TextElement = 1;
            public const int FieldElement = 2;
            public const int TextAttribute = 3;
            public const int FieldAttribute = 4;
        }

        public abstract int Tag { get; }
        public bool IsTableElement => Tag == Tags.TableElement;
        public bool IsTextElement => Tag == Tags.TextElement;
        public bool IsFieldElement => Tag == Tags.FieldElement;
        public bool IsTextAttribute => Tag == Tags.TextAttribute;
        public bool IsFieldAttribute => Tag == Tags.FieldAttribute;

        /// <summary>
        /// A table element names its table by ObjectReference, which may give an id or a name, and
        /// holds its children in item3.
        /// </summary>
        public static AbstractXmlPortNode NewTableElement(Identifier item1, ObjectReference item2, XmlPortNode item3, Property item4) => new TableElement(item1, item2, item3, item4);
        /// <summary>
        /// A text element has a name, children and properties but no source expression and no
        /// table.
        /// </summary>
        public static AbstractXmlPortNode NewTextElement(Identifier item1, XmlPortNode item2, Property item3) => new TextElement(item1, item2, item3);
        /// <summary>
        /// A field element adds a source Expression and a single Position in item5; its children go
        /// in item3.
        /// </summary>
        public static AbstractXmlPortNode NewFieldElement(Identifier item1, Expression item2, XmlPortNode item3, Property item4, Position item5) => new FieldElement(item1, item2, item3, item4, item5);
        /// <summary>
        /// A text attribute has only a name and properties, with no children and no source.
        /// </summary>
        public static AbstractXmlPortNode NewTextAttribute(Identifier item1, Property item2) => new TextAttribute(item1, item2);
        /// <summary>
        /// A field attribute has a source Expression and a single Position but no child nodes.
        /// </summary>
        public static AbstractXmlPortNode NewFieldAttribute(Identifier item1, Expression item2, Property item3, Position item4) => new FieldAttribute(item1, item2, item3, item4);

        [Serializable]
        public sealed partial class TableElement : AbstractXmlPortNode
        {
            internal readonly Identifier _item1;
            internal readonly ObjectReference _item2;
            internal readonly XmlPortNode _item3;
            internal readonly Property _item4;
            public Identifier Item1 => _item1;
            public ObjectReference Item2 => _item2;
            public XmlPortNode Item3 => _item3;
            public Property Item4 => _item4;
            internal TableElement(Identifier item1, ObjectReference item2, XmlPortNode item3, Property item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.TableElement;
        }
        [Serializable]
        public sealed partial class TextElement : AbstractXmlPortNode
        {
            internal readonly Identifier _item1;
            internal readonly XmlPortNode _item2;
            internal readonly Property _item3;
            public Identifier Item1 => _item1;
            public XmlPortNode Item2 => _item2;
            public Property Item3 => _item3;
            internal TextElement(Identifier item1, XmlPortNode item2, Property item3)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
            }
            public override int Tag => Tags.TextElement;
        }
        [Serializable]
        public sealed partial class FieldElement : AbstractXmlPortNode
        {
            internal readonly Identifier _item1;
            internal readonly Expression _item2;
            internal readonly XmlPortNode _item3;
            internal readonly Property _item4;
            internal readonly Position _item5;
            public Identifier Item1 => _item1;
            public Expression Item2 => _item2;
            public XmlPortNode Item3 => _item3;
            public Property Item4 => _item4;
            public Position Item5 => _item5;
            internal FieldElement(Identifier item1, Expression item2, XmlPortNode item3, Property item4, Position item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.FieldElement;
        }
        [Serializable]
        public sealed partial class TextAttribute : AbstractXmlPortNode
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            internal TextAttribute(Identifier item1, Property item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TextAttribute;
        }
        [Serializable]
        public sealed partial class FieldAttribute : AbstractXmlPortNode
        {
            internal readonly Identifier _item1;
            internal readonly Expression _item2;
            internal readonly Property _item3;
            internal readonly Position _item4;
            public Identifier Item1 => _item1;
            public Expression Item2 => _item2;
            public Property Item3 => _item3;
            public Position Item4 => _item4;
            internal FieldAttribute(Identifier item1, Expression item2, Property item3, Position item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.FieldAttribute;
        }

        /// <summary>
        /// Tag check first, then the case's fields. The element cases recurse into their child node
        /// lists, so two schemas compare equal only if every nested node matches in place.
        /// </summary>
        public bool Equals(AbstractXmlPortNode other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.TableElement: { var a = (TableElement)this; var b = (TableElement)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<ObjectReference>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<XmlPortNode>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4); }
                case Tags.TextElement: { var a = (TextElement)this; var b = (TextElement)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<XmlPortNode>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3); }
                // A field element compares five fields, its single Position last; any one
                // differing makes the nodes unequal.
                case Tags.FieldElement: { var a = (FieldElement)this; var b = (FieldElement)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<XmlPortNode>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<Position>.Default.Equals(a._item5, b._item5); }
                case Tags.TextAttribute: { var a = (TextAttribute)this; var b = (TextAttribute)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2); }
                case Tags.FieldAttribute: { var a = (FieldAttribute)this; var b = (FieldAttribute)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Position>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is AbstractXmlPortNode other && Equals(other);
        /// <summary>
        /// Per-case hashing over exactly the fields Equals compares, so equal nodes hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.TableElement: { var x = (TableElement)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
                case Tags.TextElement: { var x = (TextElement)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); break; }
                case Tags.FieldElement: { var x = (FieldElement)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
                case Tags.TextAttribute: { var x = (TextAttribute)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.FieldAttribute: { var x = (FieldAttribute)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(AbstractXmlPortNode a, AbstractXmlPortNode b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(AbstractXmlPortNode a, AbstractXmlPortNode b) => !(a == b);
    }

    /// <summary>A dotnet package's assemblies: none, two lists in order, or one assembly (name, properties, its type declarations, positions).</summary>
    [Serializable]
    public abstract partial class DotNetAssembly : IEquatable<DotNetAssembly>
    {
        /// <summary>
        /// Assembly list tags for a dotnet package: empty, pair and a single assembly.
        /// </summary>
        public static class Tags
        {
            public const int NoAssemblies = 0;
            public const int Assemblies = 1;
            public const int Assembly = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoAssemblies => Tag == Tags.NoAssemblies;
        public bool IsAssemblies => Tag == Tags.Assemblies;
        public bool IsAssembly => Tag == Tags.Assembly;

        /// <summary>
        /// Shared empty assembly list, for a package with no assemblies.
        /// </summary>
        public static DotNetAssembly NoAssemblies { get; } = new _NoAssemblies();
        /// <summary>
        /// Joins two assembly lists in order without flattening.
        /// </summary>
        public static DotNetAssembly NewAssemblies(DotNetAssembly item1, DotNetAssembly item2) => new Assemblies(item1, item2);
        /// <summary>
        /// One assembly: its name, properties, a type declaration list in item3 and its positions.
        /// </summary>
        public static DotNetAssembly NewAssembly(Identifier item1, Property item2, DotNetTypeDeclaration item3, ImmutableArray<Position> item4) => new Assembly(item1, item2, item3, item4);

        [Serializable]
        internal sealed class _NoAssemblies : DotNetAssembly { public override int Tag => Tags.NoAssemblies; }
        [Serializable]
        public sealed partial class Assemblies : DotNetAssembly
        {
            internal readonly DotNetAssembly _item1;
            internal readonly DotNetAssembly _item2;
            public DotNetAssembly Item1 => _item1;
            public DotNetAssembly Item2 => _item2;
            internal Assemblies(DotNetAssembly item1, DotNetAssembly item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.Assemblies;
        }
        [Serializable]
        public sealed partial class Assembly : DotNetAssembly
        {
            internal readonly Identifier _item1;
            internal readonly Property _item2;
            internal readonly DotNetTypeDeclaration _item3;
            internal readonly ImmutableArray<Position> _item4;
            public Identifier Item1 => _item1;
            public Property Item2 => _item2;
            public DotNetTypeDeclaration Item3 => _item3;
            public ImmutableArray<Position> Item4 => _item4;
            internal Assembly(Identifier item1, Property item2, DotNetTypeDeclaration item3, ImmutableArray<Position> item4)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
            }
            public override int Tag => Tags.Assembly;
        }

        /// <summary>
        /// Pairs compare child by child; an Assembly compares its declarations too, so equality
        /// recurses through every type it declares.
        /// </summary>
        public bool Equals(DotNetAssembly other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.Assemblies: { var a = (Assemblies)this; var b = (Assemblies)other; return global::System.Collections.Generic.EqualityComparer<DotNetAssembly>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<DotNetAssembly>.Default.Equals(a._item2, b._item2); }
                case Tags.Assembly: { var a = (Assembly)this; var b = (Assembly)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<DotNetTypeDeclaration>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item4, b._item4); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is DotNetAssembly other && Equals(other);
        /// <summary>
        /// Tag-first hash; an Assembly's hash walks its whole type declaration list.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.Assemblies: { var x = (Assemblies)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.Assembly: { var x = (Assembly)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); break; }
            }
            return h.ToHashCode();
        }
        public static bool operator ==(DotNetAssembly a, DotNetAssembly b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DotNetAssembly a, DotNetAssembly b) => !(a == b);
    }

    /// <summary>An assembly's type declarations: none, two lists in order, or one type (its name as written, the type name expression, its alias, properties, positions).</summary>
    [Serializable]
    public abstract partial class DotNetTypeDeclaration : IEquatable<DotNetTypeDeclaration>
    {
        /// <summary>
        /// Type declaration list tags: empty, pair, and one declaration.
        /// </summary>
        public static class Tags
        {
            public const int NoTypeDeclarations = 0;
            public const int TypeDeclarations = 1;
            public const int TypeDeclaration = 2;
        }

        public abstract int Tag { get; }
        public bool IsNoTypeDeclarations => Tag == Tags.NoTypeDeclarations;
        public bool IsTypeDeclarations => Tag == Tags.TypeDeclarations;
        public bool IsTypeDeclaration => Tag == Tags.TypeDeclaration;

        /// <summary>
        /// Shared empty declaration list, for an assembly that declares no types.
        /// </summary>
        public static DotNetTypeDeclaration NoTypeDeclarations { get; } = new _NoTypeDeclarations();
        /// <summary>
        /// Joins two declaration lists in order; the tree's shape counts toward equality.
        /// </summary>
        public static DotNetTypeDeclaration NewTypeDeclarations(DotNetTypeDeclaration item1, DotNetTypeDeclaration item2) => new TypeDeclarations(item1, item2);
        /// <summary>
        /// One type: its name as written in item1, the type name expression in item2, an optional
        /// alias in item3 where null means None, properties and positions.
        /// </summary>
        public static DotNetTypeDeclaration NewTypeDeclaration(Identifier item1, Expression item2, FSharpOption<Identifier> item3, Property item4, ImmutableArray<Position> item5) => new TypeDeclaration(item1, item2, item3, item4, item5);

        [Serializable]
        internal sealed class _NoTypeDeclarations : DotNetTypeDeclaration { public override int Tag => Tags.NoTypeDeclarations; }
        [Serializable]
        public sealed partial class TypeDeclarations : DotNetTypeDeclaration
        {
            internal readonly DotNetTypeDeclaration _item1;
            internal readonly DotNetTypeDeclaration _item2;
            public DotNetTypeDeclaration Item1 => _item1;
            public DotNetTypeDeclaration Item2 => _item2;
            internal TypeDeclarations(DotNetTypeDeclaration item1, DotNetTypeDeclaration item2)
            {
                this._item1 = item1;
                this._item2 = item2;
            }
            public override int Tag => Tags.TypeDeclarations;
        }
        [Serializable]
        public sealed partial class TypeDeclaration : DotNetTypeDeclaration
        {
            internal readonly Identifier _item1;
            internal readonly Expression _item2;
            internal readonly FSharpOption<Identifier> _item3;
            internal readonly Property _item4;
            internal readonly ImmutableArray<Position> _item5;
            public Identifier Item1 => _item1;
            public Expression Item2 => _item2;
            public FSharpOption<Identifier> Item3 => _item3;
            public Property Item4 => _item4;
            public ImmutableArray<Position> Item5 => _item5;
            internal TypeDeclaration(Identifier item1, Expression item2, FSharpOption<Identifier> item3, Property item4, ImmutableArray<Position> item5)
            {
                this._item1 = item1;
                this._item2 = item2;
                this._item3 = item3;
                this._item4 = item4;
                this._item5 = item5;
            }
            public override int Tag => Tags.TypeDeclaration;
        }

        /// <summary>
        /// Same structure as the other list Equals methods; the declaration arm compares all five
        /// fields, the alias through FSharpOption equality.
        /// </summary>
        public bool Equals(DotNetTypeDeclaration other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is null || other.Tag != Tag) return false;
            switch (Tag)
            {
                case Tags.TypeDeclarations: { var a = (TypeDeclarations)this; var b = (TypeDeclarations)other; return global::System.Collections.Generic.EqualityComparer<DotNetTypeDeclaration>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<DotNetTypeDeclaration>.Default.Equals(a._item2, b._item2); }
                case Tags.TypeDeclaration: { var a = (TypeDeclaration)this; var b = (TypeDeclaration)other; return global::System.Collections.Generic.EqualityComparer<Identifier>.Default.Equals(a._item1, b._item1) && global::System.Collections.Generic.EqualityComparer<Expression>.Default.Equals(a._item2, b._item2) && global::System.Collections.Generic.EqualityComparer<FSharpOption<Identifier>>.Default.Equals(a._item3, b._item3) && global::System.Collections.Generic.EqualityComparer<Property>.Default.Equals(a._item4, b._item4) && global::System.Collections.Generic.EqualityComparer<ImmutableArray<Position>>.Default.Equals(a._item5, b._item5); }
                default: return true;
            }
        }
        public override bool Equals(object obj) => obj is DotNetTypeDeclaration other && Equals(other);
        /// <summary>
        /// Hashes the tag and, per case, the fields Equals compares, so a declaration list can
        /// serve as a dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            var h = new HashCode();
            h.Add(Tag);
            switch (Tag)
            {
                case Tags.TypeDeclarations: { var x = (TypeDeclarations)this; h.Add(x._item1); h.Add(x._item2); break; }
                case Tags.TypeDeclaration: { var x = (TypeDeclaration)this; h.Add(x._item1); h.Add(x._item2); h.Add(x._item3); h.Add(x._item4); h.Add(x._item5); break; }
            }
            return h.ToHashCode();
        }
        /// <summary>
        /// Operators route through Equals, with null equal only to null.
        /// </summary>
        public static bool operator ==(DotNetTypeDeclaration a, DotNetTypeDeclaration b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DotNetTypeDeclaration a, DotNetTypeDeclaration b) => !(a == b);
    }
}
