/*
 * Static helpers wire up a desktop application's startup and shutdown. They attach handlers to
 * application, task-scheduler, app-domain and service events, report startup timing and progress,
 * and hand control to a startup runner. Dispatcher errors and HandleOrRethrow go through one
 * shared handler that decides whether an error is absorbed. Session end and a terminating crash
 * both flush feature telemetry within two seconds. Most methods only attach handlers, so each must
 * run before its events fire, and calling one twice attaches a second handler.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using ExceptionHandling = Vallavan.Prism.ExceptionHandling;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;

namespace Prism;

internal static class BootApplication
{
    internal static void RegisterSessionEnd(Application app, IPrismService prism)
    {
        app.SessionEnding += (_, _) =>
            prism.FeatureTelemetryCollector.SaveNow(ProcessEndMark.SessionEnd, TimeSpan.FromSeconds(2));
    }

    internal static void RegisterExceptionHandlers(Application app, IPrismService prism, ILogger logger)
    {
        // Handled takes the handler's verdict, so the dispatcher keeps running only when the error
        // was absorbed; otherwise the exception keeps propagating as unhandled.
        app.DispatcherUnhandledException += (_, args) =>
            args.Handled = ExceptionHandling.TryHandle(prism, logger, args.Exception);

        TaskScheduler.UnobservedTaskException += (_, args) =>
        {
            logger.Unexpected(args.Exception, "Unobserved task exception");
            // Marking the exception observed keeps the runtime from escalating it when the faulted
            // task is finalized; it is only logged.
            args.SetObserved();
        };

        AppDomain.CurrentDomain.UnhandledException += (_, ex) =>
        {
            var exception = (Exception)ex.ExceptionObject;
            logger.Unexpected(exception, "Unhandled exception in background process");
            // Telemetry is flushed only when the runtime is about to end the process; a
            // non-terminating notification is just logged.
            if (ex.IsTerminating)
            {
                prism.FeatureTelemetryCollector.SaveNow(ProcessEndMark.Crash, TimeSpan.FromSeconds(2));
            }
        };
    }

    internal static void HandleOrRethrow(IPrismService prism, ILogger logger, Exception exc)
    {
        if (!ExceptionHandling.TryHandle(prism, logger, exc))
        {
            // ExceptionDispatchInfo.Throw rethrows the same exception with its original stack
            // trace kept, instead of starting a new trace at this frame.
            ExceptionDispatchInfo.Throw(exc);
        }
    }

    internal static void ReportStartupWhenIdle(Window window, ILogger logger, Stopwatch appLoadStopwatch, Stopwatch appShowStopwatch)
    {
        // The Loaded event only queues the work. ApplicationIdle priority runs it after pending
        // layout and rendering, so the show stopwatch stops once the window has settled.
        window.Loaded += (_, _) => UIThread.Invoke(
            FuncConvert.FromAction(() =>
            {
                appShowStopwatch.Stop();
                logger.Information(
                    "Application idle: {LoadMs:F0} ms to load, {ShowMs:F0} ms to show",
                    appLoadStopwatch.Elapsed.TotalMilliseconds,
                    appShowStopwatch.Elapsed.TotalMilliseconds);
                var metric = new StartupPerformanceMetric(appLoadStopwatch.Elapsed, appShowStopwatch.Elapsed);
                FeatureTelemetry.Trigger(TelemetryEventKind.AppStartupPerformance, null, null, FSharpOption<object>.Some(metric));
            }),
            FSharpOption<DispatcherPriority>.Some(DispatcherPriority.ApplicationIdle));
    }

    internal static FSharpAsync<Unit> ReportStep(ICompleteProgress<string> progress, string status, FSharpAsync<Unit> cycleAsync)
    {
        // Delay defers the report until the returned async is run, so the status appears just
        // before cycleAsync starts, not when ReportStep is called.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc(() =>
        {
            ((IProgress<string>)progress).Report(status);
            return cycleAsync;
        }));
    }

    internal static void RegisterSiteEnvironmentChanged()
    {
        VallavanSite.EnvironmentChanged += (_, _) =>
            PrismMessenger.Application.Send(new SiteEnvironmentSettingChangedMessage());
    }

    internal static void RegisterGraphServiceCleanup(ICodeGraphServiceSupervisor graphServiceSupervisor, ILogger logger)
    {
        graphServiceSupervisor.ServiceChanged += (_, change) =>
        {
            if (change.Event.Status.IsShutdown)
            {
                // Cleanup runs on the thread pool and is not awaited, so the event handler returns
                // at once; its own errors are logged inside the cleanup method.
                _ = Task.Run(() => CleanUpGraphServiceTempAsync(logger, change));
            }
        };
    }

    private static async Task CleanUpGraphServiceTempAsync(ILogger logger, CodeGraphServiceSupervisorEvent change)
    {
        string path = GraphServerEnv.resolveServiceDataPath(change.ServiceId);
        if (EnvironmentVariables.DeleteTempGraphServerFiles)
        {
            logger.Information("Graph service shutdown, trying to clean up temporary directory at:\n{GraphServerServiceTemp}", path);
            try
            {
                var deletion = IOExtensions.DeleteDirectoryAsync(path, true, 10u, FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(1)), null);
                // The F# async is converted to a task and awaited so that a failed deletion raises
                // here and becomes the warning below.
                await FSharpAsync.StartAsTask(deletion, null, null);
            }
            catch (Exception ex)
            {
                logger.Warning(ex, "Failed to delete temporary directory");
            }
        }
        else
        {
            logger.Warning("Due to the environment variable '" + "PRISM_AL_DELETE_TEMP_GRAPH_FILES" + "' setting, temp files are not deleted");
        }
    }

    internal static IDisposable StartFeatureDashboard(FeatureDashboardViewModel featureDashboard)
    {
        return featureDashboard.Start(null);
    }

    internal static async Task ApplyCodeFontSettingsLaterAsync()
    {
        // Font settings are applied one second after the call rather than at once.
        await Task.Delay(TimeSpan.FromSeconds(1));
        CodeFontResources.applySettings();
    }

    internal static void OpenWorkspaceFromArgument(ILogger logger, PrismService prismService, string path)
    {
        try
        {
            var source = WorkspaceSourceRef.NewWorkspaceFile(FilePath.New(new[] { path }), Strictness.Relaxed);
            // FSharpAsync.Start runs the open in the background, so the catch only sees errors
            // from building the source or starting it, not failures during the open itself.
            FSharpAsync.Start(prismService.Context.OpenWorkspaceAsync(source, null), null);
        }
        catch (Exception ex)
        {
            logger.Error(ex, "Failed to open workspace from command line argument: {Path}", path);
        }
    }

    public static async Task<int> RunAsync(
        ReadOnlyMemory<string> args,
        IWindowService windowService,
        ICompleteProgress<string> progress,
        FSharpOption<LogEventLevel> logLevelSwitch)
    {
        // The package cache is told about the desktop host before the startup runner begins.
        PackageCacheLocks.describeHost(FSharpOption<PackageCacheLocks.PinHostDescription>.Some(
            new PackageCacheLocks.PinHostDescription("desktop", null, null, null)));
        var startup = new PrismStartup(windowService);
        return await startup.RunAsync(args, progress, logLevelSwitch, FSharpOption<bool>.Some(true));
    }
}
