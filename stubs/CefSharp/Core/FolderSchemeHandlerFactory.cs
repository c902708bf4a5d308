// Stand-in for CefSharp's FolderSchemeHandlerFactory: keeps the folder a custom scheme serves;
// with no browser engine here, nothing requests pages from it.
using System.IO;

namespace CefSharp.SchemeHandler
{
    public class FolderSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public FolderSchemeHandlerFactory(string rootFolder, string? schemeName = null, string? hostName = null,
            string defaultPage = "index.html", FileShare resourceFileShare = FileShare.Read)
        {
            RootFolder = rootFolder;
            SchemeName = schemeName;
            HostName = hostName;
            DefaultPage = defaultPage;
            ResourceFileShare = resourceFileShare;
        }

        public string RootFolder { get; }
        public string? SchemeName { get; }
        public string? HostName { get; }
        public string DefaultPage { get; }
        public FileShare ResourceFileShare { get; }
    }
}
