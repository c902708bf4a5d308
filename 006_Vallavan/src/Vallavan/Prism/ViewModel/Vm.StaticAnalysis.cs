/*
 * Builds the asynchronous steps behind the static-analysis views as small function objects. Each
 * object holds the values its step needs and chains to the next step through AsyncPrimitives.Bind.
 * The object view model's reader job opens a trace span and a cancellation handle, awaits the
 * immediate insights, adds them one at a time with dispatcher yields and throttled occurrence
 * refreshes, and then either completes or fails the analysis. Declaration commands first resolve a
 * DeclarationReference, then open procedural-graph, flows, commit-details or RIMD windows. Both
 * span-based entry points need the static constructor to have published initStage 4 first.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using FlowDirection = Vallavan.License.FlowDirection;

namespace Vallavan.Prism.ViewModel;

#nullable disable

internal static partial class StaticAnalysis
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int initializationState;

    /// <summary>
    /// Assigns the shared trace for ObjectStaticAnalysisViewModel and only then publishes initStage
    /// 4. ImmediateInsightsStart and ReaderJobStart read initStage before they touch trace and fail
    /// static initialization when it is below 4. For that reason the stage must never be raised
    /// before the trace assignment.
    /// </summary>
    static StaticAnalysis()
    {
        ObjectStaticAnalysisViewModel.trace = new Trace<ObjectStaticAnalysisViewModel>(
            PrismActivitySources.activitySource);
        // The volatile write keeps the trace assignment above ordered before the stage becomes
        // visible to threads that read it with Volatile.Read.
        Volatile.Write(ref ObjectStaticAnalysisViewModel.initStage, 4);
        Trace<DeclarationStaticAnalysisViewModel> trace = new Trace<DeclarationStaticAnalysisViewModel>(
            PrismActivitySources.activitySource);
    }

    [Serializable]
    internal sealed partial class LogCanceled : FSharpFunc<Unit, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Text placed in the {Task} placeholder of the debug message.
        /// </summary>
        public string taskName;

        /// <summary>
        /// Looks up the object's type and name by objectSymbol at call time, so the message
        /// reflects the symbol data current when the log line is written. It returns null, which is
        /// how Unit is represented at run time.
        /// </summary>
        public override Unit Invoke(Unit unitVar0)
        {
            @this.logger.Debug<string, ObjectType, string>("{Task} canceled for {Type} {Name}",
                taskName,
                @this.workspace.Symbols.Object(@this.objectSymbol).ObjectType,
                @this.workspace.Symbols.Name(@this.objectSymbol));
            return null;
        }
    }

    /// <summary>
    /// Stateless callback that records a commit finding on one declaration view model. Because it
    /// carries no data, the one shared Instance serves every call.
    /// </summary>
    [Serializable]
    internal sealed class AddCommitToDeclaration : FSharpFunc<DeclarationStaticAnalysisViewModel, Unit>
    {
        [DebuggerNonUserCode]
        internal AddCommitToDeclaration()
        {
        }

        public override Unit Invoke(DeclarationStaticAnalysisViewModel _arg1)
        {
            _arg1.AddCommit();
            return null;
        }

        internal static readonly AddCommitToDeclaration Instance = new AddCommitToDeclaration();
    }

    /// <summary>
    /// Callback that carries one RIMD analysis result and applies it to whichever declaration view
    /// model it is invoked with. A separate instance is needed per result because the result lives
    /// in the rimd field.
    /// </summary>
    [Serializable]
    internal sealed class AddRimdToDeclaration : FSharpFunc<DeclarationStaticAnalysisViewModel, Unit>
    {
        public RimdAnalysisResult rimd;

        [DebuggerNonUserCode]
        internal AddRimdToDeclaration(RimdAnalysisResult rimd)
        {
            this.rimd = rimd;
        }

        public override Unit Invoke(DeclarationStaticAnalysisViewModel _arg2)
        {
            _arg2.AddRimd(rimd);
            return null;
        }
    }

    /// <summary>
    /// Same pattern as AddRimdToDeclaration, for a user-action node result that is passed to
    /// AddUserAction.
    /// </summary>
    [Serializable]
    internal sealed class AddUserActionToDeclaration : FSharpFunc<DeclarationStaticAnalysisViewModel, Unit>
    {
        public NodeAnalysisResult userAction;

        [DebuggerNonUserCode]
        internal AddUserActionToDeclaration(NodeAnalysisResult userAction)
        {
            this.userAction = userAction;
        }

        public override Unit Invoke(DeclarationStaticAnalysisViewModel _arg3)
        {
            _arg3.AddUserAction(userAction);
            return null;
        }
    }

    /// <summary>
    /// Same pattern again, for an event-publisher node result that is passed to AddEventPublisher.
    /// </summary>
    [Serializable]
    internal sealed class AddEventPublisherToDeclaration : FSharpFunc<DeclarationStaticAnalysisViewModel, Unit>
    {
        public NodeAnalysisResult eventPublisher;

        [DebuggerNonUserCode]
        internal AddEventPublisherToDeclaration(NodeAnalysisResult eventPublisher)
        {
            this.eventPublisher = eventPublisher;
        }

        public override Unit Invoke(DeclarationStaticAnalysisViewModel _arg4)
        {
            _arg4.AddEventPublisher(eventPublisher);
            return null;
        }
    }

    [Serializable]
    internal sealed partial class ImmediateInsightsStart : FSharpFunc<Unit,
        FSharpAsync<ImmutableArray<StaticAnalysisResult>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Object id set passed unchanged down the immediate-insights chain until it reaches
        /// InsightsQueryOptions. Being a FrozenSet, it cannot change while the steps run.
        /// </summary>
        public FrozenSet<int> extendedObjectSet;

        /// <summary>
        /// Entry of the immediate-insights workflow. It checks initStage, starts an info span named
        /// immediateInsightsAsyncSeq and gives it to Using, so the span is disposed whether the
        /// query returns, throws or is cancelled. Control then passes through
        /// ImmediateInsightsWithSpan, ImmediateInsightsBindCancel, ImmediateInsightsUseCancel,
        /// ImmediateInsightsQuery, ImmediateInsightsBindQuery, ImmediateInsightsRetrieved and
        /// ImmediateInsightsReturn.
        /// </summary>
        public override FSharpAsync<ImmutableArray<StaticAnalysisResult>> Invoke(Unit unitVar)
        {
            // A stage below 4 means the static constructor has not yet published trace.
            // FailStaticInit raises the initialization error instead of reading a trace that may
            // be unassigned.
            if (Volatile.Read(ref ObjectStaticAnalysisViewModel.initStage) < 4)
            {
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }

            Activity span = ObjectStaticAnalysisViewModel.trace.Info("immediateInsightsAsyncSeq");
            return DefaultAsyncBuilder.Using<Activity, ImmutableArray<StaticAnalysisResult>>(span,
                new ImmediateInsightsWithSpan(@this, extendedObjectSet));
        }
    }

    [Serializable]
    internal sealed partial class ImmediateInsightsQuery : FSharpFunc<IDisposable, FSharpAsync<ImmutableArray<StaticAnalysisResult>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Carried here only to be placed into the query options below.
        /// </summary>
        public FrozenSet<int> extendedObjectSet;

        public Activity span;

        /// <summary>
        /// Runs inside both Using scopes, the span's and the cancellation handle's. The disposable
        /// argument is not used here, because Using already owns it.
        /// </summary>
        public override FSharpAsync<ImmutableArray<StaticAnalysisResult>> Invoke(IDisposable _arg7)
        {
            // GraphIndex is an option, and None is null. The ?? throw therefore fails this step
            // with "Graph index not available", and that failure reaches whoever awaits the
            // workflow. Some yields its index through Value. The check happens when the step runs,
            // not when the chain is built.
            WorkspaceCodeGraphIndex valueOrDefault =
                (@this.service.service.GraphIndex ??
                 throw new Exception("Graph index not available")).Value;
            // The query takes the token of the view model's own cancellationTokenSource, not the
            // token of the running async. Cancelling that source is what stops the query.
            FSharpAsync<ImmutableArray<StaticAnalysisResult>> query = InsightsQuery.findAsync(
                new InsightsQueryOptions(@this.service.service, valueOrDefault, @this.objectSymbol,
                    extendedObjectSet, @this.cancellationTokenSource.Token, @this.logger));
            // Binding through ImmediateInsightsBindQuery lets a span event be recorded after the
            // query finishes and before the results are handed on.
            return AsyncPrimitives.MakeAsync<ImmutableArray<StaticAnalysisResult>>(
                new ImmediateInsightsBindQuery(span, query));
        }
    }

    [Serializable]
    internal sealed partial class ImmediateInsightsUseCancel : FSharpFunc<IDisposable,
        FSharpAsync<ImmutableArray<StaticAnalysisResult>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        public FrozenSet<int> extendedObjectSet;

        public Activity span;

        /// <summary>
        /// Wraps the handle from onCancelAsync in a second Using nested inside the span's. The
        /// handle is therefore disposed first and the span second, whichever way the query ends.
        /// </summary>
        public override FSharpAsync<ImmutableArray<StaticAnalysisResult>> Invoke(IDisposable a)
        {
            return DefaultAsyncBuilder.Using<IDisposable, ImmutableArray<StaticAnalysisResult>>(a,
                new ImmediateInsightsQuery(@this, extendedObjectSet, span));
        }
    }

    [Serializable]
    internal sealed partial class ImmediateInsightsBindCancel : FSharpFunc<AsyncActivation<ImmutableArray<StaticAnalysisResult>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        public FrozenSet<int> extendedObjectSet;

        public Activity span;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<IDisposable> computation;

        /// <summary>
        /// Waits for onCancelAsync to produce its disposable handle before any query work starts.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<StaticAnalysisResult>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation,
                new ImmediateInsightsUseCancel(@this, extendedObjectSet, span));
        }
    }

    [Serializable]
    internal sealed partial class ImmediateInsightsWithSpan : FSharpFunc<Activity,
        FSharpAsync<ImmutableArray<StaticAnalysisResult>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectStaticAnalysisViewModel @this;

        public FrozenSet<int> extendedObjectSet;

        /// <summary>
        /// Receives the live span from Using. onCancelAsync is called here, once per run of the
        /// workflow, with the task name "Immediate insights".
        /// </summary>
        public override FSharpAsync<ImmutableArray<StaticAnalysisResult>> Invoke(Activity span)
        {
            FSharpAsync<IDisposable> computation = @this.onCancelAsync("Immediate insights");
            return AsyncPrimitives.MakeAsync<ImmutableArray<StaticAnalysisResult>>(new ImmediateInsightsBindCancel(@this,
                extendedObjectSet, span, computation));
        }
    }

    /// <summary>
    /// Continuation for a successful query. A query that fails or is cancelled never reaches it, so
    /// the event below is recorded only on success.
    /// </summary>
    [Serializable]
    internal sealed class ImmediateInsightsRetrieved : FSharpFunc<ImmutableArray<StaticAnalysisResult>,
        FSharpAsync<ImmutableArray<StaticAnalysisResult>>>
    {
        public Activity span;

        [DebuggerNonUserCode]
        internal ImmediateInsightsRetrieved(Activity span)
        {
            this.span = span;
        }

        /// <summary>
        /// Adds the ImmediateInsightsRetrieved event to the span and passes the results array on
        /// unchanged.
        /// </summary>
        public override FSharpAsync<ImmutableArray<StaticAnalysisResult>> Invoke(
            ImmutableArray<StaticAnalysisResult> results)
        {
            OTelExtensions.AddEvent(span, "ImmediateInsightsRetrieved");
            return AsyncPrimitives.MakeAsync<ImmutableArray<StaticAnalysisResult>>(new ImmediateInsightsReturn(
                results));
        }
    }

    /// <summary>
    /// Awaits the query computation and feeds its array to ImmediateInsightsRetrieved.
    /// </summary>
    [Serializable]
    internal sealed class ImmediateInsightsBindQuery : FSharpFunc<AsyncActivation<ImmutableArray<StaticAnalysisResult>>, AsyncReturn>
    {
        public Activity span;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ImmutableArray<StaticAnalysisResult>> computation;

        [DebuggerNonUserCode]
        internal ImmediateInsightsBindQuery(Activity span, FSharpAsync<ImmutableArray<StaticAnalysisResult>> computation)
        {
            this.span = span;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<StaticAnalysisResult>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new ImmediateInsightsRetrieved(span));
        }
    }

    /// <summary>
    /// Final step: completes the workflow with an array it already holds, with no further waiting.
    /// </summary>
    [Serializable]
    internal sealed class ImmediateInsightsReturn : FSharpFunc<AsyncActivation<ImmutableArray<StaticAnalysisResult>>, AsyncReturn>
    {
        public ImmutableArray<StaticAnalysisResult> results;

        [DebuggerNonUserCode]
        internal ImmediateInsightsReturn(ImmutableArray<StaticAnalysisResult> results)
        {
            this.results = results;
        }

        public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<StaticAnalysisResult>> ctxt)
        {
            return AsyncActivation<ImmutableArray<StaticAnalysisResult>>.Success(ctxt, results);
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobStart : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Entry of the reader job. It applies the same initStage guard as the immediate-insights
        /// entry, then opens an info span named analysisReaderJob that Using owns. Control
        /// continues through ReaderJobWithSpan, ReaderJobBindCancel, ReaderJobUseCancel and
        /// ReaderJobBody.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            if (Volatile.Read(ref ObjectStaticAnalysisViewModel.initStage) < 4)
            {
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }

            Activity span = ObjectStaticAnalysisViewModel.trace.Info("analysisReaderJob");
            return DefaultAsyncBuilder.Using<Activity, Unit>(span, new ReaderJobWithSpan(@this));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobBody : FSharpFunc<IDisposable, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Activity span;

        /// <summary>
        /// Runs inside both Using scopes. The span and the cancellation handle stay open for the
        /// whole insight loop and are released after completion or after the error handler has run.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(IDisposable _arg11)
        {
            // Both tickers are created fresh on each run of the job. cycleTicker, with a
            // 0.1-second period, decides per insight whether the loop yields to the dispatcher.
            // occurrenceTicker, with a 1-second period, decides whether an intermediate count
            // refresh happens.
            Ticker cycleTicker = new Ticker(TimeSpan.FromSeconds(0.1));
            Ticker occurrenceTicker = new Ticker(TimeSpan.FromSeconds(1.0));
            // Delay means ReaderJobRun reads immediateInsightsAsync only when the job starts
            // inside the try block. An exception raised while that run is being set up is
            // therefore also caught by ReaderJobHandleError.
            FSharpAsync<Unit> computation = DefaultAsyncBuilder.Delay<Unit>(new ReaderJobRun(@this,
                cycleTicker, occurrenceTicker));
            // TryWith covers the whole run, including the final Complete call. An error anywhere
            // leads to Fail instead of Complete, and the job itself then finishes normally.
            return AsyncPrimitives.MakeAsync<Unit>(new ReaderJobTryWith(@this, span, computation));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobUseCancel : FSharpFunc<IDisposable, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Activity span;

        public override FSharpAsync<Unit> Invoke(IDisposable a)
        {
            // Nests the cancellation handle's Using inside the span's Using, so the handle is
            // released before the span.
            return DefaultAsyncBuilder.Using<IDisposable, Unit>(a, new ReaderJobBody(@this, span));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobBindCancel : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Activity span;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<IDisposable> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for the cancellation handle before the body, and therefore the tickers and the
            // insight query, starts.
            return AsyncPrimitives.Bind(ctxt, computation, new ReaderJobUseCancel(@this, span));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobWithSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Registers the cancellation handle under the task name "Static analysis reader job" once
        /// the span exists.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Activity span)
        {
            FSharpAsync<IDisposable> computation = @this.onCancelAsync("Static analysis reader job");
            return AsyncPrimitives.MakeAsync<Unit>(new ReaderJobBindCancel(@this, span, computation));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobHandleError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Activity span;

        /// <summary>
        /// Handles every exception that reaches it. It records the exception on the span, passes it
        /// to Fail, and returns Some(Zero). That supplies an empty continuation, so nothing
        /// propagates to the code awaiting the job. Returning None would re-raise the exception
        /// instead.
        /// </summary>
        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
        {
            OTelExtensions.RecordException(span, ex);
            @this.Fail(ex);
            return FSharpOption<FSharpAsync<Unit>>.Some(DefaultAsyncBuilder.Zero());
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Activity span;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Protects the delayed run with ReaderJobHandleError as its exception handler.
            return AsyncPrimitives.TryWith(ctxt, computation, new ReaderJobHandleError(@this, span));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobOnImmediateInsights : FSharpFunc<ImmutableArray<StaticAnalysisResult>, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        /// <summary>
        /// Receives the whole insight array at once. Nothing is added to the view model until the
        /// query has delivered all of it.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(ImmutableArray<StaticAnalysisResult> immediateInsights)
        {
            // Awaits UIThreadExtensions.switchToUI before the results are processed. The insights are then
            // added only after this step has finished.
            FSharpAsync<Unit> part1 = UIThreadExtensions.switchToUI();
            // The switch step, the insight loop, the refreshes and Complete all run in that order,
            // with tickers and insights carried forward through ReaderJobBindSwitch.
            return AsyncPrimitives.MakeAsync<Unit>(new ReaderJobBindSwitch(@this, cycleTicker, occurrenceTicker,
                immediateInsights, part1));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobAddInsight : FSharpFunc<StaticAnalysisResult, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        /// <summary>
        /// Loop body for one insight. It adds the insight, yields at Background priority when
        /// cycleTicker.IsNext returns true, and then runs RefreshOnOccurrence. For example, with 30
        /// insights and IsNext true on the 10th and 20th, the loop yields exactly twice.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(StaticAnalysisResult insight)
        {
            // The insight is added before any yield, so each one is already in the view model
            // whether or not a yield or refresh follows it.
            @this.addStaticAnalysisResult(insight);
            FSharpAsync<Unit> part1;
            if (!cycleTicker.IsNext())
            {
                part1 = DefaultAsyncBuilder.Zero();
            }
            else
            {
                // WPF's Background priority ranks below input and rendering. cycleUI is awaited at
                // that level, and YieldOnCycle discards its result.
                FSharpAsync<Unit> part2 = UIThreadExtensions.cycleUI(DispatcherPriority.Background);
                part1 = AsyncPrimitives.MakeAsync<Unit>(new YieldOnCycle(part2));
            }

            // The Delay matters. Without it, occurrenceTicker.IsNext would be checked while this
            // step is being built, before the cycle yield, instead of after it.
            FSharpAsync<Unit> part3 =
                DefaultAsyncBuilder.Delay<Unit>(new RefreshOnOccurrence(@this, occurrenceTicker));
            // Runs part1 (a yield or nothing) and then, through AddInsightContinue, the delayed
            // refresh step.
            return AsyncPrimitives.MakeAsync<Unit>(new AddInsightSequence(part1, new AddInsightContinue(part3)));
        }
    }

    /// <summary>
    /// Continuation that ignores the loop's Unit result and returns the prebuilt final step.
    /// </summary>
    [Serializable]
    internal sealed class ReaderJobContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal ReaderJobContinue(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Runs the insight loop and then ReaderJobContinue's step. The final refresh and Complete
    /// therefore start only after every insight has been added.
    /// </summary>
    [Serializable]
    internal sealed class ReaderJobInsightsThenComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal ReaderJobInsightsThenComplete(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobProcessInsights : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        public ImmutableArray<StaticAnalysisResult> immediateInsights;

        /// <summary>
        /// For runs ReaderJobAddInsight over the array in order, one insight at a time. With an
        /// empty array the loop does nothing and the job goes straight to RefreshAndComplete, so
        /// Complete is still called.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg13)
        {
            FSharpAsync<Unit>
                computation = DefaultAsyncBuilder.For<StaticAnalysisResult>(immediateInsights,
                    new ReaderJobAddInsight(
                        @this, cycleTicker, occurrenceTicker));
            // Delayed so the final NotifyOccurrenceCounts call happens after the last insight, not
            // while the chain is being assembled.
            FSharpAsync<Unit> computation2 =
                DefaultAsyncBuilder.Delay<Unit>(new RefreshAndComplete(@this));
            return AsyncPrimitives.MakeAsync<Unit>(new ReaderJobInsightsThenComplete(computation,
                new ReaderJobContinue(computation2)));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobBindSwitch : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        public ImmutableArray<StaticAnalysisResult> immediateInsights;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        /// <summary>
        /// Waits for the switchToUI step, then starts processing the insights with the tickers
        /// captured when the job began.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation,
                new ReaderJobProcessInsights(@this, cycleTicker, occurrenceTicker, immediateInsights));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobBindImmediateInsights : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ImmutableArray<StaticAnalysisResult>> computation;

        /// <summary>
        /// Awaits the insight query and hands its array to ReaderJobOnImmediateInsights.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation,
                new ReaderJobOnImmediateInsights(@this, cycleTicker, occurrenceTicker));
        }
    }

    [Serializable]
    internal sealed partial class ReaderJobRun : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker cycleTicker;

        public Ticker occurrenceTicker;

        /// <summary>
        /// Reads the view model's immediateInsightsAsync when the run starts, not when the job is
        /// built.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<ImmutableArray<StaticAnalysisResult>>
                computation = @this.immediateInsightsAsync;
            return AsyncPrimitives.MakeAsync<Unit>(new ReaderJobBindImmediateInsights(@this, cycleTicker,
                occurrenceTicker, computation));
        }
    }

    /// <summary>
    /// Returns the prebuilt refresh step after the optional yield; the Unit argument is ignored.
    /// </summary>
    [Serializable]
    internal sealed class AddInsightContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal AddInsightContinue(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Sequences the optional yield and the refresh step for one insight.
    /// </summary>
    [Serializable]
    internal sealed class AddInsightSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal AddInsightSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    /// <summary>
    /// Stateless final step that completes with Unit. It is shared through Instance.
    /// </summary>
    [Serializable]
    internal sealed class YieldSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal YieldSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly YieldSuccess Instance = new YieldSuccess();
    }

    /// <summary>
    /// Discards the result of the cycle step and finishes through YieldSuccess.
    /// </summary>
    [Serializable]
    internal sealed class YieldThen : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal YieldThen()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg15)
        {
            return AsyncPrimitives.MakeAsync<Unit>(YieldSuccess.Instance);
        }

        internal static readonly YieldThen Instance = new YieldThen();
    }

    /// <summary>
    /// Awaits the cycleUI step and then YieldThen. Together the three Yield classes turn a
    /// dispatcher cycle into one Unit step of the insight loop.
    /// </summary>
    [Serializable]
    internal sealed class YieldOnCycle : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal YieldOnCycle(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, YieldThen.Instance);
        }
    }

    [Serializable]
    internal sealed partial class RefreshOnOccurrence : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public Ticker occurrenceTicker;

        /// <summary>
        /// When the gate is closed, the step returns Zero, so the loop moves straight to the next
        /// insight with no notification and no yield.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The intermediate refresh runs at most once per second. Without this gate,
            // StaticAnalysis.NotifyOccurrenceCounts would be called for every insight.
            if (occurrenceTicker.IsNext())
            {
                // StaticAnalysis.NotifyOccurrenceCounts is called on the view model before the background yield, so
                // the refresh is queued before control goes back to the dispatcher.
                global::af.ae.StaticAnalysis.NotifyOccurrenceCounts(@this, null);
                FSharpAsync<Unit> computation = UIThreadExtensions.cycleUI(DispatcherPriority.Background);
                // RefreshYield and RefreshThen turn the awaited cycle into a plain Unit result.
                return AsyncPrimitives.MakeAsync<Unit>(new RefreshYield(computation));
            }

            return DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Stateless step that completes with Unit and is shared through Instance.
    /// </summary>
    [Serializable]
    internal sealed class RefreshSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal RefreshSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly RefreshSuccess Instance = new RefreshSuccess();
    }

    /// <summary>
    /// Discards the cycle result and finishes through RefreshSuccess.
    /// </summary>
    [Serializable]
    internal sealed class RefreshThen : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal RefreshThen()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg16)
        {
            return AsyncPrimitives.MakeAsync<Unit>(RefreshSuccess.Instance);
        }

        internal static readonly RefreshThen Instance = new RefreshThen();
    }

    /// <summary>
    /// Awaits the refresh cycle and then RefreshThen.
    /// </summary>
    [Serializable]
    internal sealed class RefreshYield : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal RefreshYield(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, RefreshThen.Instance);
        }
    }

    [Serializable]
    internal sealed partial class RefreshAndComplete : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The final StaticAnalysis.NotifyOccurrenceCounts runs unconditionally, whatever state the occurrence
            // ticker is in. This ensures the last insights are shown even if fewer than 1 s has
            // passed since the previous refresh.
            global::af.ae.StaticAnalysis.NotifyOccurrenceCounts(@this, null);
            // Complete is chained after this awaited cycleUI step, so the analysis is marked
            // complete only after the final refresh has been requested and the cycle has returned.
            FSharpAsync<Unit> computation = UIThreadExtensions.cycleUI(DispatcherPriority.Background);
            return AsyncPrimitives.MakeAsync<Unit>(new CompleteAfterYield(@this, computation));
        }
    }

    [Serializable]
    internal sealed partial class CompleteAnalysis : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectStaticAnalysisViewModel @this;

        /// <summary>
        /// Last step of a successful reader job. It is never reached after an exception, because
        /// ReaderJobHandleError replaces the rest of the run with Zero.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg17)
        {
            @this.Complete();
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class CompleteAfterYield : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public ObjectStaticAnalysisViewModel @this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new CompleteAnalysis(@this));
        }
    }

    /// <summary>
    /// Adapts a reader job into an operation starter. Given the OperationViewModel, it returns a
    /// delayed workflow that titles the operation and then awaits the job.
    /// </summary>
    [Serializable]
    internal sealed class ImmediateInsightsOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
    {
        public FSharpAsync<Unit> analysisReaderJob;

        [DebuggerNonUserCode]
        internal ImmediateInsightsOperation(FSharpAsync<Unit> analysisReaderJob)
        {
            this.analysisReaderJob = analysisReaderJob;
        }

        public override FSharpAsync<Unit> Invoke(OperationViewModel op)
        {
            return DefaultAsyncBuilder.Delay<Unit>(new ImmediateInsightsOperationBody(analysisReaderJob, op));
        }
    }

    [Serializable]
    internal sealed class ImmediateInsightsOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public FSharpAsync<Unit> analysisReaderJob;

        public OperationViewModel op;

        [DebuggerNonUserCode]
        internal ImmediateInsightsOperationBody(FSharpAsync<Unit> analysisReaderJob, OperationViewModel op)
        {
            this.analysisReaderJob = analysisReaderJob;
            this.op = op;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // Because of the Delay in ImmediateInsightsOperation, the title is set when the
            // operation's workflow starts running, not when the starter is called.
            op.Title = "Static analysis (immediate insights)";
            return AsyncPrimitives.MakeAsync<Unit>(new OperationRunReaderJob(analysisReaderJob));
        }
    }

    /// <summary>
    /// Stateless step that completes the operation with Unit.
    /// </summary>
    [Serializable]
    internal sealed class OperationSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal OperationSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly OperationSuccess Instance = new OperationSuccess();
    }

    /// <summary>
    /// Discards the reader job's Unit and finishes through OperationSuccess.
    /// </summary>
    [Serializable]
    internal sealed class OperationThen : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal OperationThen()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg19)
        {
            return AsyncPrimitives.MakeAsync<Unit>(OperationSuccess.Instance);
        }

        internal static readonly OperationThen Instance = new OperationThen();
    }

    [Serializable]
    internal sealed class OperationRunReaderJob : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> analysisReaderJob;

        [DebuggerNonUserCode]
        internal OperationRunReaderJob(FSharpAsync<Unit> analysisReaderJob)
        {
            this.analysisReaderJob = analysisReaderJob;
        }

        /// <summary>
        /// Awaits the reader job, then completes with Unit. Errors raised inside the job are
        /// already handled there by ReaderJobHandleError.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, analysisReaderJob, OperationThen.Instance);
        }
    }

    [Serializable]
    internal sealed partial class GetDeclarationReference : FSharpFunc<Unit, FSharpAsync<FSharpOption<DeclarationReference>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// Prefers the reference the workspace already knows and returns it without awaiting. Only
        /// when TryDeclarationReference gives None (null) does it ask the active graph service to
        /// resolve the key asynchronously.
        /// </summary>
        public override FSharpAsync<FSharpOption<DeclarationReference>> Invoke(Unit unitVar)
        {
            FSharpOption<DeclarationReference>
                fSharpOption = @this.workspace.TryDeclarationReference(@this.key);
            if (fSharpOption == null)
            {
                // ActiveGraphService.Value is read only on this branch. When the workspace already
                // knows the reference, the active graph service is not touched.
                return CodeGraphServiceExtensions.DeclarationOfKeyAsync(@this.workspace.ActiveGraphService.Value,
                    @this.key, @this.workspace.Symbols);
            }

            DeclarationReference item = fSharpOption.Value;
            FSharpOption<DeclarationReference> value = FSharpOption<DeclarationReference>.Some(item);
            return AsyncPrimitives.MakeAsync<FSharpOption<DeclarationReference>>(new DeclarationReferenceReturn(value));
        }
    }

    /// <summary>
    /// Completes at once with the reference found in the workspace.
    /// </summary>
    [Serializable]
    internal sealed class DeclarationReferenceReturn : FSharpFunc<AsyncActivation<FSharpOption<DeclarationReference>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<DeclarationReference> value;

        [DebuggerNonUserCode]
        internal DeclarationReferenceReturn(FSharpOption<DeclarationReference> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<DeclarationReference>> ctxt)
        {
            return AsyncActivation<FSharpOption<DeclarationReference>>.Success(ctxt, value);
        }
    }

    [Serializable]
    internal sealed partial class GetDeclarationNodeId : FSharpFunc<Unit, FSharpAsync<FSharpOption<int>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// The graph service is captured before the reference is awaited. The later node-id lookup
        /// therefore uses the service that was active when this workflow started.
        /// </summary>
        public override FSharpAsync<FSharpOption<int>> Invoke(Unit unitVar)
        {
            ICodeGraphService service = @this.workspace.ActiveGraphService.Value;
            FSharpAsync<FSharpOption<DeclarationReference>> computation = @this.getDeclarationRefAsync;
            return AsyncPrimitives.MakeAsync<FSharpOption<int>>(new DeclarationNodeIdBind(@this, service, computation));
        }
    }

    [Serializable]
    internal sealed partial class DeclarationNodeIdFromReference : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<FSharpOption<int>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DeclarationStaticAnalysisViewModel @this;

        public ICodeGraphService service;

        public override FSharpAsync<FSharpOption<int>> Invoke(FSharpOption<DeclarationReference> _arg20)
        {
            // No reference means no node id. The step returns None without consulting the graph.
            if (_arg20 == null)
            {
                FSharpOption<int> fSharpOption = null;
                return AsyncPrimitives.MakeAsync<FSharpOption<int>>(new NoDeclarationNodeId(fSharpOption));
            }

            DeclarationReference key = _arg20.Value;
            FSharpValueOption<int> fSharpValueOption = CodeGraphServiceExtensions.TryGetNodeId(service,
                key, @this.workspace.Symbols);
            // ValueOption tag 1 is ValueSome. Any other tag (ValueNone) means the graph has no
            // node for this reference, and the result is again None.
            if (fSharpValueOption.Tag != 1)
            {
                FSharpOption<int> fSharpOption = null;
                return AsyncPrimitives.MakeAsync<FSharpOption<int>>(new UnresolvedDeclarationNodeId(fSharpOption));
            }

            // For example, if TryGetNodeId returns ValueSome 42, the workflow completes with Some
            // 42.
            int item = fSharpValueOption.Item;
            FSharpOption<int> value = FSharpOption<int>.Some(item);
            return AsyncPrimitives.MakeAsync<FSharpOption<int>>(new DeclarationNodeIdReturn(value));
        }
    }

    [Serializable]
    internal sealed partial class DeclarationNodeIdBind : FSharpFunc<AsyncActivation<FSharpOption<int>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DeclarationStaticAnalysisViewModel @this;

        public ICodeGraphService service;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<int>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new DeclarationNodeIdFromReference(@this, service));
        }
    }

    /// <summary>
    /// Used when there is no declaration reference. It completes with the None it holds.
    /// </summary>
    [Serializable]
    internal sealed class NoDeclarationNodeId : FSharpFunc<AsyncActivation<FSharpOption<int>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<int> value;

        [DebuggerNonUserCode]
        internal NoDeclarationNodeId(FSharpOption<int> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<int>> ctxt)
        {
            return AsyncActivation<FSharpOption<int>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Used when a reference exists but maps to no graph node. It also yields None, so callers
    /// cannot tell this case from a missing reference.
    /// </summary>
    [Serializable]
    internal sealed class UnresolvedDeclarationNodeId : FSharpFunc<AsyncActivation<FSharpOption<int>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<int> value;

        [DebuggerNonUserCode]
        internal UnresolvedDeclarationNodeId(FSharpOption<int> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<int>> ctxt)
        {
            return AsyncActivation<FSharpOption<int>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Completes with the Some node id built by DeclarationNodeIdFromReference.
    /// </summary>
    [Serializable]
    internal sealed class DeclarationNodeIdReturn : FSharpFunc<AsyncActivation<FSharpOption<int>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpOption<int> value;

        [DebuggerNonUserCode]
        internal DeclarationNodeIdReturn(FSharpOption<int> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpOption<int>> ctxt)
        {
            return AsyncActivation<FSharpOption<int>>.Success(ctxt, value);
        }
    }

    [Serializable]
    internal sealed class DeclarationPathFromReference : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<object>>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal DeclarationPathFromReference(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// A missing reference completes with null through NoDeclarationPath. Otherwise the
        /// workspace is cast to IMemoryUnsafeWorkspaceService, which throws InvalidCastException if
        /// it does not implement that interface, and the GetDeclarationPathUiAsync result is
        /// returned as is.
        /// </summary>
        public override FSharpAsync<object> Invoke(FSharpOption<DeclarationReference> _arg21)
        {
            if (_arg21 == null)
            {
                return AsyncPrimitives.MakeAsync<object>(NoDeclarationPath.Instance);
            }

            FSharpOption<DeclarationReference> fSharpOption = _arg21;
            DeclarationReference item = fSharpOption.Value;
            return ((IMemoryUnsafeWorkspaceService)@_.workspace).GetDeclarationPathUiAsync(item, null,
                FSharpOption<bool>.Some(true));
        }
    }

    [Serializable]
    internal sealed class DeclarationPathBind : FSharpFunc<AsyncActivation<object>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        [DebuggerNonUserCode]
        internal DeclarationPathBind(DeclarationStaticAnalysisViewModel @_,
            FSharpAsync<FSharpOption<DeclarationReference>> computation)
        {
            this.@_ = @_;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
        {
            // Awaits the declaration reference and continues with DeclarationPathFromReference.
            return AsyncPrimitives.Bind(ctxt, computation, new DeclarationPathFromReference(@_));
        }
    }

    [Serializable]
    internal sealed class GetDeclarationPath : FSharpFunc<Unit, FSharpAsync<object>>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal GetDeclarationPath(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Reads getDeclarationRefAsync when a path is requested and binds it to the path lookup.
        /// </summary>
        public override FSharpAsync<object> Invoke(Unit unitVar)
        {
            FSharpAsync<FSharpOption<DeclarationReference>>
                computation = @_.getDeclarationRefAsync;
            return AsyncPrimitives.MakeAsync<object>(new DeclarationPathBind(@_, computation));
        }
    }

    /// <summary>
    /// Stateless step that completes the path workflow with null.
    /// </summary>
    [Serializable]
    internal sealed class NoDeclarationPath : FSharpFunc<AsyncActivation<object>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal NoDeclarationPath()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<object> ctxt)
        {
            return AsyncActivation<object>.Success(ctxt, null);
        }

        internal static readonly NoDeclarationPath Instance = new NoDeclarationPath();
    }

    /// <summary>
    /// Sort key selector returning SortOrder. SortOrderSelector2, SortOrderSelector3 and
    /// SortOrderSelector4 are identical, and each has its own shared Instance.
    /// </summary>
    [Serializable]
    internal sealed class SortOrderSelector : FSharpFunc<StaticAnalysisResultViewModel, int>
    {
        [DebuggerNonUserCode]
        internal SortOrderSelector()
        {
        }

        public override int Invoke(StaticAnalysisResultViewModel _arg22)
        {
            return _arg22.SortOrder;
        }

        internal static readonly SortOrderSelector Instance = new SortOrderSelector();
    }

    [Serializable]
    internal sealed class SortOrderSelector2 : FSharpFunc<StaticAnalysisResultViewModel, int>
    {
        [DebuggerNonUserCode]
        internal SortOrderSelector2()
        {
        }

        public override int Invoke(StaticAnalysisResultViewModel _arg23)
        {
            return _arg23.SortOrder;
        }

        internal static readonly SortOrderSelector2 Instance = new SortOrderSelector2();
    }

    [Serializable]
    internal sealed class SortOrderSelector3 : FSharpFunc<StaticAnalysisResultViewModel, int>
    {
        [DebuggerNonUserCode]
        internal SortOrderSelector3()
        {
        }

        public override int Invoke(StaticAnalysisResultViewModel _arg24)
        {
            return _arg24.SortOrder;
        }

        internal static readonly SortOrderSelector3 Instance = new SortOrderSelector3();
    }

    /// <summary>
    /// Chooser over result view models. It keeps only RIMD entries whose RimdPlus equals the RIMD
    /// value TryRimd reads from the dispatch label, compared with F# generic equality. Any other
    /// view model type, or a different RimdPlus, gives None (null).
    /// </summary>
    [Serializable]
    internal sealed class RimdForDispatch : FSharpFunc<StaticAnalysisResultViewModel,
        FSharpOption<RimdStaticAnalysisViewModel>>
    {
        public NodeLabel dispatch;

        [DebuggerNonUserCode]
        internal RimdForDispatch(NodeLabel dispatch)
        {
            this.dispatch = dispatch;
        }

        public override FSharpOption<RimdStaticAnalysisViewModel> Invoke(
            StaticAnalysisResultViewModel x)
        {
            if (x is RimdStaticAnalysisViewModel rimdStaticAnalysisViewModel)
            {
                RimdPlus rimdPlus = rimdStaticAnalysisViewModel.RimdPlus;
                // The dispatch label is classified again for every element the chooser is applied
                // to.
                FSharpValueOption<RimdPlus> fSharpValueOption =
                    NodeLabelClassificationExtensions.TryRimd(dispatch);
                RimdPlus y = fSharpValueOption.Value;
                if (rimdPlus.Equals(y, LanguagePrimitives.GenericEqualityComparer))
                {
                    return FSharpOption<RimdStaticAnalysisViewModel>.Some(rimdStaticAnalysisViewModel);
                }
            }
            return null;
        }
    }

    [Serializable]
    internal sealed class SortOrderSelector4 : FSharpFunc<StaticAnalysisResultViewModel, int>
    {
        [DebuggerNonUserCode]
        internal SortOrderSelector4()
        {
        }

        public override int Invoke(StaticAnalysisResultViewModel _arg25)
        {
            return _arg25.SortOrder;
        }

        internal static readonly SortOrderSelector4 Instance = new SortOrderSelector4();
    }

    [Serializable]
    internal sealed class CanShowProceduralGraph<T> : FSharpFunc<T, bool>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal CanShowProceduralGraph(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Enables the command when an active graph service exists. If reading ActiveGraphService
        /// throws, the command is disabled instead of the exception reaching the command system.
        /// </summary>
        public override bool Invoke(T _arg26)
        {
            try
            {
                return @_.workspace.ActiveGraphService != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    [Serializable]
    internal sealed class ShowProceduralGraph : FSharpFunc<object, Unit>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal ShowProceduralGraph(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Takes the direction from a FlowDirection argument when one is given, and otherwise from
        /// the keyboard: Shift held gives Inbound, no Shift gives Outbound. For example, a click
        /// that passes null while Shift is down opens the inbound graph.
        /// </summary>
        public override Unit Invoke(object arg)
        {
            FlowDirection value;
            if (arg is FlowDirection direction)
            {
                value = direction;
            }
            else
            {
                ModifierKeys modifierKeys = Keyboard.Modifiers;
                // Masking with Shift ignores other modifiers, so Ctrl+Shift also counts as Shift
                // held.
                var flag = (modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift;
                value = (flag ? FlowDirection.Inbound : FlowDirection.Outbound);
            }
            FlowDirection flowDirection = value;
            ICodeGraphService value2 = @_.workspace.ActiveGraphService.Value;
            // The node id is looked up directly from the declaration key, without waiting for a
            // DeclarationReference, and the dialog opens synchronously.
            FSharpValueOption<int> fSharpValueOption = CodeGraphServiceExtensions.TryGetNodeId(value2,
                @_.key, @_.workspace.Symbols);
            int ruleSetNode = fSharpValueOption.Value;
            @_.workspace.WorkspaceDialogService.ProceduralGraphWindow(ruleSetNode, flowDirection, null);
            return null;
        }
    }

    [Serializable]
    internal sealed class CanShowFlows<T> : FSharpFunc<T, bool>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal CanShowFlows(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Same test as CanShowProceduralGraph but without the try/catch, so an exception from
        /// ActiveGraphService reaches the caller.
        /// </summary>
        public override bool Invoke(T _arg27)
        {
            return @_.workspace.ActiveGraphService != null;
        }
    }

    [Serializable]
    internal sealed class ShowFlows : FSharpFunc<object, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @_;

        [DebuggerNonUserCode]
        internal ShowFlows(DeclarationStaticAnalysisViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Delays the work, so getDeclarationRefAsync is read only when the returned workflow runs.
        /// The chain is ShowFlowsRun, then ShowFlowsBind, then ShowFlowsForReference.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(object arg)
        {
            return DefaultAsyncBuilder.Delay<Unit>(new ShowFlowsRun(@_, arg));
        }
    }

    [Serializable]
    internal sealed class ShowFlowsForReference : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @_;

        public object arg;

        [DebuggerNonUserCode]
        internal ShowFlowsForReference(DeclarationStaticAnalysisViewModel @_, object arg)
        {
            this.@_ = @_;
            this.arg = arg;
        }

        public override FSharpAsync<Unit> Invoke(FSharpOption<DeclarationReference> _arg28)
        {
            // With no resolvable reference, nothing is opened and no message is shown.
            if (_arg28 == null)
            {
                return DefaultAsyncBuilder.Zero();
            }

            FSharpOption<DeclarationReference> fSharpOption = _arg28;
            DeclarationReference item = fSharpOption.Value;
            FlowDirection value;
            // Direction rules, in order: an explicit FlowDirection, then the type of a filter-mode
            // argument, then the Shift key. For example, an OutboundFlowFilterMode argument gives
            // Outbound with that mode, while FlowDirection.Outbound gives Outbound with mode None.
            if (arg is FlowDirection direction)
            {
                value = direction;
            }
            else if (arg is InboundFlowFilterMode)
            {
                value = FlowDirection.Inbound;
            }
            else if (arg is OutboundFlowFilterMode)
            {
                value = FlowDirection.Outbound;
            }
            else
            {
                // The keyboard is read after the reference has been awaited, so if resolution is
                // slow, the Shift state at that later moment decides.
                ModifierKeys modifierKeys = Keyboard.Modifiers;
                var flag = (modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift;
                value = (flag ? FlowDirection.Inbound : FlowDirection.Outbound);
            }
            FlowScenario flows;
            switch (value)
            {
                case FlowDirection.Inbound:
                    {
                        DeclarationReference filter = item;
                        // The mode is Some only when arg itself is an InboundFlowFilterMode. A
                        // FlowDirection or null argument leaves it None.
                        FSharpValueOption<InboundFlowFilterMode> fSharpValueOption =
                            TypeOperations.tryCastAs<InboundFlowFilterMode>(arg);
                        FSharpOption<InboundFlowFilterMode> mode;
                        if (fSharpValueOption.Tag != 1)
                        {
                            mode = null;
                        }
                        else
                        {
                            InboundFlowFilterMode item2 = fSharpValueOption.Item;
                            mode = FSharpOption<InboundFlowFilterMode>.Some(item2);
                        }
                        flows = FlowScenario.NewInboundFlows(filter, mode);
                        break;
                    }
                case FlowDirection.Outbound:
                    {
                        DeclarationReference filter = item;
                        // Mirrors the inbound case: the mode is Some only for an
                        // OutboundFlowFilterMode argument.
                        FSharpValueOption<OutboundFlowFilterMode> fSharpValueOption =
                            TypeOperations.tryCastAs<OutboundFlowFilterMode>(arg);
                        FSharpOption<OutboundFlowFilterMode> mode;
                        if (fSharpValueOption.Tag != 1)
                        {
                            mode = null;
                        }
                        else
                        {
                            OutboundFlowFilterMode item2 = fSharpValueOption.Item;
                            mode = FSharpOption<OutboundFlowFilterMode>.Some(item2);
                        }
                        flows = FlowScenario.NewOutboundFlows(filter, mode);
                        break;
                    }
                // Any FlowDirection value other than Inbound or Outbound ends this step with a
                // MatchFailureException.
                default:
                    throw new MatchFailureException(
                        "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.StaticAnalysis.fs",
                        562, 30);
            }
            @_.workspace.WorkspaceDialogService.FlowsWindow(new FlowOptions(flows, null));
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed class ShowFlowsBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @_;

        public object arg;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        [DebuggerNonUserCode]
        internal ShowFlowsBind(DeclarationStaticAnalysisViewModel @_, object arg,
            FSharpAsync<FSharpOption<DeclarationReference>> computation)
        {
            this.@_ = @_;
            this.arg = arg;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the declaration reference, then decides the direction and opens the flows
            // window.
            return AsyncPrimitives.Bind(ctxt, computation, new ShowFlowsForReference(@_, arg));
        }
    }

    [Serializable]
    internal sealed class ShowFlowsRun : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @_;

        public object arg;

        [DebuggerNonUserCode]
        internal ShowFlowsRun(DeclarationStaticAnalysisViewModel @_, object arg)
        {
            this.@_ = @_;
            this.arg = arg;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<FSharpOption<DeclarationReference>>
                computation = @_.getDeclarationRefAsync;
            return AsyncPrimitives.MakeAsync<Unit>(new ShowFlowsBind(@_, arg, computation));
        }
    }

    [Serializable]
    internal sealed partial class CanShowCommitDetails<T> : FSharpFunc<T, bool>
    {
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// While the object's analysis is Pending, the command stays enabled whatever commitResult
        /// holds. Once the analysis has left Pending, it is enabled only when a commit result has
        /// been recorded.
        /// </summary>
        public override bool Invoke(T _arg29)
        {
            ObjectStaticAnalysisViewModel objectAnalysis = @this.objectAnalysis;
            if (objectAnalysis.status == StaticAnalysisStatus.Pending)
            {
                return true;
            }
            return @this.commitResult != null;
        }
    }

    [Serializable]
    internal sealed partial class ShowCommitDetails<T> : FSharpFunc<T, Unit>
    {
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// Starts a tracked operation running CommitDetailsOperation and returns at once. The
        /// returned OperationViewModel is not kept.
        /// </summary>
        public override Unit Invoke(T _arg30)
        {
            FSharpFunc<OperationViewModel, FSharpAsync<Unit>> start0 =
                new CommitDetailsOperation(@this);
            OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(@this.workspace.Operations,
                start0,
                @this.workspace.Application.Logger, null, null, null);
            return null;
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public override FSharpAsync<Unit> Invoke(OperationViewModel viewModel)
        {
            return DefaultAsyncBuilder.Delay<Unit>(new CommitDetailsOperationBody(@this, viewModel));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public OperationViewModel viewModel;

        /// <summary>
        /// Sets the general title, then reads the cancellation token of the running operation
        /// workflow so the later commit search runs under that token.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            viewModel.GeneralTitle = "Find commit details";
            FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync<Unit>(new CommitDetailsBindToken(@this, viewModel, cancellationToken));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsWithToken : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public OperationViewModel viewModel;

        /// <summary>
        /// Resolves the object symbol and the declaration's graph node id from the key, then asks
        /// the graph for that node's DeclarationReference. The token is carried unchanged to
        /// FindCommitsAsync.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(CancellationToken cancellationToken)
        {
            ICodeGraphService value = @this.workspace.ActiveGraphService.Value;
            int objectSymbol =
                @this.workspace.Symbols.ContextFreeObjectSymbol(@this.key.ObjectReference);
            FSharpValueOption<int> fSharpValueOption = CodeGraphServiceExtensions.TryGetNodeId(value,
                @this.key, @this.workspace.Symbols);
            int declNodeId = fSharpValueOption.Value;
            FSharpAsync<FSharpOption<DeclarationReference>> computation =
                CodeGraphServiceExtensions.DeclarationOfNodeAsync(value, declNodeId,
                    @this.workspace.Symbols);
            return AsyncPrimitives.MakeAsync<Unit>(new CommitDetailsBindReference(@this, viewModel, cancellationToken,
                value, objectSymbol, declNodeId, computation));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsBindToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public OperationViewModel viewModel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<CancellationToken> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the ambient cancellation token before any graph work begins.
            return AsyncPrimitives.Bind(ctxt, computation, new CommitDetailsWithToken(@this, viewModel));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsForReference
        : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public OperationViewModel viewModel;

        public CancellationToken cancellationToken;

        public ICodeGraphService service;

        public int objectSymbol;

        public int declNodeId;

        public override FSharpAsync<Unit> Invoke(FSharpOption<DeclarationReference> _arg32)
        {
            // Unresolved reference: shows a warning notification that lasts 3 seconds and ends the
            // operation with no telemetry and no window.
            if (_arg32 == null)
            {
                NotificationViewModel
                    notification = NotificationViewModelMapExtensions.WarningTrace(@this.workspace.Notifications,
                        "Unresolved declaration",
                        FSharpOption<string>.Some("Could not resolve declaration"), null, null,
                        FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(3.0)), null, null);
                return DefaultAsyncBuilder.Zero();
            }

            FSharpOption<DeclarationReference> fSharpOption = _arg32;
            DeclarationReference item = fSharpOption.Value;
            // Telemetry is sent only after the reference has resolved, tagged with the workspace
            // id and the object symbol.
            FeatureTelemetry.Trigger(TelemetryEventKind.OpenCommitDetailsWindow,
                FSharpOption<WorkspaceId>.Some(@this.workspace.Id),
                FSharpOption<int>.Some(objectSymbol), null);
            viewModel.Title = "Reachable nodes that perform Commit";
            // FindCommitsAsync yields a ChannelReader of node ids. FindCommitsBindCommits then
            // hands that reader to FindFlowsAsync as a data stream, so flows are computed from
            // whatever commit nodes the channel delivers.
            FSharpAsync<ChannelReader<int>> computation = service.FindCommitsAsync(declNodeId,
                FSharpOption<CancellationToken>.Some(cancellationToken));
            return AsyncPrimitives.MakeAsync<Unit>(new CommitDetailsBindCommits(@this, service, item, computation));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsBindReference
        : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public OperationViewModel viewModel;

        public CancellationToken cancellationToken;

        public ICodeGraphService service;

        public int objectSymbol;

        public int declNodeId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the DeclarationReference of the declaration node and continues with all
            // values captured so far.
            return AsyncPrimitives.Bind(ctxt, computation,
                new CommitDetailsForReference(@this, viewModel, cancellationToken, service, objectSymbol, declNodeId));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsFindFlows : FSharpFunc<ChannelReader<int>, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public ICodeGraphService service;

        public DeclarationReference declRef;

        public override FSharpAsync<Unit> Invoke(ChannelReader<int> resultsReader)
        {
            // Wraps the channel reader in DataStream and searches flows from the node ids it
            // delivers.
            FSharpAsync<FindFlowsResultSet>
                computation = CodeGraphServiceExtensions.FindFlowsAsync(service,
                    DataStream<int>.Of(resultsReader), null);
            return AsyncPrimitives.MakeAsync<Unit>(new CommitDetailsBindFlows(@this, declRef, computation));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsShowFlows : FSharpFunc<FindFlowsResultSet, FSharpAsync<Unit>>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public DeclarationReference declRef;

        /// <summary>
        /// Opens the flows window with a ReachableCommitting scenario built from the declaration
        /// and the computed result set.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(FindFlowsResultSet resultSet)
        {
            FlowOptions options = new FlowOptions(FlowScenario.NewReachableCommitting(declRef, resultSet), null);
            @this.workspace.WorkspaceDialogService.FlowsWindow(options);
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsBindFlows : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public DeclarationReference declRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FindFlowsResultSet> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new CommitDetailsShowFlows(@this, declRef));
        }
    }

    [Serializable]
    internal sealed partial class CommitDetailsBindCommits : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public DeclarationStaticAnalysisViewModel @this;

        public ICodeGraphService service;

        public DeclarationReference declRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ChannelReader<int>> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new CommitDetailsFindFlows(@this, service, declRef));
        }
    }

    [Serializable]
    internal sealed partial class CanShowRimdOverview<T> : FSharpFunc<T, bool>
    {
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// Enabled while the analysis is Pending. Afterwards it is enabled only when at least one
        /// RIMD detail exists, that is, Count above 0.
        /// </summary>
        public override bool Invoke(T _arg35)
        {
            ObjectStaticAnalysisViewModel objectAnalysis = @this.objectAnalysis;
            if (objectAnalysis.status == StaticAnalysisStatus.Pending)
            {
                return true;
            }
            return @this.rimdDetails.Count > 0;
        }
    }

    [Serializable]
    internal sealed partial class ShowRimdOverview : FSharpFunc<object, Unit>
    {
        public DeclarationStaticAnalysisViewModel @this;

        /// <summary>
        /// Records telemetry, prepares the cached window view model, applies an optional exclusive
        /// RIMD state, and shows the overview window.
        /// </summary>
        public override Unit Invoke(object arg)
        {
            int objectSymbol =
                @this.workspace.Symbols.ContextFreeObjectSymbol(@this.key.ObjectReference);
            FeatureTelemetry.Trigger(TelemetryEventKind.OpenRimdOverviewWindow,
                FSharpOption<WorkspaceId>.Some(@this.workspace.Id),
                FSharpOption<int>.Some(objectSymbol), null);
            // The window view model is created and given its default pages only on first use, then
            // cached on the declaration view model. Later openings reuse it, together with its
            // state.
            if (@this.rimdDetailsWindowViewModel == null)
            {
                @this.rimdDetailsWindowViewModel = new ProceduralRimdWindowViewModel(@this.workspace, @this,
                    @this.rimdDetails, @this.resolvePath);
                @this.rimdDetailsWindowViewModel.AddDefaultPages();
            }
            ObjectStaticAnalysisViewModel objectAnalysis = @this.objectAnalysis;
            // Allowances are refreshed on every opening once the analysis has left Pending. While
            // it is Pending they are left as they are.
            if (objectAnalysis.status != StaticAnalysisStatus.Pending)
            {
                @this.rimdDetailsWindowViewModel.UpdateRimdAllowances();
            }
            // A RimdPlus argument makes the window show that RIMD state exclusively. Any other
            // argument leaves the current selection alone.
            if (arg is RimdPlus rimdPlus)
            {
                @this.rimdDetailsWindowViewModel.SetExcusiveRimdState(rimdPlus);
            }
            // The window comes from the window service by kind. It is owned by the workspace
            // window, sized 1200 by 600, and opened modelessly with Show rather than ShowDialog.
            Window window = @this.workspace.Application.WindowService.GetWindow(PrismWindowKind.RimdOverview);
            window.Owner = @this.workspace.Window;
            window.DataContext = @this.rimdDetailsWindowViewModel;
            window.Width = 1200.0;
            window.Height = 600.0;
            window.Show();
            return null;
        }
    }

    [Serializable]
    internal sealed partial class RimdDetailFilter : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        /// <summary>
        /// Delegates the filter test to the window view model's filterObject.
        /// </summary>
        public override bool Invoke(RimdDetailViewModel vm)
        {
            return @this.filterObject(vm);
        }
    }

    [Serializable]
    internal sealed partial class RimdWindowTitleForReference : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        public FSharpRef<ProceduralRimdWindowViewModel> this0;

        public override FSharpAsync<Unit> Invoke(FSharpOption<DeclarationReference> _arg36)
        {
            // With no reference, the title is left unchanged.
            if (_arg36 != null)
            {
                FSharpOption<DeclarationReference> fSharpOption = _arg36;
                DeclarationReference item = fSharpOption.Value;
                // Awaits UIThreadExtensions.switchToUI before the title is written, so the title is set only
                // after that step has finished.
                FSharpAsync<Unit> part = UIThreadExtensions.switchToUI();
                return AsyncPrimitives.MakeAsync<Unit>(new RimdWindowTitleBindUi(@this, this0, item, part));
            }
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class RimdWindowTitleBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        public FSharpRef<ProceduralRimdWindowViewModel> this0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the declaration reference and continues with RimdWindowTitleForReference.
            return AsyncPrimitives.Bind(ctxt, computation, new RimdWindowTitleForReference(@this, this0));
        }
    }

    [Serializable]
    internal sealed partial class RimdWindowTitleRun : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        public FSharpRef<ProceduralRimdWindowViewModel> this0;

        /// <summary>
        /// Reads getDeclarationRefAsync through the window view model's decl and binds it to the
        /// title steps.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<FSharpOption<DeclarationReference>>
            computation =
            this.@this.decl.getDeclarationRefAsync;
            return AsyncPrimitives.MakeAsync<Unit>(new RimdWindowTitleBind(@this, this0, computation));
        }
    }

    [Serializable]
    internal sealed partial class RimdWindowTitleSet : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        public FSharpRef<ProceduralRimdWindowViewModel> this0;

        public DeclarationReference declRef;

        public override FSharpAsync<Unit> Invoke(Unit _arg37)
        {
            ((WindowViewModel)this0.contents).WindowTitle =
                "Table RIMD overview for " +
                DeclarationReferenceDisplayExtensions.DisplayText(declRef, this.@this.workspace.Symbols);
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class RimdWindowTitleBindUi : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ProceduralRimdWindowViewModel @this;

        public FSharpRef<ProceduralRimdWindowViewModel> this0;

        public DeclarationReference declRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the switch step, then sets the title.
            return AsyncPrimitives.Bind(ctxt, computation, new RimdWindowTitleSet(@this, this0, declRef));
        }
    }

    /// <summary>
    /// Predicate that is true when the detail has the Read flag set. HasRename, HasInsert,
    /// HasModify and HasDelete test their RimdPlus flags in the same way.
    /// </summary>
    [Serializable]
    internal sealed class HasRead : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal HasRead()
        {
        }

        public override bool Invoke(RimdDetailViewModel _arg38)
        {
            return _arg38.IsSet(RimdPlus.Read);
        }

        internal static readonly HasRead Instance = new HasRead();
    }

    [Serializable]
    internal sealed class HasRename : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal HasRename()
        {
        }

        public override bool Invoke(RimdDetailViewModel _arg39)
        {
            return _arg39.IsSet(RimdPlus.Rename);
        }

        internal static readonly HasRename Instance = new HasRename();
    }

    [Serializable]
    internal sealed class HasInsert : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal HasInsert()
        {
        }

        public override bool Invoke(RimdDetailViewModel _arg40)
        {
            return _arg40.IsSet(RimdPlus.Insert);
        }

        internal static readonly HasInsert Instance = new HasInsert();
    }

    [Serializable]
    internal sealed class HasModify : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal HasModify()
        {
        }

        public override bool Invoke(RimdDetailViewModel _arg41)
        {
            return _arg41.IsSet(RimdPlus.Modify);
        }

        internal static readonly HasModify Instance = new HasModify();
    }

    [Serializable]
    internal sealed class HasDelete : FSharpFunc<RimdDetailViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal HasDelete()
        {
        }

        public override bool Invoke(RimdDetailViewModel _arg42)
        {
            return _arg42.IsSet(RimdPlus.Delete);
        }

        internal static readonly HasDelete Instance = new HasDelete();
    }

    /// <summary>
    /// Predicate that accepts every value; the one shared Instance serves all callers of a given T.
    /// </summary>
    [Serializable]
    internal sealed class AlwaysTrue<T> : FSharpFunc<T, bool>
    {
        [DebuggerNonUserCode]
        internal AlwaysTrue()
        {
        }

        public override bool Invoke(T _arg43)
        {
            return true;
        }

        internal static readonly AlwaysTrue<T> Instance = new AlwaysTrue<T>();
    }

    /// <summary>
    /// Callback that ignores its argument and returns Unit.
    /// </summary>
    [Serializable]
    internal sealed class Ignore<T> : FSharpFunc<T, Unit>
    {
        [DebuggerNonUserCode]
        internal Ignore()
        {
        }

        public override Unit Invoke(T _arg44)
        {
            return null;
        }

        internal static readonly Ignore<T> Instance = new Ignore<T>();
    }

    /// <summary>
    /// Lazy sequence of the five Format strings of one RIMD detail, in the order delete, modify,
    /// rename, insert, read. pc holds the position and current holds the last value produced.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class RimdFormatSequence : GeneratedSequenceBase<string>
    {
        public RimdDetailViewModel @_;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int pc;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string current;

        public RimdFormatSequence(RimdDetailViewModel @_, int pc, string current)
        {
            this.@_ = @_;
            this.pc = pc;
            this.current = current;
        }

        /// <summary>
        /// Each call advances one state. pc 0, or any value not matched, yields delete's Format and
        /// moves to 1. States 1 to 4 yield modify, rename, insert and read. States 5 and 6 report
        /// the end by returning 0 with current null. A return of 1 means current holds a new
        /// element.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<string> next)
        {
            switch (pc)
            {
                case 1:
                    pc = 2;
                    // Each Format is read when its element is generated, so a change to the detail
                    // during enumeration shows up in the later elements.
                    current = @_.modify.Format;
                    return 1;
                case 2:
                    pc = 3;
                    current = @_.rename.Format;
                    return 1;
                case 3:
                    pc = 4;
                    current = @_.insert.Format;
                    return 1;
                case 4:
                    pc = 5;
                    current = @_.read.Format;
                    return 1;
                case 5:
                    pc = 6;
                    current = null;
                    return 0;
                case 6:
                    current = null;
                    return 0;
                default:
                    pc = 1;
                    current = @_.delete.Format;
                    return 1;
            }
        }

        /// <summary>
        /// Close jumps to state 6, so any further GenerateNext call reports the end.
        /// </summary>
        public override void Close()
        {
            pc = 6;
        }

        /// <summary>
        /// The sequence holds nothing that needs releasing, so no close check is requested.
        /// </summary>
        public override bool CheckClose => false;

        [DebuggerNonUserCode]
        public override string LastGenerated => current;

        /// <summary>
        /// Each enumeration starts from state 0 on a new object. Enumerating twice yields the five
        /// strings twice, each read fresh from the detail.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerator<string> GetFreshEnumerator()
        {
            return new RimdFormatSequence(@_, 0, null);
        }
    }

    [Serializable]
    internal sealed class IsNotBlank : FSharpFunc<string, bool>
    {
        [DebuggerNonUserCode]
        internal IsNotBlank()
        {
        }

        /// <summary>
        /// False for null, empty or whitespace-only text such as "" or "  ", and true for any text
        /// with a visible character.
        /// </summary>
        public override bool Invoke(string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        internal static readonly IsNotBlank Instance = new IsNotBlank();
    }

    /// <summary>
    /// Command predicate that is always enabled, whatever the argument.
    /// </summary>
    [Serializable]
    internal sealed class AlwaysEnabled<T> : FSharpFunc<T, bool>
    {
        [DebuggerNonUserCode]
        internal AlwaysEnabled()
        {
        }

        public override bool Invoke(T _arg45)
        {
            return true;
        }

        internal static readonly AlwaysEnabled<T> Instance = new AlwaysEnabled<T>();
    }

    [Serializable]
    internal sealed class ShowInvocationSites<T> : FSharpFunc<T, Unit>
    {
        public RimdDetailViewModel @_;

        [DebuggerNonUserCode]
        internal ShowInvocationSites(RimdDetailViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Starts a tracked operation running InvocationSitesOperation and discards the returned
        /// handle.
        /// </summary>
        public override Unit Invoke(T _arg46)
        {
            FSharpFunc<OperationViewModel, FSharpAsync<Unit>> start0 =
                new InvocationSitesOperation(@_);
            OperationViewModel operation = OperationsViewModelMapExtensions.StartOperation(@_.workspace.Operations, start0,
                @_.workspace.Application.Logger, null, null, null);
            return null;
        }
    }

    [Serializable]
    internal sealed class InvocationSitesOperation
        : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        [DebuggerNonUserCode]
        internal InvocationSitesOperation(RimdDetailViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Delays the body, so the title and the graph lookups happen only when the operation
        /// starts running.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(OperationViewModel viewModel)
        {
            return DefaultAsyncBuilder.Delay<Unit>(new InvocationSitesOperationBody(@_, viewModel));
        }
    }

    [Serializable]
    internal sealed class InvocationSitesOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public OperationViewModel viewModel;

        [DebuggerNonUserCode]
        internal InvocationSitesOperationBody(RimdDetailViewModel @_, OperationViewModel viewModel)
        {
            this.@_ = @_;
            this.viewModel = viewModel;
        }

        /// <summary>
        /// Sets the title, reads the active graph service and its index, and finds the origin node
        /// id for the detail's declaration key. It then asks the graph for that node's
        /// DeclarationReference, carrying the service, index and origin id forward for the search.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            viewModel.GeneralTitle = "Find RIMD invocation sites";
            ICodeGraphService value = @_.workspace.ActiveGraphService.Value;
            WorkspaceCodeGraphIndex valueOrDefault = value.GraphIndex.Value;
            FSharpValueOption<int> fSharpValueOption = CodeGraphServiceExtensions.TryGetNodeId(value,
                @_.decl.key, @_.workspace.Symbols);
            int originNodeId = fSharpValueOption.Value;
            FSharpAsync<FSharpOption<DeclarationReference>>
                computation = CodeGraphServiceExtensions.DeclarationOfNodeAsync(value, originNodeId,
                    @_.workspace.Symbols);
            return AsyncPrimitives.MakeAsync<Unit>(new InvocationSitesBindReference(@_, viewModel, value, valueOrDefault,
                originNodeId, computation));
        }
    }

    [Serializable]
    internal sealed partial class InvocationSitesForReference
        : FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public OperationViewModel viewModel;

        public ICodeGraphService service;

        public WorkspaceCodeGraphIndex index;

        /// <summary>
        /// Graph node id of the declaration whose RIMD invocation sites are searched.
        /// </summary>
        public int originNodeId;

        [DebuggerNonUserCode]
        internal InvocationSitesForReference(RimdDetailViewModel @_, OperationViewModel viewModel, ICodeGraphService service,
            WorkspaceCodeGraphIndex index, int originNodeId)
        {
            this.@_ = @_;
            this.viewModel = viewModel;
            this.service = service;
            this.index = index;
            this.originNodeId = originNodeId;
        }
    }

    [Serializable]
    internal sealed class InvocationSitesBindReference
        : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public RimdDetailViewModel @_;

        public OperationViewModel viewModel;

        public ICodeGraphService service;

        public WorkspaceCodeGraphIndex index;

        public int originNodeId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<DeclarationReference>> computation;

        [DebuggerNonUserCode]
        internal InvocationSitesBindReference(RimdDetailViewModel @_, OperationViewModel viewModel, ICodeGraphService service,
            WorkspaceCodeGraphIndex index, int originNodeId,
            FSharpAsync<FSharpOption<DeclarationReference>> computation)
        {
            this.@_ = @_;
            this.viewModel = viewModel;
            this.service = service;
            this.index = index;
            this.originNodeId = originNodeId;
            this.computation = computation;
        }

        /// <summary>
        /// Awaits the origin node's DeclarationReference, then continues with
        /// InvocationSitesForReference, which holds every value captured so far.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation,
                new InvocationSitesForReference(@_, viewModel, service, index, originNodeId));
        }
    }

    [Serializable]
    internal sealed class InvocationSitesGroupResults
        : FSharpFunc<ImmutableArray<RimdingAnalysisResult>, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public ICodeGraphService service;

        public DeclarationReference declRef;

        [DebuggerNonUserCode]
        internal InvocationSitesGroupResults(RimdDetailViewModel @_, ICodeGraphService service, DeclarationReference declRef)
        {
            this.@_ = @_;
            this.service = service;
            this.declRef = declRef;
        }

        /// <summary>
        /// Groups the analysis results by invocation node, builds a description for each node, then
        /// searches flows from all of those nodes. For example, results at nodes 7, 3 and 7 give
        /// the map {3: [b], 7: [a, c]} and the id list [3, 7], because Map keys are ordered
        /// ascending.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(ImmutableArray<RimdingAnalysisResult> results)
        {
            FSharpMap<int, IEnumerable<RimdingAnalysisResult>> fSharpMap =
                MapModule.OfSeq<int, IEnumerable<RimdingAnalysisResult>>(
                    SeqModule.GroupBy<RimdingAnalysisResult, int>(ResultNode.Instance, results));
            ImmutableArray<int> invocationNodeIds;
            IEnumerable<int> collection = fSharpMap.Keys;
            invocationNodeIds = ImmutableArray.CreateRange(collection);
            // Descriptor dictionary filled by InvocationSiteDescribe and read only after every
            // node has been described.
            Dictionary<int, object> invocationNodeDescriptors = new Dictionary<int, object>();
            FSharpAsync<Unit> describeInvocations;
            IEnumerable<int> list = fSharpMap.Keys;
            // For visits the nodes one at a time, so the Dictionary is written by only one step at
            // a time.
            describeInvocations =
                DefaultAsyncBuilder.For<int>(list,
                    new InvocationSiteDescribe(@_, fSharpMap, invocationNodeDescriptors));
            FSharpAsync<Unit> computation =
                DefaultAsyncBuilder.Delay<Unit>(new InvocationSitesFindFlows(@_, service, declRef, invocationNodeIds,
                    invocationNodeDescriptors));
            // The flows search is delayed and sequenced after the descriptions, so the snapshot in
            // InvocationSitesShowFlows contains every node's descriptor. With no results, nothing
            // is described and the search still runs over an empty stream before the window opens.
            return AsyncPrimitives.MakeAsync<Unit>(new InvocationSitesSequence(describeInvocations,
                new InvocationSitesContinue(computation)));
        }
    }

    [Serializable]
    internal sealed class InvocationSitesBindResults : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public RimdDetailViewModel @_;

        public ICodeGraphService service;

        public DeclarationReference declRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<ImmutableArray<RimdingAnalysisResult>> computation;

        [DebuggerNonUserCode]
        internal InvocationSitesBindResults(RimdDetailViewModel @_, ICodeGraphService service, DeclarationReference declRef,
            FSharpAsync<ImmutableArray<RimdingAnalysisResult>> computation)
        {
            this.@_ = @_;
            this.service = service;
            this.declRef = declRef;
            this.computation = computation;
        }

        /// <summary>
        /// Awaits the RIMD analysis results, then groups them.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, new InvocationSitesGroupResults(@_, service, declRef));
        }
    }

    /// <summary>
    /// Grouping key: the graph node of a result.
    /// </summary>
    [Serializable]
    internal sealed class ResultNode : FSharpFunc<RimdingAnalysisResult, int>
    {
        [DebuggerNonUserCode]
        internal ResultNode()
        {
        }

        public override int Invoke(RimdingAnalysisResult _arg49)
        {
            return _arg49.Node;
        }

        internal static readonly ResultNode Instance = new ResultNode();
    }

    [Serializable]
    internal sealed class InvocationSiteDescribe : FSharpFunc<int, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public FSharpMap<int, IEnumerable<RimdingAnalysisResult>> groupedResults;

        public Dictionary<int, object> invocationNodeDescriptors;

        [DebuggerNonUserCode]
        internal InvocationSiteDescribe(RimdDetailViewModel @_,
            FSharpMap<int, IEnumerable<RimdingAnalysisResult>> groupedResults,
            Dictionary<int, object> invocationNodeDescriptors)
        {
            this.@_ = @_;
            this.groupedResults = groupedResults;
            this.invocationNodeDescriptors = invocationNodeDescriptors;
        }

        /// <summary>
        /// Builds a fresh RimdDetailViewModel for one node, sharing the workspace, declaration and
        /// table symbol with the origin detail. It adds the dispatch type of every result at that
        /// node, then stores the detail's Format under the node id. For example, node 7 with two
        /// results gets two AddDispatch calls before its Format is stored.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(int invocationNodeId)
        {
            RimdDetailViewModel invocationRimdDetails =
                new RimdDetailViewModel(@_.workspace, @_.decl, @_.tableSymbol);
            IEnumerable<NodeLabel> enumerable =
                SeqModule.Map<RimdingAnalysisResult, NodeLabel>(ResultDispatchType.Instance,
                    groupedResults[invocationNodeId]);
            FSharpAsync<Unit> addDispatches;
            IEnumerable<NodeLabel> list = enumerable;
            addDispatches =
                DefaultAsyncBuilder.For<NodeLabel>(list,
                    new AddDispatchLabel(
                        invocationRimdDetails));
            // Delayed, so Format is read only after every AddDispatch call for this node has run.
            FSharpAsync<Unit>
            computation = DefaultAsyncBuilder.Delay<Unit>(new StoreInvocationDescriptor(
                invocationNodeDescriptors, invocationNodeId, invocationRimdDetails));
            return AsyncPrimitives.MakeAsync<Unit>(new InvocationSiteSequence(addDispatches,
                new InvocationSiteContinue(computation)));
        }
    }

    /// <summary>
    /// Returns the prebuilt flows-search step after all nodes have been described.
    /// </summary>
    [Serializable]
    internal sealed class InvocationSitesContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal InvocationSitesContinue(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Runs the description loop and then the flows search.
    /// </summary>
    [Serializable]
    internal sealed class InvocationSitesSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal InvocationSitesSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    /// <summary>
    /// Projects a result to its dispatch type label.
    /// </summary>
    [Serializable]
    internal sealed class ResultDispatchType : FSharpFunc<RimdingAnalysisResult, NodeLabel>
    {
        [DebuggerNonUserCode]
        internal ResultDispatchType()
        {
        }

        public override NodeLabel Invoke(RimdingAnalysisResult _arg51)
        {
            return _arg51.DispatchType;
        }

        internal static readonly ResultDispatchType Instance = new ResultDispatchType();
    }

    [Serializable]
    internal sealed class AddDispatchLabel : FSharpFunc<NodeLabel, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel invocationRimdDetails;

        [DebuggerNonUserCode]
        internal AddDispatchLabel(RimdDetailViewModel invocationRimdDetails)
        {
            this.invocationRimdDetails = invocationRimdDetails;
        }

        /// <summary>
        /// Adds one dispatch label to the node's detail view model. There is no awaiting, so the
        /// step completes at once.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(NodeLabel rimdLabel)
        {
            invocationRimdDetails.AddDispatch(rimdLabel);
            return DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Returns the delayed step that stores this node's descriptor.
    /// </summary>
    [Serializable]
    internal sealed class InvocationSiteContinue : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal InvocationSiteContinue(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Runs the node's AddDispatch loop and then the step that stores its descriptor.
    /// </summary>
    [Serializable]
    internal sealed class InvocationSiteSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal InvocationSiteSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation1, part2);
        }
    }

    [Serializable]
    internal sealed class StoreInvocationDescriptor : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Dictionary<int, object> invocationNodeDescriptors;

        public int invocationNodeId;

        public RimdDetailViewModel invocationRimdDetails;

        [DebuggerNonUserCode]
        internal StoreInvocationDescriptor(Dictionary<int, object> invocationNodeDescriptors, int invocationNodeId,
            RimdDetailViewModel invocationRimdDetails)
        {
            this.invocationNodeDescriptors = invocationNodeDescriptors;
            this.invocationNodeId = invocationNodeId;
            this.invocationRimdDetails = invocationRimdDetails;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // Indexer assignment overwrites any existing entry. Each node id comes from a distinct
            // map key, so each node is stored only once.
            invocationNodeDescriptors[invocationNodeId] = invocationRimdDetails.Format;
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed class InvocationSitesFindFlows : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public ICodeGraphService service;

        public DeclarationReference declRef;

        public ImmutableArray<int> invocationNodeIds;

        public Dictionary<int, object> invocationNodeDescriptors;

        [DebuggerNonUserCode]
        internal InvocationSitesFindFlows(RimdDetailViewModel @_, ICodeGraphService service, DeclarationReference declRef,
            ImmutableArray<int> invocationNodeIds,
            Dictionary<int, object> invocationNodeDescriptors)
        {
            this.@_ = @_;
            this.service = service;
            this.declRef = declRef;
            this.invocationNodeIds = invocationNodeIds;
            this.invocationNodeDescriptors = invocationNodeDescriptors;
        }

        /// <summary>
        /// Searches flows starting from the invocation node ids, supplied in ascending key order as
        /// a data stream.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<FindFlowsResultSet>
            computation =
            CodeGraphServiceExtensions.FindFlowsAsync(service, DataStream<int>.Of(invocationNodeIds), null);
            return AsyncPrimitives.MakeAsync<Unit>(new InvocationSitesBindFlows(@_, declRef, invocationNodeDescriptors,
                computation));
        }
    }

    [Serializable]
    internal sealed class InvocationSitesShowFlows : FSharpFunc<FindFlowsResultSet, FSharpAsync<Unit>>
    {
        public RimdDetailViewModel @_;

        public DeclarationReference declRef;

        public Dictionary<int, object> invocationNodeDescriptors;

        [DebuggerNonUserCode]
        internal InvocationSitesShowFlows(RimdDetailViewModel @_, DeclarationReference declRef,
            Dictionary<int, object> invocationNodeDescriptors)
        {
            this.@_ = @_;
            this.declRef = declRef;
            this.invocationNodeDescriptors = invocationNodeDescriptors;
        }

        /// <summary>
        /// Freezes the descriptors into a read-only snapshot, so later writes to the Dictionary do
        /// not affect it. It then opens a ReachableRimding flows window for the declaration, the
        /// detail's table symbol, the flow results and those descriptors.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(FindFlowsResultSet resultSet)
        {
            FrozenDictionary<int, object> descriptors = invocationNodeDescriptors.ToFrozenDictionary();
            FlowOptions options = new FlowOptions(FlowScenario.NewReachableRimding(declRef, this.@_.tableSymbol, resultSet,
                descriptors), null);
            this.@_.workspace.WorkspaceDialogService.FlowsWindow(options);
            return DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed class InvocationSitesBindFlows
        : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public RimdDetailViewModel @_;

        public DeclarationReference declRef;

        public Dictionary<int, object> invocationNodeDescriptors;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FindFlowsResultSet> computation;

        [DebuggerNonUserCode]
        internal InvocationSitesBindFlows(RimdDetailViewModel @_, DeclarationReference declRef,
            Dictionary<int, object> invocationNodeDescriptors,
            FSharpAsync<FindFlowsResultSet> computation)
        {
            this.@_ = @_;
            this.declRef = declRef;
            this.invocationNodeDescriptors = invocationNodeDescriptors;
            this.computation = computation;
        }

        /// <summary>
        /// Awaits the flows search, then shows its results.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation,
                new InvocationSitesShowFlows(@_, declRef, invocationNodeDescriptors));
        }
    }

}
