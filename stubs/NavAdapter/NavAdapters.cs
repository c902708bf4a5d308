// Stand-in for the NAV adapters of the mirror engine (not in the tree): the adapters for NAV 2013
// and 2015 databases hold what they would connect to, and the service tier list comes from the
// mirror's own service tier settings, since no NAV database is reached here. The test adapter
// holds the object store it reads a C/AL object text file through.
using Microsoft.FSharp.Collections;
using Vallavan.Workspace;

namespace Vallavan.NavAdapter
{
    /// <summary>A NAV service tier: its server, instance and management port, and the NAV version it runs.</summary>
    [Serializable]
    public sealed record NavServiceTier(string ServerName, string ServerInstance, int ManagementPort, string NavVersion)
    {
        /// <summary>Which object versions the tier's database holds, as the synchronizer selects tables by it.</summary>
        public string VersionListId => $"{this.ServerName}/{this.ServerInstance}";
    }

    /// <summary>A database adapter: the environment it was made for.</summary>
    public abstract class NavDatabaseAdapter : INavAdapter
    {
        protected NavDatabaseAdapter(NavEnvironment environment) => this.Environment = environment;

        public NavEnvironment Environment { get; }
    }

    /// <summary>The calls the mirror views make on a mirror's adapter.</summary>
    public sealed class NavAdapterDelegate
    {
        private readonly Mirror mirror;
        private readonly INavAdapter adapter;

        public NavAdapterDelegate(Mirror mirror, INavAdapter adapter)
        {
            this.mirror = mirror;
            this.adapter = adapter;
        }

        /// <summary>
        /// The service tiers of the mirror's database. This stand-in reads no database: it gives the
        /// tier the mirror names (none when it names no server).
        /// </summary>
        public FSharpList<NavServiceTier> ServiceTiers()
        {
            if (this.adapter is not NavDatabaseAdapter database || string.IsNullOrWhiteSpace(database.Environment.NavServerName))
                return FSharpList<NavServiceTier>.Empty;
            var environment = database.Environment;
            var version = File.Exists(environment.FinSqlPath)
                ? System.Diagnostics.FileVersionInfo.GetVersionInfo(environment.FinSqlPath).ProductVersion
                : null;
            return FSharpList<NavServiceTier>.Cons(
                new NavServiceTier(environment.NavServerName, environment.NavServerInstance, environment.NavServerManagementPort, version),
                FSharpList<NavServiceTier>.Empty);
        }
    }

    /// <summary>Reads objects from an object store instead of a database (for trying the mirror out).</summary>
    public sealed class NavTestAdapter : INavAdapter
    {
        public NavTestAdapter(FileSystemObjectStore store) => this.Store = store;

        public FileSystemObjectStore Store { get; }
    }

    /// <summary>A C/AL object text file as a file system of objects, read with the parser.</summary>
    public sealed class ObjectTextFileSystem
    {
        public ObjectTextFileSystem(IO.FS.NativeFileSystem file, ObjectParser.Parser.ObjectParser parser)
        {
            this.File = file;
            this.Parser = parser;
        }

        public IO.FS.NativeFileSystem File { get; }

        public ObjectParser.Parser.ObjectParser Parser { get; }
    }

    /// <summary>The objects of an object text file system.</summary>
    public sealed class FileSystemObjectStore
    {
        public FileSystemObjectStore(ObjectTextFileSystem fileSystem, ObjectParser.Parser.ObjectParser parser)
        {
            this.FileSystem = fileSystem;
            this.Parser = parser;
        }

        public ObjectTextFileSystem FileSystem { get; }

        public ObjectParser.Parser.ObjectParser Parser { get; }
    }
}

namespace Vallavan.NavAdapter.Nav2013
{
    /// <summary>The adapter for NAV 2013 databases (finsql of major version 7).</summary>
    public sealed class Nav2013Adapter : NavDatabaseAdapter
    {
        public Nav2013Adapter(NavEnvironment environment) : base(environment) { }
    }
}

namespace Vallavan.NavAdapter.Nav2015
{
    /// <summary>The adapter for NAV 2015 and later databases (finsql of major version 8 and up).</summary>
    public sealed class Nav2015Adapter : NavDatabaseAdapter
    {
        public Nav2015Adapter(NavEnvironment environment) : base(environment) { }
    }
}

namespace Vallavan.ObjectParser.Parser
{
    /// <summary>The C/AL object text parser: the code page the text is read in.</summary>
    public sealed class ObjectParser
    {
        public ObjectParser(int codePage) => this.CodePage = codePage;

        public int CodePage { get; }
    }
}

namespace Vallavan.IO.FS
{
    /// <summary>A file on this machine's disk.</summary>
    public sealed class NativeFileSystem
    {
        internal NativeFileSystem(FileInfo file) => this.File = file;

        public FileInfo File { get; }
    }

    public static class NativeFileSystemModule
    {
        /// <summary>The file as a native file system.</summary>
        public static NativeFileSystem FromFile(FileInfo file) => new(file);
    }
}
