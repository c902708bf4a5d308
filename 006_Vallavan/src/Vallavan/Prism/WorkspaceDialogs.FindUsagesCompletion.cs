/*
 * Holds the final async steps of a find-usages search. One step completes the operation and opens
 * the usages view on the UI thread. Another cancels the operation on failure and may show an error
 * notification. The last keeps a busy cursor up, records telemetry for cancelled or empty
 * outcomes, and then hands the usages on to be shown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;

namespace Vallavan.Prism;

public static partial class WorkspaceDialogs
{
    private static FSharpAsync<Unit> CompleteFindUsages(OperationViewModel operationViewModel, string declTitle, FindUsagesDataflow findUsagesDataflow)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        // Delay means nothing runs until the async is started. The switch to the UI thread comes
        // before Complete and BeginShowFindUsages, which both run there.
        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar =>
            builder.Bind(
                UIThreadExtensions.switchToUI(),
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit =>
                {
                    operationViewModel.Complete();
                    BeginShowFindUsages(operationViewModel, declTitle, findUsagesDataflow, null);

                    return builder.Zero();
                }))));
    }

    private static FSharpAsync<Unit> ReportFindUsagesError(WorkspaceDialogContext ctx, OperationViewModel operationViewModel, Exception ex)
    {
        // This runs at call time, not when the returned async is started. So the cancel and the
        // notification happen even if the result is never awaited. The returned Zero does nothing.
        operationViewModel.Cancel();

        if (ctx.NotifyOnError)
        {
            // The trimmed message is followed by a blank line before the session log link text.
            var link = OpenSessionLogLink.WithMessage(ctx.SessionLog, ex.Message.Trim() + "\n\n", null);

            NotificationViewModelMapExtensions.Show(
                ctx.Shell.Notifications,
                "Find usages error",
                null,
                FSharpOption<UIElement>.Some(link),
                null,
                null,
                null,
                null);
        }

        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    private static FSharpAsync<Unit> OpenFindUsagesResult(
        WorkspaceDialogContext ctx,
        DeclarationReferenceSearchOptions declRefSearch,
        FSharpOption<Window> ownerWindow,
        TelemetryEventKind telemetryKind,
        CancellationTokenSource cts,
        FindUsagesDataflow findUsagesDataflow,
        FSharpRef<bool> cancelled)
    {
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar =>
        {
            // The usages list is read once, so the count check and ShowFindUsagesResult see the
            // same list.
            IReadOnlyList<Link> usages = findUsagesDataflow.inner.Usages;
            IDisposable busyCursor = BusyCursor.Start(null);

            // The cursor is disposed only after the whole bound chain finishes or fails, including
            // ShowFindUsagesResult.
            return builder.Using(
                busyCursor,
                FuncConvert.FromFunc<IDisposable, FSharpAsync<Unit>>(cursor =>
                    builder.Bind(
                        UIThreadExtensions.switchToUI(),
                        FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unit =>
                        {
                            // The cancelled flag takes priority. Nothing is recorded only for zero
                            // usages with an uncancelled token. For example, zero usages with a
                            // cancelled token but a false flag records no outcome.
                            if (cancelled.contents)
                            {
                                FeatureTelemetry.TriggerOutcome(telemetryKind, SearchOutcome.Cancelled, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
                            }
                            else if (usages.Count == 0 && !cts.Token.IsCancellationRequested)
                            {
                                FeatureTelemetry.TriggerOutcome(telemetryKind, SearchOutcome.Nothing, FSharpOption<WorkspaceId>.Some(ctx.WorkspaceId));
                            }

                            // Results are shown in every branch, including after cancellation.
                            return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(next =>
                                ShowFindUsagesResult(ctx, declRefSearch, ownerWindow, cts, usages)));
                        }))));
        }));
    }
}
