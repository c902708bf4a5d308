/*
 * Adapts the find-usages steps so that C# can run them: F# async computations such as
 * CompleteFindUsages, ReportFindUsagesError and OpenFindUsagesResult are started with
 * FSharpAsync.StartAsTask and come back as Tasks, while the title updates run at once. Error
 * reporting first binds switchToUi and runs the report only after that computation completes.
 * ShowUsagesInWindow keeps the arguments of ShowFindUsagesResult as fields and is applied to null,
 * the F# unit value, to build the window's computation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism
{
    // The steps of the find-usages run (FindUsagesWizardAsync) as tasks: each hands on to the
    // step of the same job in WorkspaceDialogs.InsightRequests, .FindUsagesCompletion and .UsagesAndFlows.
    public static partial class WorkspaceDialogs
    {
        /// <summary>
        /// The Unit parameter lets this stand as a step that takes unit; every other argument goes
        /// unchanged to UpdateOperationTitle.
        /// </summary>
        internal static void UpdateFindUsagesTitle(OperationViewModel operationViewModel, string declTitle, FindUsagesDataflow findUsagesDataflow, Unit unitVar) =>
            UpdateOperationTitle(operationViewModel, declTitle, findUsagesDataflow, unitVar);

        /// <summary>
        /// StartAsTask starts the computation at once with no task options and no token of its own
        /// (both are None); the returned Task completes, faults or is cancelled when the
        /// computation does.
        /// </summary>
        internal static Task CompleteFindUsagesAsync(OperationViewModel operationViewModel, string declTitle, FindUsagesDataflow findUsagesDataflow) =>
            FSharpAsync.StartAsTask(CompleteFindUsages(operationViewModel, declTitle, findUsagesDataflow), null, null);

        /// <summary>Reports the failure on the UI thread (switchToUi gets there first).</summary>
        internal static Task ReportFindUsagesErrorAsync(WorkspaceDialogContext ctx, OperationViewModel operationViewModel, Exception ex, FSharpAsync<Unit> switchToUi) =>
            FSharpAsync.StartAsTask(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(switchToUi, FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => ReportFindUsagesError(ctx, operationViewModel, ex))),
                null, null);

        /// <summary>
        /// cancelled is copied into a new FSharpRef, so OpenFindUsagesResult gets a mutable cell;
        /// anything it writes there does not reach the caller's bool.
        /// </summary>
        internal static Task ShowFindUsagesResultAsync(WorkspaceDialogContext ctx, DeclarationReferenceSearchOptions declRefSearch, FSharpOption<Window> ownerWindow, TelemetryEventKind telemetryKind, CancellationTokenSource cts, FindUsagesDataflow findUsagesDataflow, bool cancelled) =>
            FSharpAsync.StartAsTask(OpenFindUsagesResult(ctx, declRefSearch, ownerWindow, telemetryKind, cts, findUsagesDataflow, new FSharpRef<bool>(cancelled)), null, null);

        /// <summary>The completed search's title: how many usages are shown.</summary>
        internal static void BeginShowFindUsages(OperationViewModel operationViewModel, string declTitle, FindUsagesDataflow findUsagesDataflow, Unit unitVar) =>
            operationViewModel.Title = FindUsagesTitle(declTitle, findUsagesDataflow.inner.UsageCount, true);

        /// <summary>Shows the usages found in their own window (ShowUsagesInWindow).</summary>
        internal static FSharpAsync<Unit> ShowFindUsagesResult(WorkspaceDialogContext ctx, DeclarationReferenceSearchOptions declRefSearch, FSharpOption<Window> ownerWindow, CancellationTokenSource cts, IReadOnlyList<Link> usages) =>
            new ShowUsagesInWindow(ctx, declRefSearch, ownerWindow, cts, usages).Invoke(null);

        internal sealed partial class ShowUsagesInWindow
        {
            /// <summary>
            /// These hold the arguments of one ShowFindUsagesResult call; being readonly, they are
            /// fixed once the constructor has run.
            /// </summary>
            internal readonly WorkspaceDialogContext ctx;
            internal readonly DeclarationReferenceSearchOptions declRefSearch;
            internal readonly FSharpOption<Window> ownerWindow;
            internal readonly CancellationTokenSource cts;
            internal readonly IReadOnlyList<Link> usages;

            internal ShowUsagesInWindow(WorkspaceDialogContext ctx, DeclarationReferenceSearchOptions declRefSearch, FSharpOption<Window> ownerWindow, CancellationTokenSource cts, IReadOnlyList<Link> usages)
            {
                this.ctx = ctx;
                this.declRefSearch = declRefSearch;
                this.ownerWindow = ownerWindow;
                this.cts = cts;
                this.usages = usages;
            }
        }
    }
}
