/*
 * Turns the result of an asynchronous flow search into a tree of nodes and shows it in a workspace
 * dialog. A search gives either a channel reader of ints, which TranslateFlowChannelAsync passes
 * to TranslateFlowReaderAsync, or a set of node paths, which TranslateFlowPathsAsync folds into a
 * forest. Both produce an array of tree node views. ShowFlowResultsAsync awaits that array, moves
 * to the UI thread and hands it to ShowFlowItemsAsync, which either reports an empty result or
 * builds the tree. Each step is composed with the F# async builder, so nothing runs until the
 * returned async is started.
 */
using System.Collections.Immutable;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using NotificationCollectionViewModel = Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel;
using OperationViewModel = Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;
using Run = System.Windows.Documents.Run;
using WorkspaceId = Vallavan.Workspace.WorkspaceId;

namespace Vallavan.Prism;

/// <summary>
/// Contains dialog implementations for general controls and widgets of a workspace, such as dialogs for querying and visualizing code graphs.
/// </summary>
public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Binds the channel computation to TranslateFlowReaderAsync, so the reader is translated only
    /// after the computation has produced it.
    /// </summary>
    internal static FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> TranslateFlowChannelAsync(
        ICodeGraphService service,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        FSharpAsync<ChannelReader<int>> computation
    )
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            computation,
            FSharpFunc<
                ChannelReader<int>,
                FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>
            >.FromConverter(reader => WorkspaceDialogs.TranslateFlowReaderAsync(service, flowSearchResultsViewModel, reader))
        );
    }

    internal static FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> TranslateFlowPathsAsync(
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        FSharpAsync<ImmutableArray<GraphNodePath>> computation
    )
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            computation,
            FSharpFunc<
                ImmutableArray<GraphNodePath>,
                FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>
            >.FromConverter(paths =>
            {
                // The paths are first arranged into a forest, then translated into tree node views
                // under the results view model, and the array is returned as an already finished
                // async.
                var forest = GraphNodePaths.toSequentialForest(paths);
                ImmutableArray<TreeNodeView<GraphDataViewModel>> items = GraphNodeViewModelTranslation.translateShortestPathForest(flowSearchResultsViewModel, forest, null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(items);
            })
        );
    }

    /// <summary>
    /// Waits for the items, then switches to the UI thread before ShowFlowItemsAsync runs, because
    /// that method creates WPF elements and changes view model properties.
    /// </summary>
    internal static FSharpAsync<Unit> ShowFlowResultsAsync(
        WorkspaceDialogContext ctx,
        FlowOptions options,
        NotificationCollectionViewModel notifications,
        OperationViewModel operationViewModel,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> computation
    )
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            computation,
            FSharpFunc<
                ImmutableArray<TreeNodeView<GraphDataViewModel>>,
                FSharpAsync<Unit>
            >.FromConverter(items =>
            {
                // switchToUI only builds a computation here, and the thread changes when the bound
                // async executes.
                FSharpAsync<Unit> switchToUi = UIThreadExtensions.switchToUI();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                    switchToUi,
                    FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => ShowFlowItemsAsync(ctx, options, notifications, operationViewModel, flowSearchResultsViewModel, items))
                );
            })
        );
    }

    internal static FSharpAsync<Unit> ShowFlowItemsAsync(
        WorkspaceDialogContext ctx,
        FlowOptions options,
        NotificationCollectionViewModel notifications,
        OperationViewModel operationViewModel,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        ImmutableArray<TreeNodeView<GraphDataViewModel>> items
    )
    {
        // With no items the operation is completed, a Nothing outcome is recorded for this
        // workspace, and a "No data found" notification shows the feature title in italics. The
        // method returns Zero, so no tree is built.
        if (items.IsEmpty)
        {
            var firstIfResult = operationViewModel.TryComplete();
            Vallavan.Services.FeatureTelemetry.FeatureTelemetry.TriggerOutcome(options.FeatureKind.TelemetryEventKind, Vallavan.Services.FeatureTelemetry.SearchOutcome.Nothing, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
            var message = new TextBlock();
            var ifResult = FrameworkElementExtensions.TrySetStyle(message, "BodyTextBlockStyle");
            message.Inlines.Add(new Run("Query for "));
            var elem = new Run(options.FeatureKind.Title(ctx.RevisionInfo.Symbols));
            elem.FontStyle = FontStyles.Italic;
            message.Inlines.Add(elem);
            message.Inlines.Add(new Run(" did not return any data."));
            var notification = Prism.ViewModel.NotificationViewModelMapExtensions.showContent(notifications, "No data found", null, FSharpOption<UIElement>.Some(message), FSharpOption<bool>.Some(true), null, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        // Progress is read, its Increment is taken and the result is written back. The operation
        // therefore advances one step before the title changes and one more step after it.
        OperationViewModel operationViewModel1 = operationViewModel;
        var ifResult1 = operationViewModel.Progress;
        operationViewModel1.Progress = ifResult1.Increment;
        operationViewModel.Title = "Establishing flow tree for " + options.FeatureKind.ShortTitle;
        OperationViewModel operationViewModel2 = operationViewModel;
        var ifResult2 = operationViewModel.Progress;
        operationViewModel2.Progress = ifResult2.Increment;
        // BuildFlowTreeAsync is only composed here. CompleteFlowTreeAsync wraps it with the
        // operation view model, and the caller runs the result.
        FSharpAsync<Unit> computation = WorkspaceDialogs.BuildFlowTreeAsync(ctx, flowSearchResultsViewModel, items, null);
        return WorkspaceDialogs.CompleteFlowTreeAsync(operationViewModel, computation);
    }

    /// <summary>
    /// The node is added to the forest's root nodes as soon as this method is called, not when the
    /// returned async runs. The returned async does nothing.
    /// </summary>
    internal static FSharpAsync<Unit> AddRootNodeAsync(FlowSearchResultsViewModel flowSearchResultsViewModel, TreeNodeView<GraphDataViewModel> item)
    {
        flowSearchResultsViewModel.Forest.rootNodes.Add(item.node);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
}
