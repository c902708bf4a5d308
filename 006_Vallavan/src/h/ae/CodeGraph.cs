/*
 * Supplies the function objects behind a workspace code-graph view model. They cover a detail list
 * that yields Procedural and then Full, and status-change subscription on a code-graph service.
 * They also forward progress into a stop-operation view model, run an async refresh that moves to
 * the UI thread and re-navigates to the current location, build a procedural or graph-server
 * service for a given id, and start the service. Most classes capture the view model, the
 * workspace or an event source in a field and do their work in Invoke. The static constructor
 * publishes the trace before raising the view model's init stage to 4, and StartService checks
 * that stage before it uses the trace.
 */
namespace h.ae
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.Graph;
    using Vallavan.Graph.Server;
    using Vallavan.Prism;
    using Vallavan.Prism.Mvvm.ViewModels;
    using Vallavan.Prism.Mvvm.ViewModels.Pages;
    using Vallavan.Prism.ViewModel;
    using Vallavan.Workspace;

    internal static partial class CodeGraph
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int init;
        /// <summary>
        /// Runs the view model's static setup. The trace must be assigned before the stage is
        /// published, because readers treat a stage of 4 as proof that the trace is usable.
        /// </summary>
        static CodeGraph()
        {
            WorkspaceCodeGraphViewModel.trace = new Trace<WorkspaceCodeGraphViewModel>(PrismActivitySources.activitySource);
            // The volatile write keeps the trace assignment above from being reordered after the
            // stage value. StartService reads the stage with Volatile.Read and fails static init
            // when it is below 4.
            System.Threading.Volatile.Write(ref WorkspaceCodeGraphViewModel.initStage, 4);
        }

        /// <summary>
        /// A resumable sequence of the two detail choices offered to the user, driven by the state
        /// number pc. Starting from pc 0 it yields Procedural (pc becomes 1), then Full (pc becomes
        /// 2), then ends (pc becomes 3).
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class DetailItemsSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<ListItemViewModel<CodeGraphDetail>>
        {
            /// <summary>
            /// Resume point: 0 means not started, 1 means after Procedural, 2 means after Full, and
            /// 3 means finished or closed.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;

            /// <summary>
            /// The item most recently produced, read back through LastGenerated; it is reset to
            /// null once the sequence ends.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ListItemViewModel<CodeGraphDetail> current;

            public DetailItemsSequence(int pc, ListItemViewModel<CodeGraphDetail> current)
              : base()
            {
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Switches on pc - 1, so a fresh state of 0 lands in the default branch. Returning 1
            /// means current holds a new item, and returning 0 means the sequence is over. Example:
            /// pc 0 yields Procedural, pc 1 yields Full, pc 2 returns 0 and moves to 3, and pc 3
            /// keeps returning 0.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<ListItemViewModel<CodeGraphDetail>> next)
            {
                ListItemViewModel<CodeGraphDetail> item;
                switch (this.pc - 1)
                {
                    case 0:
                        this.pc = 2;
                        item = new ListItemViewModel<CodeGraphDetail>();
                        item.Value = CodeGraphDetail.Full;
                        item.Title = "Full";
                        this.current = item;
                        return 1;
                    case 1:
                        this.pc = 3;
                        this.current = null;
                        return 0;
                    case 2:
                        this.current = null;
                        return 0;
                    // Reached only from the initial pc of 0, because pc - 1 is then -1, so
                    // Procedural is always the first item.
                    default:
                        this.pc = 1;
                        item = new ListItemViewModel<CodeGraphDetail>();
                        item.Value = CodeGraphDetail.Procedural;
                        item.Title = "Procedural";
                        this.current = item;
                        return 1;
                }
            }

            /// <summary>
            /// Jumping to state 3 makes every later GenerateNext call return 0 with no further
            /// items.
            /// </summary>
            public override void Close()
            {
                this.pc = 3;
            }

            /// <summary>
            /// Reports false for every pc value, so closing the sequence early has no pending step
            /// to run.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 0:
                        case 3:
                            return false;
                        case 1:
                            return false;
                        case 2:
                            break;
                    }

                    return false;
                }
            }

            [DebuggerNonUserCodeAttribute]
            public override ListItemViewModel<CodeGraphDetail> LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// Each enumeration starts from a new instance at pc 0. A second pass over the sequence
            /// therefore yields both items again instead of resuming a finished one.
            /// </summary>
            [DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<ListItemViewModel<CodeGraphDetail>> GetFreshEnumerator()
            {
                return new DetailItemsSequence(0, null);
            }
        }

        /// <summary>
        /// A detail filter that accepts every CodeGraphDetail value. It is shared through the
        /// single Instance because it holds no state.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AnyDetailFilter : FSharpFunc<CodeGraphDetail, bool>
        {
            [DebuggerNonUserCodeAttribute]
            internal AnyDetailFilter()
            {
            }

            public override bool Invoke(CodeGraphDetail _arg1)
            {
                return true;
            }

            internal static readonly AnyDetailFilter Instance = new AnyDetailFilter();
        }

        /// <summary>
        /// Adds an event delegate to the captured service's StatusChanged event. It is paired with
        /// RemoveStatusChangedHandler, which targets the same service.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddStatusChangedHandler : FSharpFunc<FSharpHandler<CodeGraphStatusChangedEvent>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ICodeGraphService eventTarget;

            [DebuggerNonUserCodeAttribute]
            internal AddStatusChangedHandler(ICodeGraphService eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<CodeGraphStatusChangedEvent> eventDelegate)
            {
                this.eventTarget.StatusChanged += eventDelegate;
                // Unit has no instance data, so null is the unit result here.
                return null;
            }
        }

        /// <summary>
        /// Removes a delegate from the captured service's StatusChanged event. Only a delegate
        /// added earlier through AddStatusChangedHandler is present to remove.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RemoveStatusChangedHandler : FSharpFunc<FSharpHandler<CodeGraphStatusChangedEvent>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ICodeGraphService eventTarget;

            [DebuggerNonUserCodeAttribute]
            internal RemoveStatusChangedHandler(ICodeGraphService eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<CodeGraphStatusChangedEvent> eventDelegate)
            {
                this.eventTarget.StatusChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a two-argument callback so it can be exposed as a plain (sender, args) method for
        /// an FSharpHandler delegate.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class StatusChangedInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<CodeGraphStatusChangedEvent, Unit>> callback;

            public StatusChangedInvoker(FSharpFunc<object, FSharpFunc<CodeGraphStatusChangedEvent, Unit>> callback)
              : base()
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, CodeGraphStatusChangedEvent args)
            {
                // InvokeFast applies sender and args in one call, rather than first making the
                // partial function for the sender and then applying it to args.
                FSharpFunc<object, CodeGraphStatusChangedEvent>.InvokeFast<Unit>(this.callback, sender, args);
            }
        }

        /// <summary>
        /// Turns a callback that takes sender and then args into an FSharpHandler. A new
        /// StatusChangedInvoker is made on each call, so every returned delegate has its own
        /// target.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateStatusChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<CodeGraphStatusChangedEvent, Unit>>, FSharpHandler<CodeGraphStatusChangedEvent>>
        {
            [DebuggerNonUserCodeAttribute]
            internal CreateStatusChangedHandler()
            {
            }

            public override FSharpHandler<CodeGraphStatusChangedEvent> Invoke(FSharpFunc<object, FSharpFunc<CodeGraphStatusChangedEvent, Unit>> callback)
            {
                return new FSharpHandler<CodeGraphStatusChangedEvent>(new StatusChangedInvoker(callback).Invoke);
            }

            internal static readonly CreateStatusChangedHandler Instance = new CreateStatusChangedHandler();
        }

        /// <summary>
        /// Forwards each status-change event to the view model's OnStatusChanged. The view model is
        /// reached through the contents of a cell held by the captured view model.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StatusChangedCallback : FSharpFunc<CodeGraphStatusChangedEvent, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            public override Unit Invoke(CodeGraphStatusChangedEvent ev)
            {
                // CheckThis guards the access to the view model held in the cell before
                // OnStatusChanged runs on it.
                LanguagePrimitives.IntrinsicFunctions.CheckThis<WorkspaceCodeGraphViewModel>(this.@this.@this.contents).OnStatusChanged(ev);
                return null;
            }
        }

        /// <summary>
        /// Copies each progress report into the view model's current stop operation. A report is
        /// dropped when no stop operation exists.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ProgressCallback : FSharpFunc<ProgressInfo, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            public override Unit Invoke(ProgressInfo info)
            {
                // The stop operation is read once for the null test, but the two assignments below
                // read the field again.
                StopCodeGraphServiceOperationViewModel operation = this.@this.stopOperation;
                int missing;
                if (operation == null)
                {
                    missing = 1;
                }
                else
                {
                    missing = 0;
                }

                if (missing != 0)
                {
                }
                else
                {
                    // Title and Progress come straight from the report, so the stop operation
                    // shows whatever the service last sent.
                    this.@this.stopOperation.Title = info.Title;
                    this.@this.stopOperation.Progress = info.Progress;
                    return null;
                }

                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class RefreshErrorHandler : FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Catches any exception from the refresh body and returns Some of an empty async. The
            /// failure is therefore absorbed and the refresh completes with unit instead of
            /// rethrowing, whether or not the workspace is disposed.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(global::System.Exception x)
            {
                FSharpAsync<Unit> result;
                if (this.@this.workspace.IsDisposed)
                {
                    result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                return FSharpOption<FSharpAsync<Unit>>.Some(result);
            }
        }

        [global::System.Serializable]
        internal sealed partial class RefreshTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Runs the delayed refresh body under a try-with, so an exception raised anywhere in
            /// it is passed to RefreshErrorHandler.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new RefreshErrorHandler(this.@this));
            }
        }

        /// <summary>
        /// Entry point of the refresh. It delays RefreshBody so nothing runs until the async is
        /// started, then wraps it in RefreshTryWith for error handling.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RefreshAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RefreshBody(this.@this));
                return AsyncPrimitives.MakeAsync<Unit>(new RefreshTryWith(this.@this, body));
            }
        }

        [global::System.Serializable]
        internal sealed partial class RefreshBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Refreshes only while the workspace is alive. It first switches to the UI thread, and
            /// RefreshBind then continues with NavigateToCurrent on that thread.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                if (!this.@this.workspace.IsDisposed)
                {
                    FSharpAsync<Unit> switchContext = UIThreadExtensions.switchToUI();
                    return AsyncPrimitives.MakeAsync<Unit>(new RefreshBind(this.@this, switchContext));
                }

                // A disposed workspace gets an empty async, so no thread switch or navigation is
                // attempted.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable]
        internal sealed partial class NavigateToCurrent : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Goes back to the current navigator location with the default options, except that
            /// the reload policy is forced to Reload and the third option is set to false.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg5)
            {
                LinkNavigationBehaviorOptions options;
                LinkNavigationBehaviorOptions defaults = LinkNavigationBehaviorOptions.Default;
                options = new LinkNavigationBehaviorOptions(defaults.ShowInBaseObject, ReloadPolicy.Reload, false, defaults.FocusInObjectIndex, defaults.ErrorPolicy);
                FSharpAsync<Unit> navigation = this.@this.workspace.Navigator.GoToCurrentAsync(options);
                // NavigateBind awaits the navigation and then finishes with unit through
                // ReturnCompleted.
                return AsyncPrimitives.MakeAsync<Unit>(new NavigateBind(navigation));
            }
        }

        [global::System.Serializable]
        internal sealed partial class RefreshBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphViewModel @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Chains the UI-thread switch to NavigateToCurrent, so navigation starts only after
            /// the switch has finished.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new NavigateToCurrent(this.@this));
            }
        }

        /// <summary>
        /// An async step that succeeds at once with unit. It is shared through Instance because it
        /// captures nothing.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompletedAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCodeAttribute]
            internal CompletedAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly CompletedAsync Instance = new CompletedAsync();
        }

        [global::System.Serializable]
        internal sealed class ReturnCompleted : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCodeAttribute]
            internal ReturnCompleted()
            {
            }

            /// <summary>
            /// Ends the refresh chain after navigation by returning the already-completed async
            /// step.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _arg6)
            {
                return AsyncPrimitives.MakeAsync<Unit>(CompletedAsync.Instance);
            }

            internal static readonly ReturnCompleted Instance = new ReturnCompleted();
        }

        [global::System.Serializable]
        internal sealed class NavigateBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCodeAttribute]
            internal NavigateBind(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            /// <summary>
            /// Awaits the navigator's async and then continues with ReturnCompleted, so the whole
            /// refresh finishes only after navigation has finished.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, ReturnCompleted.Instance);
            }
        }

        /// <summary>
        /// Factory that builds a procedural code-graph service for the given id from the
        /// workspace's symbols and the application logger.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateProceduralService : FSharpFunc<CodeGraphServiceId, ICodeGraphService>
        {
            public IMemorySafeWorkspaceService workspace;

            [DebuggerNonUserCodeAttribute]
            internal CreateProceduralService(IMemorySafeWorkspaceService workspace)
            {
                this.workspace = workspace;
            }

            public override ICodeGraphService Invoke(CodeGraphServiceId serviceId)
            {
                ProceduralGraphServerOptions options = new global::Vallavan.Graph.ProceduralGraphServerOptions(this.workspace.Symbols, this.workspace.Application.Logger);
                // The id is passed as Some, so the new service always receives the caller's id.
                return ProceduralGraphServer.New(options, FSharpOption<CodeGraphServiceId>.Some(serviceId));
            }
        }

        /// <summary>
        /// Factory that builds a graph-server service for the given id. It uses the workspace's
        /// file provider and symbols, a workspace path, and separate Java heap settings for the
        /// graph loader and the graph server.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CreateGraphServerService : FSharpFunc<CodeGraphServiceId, ICodeGraphService>
        {
            public IMemorySafeWorkspaceService workspace;

            [DebuggerNonUserCodeAttribute]
            internal CreateGraphServerService(IMemorySafeWorkspaceService workspace)
            {
                this.workspace = workspace;
            }

            public override ICodeGraphService Invoke(CodeGraphServiceId serviceId)
            {
                global::Vallavan.FileSystem.IFileProvider fileProvider = this.workspace.Symbols.FileProvider;
                FSharpOption<global::Vallavan.FileSystem.FilePath> workspacePath;
                // OfObj turns a null WorkspaceSource into None, so a workspace with no source
                // leads to FilePath.Empty below instead of a null access.
                FSharpOption<WorkspaceSourceRef> sourceRef = OptionModule.OfObj(this.workspace.WorkspaceSource);
                if (sourceRef != null)
                {
                    workspacePath = sourceRef.Value.WorkspacePath;
                }
                else
                {
                    workspacePath = null;
                }

                global::Vallavan.FileSystem.FilePath path;
                if (workspacePath != null)
                {
                    path = workspacePath.Value;
                }
                else
                {
                    path = global::Vallavan.FileSystem.FilePath.Empty;
                }

                // The first JavaRuntimeSettings uses the GraphLoader minimum and maximum heap
                // sizes and the second uses the GraphServer sizes, both read from PrismSettings
                // when the service is created.
                GraphServerServiceOptions options = new GraphServerServiceOptions(fileProvider, path, this.workspace.Symbols, FSharpOption<JavaRuntimeSettings>.Some(new JavaRuntimeSettings(FSharpOption<uint>.Some(PrismSettings.Instance.GraphLoaderMinHeapSize), FSharpOption<uint>.Some(PrismSettings.Instance.GraphLoaderMaxHeapSize), false)), FSharpOption<JavaRuntimeSettings>.Some(new JavaRuntimeSettings(FSharpOption<uint>.Some(PrismSettings.Instance.GraphServerMinHeapSize), FSharpOption<uint>.Some(PrismSettings.Instance.GraphServerMaxHeapSize), false)), this.workspace.Application.Logger);
                return GraphServerService.New(options, FSharpOption<CodeGraphServiceId>.Some(serviceId));
            }
        }

        /// <summary>
        /// Raises a property change for StartServiceCommand so bindings re-read that command, for
        /// example after the service status changes.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NotifyStartServiceCommand : FSharpFunc<Unit, Unit>
        {
            public WorkspaceCodeGraphViewModel @this;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.OnPropertiesChanged(new string[] { "StartServiceCommand" });
                return null;
            }
        }

        /// <summary>
        /// Switches the workspace to its operation page. The command argument is ignored.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ShowOperationPage : FSharpFunc<object, Unit>
        {
            public WorkspaceCodeGraphViewModel owner;

            [DebuggerNonUserCodeAttribute]
            internal ShowOperationPage(WorkspaceCodeGraphViewModel owner)
            {
                this.owner = owner;
            }

            public override Unit Invoke(object _arg1)
            {
                this.owner.workspace.SelectPage(PrismPageKind.WorkspaceOperation);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class StartService : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;

            /// <summary>
            /// Starts the service only while the view model's status is 0; for any other status it
            /// returns an empty async and does nothing.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                if (this.@this.status == 0)
                {
                    // Guards against using the trace before the static constructor has published
                    // it. A stage below 4 fails static initialization instead of reading a missing
                    // trace.
                    if (System.Threading.Volatile.Read(ref WorkspaceCodeGraphViewModel.initStage) < 4)
                    {
                        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                    }

                    Activity activity = WorkspaceCodeGraphViewModel.trace.Info("StartServiceAsync");
                    // Using ties the StartServiceAsync activity to the body, so the activity is
                    // disposed when the body completes or fails.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StartServiceBody(this.@this));
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable]
        internal sealed partial class StartServiceBody : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public WorkspaceCodeGraphViewModel @this;
        }
    }
}
