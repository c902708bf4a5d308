/*
 * Builds the tree of ObservableTreeNode objects for the object index. CreateNode makes one node,
 * hands it to BuildLevels as the parent for the deeper levels, and when descriptors are left over
 * it sets up sorting of the node's children by the first of them. AddToTreeOrParent puts a node
 * either under a parent node or at the top level in newTree. CreateNodeAdder wraps the same inputs
 * in a closure that takes the member list. ContainsName and ContainsNameAlt search an F# string
 * list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace af.ae {
    static partial class ObjectIndex {
        /// <summary>
        /// The walk is iterative. The empty F# list is the node whose TailOrNull is null, so an
        /// empty list returns false. For example, with name "b" and the list ["a"; "b"], the head
        /// "a" fails, the tail ["b"] is checked next, and its head "b" returns true. string.Equals
        /// is ordinal, and two null strings count as equal.
        /// </summary>
        internal static bool ContainsName<T>(string name, T e, FSharpList<string> xs1)
        {
            while (true) {
                if (xs1.TailOrNull == null) {
                    return false;
                }

                FSharpList<string> tail = xs1.TailOrNull;
                string item = xs1.HeadOrDefault;

                if (string.Equals(name, item)) {
                    return true;
                }

                xs1 = tail;
            }
        }

        /// <summary>
        /// Uses the same walk and comparison as ContainsName, so it gives the same result for the
        /// same arguments.
        /// </summary>
        internal static bool ContainsNameAlt<T>(string name, T e, FSharpList<string> xs1)
        {
            while (true) {
                if (xs1.TailOrNull == null) {
                    return false;
                }

                FSharpList<string> tail = xs1.TailOrNull;
                string item = xs1.HeadOrDefault;

                if (string.Equals(name, item)) {
                    return true;
                }

                xs1 = tail;
            }
        }

        internal static void AddToTreeOrParent(List<ObservableTreeNode> newTree, FSharpOption<ObservableTreeNode> parentNode, ObservableTreeNode node)
        {
            // An F# None option is represented as null, so null means there is no parent and the
            // node goes into the top-level newTree.
            if (parentNode != null) {
                parentNode.Value.AddChild(node);
            } else {
                newTree.Add(node);
            }
        }

        /// <summary>
        /// Creates a node for data and builds its subtree from members through BuildLevels, with the new
        /// node as parent. The returned list contains the levels BuildLevels did not consume.
        /// </summary>
        internal static Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>> CreateNode(ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors, object data, IReadOnlyList<int> members)
        {
            ObservableTreeNode node = new ObservableTreeNode();
            node.Data = data;
            // Passing Some(node) makes the new node, not newTree, the parent that is handed to the
            // levels built below it.
            FSharpList<ObjectIndexLevelDescriptor> levelDescriptors = BuildLevels(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, remainingLevelDescriptors, FSharpOption<ObservableTreeNode>.Some(node), members);
            // Sorting is set up only when BuildLevels left at least one descriptor. In that case
            // the children view sorts by the first leftover descriptor; otherwise
            // ChildrenViewSetup stays unset.
            if (levelDescriptors.TailOrNull != null) {
                ObjectIndexLevelDescriptor nextLevelDescriptor = levelDescriptors.HeadOrDefault;
                node.ChildrenViewSetup = new Action<ListCollectionView>(new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.SetupViewSorting(@this, nextLevelDescriptor).Invoke);
            }
            return new Tuple<ObservableTreeNode, FSharpList<ObjectIndexLevelDescriptor>>(node, levelDescriptors);
        }

        internal static FSharpFunc<IReadOnlyList<int>, Microsoft.FSharp.Core.Unit> CreateNodeAdder(ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpOption<ObservableTreeNode> parentNode, FSharpList<ObjectIndexLevelDescriptor> remainingLevelDescriptors, object data)
        {
            // The returned F# function captures every argument except the member list, so callers
            // supply the members later in a single application.
            return new Vallavan.Prism.ObjectIndexClosures.ObjectIndex.AddGroupNode(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remainingLevelDescriptors, data);
        }
    }
}
