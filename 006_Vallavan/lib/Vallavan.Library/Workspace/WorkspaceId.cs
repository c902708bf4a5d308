/*
 * Wraps a Ulid as a single-case union that identifies an open workspace; equality, hashing and
 * ordering all defer to the Ulid.
 */
using Microsoft.FSharp.Core;

namespace Vallavan.Workspace;

/// <summary>Identifies one open workspace for the time it is open; a new one is made each time a workspace opens.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class WorkspaceId : IEquatable<WorkspaceId>, IComparable<WorkspaceId>, IComparable
{
    internal readonly Ulid item;

    internal WorkspaceId(Ulid item) => this.item = item;

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static WorkspaceId NewWorkspaceId(Ulid item) => new WorkspaceId(item);

    public Ulid Item => this.item;

    /// <summary>
    /// Always 0, since the type has one case.
    /// </summary>
    public int Tag => 0;

    public bool Equals(WorkspaceId other) => other is not null && other.item.Equals(this.item);

    public override bool Equals(object obj) => obj is WorkspaceId other && this.Equals(other);

    public override int GetHashCode() => this.item.GetHashCode();

    /// <summary>
    /// A null other gives 1, so every id sorts after null.
    /// </summary>
    public int CompareTo(WorkspaceId other) => other is null ? 1 : this.item.CompareTo(other.item);

    /// <summary>
    /// An object that is not a WorkspaceId becomes null through the cast, so it also gives 1
    /// instead of throwing.
    /// </summary>
    public int CompareTo(object obj) => this.CompareTo(obj as WorkspaceId);

    public override string ToString() => "WorkspaceId " + this.item;
}
