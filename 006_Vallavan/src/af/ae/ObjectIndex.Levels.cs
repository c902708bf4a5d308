/*
 * Builds the object index tree one level at a time. BuildLevels reads the first level descriptor.
 * At the end of the list, or at an object level, it adds leaf nodes. Otherwise it splits the
 * symbols with groupBy, or passes them to BuildLevel, and lets closures build each group from the
 * remaining descriptors. Every call shares three pieces of state: newTree, the newObjects map
 * keyed by symbol, and the selected symbol, which is used to restore the selection.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Closures = Vallavan.Prism.ObjectIndexClosures.ObjectIndex;

namespace af.ae {
    static partial class ObjectIndex {
        /// <summary>
        /// The level dispatcher: puts symbols under parentNode (or at the top of newTree), grouped by
        /// the first of levelDescriptors, each group built further by the levels after it. With no
        /// level left, or at the Object level, each symbol becomes an object node (recorded in
        /// newObjects). Returns the levels whose first one the added nodes stand for, so the caller
        /// can sort them by it.
        /// </summary>
        internal static FSharpList<ObjectIndexLevelDescriptor> BuildLevels(ObjectIndexViewModel @this, FSharpOption<int> selectedObjectIndexNodeSymbol, List<ObservableTreeNode> newTree, Dictionary<int, ObservableTreeNode> newObjects, FSharpList<ObjectIndexLevelDescriptor> levelDescriptors, FSharpOption<ObservableTreeNode> parentNode, IReadOnlyList<int> symbols)
        {
            // This is where recursion stops. Example: with descriptors [Module; Object], symbols 3
            // and 7 in one module get a module node, and the recursive call lands here to add two
            // object nodes under it.
            if (levelDescriptors.IsEmpty || levelDescriptors.Head.Level.IsObject) {
                // The module map is fetched once per call, not once per symbol, and handed to
                // objectReference.
                Dictionary<Guid, Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel> moduleById = @this.moduleById();
                foreach (int symbol in symbols) {
                    ObservableTreeNode node = new ObservableTreeNode();
                    node.Data = @this.objectReference(symbol, moduleById);
                    // A node is selected only when a symbol is given and it equals this one, so
                    // the selection carries over into the rebuilt tree.
                    node.IsSelected = selectedObjectIndexNodeSymbol != null && selectedObjectIndexNodeSymbol.Value == symbol;
                    // The indexer overwrites, so a repeated symbol keeps only its last node in
                    // newObjects while every node still goes into the tree.
                    newObjects[symbol] = node;
                    AddToTreeOrParent(newTree, parentNode, node);
                }
                // The descriptors come back unchanged, possibly empty, so the caller knows which
                // level the added nodes belong to.
                return levelDescriptors;
            }

            // The head is this call's level, and the tail is what the closures build below each
            // group.
            ObjectIndexLevelDescriptor levelDescriptor = levelDescriptors.Head;
            FSharpList<ObjectIndexLevelDescriptor> remaining = levelDescriptors.Tail;
            var index = @this.workspace.Symbols;
            if (levelDescriptor.Level.IsModule) {
                Dictionary<Guid, Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel> modules = @this.moduleById();
                FSharpFunc<int, Guid> moduleId = new Closures.SymbolModuleId1(index);
                Closures.AddModuleFromList addModule = new Closures.AddModuleFromList { @this = @this, selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol, newTree = newTree, newObjects = newObjects, parentNode = parentNode, remainingLevelDescriptors = remaining };
                foreach (KeyValuePair<Guid, List<int>> members in groupBy(symbols, moduleId)) {
                    // A module id with no module view model still has its symbols added at this
                    // parent, through a node adder with no source.
                    if (modules.TryGetValue(members.Key, out var module)) {
                        // InvokeFast applies the curried two-argument closure in a single call.
                        FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel, List<int>>.InvokeFast<Unit>(addModule, module, members.Value);
                    } else {
                        CreateNodeAdder(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, parentNode, remaining, ObjectIndexPathGroupViewModel.NoSource).Invoke(members.Value);
                    }
                }
                return levelDescriptors;
            }

            if (levelDescriptor.Level.IsType) {
                FSharpFunc<int, Vallavan.Syntax.ObjectType> objectType = new Closures.SymbolObjectType1(index);
                Closures.AddObjectType addType = new Closures.AddObjectType { @this = @this, selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol, newTree = newTree, newObjects = newObjects, parentNode = parentNode, remainingLevelDescriptors = remaining };
                foreach (KeyValuePair<Vallavan.Syntax.ObjectType, List<int>> members in groupBy(symbols, objectType)) {
                    // Each object type key is turned into its shared view model before its group
                    // is built.
                    FSharpFunc<ObjectTypeViewModel, List<int>>.InvokeFast<Unit>(addType, ObjectTypeViewModel.Lookup(members.Key), members.Value);
                }
                return levelDescriptors;
            }

            // Namespace and folder levels: path groups, nested as the paths are.
            Closures.CreateGroupNode createGroup = new Closures.CreateGroupNode { @this = @this, selectedObjectIndexNodeSymbol = selectedObjectIndexNodeSymbol, newTree = newTree, newObjects = newObjects, remainingLevelDescriptors = remaining };
            // The result of BuildLevel is returned as is, so that the caller sorts by whatever
            // level it reports.
            return BuildLevel(@this, selectedObjectIndexNodeSymbol, newTree, newObjects, symbols, parentNode, levelDescriptors, remaining, levelDescriptor, createGroup, null);
        }

        /// <summary>The symbols by key, in the order each key is first met.</summary>
        static Dictionary<TKey, List<int>> groupBy<TKey>(IReadOnlyList<int> symbols, FSharpFunc<int, TKey> key)
        {
            // Example: symbols [5, 9, 6] with keys A, B, A give A: [5, 6] and B: [9]. Each symbol
            // lands in exactly one group, in input order, and an empty input gives an empty
            // dictionary.
            Dictionary<TKey, List<int>> groups = new Dictionary<TKey, List<int>>();
            foreach (int symbol in symbols) {
                TKey k = key.Invoke(symbol);
                if (!groups.TryGetValue(k, out var members)) {
                    members = new List<int>();
                    groups.Add(k, members);
                }
                members.Add(symbol);
            }
            return groups;
        }
    }
}
