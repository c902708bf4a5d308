/*
 * Defines a closed set of two command actions, OpenWindow and CopyToClipboard, each a shared
 * instance told apart by an integer tag (0 and 1). Equality, hashing and ordering all reduce to
 * that tag, so values compare and hash by case only. String output goes through the FSharp.Core
 * printf %A formatter. Outside the assembly, values come only from the two static properties,
 * since the constructor is internal.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Serializable]
[RequireQualifiedAccess()]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class EventPublisherCommandAction : IEquatable<EventPublisherCommandAction>, IStructuralEquatable, IComparable<EventPublisherCommandAction>, IComparable, IStructuralComparable
{
    /// <summary>
    /// Case number: 0 for OpenWindow and 1 for CopyToClipboard. Every comparison and hash below
    /// reads it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// One shared instance per case; the static properties hand these out rather than building new
    /// objects.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly EventPublisherCommandAction _unique_OpenWindow = new(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly EventPublisherCommandAction _unique_CopyToClipboard = new(1);

    /// <summary>
    /// Stores the tag as given, with no range check.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(EventPublisherCommandAction))]
    [DebuggerNonUserCode()]
    internal EventPublisherCommandAction(int _tag)
    {
        this._tag = _tag;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static EventPublisherCommandAction OpenWindow
    {
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get => EventPublisherCommandAction._unique_OpenWindow;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsOpenWindow
    {
        [DebuggerNonUserCode()]
        get => this.Tag == 0;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static EventPublisherCommandAction CopyToClipboard
    {
        [DebuggerNonUserCode()]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get => EventPublisherCommandAction._unique_CopyToClipboard;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCopyToClipboard
    {
        [DebuggerNonUserCode()]
        get => this.Tag == 1;
    }

    /// <summary>
    /// The Is* properties and every comparison read this value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        [DebuggerNonUserCode()]
        get => this._tag;
    }

    /// <summary>
    /// Supplies the DebuggerDisplay text above, formatted with the pattern %+0.8A instead of the
    /// %+A that ToString uses.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode()]
    internal object __DebugDisplay()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EventPublisherCommandAction, string>>(new PrintfFormat<FSharpFunc<EventPublisherCommandAction, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<EventPublisherCommandAction, string>>(new PrintfFormat<FSharpFunc<EventPublisherCommandAction, string>, Unit, string, string, EventPublisherCommandAction>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by tag difference: OpenWindow (0) against CopyToClipboard (1) gives 0-1 = -1, the
    /// reverse gives 1, and the same case gives 0. A null argument sorts first, so a non-null
    /// receiver returns 1.
    /// </summary>
    public int CompareTo(EventPublisherCommandAction obj)
    {
        int num1;
        int num2;
        // Treats a null receiver as lowest: -1 against a non-null argument, 0 against null.
        if (this == null)
        {
            if (obj != null)
            {
                num1 = -1;
            }
            else
            {
                num1 = 0;
            }
        }
        else
        {
            if (obj != null)
            {
                int num3 = this.Tag;
                int num4 = obj.Tag;
                if (num3 == num4)
                {
                    num2 = 0;
                }
                else
                {
                    num2 = num3 - num4;
                }
                return num2;
            }
            num1 = 1;
        }
        return num1;
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException for an argument of another type; null passes
    /// through and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        return CompareTo((EventPublisherCommandAction)obj);
    }

    /// <summary>
    /// Same ordering as CompareTo(EventPublisherCommandAction); the comparer argument is not
    /// consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
        EventPublisherCommandAction eventPublisherCommandAction = (EventPublisherCommandAction)obj;
        int num1;
        int num2;
        if (this == null)
        {
            if (eventPublisherCommandAction != null)
            {
                num1 = -1;
            }
            else
            {
                num1 = 0;
            }
        }
        else
        {
            if (eventPublisherCommandAction != null)
            {
                int num3 = this.Tag;
                int num4 = eventPublisherCommandAction.Tag;
                if (num3 == num4)
                {
                    num2 = 0;
                }
                else
                {
                    num2 = num3 - num4;
                }
                return num2;
            }
            num1 = 1;
        }
        return num1;
    }

    /// <summary>
    /// The hash is the tag itself, for example 1 for CopyToClipboard, so it agrees with Equals,
    /// which also compares tags only. comp is not used.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        int num1;
        if (this == null)
        {
            num1 = 0;
        }
        else
        {
            num1 = this._tag;
        }
        return num1;
    }

    /// <summary>
    /// Delegates to the comparer overload; the result is the tag either way.
    /// </summary>
    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Values are equal when their tags match; null equals only null.
    /// </summary>
    public bool Equals(EventPublisherCommandAction obj, IEqualityComparer comp)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = this._tag;
                int tag = obj.Tag;
                return num == tag;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// The as-casts turn an object of another type into null, which is unequal to a non-null
    /// receiver.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
        return (this as EventPublisherCommandAction).Equals((obj as EventPublisherCommandAction), comp);
    }

    public bool Equals(EventPublisherCommandAction obj)
    {
        if (this != null)
        {
            if (obj != null)
            {
                int num = this.Tag;
                int tag = obj.Tag;
                return num == tag;
            }
            return false;
        }
        return obj == null;
    }

    /// <summary>
    /// An argument of another type becomes null through as and gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        return this.Equals(obj as EventPublisherCommandAction);
    }
}
