/*
 * Main window that hosts the Chromium browser and the commands bound to it through DataContext.
 * The constructor registers the torvalio JavaScript bridge before it sets DataContext. The
 * browser's initialization event installs the request handler and records that the browser is
 * ready. Static RunJavascript and ConsoleLog let other classes, such as GameMounter, push script
 * or log lines into the page from any thread. Developer tools open freely in development builds;
 * otherwise a DevToolsPassword dialog must succeed once for this window.
 */
using CefSharp;
using CefSharp.Wpf;
using Torvalio.Tools.GameUtils.bindings;
using Torvalio.Tools.GameUtils.js;
using Torvalio.Tools.GameUtils.reqhandlers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvalio.Tools.GameUtils.models;
using Newtonsoft.Json;

namespace Torvalio.Tools.GameUtils
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Window
    {
        /// <summary>
        /// Each command is created on first read and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        private ICommand pOpenDevTools;
        public ICommand OpenDevTools
        {
            get
            {
                if (pOpenDevTools == null)
                {
                    pOpenDevTools = new bindings.Delegate((Object obj) => this.OpenDeveloperTools());
                }
                return pOpenDevTools;
            }
        }


        private ICommand pReloadApp;
        public ICommand ReloadApp
        {
            get
            {
                if (pReloadApp == null)
                {
                    pReloadApp = new bindings.Delegate((Object obj) => this.DoReloadApp());
                }
                return pReloadApp;
            }
        }


        private ICommand pOpenHashTool;
        public ICommand OpenHashTool
        {
            get
            {
                if (pOpenHashTool == null)
                {
                    pOpenHashTool = new bindings.Delegate((Object obj) => this.DoHashTool());
                }
                return pOpenHashTool;
            }
        }



        // Event Bindings
        private bool IsBrowserInit = false;
        /// <summary>
        /// Once a key is accepted this stays true for the rest of the window's life, so the dialog
        /// appears only until the first success.
        /// </summary>
        private bool HasUnlockedDevTools = false;

        public Main()
        {
            this.InitializeComponent();
            this.RegisterJavascript();
            this.DataContext = this;
        }

        /// <summary>
        /// Registered in the constructor, before the first page loads, so the page can bind
        /// "torvalio" from the start.
        /// </summary>
        private void RegisterJavascript()
        {
            // Register the torvalio javascript object for communication.
            Browser.JavascriptObjectRepository.Register("torvalio", new torvalio(), isAsync: true, options: null);
        }

        /// <summary>
        /// Runs on the UI dispatcher and blocks the caller until the script is queued. It casts
        /// MainWindow to Main, so this window must be the application's main window.
        /// </summary>
        public static void RunJavascript(string str)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(delegate {
                ((Main)System.Windows.Application.Current.MainWindow).Browser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(str, "about:blank");
            });
        }

        public static void ConsoleLog(string str)
        {
            // Double quotes are removed, then JsonConvert.ToString wraps the text as a quoted and
            // escaped JavaScript string literal, so a\b becomes "a\\b".
            str = str.Replace("\"", "");
            Torvalio.Tools.GameUtils.Main.RunJavascript($"console.log({JsonConvert.ToString(str)});");
        }

        private void Browser_IsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.IsBrowserInit = true;
                // The request handler is set only once the browser exists, and each
                // re-initialization installs a new one.
                Browser.RequestHandler = new Default();
            }
            else
            {
                this.IsBrowserInit = false;
            }
        }

        private void OpenDeveloperTools()
        {
            // Developer tools need a live browser, so calls made before initialization are
            // refused.
            if (!this.IsBrowserInit)
            {
                MessageBox.Show("The Browser Engine has not yet initialised. Please wait", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (AppEnv.IsDevelopment)
            {
                Browser.ShowDevTools();
            }
            else
            {
                if(this.HasUnlockedDevTools == false)
                {
                    DevToolsPassword password = new DevToolsPassword();
                    // Subscribed before ShowDialog because the dialog raises ToolsUnlocked while
                    // it is still modal.
                    password.ToolsUnlocked += (s) =>
                    {
                        this.HasUnlockedDevTools = true;
                        this.Browser.ShowDevTools();
                    };
                    password.ShowDialog();
                } else
                {
                    this.Browser.ShowDevTools();
                }
            }
        }

        private void DoReloadApp()
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to reload the application?\nPlease only do this if the application is not responding", "Reload Application?", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if(result == MessageBoxResult.Yes)
            {
                // Reloads only the page; RegisterJavascript is not called again.
                this.Browser.Reload();
            }
        }

        private void DoHashTool()
        {
            if (AppEnv.IsDevelopment)
            {
                GenerateHash hashWindow = new GenerateHash();
                hashWindow.ShowDialog();
                return;
            }

            MessageBox.Show("This is only available on development versions of the application.");
        }

        private void Browser_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Suppress right click menu.
            e.Handled = true;
        }
    }
}
