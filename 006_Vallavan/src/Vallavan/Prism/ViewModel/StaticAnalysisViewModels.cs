/*
 * Holds the static analysis view models for one object and for each of its declarations. The
 * object model keeps one declaration model per navigation key and starts a workspace operation
 * that hands each insight to EmitInsight. When that operation ends, it calls Complete or Fail on
 * the UI thread. addStaticAnalysisResult sends each result, split by case, to
 * onStaticAnalysisResult. A declaration model keeps one entry per insight kind (one per data
 * operation for rimd), sorted by AnalysisOrder, with per-table rimd details, and refreshes the
 * successor flags after each change. OnAnalysisEnded passes from the object to every declaration,
 * which re-announces its commands.
 */
using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.NativeInterop;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
namespace Vallavan.Prism.ViewModel {
[Serializable]
public sealed class ThrottledCounterViewModel : Mvvm.ViewModels.ViewModel {
internal Ticker ticker;
internal int actualCount;
internal int displayCount;
internal int Count {
set => this.Set(ref displayCount, value, nameof(this.Count));
}
}
[Serializable]
public sealed partial class ObjectStaticAnalysisViewModel
: Mvvm.ViewModels.ViewModel, IDisposable {
internal IMemorySafeWorkspaceService workspace;
internal ActiveCodeGraphServiceViewModel service;
/// <summary>
/// Key into the loaded graph index's ObjectIndex; tryObjectNode maps it to a graph node id.
/// </summary>
internal int objectSymbol;
internal static Trace<ObjectStaticAnalysisViewModel> trace =
new Trace<ObjectStaticAnalysisViewModel>(nameof(ObjectStaticAnalysisViewModel));
internal ResourceTracker<ObjectStaticAnalysisViewModel> usage = new ResourceTracker<ObjectStaticAnalysisViewModel>();
internal string descriptor;
internal ILogger logger;
/// <summary>
/// Given to StartOperation as the operation's cancellation source, so cancelling it ends the
/// insight stream started by Start.
/// </summary>
internal CancellationTokenSource cancellationTokenSource;
/// <summary>
/// One declaration model per navigation key; OnAnalysisEnded reaches only the models stored here.
/// </summary>
internal Dictionary<NavigationKey, DeclarationStaticAnalysisViewModel> analyses = new Dictionary<NavigationKey, DeclarationStaticAnalysisViewModel>();
internal StaticAnalysisStatus status;
internal System.Threading.Lock gate = new System.Threading.Lock();
/// <summary>
/// Read and cleared only inside the delayed workflow built by Start, so it is consumed when the
/// operation runs, not when Start is called.
/// </summary>
internal FSharpAsync<ImmutableArray<StaticAnalysisResult>> immediateInsightsAsync;
public int Object => this.objectSymbol;
public StaticAnalysisStatus Status {
get => this.status;
internal set {
// The derived flags read the same field, so they are raised only when Status actually changes.
// IsFailed is raised together with the other flags.
if (this.SetAndThen(ref this.status, value, nameof(this.Status)))
OnPropertiesChanged(nameof(this.IsPending), nameof(this.IsOk), nameof(this.IsCanceled), nameof(this.IsFailed));
}
}
public bool IsPending => this.status is StaticAnalysisStatus.Pending;
public bool IsCanceled => this.status is StaticAnalysisStatus.Canceled;
public bool IsOk => this.status is StaticAnalysisStatus.Ok;
public bool IsFailed => this.status is StaticAnalysisStatus.Failed;
/// <summary>
/// Calling this again with the same key replaces the stored model; the earlier one no longer
/// receives OnAnalysisEnded.
/// </summary>
public DeclarationStaticAnalysisViewModel PrepareDeclaration(
NavigationKey key,
FSharpFunc<ObjectIndexProperty, string> resolvePath
) {
var item = new DeclarationStaticAnalysisViewModel(this.workspace, this, key, resolvePath);
this.analyses[key] = item;
return item;
}
public void Start() {
this.usage.Guard(null);
// Delay postpones reading immediateInsightsAsync until the operation runs; clearing the field
// drops this object's reference once the sequence has been handed to MapItPerpetually with
// EmitInsight.
var writeInsightsAsync = DefaultAsyncBuilder.Delay(
FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => {
var t = this.immediateInsightsAsync;
this.immediateInsightsAsync = default;
return Async.MapItPerpetually(
this.EmitInsight,
t);
})
);
this.workspace.ManageCurrentObjectResource(this);
var completion = OperationsViewModelMapExtensions.StartOperation(
this.workspace.Operations,
FSharpFunc<OperationViewModel, FSharpAsync<Unit>>.FromConverter(_ => writeInsightsAsync),
this.logger,
null,
FSharpOption<CancellationTokenSource>.Some(this.cancellationTokenSource),
null);
// The analysis ends as the search does (on the UI thread, where its insights were handed on):
// done when it ran to its end, failed or canceled otherwise.
completion.Completion.ContinueWith(search => UIThread.Safe(() => {
// A faulted task carries an AggregateException whose inner exception is reported; a canceled task
// has no exception, so a new OperationCanceledException is passed to Fail instead.
if (search.IsCompletedSuccessfully)
this.Complete();
else
this.Fail(search.Exception?.InnerException ?? new OperationCanceledException());
}, null), System.Threading.Tasks.TaskScheduler.Default);
}
/// <summary>
/// Forwards the end of the analysis to every prepared declaration so each can refresh its commands
/// and rimd allowances.
/// </summary>
internal void OnAnalysisEnded() {
foreach (var value in this.analyses.Values)
value.OnAnalysisEnded();
}
/// <summary>
/// Disposal is delegated to the resource tracker with a callback that does nothing.
/// </summary>
void IDisposable.Dispose() =>
this.usage.DisposeSync(FSharpFunc<Unit, Unit>.FromConverter(_ => null));
internal FSharpAsync<IDisposable> onCancelAsync(string taskName) =>
FSharpAsync.OnCancel(FSharpFunc<Unit, Unit>.FromConverter(_ => null));
/// <summary>
/// Returns ValueNone when no graph index is loaded or when the object symbol is absent from its
/// ObjectIndex; otherwise it returns the node id. Both procedural commands depend on this lookup.
/// </summary>
internal FSharpValueOption<int> tryObjectNode() {
if (this.service.Service.GraphIndex is not { } t)
return FSharpValueOption<int>.ValueNone;
if (t.Value is { ObjectIndex: var index }
&& index.TryGetValue(this.objectSymbol, out var item))
return FSharpValueOption<int>.NewValueSome(item);
return FSharpValueOption<int>.ValueNone;
}
/// <summary>
/// Records an analysis insight.
/// </summary>
internal void addStaticAnalysisResult(StaticAnalysisResult result) {
// The Rimd, UserAction and EventPublisher cases pass their payload as the second argument; every
// other case passes the result itself in both positions.
switch(result) {
case StaticAnalysisResult.Rimd { Item: var x }:
this.onStaticAnalysisResult(result, x);
break;
case StaticAnalysisResult.UserAction { Item: var x }:
this.onStaticAnalysisResult(result, x);
break;
case StaticAnalysisResult.EventPublisher { Item: var x }:
this.onStaticAnalysisResult(result, x);
break;
default:
this.onStaticAnalysisResult(result, result);
break;
}
}
}
[Serializable]
public sealed partial class DeclarationStaticAnalysisViewModel : TreeNodeViewModel {
internal IMemorySafeWorkspaceService workspace;
internal FSharpFunc<ObjectIndexProperty, string> resolvePath;
internal ObjectStaticAnalysisViewModel objectAnalysis;
internal NavigationKey key;
internal ObservableCollection<StaticAnalysisResultViewModel> results = new ObservableCollection<StaticAnalysisResultViewModel>();
internal ReadOnlyObservableCollection<StaticAnalysisResultViewModel> readOnlyResults;
internal ListCollectionView<StaticAnalysisResultViewModel, ObservableCollection<StaticAnalysisResultViewModel>> resultsView;
/// <summary>
/// One detail per discovery table symbol, so repeated insights for a table add dispatches to the
/// same detail; rimdDetails holds the same items in creation order.
/// </summary>
internal Dictionary<int, RimdDetailViewModel> rimdDetailByTable = new Dictionary<int, RimdDetailViewModel>();
internal ObservableCollection<RimdDetailViewModel> rimdDetails = new ObservableCollection<RimdDetailViewModel>();
internal ProceduralRimdWindowViewModel rimdDetailsWindowViewModel;
/// <summary>
/// Each grouped entry is created on the first matching insight and then only counts further
/// occurrences.
/// </summary>
internal CommitStaticAnalysisViewModel commitResult;
internal UserActionStaticAnalysisViewModel userActionResult;
internal EventPublisherStaticAnalysisViewModel eventPublisherResult;
internal int rimdTableCount;
internal bool isVisibleInViewPort;
internal FSharpAsync<FSharpOption<DeclarationReference>> getDeclarationRefAsync;
internal FSharpAsync<FSharpOption<int>> getNodeIdAsync;
public NavigationKey Key => this.key;
public bool HasPosition => false;
public ObjectStaticAnalysisViewModel ObjectAnalysis => this.objectAnalysis;
public ReadOnlyObservableCollection<StaticAnalysisResultViewModel> Results => this.readOnlyResults;
public ListCollectionView<StaticAnalysisResultViewModel, ObservableCollection<StaticAnalysisResultViewModel>> ResultsView => this.resultsView;
public FSharpAsync<FSharpOption<DeclarationReference>> GetDeclarationReferenceAsync() =>
this.getDeclarationRefAsync;
public FSharpAsync<FSharpOption<int>> NodeIdAsync => this.getNodeIdAsync;
/// <summary>
/// Each read builds a new async value. It shows the declaration kind of the resolved reference when
/// there is one and declarationKind yields a value; otherwise it falls back to Key.Kind.
/// </summary>
public AsyncValueViewModel DeclarationUi {
get {
var t = DefaultAsyncBuilder.Delay(
FSharpFunc<Unit, FSharpAsync<object>>.FromConverter(_ =>
DefaultAsyncBuilder.Bind(
this.GetDeclarationReferenceAsync(),
FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<object>>.FromConverter(t2 => {
var t3 = t2;
if (t3 is { Value: var x } && declarationKind(x) is { } x1)
return DefaultAsyncBuilder.Return<object>(x1);
return DefaultAsyncBuilder.Return<object>(this.Key.Kind);
}))));
return AsyncValueViewModelMapExtensions.OfAsync(t, default);
}
}
public int RimdTableCount {
get => this.rimdTableCount;
internal set {
if (this.SetAndThen(ref this.rimdTableCount, value, nameof(this.RimdTableCount)))
OnPropertyChanged(nameof(this.RimdTableCountUnit));
}
}
/// <summary>
/// With 1 table the unit is "table"; with 0 or 2 it is "tables".
/// </summary>
public string RimdTableCountUnit => this.rimdTableCount is 1 ? "table" : "tables";
/// <summary>
/// On the first call the entry is created, counted once and inserted into results at the place its
/// AnalysisOrder dictates, then the successor flags are recomputed because the insert may shift the
/// first item. Later calls only add an occurrence. The metric counts every call.
/// </summary>
public void AddCommit() {
if (this.commitResult is {} item)
item.AddOccurrence();
else {
this.commitResult = new CommitStaticAnalysisViewModel(this);
this.commitResult.AddOccurrence();
CollectionSortExtensions.InsertSortedBy(
(Collection<StaticAnalysisResultViewModel>)this.results,
(StaticAnalysisResultViewModel)this.commitResult,
(IComparer<int>)Comparer<int>.Default,
FSharpFunc<StaticAnalysisResultViewModel, int>.FromConverter(x => x.AnalysisOrder));
this.updateSucessorItemStates();
}
PrismCoreMetrics.CommitInsightsShown.Add(1);
}
/// <summary>
/// Follows the same create-once, count-after pattern as AddCommit, using the user action entry and
/// metric.
/// </summary>
public void AddUserAction(NodeAnalysisResult insight) {
if (this.userActionResult is {} item)
item.AddOccurrence();
else {
this.userActionResult = new UserActionStaticAnalysisViewModel(this);
this.userActionResult.AddOccurrence();
CollectionSortExtensions.InsertSortedBy(
(Collection<StaticAnalysisResultViewModel>)this.results,
(StaticAnalysisResultViewModel)this.userActionResult,
(IComparer<int>)Comparer<int>.Default,
FSharpFunc<StaticAnalysisResultViewModel, int>.FromConverter(x => x.AnalysisOrder));
this.updateSucessorItemStates();
}
PrismCoreMetrics.UserActionInsightsShown.Add(1);
}
/// <summary>
/// Follows the same create-once, count-after pattern as AddCommit, using the event publisher entry
/// and metric.
/// </summary>
public void AddEventPublisher(NodeAnalysisResult insight) {
if (this.eventPublisherResult is {} item)
item.AddOccurrence();
else {
this.eventPublisherResult = new EventPublisherStaticAnalysisViewModel(this);
this.eventPublisherResult.AddOccurrence();
CollectionSortExtensions.InsertSortedBy(
(Collection<StaticAnalysisResultViewModel>)this.results,
(StaticAnalysisResultViewModel)this.eventPublisherResult,
(IComparer<int>)Comparer<int>.Default,
FSharpFunc<StaticAnalysisResultViewModel, int>.FromConverter(x => x.AnalysisOrder));
this.updateSucessorItemStates();
}
PrismCoreMetrics.EventPublisherInsightsShown.Add(1);
}
/// <summary>
/// Trace of two insights for the same table and the same operation. The first creates the table
/// detail (count 0→1) and a grouped entry holding that table. The second reuses the detail, adds
/// its dispatch, finds the entry and adds the table to it again. Both calls recompute the successor
/// flags and add to the metric.
/// </summary>
public void AddRimd(RimdAnalysisResult insight) {
RimdDetailViewModel item;
if (rimdDetailByTable.TryGetValue(insight.DiscoveryObjectSymbol, out var i1)) {
item = i1;
} else {
item = new RimdDetailViewModel(this.workspace, this, insight.DiscoveryObjectSymbol);
this.rimdDetails.Add(item);
this.RimdTableCount = this.rimdTableCount + 1;
i1 = item;
rimdDetailByTable[insight.DiscoveryObjectSymbol] = i1;
}
item.AddDispatch(insight.DiscoveryType);
var x1 = insight.DiscoveryType;
// A grouped entry exists per data operation (of any certainty); a new table for an existing one is added to that
// entry instead of creating another.
var existing = SeqModule.TryPick(
FSharpFunc<StaticAnalysisResultViewModel, FSharpOption<RimdStaticAnalysisViewModel>>.FromConverter(
r => r is RimdStaticAnalysisViewModel t2 && Equals(t2.Key, NodeLabelClassificationExtensions.TryRimd(x1).Value) ? FSharpOption<RimdStaticAnalysisViewModel>.Some(t2) : null),
this.results);
if (existing is { Value: var item2 }) {
item2.AddTable(insight.DiscoveryObjectSymbol);
setRimdSeverity(x1, item2, NodeLabelClassificationExtensions.Severity(x1));
} else {
var x = NodeLabelClassificationExtensions.TryRimdClassification(x1).Value;
var item3 = new RimdStaticAnalysisViewModel(this, x);
item3.AddTable(insight.DiscoveryObjectSymbol);
setRimdSeverity(x1, item3, NodeLabelClassificationExtensions.Severity(x1));
CollectionSortExtensions.InsertSortedBy(
(Collection<StaticAnalysisResultViewModel>)this.results,
(StaticAnalysisResultViewModel)item3,
(IComparer<int>)Comparer<int>.Default,
FSharpFunc<StaticAnalysisResultViewModel, int>.FromConverter(r => r.AnalysisOrder));
}
this.updateSucessorItemStates();
PrismCoreMetrics.RimdInsightsShown.Add(1);
}
/// <summary>
/// Raising change for the command properties makes bindings read them again. Each getter builds a
/// new command, so its can-execute check is evaluated against the state after the analysis.
/// </summary>
public void OnAnalysisEnded() {
OnPropertiesChanged(
nameof(this.CommitDetailsCommand),
nameof(this.RimdDetailsCommand),
nameof(this.ProceduralGraphCommand),
nameof(this.ProceduralFlowCommand));
if(this.rimdDetailsWindowViewModel is not null)
this.rimdDetailsWindowViewModel.UpdateRimdAllowances();
}
/// <summary>
/// Opens the outbound procedural graph window for the object's graph node. It does nothing when
/// tryObjectNode finds no node.
/// </summary>
public IRelayCommand<object> ProceduralGraphCommand =>
Command.Sync<object>(
FSharpFunc<object, Unit>.FromConverter(_ => {
if (this.ObjectAnalysis.tryObjectNode() is { IsValueSome: true, Value: var id })
this.workspace.WorkspaceDialogService.ProceduralGraphWindow(id, Vallavan.License.FlowDirection.Outbound, null);
return null;
}),
FSharpOption<FSharpFunc<object, bool>>.Some(this.canExecuteProceduralGraph<object>()));
/// <summary>
/// Shows outbound flows only when the object has a graph node; otherwise it completes at once with
/// an empty workflow.
/// </summary>
public IAsyncRelayCommand<object> ProceduralFlowCommand =>
Command.Async<object>(
FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(_ => {
if (this.ObjectAnalysis.tryObjectNode() is { IsValueSome: true })
return this.showOutboundFlowsAsync();
return DefaultAsyncBuilder.Zero();
}),
FSharpOption<FSharpFunc<object, bool>>.Some(this.canExecuteProceduralFlow<object>()));
public IRelayCommand<object> CommitDetailsCommand =>
Command.Sync<object>(
this.executeCommitDetails<object>(),
FSharpOption<FSharpFunc<object, bool>>.Some(this.canExecuteCommitDetails<object>()));
public IRelayCommand<object> RimdDetailsCommand =>
Command.Sync<object>(
this.executeRimdDetails(),
FSharpOption<FSharpFunc<object, bool>>.Some(this.canExecuteRimdDetails<object>()));
/// <summary>
/// Marks every result except the first as a successor item. Example: with three results the flags
/// become false, true, true. With no results the upper bound is -1 and the loop is skipped.
/// </summary>
internal void updateSucessorItemStates() {
int i0, i1, e;
i0 = 0;
i1 = this.results.Count - 1;
if (i0 <= i1) {
do {
var i2 = i0;
this.results[i2].IsSuccessorItem = i2 > 0;
i0 = 1 + i0;
} while (i0 != 1 + i1);
}
}
}
}
