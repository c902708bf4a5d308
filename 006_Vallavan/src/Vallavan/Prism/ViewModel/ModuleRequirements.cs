/*
 * Builds, for a set of dependent module ids, a list recording the version constraint each
 * dependent places and whether that constraint names the deciding version. ofDependents drops
 * Intrinsic constraints first. Only when the remaining constraints name at least two distinct
 * versions does it pick the highest one as the deciding version. It then turns each id into a
 * DependentRequirement through the ToDependentRequirement closure and sorts the records by
 * required version, highest first. The record gives F#-style structural equality, hashing and
 * ordering over its three fields, and the other nested classes are function objects handed to the
 * F# collection modules.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class ModuleRequirements
{
    /// <summary>
    /// Immutable record of one dependent's id, its constraint option and its deciding flag.
    /// Equality, hashing and ordering all use the three fields, and ordering checks them in field
    /// order with dependentId first.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class DependentRequirement : System.IEquatable<DependentRequirement>, System.Collections.IStructuralEquatable, System.IComparable<DependentRequirement>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Set only by the constructor and compared first in ordering and equality.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Guid dependentId;

        /// <summary>
        /// F# option, so null stands for None; it holds whatever requiredConstraint returned for
        /// this dependent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>
            requirement;

        /// <summary>
        /// True only when the requirement is present and its version equals the deciding version
        /// picked by ofDependents.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isDeciding;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Guid DependentId
        {
            [DebuggerNonUserCode]
            get
            {
                return dependentId;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint> Requirement
        {
            [DebuggerNonUserCode]
            get
            {
                return requirement;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool IsDeciding
        {
            [DebuggerNonUserCode]
            get
            {
                return isDeciding;
            }
        }

        /// <summary>
        /// DynamicDependency keeps this type's fields and properties available to reflection when
        /// the application is trimmed, which matters for the structured printing in ToString.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ModuleRequirements.DependentRequirement))]
        public DependentRequirement(Guid dependentId, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint> requirement, bool isDeciding)
        {
            this.dependentId = dependentId;
            this.requirement = requirement;
            this.isDeciding = isDeciding;
        }

        public override string ToString()
        {
            // Formats the record with F#'s %+A structured printer, which writes each field name
            // next to its value.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ModuleRequirements.DependentRequirement, string>, Unit, string, string, ModuleRequirements.DependentRequirement>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Returns at the first difference among dependentId, requirement and isDeciding. A null
        /// other sorts before this record, so the result is 1. With equal id and requirement, false
        /// sorts before true: 0 - 1 gives -1.
        /// </summary>
        public int CompareTo(ModuleRequirements.DependentRequirement obj)
        {
            if (obj != null)
            {
                int idComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(LanguagePrimitives.GenericComparer, dependentId, obj.dependentId);
                if (idComparison != 0) return idComparison;

                int requirementComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>>(LanguagePrimitives.GenericComparer, requirement, obj.requirement);
                if (requirementComparison != 0) return requirementComparison;

                return (isDeciding ? 1 : 0) - (obj.isDeciding ? 1 : 0);
            }
            else return 1;
        }

        /// <summary>
        /// Uses a direct cast, so an argument of another type throws InvalidCastException. A null
        /// argument reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((ModuleRequirements.DependentRequirement)obj);
        }

        /// <summary>
        /// Uses the same field order as the typed CompareTo, but compares the id and the
        /// requirement with the supplied comparer instead of the generic one; a non-record argument
        /// throws on the cast.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            ModuleRequirements.DependentRequirement other = (ModuleRequirements.DependentRequirement)obj;

            if (other != null)
            {
                int idComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Guid>(comp, dependentId, other.dependentId);
                if (idComparison != 0) return idComparison;

                int requirementComparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>>(comp, requirement, other.requirement);
                if (requirementComparison != 0) return requirementComparison;

                return (isDeciding ? 1 : 0) - (other.isDeciding ? 1 : 0);
            }
            else return 1;
        }

        /// <summary>
        /// Folds the fields into an accumulator that starts at 0, in reverse declaration order.
        /// Each step adds the field's hash to the accumulator shifted left by 6 and right by 2,
        /// then adds a fixed constant. For example, when isDeciding is true the first step gives
        /// -1640531527 + (1 + 0 + 0) = -1640531526.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            int hash = 0;
            hash = -1640531527 + ((isDeciding ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>>(comp, requirement) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, dependentId) + ((hash << 6) + (hash >> 2)));

            return hash;
        }

        /// <summary>
        /// Hashes with F#'s generic equality comparer, so the result agrees with the structural
        /// Equals overloads.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Checks id, then requirement, then isDeciding with the given comparer and stops at the
        /// first mismatch; null never equals a record.
        /// </summary>
        public bool Equals(ModuleRequirements.DependentRequirement obj, System.Collections.IEqualityComparer comp)
        {
            if (obj != null)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, dependentId, obj.dependentId))
                {
                    if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>>(comp, requirement, obj.requirement)) return false;
                    else
                        return isDeciding == obj.isDeciding;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Uses as rather than a cast, so an object of another type compares unequal instead of
        /// throwing.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            ModuleRequirements.DependentRequirement other = obj as ModuleRequirements.DependentRequirement;

            if (other != null) return Equals(other, comp);
            else return false;
        }

        /// <summary>
        /// Keeps the same field order as the comparer overload, but uses F#'s equivalence-relation
        /// form of generic equality for the id and the requirement.
        /// </summary>
        public bool Equals(ModuleRequirements.DependentRequirement obj)
        {
            if (obj != null)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(dependentId, obj.dependentId))
                {
                    if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.VersionConstraint>>(requirement, obj.requirement)) return false;
                    else
                        return isDeciding == obj.isDeciding;
                }
                else return false;
            }
            else return false;
        }

        public sealed override bool Equals(object obj)
        {
            ModuleRequirements.DependentRequirement other = obj as ModuleRequirements.DependentRequirement;

            if (other != null) return Equals(other);
            else return false;
        }
    }

    /// <summary>
    /// Takes the constraints and the ids as two separate arguments and returns one record per id,
    /// duplicates included, sorted by required version, highest first. Example: non-intrinsic
    /// constraints at 1.0, 2.0 and 2.0 give distinct versions [1.0; 2.0], so 2.0 becomes the
    /// deciding version and each dependent whose constraint is 2.0 gets isDeciding true. If every
    /// constraint were 2.0, there would be no deciding version and every flag would be false.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static FSharpList<ModuleRequirements.DependentRequirement> ofDependents(Vallavan.Workspace.ResolvableVersionConstraints constraints, IEnumerable<Guid> dependentIds)
    {
        IImmutableSet<Vallavan.Workspace.TraceableVersionConstraint> allConstraints = constraints.Item;
        // Intrinsic constraints are dropped before anything else, so they never count toward the
        // deciding version and never reach requiredConstraint.
        FSharpList<Vallavan.Workspace.TraceableVersionConstraint> requirements = SeqModule.ToList(SeqModule.Filter(IsNotIntrinsic.Instance, allConstraints));

        // Distinct keeps the first occurrence of each version, so the list length equals the
        // number of different versions requested.
        FSharpList<System.Version> versions = ListModule.Distinct(ListModule.Map(ConstraintVersion.Instance, requirements));
        // null is F#'s None; it stays None when fewer than two distinct versions exist.
        FSharpOption<System.Version> decidingVersion = null;

        // True only for two or more elements: for an empty list TailOrNull is already null, and
        // for one element the tail's tail is null.
        if (versions.TailOrNull != null && versions.TailOrNull.TailOrNull != null)
        {
            // Linear maximum scan seeded with the head; System.Version compares major, minor,
            // build and revision in that order.
            System.Version highest = versions.HeadOrDefault;

            foreach (System.Version version in versions.TailOrNull)
            {
                if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<System.Version>(version, highest)) highest = version;
            }

            decidingVersion = FSharpOption<System.Version>.Some(highest);
        }

        // Lazy map. Each id is converted only when the sort below enumerates the sequence, using
        // the filtered requirements and the deciding version captured in the closure.
        IEnumerable<ModuleRequirements.DependentRequirement> dependents = SeqModule.Map<Guid, ModuleRequirements.DependentRequirement>(new ModuleRequirements.ToDependentRequirement(requirements, decidingVersion), dependentIds);

        // The comparer passes b before a, so higher required versions come first. F# orders None
        // before Some, so dependents without a required version end up last.
        return SeqModule.ToList(SeqModule.SortWith(ByRequiredVersionDescending.Instance, dependents));
    }

    /// <summary>
    /// Predicate that keeps every constraint except the Intrinsic case; the single static Instance
    /// is reused for each call.
    /// </summary>
    [Serializable]
    internal sealed class IsNotIntrinsic : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.TraceableVersionConstraint, bool>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal IsNotIntrinsic()
        {
            return;
        }

        public override bool Invoke(Vallavan.Workspace.TraceableVersionConstraint c)
        {
            return !(c is Vallavan.Workspace.TraceableVersionConstraint.Intrinsic);
        }

        internal static readonly ModuleRequirements.IsNotIntrinsic Instance = new ModuleRequirements.IsNotIntrinsic();
    }

    /// <summary>
    /// Predicate that matches constraints whose SourceModule id equals the captured dependentId; a
    /// new instance is needed for each id.
    /// </summary>
    [Serializable]
    internal sealed class IsFromDependent : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.TraceableVersionConstraint, bool>
    {
        public Guid dependentId;

        [DebuggerNonUserCode]
        internal IsFromDependent(Guid dependentId)
        {
            this.dependentId = dependentId;
            return;
        }

        public override bool Invoke(Vallavan.Workspace.TraceableVersionConstraint c)
        {
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(c.SourceModule.Id, this.dependentId);
        }
    }

    /// <summary>
    /// Comparer that compares b's constraint version with a's, giving the highest constraint
    /// version first.
    /// </summary>
    [Serializable]
    internal sealed class ByConstraintVersionDescending : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Workspace.TraceableVersionConstraint, Vallavan.Workspace.TraceableVersionConstraint, int>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ByConstraintVersionDescending()
        {
            return;
        }

        public override int Invoke(Vallavan.Workspace.TraceableVersionConstraint a, Vallavan.Workspace.TraceableVersionConstraint b)
        {
            return LanguagePrimitives.HashCompare.GenericComparisonIntrinsic<System.Version>(b.Constraint.Version, a.Constraint.Version);
        }

        internal static readonly ModuleRequirements.ByConstraintVersionDescending Instance = new ModuleRequirements.ByConstraintVersionDescending();
    }

    /// <summary>
    /// Projection from a traceable constraint to the Version of its inner constraint; ofDependents
    /// uses it to collect the requested versions.
    /// </summary>
    [Serializable]
    internal sealed class ConstraintVersion : Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.TraceableVersionConstraint, System.Version>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ConstraintVersion()
        {
            return;
        }

        public override System.Version Invoke(Vallavan.Workspace.TraceableVersionConstraint constraint)
        {
            return constraint.Constraint.Version;
        }

        internal static readonly ModuleRequirements.ConstraintVersion Instance = new ModuleRequirements.ConstraintVersion();
    }

    /// <summary>
    /// Closure over the filtered requirements and the deciding version; Invoke turns one dependent
    /// id into its record.
    /// </summary>
    [Serializable]
    internal sealed class ToDependentRequirement : Microsoft.FSharp.Core.FSharpFunc<Guid, ModuleRequirements.DependentRequirement>
    {
        public FSharpList<Vallavan.Workspace.TraceableVersionConstraint> requirements;

        public FSharpOption<System.Version> decidingVersion;

        [DebuggerNonUserCode]
        internal ToDependentRequirement(FSharpList<Vallavan.Workspace.TraceableVersionConstraint> requirements, FSharpOption<System.Version> decidingVersion)
        {
            this.requirements = requirements;
            this.decidingVersion = decidingVersion;
            return;
        }

        public override ModuleRequirements.DependentRequirement Invoke(Guid dependentId)
        {
            FSharpOption<Vallavan.Workspace.VersionConstraint> requirement = ModuleRequirements.requiredConstraint(requirements, dependentId);

            // Short-circuits on a None requirement or a None deciding version before reading
            // .Value, so either case yields false.
            bool isDeciding = requirement != null
                && this.decidingVersion != null
                && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<System.Version>(requirement.Value.Version, this.decidingVersion.Value);

            return new ModuleRequirements.DependentRequirement(dependentId, requirement, isDeciding);
        }
    }

    /// <summary>
    /// Sort comparer over records; swapping a and b in the comparison gives descending order.
    /// </summary>
    [Serializable]
    internal sealed class ByRequiredVersionDescending : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<ModuleRequirements.DependentRequirement, ModuleRequirements.DependentRequirement, int>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ByRequiredVersionDescending()
        {
            return;
        }

        public override int Invoke(ModuleRequirements.DependentRequirement a, ModuleRequirements.DependentRequirement b)
        {
            return LanguagePrimitives.HashCompare.GenericComparisonIntrinsic<FSharpOption<System.Version>>(ModuleRequirements.requiredVersion(b), ModuleRequirements.requiredVersion(a));
        }

        internal static readonly ModuleRequirements.ByRequiredVersionDescending Instance = new ModuleRequirements.ByRequiredVersionDescending();
    }
}
