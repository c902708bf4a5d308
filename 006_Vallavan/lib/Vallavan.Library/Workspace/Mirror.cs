using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Workspace;

/// <summary>
/// A mirror: a folder that holds the objects of a NAV database as text files, kept up to date
/// from the database. It names the database (server, name, sign-in), the development
/// environment (finsql) and service tier used to read it, the adapter for its NAV version, the
/// text encoding of its files, and which objects it takes (object ranges, excluded versions).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed record Mirror(
    Guid Guid,
    bool Importing,
    string Name,
    string FinSqlPath,
    string DbServer,
    string DbName,
    string DbUserId,
    string DbPassword,
    bool DbTrustServerCertificate,
    string NavServerName,
    string NavServerInstance,
    int NavServerManagementPort,
    string NavAdapter,
    string EncodingName,
    bool SynchronizationEnabled,
    FSharpList<MirrorObjectRange> ObjectRanges,
    FSharpList<string> VersionExclusions)
{
    /// <summary>The mirror's name; without one, its database as "server.database".</summary>
    public string DisplayName => !string.IsNullOrWhiteSpace(this.Name) ? this.Name : $"{this.DbServer}.{this.DbName}";

    /// <summary>When the mirror was last brought up to date from its database; null before the first time.</summary>
    public DateTime? LastSynchronized { get; init; }

    /// <summary>What the mirror's NAV adapter connects to (a new one each time, for its caller to set the timeout on).</summary>
    public Vallavan.NavAdapter.NavEnvironment NavEnvironment =>
        new(this.FinSqlPath, this.DbServer, this.DbName, this.DbUserId, this.DbPassword, this.DbTrustServerCertificate,
            this.NavServerName, this.NavServerInstance, this.NavServerManagementPort);
}

/// <summary>A range of object ids a mirror takes; an open end takes every id on that side.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed record MirrorObjectRange(FSharpOption<int> From, FSharpOption<int> To);

/// <summary>Whether a mirror update read only the objects changed since the last one, or all of them.</summary>
[Serializable]
public sealed class MirrorUpdateKind : IEquatable<MirrorUpdateKind>
{
    private MirrorUpdateKind(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static MirrorUpdateKind Incremental { get; } = new MirrorUpdateKind(0);

    public static MirrorUpdateKind Full { get; } = new MirrorUpdateKind(1);

    public bool IsIncremental => this.Tag == 0;

    public bool IsFull => this.Tag == 1;

    public bool Equals(MirrorUpdateKind other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as MirrorUpdateKind);

    public override int GetHashCode() => this.Tag;

    public override string ToString() => this.IsIncremental ? "Incremental" : "Full";
}

/// <summary>
/// What a mirror update did to the mirror's folder: the kind of update and the files it added,
/// changed and deleted, as paths relative to the mirror's root folder.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed record MirrorUpdateSummary(MirrorUpdateKind Kind, FSharpList<string> Added, FSharpList<string> Changed, FSharpList<string> Deleted);
