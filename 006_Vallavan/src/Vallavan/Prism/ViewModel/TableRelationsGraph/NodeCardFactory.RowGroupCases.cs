/*
 * Defines the cases of two tagged unions used by the node-card factory. RowGroup has four
 * data-carrying case classes, Extension, Inbound, DataItem and TableElement, each holding one or
 * two names. RelationKind is a set of relation kinds identified by an integer tag. Each RowGroup
 * case passes its tag to the base constructor, and the equality methods compare that tag before
 * comparing the case's string fields, so two groups are equal only when they are the same case
 * with the same names. Nested debug-view classes give the debugger a readable projection of each
 * RowGroup case's fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.TableRelationsGraph
{
    public static partial class NodeCardFactory
    {
        public partial class RowGroup : IEquatable<RowGroup>, IStructuralEquatable, IComparable<RowGroup>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Hash codes come from the comparer-taking overload, fed with FSharp.Core's generic
            /// equality comparer. This override and the sealed Equals(object) below must stay
            /// consistent, because equal groups need equal hashes when used as dictionary or set
            /// keys.
            /// </summary>
            public sealed override int GetHashCode() =>
                GetHashCode(LanguagePrimitives.GenericEqualityComparer);


            /// <summary>
            /// The comparer argument is not consulted; equality is decided by the tag, then by
            /// ordinal string comparison of the case's fields, which tolerates null names. Because
            /// the tags already matched, casting both sides to the same case class holds as long as
            /// each subclass passes its own tag to the base constructor. For example,
            /// TableElement("Line", "Sales") and TableElement("Line", "Purchase") share tag 4 and
            /// elementName but differ on tableName, so the result is false.
            /// </summary>
            public bool Equals(RowGroup? obj, IEqualityComparer comp)
            {
                if (this is object)
                {
                    // A null obj yields false. A tag outside 1 to 4 falls to the default arm and
                    // counts as equal once the tags match, since such cases carry no fields to
                    // compare here.
                    return obj is object && _tag == obj._tag && Tag switch
                    {
                        1 => string.Equals(((Extension)this)._name, ((Extension)obj)._name),
                        2 => string.Equals(((Inbound)this)._sourceName, ((Inbound)obj)._sourceName),
                        3 => string.Equals(((DataItem)this)._name, ((DataItem)obj)._name),
                        4 => string.Equals(((TableElement)this)._elementName, ((TableElement)obj)._elementName) && string.Equals(((TableElement)this)._tableName, ((TableElement)obj)._tableName),
                        _ => true,
                    };
                }

                return obj is null;
            }


            /// <summary>
            /// Any object that is not a RowGroup, including null, gives false before the typed
            /// overload is reached.
            /// </summary>
            public bool Equals(object? obj, IEqualityComparer comp) =>
                obj is RowGroup y && Equals(y, comp);

            /// <summary>
            /// Repeats the comparison in the comparer overload, so the two switch bodies must be
            /// changed together or the typed and structural equality paths will disagree.
            /// </summary>
            public bool Equals(RowGroup? obj)
            {
                if (this is object)
                {
                    return obj is object && _tag == obj._tag && Tag switch
                    {
                        1 => string.Equals(((Extension)this)._name, ((Extension)obj)._name),
                        2 => string.Equals(((Inbound)this)._sourceName, ((Inbound)obj)._sourceName),
                        3 => string.Equals(((DataItem)this)._name, ((DataItem)obj)._name),
                        4 => string.Equals(((TableElement)this)._elementName, ((TableElement)obj)._elementName) && string.Equals(((TableElement)this)._tableName, ((TableElement)obj)._tableName),
                        _ => true,
                    };
                }

                return obj is null;
            }

            /// <summary>
            /// Sealed so subclasses cannot redefine equality apart from GetHashCode; after a type
            /// test it routes through the typed overload.
            /// </summary>
            public sealed override bool Equals(object? obj) =>
                obj is RowGroup y && Equals(y);

            /// <summary>
            /// Case with tag 1 holding a single name. Its constructor is internal, so instances are
            /// only built inside this assembly, and the name cannot change after construction.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(ExtensionDebugView))]
            public class Extension : RowGroup
            {
                /// <summary>
                /// Hidden from the debugger's raw view so the name shows once, through the property
                /// or the proxy.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _name;

                /// <summary>
                /// The mapping attribute records this as field 0 of case 1, which must agree with
                /// the tag passed to the base constructor.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string name =>
                    _name;

                /// <summary>
                /// Keeps RowGroup's fields and properties from being removed by trimming, since
                /// they may be reached only through reflection.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                internal Extension(string _name) :
                    base(1)
                {
                    this._name = _name;
                }
            }

            /// <summary>
            /// Case with tag 2, keyed by a source name; equality between two Inbound groups depends
            /// on sourceName alone.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(InboundDebugView))]
            public class Inbound : RowGroup
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _sourceName;

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string sourceName =>
                    _sourceName;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                internal Inbound(string _sourceName) :
                    base(2)
                {
                    this._sourceName = _sourceName;
                }
            }

            /// <summary>
            /// Case with tag 3. Like Extension it holds one name, but the different tag keeps an
            /// Extension and a DataItem with the same name unequal.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(DataItemDebugView))]
            public class DataItem : RowGroup
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _name;

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public string name =>
                    _name;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                internal DataItem(string _name) :
                    base(3)
                {
                    this._name = _name;
                }
            }

            /// <summary>
            /// Case with tag 4 and the only case here with two fields; both elementName and
            /// tableName must match for two instances to be equal.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(TableElementDebugView))]
            public class TableElement : RowGroup
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _elementName;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _tableName;

                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                [DebuggerNonUserCode]
                public string elementName =>
                    _elementName;

                /// <summary>
                /// Field index 1 of case 4 marks tableName as the second field, matching the
                /// constructor's parameter order.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
                [DebuggerNonUserCode]
                public string tableName =>
                    _tableName;

                /// <summary>
                /// Arguments are stored as element name, then table name. Swapping them at a call
                /// site produces a different group that is not equal to the intended one.
                /// </summary>
                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                internal TableElement(string _elementName, string _tableName) :
                    base(4)
                {
                    this._elementName = _elementName;
                    this._tableName = _tableName;
                }
            }

            /// <summary>
            /// Debugger proxy named by Extension's DebuggerTypeProxy attribute. The debugger
            /// constructs it with the inspected instance and shows its public properties in place
            /// of the hidden raw field.
            /// </summary>
            internal sealed class ExtensionDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Extension _obj;

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string name =>
                    _obj._name;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                public ExtensionDebugView(Extension obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Same role for Inbound, exposing sourceName read straight from the wrapped instance's
            /// field.
            /// </summary>
            internal sealed class InboundDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Inbound _obj;

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public string sourceName =>
                    _obj._sourceName;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                public InboundDebugView(Inbound obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Same role for DataItem, exposing its single name.
            /// </summary>
            internal sealed class DataItemDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal DataItem _obj;

                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                [DebuggerNonUserCode]
                public string name =>
                    _obj._name;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                public DataItemDebugView(DataItem obj)
                {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Exposes both TableElement fields, in the same order and with the same field indexes
            /// as the case itself.
            /// </summary>
            internal sealed class TableElementDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal TableElement _obj;

                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                [DebuggerNonUserCode]
                public string elementName =>
                    _obj._elementName;

                [CompilationMapping(SourceConstructFlags.Field, 4, 1)]
                [DebuggerNonUserCode]
                public string tableName =>
                    _obj._tableName;

                [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RowGroup))]
                [DebuggerNonUserCode]
                public TableElementDebugView(TableElement obj)
                {
                    _obj = obj;
                }
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public partial class RelationKind : IEquatable<RelationKind>, IStructuralEquatable, IComparable<RelationKind>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Integer identifying the case. Every Is property compares Tag against a fixed number,
            /// so the values given to the static instances below must match the numbers those
            /// properties test.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Fieldless cases are created once, at type initialization, and reused, so every read
            /// of TableRelation returns the same instance.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_TableRelation = new RelationKind(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_FilteredTableRelation = new RelationKind(1);

            /// <summary>
            /// Numbering skips 2, which belongs to the conditional case; that case carries data and
            /// is built per call rather than shared.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_InboundTableRelation = new RelationKind(3);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_SourceTableField = new RelationKind(4);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_ReportDataItem = new RelationKind(5);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_QueryColumn = new RelationKind(6);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_QueryFilter = new RelationKind(7);

            /// <summary>
            /// Tags 8 and 9 follow the same pattern, with one shared instance per case.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_XmlPortFieldElement = new RelationKind(8);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly RelationKind _unique_XmlPortFieldAttribute = new RelationKind(9);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind TableRelation
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get => _unique_TableRelation;
            }

            /// <summary>
            /// True for the shared TableRelation instance, since it was built with tag 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsTableRelation =>
                Tag == 0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind FilteredTableRelation
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get => _unique_FilteredTableRelation;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsFilteredTableRelation =>
                Tag == 1;

            /// <summary>
            /// Unlike the other cases, each call allocates a new object carrying the branch count,
            /// so two conditional relations are separate instances even when their counts are
            /// equal.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            public static RelationKind NewConditionalTableRelation(int _branches) =>
                new ConditionalTableRelation(_branches);

            /// <summary>
            /// Tests the tag rather than the runtime type, so it holds for any object built with
            /// tag 2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsConditionalTableRelation =>
                Tag == 2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind InboundTableRelation
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                get => _unique_InboundTableRelation;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsInboundTableRelation =>
                Tag == 3;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind SourceTableField
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
                get => _unique_SourceTableField;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsSourceTableField =>
                Tag == 4;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind ReportDataItem
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
                get => _unique_ReportDataItem;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsReportDataItem =>
                Tag == 5;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind QueryColumn
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
                get => _unique_QueryColumn;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsQueryColumn =>
                Tag == 6;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static RelationKind QueryFilter
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
                get => _unique_QueryFilter;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsQueryFilter =>
                Tag == 7;

            /// <summary>
            /// Keeps RelationKind's fields, nested case types and properties through trimming. The
            /// constructor is internal, so kinds come only from the static instances or the factory
            /// method within the assembly.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(RelationKind))]
            [DebuggerNonUserCode]
            internal RelationKind(int _tag)
            {
                // The tag is set once here and never changes afterwards, which lets the Is
                // properties rely on it.
                this._tag = _tag;
            }
        }
    }
}
