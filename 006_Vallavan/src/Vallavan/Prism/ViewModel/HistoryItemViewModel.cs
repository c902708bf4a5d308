/*
 * Builds a history list entry's view model from a workspace history item, copying its id, time,
 * counter and object type and deriving a group and label from the item's link. Each view model
 * gets a history service bound to the same workspace. Through that service the entry asks whether
 * it is the navigator's current one and navigates back to its link.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

#nullable enable

namespace Vallavan.Prism.ViewModel;

[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static class HistoryItemViewModelModule
{
    public static global::Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel create(IMemorySafeWorkspaceService workspace, HistoryItem item)
    {
        // A new service is made per call, and every one of them reads the same workspace
        // navigator.
        IHistoryService historyService = new WorkspaceHistoryService(workspace);
        Link link = item.Link;
        string group = WorkspaceSymbolIndexExtensions.FormatObjectReference(workspace.Symbols, link.ObjectReference, ObjectReferenceFormat.Default);
        Link localized = link.Localize;
        // For a local link the label appends the formatted local part, so group "A" with local
        // part "x" gives "A → x"; otherwise the label is just the group.
        string label = localized.IsLocal
            ? string.Concat(group, " → ", localized.Format(workspace.Symbols, false))
            : group;

        var viewModel = new global::Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel(historyService, item.Link);
        viewModel.WorkspaceId = workspace.Id;
        viewModel.Id = item.Id;
        viewModel.Timestamp = item.Time;
        viewModel.Counter = item.Counter;
        viewModel.Group = group;
        viewModel.ObjectType = item.Link.ObjectReference.Object.Type;
        viewModel.Label = label;
        return viewModel;
    }

    internal sealed class WorkspaceHistoryService : IHistoryService
    {
        private readonly IMemorySafeWorkspaceService workspace;

        public WorkspaceHistoryService(IMemorySafeWorkspaceService workspace)
        {
            this.workspace = workspace;
        }

        bool IHistoryService.IsCurrent(HistoryId id)
        {
            FSharpOption<HistoryItem> current = workspace.Navigator.Current;
            // An empty option means nothing is current, so no entry matches.
            if (current == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(current.Value.Id, id);
        }

        void IHistoryService.GoTo(global::Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel item) =>
            workspace.Navigator.GoTo(new LinkNavigationOptions(item.Link, null, null));
    }
}
