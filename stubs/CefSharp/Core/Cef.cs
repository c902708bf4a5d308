// Stand-in for CefSharp's Cef, CefSettings and scheme registration: no browser engine runs here,
// so Initialize has nothing to start.
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }

    public static class CefSharpSettings
    {
        public static bool ConcurrentTaskExecution { get; set; }
    }

    public class CefSettings
    {
        public string? CachePath { get; set; }

        private readonly List<CefCustomScheme> schemes = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            schemes.Add(scheme);
        }
    }

    public class CefCustomScheme
    {
        public string? SchemeName { get; set; }
        public string? DomainName { get; set; }
        public ISchemeHandlerFactory? SchemeHandlerFactory { get; set; }
    }

    public interface ISchemeHandlerFactory
    {
    }
}
