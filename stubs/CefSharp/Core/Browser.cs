// Stand-in for CefSharp's browser, frame, request and handler types: only those the older WPF tool
// names, with the members it calls. No browser engine runs here.
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    /// <summary>
    /// Declares no members here, whereas CefSharp's IWebBrowser carries the browser's own members,
    /// such as Load and Address.
    /// </summary>
    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
    }

    public interface IFrame
    {
        /// <summary>
        /// Both arguments must be passed here; CefSharp's method gives scriptUrl a default and also
        /// takes an optional start line.
        /// </summary>
        void ExecuteJavaScriptAsync(string code, string scriptUrl);
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions? options = null);
    }

    /// <summary>
    /// Empty here, whereas CefSharp's BindingOptions holds binding settings such as
    /// CamelCaseJavascriptNames.
    /// </summary>
    public class BindingOptions
    {
    }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
        bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);
        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);
        void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);
        void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath);
        bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);
        void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status);
        void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser);
        bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
    }

    public interface IResourceRequestHandler
    {
    }

    public interface ISslInfo
    {
    }

    public interface IRequestCallback
    {
    }

    public interface IAuthCallback
    {
    }

    public interface ISelectClientCertificateCallback
    {
    }

    // The tool passes these on without reading them, so they hold no values here.
    public enum CefErrorCode
    {
    }

    public enum WindowOpenDisposition
    {
    }

    public enum CefTerminationStatus
    {
    }
}
