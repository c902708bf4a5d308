/*
 * Shows the results of a usage search in a window, and runs an incoming or outgoing flow search
 * for a declaration as F# async workflows. ShowUsagesInWindow opens its window as soon as it is
 * invoked and returns a delayed step that cancels its token source. runDeclarationFlows owns the
 * token source and links async cancellation to it. It then moves to the thread pool and hands off
 * to findFlows. findFlows drops a search whose tag is already tracked and shows a notice when no
 * root node exists. Otherwise it registers an operation and turns cancellation or failure into
 * telemetry, operation state and notifications.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

using Vallavan.Basis;
using Vallavan.Semantics;
using Vallavan.Graph;
using Vallavan.Workspace;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism
{
  // Dialog launchers and orchestration for workspace operations.
  public static partial class WorkspaceDialogs
  {
    // Shows the "Where Used?" results in a separate window, then cancels the search token.
    internal sealed partial class ShowUsagesInWindow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// showUsages runs at once when Invoke is called, before the returned async is started, so
      /// only the cancellation waits until the caller runs the result.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        showUsages();

        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit =>
        {
          cts.Cancel();
          return builder.Zero();
        }));
      }

      private void showUsages()
      {
        // A token that is already cancelled means the search was dropped, so neither a notice nor
        // a window appears.
        if (cts.Token.IsCancellationRequested)
        {
          return;
        }

        if (usages.Count == 0)
        {
          // Show not-found notification
          NotificationViewModelMapExtensions.showText(
            ctx.WorkspaceViewModel.Notifications,
            "No usages found",
            FSharpOption<string>.Some("Could not find any usages"),
            null,
            FSharpOption<bool>.Some(true),
            null,
            null,
            null);
          return;
        }

        // Create view model for results page
        var viewModel =
          UsageSearchResultsViewModel.New(ctx.WorkspaceViewModel, declRefSearch, usages);

        viewModel.AddDefaultPages();

        // Open window to show results
        var usagesWindow =
          ctx.Prism.GetWindow(PrismWindowKind.General);
        var appWindow = ctx.AppWindow;
        // ownerWindow is an F# option whose None is null, so a missing owner falls back to the
        // application window.
        usagesWindow.Owner =
          ownerWindow != null ? ownerWindow.Value : appWindow;

        usagesWindow.DataContext = viewModel;

        // Dispose the results view model once the window is closed
        var closed =
          Observable.FromEvent<EventHandler, EventArgs>(
            handler => (sender, args) => handler(args),
            handler => usagesWindow.Closed += handler,
            handler => usagesWindow.Closed -= handler);

        // This subscription is set up before Show, so a Closed event cannot arrive before disposal
        // is wired.
        ObservableDisposalExtensions.disposeOnFirst<EventArgs>(closed, viewModel);

        usagesWindow.Width = 1000;
        usagesWindow.Height = 700;

        usagesWindow.Show();
      }
    }

    // Finds and shows incoming/outgoing flows for a declaration, disposing the token source when done
    internal static FSharpAsync<Unit> runDeclarationFlows(
      WorkspaceDialogContext ctx,
      FlowOptions options,
      NotificationCollectionViewModel notifications,
      CancellationTokenSource cts)
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

      // Using disposes cts when the workflow completes, fails or is cancelled.
      return builder.Using(cts, FuncConvert.FromFunc<CancellationTokenSource, FSharpAsync<Unit>>(source =>
      {
        // Get graph service
        var service =
          ctx.WorkspaceViewModel.ActiveGraphService.Value;

        // OnCancel cancels cts when the surrounding async is cancelled. The inner Using disposes
        // that registration before the outer Using disposes cts.
        var tokenComputation =
          FSharpAsync.OnCancel(FuncConvert.FromAction(() => cts.Cancel()));

        return builder.Bind(tokenComputation, FuncConvert.FromFunc<IDisposable, FSharpAsync<Unit>>(registration =>
          builder.Using(registration, FuncConvert.FromFunc<IDisposable, FSharpAsync<Unit>>(scope =>
            builder.Bind(FSharpAsync.SwitchToThreadPool(), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit =>
              findFlows(ctx, options, notifications, cts, service)))))));
      }));
    }

    // Checks the scenario against the graph, then runs the flow search as a tracked operation
    private static FSharpAsync<Unit> findFlows(
      WorkspaceDialogContext ctx,
      FlowOptions options,
      NotificationCollectionViewModel notifications,
      CancellationTokenSource cts,
      ICodeGraphService service)
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

      // Operation tag to prevent duplicate searches
      var operationTag =
        options.Scenario.OperationTag(ctx.WorkspaceViewModel.Symbols);

      // Check availability in graph
      FSharpOption<bool> showNotFound;

      // Inbound checks its target and outbound checks its source. A missing root node gives
      // Some(false) and a found one gives Some(true). Any other scenario gives null (None), which
      // never equals Some(false), so it skips the notice.
      switch (options.Scenario)
      {
        case FlowScenario.InboundFlows inbound:
        {
          var target = inbound._target;
          showNotFound =
            CodeGraphServiceExtensions.findRootNodeByDeclaration(service, target, ctx.WorkspaceViewModel.Symbols).IsNone
              ? FSharpOption<bool>.Some(false)
              : FSharpOption<bool>.Some(true);
          break;
        }
        case FlowScenario.OutboundFlows outbound:
        {
          var source = outbound._source;

          showNotFound =
            CodeGraphServiceExtensions.findRootNodeByDeclaration(service, source, ctx.WorkspaceViewModel.Symbols).IsNone
              ? FSharpOption<bool>.Some(false)
              : FSharpOption<bool>.Some(true);

          break;
        }
        default:
          showNotFound = null;
          break;
      }

      // Track operation
      if (ctx.WorkspaceViewModel.Operations.TagExists(FuncConvert.FromFunc<object, bool>(x => Object.Equals(x, operationTag))))
      {
        return builder.Zero();
      }

      // FSharpOption compares by value, so Some(false) here matches the Some(false) built in the
      // switch. For example, an inbound target with no root node stops here.
      if (Object.Equals(showNotFound, FSharpOption<bool>.Some(false)))
      {
        NotificationViewModelMapExtensions.showText(
          notifications,
          "Not supported",
          FSharpOption<string>.Some("Cannot find flows for this node type yet (planned)"),
          null,
          FSharpOption<bool>.Some(true),
          null,
          null,
          null);
        return builder.Zero();
      }

      // Operation tracking
      var operationViewModel =
        new OperationViewModel(ctx.LogService, null, cts) { Tag = operationTag };

      ctx.WorkspaceViewModel.Operations.Monitor(operationViewModel);

      // Delay builds generateAndNavigate only when TryWith runs it, so exceptions raised while
      // building it are also caught.
      var computation =
        builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit =>
          generateAndNavigate(ctx, options, notifications, service, operationViewModel)));

      return builder.TryWith(computation, FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(ex =>
      {
        // Forward cancellation to the operation and record it
        if (Ex.isCancel(ex))
        {
          operationViewModel.TryCancel();
          FeatureTelemetry.TriggerOutcome(
            options.Scenario.TelemetryEventKind,
            SearchOutcome.Cancelled,
            FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
          return builder.Zero();
        }

        // Log exception
        LoggerErrorExtensions.error(ctx.LogService, ex, "Error finding flows", Array.Empty<object>());

        // Other exceptions are logged first, then the operation is marked failed, then the error
        // notice is shown.
        operationViewModel.TryFail(ex);

        // Displaying error notification with link to log folder for exploring what happened
        // (the link is a WPF element, so the notice is made on the UI thread)
        UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ => {
        // The message is trimmed and followed by two newlines before the log link content.
        var link = OpenSessionLogLink.WithMessage(ctx.SessionLog, ex.Message.Trim() + "\n\n", null);
        NotificationViewModelMapExtensions.showContent(
          notifications,
          "Error",
          null,
          FSharpOption<UIElement>.Some(link),
          null,
          null,
          null,
          null);
        return null; }), null);

        return builder.Zero();
      }));
    }
  }
}
