using System;
using System.Threading;
using Microsoft.FSharp.Control;

namespace Vallavan.Workspace
{
    // A package's state in the package cache, as its row and the workspace startup show it, and
    // the package cache's lock and whole-cache wipe.

    /// <summary>Why a package could not be taken into the cache.</summary>
    [Serializable]
    public sealed class PackageCacheModuleAgentFailure
    {
        public PackageCacheModuleAgentFailure(Exception exception) => this.Exception = exception;

        public Exception Exception { get; }
    }

    /// <summary>A package's state: initial (tag 0), being processed (1), ready (2), or failed (3).</summary>
    [Serializable]
    public abstract class PackageCacheModuleAgentState
    {
        public static class Tags
        {
            public const int Initial = 0;
            public const int ProcessingPackage = 1;
            public const int Ready = 2;
            public const int Failed = 3;
        }

        internal PackageCacheModuleAgentState(int tag) => this.Tag = tag;

        public int Tag { get; }

        sealed class Simple : PackageCacheModuleAgentState
        {
            internal Simple(int tag) : base(tag) { }
        }

        public static PackageCacheModuleAgentState Initial { get; } = new Simple(Tags.Initial);

        public static PackageCacheModuleAgentState Ready { get; } = new Simple(Tags.Ready);

        public static PackageCacheModuleAgentState NewProcessingPackage(PackageCacheProcessingStatus item) => new ProcessingPackage(item);

        public static PackageCacheModuleAgentState NewFailed(PackageCacheModuleAgentFailure item) => new Failed(item);

        public bool IsReady => this.Tag == Tags.Ready;

        public bool IsProcessing => this.Tag == Tags.ProcessingPackage;

        public bool IsFailed => this.Tag == Tags.Failed;

        /// <summary>The state in words (a failure's message).</summary>
        public string Descriptor => this switch
        {
            Failed failed => failed.Item.Exception.Message,
            ProcessingPackage => "Processing",
            _ when this.Tag == Tags.Ready => "Ready",
            _ => "Initial",
        };

        public sealed class ProcessingPackage : PackageCacheModuleAgentState
        {
            internal ProcessingPackage(PackageCacheProcessingStatus item) : base(Tags.ProcessingPackage) => this.Item = item;

            public PackageCacheProcessingStatus Item { get; }
        }

        public sealed class Failed : PackageCacheModuleAgentState
        {
            internal Failed(PackageCacheModuleAgentFailure item) : base(Tags.Failed) => this.Item = item;

            public PackageCacheModuleAgentFailure Item { get; }
        }

        public override string ToString() => this.Descriptor;
    }

    /// <summary>The package cache's lock, held while its whole content is wiped; disposing it lets the next holder in.</summary>
    public sealed class LockHandle : IDisposable
    {
        internal SemaphoreSlim semaphore;

        internal LockHandle(SemaphoreSlim semaphore)
        {
            semaphore.Wait();
            this.semaphore = semaphore;
        }

        public void Dispose() => Interlocked.Exchange(ref this.semaphore, null)?.Release();
    }

    /// <summary>A whole-cache wipe once started: its outcome, awaited as an async.</summary>
    public sealed class PackageCacheWipe
    {
        internal PackageCacheWipe(FSharpAsync<PackageWipeOutcome> outcome) => this.asAsync = outcome;

        public FSharpAsync<PackageWipeOutcome> asAsync { get; }
    }
}
