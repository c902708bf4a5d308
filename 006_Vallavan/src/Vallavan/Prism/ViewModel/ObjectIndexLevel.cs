/*
 * Models three index levels, Module, Type and Object, as an integer tag of 0, 1 or 2, with one
 * shared instance per level. Equality, hashing and ordering all use only the tag, so levels sort
 * as Module < Type < Object. ToGroupDescription turns a level into an optional WPF
 * PropertyGroupDescription. To do that, it uses a caller-supplied function that maps an
 * ObjectIndexProperty to a property path.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class ObjectIndexLevel : IEquatable<ObjectIndexLevel>, IStructuralEquatable, IComparable<ObjectIndexLevel>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// 0 means Module, 1 Type and 2 Object; this is the only state that equality, hashing and
        /// ordering look at.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// The public static properties hand out these singletons, so the same level is normally
        /// the same instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_Module = new ObjectIndexLevel(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_Type = new ObjectIndexLevel(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ObjectIndexLevel _unique_Object = new ObjectIndexLevel(2);

        /// <summary>
        /// The constructor is internal, so code in this assembly can build other instances or tags.
        /// For a tag outside 0 to 2, every Is* property is false.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectIndexLevel))]
        [DebuggerNonUserCode]
        internal ObjectIndexLevel(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexLevel Module
        {
            get { return _unique_Module; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsModule
        {
            // Checks the tag rather than the reference, so a separately built instance with tag 0
            // still counts as Module.
            get { return Tag == 0; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexLevel Type
        {
            get { return _unique_Type; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsType
        {
            get { return Tag == 1; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ObjectIndexLevel Object
        {
            get { return _unique_Object; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsObject
        {
            get { return Tag == 2; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            get { return _tag; }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectIndexLevel, string>>(
                new PrintfFormat<FSharpFunc<ObjectIndexLevel, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ObjectIndexLevel, string>>(
                new PrintfFormat<FSharpFunc<ObjectIndexLevel, string>, Unit, string, string, ObjectIndexLevel>("%+A")).Invoke(this);
        }

        /// <summary>
        /// A null argument returns 1, which sorts null before every level. Otherwise the result is
        /// the tag difference: Object (2) against Module (0) gives 2.
        /// </summary>
        public int CompareTo(ObjectIndexLevel? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return _tag == obj._tag ? 0 : _tag - obj._tag;
        }

        public int CompareTo(object? obj)
        {
            // A non-null object of another type throws on the cast; null passes through and gives
            // 1.
            return CompareTo((ObjectIndexLevel?)obj);
        }

        /// <summary>
        /// The comparer is not used, so the result is the same as the typed CompareTo.
        /// </summary>
        public int CompareTo(object? obj, IComparer? comp)
        {
            ObjectIndexLevel? other = (ObjectIndexLevel?)obj;
            if (other == null)
            {
                return 1;
            }
            return _tag == other._tag ? 0 : _tag - other._tag;
        }

        /// <summary>
        /// The hash is the tag itself (0, 1 or 2), and the comparer is ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer? comp)
        {
            return _tag;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The comparer is ignored; only the tags are compared.
        /// </summary>
        public bool Equals(ObjectIndexLevel? obj, IEqualityComparer? comp)
        {
            return obj != null && _tag == obj._tag;
        }

        public bool Equals(object? obj, IEqualityComparer? comp)
        {
            return obj is ObjectIndexLevel other && Equals(other, comp);
        }

        /// <summary>
        /// Type groups on the path for Object_Type, and Object gives no grouping. Module and any
        /// unknown tag group on the path for Object_Module. For example, if resolvePath maps
        /// Object_Type to "Kind", then Type yields a description grouping on "Kind".
        /// </summary>
        public FSharpOption<PropertyGroupDescription> ToGroupDescription(FSharpFunc<ObjectIndexProperty, string> resolvePath)
        {
            switch (Tag)
            {
                case 1:
                    return FSharpOption<PropertyGroupDescription>.Some(new PropertyGroupDescription(resolvePath.Invoke(ObjectIndexProperty.Object_Type)));
                case 2:
                    // A null FSharpOption is F#'s None, so callers must test for None before
                    // reading Value.
                    return null;
                default:
                    return FSharpOption<PropertyGroupDescription>.Some(new PropertyGroupDescription(resolvePath.Invoke(ObjectIndexProperty.Object_Module)));
            }
        }

        public bool Equals(ObjectIndexLevel? obj)
        {
            return obj != null && _tag == obj._tag;
        }

        public sealed override bool Equals(object? obj)
        {
            return obj is ObjectIndexLevel other && Equals(other);
        }
    }
}
