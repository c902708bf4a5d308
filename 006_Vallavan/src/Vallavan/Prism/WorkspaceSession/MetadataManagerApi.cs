using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.WorkspaceSession
{
    // What the view models ask of the workspace metadata: each is one message to the manager's
    // agent, which holds the metadata and saves it.
    public sealed partial class WorkspaceMetadataManager
    {
        /// <summary>The recent workspaces, as the metadata holds them.</summary>
        public FSharpList<WorkspaceInfo> GetRecentItems() =>
            this.agent.PostAndReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<FSharpList<WorkspaceInfo>>, Manager.Message>(Manager.Message.NewGetRecentItems), null);

        /// <summary>The workspace's metadata (a new entry when it has none yet).</summary>
        public FSharpAsync<WorkspaceInfo> LoadWorkspaceInfoAsync(WorkspaceSourceRef source) =>
            this.agent.PostAndAsyncReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<WorkspaceInfo>, Manager.Message>(reply => Manager.Message.NewLoadWorkspaceInfo(source, reply)), null);

        /// <summary>Bookmarks the place the path names in the workspace.</summary>
        public void AddBookmark(WorkspaceSourceRef source, NavigationPath path) =>
            this.agent.Post(Manager.Message.NewBookmark(source, path, WorkspaceMetadata.BookmarkAction.Add));

        /// <summary>Takes the bookmark of the place the path names off the workspace.</summary>
        public void RemoveBookmark(WorkspaceSourceRef source, NavigationPath path) =>
            this.agent.Post(Manager.Message.NewBookmark(source, path, WorkspaceMetadata.BookmarkAction.Remove));

        /// <summary>
        /// The workspace's bookmarks, as its session file holds them: what changed is saved first,
        /// then the session is read from its file.
        /// </summary>
        public async Task<FSharpList<NavigationPath>> LoadBookmarksAsync(WorkspaceSourceRef source)
        {
            await FSharpAsync.StartAsTask(this.agent.PostAndAsyncReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<Unit>, Manager.Message>(reply => Manager.Message.NewSave(false, reply)), null), null, null);
            this.agent.Post(Manager.Message.NewLoadWorkspaceSession(source));
            return await FSharpAsync.StartAsTask(this.agent.PostAndAsyncReply(FuncConvert.FromFunc<FSharpAsyncReplyChannel<FSharpList<NavigationPath>>, Manager.Message>(reply => Manager.Message.NewGetBookmarks(source, reply)), null), null, null);
        }
    }
}
