/*
 * Backs a troubleshooting view with commands that record a workspace into a recording file, replay
 * such a recording, and capture a performance trace. The three recording commands share one path:
 * a file dialog yields an optional FilePath and None does nothing, the options are read through
 * getOptions, PackageResolutionDepth picks metadata-only or full packages, and packages are
 * replayed only when IsResolvingModulesUsingPackageCache is set. Each step is logged through
 * trace. The two trace commands share traceSession: Start is enabled only while it is None and
 * Stop only while it is Some.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed class TroubleshootingViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
	internal NotificationCollectionViewModel notifications;

	/// <summary>
	/// Invoked with unit at the start of each command run, so every run sees the options as they
	/// are at that moment.
	/// </summary>
	internal FSharpFunc<Unit, WorkspaceTroubleshootingOptions> getOptions;

	internal IDialogService dialogService;

	/// <summary>
	/// Shared by all instances; the recording commands log each step through it.
	/// </summary>
	internal static Vallavan.Basis.Trace<TroubleshootingViewModel> trace = new Vallavan.Basis.Trace<TroubleshootingViewModel>(Vallavan.Basis.PrismActivitySources.activitySource);

	/// <summary>How far the start-up code (Prism.Core.Troubleshooting) has come in setting trace.</summary>
	internal static int init;

	/// <summary>
	/// Recordings are looked for under the per-user application data folder, for example
	/// AppData\Roaming\Vallavan.Prism on Windows.
	/// </summary>
	internal string wrecDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Vallavan.Prism");

	internal string unwrecDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Vallavan.Prism");

	internal FSharpOption<JsonlTraceSession> traceSession;

	internal TroubleshootingViewModel(
		NotificationCollectionViewModel notifications,
		FSharpFunc<Unit, WorkspaceTroubleshootingOptions> getOptions,
		IDialogService dialogService)
	{
		this.notifications = notifications;
		this.getOptions = getOptions;
		this.dialogService = dialogService;
		// Starts as None, so only StartTraceCommand is enabled at first.
		traceSession = null;
	}

	public FSharpOption<FilePath> SelectWorkspaceFile()
	{
		string filter = "Code Workspace files|*" + ".code-workspace";

		// No initial folder is passed here, unlike SelectWorkspaceRecordingFile, which opens in
		// wrecDir.
		FileInfo file = dialogService.OpenFileDialog("Open Workspace File", ".code-workspace", filter, null);

		// A null FileInfo becomes None, which every caller treats as nothing to do.
		return file != null ? FSharpOption<FilePath>.Some(FilePath.New(file.FullName)) : null;
	}

	public FSharpOption<FilePath> SelectWorkspaceRecordingFile()
	{
		string filter = "Prism Workspace Recording files|*" + ".wrec";

		FileInfo file = dialogService.OpenFileDialog("Open Prism Workspace Recording File", ".wrec", filter, wrecDir);

		return file != null ? FSharpOption<FilePath>.Some(FilePath.New(file.FullName)) : null;
	}

	public IRelayCommand<object> RecordCodeWorkspaceCommand
	{
		get
		{
			return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
			{
				FSharpOption<FilePath> selected = SelectWorkspaceFile();

				if (selected != null)
				{
					FilePath file = selected.Value;
					var workspaceFile = WorkspaceFile.ofFile(file);
					WorkspaceTroubleshootingOptions options = getOptions.Invoke(null);
					trace.Info($"Packages: {options.PackageResolutionDepth}");
					// Only a MetadataOnly depth maps to PackagesType.MetadataOnly; every other
					// depth records full packages.
					var packagesType = options.PackageResolutionDepth.IsMetadataOnly ? PackagesType.MetadataOnly : PackagesType.Full;
					// The using declaration disposes the recorder when the lambda ends, after the
					// file is saved; session, declared later, is disposed before it.
					using var recorder = WorkspaceRecorder.initModelRecorder(workspaceFile, packagesType);
					trace.Info($"Recording: {options.IsResolvingModulesUsingPackageCache}");
					if (options.IsResolvingModulesUsingPackageCache)
					{
						// Runs while the recorder's session is still open, before
						// StopActiveSession ends it below; the returned value is discarded.
						_ = recorder.ReplayAllPackages(options.PackageResolutionDepth);
					}
					trace.Info($"Snapshot taken from file: {file.Value}");
					using var session = recorder.StopActiveSession();
					var filePath = WorkspaceRecordingFile.generateFilePath(file);
					trace.Info($"Saving to file: {filePath}");
					WorkspaceRecordingFile.save(filePath, session);
					trace.Info($"Saved to file: {filePath}");
				}
			}), null);
		}
	}

	public IRelayCommand<object> RecordDirectoryCommand
	{
		get
		{
			return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
			{
				FSharpOption<FilePath> selected = SelectWorkspaceFile();

				if (selected != null)
				{
					FilePath file = selected.Value;
					WorkspaceTroubleshootingOptions options = getOptions.Invoke(null);
					trace.Info($"Packages: {options.PackageResolutionDepth}");
					var packagesType = options.PackageResolutionDepth.IsMetadataOnly ? PackagesType.MetadataOnly : PackagesType.Full;
					// Unlike RecordCodeWorkspaceCommand, this loads the workspace from disk and
					// saves the result of CreateSnapshot, with no recording session to stop.
					var workspace = FromDisk.ofWorkspaceFileWithPackages(file, packagesType);
					trace.Info($"Recording: {options.IsResolvingModulesUsingPackageCache}");
					if (options.IsResolvingModulesUsingPackageCache)
					{
						_ = workspace.ReplayAllPackages(options.PackageResolutionDepth);
					}
					trace.Info($"Snapshot taken from file: {file.Value}");
					var snapshot = workspace.CreateSnapshot();
					var filePath = WorkspaceRecordingFile.generateFilePath(file);
					trace.Info($"Saving to file: {filePath}");
					WorkspaceRecordingFile.save(filePath, snapshot);
					trace.Info($"Saved to file: {filePath}");
				}
			}), null);
		}
	}

	public IRelayCommand<object> PlayCodeWorkspaceRecordingCommand
	{
		get
		{
			return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
			{
				FSharpOption<FilePath> selected = SelectWorkspaceRecordingFile();

				if (selected != null)
				{
					FilePath recording = selected.Value;
					trace.Info($"Loading recording file {recording.Value}");
					var snapshotRecording = WorkspaceRecordingFile.load(recording);
					trace.Info($"Loaded recording file {snapshotRecording.File.Value}");
					// The workspace to open is resolved from the loaded recording, not chosen by
					// the user.
					FilePath file = WorkspaceRecordingFile.resolveWorkspaceFile(snapshotRecording);
					trace.Info($"Found workspace file {file.Value}");
					WorkspaceTroubleshootingOptions options = getOptions.Invoke(null);
					trace.Info($"Packages: {options.PackageResolutionDepth}");
					var packagesType = options.PackageResolutionDepth.IsMetadataOnly ? PackagesType.MetadataOnly : PackagesType.Full;
					// Disposed when the lambda ends, after the snapshot has been applied.
					using var recorder = WorkspaceRecorder.Create(file, packagesType);
					trace.Info($"Replaying: {options.IsResolvingModulesUsingPackageCache}");
					if (options.IsResolvingModulesUsingPackageCache)
					{
						_ = recorder.ReplayAllPackages(options.PackageResolutionDepth);
					}
					trace.Info($"Apply snapshot: {recording.Value}");
					// Applied last, after any package replay, onto the recorder built for the
					// resolved workspace.
					WorkspaceRecorder.applySnapshot(true, snapshotRecording, recorder);
					trace.Info($"Applied snapshot: {recording.Value}");
				}
			}), null);
		}
	}

	public IRelayCommand<object> StartTraceCommand
	{
		get
		{
			return Command.Sync<object>(FuncConvert.FromAction<object>(_ =>
			{
				JsonlTraceSession session = JsonlTraceSession.StartNew();
				// Storing the session disables this command until a session is present no more;
				// nothing here clears it, so only one trace can be started. The commands are made
				// again so the views ask both whether they can run now.
				traceSession = FSharpOption<JsonlTraceSession>.Some(session);
				OnPropertiesChanged(nameof(StartTraceCommand), nameof(StopTraceCommand));
			}), FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => traceSession == null)));
		}
	}

	public IAsyncRelayCommand<object> StopTraceCommand
	{
		get
		{
			return Command.Async<object>(FuncConvert.FromFunc<object, Task>(async _ =>
			{
				// Throws when no session exists. The enable test below keeps the command from
				// running in that state, and because the lambda is async, the exception ends up in
				// the returned task.
				JsonlTraceSession session = traceSession != null ? traceSession.Value : throw new Exception("No trace session");
				using FileStream stream = new FileStream("PerfTrace.jsonl", FileMode.Create);
				// Uses Snapshot's default one-second flush timeout.
				ReadOnlyMemory<byte> data = session.Snapshot();
				await stream.WriteAsync(data);
			}), FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => traceSession != null)));
		}
	}
}
