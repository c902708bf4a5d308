/*
 * Defines three immutable value types for a module dependency graph: node data keyed by a Guid,
 * edge data holding an optional DependencyMagic and an optional version-constraint string, and a
 * seven-case status with no payload. The CompilationMapping attributes mark them as an F# record,
 * a record and a union, so equality, hashing and ordering are structural. Two instances match when
 * their fields match, or for the status when their case tags match, not when they are the same
 * object. The overloads taking an IComparer or IEqualityComparer let an outer structural
 * collection push its comparer down into the fields. The parameterless overloads use F#'s generic
 * comparison and equality, and ToString uses F#'s %+A printing.
 */
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism.ViewModel.ModuleDependencyGraph
{
    /// <summary>
    /// Identifies a node by its Guid and nothing else. Two instances with the same Id are equal,
    /// hash alike and compare as 0, so either can stand in for the other as a dictionary or set
    /// key.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ModuleNodeData : IEquatable<ModuleNodeData>, IStructuralEquatable, IComparable<ModuleNodeData>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing field for Id. The comparison and equality members read it directly on both sides
        /// rather than going through the property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Guid id;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Guid Id
        {
            [DebuggerNonUserCode]
            get
            {
                return id;
            }
        }

        /// <summary>
        /// DynamicDependency tells the IL trimmer to keep this type's fields and properties
        /// whenever the constructor is kept, so reflection-based printing such as %+A can still
        /// find them.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ModuleNodeData))]
        public ModuleNodeData(Guid id)
        {
            this.id = id;
        }

        /// <summary>
        /// %+A prints the record structurally, including its field names.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleNodeData, string>>(new PrintfFormat<FSharpFunc<ModuleNodeData, string>, Unit, string, string, ModuleNodeData>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by Id using F#'s generic comparison. A null argument sorts before any instance,
        /// so x.CompareTo(null) returns 1.
        /// </summary>
        public int CompareTo(ModuleNodeData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, id, obj.id);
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
        /// The direct cast throws InvalidCastException when obj is some other type. A null obj
        /// passes the cast and reaches the null branch, which returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ModuleNodeData)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(ModuleNodeData), but the Guid comparison goes through comp.
        /// This is how IStructuralComparable lets an enclosing structure impose its comparer on
        /// nested fields.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ModuleNodeData other = (ModuleNodeData)obj;
            if (this != null)
            {
                if ((ModuleNodeData)obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, id, other.id);
                }
                return 1;
            }
            if ((ModuleNodeData)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Mixes the Guid's hash into a running value that starts at 0. With num = 0 the shift term
        /// (0 &lt;&lt; 6) + (0 &gt;&gt; 2) is 0, so the result is -1640531527 plus the comparer's
        /// hash of id.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, id) + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Uses F#'s generic equality comparer, so instances that are equal under Equals also hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for a null obj; otherwise it compares the two Ids through comp.
        /// </summary>
        public bool Equals(ModuleNodeData obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, id, obj.id);
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Any obj that is not a ModuleNodeData, null included, yields false instead of throwing.
        /// CompareTo(object) throws in that case.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ModuleNodeData moduleNodeData = obj as ModuleNodeData;
            if (moduleNodeData != null)
            {
                return Equals(moduleNodeData, comp);
            }
            return false;
        }

        /// <summary>
        /// Uses ER equality, under which a value always equals itself. IEquatable-based hashed
        /// collections rely on that.
        /// </summary>
        public bool Equals(ModuleNodeData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(id, obj.id);
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Forwards to the typed overload after an as-cast, so a foreign type or null gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ModuleNodeData moduleNodeData = obj as ModuleNodeData;
            if (moduleNodeData != null)
            {
                return Equals(moduleNodeData);
            }
            return false;
        }
    }

    /// <summary>
    /// Carries the attributes of one dependency edge; both fields are F# options, so either may be
    /// absent. Equality, hashing and ordering all take both fields into account. Two edges with the
    /// same magic but different constraints are therefore distinct keys.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ModuleEdgeData : IEquatable<ModuleEdgeData>, IStructuralEquatable, IComparable<ModuleEdgeData>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Optional DependencyMagic for the edge. F# represents None as null, and the generic
        /// comparison and hashing helpers treat that null as the empty case rather than failing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<DependencyMagic> magic;

        /// <summary>
        /// Optional version-constraint text. In ordering it only breaks ties left by magic.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<string> versionConstraint;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpOption<DependencyMagic> Magic
        {
            [DebuggerNonUserCode]
            get
            {
                return magic;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FSharpOption<string> VersionConstraint
        {
            [DebuggerNonUserCode]
            get
            {
                return versionConstraint;
            }
        }

        /// <summary>
        /// Stores both options as given, with no checks. Pass FSharpOption.None for an absent
        /// value.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ModuleEdgeData))]
        public ModuleEdgeData(FSharpOption<DependencyMagic> magic, FSharpOption<string> versionConstraint)
        {
            this.magic = magic;
            this.versionConstraint = versionConstraint;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleEdgeData, string>>(new PrintfFormat<FSharpFunc<ModuleEdgeData, string>, Unit, string, string, ModuleEdgeData>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Lexicographic order: magic decides first, and versionConstraint is consulted only when
        /// magic compares equal. None sorts before Some, so an edge without magic comes before
        /// every edge that has one. Two edges with equal magic and constraints Some "1.0" and Some
        /// "2.0" order by the generic comparison of those two strings.
        /// </summary>
        public int CompareTo(ModuleEdgeData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<DependencyMagic>>(LanguagePrimitives.GenericComparer, magic, obj.magic);
                    // Any nonzero result from magic is final. Only 0 falls through to the
                    // constraint comparison.
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, versionConstraint, obj.versionConstraint);
                }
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
            return CompareTo((ModuleEdgeData)obj);
        }

        /// <summary>
        /// Same lexicographic order as the typed overload, but both field comparisons use the
        /// supplied comp. A non-ModuleEdgeData obj throws at the cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ModuleEdgeData other = (ModuleEdgeData)obj;
            if (this != null)
            {
                if ((ModuleEdgeData)obj != null)
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<DependencyMagic>>(comp, magic, other.magic);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, versionConstraint, other.versionConstraint);
                }
                return 1;
            }
            if ((ModuleEdgeData)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Hashes versionConstraint first and then folds magic over it. With C = -1640531527, the
        /// first step gives num = C + h(versionConstraint). The second gives C + h(magic) + ((num
        /// &lt;&lt; 6) + (num &gt;&gt; 2)). The fold order is the reverse of the comparison order,
        /// but the result still depends on both fields.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, versionConstraint) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<DependencyMagic>>(comp, magic) + ((num << 6) + (num >> 2)));
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Defaults to F#'s generic equality comparer so the hash stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Short-circuits: the constraint is compared only when magic matches under comp. A null
        /// obj gives false.
        /// </summary>
        public bool Equals(ModuleEdgeData obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<DependencyMagic>>(comp, magic, obj.magic))
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, versionConstraint, obj.versionConstraint);
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// A foreign type or null yields false rather than an exception.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ModuleEdgeData moduleEdgeData = obj as ModuleEdgeData;
            if (moduleEdgeData != null)
            {
                return Equals(moduleEdgeData, comp);
            }
            return false;
        }

        /// <summary>
        /// ER equality on both fields, magic first. This matches the field set used by the hash, so
        /// equal edges hash alike.
        /// </summary>
        public bool Equals(ModuleEdgeData obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<DependencyMagic>>(magic, obj.magic))
                    {
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(versionConstraint, obj.versionConstraint);
                    }
                    return false;
                }
                return false;
            }
            return obj == null;
        }

        public override bool Equals(object obj)
        {
            ModuleEdgeData moduleEdgeData = obj as ModuleEdgeData;
            if (moduleEdgeData != null)
            {
                return Equals(moduleEdgeData);
            }
            return false;
        }
    }

    /// <summary>
    /// Status of a graph node as one of seven cases with no payload. Each case is a single shared
    /// instance held in a static field and identified by its integer tag, 0 to 6. Equality, hashing
    /// and ordering all use the tag alone.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class ModuleNodeStatus : IEquatable<ModuleNodeStatus>, IStructuralEquatable, IComparable<ModuleNodeStatus>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The case number and the type's only instance state. Tag exposes it, and every Is*
        /// property tests it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instances, one per case, with tags in declaration order. The static case
        /// properties return these, so reading Resolved twice gives the same object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_Resolved = new ModuleNodeStatus(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_UnresolvedKnown = new ModuleNodeStatus(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_UnresolvedUnknown = new ModuleNodeStatus(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_UnusedDiscovery = new ModuleNodeStatus(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_Artificial = new ModuleNodeStatus(4);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_Propagator = new ModuleNodeStatus(5);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ModuleNodeStatus _unique_System = new ModuleNodeStatus(6);

        /// <summary>
        /// Internal, so code outside this assembly gets values through the static case properties.
        /// A tag outside 0 to 6 would match no Is* property.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ModuleNodeStatus))]
        [DebuggerNonUserCode]
        internal ModuleNodeStatus(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus Resolved
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Resolved;
            }
        }

        /// <summary>
        /// Tests the tag rather than reference identity, so it is true for any instance whose tag
        /// is 0.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsResolved
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus UnresolvedKnown
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_UnresolvedKnown;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnresolvedKnown
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus UnresolvedUnknown
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_UnresolvedUnknown;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnresolvedUnknown
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus UnusedDiscovery
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_UnusedDiscovery;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnusedDiscovery
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 3;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus Artificial
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Artificial;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsArtificial
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 4;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus Propagator
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Propagator;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPropagator
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 5;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ModuleNodeStatus System
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
            [DebuggerNonUserCode]
            get
            {
                return _unique_System;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSystem
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 6;
            }
        }

        /// <summary>
        /// Case number in declaration order, from 0 for Resolved to 6 for System.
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
        /// Named by the DebuggerDisplay attribute on the type, so the debugger shows the case
        /// through %+0.8A formatting instead of the bare type name.
        /// </summary>
        [DebuggerNonUserCode]
        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleNodeStatus, string>>(new PrintfFormat<FSharpFunc<ModuleNodeStatus, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModuleNodeStatus, string>>(new PrintfFormat<FSharpFunc<ModuleNodeStatus, string>, Unit, string, string, ModuleNodeStatus>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference, which is declaration order. Resolved.CompareTo(System) gives 0
        /// - 6 = -6, and System.CompareTo(UnresolvedKnown) gives 6 - 1 = 5. Callers should look
        /// only at the sign.
        /// </summary>
        public int CompareTo(ModuleNodeStatus obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    if (num == tag)
                    {
                        return 0;
                    }
                    return num - tag;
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
        /// The direct cast throws for a non-ModuleNodeStatus obj; null reaches the null branch and
        /// returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ModuleNodeStatus)obj);
        }

        /// <summary>
        /// Ignores comp: with no payload the tag difference alone decides, exactly as in
        /// CompareTo(ModuleNodeStatus).
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            ModuleNodeStatus moduleNodeStatus = (ModuleNodeStatus)obj;
            if (this != null)
            {
                if ((ModuleNodeStatus)obj != null)
                {
                    int num = _tag;
                    int tag = moduleNodeStatus._tag;
                    if (num == tag)
                    {
                        return 0;
                    }
                    return num - tag;
                }
                return 1;
            }
            if ((ModuleNodeStatus)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, so Resolved hashes to 0 and System to 6; comp is not used.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int tag = _tag;
                return tag;
            }
            return 0;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Equal exactly when the tags match. comp is ignored because there is no payload to
        /// compare.
        /// </summary>
        public bool Equals(ModuleNodeStatus obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// left is simply this. Any obj that is not a ModuleNodeStatus, null included, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ModuleNodeStatus left = this;
            ModuleNodeStatus moduleNodeStatus = obj as ModuleNodeStatus;
            if (moduleNodeStatus != null)
            {
                return left.Equals(moduleNodeStatus, comp);
            }
            return false;
        }

        /// <summary>
        /// Tag equality again, so two separately built instances with the same tag count as equal.
        /// </summary>
        public bool Equals(ModuleNodeStatus obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        public override bool Equals(object obj)
        {
            ModuleNodeStatus moduleNodeStatus = obj as ModuleNodeStatus;
            if (moduleNodeStatus != null)
            {
                return Equals(moduleNodeStatus);
            }
            return false;
        }
    }
}
