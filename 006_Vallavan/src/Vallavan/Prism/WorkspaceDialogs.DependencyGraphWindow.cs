/*
 * Shows the dependency graph window on the UI thread, and reports a failure to open it.
 * ShowDependencyGraphWindow loads every given node and then every edge into the view model and
 * completes its initialization. It then binds the view model to an owned window, shows the window
 * and invalidates the view. If the unexplored map has entries, it posts a notice that the query
 * hit the edge limit. ReportDependencyGraphFailure posts an error with a session-log link, then
 * rethrows the exception.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    static FSharpAsync<Unit> ShowDependencyGraphWindow(
        WorkspaceDialogContext ctx,
        int limit,
        FSharpRef<FSharpList<Tuple<int, int, int>>> edges,
        FSharpRef<FSharpMap<int, int>> unexplored,
        ProceduralGraphViewModel proceduralGraphViewModel,
        ImmutableArray<ProceduralGraphNodeViewModel> proceduralNodes)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Everything inside this continuation runs after the switch to the UI thread, where the
        // view model and window are touched.
        return builder.Bind(ThreadingExtensions.SwitchToUIThread(), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            foreach (var node in proceduralNodes)
                proceduralGraphViewModel.AddNode(node);

            // Edges are added only after every node is in the view model.
            foreach (var edge in edges.Value)
                proceduralGraphViewModel.AddEdge(edge.Item1, edge.Item2, edge.Item3);

            // Initialization finishes before the view model becomes the window's DataContext.
            proceduralGraphViewModel.CompleteInitialization();
            var window = ctx.Services.WindowService.GetWindow(PrismWindowKind.DependencyGraph);
            window.Owner = ctx.OwnerWindow;
            window.DataContext = proceduralGraphViewModel;
            window.Show();

            proceduralGraphViewModel.InvalidateView();

            // With limit 500 and 3 unexplored entries, the text reads "limited to 500 edges. 3
            // visible nodes have missing edges".
            if (unexplored.Value.Count > 0)
            {
                NotificationViewModelMapExtensions.ShowMessage(
                    proceduralGraphViewModel.Notifications,
                    "Too big to show",
                    FSharpOption<string>.Some(
                        "The graph query is limited to " +
                        limit.ToString(CultureInfo.InvariantCulture) +
                        " edges. " +
                        unexplored.Value.Count.ToString(CultureInfo.InvariantCulture) +
                        " visible nodes have missing edges (nodes are marked with ⁺)."
                    ),
                    null,
                    null,
                    null,
                    null,
                    null
                );
            }

            return builder.Zero();
        }));
    }

    static FSharpAsync<Unit> ReportDependencyGraphFailure(WorkspaceDialogContext ctx, Exception ex)
    {
        UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ =>
        {
            // The message is trimmed, and two newlines are appended before the link content.
            var link = OpenSessionLogLink.WithMessage(ctx.Services, ex.Message.Trim() + "\n\n", null);
            NotificationViewModelMapExtensions.ShowWithUIElement(
                ctx.MainViewModel.Notifications,
                "Could not open dependency graph",
                null,
                FSharpOption<UIElement>.Some(link),
                null,
                null,
                null,
                null
            );
            return null;
        }), null);
        // Rethrows with the original stack trace, so the Zero below is never reached.
        ExceptionDispatchInfo.Capture(ex).Throw();
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
}
