/*
 * Names every styling slot the skin can fill: four families of graph colours and a set of
 * byte-backed text-element enums for code, headers, types and miscellaneous items. Each colour
 * family is a readonly struct that wraps one integer tag. Static properties create instances by
 * tag, Is properties test the tag, and ToString and ResourceKey look the tag up in a private Names
 * array, with ResourceKey adding a prefix for the family. Equality, hashing and ordering in every
 * colour struct read only the tag, so instances from separate property reads are interchangeable.
 * The enums carry no behaviour beyond their numeric values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

/// <summary>
/// Static container only; it holds no state, and every member is a nested type, so nothing here
/// needs initialising or a particular call order.
/// </summary>
public static class Skin
{
    #region Presentation

    /// <summary>
    /// Groups the colour families by the kind of graph they style; the general graph colours sit
    /// directly here and the Table, Module and Procedural families are nested one level down.
    /// </summary>
    public static class Graph
    {
        /// <summary>
        /// Same shape as the three other colour structs: the tag is the whole value. Reordering the
        /// Names array or renumbering the static properties changes what an existing tag prints and
        /// which resource key it resolves to.
        /// </summary>
        [Serializable]
        public readonly struct Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Indexed by tag, so position i must hold the name of the property that passes i to
            /// the constructor. Six entries cover tags 0 to 5.
            /// </summary>
            private static readonly string[] Names =
            {
                "BackgroundColor",
                "DefaultNodeTextFillColor",
                "DefaultNodeStrokeColor",
                "DefaultNodeBackgroundColor",
                "DefaultEdgeTextFillColor",
                "DefaultEdgeStrokeColor",
            };

            /// <summary>
            /// The only field, so default(Color) has tag 0 and behaves exactly like
            /// BackgroundColor, including its name and resource key.
            /// </summary>
            internal readonly int _tag;

            /// <summary>
            /// Each read builds a new struct. Two reads still compare equal because Equals and
            /// GetHashCode use only the tag.
            /// </summary>
            public static Color BackgroundColor => new Color(0);
            public static Color DefaultNodeTextFillColor => new Color(1);
            public static Color DefaultNodeStrokeColor => new Color(2);
            public static Color DefaultNodeBackgroundColor => new Color(3);
            public static Color DefaultEdgeTextFillColor => new Color(4);
            public static Color DefaultEdgeStrokeColor => new Color(5);

            /// <summary>
            /// Each test compares the raw tag, so exactly one of the six is true for any tag from 0
            /// to 5, and none is true for any other tag.
            /// </summary>
            public bool IsBackgroundColor => _tag == 0;
            public bool IsDefaultNodeTextFillColor => _tag == 1;
            public bool IsDefaultNodeStrokeColor => _tag == 2;
            public bool IsDefaultNodeBackgroundColor => _tag == 3;
            public bool IsDefaultEdgeTextFillColor => _tag == 4;
            public bool IsDefaultEdgeStrokeColor => _tag == 5;

            /// <summary>
            /// Internal and unchecked: a tag outside 0 to 5 is accepted here but makes ToString and
            /// ResourceKey throw IndexOutOfRangeException when they index Names.
            /// </summary>
            internal Color(int _tag) { this._tag = _tag; }

            /// <summary>
            /// Exposes the raw tag, which is also the value used for hashing and ordering.
            /// </summary>
            public int Tag => _tag;

            /// <summary>
            /// The prefix is joined directly to the name. For example, DefaultEdgeStrokeColor has
            /// tag 5, Names[5] is "DefaultEdgeStrokeColor", and the key is
            /// "GraphDefaultEdgeStrokeColor".
            /// </summary>
            public string ResourceKey => "Graph" + ToString();

            /// <summary>
            /// Returns the array entry rather than building text, so the result is exactly the
            /// property name as spelled in Names.
            /// </summary>
            public override string ToString() => Names[_tag];

            /// <summary>
            /// Orders by tag, which is also declaration order. Tags stay between 0 and 5, so the
            /// subtraction cannot overflow. For example, comparing tag 1 with tag 4 gives -3.
            /// </summary>
            public int CompareTo(Color obj) => _tag == obj._tag ? 0 : _tag - obj._tag;

            /// <summary>
            /// Unboxes the argument. A null or a value of another type throws instead of returning
            /// a result.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((Color)obj);

            /// <summary>
            /// The comparer argument is ignored; the ordering is always the tag order used by
            /// CompareTo(Color).
            /// </summary>
            public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);

            /// <summary>
            /// The comparer argument is ignored, so the hash is the tag itself, from 0 to 5.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => _tag;

            /// <summary>
            /// Passes the F# generic equality comparer only to satisfy the overload; the result is
            /// still the bare tag.
            /// </summary>
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// The comparer is ignored here too, which keeps structural equality identical to plain
            /// tag equality.
            /// </summary>
            public bool Equals(Color obj, IEqualityComparer comp) => _tag == obj._tag;

            /// <summary>
            /// The pattern requires this exact nested Color type, so a colour from another family
            /// with the same tag is never equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is Color other && Equals(other, comp);

            public bool Equals(Color obj) => _tag == obj._tag;

            /// <summary>
            /// Boxed comparisons go through the same tag check, so boxed and unboxed instances
            /// agree.
            /// </summary>
            public override bool Equals(object obj) => obj is Color other && Equals(other);
        }

        /// <summary>
        /// Colours for table graphs. Some names repeat names from Module, but the two are distinct
        /// types with their own tags and prefixes.
        /// </summary>
        public static class Table
        {
            /// <summary>
            /// Same tag-only design as Graph.Color. The tags run from 0 to 5 and start again at
            /// zero, independent of the other families.
            /// </summary>
            [Serializable]
            public readonly struct Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
            {
                /// <summary>
                /// Position must match the tag. For example, index 5 is
                /// "HistoryNodeBackgroundColor", the name for tag 5.
                /// </summary>
                private static readonly string[] Names =
                {
                    "UnderCursorNodeStrokeColor",
                    "UnderCursorEdgeStrokeColor",
                    "HighlightedNodeStrokeColor",
                    "HighlightedNodeTextFillColor",
                    "HighlightedNodeBackgroundColor",
                    "HistoryNodeBackgroundColor",
                };

                /// <summary>
                /// default(Color) here has tag 0, which is UnderCursorNodeStrokeColor.
                /// </summary>
                internal readonly int _tag;

                /// <summary>
                /// UnderCursorNodeStrokeColor is tag 0 here but tag 12 in Module.Color, so tags
                /// cannot be compared across families.
                /// </summary>
                public static Color UnderCursorNodeStrokeColor => new Color(0);
                public static Color UnderCursorEdgeStrokeColor => new Color(1);
                public static Color HighlightedNodeStrokeColor => new Color(2);
                public static Color HighlightedNodeTextFillColor => new Color(3);
                public static Color HighlightedNodeBackgroundColor => new Color(4);
                public static Color HistoryNodeBackgroundColor => new Color(5);

                public bool IsUnderCursorNodeStrokeColor => _tag == 0;
                public bool IsUnderCursorEdgeStrokeColor => _tag == 1;
                public bool IsHighlightedNodeStrokeColor => _tag == 2;
                public bool IsHighlightedNodeTextFillColor => _tag == 3;
                public bool IsHighlightedNodeBackgroundColor => _tag == 4;
                public bool IsHistoryNodeBackgroundColor => _tag == 5;

                internal Color(int _tag) { this._tag = _tag; }

                public int Tag => _tag;

                /// <summary>
                /// For example, tag 5 gives "TableGraphHistoryNodeBackgroundColor". This prefix
                /// differs from the "ModuleGraph" prefix, so the same suffix yields different keys.
                /// </summary>
                public string ResourceKey => "TableGraph" + ToString();

                public override string ToString() => Names[_tag];

                /// <summary>
                /// Tags lie between 0 and 5, so the difference lies between -5 and 5.
                /// </summary>
                public int CompareTo(Color obj) => _tag == obj._tag ? 0 : _tag - obj._tag;

                public int CompareTo(object obj) => CompareTo((Color)obj);

                public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);

                /// <summary>
                /// Hash equals the tag. It is the same hash a Graph.Color with that tag produces,
                /// but Equals still separates them.
                /// </summary>
                public int GetHashCode(IEqualityComparer comp) => _tag;

                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(Color obj, IEqualityComparer comp) => _tag == obj._tag;

                public bool Equals(object obj, IEqualityComparer comp) => obj is Color other && Equals(other, comp);

                public bool Equals(Color obj) => _tag == obj._tag;

                public override bool Equals(object obj) => obj is Color other && Equals(other);
            }
        }

        /// <summary>
        /// Colours for module graphs, the largest family except Procedural, with 32 slots.
        /// </summary>
        public static class Module
        {
            /// <summary>
            /// Same tag-only design. Valid tags are 0 to 31, and each must have a matching entry in
            /// Names.
            /// </summary>
            [Serializable]
            public readonly struct Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
            {
                /// <summary>
                /// The entries come mostly in pairs, a stroke colour and a text fill colour for the
                /// same element. The last two entries are both stroke colours, one for the target
                /// side and one for the source side.
                /// </summary>
                private static readonly string[] Names =
                {
                    "ArtificialNodeBackgroundColor",
                    "DependencyPropagatorNodeBackgroundColor",
                    "ResolutionStepNodeTextFillColor",
                    "ResolutionStepNodeStrokeColor",
                    "UnresolvedUnknownNodeStepStrokeColor",
                    "UnresolvedUnknownNodeStepTextFillColor",
                    "UnresolvedKnownNodeStepStrokeColor",
                    "UnresolvedKnownNodeStepTextFillColor",
                    "SelectedNodeTextFillColor",
                    "SelectedNodeBackgroundColor",
                    "UnusedDiscoveryNodeStrokeColor",
                    "UnusedDiscoveryNodeTextFillColor",
                    "UnderCursorNodeStrokeColor",
                    "UnderCursorEdgeStrokeColor",
                    "ApplicationIsEdgeTargetStrokeColor",
                    "ApplicationIsEdgeTargetTextFillColor",
                    "ArtificialIsEdgeSourceStrokeColor",
                    "ArtificialIsEdgeSourceTextFillColor",
                    "UnknownIsEdgeTargetStrokeColor",
                    "UnknownIsEdgeTargetTextFillColor",
                    "KnownDependencyPropagatorIsEdgeTargetStrokeColor",
                    "KnownDependencyPropagatorIsEdgeTargetTextFillColor",
                    "RejectedCandidateEdgeStrokeColor",
                    "RejectedCandidateEdgeTextFillColor",
                    "PropagatedEdgeStrokeColor",
                    "PropagatedEdgeTextFillColor",
                    "SystemEdgeStrokeColor",
                    "SystemEdgeTextFillColor",
                    "ApplicationEdgeStrokeColor",
                    "ApplicationEdgeTextFillColor",
                    "ActivelySelectedIsEdgeTargetStrokeColor",
                    "ActivelySelectedIsEdgeSourceStrokeColor",
                };

                /// <summary>
                /// default(Color) here has tag 0, which is ArtificialNodeBackgroundColor.
                /// </summary>
                internal readonly int _tag;

                /// <summary>
                /// Adding a slot means appending a name to Names, a static property with the next
                /// tag, here 32, and a matching Is property. All three must agree.
                /// </summary>
                public static Color ArtificialNodeBackgroundColor => new Color(0);
                public static Color DependencyPropagatorNodeBackgroundColor => new Color(1);
                public static Color ResolutionStepNodeTextFillColor => new Color(2);
                public static Color ResolutionStepNodeStrokeColor => new Color(3);
                public static Color UnresolvedUnknownNodeStepStrokeColor => new Color(4);
                public static Color UnresolvedUnknownNodeStepTextFillColor => new Color(5);
                public static Color UnresolvedKnownNodeStepStrokeColor => new Color(6);
                public static Color UnresolvedKnownNodeStepTextFillColor => new Color(7);
                public static Color SelectedNodeTextFillColor => new Color(8);
                public static Color SelectedNodeBackgroundColor => new Color(9);
                public static Color UnusedDiscoveryNodeStrokeColor => new Color(10);
                public static Color UnusedDiscoveryNodeTextFillColor => new Color(11);
                /// <summary>
                /// This member shares its name with Table.Color.UnderCursorNodeStrokeColor. Its tag
                /// is 12 and its key is "ModuleGraphUnderCursorNodeStrokeColor".
                /// </summary>
                public static Color UnderCursorNodeStrokeColor => new Color(12);
                public static Color UnderCursorEdgeStrokeColor => new Color(13);
                public static Color ApplicationIsEdgeTargetStrokeColor => new Color(14);
                public static Color ApplicationIsEdgeTargetTextFillColor => new Color(15);
                public static Color ArtificialIsEdgeSourceStrokeColor => new Color(16);
                public static Color ArtificialIsEdgeSourceTextFillColor => new Color(17);
                public static Color UnknownIsEdgeTargetStrokeColor => new Color(18);
                public static Color UnknownIsEdgeTargetTextFillColor => new Color(19);
                public static Color KnownDependencyPropagatorIsEdgeTargetStrokeColor => new Color(20);
                public static Color KnownDependencyPropagatorIsEdgeTargetTextFillColor => new Color(21);
                public static Color RejectedCandidateEdgeStrokeColor => new Color(22);
                public static Color RejectedCandidateEdgeTextFillColor => new Color(23);
                public static Color PropagatedEdgeStrokeColor => new Color(24);
                public static Color PropagatedEdgeTextFillColor => new Color(25);
                public static Color SystemEdgeStrokeColor => new Color(26);
                public static Color SystemEdgeTextFillColor => new Color(27);
                public static Color ApplicationEdgeStrokeColor => new Color(28);
                public static Color ApplicationEdgeTextFillColor => new Color(29);
                /// <summary>
                /// Tags 30 and 31 finish the family, so Names needs exactly 32 entries.
                /// </summary>
                public static Color ActivelySelectedIsEdgeTargetStrokeColor => new Color(30);
                public static Color ActivelySelectedIsEdgeSourceStrokeColor => new Color(31);

                /// <summary>
                /// Tests the raw tag, like every Is property. Only one of the 32 holds for any tag
                /// from 0 to 31.
                /// </summary>
                public bool IsArtificialNodeBackgroundColor => _tag == 0;
                public bool IsDependencyPropagatorNodeBackgroundColor => _tag == 1;
                public bool IsResolutionStepNodeTextFillColor => _tag == 2;
                public bool IsResolutionStepNodeStrokeColor => _tag == 3;
                public bool IsUnresolvedUnknownNodeStepStrokeColor => _tag == 4;
                public bool IsUnresolvedUnknownNodeStepTextFillColor => _tag == 5;
                public bool IsUnresolvedKnownNodeStepStrokeColor => _tag == 6;
                public bool IsUnresolvedKnownNodeStepTextFillColor => _tag == 7;
                public bool IsSelectedNodeTextFillColor => _tag == 8;
                public bool IsSelectedNodeBackgroundColor => _tag == 9;
                public bool IsUnusedDiscoveryNodeStrokeColor => _tag == 10;
                public bool IsUnusedDiscoveryNodeTextFillColor => _tag == 11;
                public bool IsUnderCursorNodeStrokeColor => _tag == 12;
                public bool IsUnderCursorEdgeStrokeColor => _tag == 13;
                public bool IsApplicationIsEdgeTargetStrokeColor => _tag == 14;
                public bool IsApplicationIsEdgeTargetTextFillColor => _tag == 15;
                public bool IsArtificialIsEdgeSourceStrokeColor => _tag == 16;
                public bool IsArtificialIsEdgeSourceTextFillColor => _tag == 17;
                public bool IsUnknownIsEdgeTargetStrokeColor => _tag == 18;
                public bool IsUnknownIsEdgeTargetTextFillColor => _tag == 19;
                public bool IsKnownDependencyPropagatorIsEdgeTargetStrokeColor => _tag == 20;
                public bool IsKnownDependencyPropagatorIsEdgeTargetTextFillColor => _tag == 21;
                public bool IsRejectedCandidateEdgeStrokeColor => _tag == 22;
                public bool IsRejectedCandidateEdgeTextFillColor => _tag == 23;
                public bool IsPropagatedEdgeStrokeColor => _tag == 24;
                public bool IsPropagatedEdgeTextFillColor => _tag == 25;
                public bool IsSystemEdgeStrokeColor => _tag == 26;
                public bool IsSystemEdgeTextFillColor => _tag == 27;
                public bool IsApplicationEdgeStrokeColor => _tag == 28;
                public bool IsApplicationEdgeTextFillColor => _tag == 29;
                public bool IsActivelySelectedIsEdgeTargetStrokeColor => _tag == 30;
                public bool IsActivelySelectedIsEdgeSourceStrokeColor => _tag == 31;

                internal Color(int _tag) { this._tag = _tag; }

                public int Tag => _tag;

                /// <summary>
                /// For example, tag 13 indexes Names[13], which is "UnderCursorEdgeStrokeColor", so
                /// the key is "ModuleGraphUnderCursorEdgeStrokeColor".
                /// </summary>
                public string ResourceKey => "ModuleGraph" + ToString();

                public override string ToString() => Names[_tag];

                /// <summary>
                /// With tags from 0 to 31, the difference stays between -31 and 31 and cannot
                /// overflow.
                /// </summary>
                public int CompareTo(Color obj) => _tag == obj._tag ? 0 : _tag - obj._tag;

                public int CompareTo(object obj) => CompareTo((Color)obj);

                public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);

                public int GetHashCode(IEqualityComparer comp) => _tag;

                /// <summary>
                /// Ends at the comparer overload, which returns the tag, so the hash ranges from 0
                /// to 31.
                /// </summary>
                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(Color obj, IEqualityComparer comp) => _tag == obj._tag;

                public bool Equals(object obj, IEqualityComparer comp) => obj is Color other && Equals(other, comp);

                public bool Equals(Color obj) => _tag == obj._tag;

                public override bool Equals(object obj) => obj is Color other && Equals(other);
            }
        }

        /// <summary>
        /// Colours for procedural graphs, the largest family, with 46 slots.
        /// </summary>
        public static class Procedural
        {
            /// <summary>
            /// Same tag-only design. Valid tags are 0 to 45.
            /// </summary>
            [Serializable]
            public readonly struct Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
            {
                /// <summary>
                /// Tags 0 to 9 cover match and origin elements, five each. The five are node text
                /// fill, node stroke and node background, then edge text fill and edge stroke. From
                /// tag 10 on, each element takes three entries in the order text fill, stroke,
                /// background.
                /// </summary>
                private static readonly string[] Names =
                {
                    "MatchNodeTextFillColor",
                    "MatchNodeStrokeColor",
                    "MatchNodeBackgroundColor",
                    "MatchEdgeTextFillColor",
                    "MatchEdgeStrokeColor",
                    "OriginNodeTextFillColor",
                    "OriginNodeStrokeColor",
                    "OriginNodeBackgroundColor",
                    "OriginEdgeTextFillColor",
                    "OriginEdgeStrokeColor",
                    "ProcedureTextFillColor",
                    "ProcedureStrokeColor",
                    "ProcedureBackgroundColor",
                    "ProcedureIsEventPublisherTextFillColor",
                    "ProcedureIsEventPublisherStrokeColor",
                    "ProcedureIsEventPublisherBackgroundColor",
                    "TriggerTextFillColor",
                    "TriggerStrokeColor",
                    "TriggerBackgroundColor",
                    "StaticMethodTextFillColor",
                    "StaticMethodStrokeColor",
                    "StaticMethodBackgroundColor",
                    "CommitStaticMethodTextFillColor",
                    "CommitStaticMethodStrokeColor",
                    "CommitStaticMethodBackgroundColor",
                    "DispatchTextFillColor",
                    "DispatchStrokeColor",
                    "DispatchBackgroundColor",
                    "DeleteDispatchTextFillColor",
                    "DeleteDispatchStrokeColor",
                    "DeleteDispatchBackgroundColor",
                    "DispatchIsEventPublisherTextFillColor",
                    "DispatchIsEventPublisherStrokeColor",
                    "DispatchIsEventPublisherBackgroundColor",
                    "QueryDataItemTextFillColor",
                    "QueryDataItemStrokeColor",
                    "QueryDataItemBackgroundColor",
                    "PagePartControlTextFillColor",
                    "PagePartControlStrokeColor",
                    "PagePartControlBackgroundColor",
                    "PropertyTextFillColor",
                    "PropertyStrokeColor",
                    "PropertyBackgroundColor",
                    "UnknownTextFillColor",
                    "UnknownStrokeColor",
                    "UnknownBackgroundColor",
                };

                internal readonly int _tag;

                /// <summary>
                /// default(Color) has tag 0, which is MatchNodeTextFillColor.
                /// </summary>
                public static Color MatchNodeTextFillColor => new Color(0);
                public static Color MatchNodeStrokeColor => new Color(1);
                public static Color MatchNodeBackgroundColor => new Color(2);
                public static Color MatchEdgeTextFillColor => new Color(3);
                public static Color MatchEdgeStrokeColor => new Color(4);
                public static Color OriginNodeTextFillColor => new Color(5);
                public static Color OriginNodeStrokeColor => new Color(6);
                public static Color OriginNodeBackgroundColor => new Color(7);
                public static Color OriginEdgeTextFillColor => new Color(8);
                public static Color OriginEdgeStrokeColor => new Color(9);
                /// <summary>
                /// Procedure starts the first triple at tag 10. The triples continue to Unknown at
                /// 43 to 45.
                /// </summary>
                public static Color ProcedureTextFillColor => new Color(10);
                public static Color ProcedureStrokeColor => new Color(11);
                public static Color ProcedureBackgroundColor => new Color(12);
                public static Color ProcedureIsEventPublisherTextFillColor => new Color(13);
                public static Color ProcedureIsEventPublisherStrokeColor => new Color(14);
                public static Color ProcedureIsEventPublisherBackgroundColor => new Color(15);
                public static Color TriggerTextFillColor => new Color(16);
                public static Color TriggerStrokeColor => new Color(17);
                public static Color TriggerBackgroundColor => new Color(18);
                public static Color StaticMethodTextFillColor => new Color(19);
                public static Color StaticMethodStrokeColor => new Color(20);
                public static Color StaticMethodBackgroundColor => new Color(21);
                public static Color CommitStaticMethodTextFillColor => new Color(22);
                public static Color CommitStaticMethodStrokeColor => new Color(23);
                public static Color CommitStaticMethodBackgroundColor => new Color(24);
                public static Color DispatchTextFillColor => new Color(25);
                public static Color DispatchStrokeColor => new Color(26);
                public static Color DispatchBackgroundColor => new Color(27);
                public static Color DeleteDispatchTextFillColor => new Color(28);
                public static Color DeleteDispatchStrokeColor => new Color(29);
                public static Color DeleteDispatchBackgroundColor => new Color(30);
                public static Color DispatchIsEventPublisherTextFillColor => new Color(31);
                public static Color DispatchIsEventPublisherStrokeColor => new Color(32);
                public static Color DispatchIsEventPublisherBackgroundColor => new Color(33);
                public static Color QueryDataItemTextFillColor => new Color(34);
                public static Color QueryDataItemStrokeColor => new Color(35);
                public static Color QueryDataItemBackgroundColor => new Color(36);
                public static Color PagePartControlTextFillColor => new Color(37);
                public static Color PagePartControlStrokeColor => new Color(38);
                public static Color PagePartControlBackgroundColor => new Color(39);
                public static Color PropertyTextFillColor => new Color(40);
                public static Color PropertyStrokeColor => new Color(41);
                public static Color PropertyBackgroundColor => new Color(42);
                /// <summary>
                /// The last triple. A new slot would take tag 46 and would need a 47th entry in
                /// Names.
                /// </summary>
                public static Color UnknownTextFillColor => new Color(43);
                public static Color UnknownStrokeColor => new Color(44);
                public static Color UnknownBackgroundColor => new Color(45);

                /// <summary>
                /// Tests the raw tag. Any tag above 45 matches no Is property here.
                /// </summary>
                public bool IsMatchNodeTextFillColor => _tag == 0;
                public bool IsMatchNodeStrokeColor => _tag == 1;
                public bool IsMatchNodeBackgroundColor => _tag == 2;
                public bool IsMatchEdgeTextFillColor => _tag == 3;
                public bool IsMatchEdgeStrokeColor => _tag == 4;
                public bool IsOriginNodeTextFillColor => _tag == 5;
                public bool IsOriginNodeStrokeColor => _tag == 6;
                public bool IsOriginNodeBackgroundColor => _tag == 7;
                public bool IsOriginEdgeTextFillColor => _tag == 8;
                public bool IsOriginEdgeStrokeColor => _tag == 9;
                public bool IsProcedureTextFillColor => _tag == 10;
                public bool IsProcedureStrokeColor => _tag == 11;
                public bool IsProcedureBackgroundColor => _tag == 12;
                public bool IsProcedureIsEventPublisherTextFillColor => _tag == 13;
                public bool IsProcedureIsEventPublisherStrokeColor => _tag == 14;
                public bool IsProcedureIsEventPublisherBackgroundColor => _tag == 15;
                public bool IsTriggerTextFillColor => _tag == 16;
                public bool IsTriggerStrokeColor => _tag == 17;
                public bool IsTriggerBackgroundColor => _tag == 18;
                public bool IsStaticMethodTextFillColor => _tag == 19;
                public bool IsStaticMethodStrokeColor => _tag == 20;
                public bool IsStaticMethodBackgroundColor => _tag == 21;
                public bool IsCommitStaticMethodTextFillColor => _tag == 22;
                public bool IsCommitStaticMethodStrokeColor => _tag == 23;
                public bool IsCommitStaticMethodBackgroundColor => _tag == 24;
                public bool IsDispatchTextFillColor => _tag == 25;
                public bool IsDispatchStrokeColor => _tag == 26;
                public bool IsDispatchBackgroundColor => _tag == 27;
                public bool IsDeleteDispatchTextFillColor => _tag == 28;
                public bool IsDeleteDispatchStrokeColor => _tag == 29;
                public bool IsDeleteDispatchBackgroundColor => _tag == 30;
                public bool IsDispatchIsEventPublisherTextFillColor => _tag == 31;
                public bool IsDispatchIsEventPublisherStrokeColor => _tag == 32;
                public bool IsDispatchIsEventPublisherBackgroundColor => _tag == 33;
                public bool IsQueryDataItemTextFillColor => _tag == 34;
                public bool IsQueryDataItemStrokeColor => _tag == 35;
                public bool IsQueryDataItemBackgroundColor => _tag == 36;
                public bool IsPagePartControlTextFillColor => _tag == 37;
                public bool IsPagePartControlStrokeColor => _tag == 38;
                public bool IsPagePartControlBackgroundColor => _tag == 39;
                public bool IsPropertyTextFillColor => _tag == 40;
                public bool IsPropertyStrokeColor => _tag == 41;
                public bool IsPropertyBackgroundColor => _tag == 42;
                public bool IsUnknownTextFillColor => _tag == 43;
                public bool IsUnknownStrokeColor => _tag == 44;
                public bool IsUnknownBackgroundColor => _tag == 45;

                internal Color(int _tag) { this._tag = _tag; }

                public int Tag => _tag;

                /// <summary>
                /// For example, tag 44 gives Names[44], which is "UnknownStrokeColor", so the key
                /// is "ProceduralGraphUnknownStrokeColor".
                /// </summary>
                public string ResourceKey => "ProceduralGraph" + ToString();

                public override string ToString() => Names[_tag];

                /// <summary>
                /// Tags lie between 0 and 45, so the difference is between -45 and 45 and ordering
                /// follows declaration order.
                /// </summary>
                public int CompareTo(Color obj) => _tag == obj._tag ? 0 : _tag - obj._tag;

                public int CompareTo(object obj) => CompareTo((Color)obj);

                /// <summary>
                /// The comparer is ignored, as in the other families.
                /// </summary>
                public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);

                public int GetHashCode(IEqualityComparer comp) => _tag;

                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(Color obj, IEqualityComparer comp) => _tag == obj._tag;

                public bool Equals(object obj, IEqualityComparer comp) => obj is Color other && Equals(other, comp);

                /// <summary>
                /// Only the tag decides equality. Two MatchNodeTextFillColor reads are equal, and a
                /// Graph.Color with tag 0 is not.
                /// </summary>
                public bool Equals(Color obj) => _tag == obj._tag;

                public override bool Equals(object obj) => obj is Color other && Equals(other);
            }
        }
    }

    #endregion

    #region Code

    /// <summary>
    /// Holds only enums for code rendering; none of them has methods or state.
    /// </summary>
    public static class Code
    {
        /// <summary>
        /// Byte-backed, like every enum below. SingleSpace is 0, so default(Run) is SingleSpace;
        /// Body is a run in the code body's font.
        /// </summary>
        public enum Run : byte { SingleSpace, Body }

        /// <summary>
        /// The look of a piece of code by what it is; each member is styled by the skin's
        /// Code&lt;Name&gt;TextElementStyle (SkinExtensions.ApplySkin).
        /// </summary>
        public enum TextElement : byte
        {
            /// <summary>
            /// The values are implicit and run from Default at 0 to RecordDelete at 24. Default is
            /// 0, so default(TextElement) is Default. Inserting a member shifts the numbers of
            /// every member after it.
            /// </summary>
            Default, Marker, Emphasized, Unresolvable, SemanticHint, LocalVariable, GlobalVariable, Parameter, ReturnValue,
            BuiltInVariable, DataType, MemberReference, ObjectName, Field, Procedure, Method, Event, EnumValue, OptionValue,
            BuiltInFunction, Commit, RecordRead, RecordInsert, RecordModify, RecordDelete,
        }
    }

    #endregion

    #region Header

    /// <summary>
    /// Enum for header rendering; it has no behaviour.
    /// </summary>
    public static class Header
    {
        /// <summary>
        /// The values are implicit and run from Identifier at 0 to Label at 9, so
        /// default(TextElement) is Identifier.
        /// </summary>
        public enum TextElement : byte { Identifier, HintName, Separator, Semicolon, Colon, Comma, Title, Subtitle, Name, Label }
    }

    #endregion

    #region Type

    /// <summary>
    /// Enums for type rendering. Unlike the others, its TextElement has explicit values.
    /// </summary>
    public static class Type
    {
        /// <summary>
        /// Label is the only member and is 0, so every default Border is Label.
        /// </summary>
        public enum Border : byte { Label }
        /// <summary>
        /// The values are explicit and not contiguous. Punctuation 1, OptionLiteral 2, TypeName 3,
        /// Bracket 4, ModuleLabel 6, Attribute 9, UntranslatedTextLiteral 10, TranslatedTextLiteral
        /// 11, LineBreak 12. The values 0, 5, 7 and 8 have no name, so default(TextElement) is 0 and matches no
        /// member. Adding a member without an explicit value takes the next number after the one
        /// before it. For example, a member placed after Bracket would become 5.
        /// </summary>
        public enum TextElement : byte { Punctuation = 1, OptionLiteral, TypeName, Bracket, ModuleLabel = 6, Attribute = 9, UntranslatedTextLiteral, TranslatedTextLiteral, LineBreak, }
    }

    #endregion

    #region Misc

    /// <summary>
    /// Enums for miscellaneous items.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// Developer is the only member, with value 0, so default(MenuItem) is Developer.
        /// </summary>
        public enum MenuItem : byte { Developer }
        /// <summary>
        /// The values are implicit and run from PropertyIdentifier at 0 to DeclarationListSeparator
        /// at 4, so the default is PropertyIdentifier.
        /// </summary>
        public enum TextElement : byte { PropertyIdentifier, ExtendedPropertyIdentifier, LabelPropertyIdentifier, DeclarationHeaderSeparator, DeclarationListSeparator }
    }

    #endregion
}
