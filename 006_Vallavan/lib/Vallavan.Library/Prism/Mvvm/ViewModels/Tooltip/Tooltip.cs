namespace Vallavan.Prism.Mvvm.ViewModels.Tooltip;

/// <summary>
/// Which answer a short-lived tip from the shell gives (IAppShell.ShowTooltip): a go-to-path
/// expression found nothing, found several objects, or went to its place.
/// </summary>
public enum Tooltip
{
    NotFound,
    GoToPathAmbiguous,
    GoToPathSuccess,
}
