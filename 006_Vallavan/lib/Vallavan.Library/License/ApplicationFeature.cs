/*
 * Gives a yes-or-no feature answer as one of two shared instances, Disabled with tag 0 and Enabled
 * with tag 1, which PrismApplicationProfile.UsedByFeature picks between. Equality and hashing go
 * by the tag alone, so an instance built with the same tag elsewhere in the assembly still equals
 * the shared one.
 */
using System.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>Whether the active profile offers a feature (the usages searches ask for UsedByFeature).</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class ApplicationFeature : IEquatable<ApplicationFeature>, IStructuralEquatable
{
    internal readonly int _tag;

    internal ApplicationFeature(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static ApplicationFeature Disabled { get; } = new ApplicationFeature(0);

    public static ApplicationFeature Enabled { get; } = new ApplicationFeature(1);

    public bool IsDisabled => this._tag == 0;

    public bool IsEnabled => this._tag == 1;

    public bool Equals(ApplicationFeature other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is ApplicationFeature other && this.Equals(other);

    /// <summary>
    /// The comparer is not used: structural equality is the same tag check as Equals.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comparer) => this.Equals(obj);

    public override int GetHashCode() => this._tag;

    public int GetHashCode(IEqualityComparer comparer) => this._tag;

    public override string ToString() => this.IsEnabled ? "Enabled" : "Disabled";
}
