using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Semantics;

namespace Vallavan.Prism.WorkspaceSession;

public static partial class WorkspaceMetadataLocation
{
    /// <summary>
    /// One place inside an object as the fold reported it: the navigation nodes of its node path
    /// below the object's own node.
    /// </summary>
    public sealed class ActualizationStep
    {
        public ActualizationStep(ImmutableArray<NavigationNode> nodes) => Nodes = nodes;

        public ImmutableArray<NavigationNode> Nodes { get; }

        /// <summary>The nodes of the path's steps that have one, leaving out the object's own node.</summary>
        public static ActualizationStep OfNodePath(NodePath nodePath) =>
            new ActualizationStep(ImmutableArray.CreateRange(
                nodePath.Descend
                    .Where(step => step is not NodePath.ObjectStep)
                    .Select(NavigationNode.OfNodePath)
                    .Where(node => node.IsSome)
                    .Select(node => node.Value)));
    }

    public sealed partial class ActualizationSnapshot
    {
        public ActualizationSnapshot(Guid moduleId, NavigationNodeKey path, ActualizationStep[] steps)
        {
            ModuleId = moduleId;
            Path = path;
            Steps = steps;
        }

        public Guid ModuleId { get; }

        /// <summary>The key of the object's node under the module's root.</summary>
        public NavigationNodeKey Path { get; }

        public ActualizationStep[] Steps { get; }
    }

    /// <summary>The fold's node path callback: each path reported becomes a step.</summary>
    [Serializable]
    internal sealed class OnNodePathAccumulator : FSharpFunc<NodePath, Unit>
    {
        internal readonly List<ActualizationStep> steps;

        internal OnNodePathAccumulator(List<ActualizationStep> steps) => this.steps = steps;

        public override Unit Invoke(NodePath nodePath)
        {
            var step = ActualizationStep.OfNodePath(nodePath);
            if (step.Nodes.Length > 0)
                steps.Add(step);
            return null;
        }
    }

    /// <summary>The locations from the module down to the location, both included; empty for an unknown id.</summary>
    internal static IEnumerable<Location> getLocationPath(LocationTree tree, int locationId)
    {
        var path = new List<Location>();
        var id = locationId;
        while (tree.locations.TryGetValue(id, out var location))
        {
            path.Add(location);
            if (location is not Location.LocationNode node)
                break;
            id = node.item.ParentId;
        }
        path.Reverse();
        return path;
    }

    internal static IEnumerable<Location> getLocationPath(WorkspaceLocations locations, int locationId) =>
        getLocationPath(locations.locationTree, locationId);

    /// <summary>The nodes from the object down to the location.</summary>
    internal static IEnumerable<LocationNode> getNodePath(LocationTree tree, int locationId) =>
        getLocationPath(tree, locationId).OfType<Location.LocationNode>().Select(node => node.item);

    public partial class LocationTree
    {
        public LocationTree(ILogger logger)
        {
            this.logger = logger;
            locations = new Dictionary<int, Location>();
            modules = new Dictionary<Guid, ModuleLocation>();
            parentNodes = new Dictionary<int, Dictionary<NavigationNodeKey, FSharpList<LocationNode>>>();
        }

        /// <summary>The newest child of the parent with the key.</summary>
        public FSharpOption<LocationNode> TryGetChildNode(int parentId, NavigationNodeKey key)
        {
            foreach (var node in GetChildNodesWithKey(parentId, key))
                return node;
            return null;
        }

        /// <summary>
        /// Removes every location that is not one of the kept ones or on the way to one (their
        /// modules and parents stay); true when something was removed.
        /// </summary>
        public bool Trim(IEnumerable<int> keep)
        {
            var kept = new HashSet<int>();
            foreach (var id in keep)
                foreach (var location in getLocationPath(this, id))
                    kept.Add(location is Location.Module module ? module.item.Id : ((Location.LocationNode)location).item.Id);
            var removed = false;
            foreach (var id in locations.Keys.ToArray())
            {
                if (!kept.Contains(id) && locations.ContainsKey(id))
                    removed = Remove(id) || removed;
            }
            return removed;
        }
    }

    public partial class WorkspaceLocations
    {
        /// <summary>Set when an actualization moved a location; the session reads and clears it.</summary>
        internal bool _actualized;

        public WorkspaceLocations(ILogger logger)
        {
            this.logger = logger;
            locationTree = new LocationTree(logger);
        }

        /// <summary>
        /// Follows each step's nodes down from the object's location by key, and gives each
        /// location found the node as it now stands (its place in the object's text); nodes that
        /// have no location yet are not created.
        /// </summary>
        public void ActualizeObject(LocationNode objectNode, ActualizationStep[] steps)
        {
            foreach (var step in steps)
            {
                var parentId = objectNode.Id;
                foreach (var node in step.Nodes)
                {
                    var candidates = locationTree.GetChildNodesWithKey(parentId, node.NodeKey).ToList();
                    if (candidates.Count == 0)
                        break;
                    var location = candidates.FirstOrDefault(c => locationTree.valueMatch(c.NavigationNode, node), candidates[0]);
                    if (!locationTree.valueMatch(location.NavigationNode, node) && locationTree.UpdateNode(location, node))
                    {
                        location = new LocationNode(node, location.ParentId, location.Id);
                        _actualized = true;
                    }
                    parentId = location.Id;
                }
            }
        }
    }
}
