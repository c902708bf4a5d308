/*
 * Builds a CSV report of static-analysis insights from declaration view models, written as
 * hand-built F# async closures. WriteInsightLine takes one untyped row and, for a
 * DeclarationViewModel that has static analysis, runs CollectInsightLabel over each result to fill
 * a label list. That same list is shared with WriteInsightRecord, and BindInsightRecord with
 * ContinueWithInsightRecord runs the loop first and the write second, giving at most one record
 * per declaration. The compensation types pair a computation with a clean-up async.
 * DelayWithCompensation reads the ambient cancellation token and BindCancellationToken passes it
 * to FromContinuationsWithCompensation, while StartWithCompensation starts the computation with
 * one Compensate wrapper per outcome.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Globalization;
using global::CsvHelper;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using global::Vallavan.Prism.ViewModel;
using global::Vallavan.Syntax.PrismPath;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Vallavan.Prism
{
    public static partial class WorkspaceReports
    {
        internal sealed partial class CompensateOnNext : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Stores the clean-up workflow and the three caller handlers. All four reach
            /// startEventContinuation unchanged when the computation succeeds, and the same values
            /// are also given to the error and cancel wrappers.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompensateOnNext(
                FSharpAsync<Unit> compensation,
                FSharpFunc<Unit, Unit> onNext,
                FSharpFunc<global::System.Exception, Unit> onError,
                FSharpFunc<global::System.OperationCanceledException, Unit> onCancel
            )
            {
                this.compensation = compensation;
                this.onNext = onNext;
                this.onError = onError;
                this.onCancel = onCancel;
            }

            /// <summary>
            /// Used as the success continuation in StartWithContinuations; x is the computation's
            /// unit result and is forwarded as data, not returned.
            /// </summary>
            public override Unit Invoke(Unit x)
            {
                // The compensation runs before the caller's success handler; passing x as
                // Choice1Of3 lets startEventContinuation route back to onNext once the clean-up
                // has finished.
                WorkspaceReports.startEventContinuation<Unit, global::System.Exception, global::System.OperationCanceledException>(compensation, FSharpChoice<Unit, global::System.Exception, global::System.OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
                // Returns null, the runtime form of F# unit. The outcome is delivered through the
                // handlers handed to startEventContinuation, so callers learn nothing from this
                // return value.
                return null;
            }
        }

        /// <summary>
        /// Error-path counterpart of CompensateOnNext. StartWithCompensation builds it from the
        /// same four values, so all three wrappers share one compensation and one set of handlers.
        /// </summary>
        [Serializable]
        internal sealed class CompensateOnError : FSharpFunc<global::System.Exception, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> onNext;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.Exception, Unit> onError;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.OperationCanceledException, Unit> onCancel;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompensateOnError(
                FSharpAsync<Unit> compensation,
                FSharpFunc<Unit, Unit> onNext,
                FSharpFunc<global::System.Exception, Unit> onError,
                FSharpFunc<global::System.OperationCanceledException, Unit> onCancel
            )
            {
                this.compensation = compensation;
                this.onNext = onNext;
                this.onError = onError;
                this.onCancel = onCancel;
            }

            /// <summary>
            /// Receives the exception raised by the computation. This method does not throw it
            /// again; it only forwards it, tagged as the second case, together with the handlers.
            /// </summary>
            public override Unit Invoke(global::System.Exception exn)
            {
                // An error from the computation still triggers the compensation; the exception
                // travels as Choice2Of3 so startEventContinuation can hand it to onError after
                // clean-up.
                WorkspaceReports.startEventContinuation<Unit, global::System.Exception, global::System.OperationCanceledException>(compensation, FSharpChoice<Unit, global::System.Exception, global::System.OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);
                return null;
            }
        }

        /// <summary>
        /// Cancellation-path wrapper. StartWithContinuations calls it with the
        /// OperationCanceledException when the token given in StartWithCompensation is cancelled.
        /// </summary>
        [Serializable]
        internal sealed class CompensateOnCancel : FSharpFunc<global::System.OperationCanceledException, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> onNext;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.Exception, Unit> onError;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.OperationCanceledException, Unit> onCancel;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompensateOnCancel(
                FSharpAsync<Unit> compensation,
                FSharpFunc<Unit, Unit> onNext,
                FSharpFunc<global::System.Exception, Unit> onError,
                FSharpFunc<global::System.OperationCanceledException, Unit> onCancel
            )
            {
                this.compensation = compensation;
                this.onNext = onNext;
                this.onError = onError;
                this.onCancel = onCancel;
            }

            public override Unit Invoke(global::System.OperationCanceledException exn)
            {
                // Cancellation also runs the compensation first, then reaches onCancel through
                // Choice3Of3, so the clean-up step is not skipped when the token fires.
                WorkspaceReports.startEventContinuation<Unit, global::System.Exception, global::System.OperationCanceledException>(compensation, FSharpChoice<Unit, global::System.Exception, global::System.OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);
                return null;
            }
        }

        /// <summary>
        /// Its input is the success, exception and cancellation continuation tuple that
        /// FSharpAsync.FromContinuations passes to its argument function. The fields hold the work
        /// to run, its clean-up and the token to run under.
        /// </summary>
        [Serializable]
        internal sealed class StartWithCompensation : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<global::System.Exception, Unit>, FSharpFunc<global::System.OperationCanceledException, Unit>>, Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;
            /// <summary>
            /// Token the computation runs under. It is passed explicitly to StartWithContinuations
            /// instead of letting that call use the default token.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Threading.CancellationToken ct;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StartWithCompensation(
                FSharpAsync<Unit> computation,
                FSharpAsync<Unit> compensation,
                global::System.Threading.CancellationToken ct
            )
            {
                this.computation = computation;
                this.compensation = compensation;
                this.ct = ct;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<global::System.Exception, Unit>, FSharpFunc<global::System.OperationCanceledException, Unit>> tupledArg)
            {
                // Unpacks the continuations in the order FromContinuations supplies them: success
                // first, then exception, then cancellation. Swapping Item2 and Item3 would not
                // compile, because the delegate types differ.
                FSharpFunc<Unit, Unit> onNext = tupledArg.Item1;
                FSharpFunc<global::System.Exception, Unit> onError = tupledArg.Item2;
                FSharpFunc<global::System.OperationCanceledException, Unit> onCancel = tupledArg.Item3;
                // Each of the three outcomes gets its own wrapper holding the same compensation
                // and handlers, so clean-up happens exactly once whichever path the computation
                // takes.
                FSharpAsync.StartWithContinuations<Unit>(
                    computation,
                    new WorkspaceReports.CompensateOnNext(compensation,
                    onNext, onError, onCancel),
                    new WorkspaceReports.CompensateOnError(compensation,
                    onNext, onError, onCancel),
                    new WorkspaceReports.CompensateOnCancel(compensation,
                    onNext, onError, onCancel),
                    FSharpOption<global::System.Threading.CancellationToken>.Some(ct)
                );
                // Returns as soon as the computation has been started. Its completion is reported
                // later, only through the wrappers above.
                return null;
            }
        }

        /// <summary>
        /// Binder that receives the token read in DelayWithCompensation and turns computation plus
        /// compensation into an async that completes only through its continuations.
        /// </summary>
        [Serializable]
        internal sealed class FromContinuationsWithCompensation : FSharpFunc<global::System.Threading.CancellationToken, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FromContinuationsWithCompensation(
                FSharpAsync<Unit> computation,
                FSharpAsync<Unit> compensation
            )
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            /// <summary>
            /// Called once per run with the token just read, so the async built here is bound to
            /// that run's token and not to one captured earlier.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(global::System.Threading.CancellationToken ct)
            {
                // FromContinuations lets the outer async finish only when the caller's
                // continuation is called, which is after the compensation has run.
                return FSharpAsync.FromContinuations<Unit>(WorkspaceReports.withCompensation(computation, compensation, ct));
            }
        }

        /// <summary>
        /// Low-level bind body. AsyncPrimitives.Bind runs the token-reading computation in the
        /// activation ctxt, passes the resulting token to binder, and continues with binder's async
        /// in that same activation.
        /// </summary>
        [Serializable]
        internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<global::System.Threading.CancellationToken> computation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.Threading.CancellationToken, FSharpAsync<Unit>> binder;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindCancellationToken(
                FSharpAsync<global::System.Threading.CancellationToken> computation,
                FSharpFunc<global::System.Threading.CancellationToken, FSharpAsync<Unit>> binder
            )
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, global::System.Threading.CancellationToken>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Delay body that wraps computation with compensation. Invoke builds a new
        /// token-read-and-bind chain each time the delayed async is started.
        /// </summary>
        [Serializable]
        internal sealed class DelayWithCompensation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> compensation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal DelayWithCompensation(
                FSharpAsync<Unit> computation,
                FSharpAsync<Unit> compensation
            )
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The ambient cancellation token is read when the delayed workflow starts, not
                // when it is built, so each run sees the token of the context it runs in.
                FSharpAsync<global::System.Threading.CancellationToken> computation = FSharpAsync.CancellationToken;
                // The local computation is the token read. The wrapped work goes to the binder as
                // this.computation, so the two must not be swapped when editing. Passing the local
                // one would run the token read instead of the real work.
                FSharpFunc<global::System.Threading.CancellationToken, FSharpAsync<Unit>> binder = new WorkspaceReports.FromContinuationsWithCompensation(
                    computation: this.computation,
                    compensation: this.compensation
                );

                // Binding the token read to the continuation-based async keeps the steps in order:
                // first obtain the token, then start the computation with compensation under it.
                return AsyncPrimitives.MakeAsync<Unit>(
                    new WorkspaceReports.BindCancellationToken(
                        computation,
                        binder
                    )
                );
            }
        }

        /// <summary>
        /// One report row step. Every row uses the CsvWriter given here, and each declaration gets
        /// its own new label list, so labels of different rows do not mix.
        /// </summary>
        [Serializable]
        internal sealed class WriteInsightLine : FSharpFunc<object, FSharpAsync<Unit>>
        {
            public CsvWriter csvWriter;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WriteInsightLine(
                CsvWriter csvWriter
            )
            {
                this.csvWriter = csvWriter;
            }

            /// <summary>
            /// Takes an untyped row; anything that is not a DeclarationViewModel, or that has no
            /// static analysis, produces no output and completes at once.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(object line)
            {
                // The as-cast gives null for any other type, including a null line. Such input
                // falls through to the Zero at the end.
                DeclarationViewModel declarationViewModel = line as DeclarationViewModel;
                if (declarationViewModel != null)
                {
                    DeclarationStaticAnalysisViewModel staticAnalysis = declarationViewModel.staticAnalysis;
                    if (staticAnalysis != null)
                    {
                        DeclarationViewModel analyzer = declarationViewModel;
                        // The path is taken once, before any result is read. That same value goes
                        // into WriteInsightRecord as this declaration's first column.
                        PrismPath prismPath = analyzer.GetPrismPath();
                        // staticAnalysis is read again from the same object; it is the value
                        // already checked for null above.
                        staticAnalysis = analyzer.staticAnalysis;
                        // resultsView is treated as a non-generic sequence and cast per item, so
                        // an item of any other type fails when that item is reached.
                        IEnumerable<StaticAnalysisResultViewModel> definitions = SeqModule.Cast<StaticAnalysisResultViewModel>((global::System.Collections.IEnumerable)staticAnalysis.resultsView);
                        // A fresh list for each declaration. It is the only state shared between
                        // the label loop and the write step.
                        List<string> insightLabels = new List<string>();
                        // All labels are collected first, and the record is written only after the
                        // loop completes, so one declaration always gives at most one CSV row.
                        FSharpAsync<Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<StaticAnalysisResultViewModel>(definitions, new WorkspaceReports.CollectInsightLabel(insightLabels));
                        // Delay keeps the write from running while the workflow is built; it reads
                        // insightLabels only after the loop above has filled the list.
                        FSharpAsync<Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceReports.WriteInsightRecord(csvWriter, prismPath, insightLabels));
                        // part2 ignores the loop's unit result and hands back the delayed write
                        // step. BindInsightRecord therefore runs every label step before the
                        // write.
                        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new WorkspaceReports.ContinueWithInsightRecord(computation2);
                        return AsyncPrimitives.MakeAsync<Unit>(new WorkspaceReports.BindInsightRecord(computation1, part2));
                    }
                }
                // Returned for non-declarations and for declarations without analysis: an async
                // that completes at once and writes nothing.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Has the same shape as ContinueWithInsightRecord: a bind continuation that drops the unit
        /// result of the first step and returns the stored second step.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ContinueWithComputation(
                FSharpAsync<Unit> computation2
            )
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same async instance on every call. Any per-run work must therefore sit
            /// inside computation2 itself, such as behind a Delay.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then the async returned by part2 within one activation. The
        /// structure is the same as BindInsightRecord.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindComputation(
                FSharpAsync<Unit> computation1,
                FSharpFunc<Unit, FSharpAsync<Unit>> part2
            )
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Loop body run once for each static-analysis result. Its label comes from the result's
        /// concrete type and its occurrenceCount.
        /// </summary>
        [Serializable]
        internal sealed class CollectInsightLabel : FSharpFunc<StaticAnalysisResultViewModel, FSharpAsync<Unit>>
        {
            /// <summary>
            /// This list is shared with WriteInsightRecord; labels are appended in the order the
            /// results come from resultsView, and that order is kept in the output.
            /// </summary>
            public List<string> insightLabels;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CollectInsightLabel(
                List<string> insightLabels
            )
            {
                this.insightLabels = insightLabels;
            }

            public override FSharpAsync<Unit> Invoke(StaticAnalysisResultViewModel result)
            {
                // Type tests are checked in this order. A type that derives from one tested
                // earlier is labelled by the earlier branch, and a result that matches none lands
                // in the last branch.
                if (result is CommitStaticAnalysisViewModel)
                {
                    CommitStaticAnalysisViewModel commit = (CommitStaticAnalysisViewModel)result;
                    // Counts use the invariant culture so the report reads the same on every
                    // machine locale; a count of 3 becomes "Commit[3]".
                    insightLabels.Add(string.Concat("Commit[", commit.occurrenceCount.ToString(null, CultureInfo.InvariantCulture), "]"));
                    // Zero completes this step at once, because the label has already been added
                    // synchronously.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else if (result is EventPublisherStaticAnalysisViewModel)
                {
                    EventPublisherStaticAnalysisViewModel eventPublisher = (EventPublisherStaticAnalysisViewModel)result;
                    // Uses the same format as the Commit branch; for example, a count of 0 gives
                    // "EventPublisher[0]".
                    insightLabels.Add(string.Concat("EventPublisher[", eventPublisher.occurrenceCount.ToString(null, CultureInfo.InvariantCulture), "]"));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else if (result is UserActionStaticAnalysisViewModel)
                {
                    UserActionStaticAnalysisViewModel userAction = (UserActionStaticAnalysisViewModel)result;
                    // Same pattern again; with a count of 12 the label is "UserAction[12]".
                    insightLabels.Add(string.Concat("UserAction[", userAction.occurrenceCount.ToString(null, CultureInfo.InvariantCulture), "]"));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else if (result is RimdStaticAnalysisViewModel)
                {
                    // Rimd results are handled by addRimdInsightLabel, which returns its own async
                    // step, so any label it adds may arrive after async work rather than
                    // immediately.
                    return WorkspaceReports.addInsightLabel(insightLabels, result, null);
                }
                else
                {
                    // Result types with no match still get a label with the runtime type name, for
                    // example "Unknown(Foo)[2]", so they appear in the report.
                    insightLabels.Add(string.Concat("Unknown(", result.GetType().Name, ")[", result.occurrenceCount.ToString(null, CultureInfo.InvariantCulture), "]"));
                    // Like the named branches, this completes at once after adding its single
                    // label.
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Bind continuation used by WriteInsightLine. It drops the loop's unit result and returns
        /// the delayed write step built in that method.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithInsightRecord : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ContinueWithInsightRecord(
                FSharpAsync<Unit> computation2
            )
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Activation body for one declaration. AsyncPrimitives.Bind runs the label loop in ctxt
        /// and then continues with the async from part2, so the write cannot start until every
        /// label step, including any async label step, has completed.
        /// </summary>
        [Serializable]
        internal sealed class BindInsightRecord : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindInsightRecord(
                FSharpAsync<Unit> computation1,
                FSharpFunc<Unit, FSharpAsync<Unit>> part2
            )
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Delay body for the write step. It holds the same list object that CollectInsightLabel
        /// fills, so it sees every label added before it runs.
        /// </summary>
        [Serializable]
        internal sealed class WriteInsightRecord : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public CsvWriter csvWriter;
            public PrismPath prismPath;
            public List<string> insightLabels;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal WriteInsightRecord(
                CsvWriter csvWriter,
                PrismPath prismPath,
                List<string> insightLabels
            )
            {
                this.csvWriter = csvWriter;
                this.prismPath = prismPath;
                this.insightLabels = insightLabels;
            }

            /// <summary>
            /// Reads insightLabels only when the delayed step starts. A single label such as
            /// "Unknown(Foo)[2]" is written as is, with no separator. Trim acts on the whole joined
            /// string, so it strips only the outer ends and leaves the " - " separators intact.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // A declaration with no results writes no row, so the CSV lists only declarations
                // that have at least one insight.
                if (insightLabels.Count > 0)
                {
                    // Writes the path first and the label list second, then ends the record; the
                    // column order depends on this call order.
                    csvWriter.WriteField(prismPath.UriString);
                    // Labels are joined with " - ", for example "Commit[3] - UserAction[1]".
                    csvWriter.WriteField(string.Join(" - ", insightLabels).Trim());
                    // NextRecord ends the row. Without it, the next declaration's two fields would
                    // be appended to this same row.
                    csvWriter.NextRecord();
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Reached when no label was collected. As in the other branch, the result is an
                // async that completes with no value.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class InsightAnalysisReportDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// State held for the report's delayed body: the dialog context and a path string,
            /// stored as given with no checks here.
            /// </summary>
            public WorkspaceDialogContext ctx;
            public string path;
        }
    }
}
