/*
 * Opens the symbol-download progress window for a cancellation source the caller supplies.
 * createWindow gets the progress window from the window service, binds a new view model to it,
 * makes the main window its owner, and links the window's Closing event to that source. The nested
 * closure classes adapt WPF's Closing event to an F# IEvent: two attach and detach a handler on
 * the captured window, one turns a curried F# callback into a CancelEventHandler, and the last
 * cancels the token source. The caller gets back both the view model and the window as a tuple.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral;

namespace Vallavan.Prism.ViewModel;

[CompilationMapping(SourceConstructFlags.Module)]
public static class DownloadSymbolsProgressWindowViewModelMapExtensions
{
    /// <summary>
    /// Closing the window is the only step here that cancels cancellationTokenSource. Nothing in
    /// this method disposes the source, so the caller keeps ownership of it.
    /// </summary>
    public static Tuple<DownloadSymbolsProgressWindowViewModel, Window> createWindow(IPrismService context, CancellationTokenSource cancellationTokenSource)
    {
        Window window = context.WindowService.GetWindow(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind.ProgressDownloadSymbols);
        DownloadSymbolsProgressWindowViewModel vm = new DownloadSymbolsProgressWindowViewModel(PrismSettings.Instance, "Open from BC");
        window.DataContext = vm;
        window.Owner = context.WindowService.GetWindow(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind.Main);
        // CreateEvent takes three functions: one adds a delegate to window.Closing, one removes
        // it, and one builds that delegate from an F# callback that takes the sender and the args.
        IEvent<CancelEventHandler, CancelEventArgs> closing = RuntimeHelpers.CreateEvent<CancelEventHandler, CancelEventArgs>(new AddClosingHandler(window), new RemoveClosingHandler(window), CreateCancelEventHandler.Instance);
        CommonExtensions.AddToObservable(closing, new CancelOnClosing(cancellationTokenSource));
        return new Tuple<DownloadSymbolsProgressWindowViewModel, Window>(vm, window);
    }

    [Serializable]
    internal sealed class AddClosingHandler : FSharpFunc<CancelEventHandler, Unit>
    {
        public Window window;

        internal AddClosingHandler(Window window)
        {
            this.window = window;
        }

        public override Unit Invoke(CancelEventHandler eventDelegate)
        {
            window.Closing += eventDelegate;
            // F# represents the unit value as null, so null is the unit result of the add.
            return null;
        }
    }

    [Serializable]
    internal sealed class RemoveClosingHandler : FSharpFunc<CancelEventHandler, Unit>
    {
        public Window window;

        internal RemoveClosingHandler(Window window)
        {
            this.window = window;
        }

        public override Unit Invoke(CancelEventHandler eventDelegate)
        {
            window.Closing -= eventDelegate;
            // Null is the F# unit value here as well.
            return null;
        }
    }

    [Serializable]
    internal sealed class CreateCancelEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>, CancelEventHandler>
    {
        internal static readonly CreateCancelEventHandler Instance = new CreateCancelEventHandler();

        /// <summary>
        /// Each call wraps the callback in a new invoker and binds a delegate to that invoker's
        /// Invoke, so every call yields a separate delegate.
        /// </summary>
        public override CancelEventHandler Invoke(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
        {
            return new CancelEventHandlerInvoker(callback).Invoke;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class CancelEventHandlerInvoker
    {
        public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;

        internal CancelEventHandlerInvoker(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object sender, CancelEventArgs e)
        {
            // InvokeFast applies both curried arguments in one call, without first building the
            // intermediate function of CancelEventArgs.
            FSharpFunc<object, CancelEventArgs>.InvokeFast(callback, sender, e);
        }
    }

    [Serializable]
    internal sealed class CancelOnClosing : FSharpFunc<CancelEventArgs, Unit>
    {
        public CancellationTokenSource cancellationTokenSource;

        internal CancelOnClosing(CancellationTokenSource cancellationTokenSource)
        {
            this.cancellationTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// Calls Cancel each time Closing fires. The args are ignored and Cancel on them is never
        /// set, so this handler never stops the window from closing.
        /// </summary>
        public override Unit Invoke(CancelEventArgs _arg1)
        {
            cancellationTokenSource.Cancel();
            return null;
        }
    }
}
