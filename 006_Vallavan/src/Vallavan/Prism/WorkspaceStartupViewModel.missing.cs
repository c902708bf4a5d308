using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
    // The members of the workspace startup window's view model that its file uses and does not
    // hold: the constructor over the workspace being opened, the window's refresh, and the
    // diagnostics shown when opening failed.
    public sealed partial class WorkspaceStartupViewModel
    {
        internal readonly IPrismService application;
        internal readonly WorkspaceSourceRef sourceRef;

        public WorkspaceStartupViewModel(IPrismService application, WorkspaceSourceRef sourceRef)
        {
            this.application = application;
            this.sourceRef = sourceRef;
            this.updateInterval = TimeSpan.FromMilliseconds(250);
            this.startupAgent = new WorkspaceStartupAgent(sourceRef, application.PackageCachePath);
            this.self.contents = this;
            this.modulesView = new ListCollectionView<ModuleStatusViewModel, ObservableCollection<ModuleStatusViewModel>>(this.modules)
            {
                Filter = ShouldRenderModuleRow,
            };
            // Cancel completes `ok` as cancelled; the agent's work stops with it.
            this.ok.Task.ContinueWith(t => this.startupAgent.Cancel(), TaskContinuationOptions.OnlyOnCanceled);
        }

        /// <summary>The path the workspace is opened from.</summary>
        public string WorkspaceDescriptor => this.sourceRef.Path.Value ?? "";

        /// <summary>The workspace the startup loads, handed on to its workspace service.</summary>
        public IWorkspace Workspace => this.startupAgent.Workspace;

        /// <summary>A module row is shown while it is unresolved, loading or failed.</summary>
        internal static bool ShouldRenderModuleRow(object item) =>
            item is ModuleStatusViewModel module && (module.HasErrorText || module.HasAgentError || module.HasWorkingProgress);

        /// <summary>
        /// Refreshes what the window shows from the agent: the stage, the clock, the overall
        /// progress (discovery is the first half, indexing the second) and the remaining time.
        /// </summary>
        internal void updateUI()
        {
            this.updateCounter++;
            var progress = this.startupAgent.Progress;
            double fraction = progress.Total.IsSome && progress.Total.Value > 0u
                ? Math.Min(1.0, (double)progress.Index / progress.Total.Value)
                : 0.0;
            this.overallProgress = this.startupAgent.Stage switch
            {
                WorkspaceStartupStage.IndexSymbols => 0.5 + fraction / 2,
                WorkspaceStartupStage.Completed => 1.0,
                _ => fraction / 2,
            };
            if (this.startupAgent.Stage == WorkspaceStartupStage.IndexSymbols && this.indexingStartedAt.IsNone)
                this.indexingStartedAt = FSharpValueOption<TimeSpan>.NewValueSome(this.clock.Elapsed);
            // The estimate is refreshed at most once a second, so the text does not flicker.
            if (DateTime.UtcNow - this.lastEtaTextUpdate > TimeSpan.FromSeconds(1))
            {
                this.lastEtaTextUpdate = DateTime.UtcNow;
                var remaining = this.indexingStartedAt.IsSome
                    ? progress.RemainingTime(this.clock.Elapsed - this.indexingStartedAt.Value)
                    : FSharpValueOption<TimeSpan>.ValueNone;
                this.remainingTimeText = remaining.IsSome && this.clock.IsRunning
                    ? $"About {Math.Ceiling(remaining.Value.TotalSeconds).ToString(CultureInfo.InvariantCulture)}s left"
                    : "";
            }
            this.OnPropertyChanged(nameof(Stage));
            this.OnPropertyChanged(nameof(Progress));
            this.OnPropertyChanged(nameof(IsProgressDeterminate));
            this.OnPropertyChanged(nameof(OverallProgress));
            this.OnPropertyChanged(nameof(Clockface));
            this.OnPropertyChanged(nameof(Elapsed));
            this.OnPropertyChanged(nameof(TimeText));
        }

        /// <summary>
        /// Lists what made opening fail: each exception of the failure (an aggregate's inner ones
        /// each), then each module the workspace could not read, once.
        /// </summary>
        internal void createViewModels(Exception ex, FSharpRef<FSharpList<CriticalModuleError>> criticalModuleErrors)
        {
            this.diagnostics.Clear();
            System.Collections.Generic.IEnumerable<Exception> exceptions = ex is AggregateException aggregate ? aggregate.Flatten().InnerExceptions : new[] { ex };
            foreach (var exception in exceptions)
                this.diagnostics.Add(exception.GetBaseException().Message);
            foreach (var error in this.startupAgent.CriticalErrors)
            {
                if (ListModule.Exists(FuncConvert.FromFunc<CriticalModuleError, bool>(error.EquivalentTo), criticalModuleErrors.contents))
                    continue;
                criticalModuleErrors.contents = FSharpList<CriticalModuleError>.Cons(error, criticalModuleErrors.contents);
                this.diagnostics.Add(error);
            }
        }
    }

    /// <summary>The logger of a type: Serilog's, with the type as its source context.</summary>
    public static class LogContext
    {
        public static global::Serilog.ILogger ForType<T>() => global::Serilog.Log.ForContext<T>();
    }
}

namespace Vallavan.Prism
{
    /// <summary>The parsing of the workspace's AL files as the startup window shows it.</summary>
    public sealed class CompilationUnitParserAgentViewModel(CompilationUnitParserAgent parser) : Mvvm.ViewModels.ViewModel
    {
        public Vallavan.Basis.ProgressIndex Progress => parser.Progress;
    }
}
