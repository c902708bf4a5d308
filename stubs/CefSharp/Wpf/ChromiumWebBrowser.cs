// Stand-in for CefSharp.Wpf's ChromiumWebBrowser: a plain WPF control in the browser's place. No
// engine runs here, so no page is shown and scripts sent to it are not run; it reports itself
// initialized once it is loaded, keeps the objects bound for the page and the request handler.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private static readonly DependencyPropertyKey IsBrowserInitializedKey = DependencyProperty.RegisterReadOnly(
            nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser),
            new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        private readonly Frame mainFrame = new Frame();

        public ChromiumWebBrowser()
        {
            Loaded += (s, e) => SetValue(IsBrowserInitializedKey, true);
        }

        public event DependencyPropertyChangedEventHandler? IsBrowserInitializedChanged;

        public bool IsBrowserInitialized => (bool)GetValue(IsBrowserInitializedKey.DependencyProperty);

        public string? Address { get; set; }

        public IRequestHandler? RequestHandler { get; set; }

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new ObjectRepository();

        public IBrowser GetBrowser()
        {
            return mainFrame;
        }

        public void ShowDevTools()
        {
        }

        public void Reload()
        {
        }

        private sealed class Frame : IBrowser, IFrame
        {
            public IFrame MainFrame => this;

            public void ExecuteJavaScriptAsync(string code, string scriptUrl)
            {
            }
        }

        private sealed class ObjectRepository : IJavascriptObjectRepository
        {
            private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

            public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions? options = null)
            {
                objects.Add(name, objectToBind);
            }
        }
    }
}
