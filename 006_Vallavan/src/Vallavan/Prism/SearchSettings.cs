/*
 * Describes what a search looks for. DeclarationSearchKind is a closed set of three tag-only
 * cases, each a shared singleton that compares and hashes by its integer tag. IdentifierSearch and
 * TextConstantSearch are immutable records that pair a pattern string with a predicate over
 * QualifiedObjectReference, which limits the objects searched. IdentifierSearch also carries a
 * declaration kind and three flags for publishers, subscribers and normal procedures. The records
 * define no equality or comparison of their own, so Equals treats two instances holding the same
 * values as different objects.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    /// <summary>
    /// The cases map to tags as Procedure 0, Publisher 1 and Field 2, and sorting follows the tags,
    /// so Procedure comes before Publisher and Publisher before Field.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class DeclarationSearchKind : IEquatable<DeclarationSearchKind>, IStructuralEquatable, IComparable<DeclarationSearchKind>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag is the only state, and every equality, hash and comparison member reads just
        /// this value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// One instance per case is created once and returned by the static properties, so callers
        /// normally share these three objects; an instance built separately with the same tag still
        /// compares equal because only tags are compared.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DeclarationSearchKind _unique_Procedure = new DeclarationSearchKind(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DeclarationSearchKind _unique_Publisher = new DeclarationSearchKind(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DeclarationSearchKind _unique_Field = new DeclarationSearchKind(2);

        /// <summary>
        /// Stores the tag without a range check; a value outside 0..2 would make all three Is
        /// properties false.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(DeclarationSearchKind))]
        [DebuggerNonUserCode]
        internal DeclarationSearchKind(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DeclarationSearchKind Procedure
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Procedure;
            }
        }

        /// <summary>
        /// Tests the tag rather than reference identity, so any instance carrying tag 0 counts as
        /// Procedure.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsProcedure
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DeclarationSearchKind Publisher
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Publisher;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPublisher
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static DeclarationSearchKind Field
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Field;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsField
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        /// <summary>
        /// Exposes the case number for switching: 0, 1 or 2 for the three shared instances.
        /// </summary>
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

        /// <summary>
        /// Supplies the text named by the DebuggerDisplay attribute on the type, built with F#
        /// structured %A formatting of this case.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DeclarationSearchKind, string>>((PrintfFormat<FSharpFunc<DeclarationSearchKind, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<DeclarationSearchKind, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DeclarationSearchKind, string>>((PrintfFormat<FSharpFunc<DeclarationSearchKind, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<DeclarationSearchKind, string>, Unit, string, string, DeclarationSearchKind>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag alone. A null instance sorts before any non-null one and equals another
        /// null. For example, Publisher (1) against Field (2) gives -1, and Field against Publisher
        /// gives 1.
        /// </summary>
        public int CompareTo(DeclarationSearchKind obj)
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
                    return (num < num2) ? (-1) : 1;
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Casts without a type test, so an argument of another type throws InvalidCastException; a
        /// null argument reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((DeclarationSearchKind)obj);
        }

        /// <summary>
        /// Uses the same tag ordering as the typed overload; the comparer is not consulted because
        /// the tag is a plain int.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            DeclarationSearchKind declarationSearchKind = (DeclarationSearchKind)obj;
            if (this != null)
            {
                if ((DeclarationSearchKind)obj != null)
                {
                    int num = _tag;
                    int num2 = declarationSearchKind._tag;
                    if (num == num2)
                    {
                        return 0;
                    }
                    return (num < num2) ? (-1) : 1;
                }
                return 1;
            }
            if ((DeclarationSearchKind)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, so the three cases hash to 0, 1 and 2, and comp is ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }
            return 0;
        }

        /// <summary>
        /// Routes through the comparer overload so both hash paths give the same value.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two instances are equal exactly when their tags match, and a non-null instance never
        /// equals null.
        /// </summary>
        public bool Equals(DeclarationSearchKind obj, IEqualityComparer comp)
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
        /// Any argument that is not a DeclarationSearchKind, null included, is unequal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            DeclarationSearchKind x = this;
            DeclarationSearchKind declarationSearchKind = obj as DeclarationSearchKind;
            if (declarationSearchKind != null)
            {
                return x.Equals(declarationSearchKind, comp);
            }
            return false;
        }

        public bool Equals(DeclarationSearchKind obj)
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
        /// Mirrors the comparer overload: it is unequal for other types and null, and otherwise
        /// compares tags.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            DeclarationSearchKind declarationSearchKind = obj as DeclarationSearchKind;
            if (declarationSearchKind != null)
            {
                return Equals(declarationSearchKind);
            }
            return false;
        }
    }

    /// <summary>
    /// Settings for a name search. Fields are set only by the constructor and read through get-only
    /// properties.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class IdentifierSearch
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string namePattern;

        /// <summary>
        /// Predicate called with a QualifiedObjectReference to decide whether that object is inside
        /// the search scope.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<QualifiedObjectReference, bool> objectScope;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DeclarationSearchKind kind;

        /// <summary>
        /// The three flags are stored independently; nothing here ties them to kind or rejects all
        /// three being false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool eventPublishers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool eventSubscribers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool normalProcedures;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string NamePattern
        {
            [DebuggerNonUserCode]
            get
            {
                return namePattern;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<QualifiedObjectReference, bool> ObjectScope
        {
            [DebuggerNonUserCode]
            get
            {
                return objectScope;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public DeclarationSearchKind Kind
        {
            [DebuggerNonUserCode]
            get
            {
                return kind;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool EventPublishers
        {
            [DebuggerNonUserCode]
            get
            {
                return eventPublishers;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool EventSubscribers
        {
            [DebuggerNonUserCode]
            get
            {
                return eventSubscribers;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public bool NormalProcedures
        {
            [DebuggerNonUserCode]
            get
            {
                return normalProcedures;
            }
        }

        /// <summary>
        /// Copies each argument unchanged with no validation, so a null pattern, scope or kind is
        /// kept as given.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(IdentifierSearch))]
        public IdentifierSearch(string namePattern, FSharpFunc<QualifiedObjectReference, bool> objectScope, DeclarationSearchKind kind, bool eventPublishers, bool eventSubscribers, bool normalProcedures)
        {
            this.namePattern = namePattern;
            this.objectScope = objectScope;
            this.kind = kind;
            this.eventPublishers = eventPublishers;
            this.eventSubscribers = eventSubscribers;
            this.normalProcedures = normalProcedures;
        }

        /// <summary>
        /// Renders the record with F# %+A structured formatting, which lists each field by name.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<IdentifierSearch, string>>((PrintfFormat<FSharpFunc<IdentifierSearch, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<IdentifierSearch, string>, Unit, string, string, IdentifierSearch>("%+A")).Invoke(this);
        }
    }

    /// <summary>
    /// Settings for a search over text constant values: a value pattern and the same kind of scope
    /// predicate as IdentifierSearch, with no kind or flags.
    /// </summary>
    [Serializable]
    [NoEquality]
    [NoComparison]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TextConstantSearch
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string valuePattern;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<QualifiedObjectReference, bool> objectScope;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string ValuePattern
        {
            [DebuggerNonUserCode]
            get
            {
                return valuePattern;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpFunc<QualifiedObjectReference, bool> ObjectScope
        {
            [DebuggerNonUserCode]
            get
            {
                return objectScope;
            }
        }

        /// <summary>
        /// Stores both arguments without checking them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(TextConstantSearch))]
        public TextConstantSearch(string valuePattern, FSharpFunc<QualifiedObjectReference, bool> objectScope)
        {
            this.valuePattern = valuePattern;
            this.objectScope = objectScope;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TextConstantSearch, string>>((PrintfFormat<FSharpFunc<TextConstantSearch, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<TextConstantSearch, string>, Unit, string, string, TextConstantSearch>("%+A")).Invoke(this);
        }
    }
}
