/*
 * Keeps workspace metadata behind a mailbox processor so that one loop alone touches it. The
 * constructor makes sure the folder exists, loads the context with migration through a read/write
 * file provider rooted there, and starts the agent. runAsync never returns: it waits for a message
 * with the save interval as timeout. Requests that change data raise the modified flag, and an
 * empty wait saves what changed. A Save request saves and then replies, and afterSave is raised
 * whenever something was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using CredentialManager = Vallavan.Prism.BcService.BcCredentialManager.CredentialManager;

namespace Vallavan.Prism.WorkspaceSession
{
    // The manager's agent: it owns the workspace metadata (workspaces.xml and each workspace's
    // session file in the local application data folder) and serves the requests of Manager.Message
    // one at a time; what changed is saved when the agent has been idle for the save interval.
    public sealed partial class WorkspaceMetadataManager
    {
        public WorkspaceMetadataManager(LocalApplicationDataMirror localApplicationDataMirror, ILogger logger)
        {
            this.afterSave = new FSharpEvent<Unit>();
            // The workspaces file's folder; the session files are read and written through the
            // provider rooted at this folder.
            string folder = Path.GetDirectoryName(localApplicationDataMirror.GetFileName(LocalApplicationDataFile.Workspaces));
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            IFileProvider fileProvider = new PhysicalFileProvider(PhysicalFileProviderOptions.Create(FilePath.New(folder), logger,
                ListModule.OfArray(new[] { AccessControl.Read, AccessControl.Write })));
            var serializer = new Serialization.XmlSerializer(logger, fileProvider);
            // The context is a local captured only by the agent's body, so requests reach it one
            // at a time through the inbox.
            WorkspaceMetadata.Context context = WorkspaceMetadata.Context.LoadWithMigration(fileProvider, serializer, new CredentialManager(), logger);
            this.agent = FSharpMailboxProcessor<Manager.Message>.Start(
                FuncConvert.FromFunc<FSharpMailboxProcessor<Manager.Message>, FSharpAsync<Unit>>(inbox => FSharpAsync.AwaitTask(this.runAsync(inbox, context, logger))),
                null);
        }

        /// <summary>
        /// Only workspaces marked showInRecent, newest first: one opened yesterday comes before one
        /// opened last week.
        /// </summary>
        internal static FSharpList<WorkspaceInfo> recentItems(WorkspaceMetadata.Context context) =>
            ListModule.OfSeq(context.workspaces.Values
                .Where(workspace => workspace.showInRecent)
                .OrderByDescending(workspace => workspace.lastOpened)
                .Select(workspace => new WorkspaceInfo(workspace.source, workspace.alFolderConfig, workspace.lastOpened)));

        /// <summary>Saves the root and the sessions that changed (all of them when forced).</summary>
        internal void save(WorkspaceMetadata.Context context, bool force, ILogger logger)
        {
            // Tracks whether anything was written, so afterSave fires only then.
            bool saved = false;
            if (force || context.RootModified)
            {
                context.SaveRoot();
                saved = true;
            }
            // A session is written only when its own _modified flag is set; force affects the root
            // alone. The values are copied first, so saving never enumerates the live collection.
            foreach (var workspace in context.workspaces.Values.ToArray())
            {
                if (workspace.session._modified)
                {
                    context.SaveWorkspaceSession(workspace.source);
                    saved = true;
                }
            }
            // Cleared even when nothing was written, since every pending change has now been
            // checked.
            this.modified = false;
            if (saved)
                this.afterSave.Trigger(null);
        }

        internal async Task runAsync(FSharpMailboxProcessor<Manager.Message> inbox, WorkspaceMetadata.Context context, ILogger logger)
        {
            // Milliseconds, so an idle save comes after ten seconds without a request.
            int saveInterval = 10_000;
            while (true)
            {
                // TryReceive gives None when no message comes within saveInterval.
                FSharpOption<Manager.Message> received =
                    await FSharpAsync.StartAsTask(inbox.TryReceive(FSharpOption<int>.Some(saveInterval)), null, null).ConfigureAwait(false);
                try
                {
                    if (received == null)
                    {
                        // Sessions changed without raising either flag wait for a later save or an
                        // explicit Save request.
                        if (this.modified || context.RootModified)
                            this.save(context, false, logger);
                        continue;
                    }
                    switch (received.Value)
                    {
                        case Manager.Message.SetSaveInterval m:
                            // Seconds to milliseconds with a one-second floor: 0 or -5 gives 1000
                            // and 30 gives 30000.
                            saveInterval = Math.Max(1, m.Item) * 1000;
                            break;
                        case Manager.Message.Save m:
                            this.save(context, m.forceSave, logger);
                            // The reply is sent only after writing, so a caller awaiting it knows
                            // the data is on disk.
                            m.Item2.Reply(null);
                            break;
                        case Manager.Message.SetRecentWorkspace m:
                            // Or-ed in, so a request that changes nothing does not clear a change
                            // still unsaved.
                            this.modified |= context.SetRecentWorkspace(m.Item1, m.Item2);
                            break;
                        case Manager.Message.RemoveRecentWorkspace m:
                            this.modified |= context.RemoveRecentWorkspace(m.Item1, m.Item2);
                            break;
                        case Manager.Message.GetRecentItems m:
                            m.Item.Reply(recentItems(context));
                            break;
                        case Manager.Message.SetRecentNavigation m:
                            this.modified |= context.SetRecentNavigation(m.Item1, m.Item2);
                            break;
                        case Manager.Message.GetRecentNavigation m:
                            m.Item2.Reply(context.GetRecentNavigation(m.Item1));
                            break;
                        case Manager.Message.Bookmark m:
                            this.modified |= context.Bookmark(m.Item1, m.Item2, m.Item3);
                            break;
                        case Manager.Message.GetBookmarks m:
                            m.Item2.Reply(context.GetBookmarks(m.Item1));
                            break;
                        case Manager.Message.SetObjectIndexView m:
                            this.modified |= context.SetObjectIndexView(m.Item1, m.Item2);
                            break;
                        case Manager.Message.GetObjectIndexView m:
                            m.Item2.Reply(context.GetObjectIndexView(m.Item1));
                            break;
                        case Manager.Message.LoadWorkspaceSession m:
                            // Loading alone does not raise the modified flag.
                            context.LoadWorkspaceSession(m.Item);
                            break;
                        case Manager.Message.LoadWorkspaceInfo m:
                            m.Item2.Reply(context.LoadWorkspaceInfo(m.Item1));
                            break;
                        case Manager.Message.ActualizeObject m:
                            context.ActualizeObject(m.Item1, m.Item2);
                            // Raised unconditionally, unlike the requests above.
                            this.modified = true;
                            break;
                        case Manager.Message.ActualizeSession m:
                            this.modified |= context.ActualizeWorkspaceSessionAsync(m.Item1);
                            m.Item2.Reply(null);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The loop goes on after a failed request; a request that fails before its
                    // Reply gets no reply from here.
                    logger.Error(ex, "{descriptor:l} Workspace metadata request failed", "WorkspaceMetadata");
                }
            }
        }
    }
}
