/*
 * Builds the symbol-download progress window and its view model, binding them so closing the
 * window cancels the caller's token source.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using static Vallavan.Prism.BcService.BcServiceClient;

namespace Vallavan.Prism.ViewModel
{

    using Vallavan.Prism.Mvvm.ViewModels.Windows;
    [Serializable]
    public sealed partial class DownloadSymbolsProgressViewModel : WindowViewModel, IProgress<DownloadProgress>
    {
        internal int progressMax;
        internal int progressValue;
        internal string fileName;

        public static Tuple<DownloadSymbolsProgressViewModel, Window> Create(IPrismService context, CancellationTokenSource cancellationTokenSource)
        {
            var window = context.WindowService.GetWindow(WindowKind.DownloadSymbolsProgressWindow);
            var viewModel = new DownloadSymbolsProgressViewModel(context);
            window.DataContext = viewModel;
            // Any close of the window cancels the shared source, so work observing its token sees
            // cancellation.
            window.Closing += (object sender, CancelEventArgs e) => cancellationTokenSource.Cancel();
            // The caller receives both, so it can report progress to the view model and show the
            // window.
            return new Tuple<DownloadSymbolsProgressViewModel, Window>(viewModel, window);
        }
    }
}
