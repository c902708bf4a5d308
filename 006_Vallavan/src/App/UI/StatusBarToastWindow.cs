// The WPF app's missing namespace Vallavan.Prism.UI: the toast the dialog service shows above the
// main window's status bar when an operation failed (DialogService.ExceptionToast in
// FeatureCommandsModule.cs), written from that caller.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.UI
{
    /// <summary>A toast window: the message, over the bottom left corner of its owner, shown without taking focus.</summary>
    public sealed class StatusBarToastWindow : IDisposable
    {
        internal readonly Window window;
        internal readonly TimeSpan displayTime;

        internal StatusBarToastWindow(Window window, TimeSpan displayTime)
        {
            this.window = window;
            this.displayTime = displayTime;
        }

        public Window Window => this.window;

        /// <summary>Closes the toast if it is still shown.</summary>
        public void Dispose()
        {
            if (this.window.IsLoaded)
                this.window.Close();
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class StatusBarToastWindowModule
    {
        /// <summary>How long a toast stays when no time is given.</summary>
        public static readonly TimeSpan DefaultDisplayTime = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Makes the toast, owned by the application's main window (when there is one), so that
        /// closing the toast never ends the application.
        /// </summary>
        public static StatusBarToastWindow createOwnedWithoutExit(string message, FSharpOption<TimeSpan> displayTime, IWindowService windowService)
        {
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Content = new Border
                {
                    Padding = new Thickness(12, 6, 12, 6),
                    Child = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 },
                },
            };
            var owner = windowService.Application?.MainWindow;
            if (owner is not null && owner.IsLoaded)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Loaded += (_, _) =>
                {
                    window.Left = owner.Left + 8;
                    window.Top = owner.Top + owner.ActualHeight - window.ActualHeight - 32;
                };
            }
            return new StatusBarToastWindow(window, displayTime is null ? DefaultDisplayTime : displayTime.Value);
        }

        /// <summary>
        /// Shows the toast (with the title given, when not empty) until its display time is over or
        /// the workflow is cancelled, then closes it.
        /// </summary>
        public static FSharpAsync<Unit> showAsync(StatusBarToastWindow toast, string title)
        {
            return FSharpAsync.AwaitTask(ShowAsync(toast, title));
        }

        internal static async Task ShowAsync(StatusBarToastWindow toast, string title)
        {
            if (!string.IsNullOrEmpty(title))
                toast.window.Title = title;
            toast.window.Show();
            try
            {
                await Task.Delay(toast.displayTime);
            }
            finally
            {
                toast.Dispose();
            }
        }
    }
}
