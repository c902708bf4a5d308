using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// What the About page shows: the version, how the application was installed, the licence line
    /// and the build. The main window makes a new one each time it is asked (MainWindowViewModel.About).
    /// </summary>
    public sealed class AboutPageViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
    {
        internal readonly IDialogService dialogService;

        public AboutPageViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        /// <summary>The shell whose log and licence commands the page offers.</summary>
        public IAppShell Context { get; set; }

        public string VersionText { get; set; }

        public string PackageText { get; set; }

        public string LicenseText { get; set; }

        public int BuildYear { get; set; }

        public string BuildSha { get; set; }

        public string BuildTimestamp { get; set; }

        public string BuildExpirationTimestamp { get; set; }
    }
}
