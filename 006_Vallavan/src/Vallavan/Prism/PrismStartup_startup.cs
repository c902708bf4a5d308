/*
 * Prepares process-wide state for the WPF application. It registers code-page encodings and sets
 * the invariant UI culture, builds the log service and sets its level, and loads the license and
 * logs the active profile. It then attaches global exception and session-ending handlers, logs
 * runtime and environment details, and times the main window's load. Most methods write through
 * the static Log.Logger, so ConfigureLogging should run before the rest to get configured output.
 * tryLogError and tryLogFatal discard any exception thrown while logging, so reporting a failure
 * can never raise a second one.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm;

namespace Vallavan.Prism
{
    /// <summary>
    /// Startup routines for the WPF application.
    /// Configures culture and code pages, logging, licensing, feature telemetry,
    /// unhandled-exception handling, environment diagnostics and performance metrics.
    /// </summary>
    [Serializable]
    public sealed partial class PrismStartup
    {
        internal IWindowService windowService;
        internal System.Threading.Tasks.TaskCompletionSource<IPrismService> initialized;

        /// <summary>
        /// Writes through the global Log.Logger rather than an injected logger, so it also works on
        /// paths that run before a service logger exists.
        /// </summary>
        internal void tryLogError(Exception ex, string msg)
        {
            try
            {
                LoggerErrorExtensions.LogError(Log.Logger, ex, msg, Array.Empty<object>());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same exception-swallowing wrapper as tryLogError, at Fatal level.
        /// </summary>
        internal void tryLogFatal(Exception ex, string msg)
        {
            try
            {
                Log.Logger.Fatal(ex, msg);
            }
            catch (Exception)
            {
            }
        }

        internal void ConfigureCultureAndCodepage()
        {
            // Makes legacy Windows code pages available to Encoding.GetEncoding. It sits outside
            // the try, so a failure here propagates to the caller.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            try
            {
                // Only the UI culture becomes invariant; CurrentCulture, which drives number and
                // date formatting, is left alone. Setting DefaultThreadCurrentUICulture as well
                // covers threads created afterwards.
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
            }
            catch (Exception ex)
            {
                tryLogError(ex, "Could not set default invariant culture");
            }
        }

        internal LogService ConfigureLogging(FSharpOption<LogEventLevel> logLevel)
        {
            var options = new LogServiceOptions(FSharpOption<string>.None, true);
            var logService = new LogService(options);
            logService.InitializeLogging();
            ILogger logger = Log.Logger;
            // The start banner is written before UpdateEventLevel runs, so it uses whatever level
            // InitializeLogging set up.
            logger.Information("******************** PROGRAM START ********************");
            // A null option is how F# None is represented and falls back to Information; for
            // example Some Debug sets the level to Debug.
            if (logLevel != null)
            {
                logService.UpdateEventLevel(logLevel.Value);
            }
            else
            {
                logService.UpdateEventLevel(LogEventLevel.Information);
            }
            return logService;
        }

        internal PrismLicenseStatus LoadLicense(ILogger logger)
        {
            PrismLicenseStatus licenseStatus = LicenseManager.Instance.Load();
            // Both branches log at Information. Only the amount of detail depends on Verbose being
            // enabled: the full multi-line profile when it is, otherwise just the profile name.
            if (logger.IsEnabled(LogEventLevel.Verbose))
            {
                logger.Information("Active license profile" + Environment.NewLine + "{LicenseProfile}", licenseStatus.ActiveApplicationProfile.ToVerboseString());
            }
            else
            {
                logger.Information("Active license profile is {LicenseProfile}", licenseStatus.ActiveApplicationProfile.Name);
            }
            return licenseStatus;
        }

        internal void UnhandledExceptionHandling(IPrismService prism, System.Windows.Application app)
        {
            ILogger logger = prism.Logger;
            prism.FeatureTelemetryCollector.TrackEnding();
            // Each lambda captures prism and the logger taken from it, so the handlers log through
            // the service's logger. UiTask.ReportException is assigned rather than added to, so
            // any earlier reporter is replaced.
            app.SessionEnding += (sender, e) => OnSessionEnding(prism, e);
            app.DispatcherUnhandledException += (sender, e) => OnDispatcherUnhandledException(prism, logger, e);
            UiTask.ReportException = ex => ReportUiTaskException(prism, logger, ex);
            TaskScheduler.UnobservedTaskException += (sender, e) => OnUnobservedTaskException(logger, e);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => OnUnhandledException(prism, logger, e);
        }

        internal void LogEnvironmentInfo(ILogger logger, PrismLicenseStatus licenseStatus)
        {
            // Both anonymous objects are built eagerly inside the try, so a throwing lookup such
            // as the license machine code is logged as an error instead of stopping startup.
            try
            {
                // Machine identifiers, user name and paths are collected only for profiles with
                // developer features; otherwise PrismDevInfo is null. CurrentUser joins domain,
                // user name and device id with underscores, e.g. DOMAIN_alice_<deviceId>.
                var devInfo = licenseStatus.ActiveApplicationProfile.HasDeveloperFeatures
                    ? new
                    {
                        CommonApplicationDataPath = PrismEnv.CommonApplicationDataPath,
                        CurrentUser = string.Concat(new string[] { Environment.UserDomainName, "_", Environment.UserName, "_", PrismEnv.MachineDeviceId }),
                        DevProjectsRoot = PrismEnv.DevProjectsRoot,
                        InformationalVersion = FSharpCore.informationalVersion,
                        InstallationPath = PrismEnv.InstallationPath,
                        InstallationProgramName = PrismEnv.InstallationProgramName,
                        JavaExe = PrismEnv.JavaExe,
                        LegalPath = PrismEnv.LegalPath,
                        LicenseMachineCode = LicenseManager.Instance.GetLocalMachineCode(),
                        LocalApplicationDataPath = PrismEnv.LocalApplicationDataPath,
                        MachineGuid = PrismEnv.MachineGuid,
                        Metadata = EnvironmentVariables.Metadata,
                        PrismWindowsAppsName = PrismEnv.PrismWindowsAppsName,
                        PrismWindowsAppsPath = PrismEnv.PrismWindowsAppsPath,
                        PublisherHash = PrismEnv.PublisherHash,
                        WindowsDeviceId = PrismEnv.WindowsDeviceId,
                        WindowsProductDeviceId = PrismEnv.WindowsProductDeviceId,
                        WindowsProductId = PrismEnv.WindowsProductId
                    }
                    : null;

                var debugInfo = new
                {
                    DotNetVersion = Environment.Version,
                    Is64BitProcess = Environment.Is64BitProcess,
                    LargeObjectHeapCompactionMode = GCSettings.LargeObjectHeapCompactionMode,
                    LatencyMode = GCSettings.LatencyMode,
                    OSVersion = Environment.OSVersion,
                    PrismDevInfo = devInfo,
                    ProcessorCount = Environment.ProcessorCount,
                    ServerGC = GCSettings.IsServerGC,
                    SystemPageSize = Environment.SystemPageSize,
                    TargetEnvironment = PrismTargetEnvironment.ReleaseMsix,
                    TargetFramework = AppContext.TargetFrameworkName,
                    WorkingSet = Environment.WorkingSet
                };

                // Without the @ destructuring operator, Serilog renders the anonymous object
                // through its ToString, which lists every property, including the nested
                // PrismDevInfo.
                logger.Information("{Profile} started:\n{DebugInfo}", licenseStatus.ActiveApplicationProfile.Name, debugInfo);
            }
            catch (Exception ex)
            {
                LoggerErrorExtensions.LogError(logger, ex, "Error logging environment information", Array.Empty<object>());
            }
        }

        internal void PerformanceMetrics(IPrismService app, System.Windows.Window window, ILogger logger, Stopwatch appLoadStopwatch)
        {
            // The window stopwatch measures from this call until Loaded fires, while
            // appLoadStopwatch is started by the caller. Call this before the window loads, or the
            // Loaded handler never runs.
            Stopwatch windowStopwatch = Stopwatch.StartNew();
            window.Loaded += (sender, e) => OnWindowLoaded(logger, appLoadStopwatch, windowStopwatch, e);
        }
    }
}
