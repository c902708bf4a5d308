/*
 * Defines two case types for the view-model layer. NodeMatch is a three-case value whose only
 * state is an integer tag, and its equality, hashing and ordering all reduce to comparing that
 * tag. ListCollectionViewNode pairs a WPF ListCollectionView either with nothing (Root) or with a
 * TreeNodeView (Node). Callers reach the view through View whichever case they hold. AddSortBy
 * turns a path-building function into a property-path string and appends a sort rule to that view,
 * while the nested debug-view classes surface each case's fields in the debugger.
 */
namespace Vallavan.Prism.ViewModel {
    using System;
    using System.Collections;
    using System.Collections.Frozen;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Basis.XamlPath;

    [Serializable]
    [Struct]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public struct NodeMatch :
        IEquatable<NodeMatch>, IStructuralEquatable,
        IComparable<NodeMatch>, IComparable, IStructuralComparable {
        /// <summary>
        /// Each access builds a new value, but equality compares only the tag, so separate
        /// instances of the same case are equal.
        /// </summary>
        /// <summary>The case numbers, for switching on <c>Tag</c>.</summary>
        public static class Tags
        {
            /// <summary>
            /// These are the same integers that the case properties below pass to the constructor
            /// and that the Is* properties test, so switching on Tag with them matches the cases.
            /// They also fix the ordering Accept &lt; Reject &lt; RejectDescendantsAndSelf.
            /// </summary>
            public const int Accept = 0;
            public const int Reject = 1;
            public const int RejectDescendantsAndSelf = 2;
        }

        /// <summary>
        /// Because default(NodeMatch) has _tag 0, an uninitialised field or array element of this
        /// type equals Accept and reports IsAccept.
        /// </summary>
        public static NodeMatch Accept => new NodeMatch(0);

        public bool IsAccept => Tag == 0;

        public static NodeMatch Reject => new NodeMatch(1);

        public bool IsReject => Tag == 1;

        public static NodeMatch RejectDescendantsAndSelf => new NodeMatch(2);

        public bool IsRejectDescendantsAndSelf => Tag == 2;

        /// <summary>
        /// Keeps this struct's fields and properties from being trimmed whenever the constructor is
        /// kept, so reflection-based printing in ToString and the debugger display can still read
        /// them.
        /// </summary>
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields,
            typeof(NodeMatch)
        )]
        internal NodeMatch(int _tag) {
            this._tag = _tag;
        }

        public int Tag => _tag;

        /// <summary>
        /// Feeds the DebuggerDisplay attribute, formatting the value with F#'s structured %A
        /// printer as ToString does, but with its own format flags.
        /// </summary>
        [SpecialName]
        internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<NodeMatch, string>, Unit, string, string, string>("%+0.8A")
            ).Invoke(this);

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<NodeMatch, string>, Unit, string, string, NodeMatch>("%+A")
            ).Invoke(this);

        /// <summary>
        /// Orders by tag alone: Accept.CompareTo(RejectDescendantsAndSelf) compares 0 with 2 and
        /// returns a negative number.
        /// </summary>
        public int CompareTo(NodeMatch obj) {
            return _tag.CompareTo(obj._tag);
        }

        /// <summary>
        /// Unboxes without a type test, so a boxed value of another type throws
        /// InvalidCastException and null throws NullReferenceException rather than sorting first.
        /// </summary>
        public int CompareTo(object? obj) {
            return this.CompareTo((NodeMatch)obj!);
        }

        /// <summary>
        /// The comparer argument is not consulted, so this gives the same order as
        /// CompareTo(NodeMatch), with the same exceptions for null or foreign types.
        /// </summary>
        public int CompareTo(object? obj, IComparer comp) {
            NodeMatch other = (NodeMatch)obj!;
            return _tag.CompareTo(other._tag);
        }

        /// <summary>
        /// The hash is the tag itself (0, 1 or 2) and ignores comp, which keeps it consistent with
        /// tag-only equality.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            return _tag;
        }

        public override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(NodeMatch obj, IEqualityComparer comp) {
            return _tag == obj._tag;
        }

        /// <summary>
        /// Returns false for null or any object that is not a NodeMatch instead of throwing, unlike
        /// the CompareTo overloads.
        /// </summary>
        public bool Equals(object? obj, IEqualityComparer comp) {
            if (obj is NodeMatch other) {
                return this.Equals(other, comp);
            } else {
                return false;
            }
        }

        public bool Equals(NodeMatch obj) {
            return _tag == obj._tag;
        }

        public override bool Equals(object? obj) {
            if (obj is NodeMatch other) {
                return this.Equals(other);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Holds 0, 1 or 2 as set through the case properties; every comparison, hash and Is* test
        /// reads this field and nothing else.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _tag;
    }

    /// <summary>
    /// Equals and GetHashCode are not overridden here, so instances compare by reference: two Root
    /// values wrapping the same view are still different objects.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ListCollectionViewNode<TData> where TData : class {
        /// <summary>
        /// The internal constructor keeps subclasses within this assembly, and the attribute keeps
        /// nested case types and their fields from being trimmed, so the %A printer can still
        /// reflect over them.
        /// </summary>
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
                | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes,
            typeof(ListCollectionViewNode<>)
        )]
        internal ListCollectionViewNode() { }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ListCollectionViewNode<TData> NewRoot(System.Windows.Data.ListCollectionView _view) {
            return new ListCollectionViewNode<TData>.Root(_view);
        }

        public bool IsRoot => this is ListCollectionViewNode<TData>.Root;

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ListCollectionViewNode<TData> NewNode(
            TreeNodeView<TData> _node, System.Windows.Data.ListCollectionView _view
        ) {
            return new ListCollectionViewNode<TData>.Node(_node, _view);
        }

        public bool IsNode => this is ListCollectionViewNode<TData>.Node;

        /// <summary>
        /// Any instance that is not a Node reports 0, the Root case number, so Tag never needs a
        /// second type test.
        /// </summary>
        public int Tag => this is ListCollectionViewNode<TData>.Node ? 1 : 0;

        [SpecialName]
        internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<ListCollectionViewNode<TData>, string>, Unit, string, string, string>("%+0.8A")
            ).Invoke(this);

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<ListCollectionViewNode<TData>, string>, Unit, string, string, ListCollectionViewNode<TData>>("%+A")
            ).Invoke(this);

        /// <summary>
        /// Tests for Node first and otherwise casts to Root, so callers get the view from either
        /// case without matching on it themselves.
        /// </summary>
        public System.Windows.Data.ListCollectionView View =>
            this is ListCollectionViewNode<TData>.Node nodeCase
                ? nodeCase._view
                : ((ListCollectionViewNode<TData>.Root)this)._view;

        /// <summary>
        /// Appends rather than replaces: each call adds a SortDescription after those already
        /// present, so earlier calls sort first and later ones only break ties. Calling twice with
        /// the same path adds a duplicate entry.
        /// </summary>
        public void AddSortBy(
            ListSortDirection direction,
            FSharpFunc<XamlPath, XamlPath> builder
        ) {
            ListCollectionViewNode<TData> self = this;
            // The caller's function receives XamlPath.Empty and extends it; Build turns the result
            // into the string that SortDescription takes as its property name.
            string field = builder.Invoke(XamlPath.Empty).Build();
            // Changing SortDescriptions makes the WPF view re-sort its items, so several calls in
            // a row can each cause a refresh unless the caller defers it on the view.
            self.View.SortDescriptions.Add(new SortDescription(field, direction));
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(ListCollectionViewNode<>.RootDebugView))]
        public class Root : ListCollectionViewNode<TData> {
            /// <summary>
            /// Set once by the constructor and read both through the view property and through the
            /// base class's View.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly System.Windows.Data.ListCollectionView _view;

            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                    | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields,
                typeof(ListCollectionViewNode<>)
            )]
            [DebuggerNonUserCode]
            internal Root(System.Windows.Data.ListCollectionView _view) {
                this._view = _view;
            }

            /// <summary>
            /// Exposes the case field under its union field name; it returns the same reference as
            /// View on the base class.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public System.Windows.Data.ListCollectionView view {
                [DebuggerNonUserCode]
                get => _view;
            }
        }

        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(ListCollectionViewNode<>.NodeDebugView))]
        public class Node : ListCollectionViewNode<TData> {
            /// <summary>
            /// Both fields are set once in the constructor and stored exactly as passed, with no
            /// null checks on either argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TreeNodeView<TData> _node;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly System.Windows.Data.ListCollectionView _view;

            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                    | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields,
                typeof(ListCollectionViewNode<>)
            )]
            [DebuggerNonUserCode]
            internal Node(
                TreeNodeView<TData> _node, System.Windows.Data.ListCollectionView _view
            ) {
                this._node = _node;
                this._view = _view;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public TreeNodeView<TData> node {
                [DebuggerNonUserCode]
                get => _node;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public System.Windows.Data.ListCollectionView view {
                [DebuggerNonUserCode]
                get => _view;
            }
        }

        [SpecialName]
        internal class RootDebugView {
            /// <summary>
            /// Root names this class in its DebuggerTypeProxy, so the debugger shows this view
            /// property in place of the raw fields hidden by DebuggerBrowsable Never.
            /// </summary>
            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                    | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields,
                typeof(ListCollectionViewNode<>)
            )]
            [DebuggerNonUserCode]
            public RootDebugView(ListCollectionViewNode<TData>.Root obj) {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public System.Windows.Data.ListCollectionView view {
                [DebuggerNonUserCode]
                get {
                    return this._obj._view;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ListCollectionViewNode<TData>.Root _obj;
        }

        [SpecialName]
        internal class NodeDebugView {
            /// <summary>
            /// Node's DebuggerTypeProxy points here, so the debugger lists the node and view fields
            /// through the two properties below.
            /// </summary>
            [DynamicDependency(
                DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties
                    | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields,
                typeof(ListCollectionViewNode<>)
            )]
            [DebuggerNonUserCode]
            public NodeDebugView(ListCollectionViewNode<TData>.Node obj) {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public TreeNodeView<TData> node {
                [DebuggerNonUserCode]
                get {
                    return this._obj._node;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            [DebuggerNonUserCode]
            public System.Windows.Data.ListCollectionView view {
                [DebuggerNonUserCode]
                get {
                    return this._obj._view;
                }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ListCollectionViewNode<TData>.Node _obj;
        }
    }
}
