/*
 * Function objects behind the feedback dialog and the full-graph feedback panel. They cover
 * command handlers that change FeedbackViewModel and FullGraphFeedbackViewModel state, async send
 * and save pipelines, and adapters that read settings, files, the clipboard, logs and workspaces.
 * A send runs as nested layers: a traced span, then a try/finally that clears the sending flag,
 * then a try/with that turns failures into a message, and inside those the service call and the
 * after-success steps. Saving as an e-mail asks for a target file and writes the message to it. A
 * separate compensation step disposes the file stream whether the write succeeds, fails or is
 * cancelled. The static constructor fills the kind options, assigns each view model's trace and
 * then publishes an init stage, which the send bodies check before using the trace.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Helpers;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Services;
using Vallavan.Services.Feedback;
using Vallavan.Services.FeatureTelemetry;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
using static Vallavan.Prism.ReportedFailures;
using Vallavan.Basis.Application;
using static Vallavan.Services.Feedback.FeedbackClient;

namespace Vallavan.Prism.ViewModel.Closures
{
	/// <summary>
	/// Holds the shared kind options and the function objects. Each object carries only what it
	/// captures: a view model, a service context, or pieces of an async pipeline.
	/// </summary>
	internal static class Feedback
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly long initMarker;

		/// <summary>
		/// The options the dialog offers, in the order Problem, Idea, Question, Praise. Each entry
		/// pairs a FeedbackKind with a label, an icon glyph, a prompt and a hint text.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpList<FeedbackKindOption> kindOptions;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int initState;

		static Feedback()
		{
			initMarker = 7496928L / 4L;
			// The nested Cons calls build the list front to back, so the outermost option is the
			// head. Adding a kind means adding one more Cons layer before Empty, at the position
			// it should appear.
			kindOptions =
				FSharpList<FeedbackKindOption>.Cons(
					new FeedbackKindOption(FeedbackKind.Problem, "Problem", "\uEBE8", "What happened?", "What you did, what you expected, and what you saw instead. Steps to reproduce help most."),
					FSharpList<FeedbackKindOption>.Cons(
						new FeedbackKindOption(FeedbackKind.Idea, "Idea", "\uEA80", "What would you like Prism to do?", "The task you're trying to get done, and how Prism could help with it."),
						FSharpList<FeedbackKindOption>.Cons(new FeedbackKindOption(FeedbackKind.Question, "Question", "\uE897", "What would you like to know?", "Ask about a feature, a result you didn't expect, or how to get something done."),
								FSharpList<FeedbackKindOption>.Cons(new FeedbackKindOption(FeedbackKind.Praise, "Praise", "\uEB51", "What's working well for you?", "Tell us what you like, so we keep it that way."), FSharpList<FeedbackKindOption>.Empty))));
			// The trace is assigned before the stage is published. Volatile.Write keeps that order
			// visible to other threads, so a send body that reads stage 2 also sees a non-null
			// trace.
			FeedbackViewModel.trace = new Trace<FeedbackViewModel>(PrismActivitySources.activitySource);
			Volatile.Write(ref FeedbackViewModel.initStage, 2);
			// The full-graph model publishes stage 1, and its send body checks against 1, not 2.
			// Changing either number means changing the matching check in FullGraphSendAsyncBody.
			FullGraphFeedbackViewModel.trace = new Trace<FullGraphFeedbackViewModel>(PrismActivitySources.activitySource);
			Volatile.Write(ref FullGraphFeedbackViewModel.initStage, 1);
		}

		/// <summary>
		/// Command handler that ignores its parameter and turns IncludeLogFile off through the
		/// property setter. The F# Unit value is null at runtime, so every Unit-returning Invoke in
		/// this class ends with return null.
		/// </summary>
		[Serializable]
		internal sealed class ExcludeLogFile : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.IncludeLogFile = false;
				return null;
			}
		}

		/// <summary>
		/// Counterpart of ExcludeLogFile; turns IncludeLogFile back on through the same property.
		/// </summary>
		[Serializable]
		internal sealed class IncludeLogFile : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.IncludeLogFile = true;
				return null;
			}
		}

		/// <summary>
		/// Forwards to the OpenLog service entry with the Unit value. The view model is captured
		/// through the constructor here rather than through a field set afterwards.
		/// </summary>
		[Serializable]
		internal sealed class OpenLog : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @_;

			[DebuggerNonUserCode]
			internal OpenLog(FeedbackViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(object _)
			{
				return this.@_.services.OpenLog.Invoke(null);
			}
		}

		/// <summary>
		/// Asks the ChooseFile service for a path. None arrives as null in F# option form, and in
		/// that case AttachmentFilePath keeps its previous value.
		/// </summary>
		[Serializable]
		internal sealed class PickAttachment : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				FSharpOption<string> chosen = this.@this.services.ChooseFile.Invoke(null);

				if (chosen is null)
				{
				}
				else
				{
					FSharpOption<string> some = chosen;

					// Only a chosen path replaces the current attachment, and it goes through the
					// property setter so any change handling on AttachmentFilePath runs.
					this.@this.AttachmentFilePath = some.Value;

					return null;
				}

				return null;
			}
		}

		/// <summary>
		/// Stateless existence check shared through Instance. File.Exists returns false for null,
		/// empty or inaccessible paths rather than throwing, so callers get a plain false in those
		/// cases.
		/// </summary>
		[Serializable]
		internal sealed class FileExists : FSharpFunc<string, bool>
		{
			[DebuggerNonUserCode]
			internal FileExists()
			{
			}

			public override bool Invoke(string path)
			{
				return File.Exists(path);
			}

			internal static readonly FileExists Instance = new FileExists();
		}

		/// <summary>
		/// Drops the attachment by setting the path property to an empty string, through the setter
		/// like PickAttachment.
		/// </summary>
		[Serializable]
		internal sealed class ClearAttachment : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.AttachmentFilePath = "";
				return null;
			}
		}

		/// <summary>
		/// Clears the screenshot bytes, its thumbnail and its description together, then makes one
		/// NotifyScreenshot call.
		/// </summary>
		[Serializable]
		internal sealed class ClearScreenshot : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.screenshot = null;
				this.@this.screenshotThumbnail = null;
				this.@this.screenshotDescription = "";
				// The three fields above are written directly, bypassing any setter, so this call
				// is what lets bindings see the cleared screenshot.
				this.@this.NotifyScreenshot();

				return null;
			}
		}

		/// <summary>
		/// Passes the view model's diagnostics field to the OpenDiagnostics service. The field is
		/// read at click time, so the value current then is what gets opened.
		/// </summary>
		[Serializable]
		internal sealed class ViewDiagnostics : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @_;

			[DebuggerNonUserCode]
			internal ViewDiagnostics(FeedbackViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(object _)
			{
				return this.@_.services.OpenDiagnostics.Invoke(this.@_.diagnostics);
			}
		}

		/// <summary>
		/// Command pair that turns IncludeDiagnostics off (here) and on (below) through the
		/// property setter.
		/// </summary>
		[Serializable]
		internal sealed class ExcludeDiagnostics : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.IncludeDiagnostics = false;
				return null;
			}
		}

		[Serializable]
		internal sealed class IncludeDiagnostics : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.IncludeDiagnostics = true;
				return null;
			}
		}

		/// <summary>
		/// Stateless formatter shared through Instance; delegates one WorkspaceSummary to
		/// FeedbackDialog.workspaceLine.
		/// </summary>
		[Serializable]
		internal sealed class WorkspaceLine : FSharpFunc<WorkspaceSummary, string>
		{
			[DebuggerNonUserCode]
			internal WorkspaceLine()
			{
			}

			public override string Invoke(WorkspaceSummary workspace)
			{
				return FeedbackDialog.workspaceLine(workspace);
			}

			internal static readonly WorkspaceLine Instance = new WorkspaceLine();
		}

		/// <summary>
		/// Forwards to the EmailUs service entry with the Unit value.
		/// </summary>
		[Serializable]
		internal sealed class OpenMailClient : FSharpFunc<object, Unit>
		{
			public FeedbackViewModel @_;

			[DebuggerNonUserCode]
			internal OpenMailClient(FeedbackViewModel @_)
			{
				this.@_ = @_;
			}

			public override Unit Invoke(object _)
			{
				return this.@_.services.EmailUs.Invoke(null);
			}
		}

		/// <summary>
		/// First step of the send pipeline, run when the delayed SendAsync computation starts. It
		/// checks the init stage and opens an info span named SendAsync. It hands that span to
		/// Using, so the span is disposed when the whole send completes, fails or is cancelled.
		/// </summary>
		[Serializable]
		internal sealed class SendAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				// A stage below 2 means the static constructor has not yet published the trace.
				// FailStaticInit is called instead of going on to read a trace that may still be
				// null.
				if (Volatile.Read(ref FeedbackViewModel.initStage) < 2)
				{
					FailStaticInit();
				}
				else
				{
				}

				Activity span = FeedbackViewModel.trace.Info("SendAsync");

				return DefaultAsyncBuilder.Using<Activity, Unit>(span, new SendWithSpan(this.@this));
			}
		}

		/// <summary>
		/// Clears any earlier error and raises the sending flag before the body is built. The view
		/// then shows the busy state and no stale message while the send runs.
		/// </summary>
		[Serializable]
		internal sealed class SendWithSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			internal SendWithSpan(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				this.@this.SetSendError("");
				this.@this.SetSending(true);

				// The layers nest as SendTryFinally around SendGuarded, which puts SendTryWith
				// around SendFeedback. Because the finally is outermost, the flag is reset only
				// after the error handler has set its message.
				FSharpAsync<Unit> body = DefaultAsyncBuilder.Delay<Unit>(new SendGuarded(this.@this, span));

				return AsyncPrimitives.MakeAsync<Unit>(new SendTryFinally(this.@this, body));
			}
		}

		/// <summary>
		/// ResetSending runs on success, after a handled error and on cancellation, so
		/// SetSending(true) is always matched by SetSending(false).
		/// </summary>
		[Serializable]
		internal sealed class SendTryFinally : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal SendTryFinally(FeedbackViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
			public FeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, new ResetSending(this.@this));
			}
		}

		/// <summary>
		/// Always returns Some, so every exception is caught and the async completes normally.
		/// AfterSent is then skipped, which leaves the window open with the text the user wrote.
		/// </summary>
		[Serializable]
		internal sealed class SendErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			internal SendErrorHandler(FeedbackViewModel @this, Activity span) { this.@this = @this; this.span = span; }
			public FeedbackViewModel @this;

			public Activity span;

			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
			{
				FSharpAsync<Unit> handled;

				// A size rejection is only recorded on the span, not passed to LogError. Its
				// message asks the user to remove an attachment and send again.
				if (x is FeedbackSizeExceededException)
				{
					OTelExtensions.RecordException(span, x);
					this.@this.SetSendError("Your feedback is larger than the service accepts. Remove an attachment, then send again.");

					handled = DefaultAsyncBuilder.Zero();
				}
				else
				{
					// Any other failure is recorded on the span and also logged through the
					// LogError service. Its message offers saving as an e-mail as the fallback.
					OTelExtensions.RecordException(span, x);
					FSharpFunc<Exception, string>.InvokeFast<Unit>(this.@this.services.LogError, x, "Error sending feedback");
					this.@this.SetSendError("Couldn't send your feedback. Your text is kept: try again, or save it as an e-mail and send it yourself.");

					handled = DefaultAsyncBuilder.Zero();
				}

				return FSharpOption<FSharpAsync<Unit>>.Some(handled);
			}
		}

		/// <summary>
		/// Wraps the delayed SendFeedback body in try/with. It carries the span so the handler can
		/// record the exception on the activity that is still open.
		/// </summary>
		[Serializable]
		internal sealed class SendTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal SendTryWith(FeedbackViewModel @this, Activity span, FSharpAsync<Unit> computation) { this.@this = @this; this.span = span; this.computation = computation; }
			public FeedbackViewModel @this;

			public Activity span;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new SendErrorHandler(this.@this, span));
			}
		}

		/// <summary>
		/// Delays SendFeedback so that GetFeedback and the Send call run only when the guarded
		/// computation starts, inside the try/with. An exception thrown by either is therefore
		/// caught by SendErrorHandler.
		/// </summary>
		[Serializable]
		internal sealed class SendGuarded : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal SendGuarded(FeedbackViewModel @this, Activity span) { this.@this = @this; this.span = span; }
			public FeedbackViewModel @this;

			public Activity span;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> body = DefaultAsyncBuilder.Delay<Unit>(new SendFeedback(this.@this));

				return AsyncPrimitives.MakeAsync<Unit>(new SendTryWith(this.@this, span, body));
			}
		}

		/// <summary>
		/// Runs only after Send completes without an exception. Remember is called before
		/// CloseWindow, and Thank comes last, after the window is closed.
		/// </summary>
		[Serializable]
		internal sealed class AfterSent : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal AfterSent(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.Remember();
				this.@this.CloseWindow();
				this.@this.services.Thank.Invoke(null);

				return DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Binds the Send computation to AfterSent, so the after-success steps wait for the service
		/// call to finish.
		/// </summary>
		[Serializable]
		internal sealed class BindSent : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal BindSent(FeedbackViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
			public FeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new AfterSent(this.@this));
			}
		}

		/// <summary>
		/// Takes a snapshot of the form with GetFeedback once, when the send starts. Edits made
		/// while the send is running are not in the message that goes out.
		/// </summary>
		[Serializable]
		internal sealed class SendFeedback : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal SendFeedback(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> send = this.@this.services.Send.Invoke(this.@this.GetFeedback());

				return AsyncPrimitives.MakeAsync<Unit>(new BindSent(this.@this, send));
			}
		}

		/// <summary>
		/// Finally step of the send pipeline; lowers the sending flag on every outcome.
		/// </summary>
		[Serializable]
		internal sealed class ResetSending : FSharpFunc<Unit, Unit>
		{
			internal ResetSending(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override Unit Invoke(Unit _)
			{
				this.@this.SetSending(false);

				return null;
			}
		}

		/// <summary>
		/// Command delegate. The parameter is ignored and each call builds a fresh SendAsync
		/// computation.
		/// </summary>
		[Serializable]
		internal sealed class SendCommand : FSharpFunc<object, FSharpAsync<Unit>>
		{
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(object _)
			{
				return this.@this.SendAsync();
			}
		}

		/// <summary>
		/// Reads CanSend on every query, so the command's enabled state follows the view model's
		/// current value.
		/// </summary>
		[Serializable]
		internal sealed class CanSendCommand : FSharpFunc<object, bool>
		{
			public FeedbackViewModel @this;

			public override bool Invoke(object _)
			{
				return this.@this.CanSend;
			}
		}

		/// <summary>
		/// Delays the guarded save so nothing runs, the save dialog included, until the command's
		/// async is started.
		/// </summary>
		[Serializable]
		internal sealed class SaveAsEmailCommand : FSharpFunc<object, FSharpAsync<Unit>>
		{
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(object _)
			{
				return DefaultAsyncBuilder.Delay<Unit>(new SaveGuarded(this.@this));
			}
		}

		/// <summary>
		/// Every save failure is logged and shown with the exception's Message appended to a fixed
		/// prefix. Returning Some swallows it, so AfterSaved is skipped and the window stays open.
		/// Unlike sending, there is no span to record on and no sending flag to reset.
		/// </summary>
		[Serializable]
		internal sealed class SaveErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			internal SaveErrorHandler(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				FSharpFunc<Exception, string>.InvokeFast<Unit>(this.@this.services.LogError, ex, "Error saving feedback as an e-mail");
				this.@this.SetSendError("Couldn't save the e-mail. " + ex.Message);

				return FSharpOption<FSharpAsync<Unit>>.Some(DefaultAsyncBuilder.Zero());
			}
		}

		/// <summary>
		/// Wraps the delayed SaveFeedback body in try/with with SaveErrorHandler, so failures in
		/// GetFeedback, the dialog or the write all reach the handler.
		/// </summary>
		[Serializable]
		internal sealed class SaveTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal SaveTryWith(FeedbackViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
			public FeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new SaveErrorHandler(this.@this));
			}
		}

		/// <summary>
		/// Delays SaveFeedback so its work starts inside the try/with built by SaveTryWith.
		/// </summary>
		[Serializable]
		internal sealed class SaveGuarded : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal SaveGuarded(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> body = DefaultAsyncBuilder.Delay<Unit>(new SaveFeedback(this.@this));

				return AsyncPrimitives.MakeAsync<Unit>(new SaveTryWith(this.@this, body));
			}
		}

		/// <summary>
		/// Gets None when the user cancelled the save dialog, and then leaves the form as it is.
		/// Some carries the saved file's name; the view model then remembers, closes and reports
		/// Saved with that name, in that order.
		/// </summary>
		[Serializable]
		internal sealed class AfterSaved : FSharpFunc<FSharpOption<string>, FSharpAsync<Unit>>
		{
			internal AfterSaved(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(FSharpOption<string> saved)
			{
				if (saved is null)
				{
				}
				else
				{
					FSharpOption<string> some = saved;
					string filePath = some.Value;

					this.@this.Remember();
					this.@this.CloseWindow();
					this.@this.services.Saved.Invoke(filePath);

					return DefaultAsyncBuilder.Zero();
				}

				return DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Binds the SaveEml computation to AfterSaved, passing the optional file name on.
		/// </summary>
		[Serializable]
		internal sealed class BindSaved : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal BindSaved(FeedbackViewModel @this, FSharpAsync<FSharpOption<string>> computation) { this.@this = @this; this.computation = computation; }
			public FeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<FSharpOption<string>> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, FSharpOption<string>>(ctxt, computation, new AfterSaved(this.@this));
			}
		}

		/// <summary>
		/// Takes a snapshot of the form with GetFeedback when the save starts and passes it to the
		/// SaveEml service.
		/// </summary>
		[Serializable]
		internal sealed class SaveFeedback : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal SaveFeedback(FeedbackViewModel @this) { this.@this = @this; }
			public FeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<FSharpOption<string>> save = this.@this.services.SaveEml.Invoke(this.@this.GetFeedback());

				return AsyncPrimitives.MakeAsync<Unit>(new BindSaved(this.@this, save));
			}
		}

		/// <summary>
		/// Reads the shared value on every call instead of capturing it, so the dialog sees the
		/// failure most recently recorded when it asks.
		/// </summary>
		[Serializable]
		internal sealed class LastError : FSharpFunc<Unit, FSharpOption<RecordedFailure>>
		{
			[DebuggerNonUserCode]
			internal LastError()
			{
			}

			public override FSharpOption<RecordedFailure> Invoke(Unit _)
			{
				return ReportedFailures.lastError;
			}

			internal static readonly LastError Instance = new LastError();
		}

		/// <summary>
		/// Same as LastError, but for the last recorded load failure.
		/// </summary>
		[Serializable]
		internal sealed class LastLoadFailure : FSharpFunc<Unit, FSharpOption<RecordedFailure>>
		{
			[DebuggerNonUserCode]
			internal LastLoadFailure()
			{
			}

			public override FSharpOption<RecordedFailure> Invoke(Unit _)
			{
				return ReportedFailures.lastLoadFailure;
			}

			internal static readonly LastLoadFailure Instance = new LastLoadFailure();
		}

		/// <summary>
		/// Choose keeps only the workspaces that SummarizeWorkspace could describe. The result can
		/// therefore be shorter than Workspaces, and is empty when none succeed; it keeps the order
		/// of Workspaces.
		/// </summary>
		[Serializable]
		internal sealed class WorkspaceSummaries : FSharpFunc<Unit, FSharpList<WorkspaceSummary>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal WorkspaceSummaries(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpList<WorkspaceSummary> Invoke(Unit _)
			{
				return ListModule.Choose<IMemorySafeWorkspaceService, WorkspaceSummary>(new SummarizeWorkspace(context), context.Workspaces);
			}
		}

		/// <summary>
		/// An exception while reading a workspace's source type or symbols is logged as a warning
		/// and becomes None. One failing workspace is dropped instead of aborting the whole summary
		/// list.
		/// </summary>
		[Serializable]
		internal sealed class SummarizeWorkspace : FSharpFunc<IMemorySafeWorkspaceService, FSharpOption<WorkspaceSummary>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal SummarizeWorkspace(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpOption<WorkspaceSummary> Invoke(IMemorySafeWorkspaceService ws)
			{
				try
				{
					return FSharpOption<WorkspaceSummary>.Some(FeedbackDialog.workspaceSummary(ws.WorkspaceSource.Type, ws.Symbols));
				}
				catch (Exception x)
				{
					context.Logger.Warning(x, "Could not summarize a workspace for feedback");

					return null;
				}
			}
		}

		/// <summary>
		/// Stateless adapter that returns the changed settings as name and value pairs from
		/// PrismSettings.Instance.
		/// </summary>
		[Serializable]
		internal sealed class ChangedSettings : FSharpFunc<Unit, FSharpList<Tuple<string, string>>>
		{
			[DebuggerNonUserCode]
			internal ChangedSettings()
			{
			}

			public override FSharpList<Tuple<string, string>> Invoke(Unit _)
			{
				return PrismSettings.Instance.ChangedSettings();
			}

			internal static readonly ChangedSettings Instance = new ChangedSettings();
		}

		/// <summary>
		/// Writes the JSON bytes to a fixed file in a "Prism feedback" folder under the temp path,
		/// then opens it through the shell.
		/// </summary>
		[Serializable]
		internal sealed class OpenDiagnosticsFile : FSharpFunc<byte[], Unit>
		{
			[DebuggerNonUserCode]
			internal OpenDiagnosticsFile()
			{
			}

			public override Unit Invoke(byte[] json)
			{
				DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Prism feedback"));

				// CreateDirectory does nothing if the folder already exists. WriteAllBytes
				// replaces any earlier diagnostics.json, so each call shows only the latest
				// diagnostics, and the object returned by openResourceProcess is disposed at once.
				string path = Path.Combine(folder.FullName, "diagnostics.json");

				File.WriteAllBytes(path, json);

				((Component)Shell.openResourceProcess(path)).Dispose();

				return null;
			}

			internal static readonly OpenDiagnosticsFile Instance = new OpenDiagnosticsFile();
		}

		/// <summary>
		/// Passes the fixed limit 500000 to LogService.LogTail and returns the bytes it yields
		/// unchanged.
		/// </summary>
		[Serializable]
		internal sealed class LogTail : FSharpFunc<Unit, byte[]>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal LogTail(IPrismService context)
			{
				this.context = context;
			}

			public override byte[] Invoke(Unit _)
			{
				return context.LogService.LogTail(500000);
			}
		}

		/// <summary>
		/// Asks the log service to open its log.
		/// </summary>
		[Serializable]
		internal sealed class OpenLogFile : FSharpFunc<Unit, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal OpenLogFile(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(Unit _)
			{
				context.LogService.OpenLog();
				return null;
			}
		}

		/// <summary>
		/// Returns None both when the clipboard holds no image and when the helper returns null for
		/// it, so callers see a single "no image" case. This uses the WPF Clipboard, which has to
		/// be called on an STA thread.
		/// </summary>
		[Serializable]
		internal sealed class ClipboardPng : FSharpFunc<Unit, FSharpOption<byte[]>>
		{
			[DebuggerNonUserCode]
			internal ClipboardPng()
			{
			}

			public override FSharpOption<byte[]> Invoke(Unit _)
			{
				if (Clipboard.ContainsImage())
				{
					byte[] png = ClipboardHelper.GetClipboardPng();

					if (png is null)
					{
						return null;
					}

					return FSharpOption<byte[]>.Some(png);
				}

				return null;
			}

			internal static readonly ClipboardPng Instance = new ClipboardPng();
		}

		/// <summary>
		/// A null FileInfo from the dialog means it was cancelled and becomes None; otherwise the
		/// file's full path is returned.
		/// </summary>
		[Serializable]
		internal sealed class ChooseAttachmentFile : FSharpFunc<Unit, FSharpOption<string>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal ChooseAttachmentFile(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpOption<string> Invoke(Unit _)
			{
				FSharpOption<FileInfo> chosen;

				FileInfo file = context.DialogService.OpenFileDialog("Attach a file to your feedback", "", "All files (*.*)|*.*", (string)null);

				FSharpOption<FileInfo> wrapped;

				if (file is null)
				{
					wrapped = null;
				}
				else
				{
					wrapped = FSharpOption<FileInfo>.Some(file);
				}

				chosen = wrapped;

				if (chosen is null)
				{
				}
				else
				{
					FSharpOption<FileInfo> some = chosen;

					file = some.Value;

					return FSharpOption<string>.Some(file.FullName);
				}

				return null;
			}
		}

		/// <summary>
		/// Delays the body, so the save dialog opens only when the returned async runs, not when
		/// SaveEml is invoked.
		/// </summary>
		[Serializable]
		internal sealed class SaveEml : FSharpFunc<Vallavan.Services.Feedback.Feedback, FSharpAsync<FSharpOption<string>>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal SaveEml(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpAsync<FSharpOption<string>> Invoke(Vallavan.Services.Feedback.Feedback feedback)
			{
				return DefaultAsyncBuilder.Delay<FSharpOption<string>>(new SaveEmlBody(context, feedback));
			}
		}

		/// <summary>
		/// Asks for a target .eml file, writes the feedback into it and yields the file's name, or
		/// None when the dialog is cancelled.
		/// </summary>
		[Serializable]
		internal sealed class SaveEmlBody : FSharpFunc<Unit, FSharpAsync<FSharpOption<string>>>
		{
			public IPrismService context;

			public Vallavan.Services.Feedback.Feedback feedback;

			[DebuggerNonUserCode]
			internal SaveEmlBody(IPrismService context, Vallavan.Services.Feedback.Feedback feedback)
			{
				this.context = context;
				this.feedback = feedback;
			}

			public override FSharpAsync<FSharpOption<string>> Invoke(Unit _)
			{
				FSharpOption<FileInfo> target = DialogServiceExtensions.TrySaveFileDialog(context.DialogService, "Save feedback as an e-mail", ".eml", "E-mail message (*.eml)|*.eml", null, null);

				// Cancelled dialog: returns None at once, and no file is created.
				if (target is null)
				{
					FSharpOption<string> value = null;

					return AsyncPrimitives.MakeAsync<FSharpOption<string>>(new ReturnOption(value));
				}
				else
				{
					FSharpOption<FileInfo> some = target;
					FileInfo file = some.Value;

					// File.Create opens the stream synchronously, creating or truncating the file,
					// before any async step runs. From here the stream must reach DisposeStream,
					// so the write and the disposal are handed to SaveWithCleanup together.
					Stream s = File.Create(file.FullName);

					FSharpAsync<FSharpOption<string>> write;

					// The write is bound so that its success yields the file's name. The variable
					// computation is then reused to hold the disposal step.
					FSharpAsync<Unit> computation = writeEmlToStreamAsync(feedback, s);
					write = AsyncPrimitives.MakeAsync<FSharpOption<string>>(new BindWrite(file, computation));

					computation = DefaultAsyncBuilder.Delay<Unit>(new DisposeStream(s));

					return DefaultAsyncBuilder.Delay<FSharpOption<string>>(new SaveWithCleanup(write, computation));
				}
			}
		}

		/// <summary>
		/// Completes an activation with the captured optional string; here it returns None for a
		/// cancelled dialog.
		/// </summary>
		[Serializable]
		internal sealed class ReturnOption : FSharpFunc<AsyncActivation<FSharpOption<string>>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpOption<string> value;

			[DebuggerNonUserCode]
			internal ReturnOption(FSharpOption<string> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<string>> ctxt)
			{
				return AsyncActivation<FSharpOption<string>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// Completes an activation with the Unit value; shared through Instance.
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
				return AsyncActivation<Unit>.Success(ctxt, null);
			}

			internal static readonly ReturnUnit Instance = new ReturnUnit();
		}

		/// <summary>
		/// Compensation step that disposes the stream opened by SaveEmlBody. Delay defers the
		/// Dispose until the compensation is started, after the write has ended.
		/// </summary>
		[Serializable]
		internal sealed class DisposeStream : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public Stream stream;

			[DebuggerNonUserCode]
			internal DisposeStream(Stream stream)
			{
				this.stream = stream;
			}

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.stream.Dispose();
				return DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// One of three adapters that turn the outcome of the cleanup step into a single call that
		/// combines it with the main result. The type parameters carry the main result's three
		/// cases.
		/// </summary>
		/// <summary>Runs the compensation, then hands the main result on (WorkspaceReports.mergeOutcomes).</summary>
		internal static void compensate<TValue, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TValue, TError, TCancel> result, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
			where TError : Exception
		{
			// No token option is passed, so the compensation runs under F#'s default cancellation
			// token rather than the save's token. A cancelled save therefore still disposes its
			// stream. Each continuation below pairs the main result with the compensation's own
			// outcome.
			FSharpAsync.StartWithContinuations<Unit>(compensation,
				new CompensationDone<TValue, TError, TCancel>(result, onNext, onError, onCancel),
				new CompensationFailed<TValue, TError, TCancel>(result, onNext, onError, onCancel),
				new CompensationCancelled<TValue, TError, TCancel>(result, onNext, onError, onCancel),
				null);
		}

		/// <summary>
		/// The compensation finished normally. Its outcome is Choice1Of3 of Unit and goes to
		/// mergeOutcomes next to the main result.
		/// </summary>
		[Serializable]
		internal sealed class CompensationDone<TValue, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpChoice<TValue, TError, TCancel> compResult;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TValue, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TCancel, Unit> onCancel;

			[DebuggerNonUserCode]
			internal CompensationDone(FSharpChoice<TValue, TError, TCancel> compResult, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
			{
				this.compResult = compResult;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(Unit _)
			{
				WorkspaceReports.mergeOutcomes<TValue, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// The compensation threw. Its exception becomes Choice2Of3 and goes to mergeOutcomes next
		/// to the main result.
		/// </summary>
		[Serializable]
		internal sealed class CompensationFailed<TValue, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpChoice<TValue, TError, TCancel> compResult;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TValue, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TCancel, Unit> onCancel;

			[DebuggerNonUserCode]
			internal CompensationFailed(FSharpChoice<TValue, TError, TCancel> compResult, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
			{
				this.compResult = compResult;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(Exception exn)
			{
				WorkspaceReports.mergeOutcomes<TValue, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// The compensation was cancelled. Its exception becomes Choice3Of3, which is why the last
		/// type argument to mergeOutcomes is OperationCanceledException here.
		/// </summary>
		[Serializable]
		internal sealed class CompensationCancelled<TValue, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpChoice<TValue, TError, TCancel> compResult;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TValue, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<TCancel, Unit> onCancel;

			[DebuggerNonUserCode]
			internal CompensationCancelled(FSharpChoice<TValue, TError, TCancel> compResult, FSharpFunc<TValue, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
			{
				this.compResult = compResult;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(OperationCanceledException exn)
			{
				WorkspaceReports.mergeOutcomes<TValue, TError, TCancel, Exception, OperationCanceledException>(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// Success continuation for the write. It wraps the value in Choice1Of3 and routes it
		/// through compensate, so the stream is disposed before the outcome moves on.
		/// </summary>
		[Serializable]
		internal sealed class OnSaveValue : FSharpFunc<FSharpOption<string>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<FSharpOption<string>, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<OperationCanceledException, Unit> onCancel;

			[DebuggerNonUserCode]
			internal OnSaveValue(FSharpAsync<Unit> compensation, FSharpFunc<FSharpOption<string>, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
			{
				this.compensation = compensation;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(FSharpOption<string> x)
			{
				compensate<FSharpOption<string>, Exception, OperationCanceledException>(compensation, FSharpChoice<FSharpOption<string>, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// Error continuation for the write. It wraps the exception in Choice2Of3 and still runs
		/// the compensation, so a failed write does not leave the file open.
		/// </summary>
		[Serializable]
		internal sealed class OnSaveError : FSharpFunc<Exception, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<FSharpOption<string>, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<OperationCanceledException, Unit> onCancel;

			[DebuggerNonUserCode]
			internal OnSaveError(FSharpAsync<Unit> compensation, FSharpFunc<FSharpOption<string>, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
			{
				this.compensation = compensation;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(Exception exn)
			{
				compensate<FSharpOption<string>, Exception, OperationCanceledException>(compensation, FSharpChoice<FSharpOption<string>, Exception, OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// Cancellation continuation for the write. It wraps the exception in Choice3Of3 and still
		/// runs the compensation.
		/// </summary>
		[Serializable]
		internal sealed class OnSaveCancel : FSharpFunc<OperationCanceledException, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<FSharpOption<string>, Unit> onNext;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Exception, Unit> onError;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<OperationCanceledException, Unit> onCancel;

			[DebuggerNonUserCode]
			internal OnSaveCancel(FSharpAsync<Unit> compensation, FSharpFunc<FSharpOption<string>, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
			{
				this.compensation = compensation;
				this.onNext = onNext;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			public override Unit Invoke(OperationCanceledException exn)
			{
				compensate<FSharpOption<string>, Exception, OperationCanceledException>(compensation, FSharpChoice<FSharpOption<string>, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);

				return null;
			}
		}

		/// <summary>
		/// Body given to FromContinuations. F# supplies the outer success, error and cancel
		/// continuations as one tuple. This starts the write with its own continuations under the
		/// token read from the surrounding async, so cancelling the caller cancels the write.
		/// </summary>
		[Serializable]
		internal sealed class StartSave : FSharpFunc<Tuple<FSharpFunc<FSharpOption<string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<FSharpOption<string>> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public CancellationToken ct;

			[DebuggerNonUserCode]
			internal StartSave(FSharpAsync<FSharpOption<string>> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
			{
				this.computation = computation;
				this.compensation = compensation;
				this.ct = ct;
			}

			public override Unit Invoke(Tuple<FSharpFunc<FSharpOption<string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> args)
			{
				FSharpFunc<FSharpOption<string>, Unit> onNext = args.Item1;
				FSharpFunc<Exception, Unit> onError = args.Item2;
				FSharpFunc<OperationCanceledException, Unit> onCancel = args.Item3;

				FSharpAsync.StartWithContinuations<FSharpOption<string>>(computation, new OnSaveValue(compensation, onNext, onError, onCancel), new OnSaveError(compensation, onNext, onError, onCancel), new OnSaveCancel(compensation, onNext, onError, onCancel), FSharpOption<CancellationToken>.Some(ct));

				return null;
			}
		}

		/// <summary>
		/// Builds the continuation-based save once the surrounding cancellation token is known.
		/// </summary>
		[Serializable]
		internal sealed class StartWithToken : FSharpFunc<CancellationToken, FSharpAsync<FSharpOption<string>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<FSharpOption<string>> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerNonUserCode]
			internal StartWithToken(FSharpAsync<FSharpOption<string>> computation, FSharpAsync<Unit> compensation)
			{
				this.computation = computation;
				this.compensation = compensation;
			}

			public override FSharpAsync<FSharpOption<string>> Invoke(CancellationToken ct)
			{
				return FSharpAsync.FromContinuations<FSharpOption<string>>(new StartSave(computation, compensation, ct));
			}
		}

		/// <summary>
		/// Binds the token read to StartWithToken, so the token is in hand before the write starts.
		/// </summary>
		[Serializable]
		internal sealed class BindToken : FSharpFunc<AsyncActivation<FSharpOption<string>>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<CancellationToken> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<CancellationToken, FSharpAsync<FSharpOption<string>>> binder;

			[DebuggerNonUserCode]
			internal BindToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<FSharpOption<string>>> binder)
			{
				this.computation = computation;
				this.binder = binder;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<string>> ctxt)
			{
				return AsyncPrimitives.Bind<FSharpOption<string>, CancellationToken>(ctxt, computation, binder);
			}
		}

		/// <summary>
		/// Reads the current async's cancellation token first, then builds the continuation-based
		/// save. The outer async resumes only when one of its continuations is called from the
		/// merge step.
		/// </summary>
		[Serializable]
		internal sealed class SaveWithCleanup : FSharpFunc<Unit, FSharpAsync<FSharpOption<string>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<FSharpOption<string>> computation;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> compensation;

			[DebuggerNonUserCode]
			internal SaveWithCleanup(FSharpAsync<FSharpOption<string>> computation, FSharpAsync<Unit> compensation)
			{
				this.computation = computation;
				this.compensation = compensation;
			}

			public override FSharpAsync<FSharpOption<string>> Invoke(Unit _)
			{
				FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
				FSharpFunc<CancellationToken, FSharpAsync<FSharpOption<string>>> binder = new StartWithToken(computation, compensation);

				return AsyncPrimitives.MakeAsync<FSharpOption<string>>(new BindToken(token, binder));
			}
		}

		/// <summary>
		/// Returns FileInfo.Name, the name without its folder. For example C:\Mail\note.eml gives
		/// "note.eml", which is what AfterSaved and NotifySaved receive.
		/// </summary>
		[Serializable]
		internal sealed class ReturnFileName : FSharpFunc<Unit, FSharpAsync<FSharpOption<string>>>
		{
			public FileInfo file;

			[DebuggerNonUserCode]
			internal ReturnFileName(FileInfo file)
			{
				this.file = file;
			}

			public override FSharpAsync<FSharpOption<string>> Invoke(Unit _)
			{
				string name = file.Name;

				FSharpOption<string> result = FSharpOption<string>.Some(name);

				return AsyncPrimitives.MakeAsync<FSharpOption<string>>(new ReturnName(result));
			}
		}

		/// <summary>
		/// Completes an activation with the captured file name.
		/// </summary>
		[Serializable]
		internal sealed class ReturnName : FSharpFunc<AsyncActivation<FSharpOption<string>>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpOption<string> value;

			[DebuggerNonUserCode]
			internal ReturnName(FSharpOption<string> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<string>> ctxt)
			{
				return AsyncActivation<FSharpOption<string>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// Runs the write first. The file name is produced only if the write completes, so a failed
		/// write reaches the error continuation with no name.
		/// </summary>
		[Serializable]
		internal sealed class BindWrite : FSharpFunc<AsyncActivation<FSharpOption<string>>, AsyncReturn>
		{
			public FileInfo file;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[DebuggerNonUserCode]
			internal BindWrite(FileInfo file, FSharpAsync<Unit> computation)
			{
				this.file = file;
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<string>> ctxt)
			{
				return AsyncPrimitives.Bind<FSharpOption<string>, Unit>(ctxt, computation, new ReturnFileName(file));
			}
		}

		/// <summary>
		/// Opens a mailto: URI for the feedback address through the shell, letting the default mail
		/// program start. The object returned by openResourceProcess is disposed right away.
		/// </summary>
		[Serializable]
		internal sealed class OpenMailto : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal OpenMailto()
			{
			}

			public override Unit Invoke(Unit _)
			{
				string start = "mailto:" + "feedback@vendor.example";

				((Component)Shell.openResourceProcess(start)).Dispose();

				return null;
			}

			internal static readonly OpenMailto Instance = new OpenMailto();
		}

		/// <summary>
		/// Delays the body, so the busy cursor starts only when the send runs, not when this
		/// function is invoked.
		/// </summary>
		[Serializable]
		internal sealed class SendWithBusyCursor : FSharpFunc<Vallavan.Services.Feedback.Feedback, FSharpAsync<Unit>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal SendWithBusyCursor(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpAsync<Unit> Invoke(Vallavan.Services.Feedback.Feedback feedback)
			{
				return DefaultAsyncBuilder.Delay<Unit>(new SendWithBusyCursorBody(context, feedback));
			}
		}

		[Serializable]
		internal sealed class SendWithBusyCursorBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public IPrismService context;

			public Vallavan.Services.Feedback.Feedback feedback;

			[DebuggerNonUserCode]
			internal SendWithBusyCursorBody(IPrismService context, Vallavan.Services.Feedback.Feedback feedback)
			{
				this.context = context;
				this.feedback = feedback;
			}

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				// The cursor handle goes to Using, which disposes it when the send completes,
				// fails or is cancelled.
				IDisposable busy = BusyCursor.Start(null);

				return DefaultAsyncBuilder.Using<IDisposable, Unit>(busy, new SendToService(context, feedback));
			}
		}

		/// <summary>
		/// Completes an activation with Unit once the send has finished; shared through Instance.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitAfterSend : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitAfterSend()
			{
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}

			internal static readonly ReturnUnitAfterSend Instance = new ReturnUnitAfterSend();
		}

		/// <summary>
		/// Continuation after sendAsync that discards its Unit result and completes.
		/// </summary>
		[Serializable]
		internal sealed class IgnoreResult : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal IgnoreResult()
			{
			}

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return AsyncPrimitives.MakeAsync<Unit>(ReturnUnitAfterSend.Instance);
			}

			internal static readonly IgnoreResult Instance = new IgnoreResult();
		}

		/// <summary>
		/// Binds sendAsync to IgnoreResult, so the returned async finishes only after the service
		/// call does.
		/// </summary>
		[Serializable]
		internal sealed class BindSendResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			[DebuggerNonUserCode]
			internal BindSendResult(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, IgnoreResult.Instance);
			}
		}

		/// <summary>
		/// Sends through sendAsync, using the site's FeedbackService read at call time from
		/// VallavanSite.Current and the context's logger.
		/// </summary>
		[Serializable]
		internal sealed class SendToService : FSharpFunc<IDisposable, FSharpAsync<Unit>>
		{
			public IPrismService context;

			public Vallavan.Services.Feedback.Feedback feedback;

			[DebuggerNonUserCode]
			internal SendToService(IPrismService context, Vallavan.Services.Feedback.Feedback feedback)
			{
				this.context = context;
				this.feedback = feedback;
			}

			public override FSharpAsync<Unit> Invoke(IDisposable _)
			{
				FSharpAsync<Unit> computation = sendAsync(feedback, VallavanSite.Current.FeedbackService, context.Logger);
				return AsyncPrimitives.MakeAsync<Unit>(new BindSendResult(computation));
			}
		}

		/// <summary>
		/// Reads the reply address and its remember flag at call time and returns them as one pair.
		/// </summary>
		[Serializable]
		internal sealed class ReadReplyEmail : FSharpFunc<Unit, Tuple<string, bool>>
		{
			[DebuggerNonUserCode]
			internal ReadReplyEmail()
			{
			}

			public override Tuple<string, bool> Invoke(Unit _)
			{
				return new Tuple<string, bool>(PrismSettings.Instance.FeedbackReplyEmail, PrismSettings.Instance.RememberFeedbackReplyEmail);
			}

			internal static readonly ReadReplyEmail Instance = new ReadReplyEmail();
		}

		/// <summary>
		/// Writes both settings, then makes a single Save call that persists them together. Without
		/// Save the values would change only in memory for this run.
		/// </summary>
		[Serializable]
		internal sealed class SaveReplyEmail : FSharpFunc<Tuple<string, bool>, Unit>
		{
			[DebuggerNonUserCode]
			internal SaveReplyEmail()
			{
			}

			public override Unit Invoke(Tuple<string, bool> args)
			{
				string email = args.Item1;
				bool remember = args.Item2;

				PrismSettings.Instance.FeedbackReplyEmail = email;
				PrismSettings.Instance.RememberFeedbackReplyEmail = remember;

				((SettingsBase)PrismSettings.Instance).Save();

				return null;
			}

			internal static readonly SaveReplyEmail Instance = new SaveReplyEmail();
		}

		/// <summary>
		/// Reads AllowTelemetry each time instead of caching it, so a change made elsewhere is seen
		/// on the next call.
		/// </summary>
		[Serializable]
		internal sealed class TelemetryAllowed : FSharpFunc<Unit, bool>
		{
			[DebuggerNonUserCode]
			internal TelemetryAllowed()
			{
			}

			public override bool Invoke(Unit _)
			{
				return PrismSettings.Instance.AllowTelemetry;
			}

			internal static readonly TelemetryAllowed Instance = new TelemetryAllowed();
		}

		/// <summary>
		/// Turns telemetry on and saves settings straight away, so the choice persists even if the
		/// app exits before its next save.
		/// </summary>
		[Serializable]
		internal sealed class AllowTelemetry : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal AllowTelemetry()
			{
			}

			public override Unit Invoke(Unit _)
			{
				PrismSettings.Instance.AllowTelemetry = true;
				((SettingsBase)PrismSettings.Instance).Save();
				return null;
			}

			internal static readonly AllowTelemetry Instance = new AllowTelemetry();
		}

		/// <summary>
		/// Records the SendFeedback telemetry event, then shows a success notification with a fixed
		/// title and text.
		/// </summary>
		[Serializable]
		internal sealed class NotifySent : FSharpFunc<Unit, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal NotifySent(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(Unit _)
			{
				FeatureTelemetry.Trigger(TelemetryEventKind.SendFeedback, null, null, null);

				NotificationViewModel notification = NotificationViewModelMapExtensions.SuccessTrace(context.Notifications, "Feedback sent", FSharpOption<string>.Some("Thanks for your feedback."), null, null, null, null, null);

				return null;
			}
		}

		/// <summary>
		/// Builds the notification text around the file name. For "note.eml" it reads "Open
		/// note.eml in your mail client and send it to", followed by the feedback address.
		/// </summary>
		[Serializable]
		internal sealed class NotifySaved : FSharpFunc<string, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal NotifySaved(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(string fileName)
			{
				NotificationViewModel notification = NotificationViewModelMapExtensions.SuccessTrace(context.Notifications, "Feedback saved", FSharpOption<string>.Some("Open " + fileName + " in your mail client and send it to " + "feedback@vendor.example" + "."), null, null, null, null, null);

				return null;
			}
		}

		/// <summary>
		/// Two-argument function object, so InvokeFast can pass the exception and the message in
		/// one call instead of through a curried pair. It logs with no format arguments.
		/// </summary>
		[Serializable]
		internal sealed class LogError : OptimizedClosures.FSharpFunc<Exception, string, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal LogError(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(Exception ex, string message)
			{
				LoggerErrorExtensions.LogError(context.Logger, ex, message, Array.Empty<object>());
				return null;
			}
		}

		/// <summary>
		/// Sends a full-graph message through sendAsync, with no busy cursor, unlike
		/// SendWithBusyCursor.
		/// </summary>
		[Serializable]
		internal sealed class SendFullGraphFeedback : FSharpFunc<Vallavan.Services.Feedback.Feedback, FSharpAsync<Unit>>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal SendFullGraphFeedback(IPrismService context)
			{
				this.context = context;
			}

			public override FSharpAsync<Unit> Invoke(Vallavan.Services.Feedback.Feedback feedback)
			{
				return sendAsync(feedback, VallavanSite.Current.FeedbackService, context.Logger);
			}
		}

		/// <summary>
		/// Reads whether full-graph feedback was already sent; the value comes from the persisted
		/// setting, so it survives restarts once saved.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphFeedbackSent : FSharpFunc<Unit, bool>
		{
			[DebuggerNonUserCode]
			internal FullGraphFeedbackSent()
			{
			}

			public override bool Invoke(Unit _)
			{
				return PrismSettings.Instance.GraphFullDetailFeedbackSent;
			}

			internal static readonly FullGraphFeedbackSent Instance = new FullGraphFeedbackSent();
		}

		/// <summary>
		/// Persists the sent flag with Save before the telemetry event is triggered, so the flag is
		/// stored even if triggering throws.
		/// </summary>
		[Serializable]
		internal sealed class MarkFullGraphFeedbackSent : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal MarkFullGraphFeedbackSent()
			{
			}

			public override Unit Invoke(Unit _)
			{
				PrismSettings.Instance.GraphFullDetailFeedbackSent = true;

				((SettingsBase)PrismSettings.Instance).Save();

				FeatureTelemetry.Trigger(TelemetryEventKind.SendFeedback, null, null, null);

				return null;
			}

			internal static readonly MarkFullGraphFeedbackSent Instance = new MarkFullGraphFeedbackSent();
		}

		/// <summary>
		/// Shows the full-graph thank-you notification.
		/// </summary>
		[Serializable]
		internal sealed class NotifyFullGraphSent : FSharpFunc<Unit, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal NotifyFullGraphSent(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(Unit _)
			{
				NotificationViewModel notification = NotificationViewModelMapExtensions.SuccessTrace(context.Notifications, "Feedback sent", FSharpOption<string>.Some("Thank you, this helps us decide the full graph's future."), null, null, null, null, null);

				return null;
			}
		}

		/// <summary>
		/// Logs the exception, then shows an error notification that tells the user to try again or
		/// write to the feedback address.
		/// </summary>
		[Serializable]
		internal sealed class NotifyFullGraphError : FSharpFunc<Exception, Unit>
		{
			public IPrismService context;

			[DebuggerNonUserCode]
			internal NotifyFullGraphError(IPrismService context)
			{
				this.context = context;
			}

			public override Unit Invoke(Exception ex)
			{
				LoggerErrorExtensions.LogError(context.Logger, ex, "Error sending full graph feedback", Array.Empty<object>());

				NotificationViewModel notification = NotificationViewModelMapExtensions.ErrorTrace(context.Notifications, "Error sending feedback", FSharpOption<string>.Some("Please try again. If the error persists, then please send an email to feedback@vendor.example"), null, null, null, null, null);

				return null;
			}
		}

		/// <summary>
		/// Closes the panel by setting isOpen to false through Set with the property name "IsOpen";
		/// the text is left as it was.
		/// </summary>
		[Serializable]
		internal sealed class CloseFullGraph : FSharpFunc<object, Unit>
		{
			public FullGraphFeedbackViewModel @this;

			public override Unit Invoke(object _)
			{
				this.@this.Set<bool>(ref this.@this.isOpen, false, "IsOpen");

				return null;
			}
		}

		/// <summary>
		/// Same shape as SendAsyncBody, but it checks the full-graph stage against 1 and traces
		/// through the full-graph model's own trace.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphSendAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public FullGraphFeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				if (Volatile.Read(ref FullGraphFeedbackViewModel.initStage) < 1)
				{
					FailStaticInit();
				}
				else
				{
				}

				Activity span = FullGraphFeedbackViewModel.trace.Info("SendAsync");

				return DefaultAsyncBuilder.Using<Activity, Unit>(span, new FullGraphSendWithSpan(this.@this));
			}
		}

		/// <summary>
		/// Raises the flag through the IsSending property, unlike SetSending in the dialog. No
		/// earlier error is cleared here, because this model reports errors through ReportError.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphSendWithSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			internal FullGraphSendWithSpan(FullGraphFeedbackViewModel @this) { this.@this = @this; }
			public FullGraphFeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				this.@this.IsSending = true;

				FSharpAsync<Unit> body = DefaultAsyncBuilder.Delay<Unit>(new FullGraphGuarded(this.@this, span));

				return AsyncPrimitives.MakeAsync<Unit>(new FullGraphTryFinally(this.@this, body));
			}
		}

		/// <summary>
		/// FullGraphResetSending runs on every outcome, so IsSending always returns to false.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphTryFinally : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal FullGraphTryFinally(FullGraphFeedbackViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
			public FullGraphFeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, new FullGraphResetSending(this.@this));
			}
		}

		/// <summary>
		/// Every exception is recorded on the span and passed to ReportError. Returning Some
		/// swallows it, so the panel stays open with its text and FullGraphAfterSent does not run.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			internal FullGraphErrorHandler(FullGraphFeedbackViewModel @this, Activity span) { this.@this = @this; this.span = span; }
			public FullGraphFeedbackViewModel @this;

			public Activity span;

			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				OTelExtensions.RecordException(span, ex);
				this.@this.services.ReportError.Invoke(ex);

				return FSharpOption<FSharpAsync<Unit>>.Some(DefaultAsyncBuilder.Zero());
			}
		}

		[Serializable]
		internal sealed class FullGraphTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal FullGraphTryWith(FullGraphFeedbackViewModel @this, Activity span, FSharpAsync<Unit> computation) { this.@this = @this; this.span = span; this.computation = computation; }
			public FullGraphFeedbackViewModel @this;

			public Activity span;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FullGraphErrorHandler(this.@this, span));
			}
		}

		/// <summary>
		/// Delays FullGraphSend so that building the message and calling Send both happen inside
		/// the try/with.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphGuarded : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal FullGraphGuarded(FullGraphFeedbackViewModel @this, Activity span) { this.@this = @this; this.span = span; }
			public FullGraphFeedbackViewModel @this;

			public Activity span;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> body = DefaultAsyncBuilder.Delay<Unit>(new FullGraphSend(this.@this));

				return AsyncPrimitives.MakeAsync<Unit>(new FullGraphTryWith(this.@this, span, body));
			}
		}

		[Serializable]
		internal sealed class FullGraphSend : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal FullGraphSend(FullGraphFeedbackViewModel @this) { this.@this = @this; }
			public FullGraphFeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				Vallavan.Services.Feedback.Feedback feedback = new Vallavan.Services.Feedback.Feedback("Prism for AL", typeof(PrismEnv).Assembly.GetName().Version.ToString(3), "Full code graph: why I use it\n\n" + this.@this.text.Trim(), System.Collections.Immutable.ImmutableArray<byte>.Empty, "", System.Collections.Immutable.ImmutableArray<byte>.Empty, System.Collections.Immutable.ImmutableArray<byte>.Empty, "", "");

				FSharpAsync<Unit> computation = this.@this.services.Send.Invoke(feedback);

				return AsyncPrimitives.MakeAsync<Unit>(new FullGraphBindSent(this.@this, computation));
			}
		}

		/// <summary>
		/// Runs only after a successful send. It marks the feedback sent, closes the panel, clears
		/// the text and raises HasSent so bindings read it again, then thanks the user.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphAfterSent : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			internal FullGraphAfterSent(FullGraphFeedbackViewModel @this) { this.@this = @this; }
			public FullGraphFeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.services.MarkSent.Invoke(null);

				this.@this.Set<bool>(ref this.@this.isOpen, false, "IsOpen");
				this.@this.Set<string>(ref this.@this.text, "", "Text");
				this.@this.OnPropertyChanged("HasSent");
				this.@this.services.Thank.Invoke(null);

				return DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Binds the Send computation to FullGraphAfterSent, so the after-success steps wait for
		/// the send to finish.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphBindSent : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal FullGraphBindSent(FullGraphFeedbackViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
			public FullGraphFeedbackViewModel @this;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new FullGraphAfterSent(this.@this));
			}
		}

		/// <summary>
		/// Finally step that lowers IsSending through the property.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphResetSending : FSharpFunc<Unit, Unit>
		{
			internal FullGraphResetSending(FullGraphFeedbackViewModel @this) { this.@this = @this; }
			public FullGraphFeedbackViewModel @this;

			public override Unit Invoke(Unit _)
			{
				this.@this.IsSending = false;

				return null;
			}
		}

		/// <summary>
		/// Sending is refused while a send is in flight, and otherwise needs at least 3 characters
		/// after trimming. For example "  ab  " trims to "ab", length 2, so it returns false, while
		/// " abc" gives "abc", length 3, so it returns true. The parameter is ignored.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphCanSend<T> : FSharpFunc<T, bool>
		{
			public FullGraphFeedbackViewModel @this;

			public override bool Invoke(T _)
			{
				if (this.@this.isSending)
				{
					return false;
				}
				else
				{
					return this.@this.text.Trim().Length >= 3;
				}
			}
		}

		/// <summary>
		/// Command delegate. The parameter is ignored and each call builds a fresh SendAsync
		/// computation on the full-graph model.
		/// </summary>
		[Serializable]
		internal sealed class FullGraphSendCommand : FSharpFunc<object, FSharpAsync<Unit>>
		{
			public FullGraphFeedbackViewModel @this;

			public override FSharpAsync<Unit> Invoke(object _)
			{
				return this.@this.SendAsync();
			}
		}
	}
}
