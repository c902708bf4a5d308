using System.Collections.Immutable;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
  // The flow search a declaration's flows command runs (findFlows): the search from the scenario's
  // origin node, then its results in the flows window.
  public static partial class WorkspaceDialogs
  {
    /// <summary>
    /// Searches the graph from the scenario's origin node on a pool thread (FindFlowStartStep),
    /// then shows the found flows (ShowFlowResultsAsync); a scenario whose origin is not in the graph
    /// completes the operation with a notice.
    /// </summary>
    internal static FSharpAsync<Unit> generateAndNavigate(
      WorkspaceDialogContext ctx,
      FlowOptions options,
      NotificationCollectionViewModel notifications,
      ICodeGraphService service,
      OperationViewModel operationViewModel)
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      var origin = options.Scenario.TryOriginNode(service, ctx.WorkspaceViewModel.Symbols);
      if (origin.IsNone)
      {
        operationViewModel.TryComplete();
        NotificationViewModelMapExtensions.showText(
          notifications,
          "Not found",
          FSharpOption<string>.Some("The code graph has no node to start this query from"),
          null,
          FSharpOption<bool>.Some(true),
          null,
          null,
          null);
        return builder.Zero();
      }
      // The results' forest holds collection views: they are made on the UI thread, where the
      // results are added to them and the flows window shows them.
      var flowSearchResultsViewModel = UIThread.Safe(FuncConvert.FromFunc<Unit, FlowSearchResultsViewModel>(_ => new FlowSearchResultsViewModel(ctx.Workspace, options, null, null)), null);
      var items = AsyncPrimitives.MakeAsync<ImmutableArray<TreeNodeView<GraphDataViewModel>>>(
        new FindFlowStartStep(options, service, operationViewModel, flowSearchResultsViewModel, "Finding " + options.FeatureKind.ShortTitle, origin.Item, FSharpAsync.SwitchToThreadPool()));
      return ShowFlowResultsAsync(ctx, options, notifications, operationViewModel, flowSearchResultsViewModel, items);
    }
  }
}
