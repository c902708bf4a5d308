/*
 * Says where an element sits, as a two-case F# union. Row holds a list string and an integer
 * offset, and Within holds an id string. Callers build values with NewRow and NewWithin, because
 * the case constructors are internal, and tell the cases apart with IsRow, IsWithin, Tag or a type
 * test. Equality, hashing and ordering all start from Tag. Values of different cases are never
 * equal and are ordered by tag, so a Row sorts before a Within. Values of the same case compare
 * their fields ordinally, in declaration order.
 */
namespace Vallavan.Prism
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;


    /// <summary>
    /// RequireQualifiedAccess makes F# callers write ElementScope.Row and ElementScope.Within
    /// rather than bare case names.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class ElementScope: IEquatable<ElementScope>,
                                            System.Collections.IStructuralEquatable,
                                            IComparable<ElementScope>,
                                            IComparable,
                                            System.Collections.IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        public static ElementScope NewRow(string _list, int _offset) =>
            new ElementScope.Row(_list, _offset);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsRow => this is ElementScope.Row;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        public static ElementScope NewWithin(string _id) =>
            new ElementScope.Within(_id);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public bool IsWithin => this is ElementScope.Within;

        /// <summary>
        /// Returns 1 for Within and 0 for anything else. CompareTo, Equals and GetHashCode branch
        /// on this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag => this is Within ? 1 : 0;

        /// <summary>
        /// Used by the DebuggerDisplay attributes on the union and on both cases. It uses a
        /// different format string from ToString.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<ElementScope, string>,
                                 Unit,
                                 string,
                                 string>("%+0.8A")
            ).Invoke(this);

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<ElementScope, string>,
                                 Unit,
                                 string,
                                 string>("%+A")
            ).Invoke(this);

        /// <summary>
        /// A null argument sorts before any instance, and CompareTo(null) returns 1.
        /// </summary>
        public int CompareTo(ElementScope obj)
        {
            if (this is null)
            {
                return obj is null ? 0 : -1;
            }
            else if (obj is null)
            {
                return 1;
            }
            else
            {
                var tag1 = this.Tag;
                var tag2 = obj.Tag;
                if (tag1 == tag2)
                {
                    if (this is ElementScope.Row row1)
                    {
                        var tmp1 = (ElementScope.Row)obj;
                        // Ordinal comparison makes the order independent of the current culture.
                        // The offset only counts when the lists are equal.
                        var c = string.CompareOrdinal(row1.list, tmp1.list);
                        if (c < 0)
                        {
                            return c;
                        }
                        else
                        {
                            if (c > 0)
                            {
                                return c;
                            }
                            else
                            {
                                // Example: comparing Row("a", 5) with Row("a", 2) gives c = 0, and
                                // then Compare(5, 2) returns a positive value, so the first sorts
                                // after the second.
                                return System.Collections.Generic.Comparer<int>.Default.Compare(row1.offset, tmp1.offset);
                            }
                        }
                    }
                    else
                    {
                        var within1 = (ElementScope.Within)this;
                        var tmp2 = (ElementScope.Within)obj;
                        return string.CompareOrdinal(within1.id, tmp2.id);
                    }
                }
                else
                {
                    // Different cases: a Row has tag 0 and a Within has tag 1, so comparing a Row
                    // with a Within returns a negative value.
                    return System.Collections.Generic.Comparer<int>.Default.Compare(tag1, tag2);
                }
            }
        }

        /// <summary>
        /// A non-null argument that is not an ElementScope throws InvalidCastException. A null
        /// argument casts to null and returns 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((ElementScope)obj);
        /// <summary>
        /// Gives the same ordering as CompareTo(ElementScope). The comp argument is not consulted.
        /// </summary>
        public int CompareTo(
            object obj, System.Collections.IComparer comp
        )
        {
            var obj2 = (ElementScope)obj;
            if (this is null)
            {
                return obj2 is null ? 0 : -1;
            }
            else if (obj2 is null)
            {
                return 1;
            }
            else
            {
                var tag1 = this.Tag;
                var tag2 = obj2.Tag;
                if (tag1 == tag2)
                {
                    if (this is Row row1)
                    {
                        var tmp1 = (Row)obj2;
                        var c = string.CompareOrdinal(row1.list, tmp1.list);
                        if (c < 0)
                        {
                            return c;
                        }
                        else
                        {
                            if (c > 0)
                            {
                                return c;
                            }
                            else
                            {
                                return System.Collections.Generic.Comparer<int>.Default.Compare(row1.offset, tmp1.offset);
                            }
                        }
                    }
                    else
                    {
                        var within1 = (Within)this;
                        var tmp2 = (Within)obj2;
                        return string.CompareOrdinal(within1.id, tmp2.id);
                    }
                }
                else
                {
                    return System.Collections.Generic.Comparer<int>.Default.Compare(tag1, tag2);
                }
            }
        }

        /// <summary>
        /// Each case starts from its own seed: 0 for Row and 1 for Within. This keeps a Row and a
        /// Within with similar contents from starting at the same point.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this is null)
            {
                return 0;
            }
            else
            {
                var num = 0;
                if (this is ElementScope.Row)
                {
                    var row1 = (ElementScope.Row)this;
                    num = 0;
                    // Row mixes offset first and then the list's hash. Example: for offset 3 and a
                    // seed of 0, num = -1640531527 + (3 + 0 + 0) = -1640531524 before the list is
                    // mixed in.
                    num = -1640531527 + (row1.offset + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((row1.list == null
                                            ? 0
                                            : row1.list.GetHashCode()) + ((num << 6) + (num >> 2)));
                    return num;
                }
                else
                {
                    var within1 = (ElementScope.Within)this;
                    num = 1;
                    // With a seed of 1, the shifted terms give (1 << 6) + (1 >> 2) = 64 + 0, so
                    // num = -1640531527 + (hash of id + 64). A null id hashes to 0.
                    num = -1640531527 + ((within1.id == null
                                            ? 0
                                            : within1.id.GetHashCode()) + ((num << 6) + (num >> 2)));
                    return num;
                }
            }
        }

        /// <summary>
        /// Passes the F# generic equality comparer, but the comparer overload hashes strings and
        /// ints without using it.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Values of different cases are unequal. Fields are compared with string.Equals and ==, so
        /// comp is not used.
        /// </summary>
        public bool Equals(ElementScope obj, System.Collections.IEqualityComparer comp)
        {
            if (this is null)
            {
                return obj is null;
            }
            else if (obj is null)
            {
                return false;
            }
            else
            {
                var tag1 = this.Tag;
                var tag2 = obj.Tag;
                if (tag1 == tag2)
                {
                    if (this is ElementScope.Row row1)
                    {
                        var row2 = (ElementScope.Row)obj;
                        var areEqual = string.Equals(row1.list, row2.list);
                        // The lists must match before the offsets are compared. Row("a", 1) and
                        // Row("a", 2) are unequal.
                        return areEqual ? row1.offset == row2.offset : false;
                    }
                    else
                    {
                        var within1 = (ElementScope.Within)this;
                        var within2 = (ElementScope.Within)obj;
                        return string.Equals(within1.id, within2.id);
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false for null or for any non-ElementScope object.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is ElementScope scopeOther && this.Equals(scopeOther, comp);
        /// <summary>
        /// Same rules as the comparer overload. It is kept separate so IEquatable callers avoid the
        /// extra argument.
        /// </summary>
        public bool Equals(ElementScope obj)
        {
            if (this is null)
            {
                return obj is null;
            }
            else if (obj is null)
            {
                return false;
            }
            else
            {
                var tag1 = this.Tag;
                var tag2 = obj.Tag;
                if (tag1 == tag2)
                {
                    if (this is ElementScope.Row row1)
                    {
                        var row2 = (ElementScope.Row)obj;
                        var areEqual = string.Equals(row1.list, row2.list);
                        return areEqual ? row1.offset == row2.offset : false;
                    }
                    else
                    {
                        var within1 = (ElementScope.Within)this;
                        var within2 = (ElementScope.Within)obj;
                        return string.Equals(within1.id, within2.id);
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false for null or for any object that is not an ElementScope.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is ElementScope scopeOther && this.Equals(scopeOther);

        /// <summary>
        /// The Row case. Its fields are readonly and set only by the internal constructor, which
        /// NewRow calls.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(RowDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Row: ElementScope
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string _list;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _offset;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ElementScope))]
            [DebuggerNonUserCode]
            internal Row(string _list, int _offset)
            {
                this._list = _list;
                this._offset = _offset;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public string list => this._list;
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public int offset => this._offset;
        }

        /// <summary>
        /// The Within case, holding a single id set once by its internal constructor.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(WithinDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Within: ElementScope
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string _id;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ElementScope))]
            [DebuggerNonUserCode]
            internal Within(string _id) => this._id = _id;

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public string id => this._id;
        }

        /// <summary>
        /// Named as the DebuggerTypeProxy for Row. It shows list and offset by reading the case's
        /// fields directly.
        /// </summary>
        [SpecialName]
        internal class RowDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Row _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ElementScope))]
            [DebuggerNonUserCode]
            public RowDebugView(Row obj) =>
                this._obj = obj;

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public string list => this._obj._list;
            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public int offset => this._obj._offset;
        }

        /// <summary>
        /// Named as the DebuggerTypeProxy for Within. It shows the id field.
        /// </summary>
        [SpecialName]
        internal class WithinDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Within _obj;

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ElementScope))]
            [DebuggerNonUserCode]
            public WithinDebugView(Within obj) =>
                this._obj = obj;

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public string id => this._obj._id;
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes, typeof(ElementScope))]
        [DebuggerNonUserCode]
        internal ElementScope()
        {
        }
    }
}
