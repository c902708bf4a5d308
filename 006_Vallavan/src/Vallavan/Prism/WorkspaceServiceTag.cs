/*
 * Defines a closed set of twelve workspace service kinds, each exposed as one shared instance
 * carrying an integer tag from 0 to 11. The constructor is internal, so code outside the assembly
 * cannot add cases. Equality, hashing and ordering all look only at the tag. As a result, two
 * instances with the same tag are interchangeable and cases sort by their number. Text output for
 * ToString and the debugger goes through F# printf-style formatting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    [Serializable]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class WorkspaceServiceTag :
        IEquatable<WorkspaceServiceTag>,
        IStructuralEquatable,
        IComparable<WorkspaceServiceTag>,
        IComparable,
        IStructuralComparable
    {
        /// <summary>
        /// The only state, fixed at construction; it is the whole identity used by every
        /// comparison, hash and Is check.
        /// </summary>
        internal readonly int _tag;

        internal WorkspaceServiceTag(int _tag)
        {
            this._tag = _tag;
        }

        public static WorkspaceServiceTag WorkspaceLanguageTranslationIndexAgent { get; } = new(0);

        /// <summary>
        /// Each Is property compares Tag to the number its case was built with, so the number in a
        /// case's constructor call and in its check must stay matched.
        /// </summary>
        public bool IsWorkspaceLanguageTranslationIndexAgent => Tag == 0;

        public static WorkspaceServiceTag WorkspaceDiscoveryFileProvider { get; } = new(1);

        public bool IsWorkspaceDiscoveryFileProvider => Tag == 1;

        // Scope for objects whose disposal releases caches (e.g. package source caches)
        public static WorkspaceServiceTag PackageCachePinScope { get; } = new(2);

        public bool IsPackageCachePinScope => Tag == 2;

        public static WorkspaceServiceTag ViewModel { get; } = new(3);

        public bool IsViewModel => Tag == 3;

        public static WorkspaceServiceTag CloseWindow { get; } = new(4);

        public bool IsCloseWindow => Tag == 4;

        public static WorkspaceServiceTag WindowClosingSubscription { get; } = new(5);

        public bool IsWindowClosingSubscription => Tag == 5;

        public static WorkspaceServiceTag WindowClosedSubscription { get; } = new(6);

        public bool IsWindowClosedSubscription => Tag == 6;

        public static WorkspaceServiceTag WindowKeyboardFocusSubscription { get; } = new(7);

        public bool IsWindowKeyboardFocusSubscription => Tag == 7;

        public static WorkspaceServiceTag WorkspaceDiscoveryFileProviderObserverSubscription { get; } = new(8);

        public bool IsWorkspaceDiscoveryFileProviderObserverSubscription => Tag == 8;

        public static WorkspaceServiceTag WorkspaceDiscoveryFileProviderObserverSubscriptionToCheckRepository { get; } = new(9);

        public bool IsWorkspaceDiscoveryFileProviderObserverSubscriptionToCheckRepository => Tag == 9;

        public static WorkspaceServiceTag ObjectTranslationIndexCreatedSubscription { get; } = new(10);

        public bool IsObjectTranslationIndexCreatedSubscription => Tag == 10;

        public static WorkspaceServiceTag ObjectTranslationIndexDestroyedSubscription { get; } = new(11);

        public bool IsObjectTranslationIndexDestroyedSubscription => Tag == 11;

        public int Tag => _tag;

        internal object __DebugDisplay()
        {
            // The debugger text uses the same F# formatting as ToString but with its own format
            // string; nq in the attribute shows it without quotes.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceServiceTag, string>>(
                new PrintfFormat<FSharpFunc<WorkspaceServiceTag, string>, Unit, string, string, WorkspaceServiceTag>("%+0.8A"))
                .Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<WorkspaceServiceTag, string>>(
                new PrintfFormat<FSharpFunc<WorkspaceServiceTag, string>, Unit, string, string, WorkspaceServiceTag>("%+A"))
                .Invoke(this);
        }

        /// <summary>
        /// Null sorts before any instance because this returns 1. The tag difference gives the
        /// sign; for example, ViewModel (3) against CloseWindow (4) gives -1. Tags stay within 0 to
        /// 11, so the subtraction cannot overflow.
        /// </summary>
        public int CompareTo(WorkspaceServiceTag obj)
        {
            if (obj == null)
            {
                return 1;
            }

            return _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an object of another type. A null argument
            // passes the cast and yields 1.
            return CompareTo((WorkspaceServiceTag)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer argument is not used; ordering is always by tag.
            return CompareTo((WorkspaceServiceTag)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // Using the tag as the hash gives each of the twelve cases a distinct hash code.
            return _tag;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(WorkspaceServiceTag obj, IEqualityComparer comp)
        {
            return obj != null && _tag == obj._tag;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // An object of another type or null yields false here, whereas CompareTo(object)
            // throws for another type.
            return obj is WorkspaceServiceTag other && Equals(other, comp);
        }

        public bool Equals(WorkspaceServiceTag obj)
        {
            return obj != null && _tag == obj._tag;
        }

        public override bool Equals(object obj)
        {
            return obj is WorkspaceServiceTag other && Equals(other);
        }
    }
}
