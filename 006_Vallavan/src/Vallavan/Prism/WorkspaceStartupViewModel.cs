/*
 * Shows the progress of opening a workspace and turns a WorkspaceStartupAgent's stage, progress
 * counters and a WorkflowState into bindable text, visibility flags and commands. RunAsync drives
 * the agent: discovery first, then start, which gets the shared stopwatch and the updateUI
 * callback. StartAsync awaits the ok completion source. The Ok command completes that source and
 * the Cancel command cancels it. Every change to WorkflowState goes through its setter, which
 * raises notifications for all dependent properties. Entering the Exception state stops the clock
 * and builds the diagnostics.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Serilog;
using Serilog.Events;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
	[Sealed]
	public sealed partial class WorkspaceStartupViewModel : WindowViewModel, IAsyncDisposable
	{
		internal TimeSpan updateInterval;

		public WorkflowState WorkflowState
		{
			get => this.workflowState;
			set
			{
				// The Equals check means setting the same state again raises no notifications and
				// rebuilds no diagnostics.
				if (!value.Equals(this.workflowState))
				{
					this.workflowState = value;
					this.logger.Debug("{descriptor:l} WorkflowState={workflowState}", descriptor, workflowState);
					if (this.workflowState is WorkflowState.Exception exception)
					{
						// Stopping the clock freezes Elapsed and switches it to two-decimal
						// output. Clearing the remaining-time text keeps a stale estimate from
						// surviving the failure.
						this.clock.Stop();
						this.remainingTimeText = "";
						this.OnPropertyChanged(nameof(Elapsed));
						this.OnPropertyChanged(nameof(TimeText));
						createDiagnosticViewModels(exception.item);
					}
					this.OnPropertyChanged(nameof(WorkflowState));
					this.OnPropertyChanged(nameof(HeadingAction));
					// The command properties build a new command on each read, so this
					// notification makes bindings fetch a command whose can-execute reflects the
					// new state.
					this.OnPropertyChanged(nameof(OkCommand));
					this.OnPropertyChanged(nameof(OkCommandText));
					this.OnPropertyChanged(nameof(CancelCommand));
					this.OnPropertyChanged(nameof(CancelCommandText));
					this.OnPropertyChanged(nameof(ProgressVisible));
					this.OnPropertyChanged(nameof(Diagnostics));
					this.OnPropertyChanged(nameof(DiagnosticsVisible));
				}
			}
		}

		public ProgressIndex Progress => this.startupAgent.Progress;
		
		/// <summary>
		/// Progress is determinate only when the agent reports a total. Without one, the bar stays
		/// indeterminate.
		/// </summary>
		public bool IsProgressDeterminate => this.Progress.Total is { IsSome: true } total;
		public bool ProgressVisible => workflowState switch
		{
			WorkflowState.Running _ => true,
			WorkflowState.Cancelation _ => true,
			_ => false
		};

		public ObservableCollection<object> Diagnostics => this.diagnostics;
		public bool DiagnosticsVisible => workflowState switch
		{
			WorkflowState.Exception _ => true,
			_ => false
		};

		/// <summary>
		/// The clockface advances one glyph per elapsed second and wraps over the four faces. For
		/// example, 6 seconds gives index 6 % 4 = 2, which is "◶".
		/// </summary>
		public string Clockface => clockfaces[((int)clock.Elapsed.TotalSeconds) % clockfaces.Length];
		public string Elapsed
		{
			get
			{
				// Verbose logging shows four decimals. A stopped clock shows two, and a running
				// one shows whole seconds, so 12.789 seconds reads "12s" while running and
				// "12.79s" once stopped.
				double seconds = this.clock.Elapsed.TotalSeconds;

				if (logger.IsEnabled(LogEventLevel.Verbose))
					return $"{seconds.ToString("F4", CultureInfo.InvariantCulture)}s";
				
				if (!this.clock.IsRunning)
					return $"{seconds.ToString("F2", CultureInfo.InvariantCulture)}s";
				
				return $"{((int)seconds).ToString(CultureInfo.InvariantCulture)}s";
			}
		}
		
		public double OverallProgress => overallProgress;

		public string TimeText
		{
			get
			{
				string result;
				if (this.WorkflowState is WorkflowState.Exception)
				{
					result = "";
				}
				else if (this.clock.IsRunning && this.clock.Elapsed < TimeSpan.FromSeconds(2))
				{
					result = "";
				}
				else if (this.remainingTimeText is not { Length: 0 })
				{
					result = this.remainingTimeText;
				}
				else
				{
					result = $"Elapsed {this.Elapsed}";
				}
				return result;
			}
		}

		public string WorkspaceName
		{
			get
			{
				// Trailing separators are trimmed first so folder paths yield their last segment.
				// For example, "C:\src\app.code-workspace" gives "app", an existing file
				// "C:\src\proj\x.json" gives "proj", and "C:\src\proj\" gives "proj".
				string full = WorkspaceDescriptor.TrimEnd('\\', '/');
				if (full.EndsWith(".code-workspace", StringComparison.OrdinalIgnoreCase))
					return Path.GetFileNameWithoutExtension(full);
				else if (File.Exists(full))
					return Path.GetFileName(Path.GetDirectoryName(full));
				else
					return Path.GetFileName(full);
			}
		}

		/// <summary>
		/// When a workspace name exists, the heading ends with a space and leaves the name out.
		/// </summary>
		public string HeadingAction => (this.workflowState, string.IsNullOrEmpty(WorkspaceName)) switch
		{
			(WorkflowState.Exception _, true) => "Could not open the workspace",
			(WorkflowState.Exception _, false) => "Could not open ",
			(_, true) => "Opening workspace…",
			_ => "Opening ",
		};
		public string WorkspacePathLead
		{
			get
			{
				string path = WorkspaceDescriptor.TrimEnd('\\', '/');
				// Removes the last path segment and keeps its separator, so "C:\src\proj" gives
				// the lead "C:\src\" for the name "proj".
				return path.Substring(0, path.Length - WorkspacePathName.Length);
			}
		}

		public string WorkspacePathName => Path.GetFileName(WorkspaceDescriptor.TrimEnd('\\', '/'));
		public string Stage
		{
			get
			{
				WorkspaceStartupViewModel self = this;
				string result;
				// Once a final stage has been set, it replaces all agent-derived text.
				if (self.IsFinalStage)
				{
					result = self.FinalStage;
				}
				else
				{
					string step;
					var stage = startupAgent.Stage;
					switch (stage)
					{
						case WorkspaceStartupStage.DiscoverModules:
							step = "1 of 2";
							result = "Initializing...";
							break;
						
						case WorkspaceStartupStage.ExtractingReferences:
						{
							string phase;
							{
								string phase1;
								ProgressIndex progress1;
								// During package registration, the package counters are reported.
								// Otherwise, the agent's general progress is used.
								if (
									(startupAgent.DiscoveryPhase is
										WorkspaceDiscoveryPhase.RegisterPackages))
								{
									phase1 = "Extracting packages";
									progress1 = startupAgent.Packages;
								}
								else
								{
									phase1 = "Discovering modules";
									progress1 = startupAgent.Progress;
								}

								// An unknown or zero total gives "X...", an index at or past the
								// total gives just "X", and otherwise the text reads "X... 3 of
								// 10".
								phase =
									progress1.Total is { IsSome: true } total1
										? (int)total1.Item == 0
											? $"{phase1}..."
											: (int)progress1.Index >= (int)total1.Item
												? phase1
												: $"{phase1}... {((int)progress1.Index).ToString(CultureInfo.InvariantCulture)} of {((int)total1.Item).ToString(CultureInfo.InvariantCulture)}"
										: $"{phase1}...";
								step = "1 of 2";
							}
							result = phase;
							break;
						}
						case WorkspaceStartupStage.ExtractingSymbols: 
						{
							ProgressIndex progress = this.startupAgent.Progress;
							// Uses the same three-way choice on the agent's progress. When the
							// index reaches a total of 40, the text becomes "Resolved 40 modules".
							string references =
								progress.Total is { IsSome: true } total
									? (int)total.Item == 0
										? "Resolving dependencies..."
										: (int)progress.Index >= (int)total.Item
											? $"Resolved {((int)total.Item).ToString(CultureInfo.InvariantCulture)} modules"
											: $"Resolving dependencies... {((int)progress.Index).ToString(CultureInfo.InvariantCulture)} of {((int)total.Item).ToString(CultureInfo.InvariantCulture)}"
									: "Resolving dependencies...";
							string text = references;
							step = "1 of 2";
							result = text;
							break;

						}
						case WorkspaceStartupStage.IndexSymbols:
						{
							WorkspaceIndexingStage indexingStage = startupAgent.IndexingStage;
							string text =
								indexingStage switch
								{
									WorkspaceIndexingStage.Resolve resolve =>
										$"{resolve.Item.Description}...",

									WorkspaceIndexingStage.Saving =>
										"Symbol indexing completed...",

									_ =>
										((IWorkspaceSnapshot)this.startupAgent.Workspace).ScanCompleted
											? "Indexing symbols..."
											: "Loading and indexing symbols..."
								};
							step = "2 of 2";
							result = text;
							break;
						}
						case WorkspaceStartupStage.Completed:
							step = "";
							result = "Symbol indexing completed...";
							break;

						default:
						{
							step = "1 of 2";
							result = "Initializing...";
							break;
						}
					}
					// Only the Completed stage has an empty step and so gets no prefix. The other
					// stages read like "Step 2 of 2 · Indexing symbols...".
					result = step is { Length: 0 } ? result : $"Step {step} · {result}";
				}
				return result;
			}
		}

		public string FinalStage
		{
			get => finalStage;
			set 
			{
				// Setting a new final stage also raises Stage and sets IsFinalStage, after which
				// Stage returns this text.
				if (SetAndThen(ref finalStage, value, nameof(FinalStage)))
				{
					this.logger.Debug("{descriptor:l} FinalStage={value}", descriptor, value);
					OnPropertyChanged(nameof(FinalStage));
					OnPropertyChanged(nameof(Stage));
					IsFinalStage = true;
				}
			}
		}

		public bool IsFinalStage
		{
			get => isFinalStage;
			internal set
			{
				if (SetAndThen(ref isFinalStage, value, nameof(IsFinalStage)))
				{
					this.logger.Debug("{descriptor:l} IsFinalStage={value}", descriptor, value);
				}
			}
		}

		/// <summary>
		/// Each read wraps the agent's current parser in a new view model.
		/// </summary>
		public CompilationUnitParserAgentViewModel Parser =>
			new (startupAgent.Parser);
		public bool IsParserVisible => isParserVisible;

		public ObservableCollection<WorkspaceDiscoveryViewModel> Discoveries => discoveries;
		public bool DiscoveriesVisible
		{
			get => discoveriesVisible;
			set
			{
				if (this.discoveriesVisible != value)
				{
					this.discoveriesVisible = value;
					OnPropertyChanged(nameof(DiscoveriesVisible));
				}
			}
		}

		public ListCollectionView<ModuleStatusViewModel, ObservableCollection<ModuleStatusViewModel>> Modules =>
			modulesView;
		public bool ModulesVisible
		{
			get => modulesVisible;
			set
			{
				if (this.modulesVisible != value)
				{
					this.modulesVisible = value;
					OnPropertyChanged(nameof(ModulesVisible));
				}
			}
		}

		#region Runtime operations
		public FSharpAsync<Unit> StartAsync() =>
			FSharpAsync.AwaitTask(ok.Task);

		public FSharpAsync<FSharpOption<ResetRef<WorkspaceSymbolIndex>>> RunAsync()
		{
			async Task<FSharpOption<ResetRef<WorkspaceSymbolIndex>>> run()
			{
				try
				{
					logger.Debug(
						"{Descriptor:l} launching workspace startup agent task",
						descriptor);

					// CompleteAdding closes the cleanup queue, so this entry is the last one it
					// accepts.
					cleanup.Add("Cleanup agent start function", descriptor);
					cleanup.CompleteAdding();

					// Discovery must finish before start, which then updates the UI through
					// updateUI using the shared stopwatch.
					await startupAgent.discover();

					await startupAgent.start(clock, updateUI);

					logger.Debug(
						"{descriptor:l} completed successfully, respawing", 
						descriptor);

					return startupAgent.Index;
				}
				catch (OperationCanceledException)
				{
					logger.Debug(
						"{descriptor:l} -- Operation was canceled:",
						descriptor);

					// A null result is F#'s None, so a canceled startup yields no index instead of
					// an error.
					return null;
				}
				catch (Exception ex)
				{
					logger.Error(ex,
						"{descriptor:l} -- Error:",
						descriptor);

					// Records the failure as the workflow state, then rethrows so the awaiting F#
					// computation faults too.
					this.workflowState = new WorkflowState.Exception(ex);
					throw;
				}
			}

			// Delay defers run() until the returned async is executed, so each execution starts a
			// new run.
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
				FuncConvert.FromFunc<Unit, FSharpAsync<FSharpOption<ResetRef<WorkspaceSymbolIndex>>>>(
					_ => FSharpAsync.AwaitTask(run())
				)
			);
		}
		#endregion
	
		#region Windows.ViewModel
		
		#region UI validation and commands	
		/// <summary>
		/// Ok is enabled only after a failure. It completes the task that StartAsync awaits.
		/// </summary>
		public IRelayCommand<object?> OkCommand => Command.Sync<object?>(
			FuncConvert.FromAction<object?>(_ => ok.TrySetResult()),
			FSharpOption<FSharpFunc<object?, bool>>.Some(
				FuncConvert.FromFunc<object?, bool>(_ =>
					this.workflowState is WorkflowState.Exception))
		);

		public string OkCommandText => "Ok";

		/// <summary>
		/// Cancel goes through the WorkflowState setter so dependents refresh, then cancels the
		/// task awaited by StartAsync. It disables itself once the state is Canceling.
		/// </summary>
		public IAsyncRelayCommand<object?> CancelCommand => Command.Async<object?>(
			FuncConvert.FromFunc<object?, FSharpAsync<Unit>>(_ =>
			{
				this.WorkflowState = new WorkflowState.Canceling();
				ok.TrySetCanceled();
				return FSharpAsync.AwaitTask(Task.CompletedTask);
			}),
			FSharpOption<FSharpFunc<object?, bool>>.Some(
				FuncConvert.FromFunc<object?, bool>(_ =>
					this.workflowState is not WorkflowState.Canceling))
		);

		public string CancelCommandText => this.workflowState switch
		{
			WorkflowState.Exception _ =>
				"...",
			WorkflowState.Canceling =>
				"Canceling",
			WorkflowState.Cancelation =>
				"...",
			_ =>
				"Cancel"
		};
		
		#endregion
		
		ValueTask IAsyncDisposable.DisposeAsync() => ValueTask.CompletedTask;

		internal WorkspaceStartupAgent startupAgent;

		internal void createDiagnosticViewModels(Exception ex)
		{
			// Starts from an empty list of critical module errors and lets createViewModels fill
			// it from the exception.
			FSharpRef<FSharpList<CriticalModuleError>> CriticalModuleErrors = new (FSharpList<CriticalModuleError>.Empty);

			createViewModels(ex, CriticalModuleErrors);
		}

		internal ILogger logger = LogContext.ForType<WorkspaceStartupAgent>();

		internal FSharpRef<WorkspaceStartupViewModel> self = new (null!);
		
		internal static Trace<WorkspaceStartupViewModel> trace =
			new (nameof(WorkspaceStartupViewModel));

		/// <summary>
		/// Each instance gets a unique tag that prefixes its log messages.
		/// </summary>
		internal string descriptor = nameof(WorkspaceStartupViewModel) + "[" + Ulid.NewUlid() + "]";
		internal CleanupQueue<string> cleanup = new();

		internal string [] clockfaces = [ "◴", "◷", "◶", "◵" ];
		internal Stopwatch clock = new ();

		internal ObservableCollection<object> diagnostics = [];
		internal ObservableCollection<WorkspaceDiscoveryViewModel> discoveries = [];
		internal bool isParserVisible = false;
		/// <summary>
		/// Shared by StartAsync and both commands. TrySet calls let the first of Ok or Cancel
		/// decide the outcome.
		/// </summary>
		internal SafeTaskCompletionSource<Unit> ok = new();

		internal WorkflowState workflowState =
			new WorkflowState.Running();
		internal string finalStage = "";
		internal bool isFinalStage = false;
		internal bool discoveriesVisible = false;
		internal bool modulesVisible = false;
		internal bool moduleRefreshRequested = false;
		internal int updateCounter = 0;
		internal int updateUIFailureCount = 0;
		internal double overallProgress;
		internal FSharpValueOption<TimeSpan> indexingStartedAt = FSharpValueOption<TimeSpan>.None;
		internal string remainingTimeText = "";
		internal DateTime lastEtaTextUpdate = DateTime.UnixEpoch;
		internal ObservableCollection<ModuleStatusViewModel> modules = [];
		internal ListCollectionView<ModuleStatusViewModel, ObservableCollection<ModuleStatusViewModel>> modulesView;
		#endregion
	}

	/// <summary>
	/// Adapts one discovery result for display, giving its file name and whether it came from the
	/// workspace or from a package. Any other case of the union throws.
	/// </summary>
	[Sealed]
	public sealed class WorkspaceDiscoveryViewModel(WorkspaceDiscovery discovery) : Mvvm.ViewModels.ViewModel
	{
		internal WorkspaceDiscovery discovery = discovery;

		public string Path => discovery switch
		{
			WorkspaceDiscovery.WorkspaceModule { Item1: var file } => file.Name,
			WorkspaceDiscovery.PackageModule { Item1: var file } => file.Name,
			_ => throw new Exception("Unexpected discrmininator"),
		};
		public string Kind => discovery switch
		{
			WorkspaceDiscovery.WorkspaceModule _ => "Workspace",
			WorkspaceDiscovery.PackageModule _ =>  "Package",
			_ => throw new Exception("Unexpected discrmininator"),
		};
	}
}
