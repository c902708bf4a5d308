/*
 * Builds a bounded preview of how objects would group under a list of levels. Each call splits the
 * objects by the head level into named groups: one per object, module, object type, or namespace
 * or folder path group. It keeps the previewChildCount largest groups, recurses into each with the
 * remaining levels at depth plus one, and folds the rest into one "more" node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class ObjectIndexViewModel
    {
        /// <summary>
        /// The preview of a grouping by levels: the objects' groups at the first level, the largest
        /// previewChildCount of them each with its own preview of the next levels, and one "more"
        /// node for the rest. Goes no deeper than maxDepth; returns the nodes and the depth reached.
        /// </summary>
        internal Tuple<ObjectIndexPreviewNodeViewModel[], int> previewNodes(FSharpList<ObjectIndexLevel> levels, int[] objects, int depth, int maxDepth)
        {
            if (levels.IsEmpty || depth > maxDepth || objects.Length == 0)
            {
                // Returning depth - 1 hands back the caller's own depth, so a group whose next
                // level yields nothing reports its own depth as reached.
                return Tuple.Create(Array.Empty<ObjectIndexPreviewNodeViewModel>(), depth - 1);
            }
            var level = levels.Head;
            var symbols = this.workspace.Symbols;
            var groups = new List<Tuple<string, int[]>>();
            if (level.IsObject)
            {
                groups.AddRange(objects.Select(symbol => Tuple.Create(symbols.Name(symbol), new[] { symbol })));
            }
            else if (level.IsModule)
            {
                var modules = this.moduleById();
                groups.AddRange(objects.GroupBy(symbols.ModuleId).Select(members =>
                    Tuple.Create(modules.TryGetValue(members.Key, out var module) ? module.Name : ObjectIndexPathGroupViewModel.NoSource.Name, members.ToArray())));
            }
            else if (level.IsType)
            {
                groups.AddRange(objects.GroupBy(symbols.ObjectType).Select(members => Tuple.Create(members.Key.ToString(), members.ToArray())));
            }
            else
            {
                var grouped = this.pathGroups(level, objects);
                // Objects outside every path group, and those at the root, each get one group,
                // named by the other two items pathGroups returns, and only when there are any.
                if (grouped.Item1.unplaced.Count > 0) groups.Add(Tuple.Create(grouped.Item2.Name, grouped.Item1.unplaced.ToArray()));
                if (grouped.Item1.atRoot.Count > 0) groups.Add(Tuple.Create(grouped.Item3.Name, grouped.Item1.atRoot.ToArray()));
                // A path group's size includes the objects of its nested groups.
                groups.AddRange(grouped.Item1.groups.Select(group => Tuple.Create(group.name, this.allMembers(group).ToArray())));
            }
            // OrderByDescending is stable, so groups of equal size keep the order they were added
            // in.
            var largest = groups.OrderByDescending(group => group.Item2.Length).ToList();
            var nodes = new List<ObjectIndexPreviewNodeViewModel>();
            var reached = depth;
            foreach (var group in largest.Take(this.previewChildCount))
            {
                var children = this.previewNodes(levels.Tail, group.Item2, depth + 1, maxDepth);
                reached = Math.Max(reached, children.Item2);
                nodes.Add(new ObjectIndexPreviewNodeViewModel(level, group.Item1, false, group.Item2.Length, children.Item1, children.Item2));
            }
            // With previewChildCount 3 and groups of 9, 6, 4, 2 and 1 objects, three nodes are
            // shown, then "2 more" counting 3 objects.
            if (largest.Count > this.previewChildCount)
            {
                var rest = largest.Skip(this.previewChildCount).Sum(group => group.Item2.Length);
                nodes.Add(new ObjectIndexPreviewNodeViewModel(level, $"{largest.Count - this.previewChildCount} more", true, rest, null, depth));
            }
            return Tuple.Create(nodes.ToArray(), reached);
        }
    }
}
