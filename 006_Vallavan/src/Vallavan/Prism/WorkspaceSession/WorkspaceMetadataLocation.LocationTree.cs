/*
 * Keeps a tree of workspace locations keyed by integer ids, in which each module owns a root node
 * and each navigation node becomes a child under its parent's id. LocationTree stores children in
 * per-parent buckets grouped by NavigationNodeKey, and keeps a separate id-to-location map and a
 * module map; adds, updates and removals must edit these maps together so they agree.
 * WorkspaceLocations walks a NavigationPath down from its module, creating missing nodes as it
 * goes, and can turn a location id back into a module-rooted path. Creation returns a flag telling
 * callers whether anything new was added.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation
{
    public partial class LocationTree
    {
        /// <summary>
        /// Returns (created, node). If a node whose offset matches navNode already sits in
        /// navNode's key bucket under parentId, it is returned with false; otherwise a new node
        /// gets the next id and true. For example, with _lastId at 7 and no match, the new node
        /// gets id 8.
        /// </summary>
        public Tuple<bool, LocationNode> GetOrCreateNode(int parentId, NavigationNode navNode)
        {
            Dictionary<NavigationNodeKey, FSharpList<LocationNode>> navKeyNodesMap;

            // A parent seen for the first time gets an empty bucket map built with
            // NavigationNodeKeyEqualityComparer, so every later key lookup for that parent uses
            // that comparer.
            if (!parentNodes.TryGetValue(parentId, out var navKeyNodesMapV))
            {
                navKeyNodesMapV = new Dictionary<NavigationNodeKey, FSharpList<LocationNode>>(
                    NavigationNodeKeyEqualityComparer.Instance);
                parentNodes[parentId] = navKeyNodesMapV;
                navKeyNodesMap = navKeyNodesMapV;
            }
            else
            {
                navKeyNodesMap = navKeyNodesMapV;
            }

            FSharpList<LocationNode> locationChildren;
            // An unseen key gets an empty list here; it is overwritten below once the new node is
            // consed onto it.
            if (!navKeyNodesMap.TryGetValue(navNode.NodeKey, out var locationChildrenV))
            {
                locationChildren = ListModule.Empty<LocationNode>();
                navKeyNodesMap[navNode.NodeKey] = locationChildren;
            }
            else
            {
                locationChildren = locationChildrenV;
            }


            // Matching goes through valueMatch, so two nodes with the same key but different
            // offsets stay separate siblings.
            var node = ListModule.TryFind(
                FuncConvert.FromFunc<LocationNode, bool>(n => valueMatch(n.NavigationNode, navNode)),
                locationChildren);
            if (node != null)
            {
                return Tuple.Create(false, node.Value);
            }

            // The pre-increment means a new id is always one past the last id handed out, so ids
            // are not reused after removals.
            var newNode = new LocationNode(navNode, parentId, ++_lastId);
            logger.Verbose("{descriptor:l} Created {location}", nameof(WorkspaceMetadataLocation), newNode);

            // F# lists are immutable, so the bucket has to be reassigned with the extended list;
            // the new node is placed at the front.
            navKeyNodesMap[navNode.NodeKey] = FSharpList<LocationNode>.Cons(newNode, locationChildren);
            locations.Add(newNode.Id, Location.NewLocationNode(newNode));

            return Tuple.Create(true, newNode);
        }

        /// <summary>
        /// Returns false and changes nothing when the parent or the old node's key bucket is
        /// missing.
        /// </summary>
        public bool UpdateNode(LocationNode node, NavigationNode value)
        {
            logger.Verbose(
                "{descriptor:l} Updating {from} -> {to}",
                nameof(WorkspaceMetadataLocation), node, value);

            if (parentNodes.TryGetValue(node.ParentId, out var map))
            {
                if (map.TryGetValue(node.NavigationNode.NodeKey, out var olds))
                {
                    // The parent bucket receives the rebuilt nodes, and the id-to-location map
                    // the updated node, so lookups and removal by id find it.
                    var updated = new LocationNode(value, node.ParentId, node.Id);
                    // Every node in the bucket whose offset matches the old node's is replaced by
                    // the rebuilt node, which keeps the old parent and id.
                    var news = ListModule.Map(
                        FuncConvert.FromFunc<LocationNode, LocationNode>(n =>
                            valueMatch(n.NavigationNode, node.NavigationNode)
                                ? updated
                                : n),
                        olds);
                    // The rebuilt list is stored under the old node's key, not under the key of
                    // the new value.
                    map[node.NavigationNode.NodeKey] = news;
                    locations[node.Id] = Location.NewLocationNode(updated);
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Descendants are removed first by recursing on each child id; the flag lives in an
        /// FSharpRef so the lambda can assign it.
        /// </summary>
        public bool Remove(int id)
        {
            var rep = this;
            var isUpdate = new FSharpRef<bool>(false);
            if (locations.TryGetValue(id, out var loc))
            {
                SeqModule.Iterate(
                    FuncConvert.FromAction<LocationNode>(l => { isUpdate.contents = rep.Remove(l.Id); }),
                    rep.GetChildNodes(id));
                switch (loc)
                {
                    // A module location is dropped from the module map, and the entry under its
                    // root node id is removed from the id map.
                    case Location.Module moduleSource:
                        var module = moduleSource.item;
                        logger.Verbose(
                            "{descriptor:l} Removed {location}", nameof(WorkspaceMetadataLocation), module);
                        isUpdate.contents = modules.Remove(module.ModuleId) || isUpdate.contents;
                        isUpdate.contents = locations.Remove(module.RootNodeId) || isUpdate.contents;
                        break;
                    case Location.LocationNode locNodeSource:
                        var locNode = locNodeSource.item;
                        logger.Verbose(
                            "{descriptor:l} Removed {location}", nameof(WorkspaceMetadataLocation), locNode);

                        // The node is filtered out of its bucket by equality; the bucket and the
                        // id map are changed only if the list actually got shorter.
                        if (parentNodes.TryGetValue(locNode.ParentId, out var map))
                        {
                            if (map.TryGetValue(locNode.NavigationNode.NodeKey, out var olds))
                            {
                                var news = ListModule.Filter(
                                    FuncConvert.FromFunc<LocationNode, bool>(n => !n.Equals(locNode)), olds);
                                if (olds.Length != news.Length)
                                {
                                    if (news.Length > 0)
                                    {
                                        map[locNode.NavigationNode.NodeKey] = news;
                                    }
                                    else
                                    {
                                        // An emptied key is removed, and a parent with no keys
                                        // left is removed too, so GetChildNodes then returns an
                                        // empty sequence for it.
                                        isUpdate.contents = map.Remove(locNode.NavigationNode.NodeKey) || isUpdate.contents;
                                        if (map.Count == 0)
                                        {
                                            isUpdate.contents = parentNodes.Remove(locNode.ParentId) || isUpdate.contents;
                                        }
                                    }

                                    isUpdate.contents = locations.Remove(locNode.Id) || isUpdate.contents;
                                }
                            }
                        }

                        break;
                }
            }

            return isUpdate.contents;
        }

        /// <summary>
        /// A null result stands for None, here and in the module overload below.
        /// </summary>
        public FSharpOption<Location> TryGet(int id)
        {
            if (locations.TryGetValue(id, out var location))
            {
                return location;
            }

            return null;
        }

        public FSharpOption<ModuleLocation> TryGet(Guid moduleId)
        {
            if (modules.TryGetValue(moduleId, out var loc))
            {
                return loc;
            }

            return null;
        }

        public IEnumerable<LocationNode> GetChildNodes(int parentId)
        {
            if (parentNodes.TryGetValue(parentId, out var childNodes))
            {
                // Flattens all of the parent's key buckets into one sequence; the order follows
                // dictionary enumeration, with nodes in each bucket newest first.
                return SeqModule.Collect<KeyValuePair<NavigationNodeKey, FSharpList<LocationNode>>, FSharpList<LocationNode>, LocationNode>(
                    FuncConvert.FromFunc<KeyValuePair<NavigationNodeKey, FSharpList<LocationNode>>, FSharpList<LocationNode>>(n => n.Value),
                    childNodes);
            }

            return SeqModule.Empty<LocationNode>();
        }

        public IEnumerable<LocationNode> GetChildNodesWithKey(int parentId, NavigationNodeKey nodeKey)
        {
            if (!parentNodes.TryGetValue(parentId, out var childNodes))
            {
                return SeqModule.Empty<LocationNode>();
            }

            if (childNodes.TryGetValue(nodeKey, out var locs))
            {
                // Returns the stored list itself, with the most recently created node first.
                return locs;
            }

            return SeqModule.Empty<LocationNode>();
        }

        public IEnumerable<LocationNode> GetNodePath(LocationNode locationNode)
        {
            return getNodePath(this, locationNode.Id);
        }

        /// <summary>
        /// Only offsets are compared, with F# generic equality; keys are not, because the shown
        /// callers already search within a single key bucket.
        /// </summary>
        internal bool valueMatch(NavigationNode n1, NavigationNode n2)
        {
            return n1.Offset.Equals(n2.Offset, LanguagePrimitives.GenericEqualityComparer);
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [NoComparison]
    public partial class WorkspaceLocations
    {
        internal Serilog.ILogger logger;
        internal int _lastId;
        internal LocationTree locationTree;

        /// <summary>
        /// Returns the tree's own dictionary, so changes made through it change the tree.
        /// </summary>
        public Dictionary<int, Location> AllLocations => locationTree.locations;

        public FSharpOption<NavigationPath> GetNavigationPath(int locationId)
        {
            // The path is materialized once, so the first element can be checked and the whole
            // path then walked again.
            var nodePath = ImmutableArray.CreateRange(getLocationPath(this, locationId));
            if (nodePath.Length > 0)
            {
                // Yields only LocationNode entries, in path order; module entries are skipped.
                IEnumerable<NavigationNode> asNavigationNode(ImmutableArray<Location> arr)
                {
                    for (int i = 0; i < arr.Length; ++i)
                    {
                        var ln = arr[i];
                        if (ln is Location.LocationNode node)
                        {
                            yield return node.item.NavigationNode;
                        }
                    }
                }

                // A path that does not begin with a module yields None, as does an empty path.
                if (nodePath[0] is Location.Module module)
                {
                    var moduleId = module.item.ModuleId;
                    return FSharpOption<NavigationPath>.Some(
                        new NavigationPath(
                            moduleId,
                            ImmutableArray.CreateRange(asNavigationNode(nodePath))));
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Folds the path nodes starting at the module's root node id; each step uses the previous
        /// step's id as the parent. The flag is true if the module or any node was created. For
        /// example, with an existing module, an existing first node and a new second node, the
        /// result is (true, id of the second node). An empty node list returns the root node id.
        /// </summary>
        public Tuple<bool, int> GetOrCreateLocation(NavigationPath path)
        {
            var (isUpdate, modLoc) = locationTree.GetOrCreateModule(path.ModuleId);
            var (iu, location) = SeqModule.Fold(
                FuncConvert.FromFunc<Tuple<bool, int>, NavigationNode, Tuple<bool, int>>((tup, n1) =>
                {
                    var (isUpdate, parentId) = tup;
                    var (newUpdate, node) = locationTree.GetOrCreateNode(parentId, n1);
                    return Tuple.Create(isUpdate || newUpdate, node.Id);
                }), Tuple.Create(isUpdate, modLoc.RootNodeId), path.Nodes);
            return Tuple.Create(iu, location);
        }

        /// <summary>
        /// Does nothing when the module or the node at snapshot.Path cannot be found; otherwise the
        /// found node is passed with the snapshot's steps to the node-level overload.
        /// </summary>
        public void ActualizeObject(ActualizationSnapshot snapshot)
        {
            var rep = this;
            var moduleLocation = locationTree.TryGet(snapshot.ModuleId);
            if (moduleLocation != null)
            {
                var value = moduleLocation.Value;
                var childNode = locationTree.TryGetChildNode(value.RootNodeId, snapshot.Path);
                if (childNode != null)
                {
                    var locationNode = childNode.Value;
                    logger.Verbose("{descriptor:l} Actualizing object {object}",
                        nameof(WorkspaceMetadataLocation), locationNode);
                    rep.ActualizeObject(locationNode, snapshot.Steps);
                }
            }
        }
    }
}
