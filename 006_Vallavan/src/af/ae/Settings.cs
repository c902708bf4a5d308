/*
 * Gathers helpers around a SettingsViewModel. Three generic factories wrap the view model in a
 * function returning an F# async, and a fourth hands back an existing function value.
 * ResetActionFor picks a reset callback by setting name, and OpenAppSettingsPage shows the
 * application settings page. The factories and reset callbacks capture the view model, so they act
 * on its state at the time they are invoked.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
namespace af.ae;
internal static class Settings
{
    internal static FSharpFunc<a, FSharpAsync<Unit>> mnw<a>(global::Vallavan.Prism.ViewModel.SettingsViewModel viewModel)
    {
        return new h.ae.Settings.gby<a>(viewModel);
    }
    internal static FSharpFunc<a, FSharpAsync<Unit>> mnx<a>(global::Vallavan.Prism.ViewModel.SettingsViewModel viewModel)
    {
        return new h.ae.Settings.gcd<a>(viewModel);
    }
    internal static FSharpFunc<a, FSharpAsync<Unit>> mny<a>(global::Vallavan.Prism.ViewModel.SettingsViewModel viewModel)
    {
        return new h.ae.Settings.gcf<a>(viewModel);
    }
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
    internal static FSharpFunc<a, FSharpAsync<Unit>> mnz<a>()
    {
        return h.ae.Settings.gcj<a>.moi;
    }
    internal static FSharpOption<FSharpFunc<Unit, Unit>> ResetActionFor(global::Vallavan.Prism.ViewModel.SettingsViewModel viewModel, object arg)
    {
        // A non-string argument falls through to null, which F# reads as None, so no reset is
        // offered.
        if (arg is string)
        {
            string text = (string)arg;
            // PackageCachePath is resettable unless it equals both its initial value and the
            // default directory; for example, a path equal to the initial value but not the
            // default still yields Some. Name matching is ordinal and case-sensitive.
            if (string.Equals(text, "PackageCachePath") && (!string.Equals(viewModel.PackageCachePath, viewModel.initialPackageCachePath) || !string.Equals(viewModel.PackageCachePath, global::Vallavan.Workspace.PackageConstants.DefaultPackageCacheDirectory)))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gcy(viewModel));
            }
            // The remaining names always yield Some, whatever their current value.
            if (string.Equals((string)arg, "FindUsagesWindowWidth"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gcz(viewModel));
            }
            if (string.Equals((string)arg, "FindUsagesWindowHeight"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gda(viewModel));
            }
            if (string.Equals((string)arg, "MaximumFlowResultSetCount"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gdb(viewModel));
            }
            if (string.Equals((string)arg, "GraphServerMinHeapSize"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gdc(viewModel));
            }
            if (string.Equals((string)arg, "GraphServerMaxHeapSize"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gdd(viewModel));
            }
            if (string.Equals((string)arg, "GraphLoaderMinHeapSize"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gde(viewModel));
            }
            if (string.Equals((string)arg, "GraphLoaderMaxHeapSize"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gdf(viewModel));
            }
            if (string.Equals((string)arg, "CodeFontSize"))
            {
                return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new h.ae.Settings.gdg(viewModel));
            }
        }
        return null;
    }
    internal static void OpenAppSettingsPage(global::Vallavan.Prism.ViewModel.SettingsViewModel viewModel, Unit unitVar0)
    {
        // The page is selected only when the main window context is a NavigationWindowViewModel,
        // but the main window is activated in every case.
        var win = viewModel.mainWindowContext;
        if (win is global::Vallavan.Prism.Mvvm.ViewModels.Windows.NavigationWindowViewModel navwin)
        {
            navwin.SelectPageByKind(global::Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind.AppSettingsPage, null);
        }
        viewModel.context.WindowService.Application.MainWindow.Activate();
    }
}
