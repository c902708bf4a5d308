/*
 * Implements the run-time logic behind the Contextualize and Navigate commands of an active code
 * graph service view model as small F# function objects, each holding one step of an async
 * workflow. The can-execute objects enable a command only while the service status is Active and a
 * node id is set. The execute objects start an operation through the workspace operations list.
 * That operation's delayed body sets titles, feeds the single node id to ContextualizeNodesAsync,
 * collects the resulting channel into a block and binds it to a continuation. Navigation also
 * threads the operation's cancellation token through and wraps the work in a try-with handler that
 * logs the failure and posts a notification. The remaining steps select a module, go to a link
 * through the navigator, or finish with unit.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Vallavan.Prism.Router
{
    internal static partial class CodeGraph
    {
        internal sealed partial class ShowResultBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Builds the UI-thread resume async first, then packs it with the stored result into
            /// ShowResultStep via MakeAsync. Because F# asyncs are cold, nothing here switches
            /// threads; the switch happens only when the returned async is run and the step binds
            /// the resume computation.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var resumed = UIThreadExtensions.ResumeAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.ShowResultStep(this.@this, this.result, resumed));
            }
        }

        /// <summary>
        /// Decides whether the Contextualize command is enabled; the command argument is ignored.
        /// The status check runs first, so an inactive service reports "Service is not active" even
        /// when the node id is also missing.
        /// </summary>
        [Serializable]
        internal sealed class ContextualizeCanExecute : FSharpFunc<object, CommandArgumentStatus>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public override CommandArgumentStatus Invoke(object argument)
            {
                var status = this.@this.Service.Status;
                var active = CodeGraphStatus.Active;

                // Static object.Equals compares the status values by their Equals override rather
                // than by reference.
                if (Equals(status, active) == false)
                {
                    return CommandArgumentStatus.NewConditionFailure("Service is not active");
                }
                // Later steps read nodeId.Value without checking it again, so they depend on this
                // guard having passed when the command was invoked.
                int? nodeId = this.@this.nodeId;

                if (nodeId == null)
                {
                    return CommandArgumentStatus.NewConditionFailure("No node id");
                }

                return CommandArgumentStatus.Enabled;
            }
        }

        /// <summary>
        /// Runs the Contextualize command by handing a ContextualizeOperation to the workspace's
        /// operation list together with the view model's logger, so the work runs as a tracked
        /// operation.
        /// </summary>
        [Serializable]
        internal sealed class ContextualizeExecute : FSharpFunc<object, Unit>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public override Unit Invoke(object argument)
            {
                FSharpFunc<OperationViewModel, FSharpAsync<Unit>> run = new CodeGraph.ContextualizeOperation(this.@this);

                var operation = OperationsViewModelMapExtensions.StartOperation(
                                    this.@this.workspace.Operations, run, this.@this.logger,
                                    null, null, null
                                    );

                // F# Unit is represented by null in .NET, so returning null is the unit result the
                // FSharpFunc signature requires.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ContextualizeOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            /// <summary>
            /// Delay defers ContextualizeOperationBody until the operation's async actually starts,
            /// so the titles are set and the node id is read at run time, not when the command is
            /// clicked.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(OperationViewModel op)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                            new CodeGraph.ContextualizeOperationBody(this.@this, op));
            }
        }

        [Serializable]
        internal sealed partial class ContextualizeOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public OperationViewModel op;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Read at run time; if the id has been cleared since the can-execute check, Value
                // throws InvalidOperationException.
                int nodeId = this.@this.nodeId.Value;

                // Invariant culture keeps the text stable across locales; for node 42 both titles
                // read "Contextualize 42".
                this.op.GeneralTitle = "Contextualize " + nodeId.ToString((string)null, CultureInfo.InvariantCulture);

                this.op.Title = "Contextualize " + nodeId.ToString((string)null, CultureInfo.InvariantCulture);

                // Sends a one-item stream holding the node id, with no cancellation token, and
                // toBlockAsync gathers the returned channel into an ImmutableArray of
                // GraphNodePath. Both are cold, so the service call is only consumed once
                // ContextualizeBindStep binds it.
                var contextualize = ChannelReader.toBlockAsync(
                                    this.@this.Service.ContextualizeNodesAsync(DataStream<int>.OfSingle(nodeId), FSharpOption<CancellationToken>.None));
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.ContextualizeBindStep(this.@this, nodeId, contextualize));
            }
        }

        [Serializable]
        internal sealed partial class ContextualizeBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public int nodeId;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ImmutableArray<GraphNodePath>> computation;

            /// <summary>
            /// Waits for the collected paths, then passes them to ContextualizeContinuation along
            /// with the node id that produced them.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.ContextualizeContinuation(this.@this, this.nodeId));
            }
        }

        /// <summary>
        /// Sequences a unit computation before SummaryContinuation. The continuation receives the
        /// same StringBuilder reference, so any text written to it before or during the computation
        /// is visible there.
        /// </summary>
        [Serializable]
        internal sealed class SummaryBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public StringBuilder sb;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.SummaryContinuation(this.@this, this.sb));
            }
        }

        /// <summary>
        /// Same gate as the Contextualize command: the service must be Active and a node id must be
        /// present, checked in that order.
        /// </summary>
        [Serializable]
        internal sealed class NavigateCanExecute : FSharpFunc<object, CommandArgumentStatus>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public override CommandArgumentStatus Invoke(object argument)
            {
                var status = this.@this.Service.Status;
                var active = CodeGraphStatus.Active;

                if (Equals(status, active) == false)
                {
                    return CommandArgumentStatus.NewConditionFailure("Service is not active");
                }
                int? nodeId = this.@this.nodeId;

                if (nodeId == null)
                {
                    return CommandArgumentStatus.NewConditionFailure("No node id");
                }

                return CommandArgumentStatus.Enabled;
            }
        }

        [Serializable]
        internal sealed class NavigateExecute : FSharpFunc<object, Unit>
        {
            public ActiveCodeGraphServiceViewModel @this;

            /// <summary>
            /// Starts navigation as a tracked workspace operation; the chain runs
            /// NavigateOperation, then NavigateOperationBody, NavigateCancellationStep,
            /// NavigateWithCancellation, NavigateTryStep and NavigateContextualizeBody.
            /// </summary>
            public override Unit Invoke(object argument)
            {
                var func1 = new CodeGraph.NavigateOperation(this.@this);
                var result = OperationsViewModelMapExtensions.StartOperation(
                                this.@this.workspace.Operations, func1, this.@this.logger,
                                null, null, null
                                );
                return null;
            }
        }

        [Serializable]
        internal sealed partial class NavigateOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            /// <summary>
            /// Delay ensures the body and the cancellation-token lookup happen when the operation
            /// runs, not when it is created.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(OperationViewModel op)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                            new CodeGraph.NavigateOperationBody(this.@this, op));
            }
        }

        [Serializable]
        internal sealed partial class NavigateWithCancellation : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public OperationViewModel op;

            /// <summary>
            /// Receives the running operation's cancellation token and prepares the guarded
            /// navigation work.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(CancellationToken cancellationToken)
            {
                int nodeId = this.@this.nodeId.Value;

                this.op.GeneralTitle = "Navigate to graph node " + nodeId.ToString((string)null, CultureInfo.InvariantCulture);

                this.op.Title = "Contextualize " + nodeId.ToString((string)null, CultureInfo.InvariantCulture);

                // Building the body through Delay means any exception thrown while the service
                // call is created also happens inside the computation protected by
                // NavigateTryStep, so it reaches NavigateErrorHandler.
                var navigate = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                    new CodeGraph.NavigateContextualizeBody(this.@this, cancellationToken, nodeId)
                                    );
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.NavigateTryStep(this.@this, navigate));
            }
        }

        [Serializable]
        internal sealed partial class NavigateCancellationStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public OperationViewModel op;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CancellationToken> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Binds the token-fetching async so NavigateWithCancellation gets the token of the
                // computation actually running the operation.
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.NavigateWithCancellation(this.@this, this.op));
            }
        }

        [Serializable]
        internal sealed partial class NavigateOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public OperationViewModel op;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // FSharpAsync.CancellationToken is an async that yields the ambient token of the
                // computation it runs in. Fetching it lets navigation, unlike the Contextualize
                // path, pass a real token to the service so cancelling the operation cancels the
                // contextualize call.
                var cancellationToken = FSharpAsync.CancellationToken;
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.NavigateCancellationStep(this.@this, this.op, cancellationToken));
            }
        }

        [Serializable]
        internal sealed partial class NavigateErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            /// <summary>
            /// Handles any exception from the navigation body: it logs with the node id, shows an
            /// error notification and returns Some(Zero). Returning Some marks the exception as
            /// handled, so the operation completes normally with unit instead of failing.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                var logger = this.@this.logger;
                var logMessage = "Navigation error for node with ID = ";
                int nodeId = this.@this.nodeId.Value;

                LoggerErrorExtensions.LogError(logger, ex, logMessage + nodeId.ToString((string)null, CultureInfo.InvariantCulture), Array.Empty<object>());

                // For node 7 and message "timeout" this produces "Error navigating to node 7:
                // timeout" followed by two newlines.
                var parts = new string[5];
                parts[0] = "Error navigating to node ";

                nodeId = this.@this.nodeId.Value;
                parts[1] = nodeId.ToString((string)null, CultureInfo.InvariantCulture);
                parts[2] = ": ";
                parts[3] = ex.Message;
                parts[4] = "\n\n";

                var message = string.Concat(parts);
                NotificationCollectionViewModel notifications = this.@this.workspace.Notifications;
                var messageBuilder = NotificationRequestBuilderModule.notification;
                var titleBuilder = NotificationRequestBuilderModule.notification;
                var errorBuilder = NotificationRequestBuilderModule.notification;

                // Builds an error notification titled "Navigation error" whose message UI is a
                // session-log link carrying the composed text.
                var request = messageBuilder.messageUi(
                                    titleBuilder.title(errorBuilder.error(null), "Navigation error"),
                                    OpenSessionLogLink.WithMessage(this.@this.workspace.Application, message, null));

                var notification = NotificationViewModelMapExtensions.AddNotification(notifications, request);

                return FSharpOption<FSharpAsync<Unit>>.Some(
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()
                            );
            }
        }

        [Serializable]
        internal sealed partial class NavigateTryStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs the navigation computation under the error handler, so failures in
                // contextualizing or its continuation are caught there.
                return AsyncPrimitives.TryWith
                    (ctxt, this.computation, new CodeGraph.NavigateErrorHandler(this.@this));
            }
        }

        [Serializable]
        internal sealed partial class NavigateContextualizeBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public CancellationToken cancellationToken;

            public int nodeId;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Wraps the single node id in a one-element F# list and copies it into an
                // ImmutableArray for DataStream.Of.
                var nodeIds = ImmutableArray.CreateRange<int>(
                                    FSharpList<int>.Cons(this.nodeId, FSharpList<int>.Empty)
                                    );
                // Unlike ContextualizeOperationBody, this call passes Some(token), tying the
                // service work to the operation's cancellation.
                var contextualize = ChannelReader.toBlockAsync(this.@this.Service.ContextualizeNodesAsync(
                                    DataStream<int>.Of(nodeIds), FSharpOption<CancellationToken>.Some(
                                                                                                   this.cancellationToken
                                                                                                   )
                                    )
                                );
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.NavigateBindStep(this.@this, this.nodeId, contextualize));
            }
        }

        [Serializable]
        internal sealed partial class NavigateBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public int nodeId;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ImmutableArray<GraphNodePath>> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // After the paths are collected, continues with NavigateContinuation for the same
                // node id.
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.NavigateContinuation(this.@this, this.nodeId));
            }
        }

        [Serializable]
        internal sealed partial class SelectModuleContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public Guid mid;

            /// <summary>
            /// Runs after the preceding computation finishes, then selects the module with the
            /// stored Guid in the workspace and completes with unit.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this.workspace.SelectModule(this.mid);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Sequences a unit computation before SelectModuleContinuation, so the module is selected
        /// only after that computation succeeds.
        /// </summary>
        [Serializable]
        internal sealed class SelectModuleBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public Guid mid;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.SelectModuleContinuation(this.@this, this.mid));
            }
        }

        /// <summary>
        /// Stateless final step that completes the activation successfully with unit. Because it
        /// holds no state, one shared Instance is reused.
        /// </summary>
        [Serializable]
        internal sealed class CompletedStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode()]
            internal CompletedStep()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
            }

            internal static readonly CodeGraph.CompletedStep Instance = new CodeGraph.CompletedStep();
        }

        /// <summary>
        /// Ignores its input and returns an async that finishes immediately through CompletedStep;
        /// shared as a single Instance.
        /// </summary>
        [Serializable]
        internal sealed class CompletedContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode()]
            internal CompletedContinuation()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(CodeGraph.CompletedStep.Instance);
            }

            internal static readonly CodeGraph.CompletedContinuation Instance = new CodeGraph.CompletedContinuation();
        }

        /// <summary>
        /// Runs the navigator's GoToAsync computation, then ends through CompletedContinuation, so
        /// the workflow's result is unit whatever follows.
        /// </summary>
        [Serializable]
        internal sealed class GoToBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode()]
            internal GoToBindStep(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, CodeGraph.CompletedContinuation.Instance);
            }
        }

        [Serializable]
        internal sealed partial class GoToContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public Link link;

            /// <summary>
            /// Converts the stored link into a navigation target with
            /// Links.CodeGraph.ToNavigationTarget and runs GoToAsync through GoToBindStep.
            /// GoToAsync is called only inside this continuation, so navigation starts after the
            /// preceding computation.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                var goTo = this.@this.workspace.Navigator.GoToAsync(Links.CodeGraph.ToNavigationTarget(this.link));
                return AsyncPrimitives.MakeAsync<Unit>(new CodeGraph.GoToBindStep(goTo));
            }
        }

        /// <summary>
        /// Runs its computation first and only then builds GoToContinuation for the stored link. If
        /// the computation throws, no navigation is attempted.
        /// </summary>
        [Serializable]
        internal sealed class GoToLinkBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ActiveCodeGraphServiceViewModel @this;

            public Link link;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, this.computation, new CodeGraph.GoToContinuation(this.@this, this.link));
            }
        }

        [Serializable]
        internal sealed partial class FinalStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// FinalStep holds no fields, so it is built without arguments.
            /// </summary>
            [DebuggerNonUserCode()]
            internal FinalStep()
            {
            }
        }
    }
}
