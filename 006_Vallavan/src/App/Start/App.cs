using System;
using System.Windows;
using Microsoft.FSharp.Core;
using Serilog.Events;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Views;

namespace Vallavan.Prism;

/// <summary>
/// The WPF application. Main makes it (with the skin's resources that the object page's lines look up where they
/// stand, SkinResources.mergeInto) and its window service, shows the startup window, and runs the
/// start chain on the application's dispatcher: BootApplication.RunAsync, which runs
/// PrismStartup.RunAsync, which makes the PrismService and with it the MainWindowViewModel. The
/// application ends with the exit code RunAsync returns, once the main window has closed.
/// </summary>
public sealed class App : Application
{
    [STAThread]
    public static int Main(string[] args)
    {
        var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
        SkinResources.mergeInto(app);
        var windowService = new WindowService(app);
        app.Startup += async (_, _) =>
        {
            var startup = new StartupViewModel();
            var startupWindow = new StartupWindow { DataContext = startup };
            // The startup window gives way to the main window as soon as that has loaded.
            windowService.WindowLoaded += (_, loaded) =>
            {
                if (loaded.name == nameof(PrismWindowKind.MainWindow))
                    startupWindow.Close();
            };
            startupWindow.Show();
            int exitCode;
            try
            {
                exitCode = await global::Prism.BootApplication.RunAsync(args, windowService, new StartupProgress(startup), FSharpOption<LogEventLevel>.None);
            }
            finally
            {
                startupWindow.Close();
            }
            app.Shutdown(exitCode);
        };
        return app.Run();
    }
}

/// <summary>The startup's progress: each step's status shown in the startup window.</summary>
public sealed class StartupProgress(StartupViewModel startup) : ICompleteProgress<string>
{
    public void Report(string value) =>
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => startup.Status = value), null);
}
