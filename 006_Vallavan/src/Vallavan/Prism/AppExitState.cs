/*
 * Models a three-way exit status (Running, Confirming or Exiting) as a closed set of shared
 * instances that differ only by an integer tag. Callers get a case from the static properties and
 * test it with the Is properties or Tag. Equality, hashing and ordering all reduce to comparing
 * that tag, so cases sort in declaration order: Running, then Confirming, then Exiting. ToString
 * and the debugger view format the value with F# structured printing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class AppExitState : IEquatable<AppExitState>, IStructuralEquatable, IComparable<AppExitState>, IComparable, IStructuralComparable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly AppExitState _unique_Running = new AppExitState(0);

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AppExitState))]
    [DebuggerNonUserCode]
    internal AppExitState(int _tag)
    {
        this._tag = _tag;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static AppExitState Running
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Running;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsRunning
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 0;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly AppExitState _unique_Confirming = new AppExitState(1);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static AppExitState Confirming
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Confirming;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsConfirming
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 1;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly AppExitState _unique_Exiting = new AppExitState(2);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static AppExitState Exiting
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        get
        {
            return _unique_Exiting;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsExiting
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag == 2;
        }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        [DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // The "%+0.8A" pattern drives the DebuggerDisplay attribute on the class, so the debugger
        // shows the case name instead of the type name.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AppExitState, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<AppExitState, string>, Unit, string, string, AppExitState>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by tag difference: Exiting (2) compared with Running (0) returns 2, and the reverse
    /// returns -2. A null argument sorts below any case, so a non-null instance compared with null
    /// returns 1.
    /// </summary>
    public int CompareTo(AppExitState? obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                if (num == num2)
                {
                    return 0;
                }
                return num - num2;
            }
            return 1;
        }
        if (obj != null)
        {
            return -1;
        }
        return 0;
    }

    public int CompareTo([AllowNull] object obj)
    {
        // The cast throws InvalidCastException when obj is a non-null object of another type; null
        // passes through and gives 1.
        return CompareTo((AppExitState?)obj);
    }

    /// <summary>
    /// The comparer is never consulted; the result is the same tag ordering as the typed overload.
    /// </summary>
    public int CompareTo([AllowNull] object obj, [DisallowNull] IComparer comp)
    {
        AppExitState? appExitState = (AppExitState?)obj;
        if (this != null)
        {
            if ((AppExitState?)obj != null)
            {
                int num = _tag;
                int num2 = appExitState!._tag;
                if (num == num2)
                {
                    return 0;
                }
                return num - num2;
            }
            return 1;
        }
        if ((AppExitState?)obj != null)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// The hash is the tag itself (0, 1 or 2) whatever comparer is passed, which keeps it in step
    /// with tag-based equality.
    /// </summary>
    public int GetHashCode([DisallowNull] IEqualityComparer comp)
    {
        if (this != null)
        {
            return _tag;
        }
        return 0;
    }

    public sealed override int GetHashCode()
    {
        // Routing through the structural overload gives both hash paths the same number.
        return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(AppExitState? obj, [DisallowNull] IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                return num == num2;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// Any obj that is not an AppExitState, including null, yields false rather than throwing,
    /// unlike the object CompareTo.
    /// </summary>
    public bool Equals([AllowNull] object obj, [DisallowNull] IEqualityComparer comp)
    {
        AppExitState appExitState = this;
        AppExitState? appExitState2 = obj as AppExitState;
        if (appExitState2 != null)
        {
            return appExitState.Equals(appExitState2, comp);
        }
        return false;
    }

    /// <summary>
    /// Two instances are equal exactly when their tags match, even if they are different objects.
    /// </summary>
    public bool Equals(AppExitState? obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = _tag;
                int num2 = obj._tag;
                return num == num2;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// An as-cast guards the typed Equals, so values of other types are simply unequal.
    /// </summary>
    public sealed override bool Equals(object? obj)
    {
        AppExitState? appExitState = obj as AppExitState;
        if (appExitState != null)
        {
            return Equals(appExitState);
        }
        return false;
    }
}
