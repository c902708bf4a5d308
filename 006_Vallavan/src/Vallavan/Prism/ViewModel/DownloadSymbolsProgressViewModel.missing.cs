using System;
using static Vallavan.Prism.BcService.BcServiceClient;

namespace Vallavan.Prism.ViewModel
{
    // The symbols download window: its constructor, what it shows, and the progress each
    // downloaded file reports.
    public sealed partial class DownloadSymbolsProgressViewModel
    {
        internal DownloadSymbolsProgressViewModel(IPrismService context)
        {
            this.WindowTitle = "Downloading symbols";
        }

        /// <summary>Until the first report gives a total, the bar runs without a value.</summary>
        public bool IsIndeterminate => this.progressMax <= 0;

        public int ProgressValue => this.progressValue;

        public int ProgressMax => this.progressMax;

        public string FileName => this.fileName;

        public string ProgressDescription =>
            this.IsIndeterminate ? "Downloading symbols…" : $"{this.progressValue} of {this.progressMax} files";

        /// <summary>
        /// The progress window's names (ProgressDialogWindow) for the title, the file and the count;
        /// its Cancel closes the window, which cancels the download.
        /// </summary>
        public string Label => this.WindowTitle;

        public string CurrentObject => this.FileName;

        public string CountText => this.ProgressDescription;

        public System.Windows.Input.ICommand CancelCommand => Command.Sync<object>(_ => this.CloseWindow());

        /// <summary>
        /// Copies the report into the window on the UI thread; the download goes on without
        /// waiting for it.
        /// </summary>
        public void Report(DownloadProgress value)
        {
            UIThread.InvokeAsync(new global::h.ab.DownloadSymbolsProgress.DownloadProgressUpdater { @this = this, progress = value }, null);
        }
    }
}
