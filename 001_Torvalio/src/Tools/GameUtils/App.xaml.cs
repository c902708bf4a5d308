/*
 * Configures and starts the embedded Chromium engine once, when the application object is built
 * and before any window can create a browser.
 */
using CefSharp.Wpf;
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using CefSharp;
using CefSharp.SchemeHandler;
using System.Windows.Media.Animation;

namespace Torvalio.Tools.GameUtils
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            CefSettings settings = new CefSettings();
            CefSharp.CefSharpSettings.ConcurrentTaskExecution = true;
            // The browser cache lives in a fixed folder under the user's local application data.
            settings.CachePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Contoso", "Game Utilities");

            settings.RegisterScheme(new CefCustomScheme
            {
                SchemeName = "torvalio",
                DomainName = "app",
                SchemeHandlerFactory = new FolderSchemeHandlerFactory(
                    System.IO.Path.Combine(System.Environment.CurrentDirectory, "app"),
                    null,
                    "app",
                    "app.html",
                    FileShare.Read
                    )
            });

            // Must run before any ChromiumWebBrowser is created, which the App constructor
            // guarantees because it runs before any window.
            Cef.Initialize(settings);
        }
    }
}
