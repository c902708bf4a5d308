using System.Windows;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
    /// <summary>
    /// The names the dialog modules read the context's parts under: the workspace as the session,
    /// its window as the dialogs' owner and the window service as the factory of dialog windows.
    /// </summary>
    public sealed partial class AppWorkspaceDialogContext
    {
        public IAppWorkspace Session => this.workspace;

        public Window OwnerWindow => this.window;

        public IWindowService WindowFactory => this.windowService;

        internal IAppWorkspace ddo => this.workspace;

        internal Window ddp => this.window;

        internal IWindowService ddq => this.windowService;

        internal ObjectStore ddr => this.objectStore;

        internal AppWorkspaceViewModel dds => this.viewModel;
    }
}
