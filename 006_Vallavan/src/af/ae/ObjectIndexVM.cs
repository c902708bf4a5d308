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
        /// view model and the group's members, and each nested group in jjj becomes a child node.
        /// </summary>
        internal static ObservableTreeNode CreateGroupNode(ObjectIndexViewModel @this, ObjectIndexLevelDescriptor levelDescriptor, FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup, PathGroup<int> group)
        {
            ObjectIndexPathGroupViewModel groupVM = ObjectIndexPathGroupViewModel.Group(levelDescriptor.Level, group.jjg, group.jjh, @this.filterToGroup(levelDescriptor.Level, group.jjh));
            // A search command is attached only at the Method level.
            if (levelDescriptor.Level == ObjectIndexLevel.Method) {
                groupVM.SearchCommand = Vallavan.Prism.Command.Sync<object>(new h.ae.ObjectIndex.eqv(@this, group), null);
            }

            Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>> created = FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>(new h.ae.ObjectIndex.eqx(createGroup), groupVM, group.jji);
            ObservableTreeNode childRoot = created.Item1;
            FSharpList<ObjectIndexLevelDescriptor> levelDescriptors = created.Item2;
            FSharpList<PathGroup<int>> restGroups = group.jjj;
            while (!restGroups.IsEmpty) {
                PathGroup<int> childGroup = restGroups.HeadOrDefault;
                childRoot.AddChild(CreateGroupNode(@this, levelDescriptor, createGroup, childGroup));
                restGroups = restGroups.TailOrNull;
            }

            // A child view setup with sort descriptions is installed only when levels remain and
            // the group has nested groups. Otherwise the children keep their default order.
            if (!levelDescriptors.IsEmpty) {
                if (!group.jjj.IsEmpty) {
                    ObjectIndexLevelDescriptor nextLevelDescriptor = levelDescriptors.HeadOrDefault;
                    SortDescription[] sortDescriptions = SeqModule.ToArray<SortDescription>(nextLevelDescriptor.Sort.ToSortDescriptions(nextLevelDescriptor.Level, new Func<ObjectIndexProperty, string>(new h.ae.ObjectIndex.eqy(@this).Invoke)));
                    childRoot.ChildrenViewSetup = new Action<ListCollectionView>(new h.ae.ObjectIndex.eqz(levelDescriptor, sortDescriptions).Invoke);
                }
            }

            return childRoot;
        }

        /// <summary>
        /// Splits symbols into the groups of one level. jjk goes under groupVM, jjl goes under
        /// childrenVM, and each jjm group becomes a group node.
        /// </summary>
        internal static FSharpList<ObjectIndexLevelDescriptor> BuildLevel(ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, IReadOnlyList<int> symbols, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> levelDescriptors, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors, ObjectIndexLevelDescriptor levelDescriptor, FSharpFunc<object, FSharpFunc<IReadOnlyList<int>, Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>>> createGroup, Microsoft.FSharp.Core.Unit unitVar0)
        {
            Tuple<PathGroups<int>, ObjectIndexPathGroupViewModel, ObjectIndexPathGroupViewModel> grouped = @this.pathGroups(levelDescriptor.Level, symbols);
            ObjectIndexPathGroupViewModel groupVM = grouped.Item2;
            PathGroups<int> xs = grouped.Item1;
            ObjectIndexPathGroupViewModel childrenVM = grouped.Item3;
            // When there are no path groups and jjk or jjl is empty, this level adds no grouping,
            // and the symbols go straight to the remaining levels.
            if (xs.jjm.IsEmpty) {
                if (0 == xs.jjk.Count || 0 == xs.jjl.Count) {
                    return lvm(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, remainingLevelDescriptors, parentNode, symbols);
                }
            }

            // Each bucket is built only if it is non-empty, so no empty group nodes are created.
            if (0 < xs.jjk.Count) {
                FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Microsoft.FSharp.Core.Unit>(new h.ae.ObjectIndex.erb(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors), groupVM, xs.jjk);
            }

            if (0 < xs.jjl.Count) {
                FSharpFunc<ObjectIndexPathGroupViewModel, IReadOnlyList<int>>.InvokeFast<Microsoft.FSharp.Core.Unit>(new h.ae.ObjectIndex.erd(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors), childrenVM, xs.jjl);
            }

            FSharpList<PathGroup<int>> restGroups = xs.jjm;
            while (!restGroups.IsEmpty) {
                PathGroup<int> group = restGroups.HeadOrDefault;
                AddToTreeOrParent(newTree, parentNode, CreateGroupNode(@this, levelDescriptor, createGroup, group));
                restGroups = restGroups.TailOrNull;
            }

            // Returns the caller's levelDescriptors unchanged, whereas the early exit above
            // returns lvm's result.
            return levelDescriptors;
        }

        /// <summary>
        /// True if any descriptor in the list has the given level. An empty list returns false.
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
