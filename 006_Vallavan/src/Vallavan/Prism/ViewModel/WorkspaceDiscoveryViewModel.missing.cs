namespace Vallavan.Prism.ViewModel {
  /// <summary>The discovered module's Show command: the module is selected in its workspace.</summary>
  public sealed partial class WorkspaceDiscoveryViewModel2 {
    internal void Show() {
      // A discovery that gave no module has nothing to show.
      if (this.moduleDef != null) {
        this.workspaceViewModel.SelectModule(this.moduleDef.Id);
      }
    }
  }
}
