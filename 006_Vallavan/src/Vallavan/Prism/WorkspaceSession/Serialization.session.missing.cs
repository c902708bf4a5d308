/*
 * Turns a workspace's session into its stored form, and converts the object index view between its
 * session and stored shapes. Create reads the session's location tree and groups the nodes under
 * each parent into a lookup. It hands that lookup to CreateModuleObjects and CreateNode to build
 * each module's objects. SerObjectIndexView converts both ways: Create for saving and AsState for
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class Serialization
    {
        public sealed partial class SerSession
        {
            /// <summary>
            /// The stored form of a workspace's session: its recent navigation and bookmarks as
            /// location ids, each module's locations as a tree of nodes, and the object index view.
            /// </summary>
            public static SerSession Create(WorkspaceMetadata.Workspace workspace)
            {
                var session = workspace.Session;
                var tree = session.locations.locationTree;
                // Each parent key maps to one F# list holding all the nodes of its inner
                // collections, flattened; every module below shares this lookup.
                var parents = tree.parentNodes.ToDictionary(
                    parent => parent.Key,
                    parent => ListModule.OfSeq(parent.Value.Values.SelectMany(nodes => nodes)));
                // The same lookup is passed to CreateModuleObjects both directly and through the
                // node callback.
                var modules = tree.modules.Values
                    .Select(module => new SerModule(module.ModuleId, module.Id,
                        CreateModuleObjects(parents, node => CreateNode(parents, node), module)))
                    .ToArray();
                // An absent view is stored as an empty array and a present one as a one-element
                // array.
                var objectIndex = session._objectIndexView == null
                    ? Array.Empty<SerObjectIndexView>()
                    : new[] { SerObjectIndexView.Create(session._objectIndexView.Value) };
                // The bookmarks come from a HashSet, so their stored order follows its
                // enumeration.
                return new SerSession(
                    workspace.SessionName,
                    session._recentNavigation,
                    session.bookmarks.Select(id => new SerBookmark(id)).ToArray(),
                    modules,
                    objectIndex);
            }
        }

        public sealed partial class SerObjectIndexView
        {
            /// <summary>
            /// A missing sort is written as null, and AsState reads a null or empty sort back as
            /// none, so an empty sort string does not survive the round trip.
            /// </summary>
            public static SerObjectIndexView Create(WorkspaceMetadata.ObjectIndexViewState state) =>
                new SerObjectIndexView(
                    state.Levels.Select(level => new SerObjectIndexLevel(level.Level, level.IsEnabled, level.Sort == null ? null : level.Sort.Value, level.Descending)).ToArray(),
                    state.HiddenColumns.ToArray(),
                    state.ShownColumns.ToArray());

            /// <summary>The view as the session holds it; missing lists are empty, a missing sort is none.</summary>
            public WorkspaceMetadata.ObjectIndexViewState AsState() =>
                new WorkspaceMetadata.ObjectIndexViewState(
                    ListModule.OfSeq((Levels ?? Array.Empty<SerObjectIndexLevel>()).Select(level =>
                        new WorkspaceMetadata.ObjectIndexLevelState(level.Level, level.IsEnabled, string.IsNullOrEmpty(level.Sort) ? null : FSharpOption<string>.Some(level.Sort), level.Descending))),
                    ListModule.OfSeq(HiddenColumns ?? Array.Empty<string>()),
                    ListModule.OfSeq(ShownColumns ?? Array.Empty<string>()));
        }
    }
}
