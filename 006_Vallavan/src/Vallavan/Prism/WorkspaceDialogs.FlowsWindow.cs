/*
 * Builds F# async workflows from C# for the flows dialogs, using the default async builder so that
 * each method returns a delayed computation that does nothing until a caller starts it. One
 * workflow switches to the UI thread, loads every tray entry in turn and then opens the flows
 * window. Another completes an operation once its computation has finished. A third returns a
 * function that, for any argument, records telemetry and runs a graph search around a disposable
 * telemetry scope.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism.ViewModel;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;

using FlowDirection = Vallavan.License.FlowDirection;
using ViewModelWindows = Vallavan.Prism.Mvvm.ViewModels.Windows;
using OperationViewModels = Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    /// <summary>
    /// Shows the flows window for the supplied tray entries. The window is owned by the
    /// main window, uses the search results view model as its data context and disposes
    /// that view model when it closes.
    /// </summary>
    public static FSharpAsync<Unit> showFlowsWindow(
        WorkspaceDialogContext ctx,
        FlowSearchResultsViewModel flowSearchResultsViewModel,
        ImmutableArray<TreeNodeView<GraphDataViewModel>> items)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        // Delay wraps the body so the UI switch and the loading happen on each start, not when
        // this method is called.
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(start =>
            builder.Bind(
                UIThreadExtensions.switchToUI(),
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(switched =>
                    builder.Combine(
                        builder.For<TreeNodeView<GraphDataViewModel>>(
                            items,
                            FSharpFunc<TreeNodeView<GraphDataViewModel>, FSharpAsync<Unit>>.FromConverter(currentItem =>
                            {
                                // The items are handled one after another by For, so each entry's
                                // operation is ensured and its Items computation awaited before
                                // the next begins.
                                currentItem.EnsureOperation();
                                // The loaded value is discarded; only completion matters, so the
                                // window opens after all entries have loaded.
                                return FSharpAsync.Ignore(currentItem.Items.Value);
                            })),
                        builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit =>
                        {
                            // The view is invalidated and the default pages are added before the
                            // window gets the view model as its data context.
                            flowSearchResultsViewModel.InvalidateView();
                            flowSearchResultsViewModel.AddDefaultPages();

                            var flowsWindow = ctx.W.GetWindow(ViewModelWindows.PrismWindowKind.Flows);
                            flowsWindow.Owner = ctx.MainWindow;
                            flowsWindow.DataContext = flowSearchResultsViewModel;

                            // The closed event is turned into an observable, and the view model is
                            // handed over so that the first close leads to its disposal.
                            ObservableDisposalExtensions.once(
                                Observable.FromEventPattern<EventHandler, EventArgs>(
                                    handler => flowsWindow.Closed += handler,
                                    handler => flowsWindow.Closed -= handler)
                                    .Select(pattern => pattern.EventArgs),
                                (IDisposable)flowSearchResultsViewModel);

                            flowsWindow.Width = 1000.0;
                            flowsWindow.Height = 700.0;

                            // Show is non-modal, so the workflow finishes at Zero right after the
                            // window appears, without waiting for it to close.
                            flowsWindow.Show();
                            return builder.Zero();
                        })))))));
    }

    /// <summary>
    /// Runs the computation and then tries to transition the operation to Complete.
    /// &lt;c&gt;TryComplete&lt;/c&gt; is used so an operation that was already completed
    /// (for example by a cancel) is not overwritten.
    /// </summary>
    public static FSharpAsync<Unit> performOperationAsync(
        OperationViewModels.OperationViewModel operationViewModel,
        FSharpAsync<Unit> computation)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(start =>
            builder.Bind(
                computation,
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(done =>
                {
                    // Runs only if the computation succeeds; an exception from it skips this call
                    // and propagates to the caller.
                    operationViewModel.TryComplete();
                    return builder.Zero();
                }))));
    }

    public static FSharpFunc<T, FSharpAsync<Unit>> performTelemetryFeatureOperation<T>(
        WorkspaceDialogContext ctx,
        TelemetryEventKind telemetryKind,
        FSharpOption<int> limit,
        FlowDirection direction,
        int declNodeId)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        // The argument is ignored; every invocation starts a fresh, independently delayed search
        // with the captured settings.
        return FSharpFunc<T, FSharpAsync<Unit>>.FromConverter(argument =>
            builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(start =>
                builder.TryWith(
                    builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(body =>
                    {
                        // The start event is triggered before any search work, so it is recorded
                        // even if the graph service later fails.
                        FeatureTelemetry.Trigger(telemetryKind, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId), null, null);

                        // Using disposes the scope returned by TriggerOutcomeOnCancel when the
                        // body finishes or throws, including on cancellation.
                        return builder.Bind(
                            FeatureTelemetry.TriggerOutcomeOnCancel(telemetryKind, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId)),
                            FSharpFunc<IDisposable, FSharpAsync<Unit>>.FromConverter(operation =>
                                builder.Using(
                                    operation,
                                    FSharpFunc<IDisposable, FSharpAsync<Unit>>.FromConverter(scope =>
                                    {
                                        // A missing limit falls back to 1000 results; for example,
                                        // Some 50 becomes 50, while None gives 1000.
                                        int maxResults = limit != null ? limit.Value : 1000;
                                        ICodeGraphService graphService = ctx.S.ActiveGraphService.Value;

                                        // The channel is read to its end and gathered into one
                                        // array before the continuation returns Zero.
                                        return builder.Bind(
                                            ChannelReader.toBlockAsync(graphService.FindGraphAsync(declNodeId, direction, FSharpOption<int>.Some(maxResults), null, null)),
                                            FSharpFunc<ImmutableArray<GraphSearchStep>, FSharpAsync<Unit>>.FromConverter(flowTreeSteps =>
                                                builder.Zero()));
                                    }))));
                    })),
                    FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(ex =>
                    {
                        // Only when Ex.isCancel holds for the exception is a Cancelled outcome
                        // recorded; whatever the exception, the handler returns Zero, so the
                        // workflow ends normally.
                        if (Ex.isCancel(ex))
                        {
                            FeatureTelemetry.TriggerOutcome(telemetryKind, SearchOutcome.Cancelled, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
                        }
                        return builder.Zero();
                    })))));
    }
}
