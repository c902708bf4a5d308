namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The workspace's settings page as the workspace view model holds it (WorkspaceViewModel.
/// WorkspaceSettings). Nothing reads or sets a member of it yet, so it holds none.
/// </summary>
public sealed class WorkspaceSettingsViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
}
