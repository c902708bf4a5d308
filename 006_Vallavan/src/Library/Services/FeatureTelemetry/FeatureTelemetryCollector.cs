// The WPF app's own library: the feature telemetry collector's agent, the part its file
// (Telemetry/TelemetryCollector.cs) leaves out, and the records it sends. Here beside the app
// because the context names the open workspaces (the language model's symbol index).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>What the collector asks of the application: the licence it runs under, whether the user allows telemetry, and the open workspaces.</summary>
    public interface IFeatureTelemetryContext
    {
        string LicenseMachineCode { get; }

        FSharpValueOption<string> LicenseHash { get; }

        string LicenseProfile { get; }

        /// <summary>Read on every send: the user or the telemetry service can switch it off at any time.</summary>
        bool IsTelemetryAllowed { get; }

        /// <summary>The telemetry service said it takes no more telemetry from this installation.</summary>
        void ServerDisableTelemetry();

        FSharpValueOption<WorkspaceSymbolIndex> TryFindSymbols(WorkspaceId id);

        FSharpValueOption<WorkspaceSourceRef> TryFindSourceRef(WorkspaceId id);
    }

    /// <summary>How the process is ending when the collector saves what it has not sent yet.</summary>
    public enum ProcessEndMark
    {
        SessionEnd,
        Crash,
    }

    /// <summary>Where a batch of telemetry comes from: the application's version, the process, the licence profile and the machine, by the licence's hash.</summary>
    [Serializable]
    public sealed record TelemetrySource(
        [property: JsonPropertyName("application")] string Application,
        [property: JsonPropertyName("version")] string Version,
        [property: JsonPropertyName("process")] Ulid Process,
        [property: JsonPropertyName("profile")] string Profile,
        [property: JsonPropertyName("license")] string License,
        [property: JsonPropertyName("os")] string OperatingSystem);

    /// <summary>
    /// One telemetry event as it is sent: its id, kind (the recorded name), when it happened, the
    /// workspace's kind and size, the object's type and id (never its name), and the arguments.
    /// </summary>
    [Serializable]
    public sealed record TelemetryEvent(
        [property: JsonPropertyName("id")] Ulid Id,
        [property: JsonPropertyName("kind")] string Kind,
        [property: JsonPropertyName("time")] DateTimeOffset Time,
        [property: JsonPropertyName("workspace")] string Workspace,
        [property: JsonPropertyName("workspaceKind")] string WorkspaceKind,
        [property: JsonPropertyName("workspaceObjects")] int WorkspaceObjects,
        [property: JsonPropertyName("object")] string Object,
        [property: JsonPropertyName("arguments")] object Arguments);

    public sealed partial class FeatureTelemetryCollector
    {
        internal const string collectionVersion = "1";

        internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        internal readonly IFeatureTelemetryContext context;
        internal readonly ILogger logger;
        internal readonly IDisposable subscription;
        internal readonly List<TelemetryEvent> pending = new();
        internal readonly object pendingGate = new();
        internal int endingTracked;

        /// <summary>
        /// Starts collecting the application's telemetry events. Nothing is sent until a collection
        /// runs (CollectAsync, CollectPeriodicAsync, Shutdown), and then only while the context
        /// allows telemetry.
        /// </summary>
        public FeatureTelemetryCollector(IFeatureTelemetryContext context, ILogger logger)
        {
            this.context = context;
            this.logger = logger;
            this.agent = FSharpMailboxProcessor<TelemetryCollectorMessage>.Start(
                FuncConvert.FromFunc<FSharpMailboxProcessor<TelemetryCollectorMessage>, FSharpAsync<Unit>>(
                    inbox => FSharpAsync.AwaitTask(this.runAsync(inbox))),
                null);
            FSharpHandler<Exception> failed = (_, e) => logger.Warning(e, "The telemetry collector failed");
            this.agent.Error += failed;
            this.onError = new Unsubscribe(() => this.agent.Error -= failed);
            this.subscription = FeatureTelemetry.Events.Subscribe(new EventObserver(this));
        }

        /// <summary>Where collections are sent: the telemetry service VALLAVAN_TELEMETRY_URL names, else this machine's stand-in.</summary>
        public static Uri ServiceUri
        {
            get
            {
                var configured = Environment.GetEnvironmentVariable("VALLAVAN_TELEMETRY_URL");
                var baseUri = new Uri(string.IsNullOrWhiteSpace(configured) ? "http://localhost:5082/" : configured.TrimEnd('/') + "/");
                return new Uri(baseUri, "api/telemetry");
            }
        }

        /// <summary>The folder where events not sent when the process ended wait for the next run.</summary>
        public static string PendingFolder => Path.Combine(PrismEnv.LocalApplicationDataPath, "Telemetry");

        /// <summary>Saves the events not sent yet when the process ends without calling SaveNow itself.</summary>
        public void TrackEnding()
        {
            if (Interlocked.Exchange(ref this.endingTracked, 1) == 0)
                AppDomain.CurrentDomain.ProcessExit += (_, _) => this.SaveNow(ProcessEndMark.SessionEnd, TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// Writes the events not sent yet to the pending folder, to be sent by the next run (the file
        /// name carries the end mark). Waits for the events already posted to the agent at most the
        /// timeout; never throws.
        /// </summary>
        public void SaveNow(ProcessEndMark mark, TimeSpan timeout)
        {
            try
            {
                var events = this.takePending(timeout);
                if (events.Length == 0)
                    return;
                Directory.CreateDirectory(PendingFolder);
                var collection = new TelemetryCollection(collectionVersion, Ulid.NewUlid(), this.source(), events.ToImmutableArray());
                var file = Path.Combine(PendingFolder, $"pending-{collection.Id}-{mark}.json");
                File.WriteAllText(file, JsonSerializer.Serialize(collection, FeatureTelemetry.JsonSerializerOptions));
            }
            catch (Exception e)
            {
                this.logger.Warning(e, "Telemetry could not be saved at {EndMark}", mark);
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (this.disposed)
                return;
            this.subscription.Dispose();
            await FSharpAsync.StartAsTask(
                this.agent.PostAndAsyncReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<Unit>, TelemetryCollectorMessage>(TelemetryCollectorMessage.NewDispose), null),
                null, null).ConfigureAwait(false);
            this.onError.Dispose();
        }

        /// <summary>The events the agent took in, taken out of the collector (after the agent has handled what was posted before).</summary>
        internal TelemetryEvent[] takePending(TimeSpan timeout)
        {
            var drained = Task.Run(async () =>
            {
                while (this.agent.CurrentQueueLength > 0)
                    await Task.Delay(10).ConfigureAwait(false);
            });
            drained.Wait(timeout);
            lock (this.pendingGate)
            {
                var events = this.pending.ToArray();
                this.pending.Clear();
                return events;
            }
        }

        internal TelemetrySource source()
        {
            var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? typeof(FeatureTelemetryCollector).Assembly;
            var name = assembly.GetName();
            var hash = this.context.LicenseHash;
            return new TelemetrySource(name.Name ?? "Prism", name.Version?.ToString() ?? "", FeatureTelemetry.ProcessId,
                this.context.LicenseProfile, hash.IsValueSome ? hash.Value : "", System.Runtime.InteropServices.RuntimeInformation.OSDescription);
        }

        /// <summary>An event as it is sent; the object is named by its type and id only.</summary>
        internal TelemetryEvent toSent(IntermediateTelemetryEvent ev)
        {
            string workspaceKind = null, objectText = null;
            var objects = 0;
            if (ev.WorkspaceId.IsValueSome)
            {
                var workspace = WorkspaceId.NewWorkspaceId(ev.WorkspaceId.Value);
                var sourceRef = this.context.TryFindSourceRef(workspace);
                workspaceKind = sourceRef.IsValueSome ? sourceRef.Value.Type.ToString() : null;
                var symbols = this.context.TryFindSymbols(workspace);
                if (symbols.IsValueSome)
                {
                    objects = symbols.Value.ObjectCount;
                    if (ev.ObjectSymbol.IsValueSome && ev.ObjectSymbol.Value >= 0 && ev.ObjectSymbol.Value < objects)
                    {
                        var node = symbols.Value.Object(ev.ObjectSymbol.Value);
                        objectText = node.Id.IsSome ? $"{node.ObjectType} {node.Id.Item}" : node.ObjectType.ToString();
                    }
                }
            }
            return new TelemetryEvent(ev.Id, ev.Kind.Name(), DateTimeOffset.UtcNow,
                ev.WorkspaceId.IsValueSome ? ev.WorkspaceId.Value.ToString() : null, workspaceKind, objects, objectText, ev.Arguments);
        }

        internal async Task runAsync(FSharpMailboxProcessor<TelemetryCollectorMessage> inbox)
        {
            while (true)
            {
                var message = await FSharpAsync.StartAsTask(inbox.Receive(null), null, null).ConfigureAwait(false);
                switch (message)
                {
                    case TelemetryCollectorMessage.Event e:
                        try
                        {
                            var sent = this.toSent(e.Item);
                            lock (this.pendingGate)
                                this.pending.Add(sent);
                        }
                        catch (Exception ex)
                        {
                            this.logger.Debug(ex, "Telemetry event {Kind} dropped", e.Item.Kind);
                        }
                        break;
                    case TelemetryCollectorMessage.Collect c:
                        c.Item.Reply(await this.collectAsync().ConfigureAwait(false));
                        break;
                    case TelemetryCollectorMessage.Dispose d:
                        this.disposed = true;
                        d.Item.Reply(null);
                        return;
                }
            }
        }

        /// <summary>
        /// Sends the saved and the new events, when telemetry is allowed: each batch as a
        /// TelemetryCollection. The service may answer that telemetry is to stop (telemetryEnabled
        /// false) and when to collect next (collectionIntervalSeconds), which is returned. Events of
        /// a batch the service did not take stay for the next collection.
        /// </summary>
        internal async Task<FSharpOption<TimeSpan>> collectAsync()
        {
            if (this.isDisabledByServer || !this.context.IsTelemetryAllowed || !EnvironmentVariables.SendTelemetry)
            {
                lock (this.pendingGate)
                    this.pending.Clear();
                return null;
            }
            var batches = new List<(TelemetryCollection collection, string file)>();
            if (Directory.Exists(PendingFolder))
            {
                foreach (var file in Directory.EnumerateFiles(PendingFolder, "pending-*.json"))
                {
                    try
                    {
                        var saved = JsonSerializer.Deserialize<TelemetryCollection>(File.ReadAllText(file), FeatureTelemetry.JsonSerializerOptions);
                        if (saved is not null)
                            batches.Add((saved, file));
                    }
                    catch (Exception e) when (e is IOException or JsonException)
                    {
                        this.logger.Debug(e, "Saved telemetry {File} is not readable", file);
                    }
                }
            }
            TelemetryEvent[] fresh;
            lock (this.pendingGate)
            {
                fresh = this.pending.ToArray();
                this.pending.Clear();
            }
            if (fresh.Length > 0)
                batches.Add((new TelemetryCollection(collectionVersion, Ulid.NewUlid(), this.source(), fresh.ToImmutableArray()), null));

            FSharpOption<TimeSpan> interval = this.serviceRequestedCollectionInterval;
            foreach (var (collection, file) in batches)
            {
                try
                {
                    using var response = await http.PostAsJsonAsync(ServiceUri, collection, FeatureTelemetry.JsonSerializerOptions).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                    OutboundActivity.record(RecordedFlow.FeatureUsage);
                    if (file is not null)
                        File.Delete(file);
                    using var answer = JsonDocument.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    var root = answer.RootElement;
                    if (root.ValueKind == JsonValueKind.Object
                        && root.TryGetProperty("collectionIntervalSeconds", out var seconds) && seconds.TryGetDouble(out var s) && s > 0)
                    {
                        interval = FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(s));
                        this.serviceRequestedCollectionInterval = interval;
                        this.lastServiceCollectionRequestTimestamp = FSharpOption<DateTimeOffset>.Some(DateTimeOffset.UtcNow);
                    }
                    if (root.ValueKind == JsonValueKind.Object
                        && root.TryGetProperty("telemetryEnabled", out var enabled) && enabled.ValueKind == JsonValueKind.False)
                    {
                        this.isDisabledByServer = true;
                        this.context.ServerDisableTelemetry();
                        break;
                    }
                }
                catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException or IOException)
                {
                    this.logger.Debug(e, "Telemetry could not be sent to {Service}", ServiceUri);
                    if (file is null)
                    {
                        lock (this.pendingGate)
                            this.pending.InsertRange(0, collection.Events);
                    }
                    break;
                }
            }
            return interval;
        }

        internal sealed class Unsubscribe(Action unsubscribe) : IDisposable
        {
            public void Dispose() => unsubscribe();
        }

        internal sealed class EventObserver(FeatureTelemetryCollector collector) : IObserver<IntermediateTelemetryEvent>
        {
            public void OnNext(IntermediateTelemetryEvent value)
            {
                if (!collector.disposed)
                    collector.agent.Post(TelemetryCollectorMessage.NewEvent(value));
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}

namespace h.gyr
{
    using Vallavan.Services.FeatureTelemetry;

    /// <summary>CollectAsync's body: asks the agent for a collection, waiting at most the timeout; None when it timed out.</summary>
    [Serializable]
    internal sealed class CollectBody : FSharpFunc<Unit, FSharpAsync<FSharpOption<TimeSpan>>>
    {
        internal readonly FeatureTelemetryCollector @this;
        internal readonly TimeSpan timeout;

        internal CollectBody(FeatureTelemetryCollector @this, TimeSpan timeout)
        {
            this.@this = @this;
            this.timeout = timeout;
        }

        public override FSharpAsync<FSharpOption<TimeSpan>> Invoke(Unit unitVar) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                this.@this.agent.PostAndTryAsyncReply(
                    FuncConvert.FromFunc<FSharpAsyncReplyChannel<FSharpOption<TimeSpan>>, TelemetryCollectorMessage>(TelemetryCollectorMessage.NewCollect),
                    FSharpOption<int>.Some((int)this.timeout.TotalMilliseconds)),
                FuncConvert.FromFunc<FSharpOption<FSharpOption<TimeSpan>>, FSharpAsync<FSharpOption<TimeSpan>>>(reply =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return(reply is null ? null : reply.Value)));
    }

    /// <summary>
    /// CollectPeriodicAsync's body: collects, then waits the interval (or the one the service asked
    /// for) and collects again, until the collector is disposed or the workflow is cancelled.
    /// </summary>
    [Serializable]
    internal sealed class CollectPeriodicBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal readonly FeatureTelemetryCollector @this;
        internal readonly TimeSpan interval;
        internal readonly TimeSpan timeout;

        internal CollectPeriodicBody(FeatureTelemetryCollector @this, TimeSpan interval, TimeSpan timeout)
        {
            this.@this = @this;
            this.interval = interval;
            this.timeout = timeout;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                FSharpAsync.CancellationToken,
                FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(token => FSharpAsync.AwaitTask(this.loopAsync(token))));

        internal async System.Threading.Tasks.Task loopAsync(CancellationToken token)
        {
            while (!this.@this.disposed && !token.IsCancellationRequested)
            {
                var requested = await FSharpAsync.StartAsTask(this.@this.CollectAsync(this.timeout), null, FSharpOption<CancellationToken>.Some(token)).ConfigureAwait(false);
                var wait = requested is null ? this.interval : requested.Value;
                await System.Threading.Tasks.Task.Delay(wait, token).ConfigureAwait(false);
            }
        }
    }

    /// <summary>ShutdownAsync's body: records the exit and runs a last collection, waiting at most the timeout; nothing once disposed.</summary>
    [Serializable]
    internal sealed class ShutdownBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal readonly FeatureTelemetryCollector @this;
        internal readonly TimeSpan timeout;

        internal ShutdownBody(FeatureTelemetryCollector @this, TimeSpan timeout)
        {
            this.@this = @this;
            this.timeout = timeout;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            if (this.@this.disposed)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            FeatureTelemetry.Trigger(TelemetryEventKind.Exit, (FSharpOption<Ulid>)null, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                this.@this.CollectAsync(this.timeout),
                FuncConvert.FromFunc<FSharpOption<TimeSpan>, FSharpAsync<Unit>>(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));
        }
    }
}
