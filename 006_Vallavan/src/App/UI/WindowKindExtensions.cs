// The telemetry window kinds (WindowKind) that callers hand to the window service, mapped to the
// window service's own kinds (PrismWindowKind).
using System;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism
{
    /// <summary>
    /// Maps telemetry kinds to the window service's kinds. Some targets are aliases that the window
    /// service resolves itself: MainWindow becomes Main, and ProgressDownloadSymbols and
    /// ProgressDialog share one dialog. ExceptionMessageWindow and MessageWindow both map to
    /// Message. A telemetry kind not listed here throws NotSupportedException, and a mapped kind
    /// can still throw in WindowService.GetWindow when that service makes no window for it.
    /// </summary>
    public static class WindowKindExtensions
    {
        /// <summary>The window of the given kind (see IWindowService.GetWindow).</summary>
        public static Window GetWindow(this IWindowService windowService, WindowKind kind) =>
            windowService.GetWindow(kind.ToPrismWindowKind());

        /// <summary>The window service's kind for a telemetry window kind; kinds with no window say so.</summary>
        public static PrismWindowKind ToPrismWindowKind(this WindowKind kind) => kind switch
        {
            WindowKind.NavigationWindow => PrismWindowKind.NavigationWindow,
            WindowKind.MainWindow => PrismWindowKind.MainWindow,
            WindowKind.WorkspaceWindow => PrismWindowKind.WorkspaceWindow,
            WindowKind.ExceptionMessageWindow or WindowKind.MessageWindow => PrismWindowKind.Message,
            WindowKind.WorkspaceLoaderWindow => PrismWindowKind.LoadingWindow,
            WindowKind.GoToPositionWindow => PrismWindowKind.GoToPosition,
            WindowKind.GoToPrismPathWindow => PrismWindowKind.GoToPrismPathWindow,
            WindowKind.FeedbackWindow => PrismWindowKind.FeedbackWindow,
            WindowKind.TrialLicenseRequestWindow => PrismWindowKind.TrialLicenseWindow,
            WindowKind.ProceduralGraphWindow => PrismWindowKind.ProceduralFlowGraphWindow,
            WindowKind.TransferFieldsWindow => PrismWindowKind.TransferFieldsWindow,
            WindowKind.ExploreTableRelationsWindow => PrismWindowKind.ExploreTableRelationsWindow,
            WindowKind.ExploreFileProviderWindow => PrismWindowKind.ExploreFileProviderWindow,
            WindowKind.ExploreOutlineWindow => PrismWindowKind.ExploreOutlineWindow,
            WindowKind.SettingsWindow => PrismWindowKind.SettingsWindow,
            WindowKind.ActivationWindow => PrismWindowKind.LicenseKeyWindow,
            WindowKind.WindowsAdjustmentWindow => PrismWindowKind.WindowsAdjustment,
            WindowKind.CodeFragmentWindow => PrismWindowKind.CodeFragmentWindow,
            WindowKind.ObjectDependencyWindow => PrismWindowKind.ObjectDependencyWindow,
            WindowKind.ProgressWindow => PrismWindowKind.ProgressDialog,
            WindowKind.OpenFromServiceWindow => PrismWindowKind.OpenFromBcWindow,
            WindowKind.DownloadSymbolsProgressWindow => PrismWindowKind.ProgressDownloadSymbols,
            _ => throw new NotSupportedException("No window is written for the window kind " + kind),
        };
    }
}
