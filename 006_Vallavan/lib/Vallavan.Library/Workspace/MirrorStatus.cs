using Microsoft.FSharp.Core;

namespace Vallavan.Workspace;

/// <summary>An error as the mirror views show it: its message, its details and where it was thrown.</summary>
[Serializable]
public sealed record ErrorDescriptor(string Message, string Details, string StackTrace)
{
    public static ErrorDescriptor OfException(Exception exception) =>
        new ErrorDescriptor(exception.Message, exception.ToString(), exception.StackTrace ?? "");
}

/// <summary>A mirror's state: never synchronized, synchronized at a time, or failed at a time.</summary>
[Serializable]
public abstract class MirrorStatus
{
    public static class Tags
    {
        public const int Uninitialized = 0;
        public const int Ok = 1;
        public const int Error = 2;
    }

    private MirrorStatus() { }

    public abstract int Tag { get; }

    public bool IsUninitialized => this.Tag == Tags.Uninitialized;
    public bool IsOk => this.Tag == Tags.Ok;
    public bool IsError => this.Tag == Tags.Error;

    public static MirrorStatus Uninitialized { get; } = new UninitializedStatus();

    public static MirrorStatus NewOk(DateTime item) => new Ok(item);

    public static MirrorStatus NewError(DateTime item1, ErrorDescriptor item2) => new Error(item1, item2);

    private sealed class UninitializedStatus : MirrorStatus
    {
        public override int Tag => Tags.Uninitialized;
    }

    /// <summary>Last synchronized at the time.</summary>
    public sealed class Ok : MirrorStatus
    {
        internal Ok(DateTime item) => this.Item = item;
        public DateTime Item { get; }
        public override int Tag => Tags.Ok;
    }

    /// <summary>The last synchronization, at the time, failed with the error.</summary>
    public sealed class Error : MirrorStatus
    {
        internal Error(DateTime item1, ErrorDescriptor item2) => (this.Item1, this.Item2) = (item1, item2);
        public DateTime Item1 { get; }
        public ErrorDescriptor Item2 { get; }
        public override int Tag => Tags.Error;
    }
}

/// <summary>Whether an open mirror has objects newer than those the workspace shows (tag 0: none).</summary>
[Serializable]
public sealed class MirrorUpdateStatus : IEquatable<MirrorUpdateStatus>
{
    private MirrorUpdateStatus(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static MirrorUpdateStatus MirrorIsUpToDate { get; } = new MirrorUpdateStatus(0);

    public static MirrorUpdateStatus MirrorHasUpdates { get; } = new MirrorUpdateStatus(1);

    public bool IsMirrorIsUpToDate => this.Tag == 0;

    public bool IsMirrorHasUpdates => this.Tag == 1;

    public bool Equals(MirrorUpdateStatus other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => this.Equals(obj as MirrorUpdateStatus);

    public override int GetHashCode() => this.Tag;
}

/// <summary>What the mirror synchronizer is doing: nothing, or synchronizing a mirror (with the step it is at).</summary>
[Serializable]
public abstract class MirrorSyncStatus
{
    private MirrorSyncStatus() { }

    public static MirrorSyncStatus MirrorSyncStatusIdle { get; } = new Idle();

    public static MirrorSyncStatus NewMirrorSyncStatusProcessing(string item1, Mirror item2) => new MirrorSyncStatusProcessing(item1, item2);

    public bool IsMirrorSyncStatusIdle => this is Idle;

    public bool IsMirrorSyncStatusProcessing => this is MirrorSyncStatusProcessing;

    /// <summary>The mirror being synchronized; None when idle.</summary>
    public FSharpOption<Mirror> MirrorCurrentlySynchronizing() =>
        this is MirrorSyncStatusProcessing processing ? FSharpOption<Mirror>.Some(processing.Item2) : null;

    /// <summary>Whether the mirror (by its id) is the one being synchronized.</summary>
    public bool IsSynchronizingMirror(Mirror mirror) =>
        this is MirrorSyncStatusProcessing processing && mirror is not null && processing.Item2.Guid == mirror.Guid;

    /// <summary>
    /// The status line: empty when idle; while synchronizing, the step, after the mirror's name
    /// unless includeMirrorName is false (a view of that very mirror).
    /// </summary>
    public string ToShortString(FSharpOption<bool> includeMirrorName)
    {
        if (this is not MirrorSyncStatusProcessing processing)
            return "";
        var withName = includeMirrorName == null || includeMirrorName.Value;
        return withName ? $"{processing.Item2.DisplayName}: {processing.Item1}" : processing.Item1;
    }

    private sealed class Idle : MirrorSyncStatus { }

    public sealed class MirrorSyncStatusProcessing : MirrorSyncStatus
    {
        internal MirrorSyncStatusProcessing(string item1, Mirror item2) => (this.Item1, this.Item2) = (item1, item2);
        public string Item1 { get; }
        public Mirror Item2 { get; }
    }
}
