/*
 * Two predicates decide what is shown. objectScope tests a candidate object against the filter's
 * search scope, and matches decides, per tree node, whether Refresh keeps it. matches depends on
 * the pin state, the hidden object types and the type chips.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Workspace;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    using SearchNodeView = Vallavan.Prism.ViewModel.TreeNodeView<FtsDataViewModel>;

    public sealed partial class FreeTextSearchViewModel
    {
        internal bool objectScope(int candidateObject) {
            switch (filter.searchScope) {
                case SearchScopeEnum.AllObjects:
                    return true;
                case SearchScopeEnum.CurrentObjectFilter:
                    WorkspaceSymbolIndex symbols = workspaceService.Symbols;
                    string name = symbols.Name(candidateObject);
                    FSharpValueOption<int> id = symbols.Id(candidateObject);
                    // A symbol without an id is passed as -1, so the filter decides on the name
                    // alone.
                    return workspaceService.ObjectIndexFilter
                        .Accept(id.IsSome ? id.Value : -1, name);
                case SearchScopeEnum.CurrentObject:
                    FSharpValueOption<int> findSymbol = workspaceService.CurrentObjectSymbol;
                    // When there is no current object symbol, the comparison with
                    // ValueSome(candidate) fails, so every candidate is rejected.
                    return findSymbol.Equals(FSharpValueOption<int>.NewValueSome(candidateObject));
                default:            
                    throw new Exception($"Unexpected Enum value: {filter.searchScope}");
            }
        }

        /// <summary>
        /// Object nodes of a hidden type are rejected together with their whole subtree, while
        /// other nodes are judged one by one.
        /// </summary>
        internal NodeMatch matches(SearchNodeView view) {
            // Pinning wins: an unpinned node is rejected unless includeUnpinned is set, before its
            // data type is checked.
            var accept = view.node.IsPinned || filter.includeUnpinned;
            var data = view.Data;
            if (!accept)
                return NodeMatch.Reject;
            if (data is ObjectFtsDataViewModel) {
                var object_ = (ObjectFtsDataViewModel)data;
                return FreeTextSearchModule.isTypeHidden(this, object_.objectReference.Object.Type)
                    ? NodeMatch.RejectDescendantsAndSelf
                    : NodeMatch.Accept;
            }
            
            if (data is ModuleFtsDataViewModel) {
                // A module node is rejected as soon as any type chip is unchecked. For example,
                // with three chips and one cleared, every module node is rejected; with all three
                // checked it is accepted.
                return typeChips.Any(chip => !chip.isChecked)
                    ? NodeMatch.Reject
                    : NodeMatch.Accept;
            }

            return NodeMatch.Accept;
        }
    }
}
