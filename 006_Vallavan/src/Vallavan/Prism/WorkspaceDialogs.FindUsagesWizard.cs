/*
 * Runs a find-usages search for one declaration as a tracked workspace operation. It returns early
 * if an operation with a matching tag already exists; otherwise it registers an operation view
 * model, copies the dataflow's progress and stage to it on the UI context every 0.1 s, and awaits
 * the dataflow on a background task. Finishing, error reporting and showing results are handed to
 * CompleteFindUsagesAsync, ReportFindUsagesErrorAsync and ShowFindUsagesResultAsync.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services;
using FeatureTelemetry = Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism
{
    [RequireQualifiedAccess]
    public static partial class WorkspaceDialogs
    {
        public static async Task FindUsagesWizardAsync(
            WorkspaceDialogContext context,
            DeclarationReferenceSearchOptions declRefSearch,
            FSharpOption<Window> ownerWindow,
            DeclarationReference declRef,
            FeatureTelemetry.TelemetryEventKind telemetryKind,
            CancellationTokenSource cts)
        {
            var tag = new SearchTag(SearchKind.FindUsages, declRef);

            // Prevents duplicate searches: the predicate tests each existing operation's tag
            // against this one, so a repeated request for the same declaration returns without
            // starting anything.
            if (context.Workspace.Operations.TagExists(FuncConvert.FromFunc<object, bool>(x => tag.GetPredicate(context.Workspace.Symbols, x))))
                return;

            var operationViewModel = new OperationViewModel(context.Operation, null, cts);

            var declTitle = declRef.Localize.DisplayName(context.Workspace.Symbols);
            // The title starts with a count of 0 and false; the polling loop below rewrites it as
            // the search advances.
            operationViewModel.Title = FindUsagesTitle(declTitle, 0, false);
            operationViewModel.Tag = tag;

            context.Workspace.Operations.Monitor(operationViewModel);

            var findUsagesDataflow =
                new FindUsagesDataflow(new FindUsagesDataflowOptions(context.Workspace, declRefSearch, cts.Token, context.Operation));

            // The subscription is tied to cts.Token, so cancelling the search also stops these
            // updates.
            Observable.Interval(TimeSpan.FromSeconds(0.1))
                .ObserveOn(UIThreadSynchronizationContext.Current)
                .Subscribe(_ =>
                {
                    operationViewModel.Progress = findUsagesDataflow.inner.Progress;
                    UpdateFindUsagesTitle(operationViewModel, declTitle, findUsagesDataflow, null);

                    // Stage tags 1 to 3 map to the three working stages; any other tag, including
                    // 0, shows "Idle".
                    if (findUsagesDataflow.inner.Stage.Tag == 1)
                        operationViewModel.DetailTitle = "Selecting related objects";
                    else if (findUsagesDataflow.inner.Stage.Tag == 2)
                        operationViewModel.DetailTitle = "Sorting related objects";
                    else if (findUsagesDataflow.inner.Stage.Tag == 3)
                        operationViewModel.DetailTitle = "Searching related objects for usages";
                    else
                        operationViewModel.DetailTitle = "Idle";
                }, cts.Token);

            await Task.Run(async () =>
            {
                findUsagesDataflow.inner.Start();

                bool cancelled = false;

                try
                {
                    await findUsagesDataflow.inner.Completion;

                    // Usage objects missing from the candidate set are turned into an exception,
                    // so they follow the same error path as any other failure.
                    var nonCandidateCount = findUsagesDataflow.inner.NonCandidateUsageObjects.Count;
                    if (nonCandidateCount > 0)
                    {
                        throw new Exception(
                            $"Found {nonCandidateCount} unique objects in usages not found in the optimized candidate result set - this is an error in Prism, please report!");
                    }

                    await CompleteFindUsagesAsync(operationViewModel, declTitle, findUsagesDataflow);
                }
                catch (Exception ex)
                {
                    // True when the token was cancelled or Ex.isCancel classes the exception as a
                    // cancellation; the flag is passed to the result step.
                    cancelled = cts.Token.IsCancellationRequested || Ex.isCancel(ex);
                    await ReportFindUsagesErrorAsync(context, operationViewModel, ex, ThreadingExtensions.SwitchToUIThread());
                }

                // Runs after both the success and the error path, so the result step is reached
                // even when the search failed.
                await ShowFindUsagesResultAsync(context, declRefSearch, ownerWindow, telemetryKind, cts, findUsagesDataflow, cancelled);
            });
        }
    }
}
