/*
 * Builds the NAV adapter named by a mirror's configuration. It first sets the database connection
 * timeout on the mirror's NAV environment from PrismSettings. It then picks the adapter by exact,
 * case-sensitive name. The test adapter instead reads objects from a fixed local text file through
 * an OEM code page parser, and any other name fails.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.NavAdapter;
using Vallavan.NavAdapter.Nav2013;
using Vallavan.NavAdapter.Nav2015;
using Vallavan.Prism;

namespace Vallavan.Workspace
{
    [RequireQualifiedAccess]
    public static class NavAdapterFactory
    {
        public static INavAdapter Create(Mirror mirror)
        {
            var setTimeout = mirror.NavEnvironment;
            // The seconds from settings become a TimeSpan, e.g. 30 gives a 30-second timeout; it
            // is set before the switch so the NAV 2013 and 2015 adapters are built with it.
            setTimeout.DbConnectionTimeout = TimeSpan.FromSeconds(PrismSettings.Instance.MirrorDbConnectionTimeoutSeconds);
            var navEnvironment = setTimeout;
            switch (mirror.NavAdapter)
            {
                case "Nav2013Adapter":
                    return new Nav2013Adapter(navEnvironment);
                case "Nav2015Adapter":
                    return new Nav2015Adapter(navEnvironment);
                case "TestAdapter":
                    var parser = new Vallavan.ObjectParser.Parser.ObjectParser(Vallavan.Basis.Text.OemCodePage);
                    var fileInfo = new System.IO.FileInfo("C:\\tmp\\seminar.txt");
                    var textFileSystem = new ObjectTextFileSystem(
                        Vallavan.IO.FS.NativeFileSystemModule.FromFile(fileInfo),
                        parser);
                    var fileSystemObjectStore = new FileSystemObjectStore(textFileSystem, parser);
                    return new NavTestAdapter(fileSystemObjectStore);
                default:
                    // Formats the name into the message and throws, so an unknown or null adapter
                    // name never yields an adapter.
                    return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, INavAdapter>, INavAdapter>(new
                        PrintfFormat<FSharpFunc<string, INavAdapter>, Unit, string, INavAdapter, string>(
                            "Unknown NAV Adapter name: '%s'")).Invoke(mirror.NavAdapter);
            }
        }
    }
}
