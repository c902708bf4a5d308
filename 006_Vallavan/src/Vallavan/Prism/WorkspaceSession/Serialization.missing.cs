using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class Serialization
    {
        /// <summary>
        /// Writes the value as XML to the named file of the provider's folder (the Sessions
        /// subfolder is made when missing). The text goes to a temporary file first and then
        /// replaces the file, so a failed write leaves the previous file whole.
        /// </summary>
        internal static void serialize(IFileProvider fileProvider, string name, System.Xml.Serialization.XmlSerializer serializer, object value)
        {
            var physical = fileProvider.TryGetPhysicalFileName(FileName.FromFileName(name));
            if (physical == null)
                throw new IOException($"'{name}' has no place on disk to be written to.");
            var path = physical.Value.Path.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temporary = path + ".tmp";
            using (var stream = File.Create(temporary))
                serializer.Serialize(stream, value);
            File.Move(temporary, path, true);
        }

        /// <summary>Reads the named file of the provider's folder as XML.</summary>
        internal static T deserialize<T>(IFileProvider fileProvider, FileName name, System.Xml.Serialization.XmlSerializer serializer)
        {
            using var stream = fileProvider.OpenRead(name);
            return (T)serializer.Deserialize(stream);
        }

        public partial class XmlSerializer
        {
            IEqualityComparer<WorkspaceSourceRef> WorkspaceMetadata.ISerializer.SourceRefComparer => pathComparer;

            /// <summary>
            /// Reads workspaces.xml (format 2 or 3, as its version says); without it the older
            /// Sessions.xml (format 1, paths and open times only); without either, an empty
            /// format 3 root. Entries whose workspace cannot be made are logged and left out.
            /// </summary>
            WorkspaceMetadata.WorkspaceRoot WorkspaceMetadata.ISerializer.LoadRoot()
            {
                if (fileProvider.Exists(_workspaceSessionsFileName))
                {
                    var serRoot = deserialize<SerRoot>(fileProvider, _workspaceSessionsFileName, rootXmlSerializer);
                    var workspaces = ToWorkspaces(serRoot.Workspaces ?? Array.Empty<SerWorkspace>());
                    logger.Debug("{descriptor:l} Loaded '{workspaceSessionsFile}' version {version}", "WorkspaceMetadata", "workspaces.xml", serRoot.Version);
                    return serRoot.Version <= 2
                        ? WorkspaceMetadata.WorkspaceRoot.NewVersion2(workspaces)
                        : WorkspaceMetadata.WorkspaceRoot.NewVersion3(workspaces);
                }

                if (fileProvider.Exists(version1FileName))
                {
                    var sessions = deserialize<Version1.Sessions>(fileProvider, version1FileName, version1XmlSerializer);
                    var workspaces = ToWorkspaces((sessions.Workspaces ?? Array.Empty<Version1.Session>())
                        .Select(session => new SerWorkspace(null, session.Path, session.LastOpened, session.ShowInRecent, null, null)));
                    logger.Debug("{descriptor:l} Loaded '{workspaceSessionsFile}' version {version}", "WorkspaceMetadata", "Sessions.xml", 1);
                    return WorkspaceMetadata.WorkspaceRoot.NewVersion1(workspaces);
                }

                return WorkspaceMetadata.WorkspaceRoot.NewVersion3(new List<WorkspaceMetadata.Workspace>());
            }

            /// <summary>
            /// Reads the workspace's session file (Sessions/&lt;SessionName&gt;.xml); a workspace
            /// without one starts with an empty session.
            /// </summary>
            WorkspaceMetadata.Session WorkspaceMetadata.ISerializer.LoadWorkspaceSession(WorkspaceMetadata.Workspace workspace)
            {
                var fileName = WorkspaceMetadata.SessionFileName(workspace.SessionName);
                if (!fileProvider.Exists(fileName))
                    return new WorkspaceMetadata.Session(false, new WorkspaceMetadataLocation.WorkspaceLocations(logger), logger, 0, new HashSet<int>());
                var serSession = deserialize<SerSession>(fileProvider, fileName, sessionDataXmlSerializer);
                logger.Debug("{descriptor:l} Loaded session '{fileName}'", "WorkspaceMetadata", fileName.Name);
                return serSession.AsSession(logger);
            }

            private List<WorkspaceMetadata.Workspace> ToWorkspaces(IEnumerable<SerWorkspace> serWorkspaces)
            {
                var workspaces = new List<WorkspaceMetadata.Workspace>();
                foreach (var serWorkspace in serWorkspaces)
                {
                    var workspace = serWorkspace.TryAsWorkspace(logger);
                    if (workspace != null)
                        workspaces.Add(workspace.Value);
                }
                return workspaces;
            }
        }
    }
}
