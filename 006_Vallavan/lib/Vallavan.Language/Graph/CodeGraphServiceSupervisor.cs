/*
 * Watches code graph services and runs one on behalf of callers. CodeGraphServiceSupervisor hooks
 * a handler onto each supervised service and re-raises its status changes, tagged with the
 * service's id, until the service shuts down. AdaptiveGraphService keeps one inner service in
 * `current`, made by one of two factories according to the requested detail. It replaces that
 * service when a different detail is started and forwards only the current service's status
 * changes as its own. GraphServerEnv derives the folder where a service keeps its data from the
 * root folder and the service id.
 */
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;

namespace Vallavan.Graph
{
    public abstract partial class CodeGraphStatus
    {
        /// <summary>The service has ended: it exited or failed.</summary>
        public bool IsShutdown => IsExit || IsFailed;

        /// <summary>Structural equality as F# callers ask for it (the comparer is not needed: a status holds only text).</summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comparer) => Equals(obj);
    }

    /// <summary>
    /// Watches the application's code graph services: each status change of a supervised service
    /// is raised as ServiceChanged with the service's id, until the service shuts down.
    /// </summary>
    public sealed class CodeGraphServiceSupervisor : ICodeGraphServiceSupervisor
    {
        /// <summary>
        /// May be null: the only use goes through `?.`, so a supervisor built without a logger
        /// still raises its events.
        /// </summary>
        readonly ILogger logger;

        public CodeGraphServiceSupervisor(ILogger logger) { this.logger = logger; }

        public event FSharpHandler<CodeGraphServiceSupervisorEvent> ServiceChanged;

