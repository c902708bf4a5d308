using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>
    /// What the package cache agent reports while it works. A wipe clean that leaves a package in
    /// place (an open workspace still uses it) reports that package's file.
    /// </summary>
    [Serializable]
    public abstract class PackageCacheAgentEvent
    {
        public static class Tags
        {
            public const int WipeCleanPackageRejected = 0;
        }

        private protected PackageCacheAgentEvent(int tag) => this.Tag = tag;

        public int Tag { get; }

        public bool IsWipeCleanPackageRejected => this.Tag == Tags.WipeCleanPackageRejected;

        public static PackageCacheAgentEvent NewWipeCleanPackageRejected(FilePath item1) => new WipeCleanPackageRejected(item1);

        [Serializable]
        public sealed class WipeCleanPackageRejected : PackageCacheAgentEvent
        {
            internal WipeCleanPackageRejected(FilePath item1) : base(Tags.WipeCleanPackageRejected) => this.Item1 = item1;

            public FilePath Item1 { get; }
        }
    }

    /// <summary>Subscribing to an agent's events as a step of an async workflow.</summary>
    public static class AgentEventSubscription
    {
        /// <summary>
        /// Subscribes the handler when the async runs (not before); disposing the result
        /// unsubscribes it.
        /// </summary>
        public static FSharpAsync<IDisposable> SubscribeAsync<T>(this IObservable<T> source, FSharpFunc<T, Unit> handler) =>
            FSharpAsync.FromContinuations(FuncConvert.FromAction<Tuple<FSharpFunc<IDisposable, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>>(k =>
                k.Item1.Invoke(ObservableModule.Subscribe(handler, source))));
    }
}
