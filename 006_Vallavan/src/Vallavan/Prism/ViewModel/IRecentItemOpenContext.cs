namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Seam exposed to recent-item rows so a row can delegate workspace loading and opening
/// back to its owner, report errors and reach the dialog service.
/// </summary>
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public interface IRecentItemOpenContext
{
    /// <summary>
    /// Each open operation returns an F# async, so nothing runs until the caller starts it.
    /// </summary>
    Microsoft.FSharp.Control.FSharpAsync<Vallavan.Prism.WorkspaceInfo> LoadWorkspaceInfoAsync(Vallavan.Workspace.WorkspaceSourceRef p0);
    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> OpenWorkspaceAsync(Vallavan.Workspace.WorkspaceSourceRef p0);
    /// <summary>
    /// reDownload is optional; None leaves the choice of downloading the service package again to
    /// the implementation.
    /// </summary>
    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> OpenServiceWorkspaceAsync(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo serviceInfo, Microsoft.FSharp.Core.FSharpOption<bool> reDownload);
    Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService DialogService { get; }
    /// <summary>
    /// Errors go through NotifyError with a caption and message instead of propagating out of the
    /// row.
    /// </summary>
    void NotifyError(string caption, string message);
}
