/*
 * Builds one grouping level of the object index tree and the nested path-group nodes under it.
 * BuildLevel asks the view model to split the symbols into path groups for a level. It then either
 * skips the level or adds nodes for unplaced symbols, root-level symbols and each group.
 * CreateGroupNode recurses through nested groups. It gets each group's node from the createGroup
 * function, which also reports the level descriptors still unused, and those decide the child
 * sorting. ContainsLevel searches a descriptor list by level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace af.ae {
    static partial class ObjectIndex {
        /// <summary>
        /// Recursively builds a group node. The node comes from createGroup applied to the group
        /// view model and the group's members, and each nested group in children becomes a child node.
        /// </summary>
        internal static ObservableTreeNode CreateGroupNode(ObjectIndexViewModel @this, ObjectIndexLevelDescriptor levelDescriptor, FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup, PathGroup<int> group)
        {
            // The group view model receives the level, the short name, the full name, and the
            // result of @this.filterToGroup for that level and full name.
            ObjectIndexPathGroupViewModel groupVM = ObjectIndexPathGroupViewModel.Group(levelDescriptor.Level, group.name, group.fullName, @this.filterToGroup(levelDescriptor.Level, group.fullName));
            // Only path-segment groups get a SearchCommand; groups at any other level leave it
            // unset.
            if (levelDescriptor.Level == ObjectIndexLevel.PathSegment) {
                groupVM.SearchCommand = Vallavan.Prism.Command.Sync<object>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.SearchNamespace(@this, group), null);
            }

            // InvokeFast applies the curried createGroup, through the wrapper, to groupVM and the
            // group's members in one call. Item1 is the node and Item2 holds the descriptors that
            // createGroup did not use.
            Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>> created = FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.CreateGroupNodeFromPathGroup(createGroup), groupVM, group.members);
            ObservableTreeNode childRoot = created.Item1;
            FSharpList<ObjectIndexLevelDescriptor> levelDescriptors = created.Item2;
            FSharpList<PathGroup<int>> restGroups = group.children;
            // Child groups are added in list order. Each recursive call keeps the same
            // levelDescriptor, so nested groups belong to this level, and the recursion depth
            // equals the nesting depth of the path groups.
            while (!restGroups.IsEmpty) {
                PathGroup<int> childGroup = restGroups.HeadOrDefault;
                childRoot.AddChild(CreateGroupNode(@this, levelDescriptor, createGroup, childGroup));
                restGroups = restGroups.TailOrNull;
            }

            // Sorting is replaced only when descriptors remain and the group has child groups.
            // Otherwise the node keeps whatever ChildrenViewSetup createGroup gave it.
            if (!levelDescriptors.IsEmpty) {
                if (!group.children.IsEmpty) {
                    ObjectIndexLevelDescriptor nextLevelDescriptor = levelDescriptors.HeadOrDefault;
                    // The sort descriptions are computed once into an array here, with each
                    // property's path resolved through ResolveDataPropertyClosure3, instead of
                    // being recomputed each time a view is set up.
                    SortDescription[] sortDescriptions = SeqModule.ToArray<SortDescription>(nextLevelDescriptor.Sort.ToSortDescriptions(nextLevelDescriptor.Level, FuncConvert.FromFunc(new Func<ObjectIndexProperty, string>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.ResolveDataPropertyClosure3(@this).Invoke))));
                    childRoot.ChildrenViewSetup = new Action<ListCollectionView>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.ApplyChildrenComparer(levelDescriptor, sortDescriptions).Invoke);
                }
            }

            return childRoot;
        }

        /// <summary>
        /// Splits symbols into the groups of one level. unplaced goes under groupVM, atRoot goes under
        /// childrenVM, and each of groups becomes a group node.
        /// </summary>
        internal static FSharpList<ObjectIndexLevelDescriptor> BuildLevel(ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, IReadOnlyList<int> symbols, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> levelDescriptors, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors, ObjectIndexLevelDescriptor levelDescriptor, FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup, Microsoft.FSharp.Core.Unit unitVar0)
        {
            // Item1 holds the groups plus the unplaced and atRoot symbol lists, Item2 is the view
            // model used for unplaced symbols, and Item3 is the one used for atRoot symbols.
            Tuple<PathGroups<int>, ObjectIndexPathGroupViewModel, ObjectIndexPathGroupViewModel> grouped = @this.pathGroups(levelDescriptor.Level, symbols);
            ObjectIndexPathGroupViewModel groupVM = grouped.Item2;
            PathGroups<int> xs = grouped.Item1;
            ObjectIndexPathGroupViewModel childrenVM = grouped.Item3;
            // When there are no path groups and unplaced or atRoot is empty, this level adds no grouping,
            // and the symbols go straight to the remaining levels.
            if (xs.groups.IsEmpty) {
                // Example: with no groups, three unplaced symbols and no atRoot symbols, the level
                // is skipped. With no groups, two unplaced and four atRoot symbols, the code falls
                // through and adds two grouping nodes.
                if (0 == xs.unplaced.Count || 0 == xs.atRoot.Count) {
                    return BuildLevels(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, remainingLevelDescriptors, parentNode, symbols);
                }
            }

            // Nodes are added in a fixed order: unplaced first, then atRoot, then each path group.
            // That order is the insertion order in newTree or in the parent node.
            if (0 < xs.unplaced.Count) {
                FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Microsoft.FSharp.Core.Unit>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.AddPathGroup1(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors), groupVM, xs.unplaced);
            }

            if (0 < xs.atRoot.Count) {
                FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Microsoft.FSharp.Core.Unit>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.AddPathGroup2(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors), childrenVM, xs.atRoot);
            }

            FSharpList<PathGroup<int>> restGroups = xs.groups;
            while (!restGroups.IsEmpty) {
                PathGroup<int> group = restGroups.HeadOrDefault;
                // Each top-level group node is placed by AddToTreeOrParent, so it goes under
                // parentNode if one exists and into newTree otherwise.
                AddToTreeOrParent(newTree, parentNode, CreateGroupNode(@this, levelDescriptor, createGroup, group));
                restGroups = restGroups.TailOrNull;
            }

            // Returns the caller's levelDescriptors unchanged, whereas the early exit above
            // returns BuildLevels's result.
            return levelDescriptors;
        }

        /// <summary>
        /// Uses the same iterative walk as ContainsName, ending false at the empty list, but it
        /// matches on a descriptor's Level.
        /// </summary>
        internal static bool ContainsLevel(ObjectIndexLevel level, FSharpList<ObjectIndexLevelDescriptor> list)
        {
            while (true) {
                if (list.TailOrNull == null) {
                    return false;
                }
                FSharpList<ObjectIndexLevelDescriptor> tail = list.TailOrNull;
                ObjectIndexLevelDescriptor head = list.HeadOrDefault;
                if (head.Level == level) {
                    return true;
                }
                list = tail;
            }
        }
    }
}
