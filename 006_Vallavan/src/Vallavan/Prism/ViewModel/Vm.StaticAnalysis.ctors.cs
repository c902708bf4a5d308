/*
 * Constructors for the closure classes that the static analysis steps are made of. Each one copies
 * its arguments into fields and does nothing else: it does no null or range checks, so a bad
 * argument only shows up when the closure later runs. The classes form families by the type of
 * their first field, @this. The ImmediateInsights, ReaderJob, Refresh and Complete classes take an
 * ObjectStaticAnalysisViewModel. The DeclarationNodeId and CommitDetails classes take a
 * DeclarationStaticAnalysisViewModel, and the RimdWindowTitle classes take a
 * ProceduralRimdWindowViewModel. Every constructor that takes an FSharpAsync computation takes it
 * last, after all the values its family's other constructors capture.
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

// The constructors of the static analysis closures (Vm.StaticAnalysis.cs): each takes the values it
// captures, in the order its fields stand.
internal static partial class StaticAnalysis
{
    partial class ImmediateInsightsQuery
    {
        /// <summary>
        /// Query, UseCancel and BindCancel capture the same three values in the same order: the
        /// view model, the extendedObjectSet integer set and the Activity span. BindCancel adds a
        /// computation after them.
        /// </summary>
        internal ImmediateInsightsQuery(ObjectStaticAnalysisViewModel @this, FrozenSet<int> extendedObjectSet, Activity span) { this.@this = @this; this.extendedObjectSet = extendedObjectSet; this.span = span; }
    }

    partial class ImmediateInsightsUseCancel
    {
        internal ImmediateInsightsUseCancel(ObjectStaticAnalysisViewModel @this, FrozenSet<int> extendedObjectSet, Activity span) { this.@this = @this; this.extendedObjectSet = extendedObjectSet; this.span = span; }
    }

    partial class ImmediateInsightsBindCancel
    {
        /// <summary>
        /// The FSharpAsync&lt;IDisposable&gt; is only stored. Nothing here starts, awaits or
        /// cancels it, so it runs only when the closure that holds it does.
        /// </summary>
        internal ImmediateInsightsBindCancel(ObjectStaticAnalysisViewModel @this, FrozenSet<int> extendedObjectSet, Activity span, FSharpAsync<IDisposable> computation) { this.@this = @this; this.extendedObjectSet = extendedObjectSet; this.span = span; this.computation = computation; }
    }

    partial class ImmediateInsightsWithSpan
    {
        /// <summary>
        /// This is the only ImmediateInsights constructor without an Activity parameter, so it
        /// captures just the view model and extendedObjectSet.
        /// </summary>
        internal ImmediateInsightsWithSpan(ObjectStaticAnalysisViewModel @this, FrozenSet<int> extendedObjectSet) { this.@this = @this; this.extendedObjectSet = extendedObjectSet; }
    }

    partial class ReaderJobBody
    {
        /// <summary>
        /// The ReaderJob family splits on the span. Body, UseCancel, BindCancel, HandleError and
        /// TryWith each capture an Activity, while WithSpan takes only the view model.
        /// </summary>
        internal ReaderJobBody(ObjectStaticAnalysisViewModel @this, Activity span) { this.@this = @this; this.span = span; }
    }

    partial class ReaderJobUseCancel
    {
        internal ReaderJobUseCancel(ObjectStaticAnalysisViewModel @this, Activity span) { this.@this = @this; this.span = span; }
    }

    partial class ReaderJobBindCancel
    {
        internal ReaderJobBindCancel(ObjectStaticAnalysisViewModel @this, Activity span, FSharpAsync<IDisposable> computation) { this.@this = @this; this.span = span; this.computation = computation; }
    }

    partial class ReaderJobWithSpan
    {
        internal ReaderJobWithSpan(ObjectStaticAnalysisViewModel @this) { this.@this = @this; }
    }

    partial class ReaderJobHandleError
    {
        internal ReaderJobHandleError(ObjectStaticAnalysisViewModel @this, Activity span) { this.@this = @this; this.span = span; }
    }

    partial class ReaderJobTryWith
    {
        /// <summary>
        /// TryWith holds an FSharpAsync&lt;Unit&gt;, whereas BindCancel holds an
        /// FSharpAsync&lt;IDisposable&gt;. The two closures therefore wrap computations with
        /// different result types.
        /// </summary>
        internal ReaderJobTryWith(ObjectStaticAnalysisViewModel @this, Activity span, FSharpAsync<Unit> computation) { this.@this = @this; this.span = span; this.computation = computation; }
    }

    partial class ReaderJobOnImmediateInsights
    {
        /// <summary>
        /// Both trackers are of type Ticker and are passed as cycleTicker and then
        /// occurrenceTicker. Swapping the two arguments at a call site would still compile, so keep
        /// this order at every call.
        /// </summary>
        internal ReaderJobOnImmediateInsights(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; }
    }

    partial class ReaderJobAddInsight
    {
        internal ReaderJobAddInsight(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; }
    }

    partial class ReaderJobProcessInsights
    {
        /// <summary>
        /// ProcessInsights also captures the insights themselves. ImmutableArray is a struct, so a
        /// default (uninitialised) array is accepted here without any error.
        /// </summary>
        internal ReaderJobProcessInsights(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker, ImmutableArray<StaticAnalysisResult> immediateInsights) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; this.immediateInsights = immediateInsights; }
    }

    partial class ReaderJobBindSwitch
    {
        /// <summary>
        /// BindSwitch takes the same four values as ProcessInsights, in the same order, and then
        /// the FSharpAsync&lt;Unit&gt; to continue from.
        /// </summary>
        internal ReaderJobBindSwitch(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker, ImmutableArray<StaticAnalysisResult> immediateInsights, FSharpAsync<Unit> computation) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; this.immediateInsights = immediateInsights; this.computation = computation; }
    }

    partial class ReaderJobBindImmediateInsights
    {
        /// <summary>
        /// This constructor captures the computation that produces the ImmutableArray of results,
        /// where ProcessInsights and BindSwitch above take the finished array itself.
        /// </summary>
        internal ReaderJobBindImmediateInsights(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker, FSharpAsync<ImmutableArray<StaticAnalysisResult>> computation) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; this.computation = computation; }
    }

    partial class ReaderJobRun
    {
        internal ReaderJobRun(ObjectStaticAnalysisViewModel @this, Ticker cycleTicker, Ticker occurrenceTicker) { this.@this = @this; this.cycleTicker = cycleTicker; this.occurrenceTicker = occurrenceTicker; }
    }

    partial class RefreshOnOccurrence
    {
        /// <summary>
        /// Of the two tickers, this closure keeps only occurrenceTicker. cycleTicker is not
        /// available to it.
        /// </summary>
        internal RefreshOnOccurrence(ObjectStaticAnalysisViewModel @this, Ticker occurrenceTicker) { this.@this = @this; this.occurrenceTicker = occurrenceTicker; }
    }

    partial class RefreshAndComplete
    {
        /// <summary>
        /// RefreshAndComplete and CompleteAnalysis capture nothing but the view model, so
        /// everything else they use comes through that object.
        /// </summary>
        internal RefreshAndComplete(ObjectStaticAnalysisViewModel @this) { this.@this = @this; }
    }

    partial class CompleteAnalysis
    {
        internal CompleteAnalysis(ObjectStaticAnalysisViewModel @this) { this.@this = @this; }
    }

    partial class CompleteAfterYield
    {
        internal CompleteAfterYield(ObjectStaticAnalysisViewModel @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
    }

    partial class DeclarationNodeIdFromReference
    {
        /// <summary>
        /// The DeclarationNodeId closures capture the declaration view model and the
        /// ICodeGraphService. The Bind variant adds the computation that yields an optional
        /// DeclarationReference.
        /// </summary>
        internal DeclarationNodeIdFromReference(DeclarationStaticAnalysisViewModel @this, ICodeGraphService service) { this.@this = @this; this.service = service; }
    }

    partial class DeclarationNodeIdBind
    {
        internal DeclarationNodeIdBind(DeclarationStaticAnalysisViewModel @this, ICodeGraphService service, FSharpAsync<FSharpOption<DeclarationReference>> computation) { this.@this = @this; this.service = service; this.computation = computation; }
    }

    partial class CommitDetailsOperation
    {
        internal CommitDetailsOperation(DeclarationStaticAnalysisViewModel @this) { this.@this = @this; }
    }

    partial class CommitDetailsOperationBody
    {
        /// <summary>
        /// CommitDetailsOperationBody, WithToken and BindToken each carry the OperationViewModel as
        /// their second field. BindToken also holds the computation that yields a
        /// CancellationToken.
        /// </summary>
        internal CommitDetailsOperationBody(DeclarationStaticAnalysisViewModel @this, OperationViewModel viewModel) { this.@this = @this; this.viewModel = viewModel; }
    }

    partial class CommitDetailsWithToken
    {
        internal CommitDetailsWithToken(DeclarationStaticAnalysisViewModel @this, OperationViewModel viewModel) { this.@this = @this; this.viewModel = viewModel; }
    }

    partial class CommitDetailsBindToken
    {
        internal CommitDetailsBindToken(DeclarationStaticAnalysisViewModel @this, OperationViewModel viewModel, FSharpAsync<CancellationToken> computation) { this.@this = @this; this.viewModel = viewModel; this.computation = computation; }
    }

    partial class CommitDetailsForReference
    {
        /// <summary>
        /// The token is stored as a value, because CancellationToken is a struct. objectSymbol and
        /// declNodeId are both ints, so passing them in the wrong order compiles without complaint.
        /// </summary>
        internal CommitDetailsForReference(DeclarationStaticAnalysisViewModel @this, OperationViewModel viewModel, CancellationToken cancellationToken, ICodeGraphService service, int objectSymbol, int declNodeId) { this.@this = @this; this.viewModel = viewModel; this.cancellationToken = cancellationToken; this.service = service; this.objectSymbol = objectSymbol; this.declNodeId = declNodeId; }
    }

    partial class CommitDetailsBindReference
    {
        /// <summary>
        /// This constructor takes the same six values as CommitDetailsForReference, in the same
        /// order, and then the computation that yields an optional DeclarationReference.
        /// </summary>
        internal CommitDetailsBindReference(DeclarationStaticAnalysisViewModel @this, OperationViewModel viewModel, CancellationToken cancellationToken, ICodeGraphService service, int objectSymbol, int declNodeId, FSharpAsync<FSharpOption<DeclarationReference>> computation) { this.@this = @this; this.viewModel = viewModel; this.cancellationToken = cancellationToken; this.service = service; this.objectSymbol = objectSymbol; this.declNodeId = declNodeId; this.computation = computation; }
    }

    partial class CommitDetailsFindFlows
    {
        /// <summary>
        /// FindFlows keeps the service next to declRef. ShowFlows and BindFlows below drop the
        /// service and keep only declRef, with BindFlows adding a FindFlowsResultSet computation.
        /// </summary>
        internal CommitDetailsFindFlows(DeclarationStaticAnalysisViewModel @this, ICodeGraphService service, DeclarationReference declRef) { this.@this = @this; this.service = service; this.declRef = declRef; }
    }

    partial class CommitDetailsShowFlows
    {
        internal CommitDetailsShowFlows(DeclarationStaticAnalysisViewModel @this, DeclarationReference declRef) { this.@this = @this; this.declRef = declRef; }
    }

    partial class CommitDetailsBindFlows
    {
        internal CommitDetailsBindFlows(DeclarationStaticAnalysisViewModel @this, DeclarationReference declRef, FSharpAsync<FindFlowsResultSet> computation) { this.@this = @this; this.declRef = declRef; this.computation = computation; }
    }

    partial class CommitDetailsBindCommits
    {
        /// <summary>
        /// BindCommits keeps both the service and declRef, together with a computation that yields
        /// a ChannelReader&lt;int&gt;.
        /// </summary>
        internal CommitDetailsBindCommits(DeclarationStaticAnalysisViewModel @this, ICodeGraphService service, DeclarationReference declRef, FSharpAsync<ChannelReader<int>> computation) { this.@this = @this; this.service = service; this.declRef = declRef; this.computation = computation; }
    }

    partial class RimdWindowTitleForReference
    {
        /// <summary>
        /// this0 is an FSharpRef cell holding a ProceduralRimdWindowViewModel. The cell itself is
        /// stored, not its contents, so the closure sees whatever value the cell holds when it
        /// runs.
        /// </summary>
        internal RimdWindowTitleForReference(ProceduralRimdWindowViewModel @this, FSharpRef<ProceduralRimdWindowViewModel> this0) { this.@this = @this; this.this0 = this0; }
    }

    partial class RimdWindowTitleBind
    {
        internal RimdWindowTitleBind(ProceduralRimdWindowViewModel @this, FSharpRef<ProceduralRimdWindowViewModel> this0, FSharpAsync<FSharpOption<DeclarationReference>> computation) { this.@this = @this; this.this0 = this0; this.computation = computation; }
    }

    partial class RimdWindowTitleSet
    {
        /// <summary>
        /// Set captures the resolved DeclarationReference directly. BindUi takes the same three
        /// values and then an FSharpAsync&lt;Unit&gt;.
        /// </summary>
        internal RimdWindowTitleSet(ProceduralRimdWindowViewModel @this, FSharpRef<ProceduralRimdWindowViewModel> this0, DeclarationReference declRef) { this.@this = @this; this.this0 = this0; this.declRef = declRef; }
    }

    partial class RimdWindowTitleBindUi
    {
        internal RimdWindowTitleBindUi(ProceduralRimdWindowViewModel @this, FSharpRef<ProceduralRimdWindowViewModel> this0, DeclarationReference declRef, FSharpAsync<Unit> computation) { this.@this = @this; this.this0 = this0; this.declRef = declRef; this.computation = computation; }
    }
}
