// The WPF app's own library: the version constraints a workspace's modules put on the
// modules they depend on, and their resolution to one constraint. Here beside the app because the
// constraints name the language model's modules.
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>Where a module comes from: the workspace's own folders, or the package cache.</summary>
    [Serializable]
    public sealed class ModuleSource : IEquatable<ModuleSource>, IComparable<ModuleSource>, IComparable
    {
        /// <summary>
        /// Tag 0 is Workspace and 1 is PackageCache. ToString shows any tag other than 0 as
        /// PackageCache.
        /// </summary>
        internal ModuleSource(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static ModuleSource Workspace { get; } = new ModuleSource(0);

        public static ModuleSource PackageCache { get; } = new ModuleSource(1);

        public bool Equals(ModuleSource other) => other is not null && other.Tag == this.Tag;

        public override bool Equals(object obj) => obj is ModuleSource other && this.Equals(other);

        public override int GetHashCode() => this.Tag;

        /// <summary>
        /// Null sorts first, and Workspace sorts before PackageCache.
        /// </summary>
        public int CompareTo(ModuleSource other) => other is null ? 1 : this.Tag.CompareTo(other.Tag);

        public int CompareTo(object obj) => this.CompareTo(obj as ModuleSource);

        public override string ToString() => this.Tag == 0 ? "Workspace" : "PackageCache";
    }

    /// <summary>A version a module must have: at least a version, or exactly one.</summary>
    [Serializable]
    public abstract class VersionConstraint : IEquatable<VersionConstraint>, IComparable<VersionConstraint>, IComparable
    {
        public abstract int Tag { get; }

        /// <summary>The version the constraint names.</summary>
        public abstract Version Version { get; }

        public static VersionConstraint NewAtLeast(Version minimumVersion) => new AtLeast(minimumVersion);

        public static VersionConstraint NewExact(Version specificVersion) => new Exact(specificVersion);

        /// <summary>Whether a module of the version meets the constraint.</summary>
        public bool IsSatisfiedBy(Version version) => this is Exact ? version == this.Version : version >= this.Version;

        public sealed class AtLeast : VersionConstraint
        {
            public readonly Version minimumVersion;

            public AtLeast(Version minimumVersion) => this.minimumVersion = minimumVersion;

            public override int Tag => 0;

            public override Version Version => this.minimumVersion;
        }

        public sealed class Exact : VersionConstraint
        {
            public readonly Version specificVersion;

            public Exact(Version specificVersion) => this.specificVersion = specificVersion;

            public override int Tag => 1;

            public override Version Version => this.specificVersion;
        }

        public bool Equals(VersionConstraint other) => other is not null && other.Tag == this.Tag && other.Version == this.Version;

        public override bool Equals(object obj) => obj is VersionConstraint other && this.Equals(other);

        public override int GetHashCode() => HashCode.Combine(this.Tag, this.Version);

        /// <summary>
        /// Every AtLeast sorts before every Exact; within a kind, constraints sort by version.
        /// </summary>
        public int CompareTo(VersionConstraint other)
        {
            if (other is null)
                return 1;
            int byTag = this.Tag.CompareTo(other.Tag);
            return byTag != 0 ? byTag : this.Version.CompareTo(other.Version);
        }

        public int CompareTo(object obj) => this.CompareTo(obj as VersionConstraint);

        /// <summary>
        /// "&gt;= 1.2" for a minimum, "= 1.2" for an exact version.
        /// </summary>
        public override string ToString() => (this is Exact ? "= " : ">= ") + this.Version;
    }

    /// <summary>
    /// A version constraint with where it comes from: the platform application a module names, a
    /// dependency in a module's app.json, or a module's own (intrinsic) requirement. Item1 is the
    /// app.json the constraint is read from, Item2 the module that makes it.
    /// </summary>
    [Serializable]
    public abstract class TraceableVersionConstraint : IEquatable<TraceableVersionConstraint>, IComparable<TraceableVersionConstraint>, IComparable
    {
        public abstract int Tag { get; }

        /// <summary>The module the constraint is made by.</summary>
        public abstract Module SourceModule { get; }

        public abstract VersionConstraint Constraint { get; }

        public sealed class Application : TraceableVersionConstraint
        {
            public Application(FilePath item1, Module item2, VersionConstraint item3, ModuleSource item4)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
                this.Item4 = item4;
            }

            public FilePath Item1 { get; }
            public Module Item2 { get; }
            public VersionConstraint Item3 { get; }
            public ModuleSource Item4 { get; }

            public override int Tag => 0;
            public override Module SourceModule => this.Item2;
            public override VersionConstraint Constraint => this.Item3;
        }

        public sealed class Dependency : TraceableVersionConstraint
        {
            public Dependency(FilePath item1, Module item2, ModuleDependency item3, VersionConstraint item4, ModuleSource item5)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
                this.Item4 = item4;
                this.Item5 = item5;
            }

            public FilePath Item1 { get; }
            public Module Item2 { get; }
            public ModuleDependency Item3 { get; }
            public VersionConstraint Item4 { get; }
            public ModuleSource Item5 { get; }

            public override int Tag => 1;
            public override Module SourceModule => this.Item2;
            public override VersionConstraint Constraint => this.Item4;
        }

        public sealed class Intrinsic : TraceableVersionConstraint
        {
            public Intrinsic(FilePath item1, Module item2, VersionConstraint item3)
            {
                this.Item1 = item1;
                this.Item2 = item2;
                this.Item3 = item3;
            }

            public FilePath Item1 { get; }
            public Module Item2 { get; }
            public VersionConstraint Item3 { get; }

            public override int Tag => 2;
            public override Module SourceModule => this.Item2;
            public override VersionConstraint Constraint => this.Item3;
        }

        /// <summary>
        /// Only the tag, source module and constraint take part in equality. The app.json path, the
        /// dependency and the ModuleSource do not, so two constraints that differ only in those are
        /// equal.
        /// </summary>
        public bool Equals(TraceableVersionConstraint other) =>
            other is not null && other.Tag == this.Tag && Equals(other.SourceModule, this.SourceModule) && Equals(other.Constraint, this.Constraint);

        public override bool Equals(object obj) => obj is TraceableVersionConstraint other && this.Equals(other);

        public override int GetHashCode() => HashCode.Combine(this.Tag, this.SourceModule, this.Constraint);

        public int CompareTo(TraceableVersionConstraint other)
        {
            if (other is null)
                return 1;
            int byTag = this.Tag.CompareTo(other.Tag);
            if (byTag != 0)
                return byTag;
            // Ordering goes by the module's Id, not the whole Module. In the sorted set, two
            // constraints of one tag and constraint from modules with the same Id are one element
            // even if the modules differ otherwise.
            int byModule = this.SourceModule.Id.CompareTo(other.SourceModule.Id);
            return byModule != 0 ? byModule : this.Constraint.CompareTo(other.Constraint);
        }

        public int CompareTo(object obj) => this.CompareTo(obj as TraceableVersionConstraint);
    }

    /// <summary>Why constraints do not resolve: there are none, or they ask for different exact versions, or an exact version below a minimum.</summary>
    [Serializable]
    public abstract class VersionConstraintsConflict
    {
        public abstract int Tag { get; }

        public bool IsUnconstrained => this.Tag == 0;

        public static VersionConstraintsConflict Unconstrained { get; } = new UnconstrainedCase();

        internal sealed class UnconstrainedCase : VersionConstraintsConflict
        {
            public override int Tag => 0;
        }

        public sealed class MultipleExactVersions : VersionConstraintsConflict
        {
            public readonly ImmutableArray<Version> versions;

            public MultipleExactVersions(ImmutableArray<Version> versions) => this.versions = versions;

            public override int Tag => 1;
        }

        public sealed class ExactBelowMinimum : VersionConstraintsConflict
        {
            public readonly Version exact;
            public readonly Version minimum;

            public ExactBelowMinimum(Version exact, Version minimum)
            {
                this.exact = exact;
                this.minimum = minimum;
            }

            public override int Tag => 2;
        }
    }

    /// <summary>
    /// The constraints the workspace's modules put on one module. Resolve joins them: one exact
    /// version wins if every minimum allows it; else the highest minimum.
    /// </summary>
    [Serializable]
    public sealed class ResolvableVersionConstraints
    {
        public ResolvableVersionConstraints(IImmutableSet<TraceableVersionConstraint> item) => this.Item = item;

        public IImmutableSet<TraceableVersionConstraint> Item { get; }

        /// <summary>
        /// The empty set is sorted, so every Add keeps the set sorted and merges constraints that
        /// compare equal.
        /// </summary>
        public static ResolvableVersionConstraints Unconstrained { get; } =
            new ResolvableVersionConstraints(ImmutableSortedSet<TraceableVersionConstraint>.Empty);

        public ResolvableVersionConstraints Add(TraceableVersionConstraint constraint) =>
            new ResolvableVersionConstraints(this.Item.Add(constraint));

        /// <summary>The constraints other modules put, without those a module puts on its own version.</summary>
        public ResolvableVersionConstraints ExceptIntrinsic =>
            new ResolvableVersionConstraints(this.Item.Except(this.Item.OfType<TraceableVersionConstraint.Intrinsic>()));

        public FSharpResult<VersionConstraint, VersionConstraintsConflict> Resolve
        {
            get
            {
                var constraints = this.Item.Select(c => c.Constraint).ToArray();
                if (constraints.Length == 0)
                    return FSharpResult<VersionConstraint, VersionConstraintsConflict>.NewError(VersionConstraintsConflict.Unconstrained);
                var exact = constraints.OfType<VersionConstraint.Exact>().Select(c => c.Version).Distinct().OrderBy(v => v).ToImmutableArray();
                // With no AtLeast the default is null, and Max skips nulls, so minimum stays null.
                // Otherwise it is the highest minimum.
                var minimum = constraints.OfType<VersionConstraint.AtLeast>().Select(c => c.Version).DefaultIfEmpty().Max();
                // "= 1.0" and "= 2.0" give MultipleExactVersions [1.0, 2.0], sorted. The same
                // exact version stated twice counts once.
                if (exact.Length > 1)
                    return FSharpResult<VersionConstraint, VersionConstraintsConflict>.NewError(new VersionConstraintsConflict.MultipleExactVersions(exact));
                if (exact.Length == 1)
                {
                    // "= 1.5" with ">= 2.0" is ExactBelowMinimum(1.5, 2.0). "= 2.0" with ">= 1.5"
                    // resolves to "= 2.0".
                    return minimum is not null && exact[0] < minimum
                        ? FSharpResult<VersionConstraint, VersionConstraintsConflict>.NewError(new VersionConstraintsConflict.ExactBelowMinimum(exact[0], minimum))
                        : FSharpResult<VersionConstraint, VersionConstraintsConflict>.NewOk(VersionConstraint.NewExact(exact[0]));
                }
                // Reached only with at least one AtLeast and no Exact, so minimum is set: ">= 1.0"
                // and ">= 1.2" resolve to ">= 1.2".
                return FSharpResult<VersionConstraint, VersionConstraintsConflict>.NewOk(VersionConstraint.NewAtLeast(minimum));
            }
        }
    }
}
