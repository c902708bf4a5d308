using System.Collections.ObjectModel;
using System.IO;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Server;

namespace Vallavan.Prism.ViewModel;

// The active code graph service view model's constructor (New calls it; it loads the stored
// queries) and the rebuild of the selected query's parameters (h.ae.CodeGraph.3's query selection
// calls it).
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
    // The stored queries (Queries/*.rq beside the app), those the service's detail answers: each runs
    // over SPARQL, which only the full detail (the graph server) has.
    var folder = Path.Combine(PrismEnv.InstallationPath, "Queries");
    var known = (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.rq") : [])
      .Order()
      .Select(file => new KnownQuery(Path.GetFileName(file), File.ReadAllText(file), FSharpValueOption<CodeGraphDetail>.NewValueSome(CodeGraphDetail.Full)))
      .Where(new h.ae.CodeGraph.IsQueryAvailable { @this = this }.Invoke)
      .Select(h.ae.CodeGraph.ToKnownQueryViewModel.Instance.Invoke);
    queries = new ReadOnlyObservableCollection<KnownQueryViewModel>(new ObservableCollection<KnownQueryViewModel>(known));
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
