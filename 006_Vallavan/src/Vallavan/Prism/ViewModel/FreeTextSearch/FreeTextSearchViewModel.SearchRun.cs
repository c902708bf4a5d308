/*
 * A search runs in two steps that must happen in order. SearchAsync moves to the thread pool,
 * pulls results one at a time while counting lines, then stores the flat results, counts, type
 * chips and truncation flag. ProjectFlatResultsIntoTreeAndShow then rebuilds the forest from those
 * flat results on the UI thread and clears them. The projection reads searchEnd.Value, so
 * searchEnd must hold a value before it runs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using static Vallavan.Prism.Command;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    public sealed partial class FreeTextSearchViewModel
    {
        internal void ProjectFlatResultsIntoTreeAndShow() {
            UIThread.Safe<Unit>(FuncConvert.FromAction(() => {
                // Batching groups the clear and the add into one update of the forest.
                forest.BeginBatch();
                forest.Clear();

                var roots = SearchForestProjector.project(
                    flatResults,
                    const_(FSharpOption<FtsDataViewModel>.None),
                    const_(FSharpOption<FSharpOption<string>>.None)
                );
                forest.AddRange(roots.ToList());

                // The flat list is emptied once projected, so it only ever holds results not yet
                // shown.
                flatResults.Clear();
                forest.EndBatch();
                SetStatusText(FreeTextSearchStatus.message(lineCount, maxLineCount, searchEnd.Value, stopwatch.Elapsed));
                UpdateBindings();
                OnLimitChanged();
                OnPropertiesChanged(nameof(HasResults));
            }), null);
        }

        internal async Task SearchAsync()
        {
            // Everything after this line, including the result loop, runs off the UI thread.
            await AsyncFct.switchToThreadPool();
            var scenario = await awaitCancellableTask(() =>
                FreeTextSearchOperation.freeTextScenarioAsync(
                    new LspGatewayBackend(workspaceService),
                    layoutService,
                    null!,
                    FreeTextSearchOperation.CapPolicy.CollectAll,
                    filter.omitDeclarations,
                    filter.omitDocumentation,
                    false,
                    cancellationTokenSource.Token));
            // lineCount restarts at 0 on each run, and every true from Next counts one line.
            for (lineCount = 0; await scenario.Next(cancellationTokenSource.Token);)
            {
                lineCount++;
                progress = new ProgressIndex(lineCount, maxLineCount);
                // Bindings refresh only every 32 lines, for example at 32 and 64, to limit
                // notification traffic.
                if (lineCount % 32 == 0) UpdateBindings();
            }
            objectCount = scenario.ObjectCount;
            moduleCount = scenario.ModuleCount;
            flatResults = scenario.Collected.ToList();
            // The chips are rebuilt from scratch from this run's chip data.
            typeChips.Clear();
            foreach (var chip in FreeTextSearchChipBuilder.build(scenario.Chips))
                typeChips.Add(chip);
            // This final progress value covers the up to 31 lines that arrived after the last
            // refresh.
            progress = new ProgressIndex(lineCount, maxLineCount);
            isTruncated = scenario.Truncated;
        }

        internal void Cancel() {
            // The same token is given to the scenario and to each Next call, so cancelling ends
            // the result loop.
            cancellationTokenSource.Cancel();
        }
    }
}
