/*
 * Static helpers for outline and object-context view models that build F# async workflows by hand
 * with MakeAsync and AsyncPrimitives.Bind. The outline search chains a forest search into a
 * continuation object that holds the view model and the token source. The two loaders each walk a
 * set of symbol ids, look up each object asynchronously and append metadata to a list shared by
 * the loop closures. Only after the loop finishes does a delayed step read that list to build the
 * next context. When their switches are off, the loaders return the same context unchanged. The
 * remaining helpers compare navigation keys, forward commands and count.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using static Microsoft.FSharp.Control.AsyncPrimitives;
using static Microsoft.FSharp.Core.Operators;
namespace h.ae
{
    internal static partial class Container
    {
        public static FSharpAsync<Unit> SearchOutlineAsync(Vallavan.Prism.ViewModel.ExploreOutlineViewModel @this, CancellationTokenSource cts)
        {
            // The search is only described here; it starts when the returned async is run.
            var computation = @this.forest.SearchDataAsync<OutlineDataViewModel>(new Container.ExploreOutlineSearchMatch(@this), cts.Token, null);

            // The continuation gets both the view model and the token source, so it can read
            // cancellation after the search completes.
            var binder = new Container.UpdateNodeCountsUnlessCancelled(@this, cts);

            return MakeAsync(FuncConvert.FromFunc((AsyncActivation<Unit> ctxt) =>
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }));
        }

        /// <summary>
        /// Returns true only when the node holds an outline view model whose declaration is
        /// linkable, has a link, and resolves to a key equal to the target. Every other path ends
        /// in false.
        /// </summary>
        public static bool MatchesNavigationTarget(Vallavan.Prism.Mvvm.ViewModels.Tree.ObservableTreeNode node, Vallavan.Semantics.NavigationKey target, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols)
        {
            var data = node.Data;

            if (data is Vallavan.Prism.ViewModel.OutlineDataViewModel viewModel)
            {
                var declaration = viewModel.declaration;
                if (declaration is Vallavan.Prism.ViewModel.DeclarationLinkableViewModel linkable)
                {
                    var link = linkable.GetLink();
                    if (link != null)
                    {
                        // The declaration's link is local: its key is taken in the object it is declared in.
                        var navigationKey = (linkable.context is { } context ? context.Globalize(link.Value) : link.Value).NavigationKey(symbols);
                        // The symbol index may give no key for the link, and then the node does
                        // not match.
                        if (navigationKey.IsSome)
                        {

                            var key = navigationKey.Value;

                            return NavigationKeyEqualityComparer.Instance.Equals(key, target);
                        }

                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        public static Unit ApplyExpansion(Vallavan.Prism.ViewModel.ExploreOutlineViewModel @this, Vallavan.Prism.ViewModel.ExpansionCommand command)
        {
            @this.ChangeExpansionStateCommand.Execute(command);

            // The F# unit value is represented as null in compiled code, so this is the normal
            // unit result.
            return null;
        }

        public static Unit FireSearchNow(object arg, Vallavan.Prism.ViewModel.ExploreOutlineViewModel viewModel)
        {
            viewModel.searchDebouncer.FireNow();

            return null;
        }

        public static FSharpOption<int> IncrementCount(FSharpOption<int> count)
        {
            // None counts as zero: None gives Some 1, and Some 4 gives Some 5.
            return FSharpOption<int>.Some(1 + DefaultArg(count, 0));
        }

        public static FSharpAsync<ObjectContextViewModel> LoadExtensionObjectsAsync(Vallavan.Prism.ViewModel.ObjectContextViewModel @this)
        {
            // With merging off, the last line returns this same instance and no lookups run.
            if (@this.mergeExtensions)
            {
                // All loop iterations append to this one list. DefaultAsyncBuilder.For runs
                // iterations one after another, so the appends do not overlap.
                List<Vallavan.Prism.ViewModel.ExtensionObjectMetadata> metadata = new List<Vallavan.Prism.ViewModel.ExtensionObjectMetadata>();

                var computation =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                        FrozenSet.ToFrozenSet(@this.extensionSymbols.Union(@this.extensionSymbols2)), FuncConvert.FromFunc((int extensionObject) =>
                        {
                            // The weak workspace reference is dereferenced again on every
                            // iteration rather than held.
                            var lookup = Vallavan.Workspace.ObjectLookup.LookupModuleObjectAsync(MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.weakWorkspace).Context.Symbols, extensionObject);

                            return MakeAsync(FuncConvert.FromFunc((AsyncActivation<Unit> ctxt) =>
                                AsyncPrimitives.Bind(ctxt, lookup, FuncConvert.FromFunc((ModuleItem<AlObject> mi) =>
                                {
                                    metadata.Add(new Vallavan.Prism.ViewModel.ExtensionObjectMetadata(mi.Item, @this.CreateSnapshotIndex(mi.ModuleId, mi.Item)));

                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))));
                        }));

                var computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc((Unit unitVar) =>
                {
                    // Metadata is ordered by the bottom-up topological position of each item's
                    // module. SortBy is stable, so items from the same module keep their lookup
                    // order.
                    var definedIn = SeqModule.ToList(SeqModule.SortBy(FuncConvert.FromFunc((ExtensionObjectMetadata listing) => MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.weakWorkspace).Context.Symbols.TopologicalSortOrder(listing.IndexNode.ModuleId, TopologicalDirection.BottomUp)), metadata));

                    // The new context copies every field of the old one and replaces only the
                    // defined-in list.
                    var result = new ObjectContextViewModel(@this.weakWorkspace, @this.shownObject, @this.shownObjectSymbol, @this.extensionSymbols, @this.extensionSymbols2, @this.contextNodePath, definedIn, @this.loadedInheritedInterfaces, @this.staticAnalysis, @this.mergeExtensions, @this.viewDisposables, @this.objectViewSettings, @this.carriedTag);

                    return MakeAsync(FuncConvert.FromFunc((AsyncActivation<ObjectContextViewModel> ctxt) => AsyncActivation<ObjectContextViewModel>.Success(ctxt, result)));
                }));

                // The loop yields unit, which is ignored, and the delayed step runs only after the
                // loop. Because of that, the sort sees the complete list.
                var part2 = FuncConvert.FromFunc((Unit unitVar0) => computation2);

                return MakeAsync(FuncConvert.FromFunc((AsyncActivation<ObjectContextViewModel> ctxt) =>
                {
                    return AsyncPrimitives.Bind(ctxt, computation, part2);
                }));
            }

            return MakeAsync(FuncConvert.FromFunc((AsyncActivation<ObjectContextViewModel> ctxt) => AsyncActivation<ObjectContextViewModel>.Success(ctxt, @this)));
        }

        public static FSharpAsync<ObjectContextViewModel> LoadInheritedInterfacesAsync(Vallavan.Prism.ViewModel.ObjectContextViewModel @this)
        {
            // Both the merge switch and the global setting must be on; otherwise the context is
            // returned unchanged.
            if (@this.MergeExtensionDeclarations && Vallavan.Prism.PrismSettings.Instance.ShowInheritedInterfaceProcedures)
            {
                List<InheritedInterfaceMetadata> metadata = new List<InheritedInterfaceMetadata>();

                var computation =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                        MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.weakWorkspace).Context.Symbols.InterfacesDeclaringInheritedProcedures(@this.DefinedInObject), FuncConvert.FromFunc((int declaringInterface) =>
                        {
                            var lookup = Vallavan.Workspace.ObjectLookup.LookupObjectAsync(MemoryManagement.Deref<Vallavan.Prism.ViewModel.WorkspaceViewModel>(@this.weakWorkspace).Context.Symbols, declaringInterface);

                            // The lookup continuation receives the shared list and the interface
                            // id, so it can record that interface's metadata.
                            return MakeAsync(new Container.BindInheritedInterfaceLookup(@this, metadata, declaringInterface, lookup));
                        }));

                // Delay keeps the rebuild from reading the list until every lookup has finished.
                var computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new Container.RebuildContextWithInheritedInterfaces(@this, metadata));

                var part2 = FuncConvert.FromFunc((Unit unitVar0) => computation2);

                return MakeAsync(FuncConvert.FromFunc((AsyncActivation<ObjectContextViewModel> ctxt) =>
                {
                    return AsyncPrimitives.Bind(ctxt, computation, part2);
                }));
            }

            return MakeAsync(FuncConvert.FromFunc((AsyncActivation<ObjectContextViewModel> ctxt) => AsyncActivation<ObjectContextViewModel>.Success(ctxt, @this)));
        }

        [Serializable]
        internal sealed partial class AddInheritedInterfaceMetadata : FSharpFunc<ObjectLookupResult, FSharpAsync<Unit>>
        {
            /// <summary>
            /// These fields hold the context, the shared list and the interface id as they were
            /// when the closure was created, for use when the lookup result arrives.
            /// </summary>
            public ObjectContextViewModel @this;
            public List<InheritedInterfaceMetadata> metadata;
            public int declaringInterface;
        internal AddInheritedInterfaceMetadata(ObjectContextViewModel @this, List<InheritedInterfaceMetadata> metadata, int declaringInterface) { this.@this = @this; this.metadata = metadata; this.declaringInterface = declaringInterface; }
        }
    }
}
