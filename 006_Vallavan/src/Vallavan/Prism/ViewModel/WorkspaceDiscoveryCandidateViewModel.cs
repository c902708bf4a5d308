namespace Vallavan.Prism.ViewModel;

/// <summary>
/// One selectable row in the Workspace Discovery dialog: a discovered module paired with a
/// checkbox flag the user toggles to include this module in the resulting workspace.
/// </summary>
[System.Serializable]
[Microsoft.FSharp.Core.SealedAttribute(true)]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class WorkspaceDiscoveryCandidateViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// Checkbox state bound to the dialog; only chosen rows are included in the resulting
    /// workspace.
    /// </summary>
    internal bool isChosen;

    internal Vallavan.Prism.ViewModel.DiscoveredModuleViewModel discovery;

    public WorkspaceDiscoveryCandidateViewModel(Vallavan.Prism.ViewModel.DiscoveredModuleViewModel discovery, bool isChosen)
    {
        this.discovery = discovery;
        this.isChosen = isChosen;
    }

    public Vallavan.Prism.ViewModel.DiscoveredModuleViewModel Discovery => this.discovery;

    public bool IsChosen
    {
        get => this.isChosen;
        set => this.Set(ref this.isChosen, value, nameof(IsChosen));
    }
}
