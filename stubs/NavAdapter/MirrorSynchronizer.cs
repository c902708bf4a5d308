// Stand-in for the mirror engine's synchronizer (not in the tree), which would read the objects
// changed in each mirror's NAV database through its adapter and write them to the mirror's folder.
// No NAV database is reached here: the synchronizer reports itself idle, and a synchronization that
// is asked for ends with an error notice that says so, through the mediator as the engine's would.
using Microsoft.FSharp.Core;
using Vallavan.Basis.Threading;

namespace Vallavan.Workspace
{
    /// <summary>How the synchronizer tells that an object's version list changed.</summary>
    [Serializable]
    public sealed class VersionEquality
    {
        private VersionEquality(string name, StringComparison comparison)
        {
            this.Name = name;
            this.Comparison = comparison;
        }

        public static VersionEquality Exact { get; } = new("Exact", StringComparison.Ordinal);

        public static VersionEquality IgnoreCase { get; } = new("IgnoreCase", StringComparison.OrdinalIgnoreCase);

        public string Name { get; }

        public StringComparison Comparison { get; }

        /// <summary>The equality of that name (as the settings keep it); an unknown name is Exact.</summary>
        public static VersionEquality OfName(string name) =>
            string.Equals(name, IgnoreCase.Name, StringComparison.OrdinalIgnoreCase) ? IgnoreCase : Exact;

        public bool AreEqual(string x, string y) => string.Equals(x ?? "", y ?? "", this.Comparison);
    }

    /// <summary>Hands the synchronizer's notices to the app on its dispatcher's thread.</summary>
    public sealed class MirrorSynchronizationMediator
    {
        private readonly IDispatcher dispatcher;
        private readonly FSharpFunc<MirrorSyncStatus, Unit> statusChanged;
        private readonly FSharpFunc<Tuple<MirrorUpdateStatus, Mirror>, Unit> updateStatusChanged;
        private readonly FSharpFunc<Mirror, Unit> mirrorChanged;
        private readonly FSharpFunc<Mirror, bool> isMirrorInUse;
        private readonly FSharpFunc<Tuple<FSharpOption<Mirror>, Exception>, Unit> syncError;
        private readonly FSharpFunc<Tuple<Mirror, string, MirrorUpdateSummary>, Unit> updatesApplied;

        public MirrorSynchronizationMediator(IDispatcher dispatcher, FSharpFunc<MirrorSyncStatus, Unit> statusChanged,
            FSharpFunc<Tuple<MirrorUpdateStatus, Mirror>, Unit> updateStatusChanged, FSharpFunc<Mirror, Unit> mirrorChanged,
            FSharpFunc<Mirror, bool> isMirrorInUse, FSharpFunc<Tuple<FSharpOption<Mirror>, Exception>, Unit> syncError,
            FSharpFunc<Tuple<Mirror, string, MirrorUpdateSummary>, Unit> updatesApplied)
        {
            this.dispatcher = dispatcher;
            this.statusChanged = statusChanged;
            this.updateStatusChanged = updateStatusChanged;
            this.mirrorChanged = mirrorChanged;
            this.isMirrorInUse = isMirrorInUse;
            this.syncError = syncError;
            this.updatesApplied = updatesApplied;
        }

        private void Post(Action action) =>
            _ = this.dispatcher.ExecuteAsync(FuncConvert.FromFunc<Unit, Unit>(_ => { action(); return null; }));

        public void StatusChanged(MirrorSyncStatus status) => this.Post(() => this.statusChanged.Invoke(status));

        public void UpdateStatusChanged(MirrorUpdateStatus status, Mirror mirror) =>
            this.Post(() => this.updateStatusChanged.Invoke(Tuple.Create(status, mirror)));

        public void MirrorChanged(Mirror mirror) => this.Post(() => this.mirrorChanged.Invoke(mirror));

        public bool IsMirrorInUse(Mirror mirror) => this.dispatcher.Execute(FuncConvert.FromFunc<Unit, bool>(_ => this.isMirrorInUse.Invoke(mirror)));

        public void SyncError(FSharpOption<Mirror> mirror, Exception error) => this.Post(() => this.syncError.Invoke(Tuple.Create(mirror, error)));

        public void UpdatesApplied(Mirror mirror, string rootPath, MirrorUpdateSummary summary) =>
            this.Post(() => this.updatesApplied.Invoke(Tuple.Create(mirror, rootPath, summary)));
    }

    /// <summary>Keeps the mirrors up to date from their NAV databases (stand-in: see the file's top).</summary>
    public sealed class MirrorSynchronizer
    {
        private readonly MirrorManager manager;
        private readonly MirrorSynchronizationMediator mediator;
        private CancellationToken stopping = CancellationToken.None;

        public MirrorSynchronizer(MirrorManager manager, MirrorSynchronizationMediator mediator, VersionEquality versionEquality,
            TimeSpan timeOut, TimeSpan updateInterval, TimeProvider timeProvider)
        {
            this.manager = manager;
            this.mediator = mediator;
            this.VersionEquality = versionEquality;
            this.TimeOut = timeOut;
            this.UpdateInterval = updateInterval;
            this.TimeProvider = timeProvider;
        }

        public VersionEquality VersionEquality { get; }

        public TimeSpan TimeOut { get; }

        public TimeSpan UpdateInterval { get; }

        public TimeProvider TimeProvider { get; }

        /// <summary>Starts synchronizing until the token is cancelled; with no NAV engine here the synchronizer stays idle.</summary>
        public void Start(CancellationToken cancellationToken)
        {
            this.stopping = cancellationToken;
            this.mediator.StatusChanged(MirrorSyncStatus.MirrorSyncStatusIdle);
        }

        /// <summary>
        /// Synchronizes the tables of the service tier's version list now. Each mirror that takes
        /// synchronization is reported as processing, then the missing engine as its error, then idle.
        /// </summary>
        public FSharpFunc<CancellationToken, ValueTask<Unit>> SynchronizeTablesFromSelectionAsync(string versionListId) =>
            FuncConvert.FromFunc<CancellationToken, ValueTask<Unit>>(token =>
            {
                using var linked = CancellationTokenSource.CreateLinkedTokenSource(token, this.stopping);
                foreach (var mirror in this.manager.Mirrors.Seq.Where(m => m.SynchronizationEnabled))
                {
                    linked.Token.ThrowIfCancellationRequested();
                    this.mediator.StatusChanged(MirrorSyncStatus.NewMirrorSyncStatusProcessing($"Reading tables of {versionListId}", mirror));
                    this.mediator.SyncError(FSharpOption<Mirror>.Some(mirror),
                        new InvalidOperationException("The NAV mirror engine is not part of this build: no NAV database can be read."));
                }
                this.mediator.StatusChanged(MirrorSyncStatus.MirrorSyncStatusIdle);
                return ValueTask.FromResult<Unit>(null);
            });
    }
}
