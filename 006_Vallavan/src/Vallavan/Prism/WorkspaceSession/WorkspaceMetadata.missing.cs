using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadata
{
    public partial class Session
    {
        public Session(
            bool modified,
            WorkspaceMetadataLocation.WorkspaceLocations locations,
            ILogger logger,
            int recentNavigation,
            HashSet<int> bookmarks)
        {
            this._modified = modified;
            this.locations = locations;
            this.logger = logger;
            this._recentNavigation = recentNavigation;
            this.bookmarks = bookmarks;
        }

        /// <summary>Makes the path the recent navigation; true when that changed it.</summary>
        public bool SetRecentNavigation(NavigationPath navigationPath)
        {
            var (created, locationId) = this.locations.GetOrCreateLocation(navigationPath);
            var changed = created || locationId != this._recentNavigation;
            this._recentNavigation = locationId;
            if (changed)
                this._modified = true;
            return changed;
        }

        public FSharpOption<NavigationPath> GetRecentNavigation() =>
            this._recentNavigation > 0 ? this.locations.GetNavigationPath(this._recentNavigation) : null;

        /// <summary>The bookmarks' paths; a bookmark whose location is gone is left out.</summary>
        public FSharpList<NavigationPath> GetBookmarks() =>
            ListModule.OfSeq(this.bookmarks
                .Select(this.locations.GetNavigationPath)
                .Where(path => path != null)
                .Select(path => path.Value));

        public bool SetObjectIndexView(ObjectIndexViewState state)
        {
            if (this._objectIndexView != null && this._objectIndexView.Value.Equals(state))
                return false;
            this._objectIndexView = FSharpOption<ObjectIndexViewState>.Some(state);
            this._modified = true;
            return true;
        }

        /// <summary>
        /// True when actualizing objects moved a location since the last call, or the recent
        /// navigation names a location no longer there (it is cleared); the session then wants saving.
        /// </summary>
        public bool Actualize()
        {
            var changed = this.locations._actualized;
            this.locations._actualized = false;
            changed = ResetMissingRecentNavigation(this, null) || changed;
            if (changed)
                this._modified = true;
            return changed;
        }
    }

    /// <summary>The objects of the index that bookmarks name (a bookmark of no object here is left out).</summary>
    public static HashSet<int> BookmarkedObjects(WorkspaceSymbolIndex symbols, IEnumerable<NavigationPath> bookmarks) =>
        bookmarks
            .Select(path => path.TryObjectReference)
            .Where(reference => reference != null)
            .Select(reference => symbols.TryContextFreeObjectSymbol(reference.Value))
            .Where(symbol => symbol.IsSome)
            .Select(symbol => symbol.Item)
            .ToHashSet();

    public sealed partial class Context
    {
        public Context(ISerializer serializer, IFileProvider fileProvider, IEnumerable<Workspace> workspaces, ILogger logger)
        {
            this.serializer = serializer;
            this.fileProvider = fileProvider;
            this.logger = logger;
            this.workspaces = new Dictionary<WorkspaceSourceRef, Workspace>(serializer.SourceRefComparer);
            foreach (var workspace in workspaces)
                this.workspaces[workspace.Source] = workspace;
        }
    }
}
