using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class DiscoveredModuleViewModel
    {
        /// <summary>
        /// A discovery as a row: its path, and the module it read (a workspace module from the
        /// workspace's sources, a package module from a package) when reading it succeeded.
        /// </summary>
        public DiscoveredModuleViewModel(WorkspaceViewModel workspaceViewModel, WorkspaceDiscovery discovery, IMemorySafeWorkspaceService context)
        {
            this.workspaceViewModel = workspaceViewModel;
            this.discovery = discovery;
            this.context = context;
            this.path = discovery.Path;
            this.physicalPathOpt = null;
            this.moduleDef = discovery.TryGetModule is { } module
                ? ModuleViewModelMapExtensions.ToModuleViewModel(context, module.Value, discovery.IsWorkspaceModule ? ModuleSourceType.WorkspaceSource : ModuleSourceType.Package)
                : null;
        }

        /// <summary>Opens the discovered file (app.json or package) with the program the shell gives it.</summary>
        public void OpenPath() => Browser.Open(this.path.Name);

        /// <summary>Shows the discovery selected on the workspace's discovery page.</summary>
        public void Show()
        {
            this.workspaceViewModel.Modules.SelectedDiscovery = this;
            this.workspaceViewModel.ShowDiscovery();
        }
    }
}
