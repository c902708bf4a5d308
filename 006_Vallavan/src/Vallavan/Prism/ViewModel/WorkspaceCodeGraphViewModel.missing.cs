using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Graph;
using Vallavan.Graph.Services;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// What Vm.CodeGraph.cs calls and leaves out: the construction (status followed from the
    /// service), the reload after an availability change, and the start and stop operations.
    /// </summary>
    public sealed partial class WorkspaceCodeGraphViewModel
    {
        static WorkspaceCodeGraphViewModel()
        {
            trace = new Trace<WorkspaceCodeGraphViewModel>(PrismActivitySources.activitySource);
            // A volatile write, so a reader that sees 4 through a volatile read also sees trace
            // already set. It must stay after the assignment of trace.
            Volatile.Write(ref initStage, 4);
        }

        internal WorkspaceCodeGraphViewModel(IMemorySafeWorkspaceService workspace, ICodeGraphService graphService, CodeGraphEphemeralSettingsViewModel graphSettings)
        {
            this.workspace = workspace;
            this.graphService = graphService;
            this.graphSettings = graphSettings;
            // A reference cell that holds this instance.
            this.@this = new FSharpRef<WorkspaceCodeGraphViewModel>(this);
            this.usage = new ResourceTracker<WorkspaceCodeGraphViewModel>();
            this.logger = workspace.Application.Logger.ForContext<WorkspaceCodeGraphViewModel>();
            this.availabilityBehavior = GraphAvailabilityChangeBehavior.NotifyAvailabilityChanged;
            // The first status is read from the service before the handler is attached.
            this.status = this.statusKindOf(graphService.Status);
            // Status events are handed on to the UI thread. The delegate is kept in a local
            // because -= removes only the same delegate instance.
            FSharpHandler<CodeGraphStatusChangedEvent> handler = (sender, ev) =>
                UIThread.Safe(() => this.OnStatusChanged(ev), null);
            graphService.StatusChanged += handler;
            // Disposing this subscription detaches the handler from the service.
            this.statusChangedSubscription = System.Reactive.Disposables.Disposable.Create(() => graphService.StatusChanged -= handler);
        }

        /// <summary>
        /// Builds the graph again from the workspace as it is now: a graph that runs is stopped and
        /// started again; one that does not run is left for the next start.
        /// </summary>
        internal void reloadObject()
        {
            // A graph that is not active is left alone: nothing is queued.
            if (this.IsActive)
            {
                // The restart is queued and not awaited, so this method returns before the stop
                // and start have run.
                Async.queue(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                    FSharpAsync.AwaitTask(this.RestartAsync()))));
            }
        }

        async Task RestartAsync()
        {
            // The stop runs to its end before the start is made. Making the start replaces
            // operationCts, which StopAsync cancels.
            var stop = await this.StopAsync().ConfigureAwait(false);
            await stop.Run().ConfigureAwait(false);
            var start = await this.StartAsync().ConfigureAwait(false);
            await start.Run().ConfigureAwait(false);
        }

        /// <summary>
        /// An operation made ready for the view (StartOperation or StopOperation is set) and run
        /// by a later await of Run.
        /// </summary>
        internal sealed class PendingOperation
        {
            readonly Func<Task> run;

            internal PendingOperation(Func<Task> run) => this.run = run;

            public Task Run() => this.run();
        }

        /// <summary>
        /// Makes the start operation: its progress follows the two translation phases, and when
        /// the service has started its counts and the active service's view model are set.
        /// </summary>
        internal Task<PendingOperation> StartAsync()
        {
            var cts = new CancellationTokenSource();
            // This replaces the previous source. StopAsync cancels whichever source is held here
            // at the time.
            this.operationCts = cts;
            var operation = new StartCodeGraphServiceOperationViewModel
            {
                workspace = this.workspace,
                parent = this,
                cancellationTokenSource = FSharpOption<CancellationTokenSource>.Some(cts),
            };
            operation.Title = "Creating code graph";
            // The operation is shown as soon as it is made, before Run is called.
            this.StartOperation = operation;
            // Progress<T> posts to the SynchronizationContext current when it is created. Any kind
            // other than SyntaxTranslation counts as name resolution.
            this.startProgress = new Progress<WorkspaceCodeGraphTranslatorProgress>(p =>
            {
                if (p.kind == WorkspaceCodeGraphTranslatorProgressKind.SyntaxTranslation)
                {
                    operation.HasSyntaxTranslationStarted = true;
                    operation.SyntaxProgress = p.progress;
                }
                else
                {
                    operation.HasNameResolutionTranslationStarted = true;
                    operation.NameResolutionProgress = p.progress;
                }
            });
            // Nothing starts until Run is awaited, and each call of Run runs the body again.
            return Task.FromResult(new PendingOperation(async () =>
            {
                using var activity = trace.Info("StartServiceAsync");
                this.logger.Verbose("CodeGraphViewModels.StartServiceAsync");
                this.OnProgressChanged();
                try
                {
                    // Procedural is used when the settings name no detail level.
                    CodeGraphDetail detail = this.graphSettings.flowDetail != null ? this.graphSettings.flowDetail.Value : CodeGraphDetail.Procedural;
                    // A cancel from StopAsync surfaces here as an exception. The catch below then
                    // fails the operation.
                    await FSharpAsync.StartAsTask(this.graphService.StartAsync(detail, this.startProgress), null, FSharpOption<CancellationToken>.Some(cts.Token)).ConfigureAwait(false);
                    operation.NodeCount = this.graphService.NodeCount;
                    operation.EdgeCount = this.graphService.EdgeCount;
                    UIThread.Safe(() =>
                    {
                        var index = this.graphService.GraphIndex;
                        var metrics = new WorkspaceGraphMetricsViewModel
                        {
                            nodeCount = this.graphService.NodeCount,
                            edgeCount = this.graphService.EdgeCount,
                            index = index?.Value,
                        };
                        // Without a graph index the diagnostics view model is empty.
                        var diagnostics = index != null ? WorkspaceGraphDiagnosticsViewModel.Create(this.workspace, index.Value) : new WorkspaceGraphDiagnosticsViewModel();
                        this.ActiveService = ActiveCodeGraphServiceViewModel.New(this.workspace, this.graphService, metrics, diagnostics);
                    }, null);
                    operation.TryComplete();
                }
                catch (Exception ex)
                {
                    this.logger.Error(ex, "Error starting code graph service");
                    operation.TryFail(ex);
                }
                finally
                {
                    // Progress is raised after success and after failure alike.
                    this.OnProgressChanged();
                }
            }));
        }

        /// <summary>
        /// Makes the stop operation: the active service's view model is let go and the service
        /// stopped.
        /// </summary>
        internal Task<PendingOperation> StopAsync()
        {
            // Null before the first start. Cancelling stops a start that is still running.
            this.operationCts?.Cancel();
            var operation = new StopCodeGraphServiceOperationViewModel
            {
                workspace = this.workspace,
                parent = this,
            };
            operation.Title = "Stopping graph service";
            this.StopOperation = operation;
            return Task.FromResult(new PendingOperation(async () =>
            {
                this.OnProgressChanged();
                try
                {
                    // The active service's view model is cleared before the service stops.
                    UIThread.Safe(() => this.ActiveService = null, null);
                    // No cancellation token is passed, so the stop cannot be cancelled.
                    await FSharpAsync.StartAsTask(this.graphService.StopAsync(null), null, null).ConfigureAwait(false);
                    operation.TryComplete();
                }
                catch (Exception ex)
                {
                    this.logger.Error(ex, "Error stopping code graph service");
                    operation.TryFail(ex);
                }
                finally
                {
                    this.OnProgressChanged();
                }
            }));
        }
    }

    public sealed partial class SparqlLiteralTemplateParameterViewModel
    {
        /// <summary>
        /// The value read as its XS type (integer, decimal, double, boolean or date and time); text
        /// of no type, or of the string type, is taken as it is.
        /// </summary>
        public FSharpResult<object, string> TryParse()
        {
            // A null XS type is read as string, so the value passes through unchanged.
            string name = this.xsType == null ? "string" : XsType.StandardName(this.xsType.Value);
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (name)
            {
                case "integer":
                    // NumberStyles.Integer allows surrounding white space and a sign but no
                    // separators. A value outside the range of long is an error.
                    return long.TryParse(this.value, NumberStyles.Integer, invariant, out long i) ? FSharpResult<object, string>.NewOk(i) : FSharpResult<object, string>.NewError("Invalid integer");
                case "decimal":
                    return decimal.TryParse(this.value, NumberStyles.Number, invariant, out decimal m) ? FSharpResult<object, string>.NewOk(m) : FSharpResult<object, string>.NewError("Invalid decimal");
                case "double":
                    return double.TryParse(this.value, NumberStyles.Float, invariant, out double d) ? FSharpResult<object, string>.NewOk(d) : FSharpResult<object, string>.NewError("Invalid double");
                case "boolean":
                    // bool.TryParse ignores culture and case: "True" and "false" both parse.
                    return bool.TryParse(this.value, out bool b) ? FSharpResult<object, string>.NewOk(b) : FSharpResult<object, string>.NewError("Invalid boolean");
                case "dateTime":
                    // RoundtripKind keeps the kind given by a trailing Z or offset.
                    return DateTime.TryParse(this.value, invariant, DateTimeStyles.RoundtripKind, out DateTime t) ? FSharpResult<object, string>.NewOk(t) : FSharpResult<object, string>.NewError("Invalid date and time");
                default:
                    // Unknown type names also fall here and return the raw value, even when it is
                    // null.
                    return FSharpResult<object, string>.NewOk(this.value);
            }
        }
    }
}
