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

		public WorkspaceViewModel Session => ViewModel;

		public WorkspaceViewModel jqp => ViewModel;

		public WorkspaceViewModel ObjectHandle => ViewModel;

		public IMemorySafeWorkspaceService session => WorkspaceService;

		public IPrismService jqv => Application;

		public IPrismService environment => Application;

		public Window jqq => Window;

		public Window SelectionFrame => Window;

		public Window OwnerWindow => Window;

		public Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService jqw => DialogService;

		public ILogger jqx => Logger;

		public ILogger logger => Logger;

		public IWindowService Windows => WindowService;
	}
}
