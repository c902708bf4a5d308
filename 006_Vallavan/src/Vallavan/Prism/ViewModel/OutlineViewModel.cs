/*
 * Defines the view-model values for an outline: an immutable record bundling a forest of
 * TreeNodeView<OutlineDataViewModel> trees with an OutlineNodeKind value and an extension-imports
 * flag, plus two F#-style unions with no payloads, OutlineWriteAction (Skip, SkipTree, Write) and
 * OutlineWriterBehavior (Baseline, Filter). Each union keeps one cached instance per case and
 * identifies cases by an integer tag. Equality, hashing and ordering therefore all reduce to
 * comparing that tag. Nothing here holds mutable state. An OutlineResult is filled once through
 * its constructor and only read afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Immutable record whose three fields are set once in the constructor and exposed only through
    /// getters. NoEquality and NoComparison stop F# code from using = or compare on it. The class
    /// overrides neither Equals nor GetHashCode, so in C# two results with identical contents are
    /// unequal unless they are the same object.
    /// </summary>
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    [global::Microsoft.FSharp.Core.NoEquality]
    [global::Microsoft.FSharp.Core.NoComparison]
    public sealed class OutlineResult
    {
        /// <summary>
        /// Backing store for Forest. FSharpList is immutable, so sharing one list between results
        /// cannot change which nodes either of them holds.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSharpList<TreeNodeView<OutlineDataViewModel>> forest;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal OutlineNodeKind nodeKinds;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool hasExtensionImports;

        /// <summary>
        /// Assigns the arguments in parameter order without validation. A null forest is stored
        /// as-is, and Forest then returns null rather than an empty list.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.OutlineResult))]
        public OutlineResult(FSharpList<TreeNodeView<OutlineDataViewModel>> forest, OutlineNodeKind nodeKinds, bool hasExtensionImports)
        {
            this.forest = forest;
            this.nodeKinds = nodeKinds;
            this.hasExtensionImports = hasExtensionImports;
        }

        /// <summary>
        /// The CompilationMapping indexes on the three properties (0, 1, 2) give each field's
        /// position in the record and match the constructor's parameter order. F# reflection and
        /// the %A printer use that order to list the fields.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public FSharpList<TreeNodeView<OutlineDataViewModel>> Forest
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.forest;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public OutlineNodeKind NodeKinds
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.nodeKinds;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public bool HasExtensionImports
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.hasExtensionImports;
            }
        }

        /// <summary>
        /// Formats the record through F#'s structured "%A" printer with the "+" flag. The text is
        /// built from the field values and so includes the contents of the forest list, which makes
        /// it grow with the size of the outline.
        /// </summary>
        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<OutlineResult, string>, global::Microsoft.FSharp.Core.Unit, string, string, OutlineResult>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Payload-free union with three cases. RequireQualifiedAccess makes F# callers write
    /// OutlineWriteAction.Skip instead of a bare Skip. Cases are ordered by tag, Skip (0) &lt;
    /// SkipTree (1) &lt; Write (2), and CompareTo sorts by that order, so renumbering the tags
    /// changes sorting results.
    /// </summary>
    [Serializable]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public sealed class OutlineWriteAction : global::System.IEquatable<OutlineWriteAction>, global::System.Collections.IStructuralEquatable, global::System.IComparable<OutlineWriteAction>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Case number of this instance, 0 to 2 for the cached cases. Every equality, hash,
        /// comparison and Is* member below reads this field and nothing else.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>The case numbers, for switching on <c>Tag</c>.</summary>
        public static class Tags
        {
            /// <summary>
            /// These constants must stay in step with the integers passed to the cached instances
            /// below and with the literals in the Is* getters. Those places repeat the numbers
            /// rather than referring to these constants.
            /// </summary>
            public const int Skip = 0;
            public const int SkipTree = 1;
            public const int Write = 2;
        }

        /// <summary>
        /// One shared instance per case, and the static getters always return these. Instances
        /// obtained through Skip, SkipTree and Write can therefore also be compared by reference.
        /// Equality still compares tags, so an instance made with the internal constructor and a
        /// matching tag equals the cached one.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly OutlineWriteAction _unique_Skip = new OutlineWriteAction(0);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly OutlineWriteAction _unique_SkipTree = new OutlineWriteAction(1);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly OutlineWriteAction _unique_Write = new OutlineWriteAction(2);

        /// <summary>
        /// Internal, so only this assembly can create instances, and the tag is stored without a
        /// range check. DynamicDependency keeps the listed member kinds of this type from being
        /// removed by trimming. Reflection-based code such as the %A printer reads those members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.OutlineWriteAction))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal OutlineWriteAction(int _tag) { this._tag = _tag; }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static OutlineWriteAction Skip
        {
            // The UnionCase index on each case getter names the case it returns and equals that
            // case's tag.
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineWriteAction._unique_Skip;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSkip
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Tests the tag rather than reference identity, so it is true for any instance
                // with tag 0, not only the cached Skip.
                return this.Tag == 0;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static OutlineWriteAction SkipTree
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineWriteAction._unique_SkipTree;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsSkipTree
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static OutlineWriteAction Write
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineWriteAction._unique_Write;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsWrite
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.Tag == 2;
            }
        }

        /// <summary>
        /// Exposes the case number for switch statements. Compare it against the constants in Tags.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Backs the DebuggerDisplay attribute on the class, where "nq" shows the returned text
        /// without quotes. It uses the same structured printer as ToString, with width and
        /// precision options added to the format.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<OutlineWriteAction, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);

        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<OutlineWriteAction, string>, global::Microsoft.FSharp.Core.Unit, string, string, OutlineWriteAction>("%+A")).Invoke(this);

        /// <summary>
        /// Orders by tag. Skip.CompareTo(Write) is 0.CompareTo(2), which is -1, and
        /// Write.CompareTo(SkipTree) is 1. A null argument sorts before every case, so
        /// x.CompareTo(null) returns 1.
        /// </summary>
        public int CompareTo(OutlineWriteAction obj)
        {
            if ((object)this == null) { if ((object)obj == null) return 0; else return -1; }
            else if ((object)obj == null) return 1; else return (this._tag).CompareTo(obj._tag);
        }

        /// <summary>
        /// Casts directly, so an object of another type throws InvalidCastException instead of
        /// giving a result. A null passes the cast and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((OutlineWriteAction)obj);
        }

        /// <summary>
        /// Ignores the comparer and gives the same tag ordering as the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            // The cast comes before the null checks, so a wrong type throws here, while a null obj
            // gets through to the checks below.
            global::Vallavan.Prism.ViewModel.OutlineWriteAction y = (global::Vallavan.Prism.ViewModel.OutlineWriteAction)obj;
            if ((object)this == null) { if ((object)obj == null) return 0; else return -1; }
            else if ((object)obj == null) return 1; else return (this._tag).CompareTo(y._tag);
        }

        /// <summary>
        /// Returns the tag as the hash, so Skip is 0, SkipTree 1 and Write 2, and ignores the
        /// comparer. This agrees with Equals, which also looks only at the tag.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if ((object)this == null) { return 0; }
            else { return this._tag; }
        }

        /// <summary>
        /// Delegates to the overload above, which ignores its comparer, so the result is simply the
        /// tag.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// True exactly when both instances have the same tag, and false for a null argument. The
        /// comparer is never consulted because the cases carry no data.
        /// </summary>
        public bool Equals(OutlineWriteAction obj, global::System.Collections.IEqualityComparer comp)
        {
            if ((object)this == null) { return (object)obj == null; }
            else if ((object)obj == null) { return false; }
            else { return this._tag == obj._tag; }
        }

        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            // A null or an object of another type fails the as-cast and falls through to false.
            // Unlike CompareTo(object), this never throws for a wrong type.
            global::Vallavan.Prism.ViewModel.OutlineWriteAction y = this; global::Vallavan.Prism.ViewModel.OutlineWriteAction x = obj as global::Vallavan.Prism.ViewModel.OutlineWriteAction; if (x != null) { return y.Equals(x, comp); }
            return false;
        }

        /// <summary>
        /// Same tag test without a comparer. EqualityComparer&lt;T&gt;.Default uses it, so
        /// Dictionary keys and HashSet entries of this type match by tag.
        /// </summary>
        public bool Equals(OutlineWriteAction obj)
        {
            if ((object)this == null) { return (object)obj == null; }
            else if ((object)obj == null) { return false; }
            else { return this._tag == obj._tag; }
        }

        /// <summary>
        /// Non-generic entry point that as-casts and then delegates to the typed Equals, so a
        /// mismatched type or a null compares unequal.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            global::Vallavan.Prism.ViewModel.OutlineWriteAction x = obj as global::Vallavan.Prism.ViewModel.OutlineWriteAction; if (x != null) { return this.Equals(x); }
            return false;
        }
    }

    /// <summary>
    /// Two-case union, Baseline (tag 0) and Filter (tag 1), laid out like OutlineWriteAction but
    /// without a nested Tags class. Switch code must use the literals 0 and 1 or the IsBaseline and
    /// IsFilter getters. Baseline sorts before Filter.
    /// </summary>
    [Serializable]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    public sealed class OutlineWriterBehavior : global::System.IEquatable<OutlineWriterBehavior>, global::System.Collections.IStructuralEquatable, global::System.IComparable<OutlineWriterBehavior>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Case number: 0 for Baseline and 1 for Filter on the cached instances. Every comparison,
        /// hash and equality member reads only this field.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Cached instances returned by the Baseline and Filter getters. Every Baseline obtained
        /// through the getter is the same object, and likewise for Filter.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly OutlineWriterBehavior _unique_Baseline = new OutlineWriterBehavior(0);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly OutlineWriterBehavior _unique_Filter = new OutlineWriterBehavior(1);

        /// <summary>
        /// Internal constructor that stores the tag unchecked. DynamicDependency keeps the listed
        /// members through trimming, as it does for OutlineWriteAction.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Prism.ViewModel.OutlineWriterBehavior))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal OutlineWriterBehavior(int _tag) { this._tag = _tag; }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static OutlineWriterBehavior Baseline
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineWriterBehavior._unique_Baseline;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsBaseline
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Tests the tag, so any instance with tag 0 counts as Baseline, whether or not it
                // is the cached one.
                return this.Tag == 0;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static OutlineWriterBehavior Filter
        {
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return global::Vallavan.Prism.ViewModel.OutlineWriterBehavior._unique_Filter;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsFilter
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                // Tests the tag, so any instance with tag 1 counts as Filter.
                return this.Tag == 1;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Debugger display text, produced by the same formatter settings used for
        /// OutlineWriteAction.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<OutlineWriterBehavior, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);

        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<OutlineWriterBehavior, string>, global::Microsoft.FSharp.Core.Unit, string, string, OutlineWriterBehavior>("%+A")).Invoke(this);

        /// <summary>
        /// Baseline.CompareTo(Filter) is 0.CompareTo(1), which is -1, and
        /// Filter.CompareTo(Baseline) is 1. A null argument returns 1.
        /// </summary>
        public int CompareTo(OutlineWriterBehavior obj)
        {
            if ((object)this == null) { if ((object)obj == null) return 0; else return -1; }
            else if ((object)obj == null) return 1; else return (this._tag).CompareTo(obj._tag);
        }

        public int CompareTo(object obj)
        {
            // A direct cast, so an argument of another type throws InvalidCastException, while
            // null gives 1.
            return this.CompareTo((OutlineWriterBehavior)obj);
        }

        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            // Cast before the null checks, so a wrong type throws here. The comparer is never
            // used.
            global::Vallavan.Prism.ViewModel.OutlineWriterBehavior y = (global::Vallavan.Prism.ViewModel.OutlineWriterBehavior)obj;
            if ((object)this == null) { if ((object)obj == null) return 0; else return -1; }
            else if ((object)obj == null) return 1; else return (this._tag).CompareTo(y._tag);
        }

        /// <summary>
        /// Hash equals the tag, Baseline 0 and Filter 1, with the comparer ignored. This matches
        /// Equals, which compares only tags.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if ((object)this == null) { return 0; }
            else { return this._tag; }
        }

        public sealed override int GetHashCode()
        {
            // Delegates to the comparer overload, whose comparer argument is unused, so the result
            // is the tag.
            return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(OutlineWriterBehavior obj, global::System.Collections.IEqualityComparer comp)
        {
            // True exactly when the tags match. A null argument is unequal to any case.
            if ((object)this == null) { return (object)obj == null; }
            else if ((object)obj == null) { return false; }
            else { return this._tag == obj._tag; }
        }

        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            // The as-cast turns null or a foreign type into false instead of an exception.
            global::Vallavan.Prism.ViewModel.OutlineWriterBehavior y = this; global::Vallavan.Prism.ViewModel.OutlineWriterBehavior x = obj as global::Vallavan.Prism.ViewModel.OutlineWriterBehavior; if (x != null) { return y.Equals(x, comp); }
            return false;
        }

        public bool Equals(OutlineWriterBehavior obj)
        {
            // Tag comparison used by IEquatable-based collections such as Dictionary and HashSet.
            if ((object)this == null) { return (object)obj == null; }
            else if ((object)obj == null) { return false; }
            else { return this._tag == obj._tag; }
        }

        public sealed override bool Equals(object obj)
        {
            // Non-generic equality that delegates to the typed Equals after an as-cast.
            global::Vallavan.Prism.ViewModel.OutlineWriterBehavior x = obj as global::Vallavan.Prism.ViewModel.OutlineWriterBehavior; if (x != null) { return this.Equals(x); }
            return false;
        }
    }
}