        public void Supervise(ICodeGraphService service)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe.
            FSharpHandler<CodeGraphStatusChangedEvent> handler = null;
            handler = (_, change) =>
            {
                logger?.Debug("Code graph service {ServiceId} is {Status}", service.Id, change.Status);
                // The handler unsubscribes before raising, but the shutdown change itself is still
                // raised, so watchers see the exit or failure and nothing after it.
                if (change.Status.IsShutdown) service.StatusChanged -= handler;
                ServiceChanged?.Invoke(this, new CodeGraphServiceSupervisorEvent(service.Id, change));
            };
            // Each call adds another handler, so supervising the same service twice raises each of
            // its changes twice.
            service.StatusChanged += handler;
        }
    }

    /// <summary>
    /// A code graph service that runs the service the requested detail needs: the procedural
    /// service (made by the provisioning factory) for procedural detail, the runtime service for the
    /// full graph. A start with another detail stops the running one first (unseen). Status changes
    /// of the service it runs are raised as its own.
    /// </summary>
    public sealed class AdaptiveGraphService : ICodeGraphService
    {
        readonly FSharpFunc<CodeGraphServiceId, ICodeGraphService> createRuntimeService;
        readonly FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProvisioningService;
        /// <summary>
        /// Null until a start, and again after a stop or Dispose; members that read it fall back to
        /// none, zero, Inactive or an error.
        /// </summary>
        ICodeGraphService current;

        AdaptiveGraphService(CodeGraphServiceId id, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createRuntimeService, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProvisioningService)
        {
            Id = id;
            this.createRuntimeService = createRuntimeService;
            this.createProvisioningService = createProvisioningService;
        }

        public static ICodeGraphService New(CodeGraphServiceId id, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createRuntimeService, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProvisioningService) =>
            new AdaptiveGraphService(id, createRuntimeService, createProvisioningService);

        public CodeGraphServiceId Id { get; }
        /// <summary>
        /// Unlike the other properties, this one throws through Running when no service has been
        /// started.
        /// </summary>
        public CodeGraphServiceConfiguration Configuration => Running.Configuration;
        public FSharpOption<CodeGraphDetail> Detail => current?.Detail;
        public CodeGraphStatus Status => current?.Status ?? CodeGraphStatus.Inactive;
        public event FSharpHandler<CodeGraphStatusChangedEvent> StatusChanged;
        public FSharpOption<WorkspaceCodeGraphIndex> GraphIndex => current?.GraphIndex;
        public FSharpOption<Vallavan.Graph.Sparql.ISparqlService> Sparql => current?.Sparql;
        public int NodeCount => current?.NodeCount ?? 0;
        public int EdgeCount => current?.EdgeCount ?? 0;

        /// <summary>
        /// Used by the query methods, which cannot answer without a graph and so throw instead of
        /// returning an empty result.
        /// </summary>
        ICodeGraphService Running => current ?? throw new InvalidOperationException("No code graph service has been started.");

        void Forward(object sender, CodeGraphStatusChangedEvent change)
        {
            // Drops changes from any service that is no longer current, such as one being replaced
            // while it stops.
            if (ReferenceEquals(sender, current)) StatusChanged?.Invoke(this, change);
        }

        public FSharpAsync<Unit> StartAsync(CodeGraphDetail detail, IProgress<WorkspaceCodeGraphTranslatorProgress> progress) =>
            FSharpAsync.AwaitTask(StartCoreAsync(detail, progress));

        async Task StartCoreAsync(CodeGraphDetail detail, IProgress<WorkspaceCodeGraphTranslatorProgress> progress)
        {
            // Restarting with the detail already running is a no-op. For example, with an active
            // procedural service, a procedural start returns here, and a full start goes on to
            // replace it.
            if (current != null && current.Status.IsActive && current.Detail != null && current.Detail.Value.Equals(detail)) return;
            if (current != null)
            {
                // The service being replaced stops unseen: to watchers the switch is a new start,
                // not a shutdown.
                var replaced = current;
                // Clearing `current` before the stop makes Forward drop the old service's exit.
                // During the stop the adaptive service reports Inactive.
                current = null;
                replaced.StatusChanged -= Forward;
                // The old service's stop progress is not reported; only the new start's progress
                // reaches the caller.
                await FSharpAsync.StartAsTask(replaced.StopAsync(null), null, null);
                replaced.Dispose();
            }
            // Procedural detail selects the provisioning factory and every other detail selects
            // the runtime one. The new service gets this service's id.
            var service = (detail.IsProcedural ? createProvisioningService : createRuntimeService).Invoke(Id);
            // The subscription and `current` are set before StartAsync, so status changes raised
            // while the new service starts are already forwarded.
            service.StatusChanged += Forward;
            current = service;
            await FSharpAsync.StartAsTask(service.StartAsync(detail, progress), null, null);
        }

        public FSharpAsync<Unit> StopAsync(IProgress<Vallavan.Basis.ProgressInfo> progress) => FSharpAsync.AwaitTask(StopCoreAsync(progress));

        async Task StopCoreAsync(IProgress<Vallavan.Basis.ProgressInfo> progress)
        {
            // Captured because `current` may change while the stop is awaited, for example when a
            // start runs in between.
            var service = current;
            if (service == null) return;
            await FSharpAsync.StartAsTask(service.StopAsync(progress), null, null);
            // The unsubscribe happens after the stop, and `current` still holds this service, so
            // the stop's status changes reach watchers.
            service.StatusChanged -= Forward;
            service.Dispose();
            // Only clears `current` if no start has installed another service during the stop.
            if (ReferenceEquals(current, service)) current = null;
        }

        /// <summary>
        /// Declaration lookups return none when nothing has been started, unlike the searches
        /// below.
        /// </summary>
        public FSharpValueOption<int> NodeFromDeclaration(DeclarationReference declaration, WorkspaceSymbolIndex symbols) =>
            current != null ? current.NodeFromDeclaration(declaration, symbols) : FSharpValueOption<int>.ValueNone;
        public FSharpOption<DeclarationReference> DeclarationOfNode(int node, WorkspaceSymbolIndex symbols) => current?.DeclarationOfNode(node, symbols);
        public ChannelReader<GraphNodePath> ContextualizeNodesAsync(DataStream<int> nodes, FSharpOption<CancellationToken> cancellationToken) => Running.ContextualizeNodesAsync(nodes, cancellationToken);
        public FSharpAsync<ChannelReader<int>> FindNodesAsync(int origin, Vallavan.License.FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> maxResults, FSharpOption<CancellationToken> cancellationToken) =>
            Running.FindNodesAsync(origin, direction, detail, maxResults, cancellationToken);
        public ChannelReader<GraphSearchStep> FindGraphAsync(int origin, Vallavan.License.FlowDirection direction, FSharpOption<int> maxResults, FSharpOption<int> maxDepth, FSharpOption<CancellationToken> cancellationToken) =>
            Running.FindGraphAsync(origin, direction, maxResults, maxDepth, cancellationToken);
        public FSharpAsync<ChannelReader<int>> FindShortestPathAsync(int source, int target, CodeGraphDetail detail, FSharpOption<CancellationToken> cancellationToken) =>
            Running.FindShortestPathAsync(source, target, detail, cancellationToken);
        public FSharpAsync<ChannelReader<int>> FindCommitsAsync(int node, FSharpOption<CancellationToken> cancellationToken) => Running.FindCommitsAsync(node, cancellationToken);
        /// <summary>
        /// With no service, the query gives an error result instead of throwing.
        /// </summary>
        public FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query, SparqlResultFormat resultsFormat, IProgress<WorkspaceCodeGraphTranslatorProgress> progress) =>
            current != null ? current.ExecuteSparqlAsync(query, resultsFormat, progress)
                : FSharpAsync.AwaitTask(Task.FromResult(FSharpResult<string, string>.NewError("No code graph service has been started.")));

        public void Dispose()
        {
            var service = current;
            if (service == null) return;
            // Disposes the service without stopping it first, unlike StopCoreAsync.
            service.Dispose();
            service.StatusChanged -= Forward;
            current = null;
        }
    }
}

namespace Vallavan.Graph.Server
{
    /// <summary>Where graph services keep their files: one folder per service under a root in the
    /// temporary folder (VALLAVAN_GRAPH_SERVICE_DATA names another root).</summary>
    public static class GraphServerEnv
    {
        /// <summary>
        /// Read again on each access. An empty or unset variable falls back to a root under the
        /// temporary folder.
        /// </summary>
        public static string serviceDataRoot =>
            Environment.GetEnvironmentVariable("VALLAVAN_GRAPH_SERVICE_DATA") is { Length: > 0 } root
                ? root
                : Path.Combine(Path.GetTempPath(), "Vallavan", "GraphServices");

        /// <summary>
        /// Each service gets its own folder, named by its id's ToString, so services with distinct
        /// ids keep their files apart.
        /// </summary>
        public static string resolveServiceDataPath(CodeGraphServiceId id) => Path.Combine(serviceDataRoot, id.ToString());
    }
}
