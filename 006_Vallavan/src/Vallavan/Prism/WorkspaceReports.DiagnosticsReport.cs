using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;

namespace Vallavan.Prism
{
    public static partial class WorkspaceReports
    {
        [Serializable]
        internal sealed class OnErrorContinuation : FSharpFunc<Exception, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> onNext;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Exception, Unit> onError;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<OperationCanceledException, Unit> onCancel;

            [DebuggerNonUserCode]
            internal OnErrorContinuation(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
            {
                this.compensation = compensation;
                this.onNext = onNext;
                this.onError = onError;
                this.onCancel = onCancel;
            }

            public override Unit Invoke(Exception exn)
            {
                // A failure is wrapped as the second case of the three-way choice, so the error is
                // kept while the compensation runs.
                runCompensation(compensation, (FSharpChoice<Unit, Exception, OperationCanceledException>)FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3((Exception)exn), onNext, onError, onCancel);
                return null;
            }
        }

        [Serializable]
        internal sealed class OnCancelContinuation : FSharpFunc<OperationCanceledException, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> onNext;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Exception, Unit> onError;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<OperationCanceledException, Unit> onCancel;

            [DebuggerNonUserCode]
            internal OnCancelContinuation(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
            {
                this.compensation = compensation;
                this.onNext = onNext;
                this.onError = onError;
                this.onCancel = onCancel;
            }

            public override Unit Invoke(OperationCanceledException exn)
            {
                // A cancellation is wrapped as the third case, kept apart from ordinary failures
                // so the caller's cancel continuation can still be chosen.
                runCompensation(compensation, (FSharpChoice<Unit, Exception, OperationCanceledException>)FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3((OperationCanceledException)exn), onNext, onError, onCancel);
                return null;
            }
        }

        /// <summary>
        /// Starts the computation with continuations that each pass through the compensation before
        /// reaching the caller's success, error or cancel continuation.
        /// </summary>
#if OTHER_VERSION // another version of StartWithCompensation; the built copy is in WorkspaceReports.InsightReport.cs
        [Serializable]
        internal sealed class StartWithCompensation : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CancellationToken ct;

            [DebuggerNonUserCode]
            internal StartWithCompensation(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
            {
                this.computation = computation;
                this.compensation = compensation;
                this.ct = ct;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
            {
                // The tuple order follows FromContinuations: success, then error, then
                // cancellation.
                FSharpFunc<Unit, Unit> a = tupledArg.Item1;
                FSharpFunc<Exception, Unit> b = tupledArg.Item2;
                FSharpFunc<OperationCanceledException, Unit> c = tupledArg.Item3;
                // All three outcomes of the report work get the same compensation and the same
                // caller continuations, so the follow-up runs after success, failure or
                // cancellation. The token is passed explicitly so the work stays cancellable by
                // the caller's token.
                FSharpAsync.StartWithContinuations<Unit>(computation, (FSharpFunc<Unit, Unit>)new azs(compensation, a, b, c), (FSharpFunc<Exception, Unit>)new OnErrorContinuation(compensation, a, b, c), (FSharpFunc<OperationCanceledException, Unit>)new OnCancelContinuation(compensation, a, b, c), FSharpOption<CancellationToken>.Some(ct));
                return null;
            }
        }
#endif

        /// <summary>
        /// Gives the token read from the surrounding async to the continuation-based wrapper around
        /// the computation.
        /// </summary>
        [Serializable]
        internal sealed class FromContinuationsBinder : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [DebuggerNonUserCode]
            internal FromContinuationsBinder(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override FSharpAsync<Unit> Invoke(CancellationToken ct)
            {
                // FromContinuations turns the callback-style start into an async that finishes
                // when one of the three continuations is called.
                return FSharpAsync.FromContinuations<Unit>(startWithCompensation(computation, compensation, ct));
            }
        }

        /// <summary>
        /// Binds the token-producing async to the binder inside one activation.
        /// </summary>
#if OTHER_VERSION // another version of BindCancellationToken; the built copy is in WorkspaceReports.InsightReport.cs
        [Serializable]
        internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CancellationToken> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindCancellationToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, (FSharpAsync<CancellationToken>)computation, (FSharpFunc<CancellationToken, FSharpAsync<Unit>>)binder);
            }
        }
