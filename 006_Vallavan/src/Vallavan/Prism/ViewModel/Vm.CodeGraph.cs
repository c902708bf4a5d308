/*
 * Holds the view-model state of one workspace code graph and of the arguments a SPARQL template
 * takes. WorkspaceCodeGraphViewModel.New wraps the workspace's runtime and provisioning service
 * factories in an adaptive graph service and hands it to the application's supervisor. It then
 * registers the new view model with the workspace messenger, whose messages set the reload flag
 * and trigger teardown. Service status transitions arrive through OnStatusChanged and are stored
 * as a CodeGraphStatusKind in one status field; the Is and Has flags, the progress operation and
 * title, and the start and stop commands' enabled states are all derived from that field. The
 * argument view models parse each changed Value through TryParse, keep any error message in
 * TypeError, and expose the parsed result as a typed binding.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Graph;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Sparql;
using Vallavan.Graph.Services;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Basis;
using static Vallavan.Basis.Functions;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.Messaging;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Represents an available code graph in the workspace.
    /// </summary>
    [Serializable]
    public sealed partial class WorkspaceCodeGraphViewModel
        : Mvvm.ViewModels.ViewModel,
          IAsyncDisposable,
          IRecipient<WorkspaceClosingMessage>,
          IRecipient<ObjectChangingMessage>,
          IRecipient<LicenseChangedMessage>
    {
        /// <summary>
        /// Workspace that created this graph; it supplies the application (supervisor, extension
        /// host, developer flag), the messenger used for GraphServiceChangedMessage and the Id used
        /// to unregister when the workspace closes.
        /// </summary>
        internal IMemorySafeWorkspaceService workspace;
        internal CodeGraphEphemeralSettingsViewModel graphSettings;
        /// <summary>
        /// Service passed to McpGraphReadiness.resolveGraphService, together with the ready service
        /// and the current status, whenever McpGraphService is read.
        /// </summary>
        internal ICodeGraphService graphService;

        /// <summary>
        /// Creates a new code graph.
        /// </summary>
        /// <param name="workspace">Parent workspace.</param>
        public static WorkspaceCodeGraphViewModel New(
            IMemorySafeWorkspaceService workspace,
            CodeGraphEphemeralSettingsViewModel graphSettings)
        {
            // Both factories are wrapped as F# functions because AdaptiveGraphService.New takes F#
            // function values; the runtime one comes from CreateCodeGraphService and the
            // provisioning one from CreateProvisioningCodeGraphService.
            FSharpFunc<CodeGraphServiceId, ICodeGraphService> createRuntimeService = FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(workspace.CreateCodeGraphService);
            FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProvisioningService = FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(workspace.CreateProvisioningCodeGraphService);
            // Each call draws a fresh Ulid, so two graphs created in the same workspace get
            // distinct service ids.
            CodeGraphServiceId id = CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid());
            ICodeGraphService adaptiveService = AdaptiveGraphService.New(id, createRuntimeService, createProvisioningService);

            // The adaptive service is handed to the application-wide supervisor, and the view
            // model built below receives the same instance.
            workspace.Application.GraphServiceSupervisor.Supervise(adaptiveService);

            var newCodeGraph = new WorkspaceCodeGraphViewModel(workspace, adaptiveService, graphSettings);
            // Registration makes the Receive handlers below live: from here on
            // ObjectChangingMessage sets the reload flag, and WorkspaceClosingMessage undoes this
            // registration.
            workspace.Messenger.Register(newCodeGraph);

            return newCodeGraph;
        }

        /// <summary>
        /// Instance of the WorkspaceCodeGraphViewModel currently under initialization.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpRef<WorkspaceCodeGraphViewModel> @this;

        internal static Trace<WorkspaceCodeGraphViewModel> trace;

        /// <summary>
        /// The initialization step of the code graph closures' file (h.ae.CodeGraph): 4 once the
        /// trace is set; a start before that fails.
        /// </summary>
        internal static int initStage;
        /// <summary>
        /// Tracker to which DisposeAsync delegates all disposal work.
        /// </summary>
        internal readonly ResourceTracker<WorkspaceCodeGraphViewModel> usage;

        internal ILogger logger;

        /// <summary>
        /// Updates this view model's <c>Status</c> from a service status transition.
        /// </summary>
        public void OnStatusChanged(CodeGraphStatusChangedEvent ev)
        {
            var @this = this;

            // Maps the service-side status to the view enum through statusKindOf; a tag that
            // mapping does not list becomes Inactive.
            var newStatus = @this.statusKindOf(ev.Status);

            // The assignment goes through the Status setter of the instance held in the @this
            // reference, so that setter's notifications for ProgressTitle and both commands follow
            // from it.
            @this.@this.Value.Status = newStatus;
        }

        /// <summary>
        /// Read through to the application on every access rather than cached here.
        /// </summary>
        public bool HasDeveloperFeature => workspace.Application.HasDeveloperFeature;

        /// <summary>
        /// Sets or forgets a pending reload after this code graph changed availability.
        /// </summary>
        internal void OnAvailabilityChanged()
        {
            var @this = this;

            // Under NotifyAvailabilityChanged the reload is only flagged and left for later. Every
            // other behaviour clears the flag and reloads at once, so the flag cannot stay set for
            // those behaviours after this call.
            switch (@this.availabilityBehavior.Tag)
            {
                case 0: // NotifyAvailabilityChanged
                    @this.IsReloadPending = true;
                    break;
                default:
                    @this.IsReloadPending = false;
                    @this.reloadObject();
                    break;
            }
        }

            /// <summary>
            /// Tag 0 of this value selects the deferred-reload branch in OnAvailabilityChanged; any
            /// other tag reloads at once.
            /// </summary>
            internal GraphAvailabilityChangeBehavior availabilityBehavior;
            internal bool isReloadPending;

        /// <summary>
        /// Read from the graph settings on each access rather than copied into this object.
        /// </summary>
        public bool BuildsOnOpen => graphSettings.autoBuildGraph;

        /// <summary>
        /// Backing field for Status; the Is and Has getters, Progress, ProgressTitle and both
        /// command guards all read it directly.
        /// </summary>
        internal CodeGraphStatusKind status;

        public CodeGraphStatusKind Status
        {
            get => status;
            // The phase title and the start and stop commands' states follow the status.
            internal set { if (SetAndThen(ref status, value)) OnPropertiesChanged(nameof(ProgressTitle), nameof(StartServiceCommand), nameof(StopServiceCommand)); }
        }

        public bool IsProvisioning => status == CodeGraphStatusKind.Provisioning;
        public bool IsActivating => status == CodeGraphStatusKind.Activating;
        public bool IsActive => status == CodeGraphStatusKind.Active;
        public bool IsDeactivating => status == CodeGraphStatusKind.Deactivating;
        public bool IsInactive => status == CodeGraphStatusKind.Inactive;
        public bool IsFailed => status == CodeGraphStatusKind.Failed;
        public bool IsExit => status == CodeGraphStatusKind.Exit;
        /// <summary>
        /// True for every status except Inactive, which includes Provisioning, Failed and Exit.
        /// </summary>
        public bool IsAvailable => status != CodeGraphStatusKind.Inactive;

        /// <summary>
        /// Indicates whether this code graph should be reloaded due to changed objects.
        /// </summary>
        public bool IsReloadPending
        {
            get => isReloadPending;
            // The setter goes through the instance in the @this reference instead of calling Set
            // on this object directly.
            internal set => @this.Value.Set(ref isReloadPending, value);
        }

        /// <summary>
        /// True only for the two start phases, Provisioning and Activating; the discard arm throws
        /// for an enum value outside the seven listed.
        /// </summary>
        public bool IsStarting => status switch
        {
            CodeGraphStatusKind.Provisioning => true,
            CodeGraphStatusKind.Activating => true,
            CodeGraphStatusKind.Active => false,
            CodeGraphStatusKind.Deactivating => false,
            CodeGraphStatusKind.Inactive => false,
            CodeGraphStatusKind.Failed => false,
            CodeGraphStatusKind.Exit => false,
            _ => throw new MatchFailureException("Vm.CodeGraph.fs", 476, 14)
        };
        /// <summary>
        /// Only Deactivating counts as stopping; every other listed status gives false.
        /// </summary>
        public bool IsStopping => status switch
        {
            CodeGraphStatusKind.Provisioning => false,
            CodeGraphStatusKind.Activating => false,
            CodeGraphStatusKind.Active => false,
            CodeGraphStatusKind.Deactivating => true,
            CodeGraphStatusKind.Inactive => false,
            CodeGraphStatusKind.Failed => false,
            CodeGraphStatusKind.Exit => false,
            _ => throw new MatchFailureException("Vm.CodeGraph.fs", 488, 14)
        };
        /// <summary>
        /// True for exactly the three statuses for which Progress returns an operation, so a view
        /// can test this flag instead of checking Progress for null.
        /// </summary>
        public bool HasProgress => status switch
        {
            CodeGraphStatusKind.Provisioning => true,
            CodeGraphStatusKind.Activating => true,
            CodeGraphStatusKind.Active => false,
            CodeGraphStatusKind.Deactivating => true,
            CodeGraphStatusKind.Inactive => false,
            CodeGraphStatusKind.Failed => false,
            CodeGraphStatusKind.Exit => false,
            _ => throw new MatchFailureException("Vm.CodeGraph.fs", 501, 14)
        };

        /// <summary>
        /// A new command is built on every read, and the extension is looked up in the extension
        /// host only when the command executes.
        /// </summary>
        public IRelayCommand<object> ShowCodeGrapSolutionViewCommand => Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
        {
            workspace.Application.ExtensionHost.GetInstance<ICodeGraphExtension>().ShowSolutionView();
        }), null);


        /// <summary>
        /// Starting or stopping operation in progress.
        /// </summary>
        public CodeGraphOperationViewModel Progress
        {
            get
            {
                // Provisioning and Activating both report the start operation, which spans both
                // start phases; Deactivating reports the stop operation; every other status yields
                // null.
                return status switch
                {
                    CodeGraphStatusKind.Provisioning => startOperation,
                    CodeGraphStatusKind.Activating => startOperation,
                    CodeGraphStatusKind.Active => null,
                    CodeGraphStatusKind.Deactivating => stopOperation,
                    CodeGraphStatusKind.Inactive => null,
                    CodeGraphStatusKind.Failed => null,
                    CodeGraphStatusKind.Exit => null,
                    _ => throw new MatchFailureException("Vm.CodeGraph.fs", 518, 14)
                };
            }
        }

        public string ProgressTitle
        {
            get
            {
                // The two start phases are numbered for the user, Provisioning as step 1 and
                // Activating as step 2; statuses without an operation have no title.
                return status switch
                {
                    CodeGraphStatusKind.Provisioning => "Creating code graph (1 of 2)",
                    CodeGraphStatusKind.Activating => "Starting graph service (2 of 2)",
                    CodeGraphStatusKind.Active => null,
                    CodeGraphStatusKind.Deactivating => "Stopping graph service",
                    CodeGraphStatusKind.Inactive => null,
                    CodeGraphStatusKind.Failed => null,
                    CodeGraphStatusKind.Exit => null,
                    _ => throw new MatchFailureException("Vm.CodeGraph.fs", 528, 14)
                };
            }
        }

        /// <summary>
        /// Raises the change notification for Progress, which is not among the properties the
        /// Status setter notifies.
        /// </summary>
        public void OnProgressChanged() => OnPropertyChanged(nameof(Progress));

        internal IDisposable statusChangedSubscription;
        internal CancellationTokenSource operationCts;

        /// <summary>
        /// Operation starting the Code Graph service.
        /// </summary>
        internal StartCodeGraphServiceOperationViewModel startOperation;

        /// <summary>
        /// Operation stopping the Code Graph service.
        /// </summary>
        internal StopCodeGraphServiceOperationViewModel stopOperation;

        /// <summary>
        /// Active Code Graph service.
        /// </summary>
        internal ActiveCodeGraphServiceViewModel activeService;

        internal IProgress<WorkspaceCodeGraphTranslatorProgress> startProgress;
        internal IProgress<ProgressInfo> stopProgress;

        public StartCodeGraphServiceOperationViewModel StartOperation
        {
            get => startOperation;
            internal set => Set(ref startOperation, value);
        }

        public StopCodeGraphServiceOperationViewModel StopOperation
        {
            get => stopOperation;
            internal set => Set(ref stopOperation, value);
        }

        /// <summary>
        /// Active code graph service.
        /// </summary>
        public ActiveCodeGraphServiceViewModel ActiveService
        {
            get => activeService;
            internal set
            {
                // GraphServiceChangedMessage goes to the workspace messenger only when SetAndThen
                // reports a change, so assigning the same service twice sends a single message.
                if (SetAndThen(ref activeService, value))
                {
                    workspace.Messenger.Send<GraphServiceChangedMessage>(new());
                }
            }
        }

        /// <summary>
        /// Active MCP graph service, or <c>None</c> when no service is ready.
        /// </summary>
        public Microsoft.FSharp.Core.FSharpOption<ICodeGraphService> McpGraphService
        {
            get
            {
                // With no active service the option is null, which F# reads as None; otherwise it
                // wraps the active view model's Service.
                var readyService = ActiveService is ActiveCodeGraphServiceViewModel active
                    ? Microsoft.FSharp.Core.FSharpOption<ICodeGraphService>.Some(active.Service)
                    : null;

                // The final choice between the ready service and graphService, given the current
                // status, is made by McpGraphReadiness.
                return McpGraphReadiness.resolveGraphService(readyService, graphService, status);
            }
        }

        public FSharpAsync<Microsoft.FSharp.Core.Unit> StartServiceAsync()
        {
            // Delay makes the returned async cold: nothing starts until it is run, and each run
            // calls StartAsync again and awaits a fresh operation.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(StartAndRunAsync())));

            async Task StartAndRunAsync()
            {
                var operation = await StartAsync().ConfigureAwait(false);

                // The operation is first obtained and then run to completion;
                // ConfigureAwait(false) lets both continuations resume without the captured
                // context.
                await operation.Run().ConfigureAwait(false);
            }
        }

        public FSharpAsync<Microsoft.FSharp.Core.Unit> StopServiceAsync()
        {
            // Same cold wrapping as StartServiceAsync, with StopAsync supplying the operation that
            // is then run.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(StopAndRunAsync())));

            async Task StopAndRunAsync()
            {
                var operation = await StopAsync().ConfigureAwait(false);

                await operation.Run().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Tied to the CodeGraph license feature and rebuilt on each read, which is why the Status
        /// setter notifies StartServiceCommand: bound views fetch a command whose guard sees the
        /// new status. Example: Inactive gives Enabled, Active gives the in-progress failure, and
        /// Failed or Exit give the fatal-condition failure.
        /// </summary>
        public FeatureCommand StartServiceCommand => FeatureCommand.NewAsync(
            Vallavan.License.PrismFeature.CodeGraph,
            FuncConvert.FromFunc<object, FSharpAsync<Unit>>(_ => StartServiceAsync()),
            FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(_ => status switch
            {
                CodeGraphStatusKind.Provisioning => CommandArgumentStatus.NewConditionFailure("Operation already in progress."),
                CodeGraphStatusKind.Activating => CommandArgumentStatus.NewConditionFailure("Operation already in progress."),
                CodeGraphStatusKind.Active => CommandArgumentStatus.NewConditionFailure("Operation already in progress."),
                CodeGraphStatusKind.Deactivating => CommandArgumentStatus.NewConditionFailure("Operation already in progress."),
                CodeGraphStatusKind.Inactive => CommandArgumentStatus.Enabled,
                CodeGraphStatusKind.Failed => CommandArgumentStatus.NewConditionFailure("Operation in fatal condition."),
                CodeGraphStatusKind.Exit => CommandArgumentStatus.NewConditionFailure("Operation in fatal condition.")
            })),
            null,
            null
        );

        /// <summary>
        /// Stop is allowed only in Activating and Active, so a start can be stopped during its
        /// second phase but not while Provisioning; Exit reports that the graph is already shut
        /// down.
        /// </summary>
        public FeatureCommand StopServiceCommand => FeatureCommand.NewAsync(
            Vallavan.License.PrismFeature.CodeGraph,
            FuncConvert.FromFunc<object, FSharpAsync<Unit>>(_ => StopServiceAsync()),
            FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(FuncConvert.FromFunc<object, CommandArgumentStatus>(_ => status switch
            {
                CodeGraphStatusKind.Provisioning => CommandArgumentStatus.NewConditionFailure("There is no operation to stop."),
                CodeGraphStatusKind.Activating => CommandArgumentStatus.Enabled,
                CodeGraphStatusKind.Active => CommandArgumentStatus.Enabled,
                CodeGraphStatusKind.Deactivating => CommandArgumentStatus.NewConditionFailure("Operation already in progress."),
                CodeGraphStatusKind.Inactive => CommandArgumentStatus.NewConditionFailure("There is no operation to stop."),
                CodeGraphStatusKind.Failed => CommandArgumentStatus.NewConditionFailure("There is no operation to stop."),
                CodeGraphStatusKind.Exit => CommandArgumentStatus.NewConditionFailure("Already shut down.")
            })),
            null,
            null
        );

        void IRecipient<Vallavan.Prism.Mvvm.Messaging.Messages.LicenseChangedMessage>.Receive(Vallavan.Prism.Mvvm.Messaging.Messages.LicenseChangedMessage _arg1)
        {
            UIThread.Safe<Unit>(FuncConvert.FromAction(() =>
            {
            }), null);
        }

        void IRecipient<ObjectChangingMessage>.Receive(ObjectChangingMessage _arg2)
        {
            var @this = this;

            // Any object change marks the code graph for reload.
            @this.IsReloadPending = true;
        }

        void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage _arg3)
        {
            // Unregisters from the messenger looked up by this workspace's Id, then disposes the
            // status-change subscription.
            Mvvm.Messaging.PrismMessenger.Workspace(workspace.Id).Unregister(this);

            statusChangedSubscription.Dispose();
        }

        ValueTask IAsyncDisposable.DisposeAsync() => usage.DisposeAsync(@return((Unit)default), null);

        internal CodeGraphStatusKind statusKindOf(CodeGraphStatus status)
        {
            // Six tags map one to one; every other tag falls to the discard arm and becomes
            // Inactive, so this mapping has no throwing arm.
            return status.Tag switch
            {
                CodeGraphStatus.Tags.Provisioning => CodeGraphStatusKind.Provisioning,
                CodeGraphStatus.Tags.Activating => CodeGraphStatusKind.Activating,
                CodeGraphStatus.Tags.Active => CodeGraphStatusKind.Active,
                CodeGraphStatus.Tags.Deactivating => CodeGraphStatusKind.Deactivating,
                CodeGraphStatus.Tags.Exit => CodeGraphStatusKind.Exit,
                CodeGraphStatus.Tags.Failed => CodeGraphStatusKind.Failed,
                _ => CodeGraphStatusKind.Inactive
            };
        }
    }

    /// <summary>
    /// Represents a SPARQL template argument.
    /// </summary>
    [Serializable]
    public abstract class SparqlTemplateArgumentViewModel
        : Mvvm.ViewModels.ViewModel
    {
        internal string name;
        internal string typeError;

        public string Name => name;

        /// <summary>
        /// Write-only to callers; the subclasses' Value setters assign the typeError field through
        /// Set with this property's name, so views bound to TypeError are notified.
        /// </summary>
        public string TypeError { set => Set(ref typeError, value); }

        /// <summary>
        /// Argument's value as input by the user.
        /// </summary>
        public abstract string Value { get; set; }

        /// <summary>
        /// Produces the <c>TypedVariableBinding</c> for the current input. Returns <c>None</c> when
        /// the value could not be parsed. 
        /// </summary>
        public abstract Microsoft.FSharp.Core.FSharpOption<TypedVariableBinding> Binding { get; }
    }

    /// <summary>
    /// Represents a SPARQL template literal argument.
    /// </summary>
    [Serializable]
    public sealed partial class SparqlLiteralTemplateParameterViewModel
        : SparqlTemplateArgumentViewModel
    {
        /// <summary>
        /// XS type of the value.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpOption<XsType> xsType;

        internal string name;
        internal string value;

        public override string Value
        {
            get => value;
            set
            {
                var @this = this;

                // Parsing and the TypeError update run only when the stored text actually changed;
                // assigning an identical value leaves TypeError as it was.
                if (SetAndThen(ref this.value, value))
                {
                    // An Ok result clears TypeError to null and an Error stores its message, so
                    // the error shown belongs to the latest changed input.
                    switch (@this.TryParse().Tag)
                    {
                        case Microsoft.FSharp.Core.FSharpResult<object, string>.Tags.Ok:
                            Set(ref typeError, null, nameof(TypeError));
                            break;
                        default:
                            var error = @this.TryParse().ErrorValue;
                            Set(ref typeError, error, nameof(TypeError));
                            break;
                    }
                }
            }
        }

        public override Microsoft.FSharp.Core.FSharpOption<TypedVariableBinding> Binding
        {
            get
            {
                var @this = this;

                // Parses the current Value on each read; an Error yields null, which F# treats as
                // None, and Ok yields Some binding pairing name with the parsed object.
                switch (@this.TryParse().Tag)
                {
                    case Microsoft.FSharp.Core.FSharpResult<object, string>.Tags.Error:
                        return null;
                    default:
                        object value = @this.TryParse().ResultValue;

                        return Microsoft.FSharp.Core.FSharpOption<TypedVariableBinding>.Some(new TypedVariableBinding(name, value));
                }
            }
        }

        public string XsName
        {
            // Null when no XS type is set; otherwise the type's standard name.
            get => xsType == null ? null : XsType.StandardName(xsType.Value);
        }

        public string XsQName
        {
            // Same name with the xs prefix added: a standard name N becomes "xs:N".
            get => xsType == null ? null : "xs" + ":" + XsType.StandardName(xsType.Value);
        }
    }

    /// <summary>
    /// Represents a SPARQL template namespaceUri argument.
    /// </summary>
    [Serializable]
    public sealed class SparqlUriTemplateParameterViewModel
        : SparqlTemplateArgumentViewModel
    {
        /// <summary>
        /// Name of the <c>RdfNamespace</c>.
        /// </summary>
        internal string prefix;

        internal string name;
        internal string value;

        public override string Value
        {
            get => value;
            set
            {
                var @this = this;

                // Same rule as the literal argument: only a changed value is re-parsed, and the Ok
                // or Error result clears or sets TypeError.
                if (SetAndThen(ref this.value, value))
                {
                    switch (@this.TryParse().Tag)
                    {
                        case Microsoft.FSharp.Core.FSharpResult<object, string>.Tags.Ok:
                            Set(ref typeError, null, nameof(TypeError));
                            break;
                        default:
                            var error = @this.TryParse().ErrorValue;
                            Set(ref typeError, error, nameof(TypeError));
                            break;
                    }
                }
            }
        }

        public override Microsoft.FSharp.Core.FSharpOption<TypedVariableBinding> Binding
        {
            get
            {
                var @this = this;

                // Each read re-runs TryParse on the current Value, so the binding reflects the
                // latest input.
                switch (@this.TryParse().Tag)
                {
                    case Microsoft.FSharp.Core.FSharpResult<object, string>.Tags.Error:
                        return null;
                    default:
                        object value = @this.TryParse().ResultValue;

                        return Microsoft.FSharp.Core.FSharpOption<TypedVariableBinding>.Some(new TypedVariableBinding(name, value));
                }
            }
        }

        public string Namespace
        {
            // Looks the prefix up in the namespace map and yields its Uri, or null when the prefix
            // is not mapped.
            get { return RdfNamespaces.prefixNamespaceMap.TryGetValue(prefix, out var ns) ? ns.Uri : null; }
        }

        public Microsoft.FSharp.Core.FSharpResult<object, string> TryParse()
        {
            // The prefix decides how the raw text is read; prefixes other than the two handled
            // below accept any text unchanged.
            switch (prefix)
            {
                // Four maps are tried in a fixed order: node labels, edge labels, node property
                // names, then edge property names. The first map holding the text wins, so a
                // literal present in both label maps parses as a NodeLabel; text in none of them
                // gets the "Unknown node type" error.
                case "al":
                    NodeLabel label;
                    if (SemanticMeta.nodeLabels.LiteralMap.TryGetValue(value, out label)) return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(label);

                    EdgeLabel edgeLabel;
                    if (SemanticMeta.edgeLabels.LiteralMap.TryGetValue(value, out edgeLabel)) return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(edgeLabel);

                    NodePropertyName propName;
                    if (SemanticMeta.nodePropertyNames.LiteralMap.TryGetValue(value, out propName)) return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(propName);

                    EdgePropertyName edgePropName;
                    if (SemanticMeta.edgePropertyNames.LiteralMap.TryGetValue(value, out edgePropName)) return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(edgePropName);

                    return Microsoft.FSharp.Core.FSharpResult<object, string>.NewError("Unknown node type");
                case "aln":
                    // int.Parse reads the text as a 32-bit integer: "42" gives Ok 42, while "4x",
                    // null, an empty string or "3000000000" (beyond Int32.MaxValue) throws, and
                    // every such exception becomes the "Invalid node Id" error.
                    try
                    {
                        return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(int.Parse(value));
                    }
                    catch (Exception o)
                    {
                        switch (o)
                        {
                            default: return Microsoft.FSharp.Core.FSharpResult<object, string>.NewError("Invalid node Id");
                        }
                    }
                default:
                    // Any other prefix returns the text itself as the value, so such arguments
                    // never report a type error.
                    return Microsoft.FSharp.Core.FSharpResult<object, string>.NewOk(value);
            }
        }
    }
}
