/*
 * Defines two small closed choice types for a view model: which on-premises authentication method
 * is selected, and which page is showing. Each type holds one integer tag and exposes exactly two
 * shared instances through static properties. Equality, ordering and hashing all reduce to
 * comparing that tag, so Windows and InputStringPage (tag 0) order before UserPassword and
 * ConnectPage (tag 1). Text for debugging and ToString comes from FSharp.Core structured
 * formatting, and OnPremAuthType also offers a fixed readable Label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel {
    /// <summary>
    /// Chooses between Windows authentication (tag 0) and user/password authentication (tag 1).
    /// RequireQualifiedAccess makes F# callers write OnPremAuthType.Windows rather than a bare case
    /// name.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class OnPremAuthType : IEquatable<OnPremAuthType>, IStructuralEquatable, IComparable<OnPremAuthType>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case number, set once at construction: 0 for Windows, 1 for UserPassword. Every
        /// comparison, hash, Label and Is* test reads only this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instance returned by every Windows access, so all Windows values are the same
        /// object as well as equal by tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly OnPremAuthType _unique_Windows = new OnPremAuthType(0);

        /// <summary>
        /// Shared instance returned by every UserPassword access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly OnPremAuthType _unique_UserPassword = new OnPremAuthType(1);

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(OnPremAuthType))]
        [DebuggerNonUserCode]
        internal OnPremAuthType(int _tag) {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static OnPremAuthType Windows {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get {
                return OnPremAuthType._unique_Windows;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsWindows {
            [DebuggerNonUserCode]
            get {
                // True only for tag 0; reading Tag gives the same value as reading the field.
                return this.Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static OnPremAuthType UserPassword {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get {
                return OnPremAuthType._unique_UserPassword;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUserPassword {
            [DebuggerNonUserCode]
            get {
                return this.Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get {
                return this._tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            // Text the debugger shows through the DebuggerDisplay attribute, built by FSharp.Core
            // structured printing with the "%+0.8A" pattern.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OnPremAuthType, string>>(new PrintfFormat<FSharpFunc<OnPremAuthType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            // Uses the same FSharp.Core structured printing as the debugger text, with the plain
            // "%+A" pattern.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OnPremAuthType, string>>(new PrintfFormat<FSharpFunc<OnPremAuthType, string>, Unit, string, string, OnPremAuthType>("%+A")).Invoke(this);
        }

        public int CompareTo(OnPremAuthType obj) {
            // A null argument sorts before any instance, so that case returns 1.
            if (this == null)
                return obj != null ? -1 : 0;
            if (obj != null) {
                int index1 = this._tag;
                int index2 = obj._tag;
                if (index1 == index2)
                    return 0;
                // The result is the tag difference. Windows against UserPassword gives 0 - 1 = -1,
                // the reverse gives 1, and equal tags return 0 earlier.
                return index1 - index2;
            }
            return 1;
        }

        public int CompareTo(object obj) {
            // The cast throws InvalidCastException for a non-null object of another type. A null
            // argument passes through to the typed overload and yields 1.
            return this.CompareTo((OnPremAuthType)obj);
        }

        public int CompareTo(object obj, IComparer comp) {
            // Structural comparison used by F# generic comparison; the result is the same tag
            // difference as the typed CompareTo.
            OnPremAuthType onPremAuthType = (OnPremAuthType)obj;
            if (this == null)
                return onPremAuthType != null ? -1 : 0;
            if ((OnPremAuthType)obj != null) {
                int tag1 = this._tag;
                int tag2 = onPremAuthType._tag;
                if (tag1 == tag2)
                    return 0;
                return tag1 - tag2;
            }
            return 1;
        }

        public int GetHashCode(IEqualityComparer comp) {
            if (this == null)
                return 0;
            // The hash is the tag itself, 0 or 1, so equal values hash alike.
            return this._tag;
        }

        public sealed override int GetHashCode() {
            // Routes through the structural overload with FSharp.Core's generic equality comparer;
            // the result is still just the tag.
            return this.GetHashCode((IEqualityComparer)LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two values are equal exactly when their tags match; a null argument is unequal to any
        /// instance.
        /// </summary>
        public bool Equals(OnPremAuthType obj, IEqualityComparer comp) {
            if (this == null)
                return obj == null;
            if (obj != null) {
                int index = this._tag;
                int num = obj._tag;
                return index == num;
            }
            return false;
        }

        public bool Equals(object obj, IEqualityComparer comp) {
            OnPremAuthType onPremAuthType1 = this;
            // The as-cast yields null for null or for another type, which returns false instead of
            // throwing, unlike CompareTo(object).
            OnPremAuthType onPremAuthType2 = obj as OnPremAuthType;
            if (onPremAuthType2 != null)
                return onPremAuthType1.Equals(onPremAuthType2, comp);
            return false;
        }

        /// <summary>
        /// Fixed display text. Tag 1 gives "User/Password", and every other tag, including 0, falls
        /// to the default "Windows".
        /// </summary>
        public string Label {
            get {
                switch (this.Tag) {
                    case 1:
                        return "User/Password";
                    default:
                        return "Windows";
                }
            }
        }

        /// <summary>
        /// Typed equality used by Equals(object). It follows the same tag-match rule as the
        /// structural overload.
        /// </summary>
        public bool Equals(OnPremAuthType obj) {
            if (this == null)
                return obj == null;
            if (obj != null) {
                int index = this._tag;
                int num = obj._tag;
                return index == num;
            }
            return false;
        }

        public sealed override bool Equals(object obj) {
            // Objects of other types, and null, are unequal to any instance here rather than
            // causing an exception.
            OnPremAuthType obj1 = obj as OnPremAuthType;
            if (obj1 != null)
                return this.Equals(obj1);
            return false;
        }
    }

    /// <summary>
    /// Tracks which page is showing: InputStringPage (tag 0) or ConnectPage (tag 1). Unlike
    /// OnPremAuthType, it has no Label and no qualified-access requirement; its equality, ordering
    /// and hashing work the same way.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class CurrentPage : IEquatable<CurrentPage>, IStructuralEquatable, IComparable<CurrentPage>, IComparable, IStructuralComparable {
        /// <summary>
        /// Case number, set once at construction: 0 for InputStringPage, 1 for ConnectPage. Every
        /// comparison, hash and Is* test reads only this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instance returned by every InputStringPage access, so all such values are one
        /// object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly CurrentPage _unique_InputStringPage = new CurrentPage(0);

        /// <summary>
        /// Shared instance returned by every ConnectPage access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly CurrentPage _unique_ConnectPage = new CurrentPage(1);

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CurrentPage))]
        [DebuggerNonUserCode]
        internal CurrentPage(int _tag) {
            // Stores the case number as given; the two static fields call it with 0 and 1.
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static CurrentPage InputStringPage {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get {
                return CurrentPage._unique_InputStringPage;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsInputStringPage {
            [DebuggerNonUserCode]
            get {
                // True only for tag 0, the input page.
                return this.Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static CurrentPage ConnectPage {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get {
                return CurrentPage._unique_ConnectPage;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsConnectPage {
            [DebuggerNonUserCode]
            get {
                // True only for tag 1, the connect page.
                return this.Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get {
                return this._tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            // Debugger text from FSharp.Core structured printing with the "%+0.8A" pattern.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CurrentPage, string>>(new PrintfFormat<FSharpFunc<CurrentPage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CurrentPage, string>>(new PrintfFormat<FSharpFunc<CurrentPage, string>, Unit, string, string, CurrentPage>("%+A")).Invoke(this);
        }

        public int CompareTo(CurrentPage obj) {
            // A null argument sorts before any instance, so that case returns 1.
            if (this == null)
                return obj != null ? -1 : 0;
            if (obj != null) {
                int index1 = this._tag;
                int index2 = obj._tag;
                if (index1 == index2)
                    return 0;
                // Ordering follows the tag difference, so InputStringPage against ConnectPage
                // gives 0 - 1 = -1 and the input page sorts first.
                return index1 - index2;
            }
            return 1;
        }

        public int CompareTo(object obj) {
            // Like the OnPremAuthType version, a non-null object of another type throws
            // InvalidCastException here.
            return this.CompareTo((CurrentPage)obj);
        }

        public int CompareTo(object obj, IComparer comp) {
            // Structural comparison for F# generic comparison; it gives the same tag difference as
            // the typed overload.
            CurrentPage currentPage = (CurrentPage)obj;
            if (this == null)
                return currentPage != null ? -1 : 0;
            if ((CurrentPage)obj != null) {
                int tag1 = this._tag;
                int tag2 = currentPage._tag;
                if (tag1 == tag2)
                    return 0;
                return tag1 - tag2;
            }
            return 1;
        }

        public int GetHashCode(IEqualityComparer comp) {
            if (this == null)
                return 0;
            // The hash is the tag itself, 0 or 1.
            return this._tag;
        }

        public sealed override int GetHashCode() {
            // Goes through the structural overload with FSharp.Core's generic equality comparer,
            // still giving the tag.
            return this.GetHashCode((IEqualityComparer)LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Equal exactly when the tags match; a null argument is unequal to any instance.
        /// </summary>
        public bool Equals(CurrentPage obj, IEqualityComparer comp) {
            if (this == null)
                return obj == null;
            if (obj != null) {
                int index = this._tag;
                int num = obj._tag;
                return index == num;
            }
            return false;
        }

        public bool Equals(object obj, IEqualityComparer comp) {
            CurrentPage currentPage1 = this;
            // The as-cast turns null or another type into a false result rather than an exception.
            CurrentPage currentPage2 = obj as CurrentPage;
            if (currentPage2 != null)
                return currentPage1.Equals(currentPage2, comp);
            return false;
        }

        /// <summary>
        /// Typed equality used by Equals(object), with the same tag-match rule.
        /// </summary>
        public bool Equals(CurrentPage obj) {
            if (this == null)
                return obj == null;
            if (obj != null) {
                int index = this._tag;
                int num = obj._tag;
                return index == num;
            }
            return false;
        }

        public sealed override bool Equals(object obj) {
            // Objects of other types, and null, compare unequal here without throwing.
            CurrentPage obj1 = obj as CurrentPage;
            if (obj1 != null)
                return this.Equals(obj1);
            return false;
        }
    }
}
