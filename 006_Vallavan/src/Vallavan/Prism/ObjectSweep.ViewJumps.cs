using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;

namespace Vallavan.Prism;

public static partial class ObjectSweep {
    /// Jumps through every virtualized view under the dialog's selection frame. Each view's jump times
    /// are appended to the shared list, and the sweep stays idle only while every view settled idle.
    static FSharpAsync<Unit> jumpThroughViewsAsync(
        WorkspaceDialogContext ctx,
        CancellationTokenSource cts,
        FSharpRef<FSharpList<double>> jumpTimes,
        FSharpRef<bool> idle) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                virtualizedViews(ctx.SelectionFrame),
                FSharpFunc<ScrollViewer, FSharpAsync<Unit>>.FromConverter(viewer =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                        jumpThroughAsync(viewer, cts.Token),
                        FSharpFunc<Tuple<FSharpList<double>, bool>, FSharpAsync<Unit>>.FromConverter(jump => {
                            // Append keeps the jump times in the order the views were visited.
                            jumpTimes.contents = ListModule.Append(jumpTimes.contents, jump.Item1);
                            // Idle is combined with AND, so one view that did not settle idle
                            // keeps the sweep non-idle for the rest of the run.
                            idle.contents = idle.contents && jump.Item2;
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }))))));

    /// Settles one opened object. It stops the object's clock and records the settle stage. It then
    /// records every link registration error and shows the object's errors in the
    /// progress dialog. Last, it hands the settled stages and the errors logged since the object
    /// opened to the entry recorder.
    static FSharpAsync<Unit> settleObjectAsync(
        WorkspaceDialogContext ctx,
        WorkspaceSymbolIndex symbols,
        ProgressDialogViewModel progress,
        Link link,
        int logged,
        List<string> errors,
        List<string> details,
        Stopwatch objectClock,
        double opened,
        FSharpMap<ObjectOpenStage, double> openStages,
        Func<FSharpMap<ObjectOpenStage, double>, FSharpList<string>, FSharpAsync<Unit>> recordEntry) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(unit => {
            // Stop the clock first so the settle time leaves out the time spent collecting and
            // showing errors.
            objectClock.Stop();
            // Settle is the time from opening to now, e.g. 1250 ms elapsed with opened at 900 ms
            // records 350 ms.
            var stages = openStages.Add(ObjectOpenStage.Settle, objectClock.Elapsed.TotalMilliseconds - opened);
            var linkErrors = ctx.LocalNavRegistry.HasErrors
                ? ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                    ctx.LocalNavRegistry.errors,
                    FSharpFunc<Exception, FSharpAsync<Unit>>.FromConverter(err => {
                        recordLinkError(ctx, symbols, link, errors, details, err);
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }))
                : ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            // Combine runs the link pass before the rest, so the errors shown below already
            // include this object's link errors.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Combine(
                linkErrors,
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(afterLink => {
                    var loggedErrors = loggedErrorsSince(ctx, logged);
                    var shownErrors = ExtraTopLevelOperators.DefaultAsyncBuilder.For(
                        errors,
                        FSharpFunc<string, FSharpAsync<Unit>>.FromConverter(error => {
                            // This shows every entry in the errors list, including any that were
                            // in it before this call.
                            progress.Errors.Add(error);
                            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Combine(
                        shownErrors,
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(
                            afterShown => recordEntry(stages, loggedErrors))));
                })));
        }));
}
