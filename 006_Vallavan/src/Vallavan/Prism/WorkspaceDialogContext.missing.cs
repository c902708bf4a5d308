namespace Vallavan.Prism
{
	using System.Windows;
	using Serilog;
	using Vallavan.Prism.ViewModel;

	// The names the dialogs read the context's values under.
	public sealed partial class WorkspaceDialogContext
	{
		public WorkspaceViewModel WorkspaceViewModel => ViewModel;

		public Window MainWindow => Window;

		public ILogger LogService => Logger;

		public IMemorySafeWorkspaceService Shell => WorkspaceService;

		public IMemorySafeWorkspaceService jqo => WorkspaceService;
	}
}
