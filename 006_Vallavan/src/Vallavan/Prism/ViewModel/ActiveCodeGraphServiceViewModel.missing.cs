using System.Collections.ObjectModel;
using Serilog;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;

// The active code graph service view model's constructor (New calls it) and the rebuild of the
// selected query's parameters (h.ae.CodeGraph.3's query selection calls it).
public partial class ActiveCodeGraphServiceViewModel
{
  internal ActiveCodeGraphServiceViewModel(
    IMemorySafeWorkspaceService workspace,
    ICodeGraphService service,
    WorkspaceGraphMetricsViewModel metrics,
    WorkspaceGraphDiagnosticsViewModel diagnostics)
  {
    this.workspace = workspace;
    this.service = service;
    this.metrics = metrics;
    this.diagnostics = diagnostics;
    logger = Log.ForContext<ActiveCodeGraphServiceViewModel>();
    // No stored queries ship with the tree: the list starts empty and the query is typed in.
    queries = new ReadOnlyObservableCollection<KnownQueryViewModel>(new ObservableCollection<KnownQueryViewModel>());
    selectedQueryParameters = new ObservableCollection<SparqlTemplateArgumentViewModel>();
  }

  /// <summary>
  /// Drops the previous query's parameters once a new query text is set, and tells the view that
  /// the formatted query (the text with its parameters bound) changed.
  /// </summary>
  internal void SetQueryParameters()
  {
    selectedQueryParameters.Clear();
    OnPropertyChanged(nameof(FormattedSparqlQuery));
  }
}
