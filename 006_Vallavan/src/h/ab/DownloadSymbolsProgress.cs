/*
 * Function objects used by the symbol-download progress view model. A pair adds and removes a
 * CancelEventHandler on one window's Closing event, and a factory turns a curried F# callback of
 * sender and args into that delegate type. A canceller takes the CancelEventArgs that Closing
 * supplies and signals a CancellationTokenSource. An updater copies a download progress snapshot
 * into the view model and then raises one batch of change notifications.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.BcService;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace h.ab;

internal static class DownloadSymbolsProgress
{
	[Serializable]
	internal sealed class WindowClosingAdder : FSharpFunc<CancelEventHandler, Unit>
	{
		public Window window;

		internal WindowClosingAdder(Window window)
		{
			this.window = window;
		}

		public override Unit Invoke(CancelEventHandler eventDelegate)
		{
			window.Closing += eventDelegate;
			// Null is the runtime form of F# unit.
			return null;
		}
	}

	[Serializable]
	internal sealed class WindowClosingRemover : FSharpFunc<CancelEventHandler, Unit>
	{
		public Window window;

		internal WindowClosingRemover(Window window)
		{
			this.window = window;
		}

		/// <summary>
		/// Removal only works when this is the same delegate instance that was added, because -=
		/// matches by delegate equality; a handler built from a new wrapper would stay attached.
		/// </summary>
		public override Unit Invoke(CancelEventHandler eventDelegate)
		{
			window.Closing -= eventDelegate;
			return null;
		}
	}

	[Serializable]
	internal sealed class CancelEventHandlerWrapper
	{
		public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;

		public CancelEventHandlerWrapper(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
		{
			this.callback = callback;
		}

		internal void Invoke(object delegateArg0, CancelEventArgs delegateArg1)
		{
			// InvokeFast applies sender and then event args in one call instead of applying the
			// curried function twice.
			FSharpFunc<object, CancelEventArgs>.InvokeFast(callback, delegateArg0, delegateArg1);
		}
	}

	[Serializable]
	internal sealed class CancelEventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>, CancelEventHandler>
	{
		internal CancelEventHandlerFactory()
		{
		}

		public override CancelEventHandler Invoke(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
		{
			return new CancelEventHandler(new CancelEventHandlerWrapper(callback).Invoke);
		}

		/// <summary>
		/// The factory holds no state, so one shared instance serves every conversion.
		/// </summary>
		internal static readonly CancelEventHandlerFactory Instance = new CancelEventHandlerFactory();
	}

	[Serializable]
	internal sealed class CancelDownloadOnClose : FSharpFunc<CancelEventArgs, Unit>
	{
		public CancellationTokenSource cancellationTokenSource;

		internal CancelDownloadOnClose(CancellationTokenSource cancellationTokenSource)
		{
			this.cancellationTokenSource = cancellationTokenSource;
		}

		/// <summary>
		/// Cancel on the event args is never set, so the window still closes; only the token is
		/// signalled.
		/// </summary>
		public override Unit Invoke(CancelEventArgs eventArgs)
		{
			cancellationTokenSource.Cancel();
			return null;
		}
	}

	[Serializable]
	internal sealed class DownloadProgressUpdater : FSharpFunc<Unit, Unit>
	{
		public DownloadSymbolsProgressViewModel @this;
		public BcServiceClient.DownloadProgress progress;

		public override Unit Invoke(Unit unitVar)
		{
			// Writing the fields directly raises no notifications, so the single batched call
			// below is the only change signal the view sees.
			@this.progressMax = progress.TotalCount;
			@this.progressValue = progress.Count;
			@this.fileName = progress.FileName;
			// IsIndeterminate, ProgressDescription and the progress window's CurrentObject and
			// CountText are listed because they depend on the fields just set.
			@this.OnPropertiesChanged(new string[] { "IsIndeterminate", "ProgressValue", "ProgressMax", "FileName", "ProgressDescription", "CurrentObject", "CountText" });
			return null;
		}
	}
}
