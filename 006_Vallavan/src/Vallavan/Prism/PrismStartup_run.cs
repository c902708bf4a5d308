using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;
using Boot = global::Prism.BootApplication;

namespace Vallavan.Prism
{
    // The startup's run: its constructor, RunAsync and the handlers the other piece hooks up.
    public sealed partial class PrismStartup
    {
        public PrismStartup(IWindowService windowService)
        {
            this.windowService = windowService;
            this.initialized = new TaskCompletionSource<IPrismService>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        /// <summary>
        /// Starts the application on the calling (UI) thread: culture, logging and the licence, then
        /// the services and the PrismService with its main window view model, then the service's
        /// initialization, reported step by step to progress. Interactive (the default) shows the main
        /// window, opens the workspaces named on the command line, and returns when the main window
        /// has closed and the service is disposed; otherwise it returns once the service is
        /// initialized. The result is the process exit code: 0, or 1 when startup failed.
        /// </summary>
        public async Task<int> RunAsync(ReadOnlyMemory<string> args, ICompleteProgress<string> progress, [OptionalArgument] FSharpOption<LogEventLevel> logLevel, [OptionalArgument] FSharpOption<bool> interactive)
        {
            var appLoadStopwatch = Stopwatch.StartNew();
            this.ConfigureCultureAndCodepage();
            LogService logService = this.ConfigureLogging(logLevel);
            ILogger logger = Log.Logger;
            PrismService prism;
            try
            {
                ((IProgress<string>)progress).Report("Loading licence");
                PrismLicenseStatus licenseStatus = this.LoadLicense(logger);
                this.LogEnvironmentInfo(logger, licenseStatus);

                ((IProgress<string>)progress).Report("Starting services");
                var mirror = new LocalApplicationDataMirror(logger);
                mirror.HandleStartup(LicenseManager.Instance);
                PrismSettings.Instance.SetApplicationDataMirror(mirror);
                IDialogService dialogService = new DialogService(this.windowService, logger);
                var graphServiceSupervisor = new CodeGraphServiceSupervisor(logger);
                FilePath packageCachePath = FilePath.New(new[] { PrismSettings.Instance.PackageCachePath });
                IFileProvider packageCacheFileProvider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(packageCachePath, logger, ListModule.OfArray(new[] { AccessControl.Read, AccessControl.Write })));
                IPackageCacheAgent packageCacheAgent = new PackageCacheAgent(packageCacheFileProvider, logger);
                var featureDashboard = new FeatureDashboardViewModel(mirror, dialogService, logger);
                var bcClientService = new Vallavan.Prism.BcService.BcServiceClient.Context(logService.Location);

                prism = PrismService.New(
                    licenseStatus,
                    this.windowService, dialogService,
                    graphServiceSupervisor, mirror,
                    packageCacheFileProvider, packageCacheAgent, packageCachePath,
                    Synchronicity.Asynchronous,
                    featureDashboard, bcClientService,
                    logger, logService);
                Command.Configure(prism);

                this.UnhandledExceptionHandling(prism, this.windowService.Application);
                Boot.RegisterSiteEnvironmentChanged();
                WindowHelp.setup(this.windowService, logger);
                Boot.RegisterGraphServiceCleanup(graphServiceSupervisor, logger);

                Window mainWindow = this.windowService.GetWindow(PrismWindowKind.Main);
                mainWindow.DataContext = prism.ViewModel;
                this.PerformanceMetrics(prism, mainWindow, logger, appLoadStopwatch);

                await FSharpAsync.StartAsTask(prism.InitializeAsync(progress), null, null);
                this.initialized.TrySetResult(prism);
            }
            catch (Exception ex)
            {
                this.tryLogFatal(ex, "Prism failed to start");
                this.initialized.TrySetException(ex);
                return 1;
            }

            if (interactive != null && !interactive.Value)
            {
                return 0;
            }

            Window window = this.windowService.GetWindow(PrismWindowKind.Main);
            var closed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            window.Closed += (_, _) => closed.TrySetResult();
            window.Show();
            _ = Boot.ApplyCodeFontSettingsLaterAsync();
            foreach (string path in args.Span)
            {
                Boot.OpenWorkspaceFromArgument(logger, prism, path);
            }

            await closed.Task;
            try
            {
                await ((IAsyncDisposable)prism).DisposeAsync();
            }
            catch (Exception ex)
            {
                this.tryLogError(ex, "Prism did not shut down cleanly");
            }
            Log.CloseAndFlush();
            return 0;
        }

        /// <summary>
        /// A logoff or shutdown gives the collector two seconds for its last collection.
        /// </summary>
        internal void OnSessionEnding(IPrismService prism, SessionEndingCancelEventArgs e)
        {
            prism.FeatureTelemetryCollector.Shutdown(TimeSpan.FromSeconds(2));
        }

        internal void OnDispatcherUnhandledException(IPrismService prism, ILogger logger, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = ExceptionHandling.TryHandle(prism, logger, e.Exception);
        }

        /// <summary>
        /// A UI task's failure is reported like any other unhandled exception; one the handling does
        /// not take is logged.
        /// </summary>
        internal void ReportUiTaskException(IPrismService prism, ILogger logger, Exception ex)
        {
            if (!ExceptionHandling.TryHandle(prism, logger, ex))
            {
                logger.Unexpected(ex, "Unhandled UI task exception");
            }
        }

        internal void OnUnobservedTaskException(ILogger logger, UnobservedTaskExceptionEventArgs e)
        {
            logger.Unexpected(e.Exception, "Unobserved task exception");
            e.SetObserved();
        }

        /// <summary>
        /// When the runtime is about to end the process, the collector gets two seconds for its last
        /// collection.
        /// </summary>
        internal void OnUnhandledException(IPrismService prism, ILogger logger, UnhandledExceptionEventArgs e)
        {
            logger.Unexpected((Exception)e.ExceptionObject, "Unhandled exception in background process");
            if (e.IsTerminating)
            {
                prism.FeatureTelemetryCollector.Shutdown(TimeSpan.FromSeconds(2));
            }
        }

        /// <summary>
        /// Queued at ApplicationIdle, so the time to show stops once the loaded window has rendered.
        /// The load stopwatch is read as it stands.
        /// </summary>
        internal void OnWindowLoaded(ILogger logger, Stopwatch appLoadStopwatch, Stopwatch windowStopwatch, RoutedEventArgs e)
        {
            UIThread.Invoke(FuncConvert.FromAction(() =>
            {
                windowStopwatch.Stop();
                logger.Information(
                    "Application idle: {LoadMs:F0} ms to load, {ShowMs:F0} ms to show",
                    appLoadStopwatch.Elapsed.TotalMilliseconds,
                    windowStopwatch.Elapsed.TotalMilliseconds);
                var metric = new StartupPerformanceMetric(appLoadStopwatch.Elapsed, windowStopwatch.Elapsed);
                FeatureTelemetry.Trigger(TelemetryEventKind.AppStartupPerformance, null, null, FSharpOption<object>.Some(metric));
            }), FSharpOption<DispatcherPriority>.Some(DispatcherPriority.ApplicationIdle));
        }
    }
}
