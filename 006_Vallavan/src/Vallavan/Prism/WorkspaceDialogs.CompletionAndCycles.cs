/*
 * Builds F# async workflows for workspace dialog actions. Each workflow resolves a module/subject
 * key to a declaration through findRootAsync and, only when one is found, switches to the UI
 * thread before it touches shell windows or pages. showShortestCycle opens a flows window for the
 * given cycle. goToSelfCall first queries for a self-call link, then selects the object explorer
 * page, navigates to the link and activates the main window. Small helpers turn palette flags into
 * pill view models and read a completion's group.
 */
using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs {
    internal static FSharpAsync<Unit> showShortestCycle(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex/*!*/ symbols,
        (int moduleIndex, int subjectIndex) key,
        FSharpList<int>/*!*/ cycle
    ) {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // F# represents None as null here, so an unresolved key ends the workflow with Zero and no
        // window opens.
        FSharpAsync<Unit> onRoot(FSharpOption<DeclarationReference> root) {
            if (root is null)
                return builder.Zero();
            var declRef = root.Value;
            return builder.Bind(
                UIThreadExtensions.switchToUI(),
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit => {
                    // The cycle list is passed through unchanged; the root declaration only
                    // anchors the shortest-cycle scenario.
                    ctx.Shell.WorkspaceDialogService.FlowsWindow(new FlowOptions(
                        FlowScenario.NewShortestCycle(declRef, cycle),
                        null
                    ));
                    return builder.Zero();
                })
            );
        }
        // Delay defers findRootAsync until the returned async is started, so building the value
        // runs no query.
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit =>
            builder.Bind(
                findRootAsync(ctx, symbols, key),
                FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>.FromConverter(onRoot)
            )
        ));
    }

    internal static FSharpAsync<Unit> goToSelfCall(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex/*!*/ symbols,
        (int moduleIndex, int subjectIndex) key
    ) {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        FSharpAsync<Unit> onCall(FSharpOption<Link> call) {
            // Here a missing self-call also ends quietly, with no page switch or navigation.
            if (call is null)
                return builder.Zero();
            var link = call.Value;
            return builder.Bind(
                UIThreadExtensions.switchToUI(),
                FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit => {
                    ctx.Shell.SelectPage(PrismPageKind.AppObjectExplorer);
                    return builder.Bind(
                        ctx.Shell.Navigator.GoToAsync(new LinkNavigationOptions(link, null, null)),
                        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(navigated => {
                            // The main window is activated only after GoToAsync completes, once
                            // the navigation has finished.
                            ctx.MainWindow.Activate();
                            return builder.Zero();
                        })
                    );
                })
            );
        }
        FSharpAsync<Unit> onRoot(FSharpOption<DeclarationReference> root) {
            if (root is null)
                return builder.Zero();
            var declRef = root.Value;
            // The running workflow's own cancellation token is read and handed to the self-call
            // query task, so cancelling the async also cancels the query.
            return builder.Bind(
                FSharpAsync.CancellationToken,
                FSharpFunc<CancellationToken, FSharpAsync<Unit>>.FromConverter(ct =>
                    builder.Bind(
                        FSharpAsync.AwaitTask<FSharpOption<Link>>(CycleQuery.tryFindSelfCallAsync(symbols, declRef, ctx.QueryContext).Invoke(ct)),
                        FSharpFunc<FSharpOption<Link>, FSharpAsync<Unit>>.FromConverter(onCall)
                    )
                )
            );
        }
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit =>
            builder.Bind(
                findRootAsync(ctx, symbols, key),
                FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>.FromConverter(onRoot)
            )
        ));
    }

    /// <summary>
    /// Only caution flags get the Caution accent; every other flag is shown with Normal.
    /// </summary>
    internal static ObjectPillViewModel toPill(PaletteFlag flag) =>
        new ObjectPillViewModel(
            flag.Label,
            flag.ToolTip,
            flag.IsCaution ? PillAccent.Caution : PillAccent.Normal
        );

    internal static PaletteCompletionGroup completionGroup(PaletteCompletion completion) =>
        completion.Group;

    [Serializable]
    internal sealed partial class CompletionGroupToSearchPaletteGroup
        : FSharpFunc<Tuple<PaletteCompletionGroup, FSharpList<PaletteCompletion>>, SearchPaletteGroup> {
        internal CompletionGroupToSearchPaletteGroup() {
        }
    }
}
