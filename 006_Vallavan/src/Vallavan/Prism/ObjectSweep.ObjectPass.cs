/*
 * Builds the async step that sweeps one open object: it may first walk the object's outline lines
 * and navigate to each declaration, then hands off to WaitThenExerciseObject for the rest of the
 * work. ObjectPass is an F# function from unit to an async, so nothing runs until the returned
 * async is started. The counters, timing lists and stop flag are passed in as shared ref cells, so
 * every step that receives them updates the same state. The opening stage timings are captured
 * before the outline walk starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

public static partial class ObjectSweep {

    internal sealed partial class ObjectPass : FSharpFunc<Unit, FSharpAsync<Unit>> {

        /// <summary>
        /// The ref cells and lists are shared with the caller and later steps. logged and
        /// bindingFailures are plain ints, so this object keeps its own copies.
        /// </summary>
        internal ObjectPass (
            WorkspaceDialogContext ctx,
            ObjectSweepOptions options,
            CancellationTokenSource cts,
            WorkspaceSymbolIndex symbols,
            ProgressDialogViewModel progress,
            IBindingFailureMetrics bindingMetrics,
            List<ObjectSweepEntry> entries,
            Dictionary<string, int> rowCounts,
            List<ObjectSweepRowSample> rowSamples,
            FSharpRef<FSharpOption<string>> stoppedEarly,
            FSharpRef<int> index,
            QualifiedObjectReference qoref,
            IdAndName idAndName,
            Link link,
            int logged,
            int bindingFailures,
            List<string> errors,
            List<string> details,
            FSharpRef<int> declarations,
            FSharpRef<FSharpList<double>> pageTimes,
            FSharpRef<FSharpList<double>> jumpTimes,
            Stopwatch objectClock,
            FSharpRef<FSharpOption<double>> firstFrame ) {
            this.ctx = ctx;
            this.options = options;
            this.cts = cts;
            this.symbols = symbols;
            this.progress = progress;
            this.bindingMetrics = bindingMetrics;
            this.entries = entries;
            this.rowCounts = rowCounts;
            this.rowSamples = rowSamples;
            this.stoppedEarly = stoppedEarly;
            this.index = index;
            this.qoref = qoref;
            this.idAndName = idAndName;
            this.link = link;
            this.logged = logged;
            this.bindingFailures = bindingFailures;
            this.errors = errors;
            this.details = details;
            this.declarations = declarations;
            this.pageTimes = pageTimes;
            this.jumpTimes = jumpTimes;
            this.objectClock = objectClock;
            this.firstFrame = firstFrame;
        }

        public override FSharpAsync<Unit> Invoke ( Unit unitVar ) {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // The time at which the object counts as open. It is taken before any line navigation,
            // so the outline walk is not included.
            var openToken = objectClock.Elapsed.TotalMilliseconds;
            var stages = ctx.WorkspaceService.LastOpenStages;
            // Navigation is whatever part of openToken the recorded stages don't cover. For
            // example, with openToken 120 and stages summing to 90, Navigation is 30. Add replaces
            // any existing Navigation entry.
            var prefixOpen =
                MapModule.OfList ( stages )
                    .Add ( ObjectOpenStage.Navigation, openToken - stages.Sum ( stage => stage.Item2 ) );

            FSharpAsync<Unit> linesPass;
            // The outline walk runs only when requested and when no error has been recorded yet
            // for this object.
            if ( options.Outline && errors.Count == 0 ) {
                var objectLines = ctx.ViewModel.CurrentObjectLines;
                // If there is no line view or its source is missing, the walk gets an empty list
                // and does nothing.
                var lines =
                    objectLines?.SourceCollection == null
                        ? FSharpList<TreeNodeViewModel>.Empty
                        : SeqModule.ToList ( SeqModule.Cast<TreeNodeViewModel> ( objectLines.SourceCollection ) );

                linesPass = builder.For ( lines, FuncConvert.FromFunc<TreeNodeViewModel, FSharpAsync<Unit>> ( VisitLine ) );
            } else {
                linesPass = builder.Zero ();
            }

            // Delay defers building the next step until the outline walk has finished. It receives
            // openToken and prefixOpen as they were captured above.
            var rest = builder.Delay ( new WaitThenExerciseObject (
                ctx, options, cts, symbols, progress, bindingMetrics, entries, rowCounts, rowSamples, stoppedEarly,
                index, qoref, idAndName, link, logged, bindingFailures, errors, details, declarations,
                pageTimes, jumpTimes, objectClock, firstFrame, openToken, prefixOpen ) );

            // Combine runs the outline walk first and then the rest, in that order.
            return builder.Combine ( linesPass, rest );
        }

        private FSharpAsync<Unit> VisitLine ( TreeNodeViewModel line ) {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // This is checked as each line is reached, so after a cancel the remaining lines do
            // nothing and the rest of the pass still follows.
            if ( cts.Token.IsCancellationRequested )
                return builder.Zero ();

            var navigate = builder.Zero ();
            if ( line is DeclarationLinkableViewModel dlnk ) {
                var declarationLink = dlnk.GetLink ();
                // A null option means the line has no link, so only the tick runs.
                if ( declarationLink != null ) {
                    var target = declarationLink.Value;

                    // The navigation is delayed, so it starts only when the async runs. The
                    // declarations counter is bumped only after a navigation completes.
                    var navigation = builder.Delay ( FuncConvert.FromFunc<Unit, FSharpAsync<Unit>> ( unit =>
                        builder.Bind (
                            ctx.WorkspaceService.NavigateToLinkAsync ( new LinkNavigationOptions ( target, null, null ) ),
                            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>> ( done => {
                                declarations.contents = declarations.contents + 1;
                                return builder.Zero ();
                            } ) ) ) );

                    // A failing link is handed to recordLinkError and swallowed, so one bad declaration
                    // doesn't end the sweep.
                    navigate = builder.TryWith ( navigation, FuncConvert.FromFunc<Exception, FSharpAsync<Unit>> ( x => {
                        recordLinkError( ctx, symbols, link, errors, details, x );
                        return builder.Zero ();
                    } ) );
                }
            }

            // The tick runs after every line, whether it was navigated, failed or had no link. It
            // updates progress and then sleeps 1 ms to yield.
            var tick = builder.Delay ( FuncConvert.FromFunc<Unit, FSharpAsync<Unit>> ( unit => {
                progress.HandleTimeElapsed ();
                return FSharpAsync.Sleep ( 1 );
            } ) );

            return builder.Combine ( navigate, tick );
        }
    }
}
