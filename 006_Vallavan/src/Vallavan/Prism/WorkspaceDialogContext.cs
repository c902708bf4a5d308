/*
 * Bundles the services, view model, owner window, workspace identity, current object, navigation
 * registry and a session flag that dialogs are opened against. Every value is fixed in the
 * constructor, so a context is a snapshot and does not follow later changes.
 * WorkspaceDialogService gets a context from its getContext function when it opens a dialog, reads
 * single members such as WindowService or WorkspaceService, and passes the whole context to
 * several dialogs.
 */
namespace Vallavan.Prism
{
	using System;
	using System.Windows;
	using Microsoft.FSharp.Core;
	using Serilog;
	using Vallavan.Prism.Mvvm.ViewModels.Windows;
	using Vallavan.Prism.ViewModel;
	using Vallavan.Workspace;

	// Workspace and window state that dialogs are opened against.
	[Serializable]
	[NoComparison]
	[NoEquality]
	public sealed partial class WorkspaceDialogContext
	{
		/// <summary>
		/// Assigns each argument to its property with no null checks. The parameter named workspace
		/// lands in WorkspaceAgent, not in Workspace.
		/// </summary>
		public WorkspaceDialogContext(
			IMemorySafeWorkspaceService workspaceService,
			WorkspaceViewModel viewModel,
			Window window,
			IWindowService windowService,
			IWorkspace workspace,
			WorkspaceSourceRef workspaceSource,
			WorkspaceId workspaceId,
			IPrismService application,
			IDialogService dialogService,
			ILogger logger,
			CurrentObjectContext currentObject,
			LocalNavigationRegistry localNavRegistry,
			bool isSessionActive)
		{
			// Workspace is an alias for this same value, so the two properties always return the
			// same instance.
			WorkspaceService = workspaceService;
			ViewModel = viewModel;
			Window = window;
			WindowService = windowService;
			WorkspaceAgent = workspace;
			WorkspaceSource = workspaceSource;
			WorkspaceId = workspaceId;
			Application = application;
			DialogService = dialogService;
			Logger = logger;
			CurrentObject = currentObject;
			LocalNavRegistry = localNavRegistry;
			IsSessionActive = isSessionActive;
		}

		public IMemorySafeWorkspaceService WorkspaceService { get; }

		public WorkspaceViewModel ViewModel { get; }

		public Window Window { get; }

		public IWindowService WindowService { get; }

		/// <summary>The workspace's agent: its modules and their discovery.</summary>
		public IWorkspace WorkspaceAgent { get; }

		/// <summary>The workspace the dialogs work on: its service (symbols, operations, navigation).</summary>
		public IMemorySafeWorkspaceService Workspace => WorkspaceService;

		public WorkspaceSourceRef WorkspaceSource { get; }

		public WorkspaceId WorkspaceId { get; }

		public IPrismService Application { get; }

		public IDialogService DialogService { get; }

		public ILogger Logger { get; }

		public CurrentObjectContext CurrentObject { get; }

		public LocalNavigationRegistry LocalNavRegistry { get; }

		/// <summary>
		/// Copied once at construction, so it does not change if the session starts or ends
		/// afterwards.
		/// </summary>
		public bool IsSessionActive { get; }

		/// <summary>
		/// Lists every property by name, so the
		/// logger, window and services all appear in the output.
		/// </summary>
		public override string ToString()
		{
			// The Workspace and WorkspaceService entries print the same object twice. Null members
			// print as empty text, and the bool prints as True or False.
			return "WorkspaceDialogContext { WorkspaceService = " + WorkspaceService
				+ "; ViewModel = " + ViewModel
				+ "; Window = " + Window
				+ "; WindowService = " + WindowService
				+ "; WorkspaceAgent = " + WorkspaceAgent
				+ "; Workspace = " + Workspace
				+ "; WorkspaceSource = " + WorkspaceSource
				+ "; WorkspaceId = " + WorkspaceId
				+ "; Application = " + Application
				+ "; DialogService = " + DialogService
				+ "; Logger = " + Logger
				+ "; CurrentObject = " + CurrentObject
				+ "; LocalNavRegistry = " + LocalNavRegistry
				+ "; IsSessionActive = " + IsSessionActive + " }";
		}
	}
}