#endif

        /// <summary>
        /// A delayed body, so the token is read each time the async runs rather than when it is
        /// built.
        /// </summary>
        [Serializable]
        internal sealed class DelayedRun : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [DebuggerNonUserCode]
            internal DelayedRun(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // This is the token of the async that runs this body. Reading it here lets
                // cancelling the outer workflow cancel the wrapped computation.
                FSharpAsync<CancellationToken> arg = FSharpAsync.CancellationToken;
                FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder = new FromContinuationsBinder(computation, compensation);
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindCancellationToken(arg, binder));
            }
        }

        /// <summary>
        /// An async that finishes at once with unit. It is kept as a single shared instance because
        /// it holds no state.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
            }

            internal static readonly ReturnUnit Instance;

            static ReturnUnit()
            {
                Instance = new ReturnUnit();
            }
        }

        /// <summary>
        /// Ignores its input and returns the shared completed-unit async.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitBinder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitBinder()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg4)
            {
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)ReturnUnit.Instance);
            }

            internal static readonly ReturnUnitBinder Instance;

            static ReturnUnitBinder()
            {
                Instance = new ReturnUnitBinder();
            }
        }

        /// <summary>
        /// Runs the computation and then finishes with unit, throwing away the computation's
        /// result.
        /// </summary>
        [Serializable]
        internal sealed class BindIgnore : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal BindIgnore(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, (FSharpAsync<Unit>)computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)ReturnUnitBinder.Instance);
            }
        }

        /// <summary>
        /// The report body. It logs the start, then builds the probe that waits for the code graph
        /// before the report continues.
        /// </summary>
        [Serializable]
        internal sealed class DiagnosticsReportBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDialogContext ctx;

            public Uri outputFile;

            [DebuggerNonUserCode]
            internal DiagnosticsReportBody(WorkspaceDialogContext ctx, Uri outputFile)
            {
                this.ctx = ctx;
                this.outputFile = outputFile;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                ctx.Logger.Information("Workspace diagnostics report started");
                // Wrapped in Delay so the probe, including any event subscription, happens only
                // when the async runs and not while it is being built.
                FSharpAsync<FSharpOption<Vallavan.Graph.CodeGraphStatus>> initialStatus = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<Vallavan.Graph.CodeGraphStatus>>((FSharpFunc<Unit, FSharpAsync<FSharpOption<Vallavan.Graph.CodeGraphStatus>>>)new InitialStatusProbe(ctx));
                return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new AwaitGraphStatusForDiagnostics(ctx, outputFile, initialStatus));
            }
        }

        /// <summary>
        /// Waits for the code graph only when it is not active yet. When it is already active, the
        /// result is None at once.
        /// </summary>
        [Serializable]
        internal sealed class InitialStatusProbe : FSharpFunc<Unit, FSharpAsync<FSharpOption<Vallavan.Graph.CodeGraphStatus>>>
        {
            public WorkspaceDialogContext ctx;

            [DebuggerNonUserCode]
            internal InitialStatusProbe(WorkspaceDialogContext ctx)
            {
                this.ctx = ctx;
            }

            public override FSharpAsync<FSharpOption<Vallavan.Graph.CodeGraphStatus>> Invoke(Unit unitVar)
            {
                // If the workspace code graph is already active, no event is awaited.
                if (!ctx.ViewModel.WorkspaceCodeGraph.IsActive)
                {
                    ICodeGraphServiceSupervisor eventTarget = ctx.Application.GraphServiceSupervisor;
                    // Add and remove are both supplied, so the handler is attached when the
                    // observable is subscribed and detached when that subscription is disposed.
                    IEvent<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Vallavan.Graph.CodeGraphServiceSupervisorEvent> serviceChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Vallavan.Graph.CodeGraphServiceSupervisorEvent>((FSharpFunc<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Unit>)new AddServiceChangedHandler(eventTarget), (FSharpFunc<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Unit>)new RemoveServiceChangedHandler(eventTarget), (FSharpFunc<FSharpFunc<object, FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Unit>>, FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>>)CreateServiceChangedHandler.Instance);
                    // Buffered so that events raised between subscribing and reading are not lost.
                    // tryFirst takes the first event with an awaited status and stops. If the
                    // sequence ends without one, the result is None.
                    return AsyncSeq.tryFirst<Vallavan.Graph.CodeGraphStatus>(AsyncSeq.map<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Vallavan.Graph.CodeGraphStatus>(SelectStatus.Instance, AsyncSeq.filter<Vallavan.Graph.CodeGraphServiceSupervisorEvent>(IsAwaitedStatus.Instance, AsyncSeq.ofObservableBuffered<Vallavan.Graph.CodeGraphServiceSupervisorEvent>((System.IObservable<Vallavan.Graph.CodeGraphServiceSupervisorEvent>)serviceChanged))));
                }

                // None means there was no need to wait. It does not mean a status was observed.
                FSharpOption<Vallavan.Graph.CodeGraphStatus> codeGraphStatus2 = null;
                return AsyncPrimitives.MakeAsync<FSharpOption<Vallavan.Graph.CodeGraphStatus>>((FSharpFunc<AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>>, AsyncReturn>)new ReturnStatus(codeGraphStatus2));
            }
        }

        /// <summary>
        /// Subscribes a handler to ServiceChanged on the supervisor it was built with.
        /// </summary>
        [Serializable]
        internal sealed class AddServiceChangedHandler : FSharpFunc<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ICodeGraphServiceSupervisor eventTarget;

            [DebuggerNonUserCode]
            internal AddServiceChangedHandler(ICodeGraphServiceSupervisor eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent> eventDelegate)
            {
                eventTarget.ServiceChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Unsubscribes the handler. It must get the same delegate instance that was added, or the
        /// handler stays attached.
        /// </summary>
        [Serializable]
        internal sealed class RemoveServiceChangedHandler : FSharpFunc<FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ICodeGraphServiceSupervisor eventTarget;

            [DebuggerNonUserCode]
            internal RemoveServiceChangedHandler(ICodeGraphServiceSupervisor eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent> eventDelegate)
            {
                eventTarget.ServiceChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback to the (sender, args) delegate shape that ServiceChanged
        /// expects.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ServiceChangedCallback
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Unit>> callback;

            public ServiceChangedCallback(FSharpFunc<object, FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, Vallavan.Graph.CodeGraphServiceSupervisorEvent args)
            {
                // InvokeFast applies both curried arguments in one call.
                FSharpFunc<object, Vallavan.Graph.CodeGraphServiceSupervisorEvent>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Builds the delegate that is passed to both add and remove. Each call creates a new
        /// delegate, so removal relies on the event wrapper reusing the delegate it added.
        /// </summary>
        [Serializable]
        internal sealed class CreateServiceChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Unit>>, FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>>
        {
            [DebuggerNonUserCode]
            internal CreateServiceChangedHandler()
            {
            }

            public override FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent> Invoke(FSharpFunc<object, FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Unit>> callback)
            {
                return new FSharpHandler<Vallavan.Graph.CodeGraphServiceSupervisorEvent>(new ServiceChangedCallback(callback).Invoke);
            }

            internal static readonly CreateServiceChangedHandler Instance;

            static CreateServiceChangedHandler()
            {
                Instance = new CreateServiceChangedHandler();
            }
        }

        /// <summary>
        /// Passes only events whose status is one of two union cases. Every other status is
        /// skipped, and the wait continues.
        /// </summary>
        [Serializable]
        internal sealed class IsAwaitedStatus : FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, bool>
        {
            [DebuggerNonUserCode]
            internal IsAwaitedStatus()
            {
            }

            public override bool Invoke(Vallavan.Graph.CodeGraphServiceSupervisorEvent x)
            {
                // Tag is the case index of the status union. Reordering its cases would change
                // which statuses end the wait.
                switch (x.Event.Status.Tag)
                {
                    case 3:

                    case 5:
                        {
                            return true;
                        }
                }

                return false;
            }

            internal static readonly IsAwaitedStatus Instance;

            static IsAwaitedStatus()
            {
                Instance = new IsAwaitedStatus();
            }
        }

        /// <summary>
        /// Projects an event to the status it carries. This is the value the probe returns.
        /// </summary>
        [Serializable]
        internal sealed class SelectStatus : FSharpFunc<Vallavan.Graph.CodeGraphServiceSupervisorEvent, Vallavan.Graph.CodeGraphStatus>
        {
            [DebuggerNonUserCode]
            internal SelectStatus()
            {
            }

            public override Vallavan.Graph.CodeGraphStatus Invoke(Vallavan.Graph.CodeGraphServiceSupervisorEvent _arg1)
            {
                return _arg1.Event.Status;
            }

            internal static readonly SelectStatus Instance;

            static SelectStatus()
            {
                Instance = new SelectStatus();
            }
        }

        [Serializable]
        internal sealed partial class ReturnStatus : FSharpFunc<AsyncActivation<FSharpOption<Vallavan.Graph.CodeGraphStatus>>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<Vallavan.Graph.CodeGraphStatus> value;

            [DebuggerNonUserCode]
            internal ReturnStatus(FSharpOption<Vallavan.Graph.CodeGraphStatus> value)
            {
                this.value = value;
            }
        }
    }
}
