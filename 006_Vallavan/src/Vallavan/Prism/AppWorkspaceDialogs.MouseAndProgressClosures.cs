/*
 * Builds UI glue and an asynchronous save pipeline for workspace dialogs out of FSharpFunc
 * subclasses and small adapter classes. The adapters turn curried F# callbacks into event handlers
 * and parameterless actions. SaveOperation is where the save pipeline starts: it titles an
 * OperationViewModel and routes ProgressInfo reports through OperationProgress onto the window's
 * dispatcher. It then wraps RunSave in a try-with handled by HandleSaveException and binds a
 * success notification after it. RunSave calls the supplied save function and drains the async
 * sequence it returns, so the save counts as finished only when that sequence ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Workspace;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Controls;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        /// <summary>
        /// Adapts a curried F# callback taking the sender and then the event args into a method
        /// with the two-argument shape that
        /// EventHandler&lt;ObjectUnderMouseCursorChangedEventArgs&gt; needs.
        /// </summary>
        [Serializable]
        internal sealed class ObjectUnderMouseCursorHandler
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback;

            public ObjectUnderMouseCursorHandler(FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            /// <summary>
            /// InvokeFast applies both curried arguments in one call when the callback supports
            /// that, instead of building an intermediate partial function. The Unit result is
            /// discarded, because event handlers return void.
            /// </summary>
            internal void Invoke(object delegateArg0, ObjectUnderMouseCursorChangedEventArgs delegateArg1)
            {

                FSharpFunc<object, ObjectUnderMouseCursorChangedEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }
        /// <summary>
        /// An F# function value mapping a curried callback to an EventHandler. Each Invoke wraps
        /// the callback in a new ObjectUnderMouseCursorHandler, so two calls with the same callback
        /// give delegates that are not equal. Unsubscribing therefore needs the exact delegate that
        /// was returned.
        /// </summary>
        [Serializable]
        internal sealed class CreateObjectUnderMouseCursorHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>>, EventHandler<ObjectUnderMouseCursorChangedEventArgs>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal CreateObjectUnderMouseCursorHandler()
            {
            }
            public override EventHandler<ObjectUnderMouseCursorChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback)
            {
                return new EventHandler<ObjectUnderMouseCursorChangedEventArgs>(new ObjectUnderMouseCursorHandler(callback).Invoke);
            }

            /// <summary>
            /// Shared instance created once by the static constructor; the closure captures
            /// nothing, so one instance serves every caller.
            /// </summary>
            internal static readonly CreateObjectUnderMouseCursorHandler Instance;
            static CreateObjectUnderMouseCursorHandler()
            {
                CreateObjectUnderMouseCursorHandler.Instance = new CreateObjectUnderMouseCursorHandler();
            }
        }
        /// <summary>
        /// Closure that forwards the event args to the captured ExploreTableRelationsViewModel; the
        /// sender is not part of its input.
        /// </summary>
        [Serializable]
        internal sealed class GraphObjectUnderMouseCursorChanged : FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>
        {
            public Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel graphViewModel;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GraphObjectUnderMouseCursorChanged(Vallavan.Prism.ViewModel.ExploreTableRelationsViewModel graphViewModel)
            {

                this.graphViewModel = graphViewModel;
            }
            public override Unit Invoke(ObjectUnderMouseCursorChangedEventArgs e)
            {
                graphViewModel.GViewerObjectUnderMouseCursorChanged(e);
                // In compiled F#, a Unit value is represented as null, so null is the normal
                // return here.
                return null!;
            }
        }

        /// <summary>
        /// Wraps an F# unit-to-unit function so it can be bound to a parameterless Action or
        /// similar delegate.
        /// </summary>
        [Serializable]
        internal sealed class ActionInvoker
        {
            public FSharpFunc<Unit, Unit> action;
            public ActionInvoker(FSharpFunc<Unit, Unit> action)
            {
                this.action = action;
            }
            internal void Invoke()
            {
                // Null is passed as the F# Unit argument.
                this.action.Invoke(null!);
            }
        }
        /// <summary>
        /// Holds one ProgressInfo snapshot together with its target view model, so the copy can run
        /// later on the dispatcher thread. Each report gets its own instance, which means a later
        /// report cannot overwrite an earlier one that is still queued.
        /// </summary>
        [Serializable]
        internal sealed class ProgressUpdate
        {
            public OperationViewModel op;
            public ProgressInfo info;
            public ProgressUpdate(OperationViewModel op, ProgressInfo info)
            {
                this.op = op;
                this.info = info;
            }
            /// <summary>
            /// Title goes to DetailTitle, and Progress is copied unchanged. GeneralTitle is set
            /// separately by SaveOperation and is left alone here.
            /// </summary>
            internal void Invoke()
            {
                op.DetailTitle = info.Title;
                op.Progress = info.Progress;
            }
        }
        /// <summary>
        /// IProgress implementation handed to the save function by RunSave. It captures the dialog
        /// context for its window and the OperationViewModel that shows progress.
        /// </summary>
        [Serializable]
        internal sealed class OperationProgress : System.IProgress<ProgressInfo>
        {
            public AppWorkspaceDialogContext ctx;
            public OperationViewModel op;
            public OperationProgress(AppWorkspaceDialogContext ctx, OperationViewModel op)
            {
                this.ctx = ctx;
                this.op = op;
            }
            void System.IProgress<ProgressInfo>.Report(ProgressInfo info)
            {
                // Report can be called from whatever thread the save runs on, so the view-model
                // update is queued onto the dispatcher that owns window rather than applied here.
                // BeginInvoke does not wait, so the save is never held up by the UI thread. The
                // returned operation is dropped. Reports queued at the same priority run in the
                // order they were made, so the last report shown is the last one sent.
                DispatcherOperation dispatcherOperation = ((DispatcherObject)ctx.window).Dispatcher.BeginInvoke(new Action(new ProgressUpdate(op, info).Invoke), Array.Empty<object>());
            }
        }
        /// <summary>
        /// Per-item callback that discards each element; AsyncSeq.iter uses it to pull a sequence
        /// to its end purely for its side effects.
        /// </summary>
        [Serializable]
        internal sealed class IgnoreItem<TItem> : FSharpFunc<TItem, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal IgnoreItem()
            {
            }
            public override Unit Invoke(TItem _arg1)
            {
                return null!;
            }

            /// <summary>
            /// Static fields are per closed generic type, so each TItem gets its own single
            /// instance.
            /// </summary>
            internal static readonly IgnoreItem<TItem> Instance;
            static IgnoreItem()
            {
                IgnoreItem<TItem>.Instance = new IgnoreItem<TItem>();
            }
        }
        /// <summary>
        /// Async body that completes straight away with the Unit result, without any asynchronous
        /// wait.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnit()
            {
            }
            /// <summary>
            /// Success hands the Unit result to the activation's continuation, so any work bound
            /// after this one runs next.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null!);
            }

            internal static readonly ReturnUnit Instance;
            static ReturnUnit()
            {
                ReturnUnit.Instance = new ReturnUnit();
            }
        }
        /// <summary>
        /// Binder that ignores its Unit input and returns an async that completes at once. It is
        /// used as the step after the sequence has been drained.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnitAsync()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg1)
            {
                return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
            }

            internal static readonly ReturnUnitAsync Instance;
            static ReturnUnitAsync()
            {
                ReturnUnitAsync.Instance = new ReturnUnitAsync();
            }
        }
        /// <summary>
        /// Async body that runs computation and then passes its Unit result to binder, running
        /// whatever async the binder returns.
        /// </summary>
        [Serializable]
        internal sealed class IterateThenReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [System.Diagnostics.DebuggerNonUserCode]
            internal IterateThenReturn(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Starts the caller-supplied save and waits for the async sequence it produces. The save
        /// function only builds the sequence, and nothing happens in it until the sequence is
        /// iterated. SaveOperation places this behind Delay, so the save function is not called
        /// until the async runs.
        /// </summary>
        [Serializable]
        internal sealed class RunSave<TSequence, TItem> : FSharpFunc<Unit, FSharpAsync<Unit>>
        where TSequence : System.Collections.Generic.IAsyncEnumerable<TItem>
        {
            public AppWorkspaceDialogContext ctx;
            /// <summary>
            /// Curried as a single tupled argument; the returned TSequence is expected to do its
            /// work as it is enumerated.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<IApp, global::System.IO.FileInfo, ObjectStore, WorkspaceSymbolIndex, System.IProgress<ProgressInfo>>, TSequence> save;
            public System.IO.FileInfo fileInfo;
            public System.IProgress<ProgressInfo> progress;
            [System.Diagnostics.DebuggerNonUserCode]
            internal RunSave(AppWorkspaceDialogContext ctx, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<IApp, global::System.IO.FileInfo, ObjectStore, WorkspaceSymbolIndex, System.IProgress<ProgressInfo>>, TSequence> save, System.IO.FileInfo fileInfo, System.IProgress<ProgressInfo> progress)
            {
                this.ctx = ctx;
                this.save = save;
                this.fileInfo = fileInfo;
                this.progress = progress;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The arguments go to save as one 5-tuple in this fixed order: application, target
                // file, objectStore, symbol index and the progress sink.
                TSequence arg00 = this.save.Invoke(Tuple.Create<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>(ctx.workspace.Application, fileInfo, ctx.objectStore, ctx.workspace.SymbolIndex, progress));
                // Iterates the whole sequence and discards every item. An exception raised during
                // enumeration surfaces from this async, where the enclosing TrySave can catch it.
                FSharpAsync<Unit> arg01 = global::FSharp.Control.AsyncSeq.iter<TItem>(AppWorkspaceDialogs.IgnoreItem<TItem>.Instance, (System.Collections.Generic.IAsyncEnumerable<TItem>)(object)arg00);
                FSharpFunc<Unit, FSharpAsync<Unit>> arg10 = ReturnUnitAsync.Instance;
                // Sequencing the drain with ReturnUnitAsync makes the result complete only after
                // the last item has been consumed.
                return AsyncPrimitives.MakeAsync<Unit>(new IterateThenReturn(arg01, arg10));
            }
        }
        /// <summary>
        /// Closure that shows an error toast naming the subject, the target path and the exception
        /// message.
        /// </summary>
        [Serializable]
        internal sealed class ToastSaveFailed : FSharpFunc<Unit, Unit>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public FileInfo fileInfo;
            public Exception ex;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ToastSaveFailed(AppWorkspaceDialogContext ctx, string subject, FileInfo fileInfo, Exception ex)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.fileInfo = fileInfo;
                this.ex = ex;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                // The format string fills its three %P() holes in order from the object array:
                // subject, fileInfo.FullName, then ex.Message. For example, subject "graph" with
                // file C:\a.dgml gives "graph could not be saved to file C:\a.dgml: " followed by
                // the message.
                ctx.workspace.Application.Toast($"Save {subject} failed", PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string, string>>("%P() could not be saved to file %P(): %P()", new object[] { subject, fileInfo.FullName, ex.Message }, null)), MessageBoxImage.Hand);
                return null!;
            }
        }
        /// <summary>
        /// Async step that rethrows a captured exception when it is run.
        /// </summary>
        [Serializable]
        internal sealed class RethrowException : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Exception ex;
            [System.Diagnostics.DebuggerNonUserCode]
            internal RethrowException(Exception ex)
            {
                this.ex = ex;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // ExceptionDispatchInfo.Throw keeps the exception's original stack trace, unlike
                // "throw ex". It does not return, so the following line only satisfies the return
                // type.
                ExceptionDispatchInfo.Throw(this.ex);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Binder that ignores its Unit input and returns a stored computation. Paired with
        /// BindComputation, it runs two asyncs one after the other.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ContinueWithComputation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {

                return this.computation2;
            }
        }
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [System.Diagnostics.DebuggerNonUserCode]
            internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs computation1 to completion and only then calls part2, so computation2
                // starts after computation1 has finished normally. An exception from computation1
                // skips part2.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }
        /// <summary>
        /// Exception filter for TrySave; whichever exception it receives, the save's subject and
        /// file travel with it into dqt.
        /// </summary>
        [Serializable]
        internal sealed class HandleSaveException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public FileInfo fileInfo;
            [System.Diagnostics.DebuggerNonUserCode]
            internal HandleSaveException(AppWorkspaceDialogContext ctx, string subject, FileInfo fileInfo)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.fileInfo = fileInfo;
            }
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
            {
                // Some marks the exception as handled by this handler in every case, so no
                // exception type is passed on unhandled at this point. The async built by dqt
                // replaces the failed computation.
                return FSharpOption<FSharpAsync<Unit>>.Some(AppWorkspaceDialogs.dqt(ctx, subject, fileInfo, x));
            }
        }
        /// <summary>
        /// Async body that runs the delayed save inside an F# try-with.
        /// </summary>
        [Serializable]
        internal sealed class TrySave : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public FileInfo fileInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [System.Diagnostics.DebuggerNonUserCode]
            internal TrySave(AppWorkspaceDialogContext ctx, string subject, FileInfo fileInfo, FSharpAsync<Unit> computation)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.fileInfo = fileInfo;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // When computation throws, HandleSaveException picks the replacement async, and
                // that async's outcome becomes the outcome of this step.
                return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new HandleSaveException(ctx, subject, fileInfo));
            }
        }
        /// <summary>
        /// Closure that shows an information toast saying the subject was saved to the file's full
        /// path.
        /// </summary>
        [Serializable]
        internal sealed class ToastSaveSucceeded : FSharpFunc<Unit, Unit>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public FileInfo fileInfo;
            [System.Diagnostics.DebuggerNonUserCode]
            internal ToastSaveSucceeded(AppWorkspaceDialogContext ctx, string subject, FileInfo fileInfo)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.fileInfo = fileInfo;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                ctx.workspace.Application.Toast("Save " + subject!, subject + " saved to file " + fileInfo.FullName, MessageBoxImage.Asterisk);
                return null!;
            }
        }
        /// <summary>
        /// Async step run after the guarded save. It hands the success toast to dqs together with
        /// the context, then completes immediately.
        /// </summary>
        [Serializable]
        internal sealed class NotifySaveSucceeded : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public FileInfo fileInfo;
            [System.Diagnostics.DebuggerNonUserCode]
            internal NotifySaveSucceeded(AppWorkspaceDialogContext ctx, string subject, FileInfo fileInfo)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.fileInfo = fileInfo;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                AppWorkspaceDialogs.dqs(ctx, new ToastSaveSucceeded(ctx, subject, fileInfo));
                // Zero is an async that does nothing and yields Unit, so this step's completion
                // does not wait for the toast.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Binder that ignores its Unit input and returns the notification computation that was
        /// stored in it.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithNotification : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ContinueWithNotification(FSharpAsync<Unit> computation2)
            {

                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {

                return this.computation2;
            }
        }
        /// <summary>
        /// Runs the guarded save first and then the notification, using the same Bind shape as
        /// BindComputation.
        /// </summary>
        [Serializable]
        internal sealed class BindNotification : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [System.Diagnostics.DebuggerNonUserCode]
            internal BindNotification(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }
        /// <summary>
        /// Entry closure for one save. Invoking it sets the operation's title at once and returns
        /// an async that has not started yet. When run, that async performs the save with progress
        /// reporting, handles failures through dqt and then runs the success notification.
        /// </summary>
        [Serializable]
        internal sealed class SaveOperation<TSequence, TItem> : FSharpFunc<Unit, FSharpAsync<Unit>>
         where TSequence : System.Collections.Generic.IAsyncEnumerable<TItem>
        {
            public AppWorkspaceDialogContext ctx;
            public string subject;
            public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<IApp, global::System.IO.FileInfo, ObjectStore, WorkspaceSymbolIndex, System.IProgress<ProgressInfo>>, TSequence> save;
            public FileInfo fileInfo;
            public OperationViewModel op;
            [System.Diagnostics.DebuggerNonUserCode]
            internal SaveOperation(AppWorkspaceDialogContext ctx, string subject, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<IApp, global::System.IO.FileInfo, ObjectStore, WorkspaceSymbolIndex, System.IProgress<ProgressInfo>>, TSequence> save, FileInfo fileInfo, OperationViewModel op)
            {
                this.ctx = ctx;
                this.subject = subject;
                this.save = save;
                this.fileInfo = fileInfo;
                this.op = op;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {

                // Set immediately when this closure is invoked, before the returned async has
                // begun running.
                op.GeneralTitle = "Saving " + subject!;
                // A single progress sink per save, bound to the window's dispatcher and to this
                // operation's view model.
                System.IProgress<ProgressInfo> arg00 = new AppWorkspaceDialogs.OperationProgress(ctx, op);
                FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RunSave<TSequence, TItem>(ctx, save, fileInfo, arg00));
                // At this point computation2 holds the delayed save, and it is captured into
                // TrySave before the variable is reused below.
                FSharpAsync<Unit> computation1 = AsyncPrimitives.MakeAsync<Unit>(new TrySave(ctx, subject, fileInfo, computation2));
                // Reassigning computation2 does not affect TrySave, which already holds the save
                // computation.
                computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NotifySaveSucceeded(ctx, subject, fileInfo));
                var arg10 = new ContinueWithNotification(computation2);
                // Bind runs the notification only after computation1 completes without an
                // exception. That includes a failed save whose replacement async from dqt
                // completes normally. If the replacement throws instead, the notification is
                // skipped.
                return AsyncPrimitives.MakeAsync<Unit>(new BindNotification(computation1, arg10));
            }
        }
    }
}
