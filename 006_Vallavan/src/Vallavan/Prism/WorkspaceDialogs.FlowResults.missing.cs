using System.Collections.Immutable;
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using OperationViewModel = Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Reads the found node ids to the end, gives each its path through the graph and translates
    /// the merged paths into the result trees (the same steps as the reachability search's chain).
    /// </summary>
    internal static FSharpAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>> TranslateFlowReaderAsync(
        Vallavan.Graph.ICodeGraphService service,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        ChannelReader<int> reader)
        => new ContextualizeResultsStep(service, flowSearchResultsViewModel).Invoke(reader);

    /// <summary>
    /// Puts the translated trees into the results forest, under parent when one is given and as
    /// top-level items otherwise, then opens the flows window over them.
    /// </summary>
    internal static FSharpAsync<Unit> BuildFlowTreeAsync(
        WorkspaceDialogContext ctx,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        ImmutableArray<TreeNodeView<GraphDataViewModel>> items,
        FSharpOption<TreeNodeView<GraphDataViewModel>> parent)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            builder.Combine(
                builder.For(items, FSharpFunc<TreeNodeView<GraphDataViewModel>, FSharpAsync<Unit>>.FromConverter(item =>
                {
                    if (parent == null)
                    {
                        return AddRootNodeAsync(flowSearchResultsViewModel, item);
                    }
                    parent.Value.AddChild(item);
                    return builder.Zero();
                })),
                builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(__ =>
                    showFlowsWindow(ctx, flowSearchResultsViewModel, items))))));
    }

    /// <summary>Runs the tree build, then marks the operation completed.</summary>
    internal static FSharpAsync<Unit> CompleteFlowTreeAsync(OperationViewModel operationViewModel, FSharpAsync<Unit> computation)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Bind(computation, FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
        {
            operationViewModel.TryComplete();
            return builder.Zero();
        }));
    }
}
