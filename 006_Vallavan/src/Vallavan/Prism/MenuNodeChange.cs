/*
 * Defines a closed set of four menu node change kinds (Added, Modified, Relinked, Removed) as one
 * sealed class. Each instance carries an integer tag, and equality, ordering and hashing all
 * depend on that tag alone. Each case is exposed as a single cached instance, and the matching IsX
 * property tests the tag. Label turns a case into display text, while ToString and the debugger
 * view use F# structured formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [RequireQualifiedAccess]
    public sealed class MenuNodeChange : IEquatable<MenuNodeChange>, IStructuralEquatable, IComparable<MenuNodeChange>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case tag that all members read: 0 is Added, 1 Modified, 2 Relinked, 3 Removed.
        /// Comparison and hashing use this number directly, so renumbering it changes sort order
        /// and hash values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Each case is built once here, so every Added returned by the property below is the same
        /// object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MenuNodeChange _unique_Added = new MenuNodeChange(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MenuNodeChange _unique_Modified = new MenuNodeChange(1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MenuNodeChange _unique_Relinked = new MenuNodeChange(2);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MenuNodeChange _unique_Removed = new MenuNodeChange(3);

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(MenuNodeChange))]
        [DebuggerNonUserCode]
        internal MenuNodeChange(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static MenuNodeChange Added
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                // Returns the cached instance rather than allocating, so reference equality also
                // holds between two reads of Added.
                return _unique_Added;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsAdded
        {
            [DebuggerNonUserCode]
            get
            {
                // Tests the tag, not the reference, so any instance with tag 0 counts as Added,
                // not just the cached one.
                return this.Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static MenuNodeChange Modified
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Modified;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsModified
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static MenuNodeChange Relinked
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Relinked;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRelinked
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 2;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static MenuNodeChange Removed
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Removed;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRemoved
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 3;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        [DebuggerNonUserCode]
        [SpecialName]
        internal object __DebugDisplay()
        {
            // The debugger shows the value through the F# "%+0.8A" format instead of the default
            // type name.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MenuNodeChange, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.MenuNodeChange,System.String>,Microsoft.FSharp.Core.Unit,System.String,System.String>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // F# "%+A" prints the union case name, so it gives "Relinked", whereas Label gives
            // "Re-linked".
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MenuNodeChange, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Vallavan.Prism.MenuNodeChange,System.String>,Microsoft.FSharp.Core.Unit,System.String,System.String,Vallavan.Prism.MenuNodeChange>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders cases by declaration order through their tags. A null argument sorts before any
        /// case.
        /// </summary>
        public int CompareTo(MenuNodeChange obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    // Tags lie in 0..3, so the difference lies between -3 and 3 and cannot
                    // overflow. For example, Removed (3) against Modified (1) returns 2.
                    return num - num2;
                }
                // A non-null instance compares greater than null.
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an object of another type. A null argument
            // passes through and yields 1.
            return CompareTo((MenuNodeChange)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer argument is not used, so the result matches the typed CompareTo.
            MenuNodeChange menuNodeChange = (MenuNodeChange)obj;
            if (this != null)
            {
                if ((MenuNodeChange)obj != null)
                {
                    int num = this._tag;
                    int num2 = menuNodeChange._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return num - num2;
                }
                return 1;
            }
            if ((MenuNodeChange)obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // The hash is the tag itself, so the four cases hash to 0, 1, 2 and 3 with no
                // collisions.
                return this._tag;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            // Routes through the structural overload with the F# generic comparer, which that
            // overload ignores, so the result is still the tag.
            return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(MenuNodeChange obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    // Two instances are equal when their tags match, even if they are different
                    // objects.
                    return num == num2;
                }
                return false;
            }
            return obj == null;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            MenuNodeChange other = this;
            // Objects of other types and null give false rather than throwing, unlike
            // CompareTo(object).
            MenuNodeChange menuNodeChange = obj as MenuNodeChange;
            if (menuNodeChange != null)
            {
                return other.Equals(menuNodeChange, comp);
            }
            return false;
        }

        public string Label
        {
            get
            {
                // Maps the tag to user-facing text. Tag 0, and any out-of-range tag, falls to the
                // default branch.
                switch (this.Tag)
                {
                    case 1:
                        return "Modified";
                    case 2:
                        // The display text is hyphenated, unlike the case name.
                        return "Re-linked";
                    case 3:
                        return "Removed";
                    default:
                        return "Added";
                }
            }
        }

        public bool Equals(MenuNodeChange obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this._tag;
                    int num2 = obj._tag;
                    return num == num2;
                }
                return false;
            }
            return obj == null;
        }

        public sealed override bool Equals(object obj)
        {
            // Null or a foreign type gives false. Otherwise the typed Equals compares tags.
            MenuNodeChange instance = obj as MenuNodeChange;
            
            if (instance != null)
            {
                return Equals(instance);
            }

            return false;
        }
    }
}
