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

		public WorkspaceViewModel Session => ViewModel;

		public WorkspaceViewModel ObjectHandle => ViewModel;

		public IMemorySafeWorkspaceService session => WorkspaceService;

		public IPrismService environment => Application;

		public Window SelectionFrame => Window;

		public Window OwnerWindow => Window;

		public ILogger logger => Logger;

		public IWindowService Windows => WindowService;

		// The lower-case names the dialog functions and the source view read the same values under.
		public IMemorySafeWorkspaceService workspace => WorkspaceService;

		public IMemorySafeWorkspaceService page => WorkspaceService;

		public Window mainWindow => Window;

		public Window viewDialog => Window;

		public WorkspaceViewModel prismWindow => ViewModel;

		public WorkspaceViewModel mainViewModel => ViewModel;

		public Vallavan.Workspace.WorkspaceId workspaceId => WorkspaceId;

		public Vallavan.Workspace.WorkspaceId ws => WorkspaceId;

		public IWindowService windowManager => WindowService;

		public CurrentObjectContext activeObjectRef => CurrentObject;

		public CurrentObjectContext currentObj => CurrentObject;

		/// <summary>The logger the dialogs' operations report to (OperationsViewModel.StartOperation's logger).</summary>
		public ILogger synchronizationContext => Logger;

		public ILogger OperationContext => Logger;

		public Vallavan.Workspace.WorkspaceSourceRef workspaceSourceRef => WorkspaceSource;

		public Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService dialogService => DialogService;

		/// <summary>The workspace's files: its symbol index, which holds the workspace folder's file provider.</summary>
		public Vallavan.Index.Symbol.WorkspaceSymbolIndex workspaceFileScope => WorkspaceService.Symbols;

		/// <summary>The logger the operations the dialogs make themselves report to.</summary>
		public ILogger Operation => Logger;

		/// <summary>Dialogs opened from a workspace show their failures as notices in it.</summary>
		public bool NotifyOnError => true;

		public IMemorySafeWorkspaceService RevisionInfo => WorkspaceService;

		public IMemorySafeWorkspaceService S => WorkspaceService;

		public IMemorySafeWorkspaceService App => WorkspaceService;

		public IWindowService W => WindowService;

		public IPrismService Services => Application;

		public IPrismService SessionLog => Application;

		public WorkspaceViewModel MainViewModel => ViewModel;

		public WorkspaceViewModel mainWindowViewModel => ViewModel;

		public Window Owner => Window;

		public Window AppWindow => Window;

		public IWindowService Prism => WindowService;

		/// <summary>What the workspace queries take as their context: the workspace service.</summary>
		public object QueryContext => WorkspaceService;
	}
}
