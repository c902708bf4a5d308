namespace Vallavan.Prism
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Windows;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using Serilog;
	using Vallavan.Basis;
	using Vallavan.Prism.Mvvm.ViewModels.Operation;
	using Vallavan.Prism.Mvvm.ViewModels.Windows;
	using Vallavan.Prism.ViewModel;

	/// <summary>
	/// The forms in which the workspace dialogs call the operations list, the dialog service and their
	/// windows: each hands on to the member that does the work.
	/// </summary>
	public static class WorkspaceDialogExtensions
	{
		/// <summary>Starts a job as an operation of the list (OperationsViewModelMapExtensions.StartOperation).</summary>
		public static OperationViewModel Map(this OperationsViewModel operations, FSharpFunc<OperationViewModel, FSharpAsync<Unit>> job, ILogger logger,
			FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource = null, FSharpOption<CancellationTokenSource> cancellationTokenSource = null, FSharpOption<bool> isVisible = null) =>
			OperationsViewModelMapExtensions.StartOperation(operations, job, logger, suspendResumeTokenSource, cancellationTokenSource, isVisible);

		/// <summary>
		/// Starts a job that gets its operation and the async that waits while the operation is
		/// suspended (OperationsViewModelMapExtensions.StartSuspendableOperation).
		/// </summary>
		public static OperationViewModel StartCancellableOperation(this OperationsViewModel operations, FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> job, ILogger logger,
			FSharpOption<CancellationTokenSource> cancellationTokenSource = null, FSharpOption<bool> isVisible = null) =>
			OperationsViewModelMapExtensions.StartSuspendableOperation(operations, job, logger, cancellationTokenSource, isVisible);

		/// <summary>The save-file dialog; None when the user cancels.</summary>
		public static FSharpOption<FileInfo> SaveFile(this IDialogService dialogService, string caption, string defaultExtension, string filter, FSharpOption<bool> overwritePrompt, FSharpOption<bool> checkFileExists)
		{
			var file = dialogService.SaveFileDialog(caption, defaultExtension, filter,
				overwritePrompt == null ? null : overwritePrompt.Value, checkFileExists == null ? null : checkFileExists.Value);
			return file == null ? null : FSharpOption<FileInfo>.Some(file);
		}

		public static FSharpOption<FileInfo> ShowSaveFileDialog(this IDialogService dialogService, string caption, string defaultExtension, string filter, FSharpOption<bool> overwritePrompt, FSharpOption<bool> checkFileExists) =>
			dialogService.SaveFile(caption, defaultExtension, filter, overwritePrompt, checkFileExists);

		/// <summary>
		/// The window's element of that name (from its name scope), held weakly so that the caller
		/// keeps no window alive; an empty reference when there is none.
		/// </summary>
		public static WeakReference<T> FindControl<T>(this Window window, string name) where T : class =>
			new WeakReference<T>(window.FindName(name) as T);

		/// <summary>
		/// Ties a view model's lifetime to an event, such as its window's Closed: at the first event
		/// the view model is disposed (synchronously or asynchronously, whichever it supports).
		/// </summary>
		public static IDisposable AddDisposable<T>(this IObservable<T> trigger, object disposable)
		{
			var subscription = new System.Reactive.Disposables.SingleAssignmentDisposable();
			subscription.Disposable = System.ObservableExtensions.Subscribe(System.Reactive.Linq.Observable.Take(trigger, 1), e =>
			{
				if (disposable is IDisposable d)
				{
					d.Dispose();
				}
				else if (disposable is IAsyncDisposable a)
				{
					_ = a.DisposeAsync();
				}
			});
			return subscription;
		}

		/// <summary>A notice in the list from loose options (NotificationViewModelMapExtensions.addNotification).</summary>
		public static Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationViewModel AddNotification(this Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel notifications, string title,
			FSharpOption<string> message, FSharpOption<UIElement> messageUi, FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationStatus> status,
			FSharpOption<bool> mouseDownCloses, FSharpOption<TimeSpan> closeAfter, FSharpOption<bool> focusWindow) =>
			NotificationViewModelMapExtensions.addNotification(notifications, title, message, messageUi, status, mouseDownCloses, closeAfter, focusWindow);

		/// <summary>An object reference written out as text (ObjectReferenceTexts.ObjectReferenceTextOf).</summary>
		public static string Qualify(this Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Vallavan.Workspace.QualifiableObjectReference qoref, Vallavan.Syntax.ObjectReferenceFormat format) =>
			ObjectReferenceTexts.ObjectReferenceTextOf(symbols, qoref, format);
	}

	/// <summary>Observables of the app: a resource disposed at the first event.</summary>
	public static class ObservableDisposalExtensions
	{
		public static IDisposable disposeOnFirst<T>(IObservable<T> trigger, IDisposable resource) => trigger.AddDisposable(resource);

		public static IDisposable once<T>(IObservable<T> trigger, IDisposable resource) => disposeOnFirst(trigger, resource);
	}
}
