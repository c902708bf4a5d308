/*
 * Models how a free-text search ended as one of three cases held in a small class hierarchy.
 * Completed and LimitReached carry no data, and each is served by a single shared instance.
 * Stopped carries an int percentage, and NewStopped creates a new instance on each call. Tag
 * numbers the cases 0, 1 and 2; equality, hashing and ordering compare Tag first and look at the
 * Stopped percentage only when both tags match. Text forms come from F# structured printing, and
 * the nested debug-view classes decide what the debugger shows for each case.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel.FreeTextSearch;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class FreeTextSearchEnd : IEquatable<FreeTextSearchEnd>, IComparable<FreeTextSearchEnd>, IComparable, System.Collections.IStructuralEquatable, System.Collections.IStructuralComparable
{

    /// <summary>
    /// The constructor is internal, so code outside this assembly can only get values from
    /// Completed, LimitReached and NewStopped.
    /// </summary>
    [DebuggerNonUserCode()]
    internal FreeTextSearchEnd()
    {
    }

    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [DebuggerTypeProxy(typeof(CompletedDebugView))]
    internal class _Completed : FreeTextSearchEnd
    {
        [DebuggerNonUserCode()]
        internal _Completed()
        {
        }
    }

    /// <summary>
    /// One instance serves every Completed value. _Completed has no fields, so Equals and reference
    /// equality agree for it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FreeTextSearchEnd _unique_Completed = new _Completed();

    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FreeTextSearchEnd Completed
    {
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
            return _unique_Completed;
        }
    }
    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCompleted
    {
        [DebuggerNonUserCode()]
        get
        {
            return this is _Completed;
        }
    }

    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [DebuggerTypeProxy(typeof(LimitReachedDebugView))]
    internal class _LimitReached : FreeTextSearchEnd
    {
        [DebuggerNonUserCode()]
        internal _LimitReached()
        {
        }
    }

    /// <summary>
    /// Like _unique_Completed, this is the only LimitReached value that the public members hand
    /// out.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FreeTextSearchEnd _unique_LimitReached = new _LimitReached();

    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FreeTextSearchEnd LimitReached
    {
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
            return _unique_LimitReached;
        }
    }
    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsLimitReached
    {
        [DebuggerNonUserCode()]
        get
        {
            return this is _LimitReached;
        }
    }

    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [Serializable]
    [DebuggerTypeProxy(typeof(StoppedDebugView))]
    public class Stopped : FreeTextSearchEnd
    {
        /// <summary>
        /// The constructor stores the int exactly as given. Nothing limits it to 0 through 100, and
        /// negative values are kept unchanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _searchedPercent;

        [DebuggerNonUserCode()]
        internal Stopped(int _searchedPercent) : base()
        {
            this._searchedPercent = _searchedPercent;
        }
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public int searchedPercent { [DebuggerNonUserCode()] get { return this._searchedPercent; } }
    }
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode()]
    public static FreeTextSearchEnd NewStopped(int _searchedPercent)
    {
        return new Stopped(_searchedPercent);
    }

    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStopped
    {
        [DebuggerNonUserCode()]
        get
        {
            return this is Stopped;
        }
    }
    [DebuggerNonUserCode()]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        [DebuggerNonUserCode()]
        get
        {
            // Stopped is tested first, then _LimitReached. Any other instance reports 0, the
            // Completed tag.
            return this is Stopped
                ? 2
                : this is _LimitReached
                    ? 1
                    : /* Completed */ 0;
        }
    }

    [DebuggerNonUserCode()]
    [SpecialName()]
    internal object __DebugDisplay()
    {
        // This is the string named in the DebuggerDisplay attributes. The F# %A format with the +
        // flag prints the case name together with its fields.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<FreeTextSearchEnd, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<FreeTextSearchEnd, string>, Unit, string, string, FreeTextSearchEnd>("%+A")).Invoke(this);
    }

    /// <summary>
    /// A null obj sorts before this instance. Otherwise the work goes to the IComparer overload,
    /// which holds the actual ordering rules.
    /// </summary>
    public int CompareTo(FreeTextSearchEnd obj)
    {
        return this == null
            ? (obj != null
                ? -1
                : 0)
            : (obj == null
                ? 1
                : this.CompareTo(obj, LanguagePrimitives.GenericComparer));
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public int CompareTo(object obj)
    {
        return CompareTo((FreeTextSearchEnd)obj);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public int CompareTo(object obj, IComparer comp)
    {
        // This is a hard cast. An argument of any other type throws InvalidCastException, while
        // null passes through and gives 1.
        FreeTextSearchEnd that = (FreeTextSearchEnd)(obj);
        // Cases sort Completed < LimitReached < Stopped. When the tags differ, the result is the
        // raw tag difference, so its size can exceed 1: Completed against Stopped(10) gives 0 - 2
        // = -2. When both are Stopped, the percentages decide: Stopped(30) against Stopped(70)
        // gives 0 - 1 = -1.
        var result = this == null
            ? (that != null
                ? -1
                : 0)
            : (that == null
                ? 1
                : ((((this.Tag < that.Tag) ? -1 : ((this.Tag > that.Tag) ? 1 : 0)) == 0)
                    ? ((this is Stopped)
                        ? (((((Stopped)this)._searchedPercent > ((Stopped)that)._searchedPercent) ? 1 : 0) - ((((Stopped)this)._searchedPercent < ((Stopped)that)._searchedPercent) ? 1 : 0))
                        : 0)
                    : (this.Tag - that.Tag)));
        return result;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public int GetHashCode(IEqualityComparer comp)
    {
        // Completed and LimitReached hash to their tags, 0 and 1. For Stopped, the shift term is
        // 128 + 0, so Stopped(50) hashes to -1640531527 + 178. These values must stay consistent
        // with Equals: equal values must give equal hashes.
        return this == null
            ? 0
            : (this is Stopped
                ? ((-1640531527) + (((Stopped)this)._searchedPercent + (((2) << 6) + ((2) >> 2))))
                : this.Tag);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed override int GetHashCode()
    {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(FreeTextSearchEnd obj, IEqualityComparer comp)
    {
        // Tags must match first. Only then does the percentage matter, and only for Stopped, so
        // the casts on obj are reached only when it is also Stopped.
        var result = this == null
            ? obj == null
            : ((obj != null) &&
                    (((this.Tag == obj.Tag) ? ((this is Stopped)
                        ? (((Stopped)this)._searchedPercent == ((Stopped)obj)._searchedPercent)
                        : true) : false)));
        return result;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool Equals(object obj, IEqualityComparer comp)
    {
        // The as cast turns null or any other type into null, so such arguments give false instead
        // of throwing.
        FreeTextSearchEnd that = obj as FreeTextSearchEnd;
        var isSearchEnd = that != null;
        return isSearchEnd && this.Equals(that, comp);
    }

    public bool Equals(FreeTextSearchEnd obj)
    {
        // Same rule as the comparer overload: LimitReached equals only LimitReached, and Stopped
        // values must also have equal percentages.
        var result = this == null
            ? obj == null
            : ((obj != null) &&
                    (((this.Tag == obj.Tag) ? ((this is Stopped)
                        ? (((Stopped)this)._searchedPercent == ((Stopped)obj)._searchedPercent)
                        : true) : false)));
        return result;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed override bool Equals(object obj)
    {
        FreeTextSearchEnd that = obj as FreeTextSearchEnd;
        var isSearchEnd = that != null;
        return isSearchEnd && this.Equals(that);
    }

    /// <summary>
    /// The debugger shows a proxy's public members in place of the object's own. This proxy wraps
    /// only a private field, so a Completed value shows no members.
    /// </summary>
    [SpecialName()]
    internal class CompletedDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly _Completed _obj;

        [DebuggerNonUserCode()]
        public CompletedDebugView(_Completed obj)
        {
            this._obj = obj;
        }
    }

    [SpecialName()]
    internal class LimitReachedDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly _LimitReached _obj;

        [DebuggerNonUserCode()]
        public LimitReachedDebugView(_LimitReached obj)
        {
            this._obj = obj;
        }
    }


    /// <summary>
    /// This is the only proxy with a public member, so the debugger shows searchedPercent only for
    /// Stopped values.
    /// </summary>
    [SpecialName()]
    internal class StoppedDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Stopped _obj;

        [DebuggerNonUserCode()]
        public StoppedDebugView(Stopped obj)
        {
            this._obj = obj;
        }
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        public int searchedPercent { [DebuggerNonUserCode()] get { return this._obj._searchedPercent; } }
    }
}
