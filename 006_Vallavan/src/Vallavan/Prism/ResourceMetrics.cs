/*
 * Defines immutable record types for per-type resource counts, GC and binding-failure figures, and
 * a timestamped snapshot that groups them, each with field-by-field equality, ordering and
 * hashing. Reflection helpers read ResourceAttribute options to pick resource types.
 * saveSnapshotAsync writes a snapshot as JSON through an async try/finally: the serialization runs
 * first, then a compensation step tied to the write stream, and the two outcomes are merged into
 * one continuation call by completeAfterCompensation. The print functions turn metric lists,
 * process memory figures and GC counts into aligned text reports.
 */
using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;
using static Vallavan.Basis.StringBuilderOperators;
using IGlobalResourceMetrics = global::Vallavan.Basis.Cleanup.IGlobalResourceMetrics;

namespace Vallavan.Prism;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class ResourceMetrics
{
    /// <summary>
    /// Use counts for one resource type. Ordering compares useCount first and falls back to
    /// activeCount only on a tie, so (2, 9) sorts before (3, 0).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class UseTypeMetric : IEquatable<UseTypeMetric>, IStructuralEquatable, IComparable<UseTypeMetric>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int useCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int activeCount;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int UseCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.useCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int ActiveCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.activeCount;
            }
        }

        /// <summary>
        /// Tells the trimmer to keep this type's fields and properties, so reflection-based readers
        /// such as the JSON serializer used in saveSnapshotAsync can still see them in a trimmed
        /// build.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.UseTypeMetric))]
        public UseTypeMetric(int useCount, int activeCount)
        {
            this.useCount = useCount;
            this.activeCount = activeCount;
        }

        /// <summary>
        /// "%+A" prints the record with its field names. The same pattern is used by every record
        /// type here.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UseTypeMetric, string>>(new PrintfFormat<FSharpFunc<UseTypeMetric, string>, Unit, string, string, UseTypeMetric>("%+A")).Invoke(this);
        }

        /// <summary>
        /// A null argument returns 1, so any instance sorts after null. The other overloads use the
        /// same field order, which keeps CompareTo consistent with Equals.
        /// </summary>
        public int CompareTo(UseTypeMetric? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = this.useCount.CompareTo(obj.useCount);
            if (result != 0)
            {
                return result;
            }
            return this.activeCount.CompareTo(obj.activeCount);
        }

        public int CompareTo(object? obj)
        {
            // A C# cast, so passing an object of another type throws InvalidCastException, while
            // null falls through to the null case above.
            return this.CompareTo((UseTypeMetric?)obj);
        }

        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (UseTypeMetric?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = this.useCount.CompareTo(other.useCount);
            if (result != 0)
            {
                return result;
            }
            return this.activeCount.CompareTo(other.activeCount);
        }

        /// <summary>
        /// The comparer is ignored because both fields are ints. The fields are mixed in reverse
        /// declaration order: activeCount first, then useCount. Each step adds a fixed constant and
        /// shifted copies of the running hash, and the block is unchecked so overflow wraps instead
        /// of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (this.activeCount + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.useCount + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        /// <summary>
        /// Routes through the comparer overload, so both hash paths give the same value and agree
        /// with Equals, which compares the same two fields.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The comparer goes unused because both fields are compared directly as ints.
        /// </summary>
        public bool Equals(UseTypeMetric? obj, IEqualityComparer comp)
        {
            return obj != null && this.useCount == obj.useCount && this.activeCount == obj.activeCount;
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as UseTypeMetric;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(UseTypeMetric? obj)
        {
            return obj != null && this.useCount == obj.useCount && this.activeCount == obj.activeCount;
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as UseTypeMetric;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// Allocation and liveness counts for one resource type. Ordering compares newCount and then
    /// aliveCount, and the hash mixes aliveCount first.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GcTypeMetric : IEquatable<GcTypeMetric>, IStructuralEquatable, IComparable<GcTypeMetric>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int newCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int aliveCount;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int NewCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.newCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int AliveCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.aliveCount;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.GcTypeMetric))]
        public GcTypeMetric(int newCount, int aliveCount)
        {
            this.newCount = newCount;
            this.aliveCount = aliveCount;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GcTypeMetric, string>>(new PrintfFormat<FSharpFunc<GcTypeMetric, string>, Unit, string, string, GcTypeMetric>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Same scheme as UseTypeMetric: null sorts first, then newCount decides, and aliveCount
        /// breaks ties.
        /// </summary>
        public int CompareTo(GcTypeMetric? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = this.newCount.CompareTo(obj.newCount);
            if (result != 0)
            {
                return result;
            }
            return this.aliveCount.CompareTo(obj.aliveCount);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((GcTypeMetric?)obj);
        }

        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (GcTypeMetric?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = this.newCount.CompareTo(other.newCount);
            if (result != 0)
            {
                return result;
            }
            return this.aliveCount.CompareTo(other.aliveCount);
        }

        /// <summary>
        /// Wrapping arithmetic in reverse field order. Equal records always hash equally because
        /// Equals checks the same two ints.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (this.aliveCount + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.newCount + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(GcTypeMetric? obj, IEqualityComparer comp)
        {
            return obj != null && this.newCount == obj.newCount && this.aliveCount == obj.aliveCount;
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as GcTypeMetric;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(GcTypeMetric? obj)
        {
            return obj != null && this.newCount == obj.newCount && this.aliveCount == obj.aliveCount;
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as GcTypeMetric;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// One row of a resource report: where the type lives, two classification flags, and optional
    /// use and GC counts. Either metric may be absent independently.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TypeMetrics : IEquatable<TypeMetrics>, IStructuralEquatable, IComparable<TypeMetrics>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string namespaceName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string typeName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isKnownWorkspaceResource;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isCriticalResource;
        /// <summary>
        /// An absent metric is None, which is a null reference in this representation. Code that
        /// reads these options must test for null before using .Value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<ResourceMetrics.UseTypeMetric> useMetric;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpOption<ResourceMetrics.GcTypeMetric> gcMetric;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string NamespaceName
        {
            [DebuggerNonUserCode]
            get
            {
                return this.namespaceName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string TypeName
        {
            [DebuggerNonUserCode]
            get
            {
                return this.typeName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool IsKnownWorkspaceResource
        {
            [DebuggerNonUserCode]
            get
            {
                return this.isKnownWorkspaceResource;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool IsCriticalResource
        {
            [DebuggerNonUserCode]
            get
            {
                return this.isCriticalResource;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<ResourceMetrics.UseTypeMetric> UseMetric
        {
            [DebuggerNonUserCode]
            get
            {
                return this.useMetric;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public FSharpOption<ResourceMetrics.GcTypeMetric> GcMetric
        {
            [DebuggerNonUserCode]
            get
            {
                return this.gcMetric;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.TypeMetrics))]
        public TypeMetrics(string namespaceName, string typeName, bool isKnownWorkspaceResource, bool isCriticalResource, FSharpOption<ResourceMetrics.UseTypeMetric> useMetric, FSharpOption<ResourceMetrics.GcTypeMetric> gcMetric)
        {
            this.namespaceName = namespaceName;
            this.typeName = typeName;
            this.isKnownWorkspaceResource = isKnownWorkspaceResource;
            this.isCriticalResource = isCriticalResource;
            this.useMetric = useMetric;
            this.gcMetric = gcMetric;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TypeMetrics, string>>(new PrintfFormat<FSharpFunc<TypeMetrics, string>, Unit, string, string, TypeMetrics>("%+A")).Invoke(this);
        }

        /// <summary>
        /// The namespace is compared ordinally first. Only namespaces that match exactly hand over
        /// to compareTypeMetricsFields for typeName, the flags and the metrics, so "A.Z" sorts
        /// before "B.A" whatever the type names are.
        /// </summary>
        public int CompareTo(TypeMetrics? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(this.namespaceName, obj.namespaceName);
            if (result != 0)
            {
                return result;
            }
            return ResourceMetrics.compareTypeMetricsFields(this, obj, null);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((TypeMetrics?)obj);
        }

        /// <summary>
        /// Same ordering as above, but the supplied comparer is passed down for the two option
        /// fields. The strings and flags are always compared ordinally and directly.
        /// </summary>
        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (TypeMetrics?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(this.namespaceName, other.namespaceName);
            if (result != 0)
            {
                return result;
            }
            return ResourceMetrics.compareTypeMetricsFieldsWith(comp, this, other, null);
        }

        /// <summary>
        /// string.GetHashCode is randomized per process on modern .NET, so these hashes differ
        /// between runs and must not be persisted. Null strings contribute 0. The options are
        /// hashed structurally, so equal metric contents give equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ResourceMetrics.GcTypeMetric>>(comp, this.gcMetric) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ResourceMetrics.UseTypeMetric>>(comp, this.useMetric) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.isCriticalResource ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.isKnownWorkspaceResource ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.typeName == null ? 0 : this.typeName.GetHashCode()) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.namespaceName == null ? 0 : this.namespaceName.GetHashCode()) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Strings are compared with string.Equals, which is ordinal. The options are equal when
        /// both are None or both hold records with equal fields.
        /// </summary>
        public bool Equals(TypeMetrics? obj, IEqualityComparer comp)
        {
            return obj != null
                && string.Equals(this.namespaceName, obj.namespaceName)
                && string.Equals(this.typeName, obj.typeName)
                && this.isKnownWorkspaceResource == obj.isKnownWorkspaceResource
                && this.isCriticalResource == obj.isCriticalResource
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ResourceMetrics.UseTypeMetric>>(comp, this.useMetric, obj.useMetric)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ResourceMetrics.GcTypeMetric>>(comp, this.gcMetric, obj.gcMetric);
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as TypeMetrics;
            return other != null ? this.Equals(other, comp) : false;
        }

        /// <summary>
        /// Matches the comparer overload field for field. Only the generic equality entry point
        /// used for the two options differs.
        /// </summary>
        public bool Equals(TypeMetrics? obj)
        {
            return obj != null
                && string.Equals(this.namespaceName, obj.namespaceName)
                && string.Equals(this.typeName, obj.typeName)
                && this.isKnownWorkspaceResource == obj.isKnownWorkspaceResource
                && this.isCriticalResource == obj.isCriticalResource
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<ResourceMetrics.UseTypeMetric>>(this.useMetric, obj.useMetric)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<ResourceMetrics.GcTypeMetric>>(this.gcMetric, obj.gcMetric);
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as TypeMetrics;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// Holds one count of generation-2 collections. Its compare, equality and hash use only that
    /// field.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GcMetric : IEquatable<GcMetric>, IStructuralEquatable, IComparable<GcMetric>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int gen2CollectionCount;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Gen2CollectionCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.gen2CollectionCount;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.GcMetric))]
        public GcMetric(int gen2CollectionCount)
        {
            this.gen2CollectionCount = gen2CollectionCount;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GcMetric, string>>(new PrintfFormat<FSharpFunc<GcMetric, string>, Unit, string, string, GcMetric>("%+A")).Invoke(this);
        }

        public int CompareTo(GcMetric? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return this.gen2CollectionCount.CompareTo(obj.gen2CollectionCount);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((GcMetric?)obj);
        }

        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (GcMetric?)obj;
            if (other == null)
            {
                return 1;
            }
            return this.gen2CollectionCount.CompareTo(other.gen2CollectionCount);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (this.gen2CollectionCount + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(GcMetric? obj, IEqualityComparer comp)
        {
            return obj != null && this.gen2CollectionCount == obj.gen2CollectionCount;
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as GcMetric;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(GcMetric? obj)
        {
            return obj != null && this.gen2CollectionCount == obj.gen2CollectionCount;
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as GcMetric;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// One distinct binding-failure message and how many times it was counted. Ordering is ordinal
    /// on message first, so counts only matter between identical messages.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BindingFailureMetric : IEquatable<BindingFailureMetric>, IStructuralEquatable, IComparable<BindingFailureMetric>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string message;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int count;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Message
        {
            [DebuggerNonUserCode]
            get
            {
                return this.message;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int Count
        {
            [DebuggerNonUserCode]
            get
            {
                return this.count;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.BindingFailureMetric))]
        public BindingFailureMetric(string message, int count)
        {
            this.message = message;
            this.count = count;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BindingFailureMetric, string>>(new PrintfFormat<FSharpFunc<BindingFailureMetric, string>, Unit, string, string, BindingFailureMetric>("%+A")).Invoke(this);
        }

        /// <summary>
        /// A null message sorts before any non-null one under CompareOrdinal, and the count breaks
        /// ties.
        /// </summary>
        public int CompareTo(BindingFailureMetric? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(this.message, obj.message);
            if (result != 0)
            {
                return result;
            }
            return this.count.CompareTo(obj.count);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((BindingFailureMetric?)obj);
        }

        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (BindingFailureMetric?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(this.message, other.message);
            if (result != 0)
            {
                return result;
            }
            return this.count.CompareTo(other.count);
        }

        /// <summary>
        /// count is mixed before message, and a null message contributes 0 to the hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (this.count + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((this.message == null ? 0 : this.message.GetHashCode()) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(BindingFailureMetric? obj, IEqualityComparer comp)
        {
            return obj != null && string.Equals(this.message, obj.message) && this.count == obj.count;
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as BindingFailureMetric;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(BindingFailureMetric? obj)
        {
            return obj != null && string.Equals(this.message, obj.message) && this.count == obj.count;
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as BindingFailureMetric;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// Aggregate binding-failure figures plus the per-message list. The constructor stores the
    /// values as given; nothing here derives totalCount or uniqueCount from the list.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class BindingFailureMetrics : IEquatable<BindingFailureMetrics>, IStructuralEquatable, IComparable<BindingFailureMetrics>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int totalCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int uniqueCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<ResourceMetrics.BindingFailureMetric> failures;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int TotalCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.totalCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int UniqueCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.uniqueCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<ResourceMetrics.BindingFailureMetric> Failures
        {
            [DebuggerNonUserCode]
            get
            {
                return this.failures;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.BindingFailureMetrics))]
        public BindingFailureMetrics(int totalCount, int uniqueCount, FSharpList<ResourceMetrics.BindingFailureMetric> failures)
        {
            this.totalCount = totalCount;
            this.uniqueCount = uniqueCount;
            this.failures = failures;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BindingFailureMetrics, string>>(new PrintfFormat<FSharpFunc<BindingFailureMetrics, string>, Unit, string, string, BindingFailureMetrics>("%+A")).Invoke(this);
        }

        /// <summary>
        /// The two counts decide first. The failures list is compared element by element only when
        /// both counts tie, with the list order as given.
        /// </summary>
        public int CompareTo(BindingFailureMetrics? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = this.totalCount.CompareTo(obj.totalCount);
            if (result != 0)
            {
                return result;
            }
            result = this.uniqueCount.CompareTo(obj.uniqueCount);
            if (result != 0)
            {
                return result;
            }
            return this.failures.CompareTo((object)obj.failures, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((BindingFailureMetrics?)obj);
        }

        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (BindingFailureMetrics?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = this.totalCount.CompareTo(other.totalCount);
            if (result != 0)
            {
                return result;
            }
            result = this.uniqueCount.CompareTo(other.uniqueCount);
            if (result != 0)
            {
                return result;
            }
            return this.failures.CompareTo((object)other.failures, comp);
        }

        /// <summary>
        /// The list hash is structural, so two lists holding equal entries in the same order hash
        /// equally.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (this.failures.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.uniqueCount + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.totalCount + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(BindingFailureMetrics? obj, IEqualityComparer comp)
        {
            return obj != null
                && this.totalCount == obj.totalCount
                && this.uniqueCount == obj.uniqueCount
                && this.failures.Equals((object)obj.failures, comp);
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as BindingFailureMetrics;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(BindingFailureMetrics? obj)
        {
            return obj != null
                && this.totalCount == obj.totalCount
                && this.uniqueCount == obj.uniqueCount
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ResourceMetrics.BindingFailureMetric>>(this.failures, obj.failures);
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as BindingFailureMetrics;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// A full metrics capture: per-type rows, GC figures, open window titles, the workspace count,
    /// binding failures and the capture time. This is the record saveSnapshotAsync serializes.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ResourceMetricsSnapshot : IEquatable<ResourceMetricsSnapshot>, IStructuralEquatable, IComparable<ResourceMetricsSnapshot>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpList<ResourceMetrics.TypeMetrics> resources;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ResourceMetrics.GcMetric gC;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ImmutableArray<string> openWindowTitles;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int openWorkspaceCount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ResourceMetrics.BindingFailureMetrics bindingFailures;
        /// <summary>
        /// The timestamp takes part in equality, hashing and ordering, so two snapshots with
        /// identical metrics but different capture times are never equal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTimeOffset timestamp;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public FSharpList<ResourceMetrics.TypeMetrics> Resources
        {
            [DebuggerNonUserCode]
            get
            {
                return this.resources;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ResourceMetrics.GcMetric GC
        {
            [DebuggerNonUserCode]
            get
            {
                return this.gC;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public ImmutableArray<string> OpenWindowTitles
        {
            [DebuggerNonUserCode]
            get
            {
                return this.openWindowTitles;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int OpenWorkspaceCount
        {
            [DebuggerNonUserCode]
            get
            {
                return this.openWorkspaceCount;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public ResourceMetrics.BindingFailureMetrics BindingFailures
        {
            [DebuggerNonUserCode]
            get
            {
                return this.bindingFailures;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public DateTimeOffset Timestamp
        {
            [DebuggerNonUserCode]
            get
            {
                return this.timestamp;
            }
        }

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ResourceMetrics.ResourceMetricsSnapshot))]
        public ResourceMetricsSnapshot(FSharpList<ResourceMetrics.TypeMetrics> resources, ResourceMetrics.GcMetric gC, ImmutableArray<string> openWindowTitles, int openWorkspaceCount, ResourceMetrics.BindingFailureMetrics bindingFailures, DateTimeOffset timestamp)
        {
            this.resources = resources;
            this.gC = gC;
            this.openWindowTitles = openWindowTitles;
            this.openWorkspaceCount = openWorkspaceCount;
            this.bindingFailures = bindingFailures;
            this.timestamp = timestamp;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ResourceMetricsSnapshot, string>>(new PrintfFormat<FSharpFunc<ResourceMetricsSnapshot, string>, Unit, string, string, ResourceMetricsSnapshot>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Delegates to the structural overload with the generic comparer, so both entry points
        /// order snapshots the same way.
        /// </summary>
        public int CompareTo(ResourceMetricsSnapshot? obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return this.CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object? obj)
        {
            return this.CompareTo((ResourceMetricsSnapshot?)obj);
        }

        /// <summary>
        /// Fields are compared in declaration order: resources, then GC, window titles, workspace
        /// count, binding failures and timestamp, which is the final tiebreaker.
        /// </summary>
        public int CompareTo(object? obj, IComparer comp)
        {
            var other = (ResourceMetricsSnapshot?)obj;
            if (other == null)
            {
                return 1;
            }
            int result = this.resources.CompareTo((object)other.resources, comp);
            if (result != 0)
            {
                return result;
            }
            result = this.gC.CompareTo((object)other.gC, comp);
            if (result != 0)
            {
                return result;
            }
            result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ImmutableArray<string>>(comp, this.openWindowTitles, other.openWindowTitles);
            if (result != 0)
            {
                return result;
            }
            result = this.openWorkspaceCount.CompareTo(other.openWorkspaceCount);
            if (result != 0)
            {
                return result;
            }
            result = this.bindingFailures.CompareTo((object)other.bindingFailures, comp);
            if (result != 0)
            {
                return result;
            }
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp, other.timestamp);
        }

        /// <summary>
        /// Every field is mixed in, in reverse declaration order, and the result agrees with both
        /// Equals overloads.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.bindingFailures.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.openWorkspaceCount + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<string>>(comp, this.openWindowTitles) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.gC.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (this.resources.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Nested records are compared with the same comparer so the structural semantics carry all
        /// the way down.
        /// </summary>
        public bool Equals(ResourceMetricsSnapshot? obj, IEqualityComparer comp)
        {
            return obj != null
                && this.resources.Equals((object)obj.resources, comp)
                && this.gC.Equals(obj.gC, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ImmutableArray<string>>(comp, this.openWindowTitles, obj.openWindowTitles)
                && this.openWorkspaceCount == obj.openWorkspaceCount
                && this.bindingFailures.Equals(obj.bindingFailures, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTimeOffset>(comp, this.timestamp, obj.timestamp);
        }

        public bool Equals(object? obj, IEqualityComparer comp)
        {
            var other = obj as ResourceMetricsSnapshot;
            return other != null ? this.Equals(other, comp) : false;
        }

        public bool Equals(ResourceMetricsSnapshot? obj)
        {
            return obj != null
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<ResourceMetrics.TypeMetrics>>(this.resources, obj.resources)
                && this.gC.Equals(obj.gC)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ImmutableArray<string>>(this.openWindowTitles, obj.openWindowTitles)
                && this.openWorkspaceCount == obj.openWorkspaceCount
                && this.bindingFailures.Equals(obj.bindingFailures)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTimeOffset>(this.timestamp, obj.timestamp);
        }

        public sealed override bool Equals(object? obj)
        {
            var other = obj as ResourceMetricsSnapshot;
            return other != null ? this.Equals(other) : false;
        }
    }

    /// <summary>
    /// Wraps Assembly.GetTypes as a reusable function object. GetTypes throws
    /// ReflectionTypeLoadException when any type in the assembly cannot be loaded.
    /// </summary>
    [Serializable]
    internal sealed class AssemblyTypes : FSharpFunc<Assembly, Type[]>
    {
        [DebuggerNonUserCode]
        internal AssemblyTypes()
        {
        }

        public override Type[] Invoke(Assembly assembly)
        {
            return assembly.GetTypes();
        }

        internal static readonly AssemblyTypes Instance = new ResourceMetrics.AssemblyTypes();
    }

    /// <summary>
    /// Keeps a type if it carries a ResourceAttribute, whatever its options, by returning Some for
    /// it and None otherwise.
    /// </summary>
    [Serializable]
    internal sealed class ResourceTypeChooser : FSharpFunc<Type, FSharpOption<Type>>
    {
        [DebuggerNonUserCode]
        internal ResourceTypeChooser()
        {
        }

        /// <summary>
        /// Only the presence of the attribute matters here, so the options value is not inspected.
        /// </summary>
        public override FSharpOption<Type> Invoke(Type t)
        {
            if (ResourceMetrics.tryResourceOptions(t) != null)
            {
                return FSharpOption<Type>.Some(t);
            }
            return null;
        }

        internal static readonly ResourceTypeChooser Instance = new ResourceMetrics.ResourceTypeChooser();
    }

    /// <summary>
    /// Keeps a type only when its ResourceAttribute options include RecordCountOnly. Types with no
    /// attribute are dropped before HasFlag is reached.
    /// </summary>
    [Serializable]
    internal sealed class RecordCountOnlyChooser : FSharpFunc<Type, FSharpOption<Type>>
    {
        [DebuggerNonUserCode]
        internal RecordCountOnlyChooser()
        {
        }

        public override FSharpOption<Type> Invoke(Type t)
        {
            var options = ResourceMetrics.tryResourceOptions(t);
            if (options != null && options.Value.HasFlag(ResourceOptions.RecordCountOnly))
            {
                return FSharpOption<Type>.Some(t);
            }
            return null;
        }

        internal static readonly RecordCountOnlyChooser Instance = new ResourceMetrics.RecordCountOnlyChooser();
    }

    /// <summary>
    /// Same shape as RecordCountOnlyChooser, but it tests for MemoryCriticalOnly.
    /// </summary>
    [Serializable]
    internal sealed class MemoryCriticalChooser : FSharpFunc<Type, FSharpOption<Type>>
    {
        [DebuggerNonUserCode]
        internal MemoryCriticalChooser()
        {
        }

        public override FSharpOption<Type> Invoke(Type t)
        {
            var options = ResourceMetrics.tryResourceOptions(t);
            if (options != null && options.Value.HasFlag(ResourceOptions.MemoryCriticalOnly))
            {
                return FSharpOption<Type>.Some(t);
            }
            return null;
        }

        internal static readonly MemoryCriticalChooser Instance = new ResourceMetrics.MemoryCriticalChooser();
    }

    /// <summary>
    /// Completes an async activation at once with the unit value, which is represented as null.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal ReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly ReturnUnit Instance = new ResourceMetrics.ReturnUnit();
    }

    [Serializable]
    internal sealed partial class SaveStreamCleanup : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        /// <summary>
        /// The stream opened by SaveSnapshot. It is the only state the cleanup step receives.
        /// </summary>
        public Stream saveStream;

        [DebuggerNonUserCode]
        internal SaveStreamCleanup(Stream saveStream)
        {
            this.saveStream = saveStream;
        }
    }

    /// <summary>
    /// Runs after the compensation step finishes normally. It passes Choice1Of3 as the compensation
    /// outcome, so the original computation outcome decides which continuation fires.
    /// </summary>
    [Serializable]
    internal sealed class CompensationSucceeded<TResult, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpChoice<TResult, TError, TCancel> compResult;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TResult, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TCancel, Unit> onCancel;

        [DebuggerNonUserCode]
        internal CompensationSucceeded(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
        {
            this.compResult = compResult;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        /// <summary>
        /// Always returns unit. The real effect is the single continuation call made inside
        /// completeAfterCompensation.
        /// </summary>
        public override Unit Invoke(Unit unitVar0)
        {
            ResourceMetrics.completeAfterCompensation<TResult, TError, TCancel, Exception, Exception>(this.compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// Runs when the compensation step throws. It forwards the exception as Choice2Of3, so
    /// completeAfterCompensation can report it alone or together with a computation failure.
    /// </summary>
    [Serializable]
    internal sealed class CompensationFailed<TResult, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpChoice<TResult, TError, TCancel> compResult;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TResult, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TCancel, Unit> onCancel;

        [DebuggerNonUserCode]
        internal CompensationFailed(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
        {
            this.compResult = compResult;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(Exception exn)
        {
            ResourceMetrics.completeAfterCompensation<TResult, TError, TCancel, Exception, Exception>(this.compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// Runs when the compensation step is cancelled. completeAfterCompensation turns this into an
    /// error even if the computation itself succeeded.
    /// </summary>
    [Serializable]
    internal sealed class CompensationCancelled<TResult, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpChoice<TResult, TError, TCancel> compResult;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TResult, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<TCancel, Unit> onCancel;

        [DebuggerNonUserCode]
        internal CompensationCancelled(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
        {
            this.compResult = compResult;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(OperationCanceledException exn)
        {
            ResourceMetrics.completeAfterCompensation<TResult, TError, TCancel, Exception, OperationCanceledException>(this.compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// First-stage continuation: the computation succeeded, so the compensation is started with a
    /// Choice1Of3 result holding the computation's unit value.
    /// </summary>
    [Serializable]
    internal sealed class ComputationSucceeded : FSharpFunc<Unit, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<OperationCanceledException, Unit> onCancel;

        [DebuggerNonUserCode]
        internal ComputationSucceeded(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
        {
            this.compensation = compensation;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(Unit x)
        {
            ResourceMetrics.runCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(x), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// Captures a computation failure as Choice2Of3 and hands it to runCompensation. The error is
    /// reported only after the compensation has run.
    /// </summary>
    [Serializable]
    internal sealed class ComputationFailed : FSharpFunc<Exception, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<OperationCanceledException, Unit> onCancel;

        [DebuggerNonUserCode]
        internal ComputationFailed(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
        {
            this.compensation = compensation;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(Exception exn)
        {
            ResourceMetrics.runCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(exn), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// Captures computation cancellation as Choice3Of3. The caller's onCancel fires only if the
    /// compensation then completes normally.
    /// </summary>
    [Serializable]
    internal sealed class ComputationCancelled : FSharpFunc<OperationCanceledException, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, Unit> onNext;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Exception, Unit> onError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<OperationCanceledException, Unit> onCancel;

        [DebuggerNonUserCode]
        internal ComputationCancelled(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
        {
            this.compensation = compensation;
            this.onNext = onNext;
            this.onError = onError;
            this.onCancel = onCancel;
        }

        public override Unit Invoke(OperationCanceledException exn)
        {
            ResourceMetrics.runCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), this.onNext, this.onError, this.onCancel);
            return null;
        }
    }

    /// <summary>
    /// The body passed to FromContinuations. It starts the computation under the caller's token,
    /// and each of its three outcomes leads into the compensation step.
    /// </summary>
    [Serializable]
    internal sealed class TryFinallyStarter : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CancellationToken ct;

        [DebuggerNonUserCode]
        internal TryFinallyStarter(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
        {
            this.computation = computation;
            this.compensation = compensation;
            this.ct = ct;
        }

        public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
        {
            var onNext = tupledArg.Item1;
            var onError = tupledArg.Item2;
            var onCancel = tupledArg.Item3;
            // All three continuations share one compensation and one set of caller continuations,
            // so whichever outcome occurs, the compensation runs before the caller hears anything.
            FSharpAsync.StartWithContinuations<Unit>(this.computation, new ResourceMetrics.ComputationSucceeded(this.compensation, onNext, onError, onCancel), new ResourceMetrics.ComputationFailed(this.compensation, onNext, onError, onCancel), new ResourceMetrics.ComputationCancelled(this.compensation, onNext, onError, onCancel), FSharpOption<CancellationToken>.Some(this.ct));
            return null;
        }
    }

    /// <summary>
    /// Receives the current cancellation token and builds the FromContinuations async that performs
    /// the computation-then-compensation sequence under that token.
    /// </summary>
    [Serializable]
    internal sealed class TryFinallyWithToken : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;

        [DebuggerNonUserCode]
        internal TryFinallyWithToken(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
        {
            this.computation = computation;
            this.compensation = compensation;
        }

        public override FSharpAsync<Unit> Invoke(CancellationToken ct)
        {
            return FSharpAsync.FromContinuations<Unit>(ResourceMetrics.tryFinallyContinuations(this.computation, this.compensation, ct));
        }
    }

    /// <summary>
    /// Binds the async that yields the current token to the builder above, so the token is read
    /// when the outer async runs, not when the object is created.
    /// </summary>
    [Serializable]
    internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<CancellationToken> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder;

        [DebuggerNonUserCode]
        internal BindCancellationToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, this.computation, this.binder);
        }
    }

    /// <summary>
    /// Deferred entry point of the try/finally sequence. Nothing starts until the delayed async is
    /// run.
    /// </summary>
    [Serializable]
    internal sealed class TryFinallyDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> compensation;

        [DebuggerNonUserCode]
        internal TryFinallyDelay(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
        {
            this.computation = computation;
            this.compensation = compensation;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // An async that produces the ambient cancellation token when it runs. It is not a
            // token captured at this point.
            var cancellationToken = FSharpAsync.CancellationToken;
            var binder = new ResourceMetrics.TryFinallyWithToken(this.computation, this.compensation);
            return AsyncPrimitives.MakeAsync<Unit>(new ResourceMetrics.BindCancellationToken(cancellationToken, binder));
        }
    }

    /// <summary>
    /// Delayed body of saveSnapshotAsync, holding the snapshot and target file name until the async
    /// is run.
    /// </summary>
    [Serializable]
    internal sealed class SaveSnapshot : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ResourceMetrics.ResourceMetricsSnapshot snapshot;
        public string fileName;

        [DebuggerNonUserCode]
        internal SaveSnapshot(ResourceMetrics.ResourceMetricsSnapshot snapshot, string fileName)
        {
            this.snapshot = snapshot;
            this.fileName = fileName;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The stream is opened before the try/finally sequence exists. If opening fails, the
            // exception escapes the delayed body and there is no stream for the compensation step
            // to receive.
            var saveStream = IOExtensions.createWriteStream(this.fileName);
            // SerializeAsync returns a Task that starts writing at once, so serialization begins
            // here, before the computation below is awaited. It is given
            // default(CancellationToken), so cancelling the surrounding async does not stop the
            // write itself. It uses snapshotOptions, not currentSnapshotOptions.
            var serialize = FSharpAsync.AwaitTask(JsonSerializer.SerializeAsync<ResourceMetrics.ResourceMetricsSnapshot>(saveStream, this.snapshot, ResourceMetrics.snapshotOptions, default(CancellationToken)));
            var computation = AsyncPrimitives.MakeAsync<Unit>(new ResourceMetrics.AwaitSerialization(serialize));
            // The compensation is delayed, so SaveStreamCleanup runs only when TryFinallyStarter
            // reaches it, which is after the serialization completes, fails or is cancelled.
            var compensation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResourceMetrics.SaveStreamCleanup(saveStream));
            // Wraps the pair in a further Delay so the token lookup and the start of the
            // computation happen when the returned async runs.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResourceMetrics.TryFinallyDelay(computation, compensation));
        }
    }

    /// <summary>
    /// Completes the activation immediately with unit. ReturnUnitBinder uses it as the final step
    /// after the serialization await.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnitActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal ReturnUnitActivation()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly ReturnUnitActivation Instance = new ResourceMetrics.ReturnUnitActivation();
    }

    /// <summary>
    /// Continuation used after the serialization await. It ignores its input and returns an async
    /// that yields unit.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnitBinder : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ReturnUnitBinder()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            return AsyncPrimitives.MakeAsync<Unit>(ResourceMetrics.ReturnUnitActivation.Instance);
        }

        internal static readonly ReturnUnitBinder Instance = new ResourceMetrics.ReturnUnitBinder();
    }

    /// <summary>
    /// Awaits the serialization task, then continues with ReturnUnitBinder. Faults and cancellation
    /// of the task propagate through Bind to the try/finally continuations.
    /// </summary>
    [Serializable]
    internal sealed class AwaitSerialization : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal AwaitSerialization(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, ResourceMetrics.ReturnUnitBinder.Instance);
        }
    }

    /// <summary>
    /// A metric qualifies only when its Type is in both workspaceTypes and
    /// memoryCriticalResourceTypes. A type in just one of the two sets gives false.
    /// </summary>
    [Serializable]
    internal sealed class IsMemoryCriticalWorkspaceResource : FSharpFunc<IGlobalResourceMetrics, bool>
    {
        [DebuggerNonUserCode]
        internal IsMemoryCriticalWorkspaceResource()
        {
        }

        public override bool Invoke(IGlobalResourceMetrics x)
        {
            // The workspace check comes first, so the second set is consulted only for workspace
            // types.
            if (ResourceMetrics.workspaceTypes.Contains(x.Type))
            {
                return ResourceMetrics.memoryCriticalResourceTypes.Contains(x.Type);
            }
            return false;
        }

        internal static readonly IsMemoryCriticalWorkspaceResource Instance = new ResourceMetrics.IsMemoryCriticalWorkspaceResource();
    }

    /// <summary>
    /// Sort key for printResourceMetricsSimple: the bare type name. Rows that differ only by
    /// namespace end up next to each other in input order, because the list sort is stable.
    /// </summary>
    [Serializable]
    internal sealed class SimpleSortKey : FSharpFunc<ResourceMetrics.TypeMetrics, string>
    {
        [DebuggerNonUserCode]
        internal SimpleSortKey()
        {
        }

        public override string Invoke(ResourceMetrics.TypeMetrics metrics)
        {
            return metrics.typeName;
        }

        internal static readonly SimpleSortKey Instance = new ResourceMetrics.SimpleSortKey();
    }

    /// <summary>
    /// Sort key for printResourceMetrics, also the type name alone.
    /// </summary>
    [Serializable]
    internal sealed class ReportSortKey : FSharpFunc<ResourceMetrics.TypeMetrics, string>
    {
        [DebuggerNonUserCode]
        internal ReportSortKey()
        {
        }

        public override string Invoke(ResourceMetrics.TypeMetrics metrics)
        {
            return metrics.typeName;
        }

        internal static readonly ReportSortKey Instance = new ResourceMetrics.ReportSortKey();
    }

    /// <summary>
    /// Final stage of fmtBytes' curried printf: it applies the already bound number to the unit
    /// string and returns the formatted text.
    /// </summary>
    [Serializable]
    internal sealed class BytesUnitFormatter : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> format;

        [DebuggerNonUserCode]
        internal BytesUnitFormatter(FSharpFunc<string, string> format)
        {
            this.format = format;
        }

        public override string Invoke(string unit)
        {
            return this.format.Invoke(unit);
        }
    }

    /// <summary>
    /// Takes the number argument of the "%7.2f %s" formatter and returns a wrapper that is still
    /// waiting for the unit text.
    /// </summary>
    [Serializable]
    internal sealed class BytesFormatter : FSharpFunc<double, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<double, FSharpFunc<string, string>> format;

        [DebuggerNonUserCode]
        internal BytesFormatter(FSharpFunc<double, FSharpFunc<string, string>> format)
        {
            this.format = format;
        }

        public override FSharpFunc<string, string> Invoke(double value)
        {
            var unitFormat = this.format.Invoke(value);
            return new ResourceMetrics.BytesUnitFormatter(unitFormat);
        }
    }

    /// <summary>
    /// Returns the options of the ResourceAttribute on t, or None when the attribute is absent.
    /// Attribute.GetCustomAttribute throws AmbiguousMatchException when more than one matching
    /// attribute is found.
    /// </summary>
    internal static FSharpOption<ResourceOptions> tryResourceOptions(Type t)
    {
        // The is-pattern below also rejects null, which is what GetCustomAttribute returns when
        // there is no attribute.
        var attr = (object)Attribute.GetCustomAttribute(t, typeof(ResourceAttribute));
        if (attr is ResourceAttribute ra)
        {
            return FSharpOption<ResourceOptions>.Some(ra.Options);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Exposes a frozen set built once and shared by all callers. FrozenSet gives fast Contains
    /// checks and cannot be modified.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FrozenSet<Type> resourceTypes
    {
        get
        {
            return resourceTypesValue;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FrozenSet<Type> workspaceTypes
    {
        get
        {
            return workspaceTypesValue;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FrozenSet<Type> memoryCriticalResourceTypes
    {
        get
        {
            return memoryCriticalResourceTypesValue;
        }
    }

    /// <summary>
    /// The options that saveSnapshotAsync serializes with.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static JsonSerializerOptions snapshotOptions
    {
        get
        {
            return snapshotOptionsValue;
        }
    }

    /// <summary>
    /// A settable options value. Assigning it does not change the options SaveSnapshot passes to
    /// SerializeAsync, which reads snapshotOptions.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static JsonSerializerOptions currentSnapshotOptions
    {
        get
        {
            return currentSnapshotOptionsValue;
        }
        set
        {
            currentSnapshotOptionsValue = value;
        }
    }

    /// <summary>
    /// Returns a cold async: the file is opened and the write begins only when the result is run,
    /// and each run opens the file again and writes again.
    /// </summary>
    public static FSharpAsync<Unit> saveSnapshotAsync(ResourceMetrics.ResourceMetricsSnapshot snapshot, string fileName)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResourceMetrics.SaveSnapshot(snapshot, fileName));
    }

    /// <summary>
    /// Returns a list that is stored once and shared by all callers.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpList<IGlobalResourceMetrics> memoryCriticalWorkspaceResourceMetrics
    {
        get
        {
            return memoryCriticalWorkspaceResourceMetricsValue;
        }
    }

    /// <summary>
    /// Builds a fixed-width table of the given rows sorted by type name, then a GC line and an
    /// optional legend. The header widths match the cells: "Note" is 4 characters, "Alive¹" 6 and
    /// "Active²" 7, and each column is separated by two spaces.
    /// </summary>
    public static string printResourceMetricsSimple(FSharpList<ResourceMetrics.TypeMetrics> resources, bool includeLegend)
    {
        var builder = new StringBuilder();
        // Sorting a fresh list leaves the caller's list unchanged.
        var sortedResources = ListModule.SortBy<ResourceMetrics.TypeMetrics, string>(ResourceMetrics.SimpleSortKey.Instance, resources);
        // Becomes true as soon as any row is critical. It decides whether the legend explains the
        // asterisk.
        var isThisAPanelDetail = false;
        // Written with the invariant culture, so the count is formatted the same way under any
        // locale, for example "3 resources.".
        op_PlusDivideEquals(builder, sortedResources.Length.ToString(null, CultureInfo.InvariantCulture) + " resources.");
        op_PlusDivideEquals(builder, "");
        // The +/= operator ends each row, while the cells inside a row are joined with
        // op_AdditionAssignment below.
        op_PlusDivideEquals(builder, "Note  Alive¹  Active²  Type³");
        foreach (var t in sortedResources)
        {
            // The short-circuit keeps the flag true once it is set.
            isThisAPanelDetail = isThisAPanelDetail || t.IsCriticalResource;
            // A critical row shows "   *", and any other row shows four spaces, so the Alive
            // column stays aligned.
            op_AdditionAssignment(builder, (t.IsCriticalResource ? "*" : "").PadLeft(4));
            op_AdditionAssignment(builder, "  ");
            op_AdditionAssignment(builder, ResourceMetrics.fmtAlive(t.GcMetric, 6));
            op_AdditionAssignment(builder, "  ");
            op_AdditionAssignment(builder, ResourceMetrics.fmtActive(t.UseMetric, 7));
            op_AdditionAssignment(builder, "  ");
            op_AdditionAssignment(builder, t.TypeName);
            op_PlusDivideEquals(builder, "");
        }
        op_PlusDivideEquals(builder, "");
        // Read live when the report is built, not taken from any snapshot, so two reports built
        // from the same rows can show different counts.
        op_PlusDivideEquals(builder, "GC.CollectionCount(2) = " + GC.CollectionCount(2).ToString(null, CultureInfo.InvariantCulture));
        if (includeLegend)
        {
            op_PlusDivideEquals(builder, "");
            op_PlusDivideEquals(builder, "[1] One or more objects are still referenced by other objects (as of the last reaper run).");
            op_PlusDivideEquals(builder, "[2] One or more objects have not been completely disposed yet.");
            op_PlusDivideEquals(builder, "[-] Zero objects are tracked for the column resource kind (alive or active).");
            // The [*] legend line appears only if at least one row was marked critical.
            if (isThisAPanelDetail)
            {
                op_PlusDivideEquals(builder, "[*] Critical resource type.");
            }
        }
        // Trim drops the trailing line break and the blank lines, so callers get no leading or
        // trailing whitespace.
        return builder.ToString().Trim();
    }

    /// <summary>
    /// Adds a titled, underlined header above the simple table, or a no-leaks line when the list is
    /// empty. For example, the title "Leak" gives "Leak report:" underlined with 12 '=' characters.
    /// </summary>
    public static string printResourceMetrics(FSharpList<ResourceMetrics.TypeMetrics> resources, string title)
    {
        var builder = new StringBuilder();
        var leaks = ListModule.SortBy<ResourceMetrics.TypeMetrics, string>(ResourceMetrics.ReportSortKey.Instance, resources);
        var titleWithColon = title + " report:";
        op_PlusDivideEquals(builder, titleWithColon);
        // The underline length follows the title text including the " report:" suffix.
        op_PlusDivideEquals(builder, StringModule.Replicate(titleWithColon.Length, "="));
        op_PlusDivideEquals(builder, "");
        // A null tail marks the empty list, so only an empty input takes this branch.
        if (leaks.TailOrNull == null)
        {
            op_PlusDivideEquals(builder, "No leaks found.");
        }
        else
        {
            // Passes the unsorted input, because printResourceMetricsSimple sorts by the same key
            // itself. The legend is always included here.
            op_AdditionAssignment(builder, printResourceMetricsSimple(resources, true));
        }
        return builder.ToString().Trim();
    }

    /// <summary>
    /// Scales a byte count by 1024 until it drops below 1024 or the unit reaches TB. For example,
    /// 1536 gives 1.5 and "KB", printed as "   1.50 KB", while 2^50 stays in TB as "1024.00 TB".
    /// </summary>
    internal static string fmtBytes(long bytes)
    {
        var units = new string[] {"B", "KB", "MB", "GB", "TB"};
        var v = (double)bytes;
        var i = 0;
        // Math.Abs lets negative values scale too, so -2048 becomes "  -2.00 KB".
        while (Math.Abs(v) >= 1024.0 && i < units.Length - 1)
        {
            v = v / 1024.0;
            i++;
        }
        // The width of 7 keeps values up to 1023.99 aligned in the report column.
        var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<double, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<double, FSharpFunc<string, string>>, Unit, string, string, Tuple<double, string>>("%7.2f %s"));
        // InvokeFast applies the number and then the unit through the two formatter wrappers in
        // one call.
        return FSharpFunc<double, string>.InvokeFast<string>(new ResourceMetrics.BytesFormatter(format), v, units[i]);
    }

    /// <summary>
    /// Reports the current process and GC figures at the moment of the call, one per line, with
    /// byte values aligned by fmtBytes.
    /// </summary>
    public static string printMemoryTotals()
    {
        var builder = new StringBuilder();
        var p = Process.GetCurrentProcess();
        var gcInfo = GC.GetGCMemoryInfo();
        op_PlusDivideEquals(builder, "Process / GC totals:");
        op_PlusDivideEquals(builder, "  WorkingSet64       = " + ResourceMetrics.fmtBytes(p.WorkingSet64));
        op_PlusDivideEquals(builder, "  PrivateMemorySize  = " + ResourceMetrics.fmtBytes(p.PrivateMemorySize64));
        // Passing false reads the current figure without forcing a collection first, so calling
        // this report does not disturb the GC counts it prints.
        op_PlusDivideEquals(builder, "  GC.GetTotalMemory  = " + ResourceMetrics.fmtBytes(GC.GetTotalMemory(false)));
        op_PlusDivideEquals(builder, "  GC heap (committed)= " + ResourceMetrics.fmtBytes(gcInfo.TotalCommittedBytes));
        op_PlusDivideEquals(builder, "  GC heap (used)     = " + ResourceMetrics.fmtBytes(gcInfo.HeapSizeBytes));
        // Concatenated into a single line, for example "  GC.Collections     = gen0:5  gen1:2
        // gen2:1".
        var strings = new string[] {"  GC.Collections     = gen0:", GC.CollectionCount(0).ToString(null, CultureInfo.InvariantCulture), "  gen1:", GC.CollectionCount(1).ToString(null, CultureInfo.InvariantCulture), "  gen2:", GC.CollectionCount(2).ToString(null, CultureInfo.InvariantCulture)};
        op_PlusDivideEquals(builder, string.Concat(strings));
        return builder.ToString().Trim();
    }

    /// <summary>
    /// Tiebreak order once namespaces match: typeName ordinally, then isKnownWorkspaceResource,
    /// then isCriticalResource (false before true), then the use metric and finally the GC metric.
    /// The unit parameter is ignored. Returning each non-zero result directly keeps the first
    /// difference decisive.
    /// </summary>
    internal static int compareTypeMetricsFields(ResourceMetrics.TypeMetrics @this, ResourceMetrics.TypeMetrics obj, Unit unitVar)
    {
        int num = string.CompareOrdinal(@this.typeName, obj.typeName);
        if (num < 0)
        {
            return num;
        }
        if (num > 0)
        {
            return num;
        }
        int num2;
        var flag = @this.isKnownWorkspaceResource;
        var flag2 = obj.isKnownWorkspaceResource;
        // bool.CompareTo orders false before true, so non-workspace rows sort ahead of workspace
        // rows that share the same name.
        num2 = flag.CompareTo(flag2);
        if (num2 < 0)
        {
            return num2;
        }
        if (num2 > 0)
        {
            return num2;
        }
        flag = @this.isCriticalResource;
        flag2 = obj.isCriticalResource;
        int num3 = flag.CompareTo(flag2);
        if (num3 < 0)
        {
            return num3;
        }
        if (num3 > 0)
        {
            return num3;
        }
        // Generic comparison places None ahead of any Some, then compares the contained records by
        // their own field order.
        int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ResourceMetrics.UseTypeMetric>>(LanguagePrimitives.GenericComparer, @this.useMetric, obj.useMetric);
        if (num4 < 0)
        {
            return num4;
        }
        if (num4 > 0)
        {
            return num4;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ResourceMetrics.GcTypeMetric>>(LanguagePrimitives.GenericComparer, @this.gcMetric, obj.gcMetric);
    }

    /// <summary>
    /// Same ordering as compareTypeMetricsFields, except that the supplied comparer is used for the
    /// two option fields.
    /// </summary>
    internal static int compareTypeMetricsFieldsWith(IComparer comp, ResourceMetrics.TypeMetrics @this, ResourceMetrics.TypeMetrics objTemp, Unit unitVar)
    {
        int num = string.CompareOrdinal(@this.typeName, objTemp.typeName);
        if (num < 0)
        {
            return num;
        }
        if (num > 0)
        {
            return num;
        }
        int num2;
        var flag = @this.isKnownWorkspaceResource;
        var flag2 = objTemp.isKnownWorkspaceResource;
        num2 = flag.CompareTo(flag2);
        if (num2 < 0)
        {
            return num2;
        }
        if (num2 > 0)
        {
            return num2;
        }
        flag = @this.isCriticalResource;
        flag2 = objTemp.isCriticalResource;
        int num3 = flag.CompareTo(flag2);
        if (num3 < 0)
        {
            return num3;
        }
        if (num3 > 0)
        {
            return num3;
        }
        var num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ResourceMetrics.UseTypeMetric>>(comp, @this.useMetric, objTemp.useMetric);
        if (num4 < 0)
        {
            return num4;
        }
        if (num4 > 0)
        {
            return num4;
        }
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ResourceMetrics.GcTypeMetric>>(comp, @this.gcMetric, objTemp.gcMetric);
    }

    /// <summary>
    /// Merges the computation outcome with the compensation outcome and invokes exactly one of the
    /// three continuations. This satisfies FromContinuations, which expects a single completion.
    /// Compensation problems take precedence over a successful or cancelled computation.
    /// </summary>
    internal static void completeAfterCompensation<TResult, TError, TCancel, TCompError, TCompCancel>(FSharpChoice<TResult, TError, TCancel> compResult, FSharpChoice<Unit, TCompError, TCompCancel> compensationResult, FSharpFunc<TResult, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
        where TError : Exception
        where TCompError : Exception
        where TCompCancel : Exception
    {
        // A cancelled compensation is reported as an error wrapping the cancellation, whatever the
        // computation did, so onCancel is never reached from this path.
        if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice3Of3 compensationCancelled)
        {
            onError.Invoke(new Exception("Unexpected cancellation.", compensationCancelled.Item));
            return;
        }
        // When both steps failed, both exceptions are reported together in one AggregateException,
        // computation first. If only the compensation failed, its exception is reported alone, and
        // that also replaces a computation cancellation.
        if (compensationResult is FSharpChoice<Unit, TCompError, TCompCancel>.Choice2Of3 compensationFailed)
        {
            if (compResult is FSharpChoice<TResult, TError, TCancel>.Choice2Of3 computationFailed)
            {
                onError.Invoke(new AggregateException(new Exception[] {computationFailed.Item, compensationFailed.Item}));
            }
            else
            {
                onError.Invoke(compensationFailed.Item);
            }
            return;
        }
        // The compensation succeeded, so the original computation outcome passes through
        // unchanged: Choice2Of3 becomes an error, Choice3Of3 a cancellation, and anything else a
        // normal result.
        switch (compResult)
        {
            case FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed:
                onError.Invoke(failed.Item);
                break;
            case FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancelled:
                onCancel.Invoke(cancelled.Item);
                break;
            default:
                onNext.Invoke(((FSharpChoice<TResult, TError, TCancel>.Choice1Of3)compResult).Item);
                break;
        }
    }

    /// <summary>
    /// Starts the compensation step and carries the computation's outcome into whichever of the
    /// three compensation continuations fires.
    /// </summary>
    internal static void runCompensation<TResult, TError, TCancel>(
        FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> compResult,
        FSharpFunc<TResult, Unit> onNext,
        FSharpFunc<Exception, Unit> onError,
        FSharpFunc<TCancel, Unit> onCancel) where TError : Exception
    {
        // No token is passed, so the compensation is not tied to the token the computation ran
        // under and starts even after that token has been cancelled.
        FSharpAsync.StartWithContinuations<Unit>(compensation, new ResourceMetrics.CompensationSucceeded<TResult, TError, TCancel>(compResult, onNext, onError, onCancel), new ResourceMetrics.CompensationFailed<TResult, TError, TCancel>(compResult, onNext, onError, onCancel), new ResourceMetrics.CompensationCancelled<TResult, TError, TCancel>(compResult, onNext, onError, onCancel), null);
    }

    /// <summary>
    /// Builds the continuation body for FromContinuations, capturing both steps and the token.
    /// </summary>
    internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> tryFinallyContinuations(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
    {
        return new ResourceMetrics.TryFinallyStarter(computation, compensation, ct);
    }

    /// <summary>
    /// Returns true at the first entry whose ActiveCount or AliveCount is above zero, stopping the
    /// scan there. An empty list, or one where every count is zero, gives false.
    /// </summary>
    internal static bool hasLiveResources(FSharpList<IGlobalResourceMetrics> list)
    {
        while (true)
        {
            // A null tail marks the end of the list, which also covers an empty input.
            if (list.TailOrNull == null)
            {
                return false;
            }
            var rest = list.TailOrNull;
            var head = list.HeadOrDefault;
            // Either count on its own is enough. For example, a metric with ActiveCount 0 and
            // AliveCount 3 still counts as live.
            if (head.ActiveCount > 0 || head.AliveCount > 0)
            {
                return true;
            }
            list = rest;
        }
    }

    /// <summary>
    /// Right-aligns a count in pad characters. Zero shows as blanks when hasKind is true and as "-"
    /// otherwise, so fmtCount(0, 6, false) gives "     -" and fmtCount(12, 6, true) gives "    12".
    /// </summary>
    internal static string fmtCount(int n, int pad, bool hasKind)
    {
        string num;
        if (n == 0)
        {
            if (hasKind)
            {
                num = "";
            }
            else
            {
                num = "-";
            }
        }
        else
        {
            // This call passes no culture, unlike the invariant-culture formatting elsewhere in
            // this file.
            num = n.ToString();
        }
        return num.PadLeft(pad);
    }
}
