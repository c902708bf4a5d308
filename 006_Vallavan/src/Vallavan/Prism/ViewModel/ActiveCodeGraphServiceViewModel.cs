/*
 * Backs the developer panel for an active code graph service. It reports the graph index's
 * translation error counts, the service's detail level and whether it supports SPARQL, and it runs
 * SPARQL queries, either chosen from known templates or aimed at one node id. Choosing a template
 * through SetQueryCommand loads its text into SparqlQuery and refills SelectedQueryParameters,
 * which QueryArguments and FormattedSparqlQuery then read. The three node commands go through
 * ExecuteSparqlOperation, which queues the query as a workspace operation, comes back to the UI
 * thread and hands the result to a handler that writes NodeOutput. New registers the instance with
 * the workspace messenger, and a WorkspaceClosingMessage unregisters it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Sparql;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Properties;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public partial class ActiveCodeGraphServiceViewModel
  : Mvvm.ViewModels.ViewModel, IRecipient<WorkspaceClosingMessage>
{
  /// <summary>
  /// Supplies the messenger, the operation host, the application (developer feature flag and
  /// exception handling) and the workspace id that Receive uses to unregister.
  /// </summary>
  internal IMemorySafeWorkspaceService workspace;
  internal WorkspaceGraphMetricsViewModel metrics;
  internal WorkspaceGraphDiagnosticsViewModel diagnostics;
  internal ILogger logger;
  internal ICodeGraphService service;
  internal ReadOnlyObservableCollection<KnownQueryViewModel> queries;
  /// <summary>
  /// Holds the argument rows of the selected template; setQuery clears it and refills it on every
  /// selection.
  /// </summary>
  internal ObservableCollection<SparqlTemplateArgumentViewModel> selectedQueryParameters;
  internal int selectedQueryIndex;
  internal string sparqlQuery;
  /// <summary>
  /// Null disables the describe, contextualize and navigate commands, because their can-execute
  /// checks require a value.
  /// </summary>
  internal int? nodeId;
  /// <summary>
  /// Holds a wait message while a node query runs, then the result text or the error text.
  /// </summary>
  internal string nodeOutput;
  internal bool isNodeOutputError;

  public static ActiveCodeGraphServiceViewModel New(
    IMemorySafeWorkspaceService workspace,
    ICodeGraphService service,
    WorkspaceGraphMetricsViewModel metrics,
    WorkspaceGraphDiagnosticsViewModel diagnostics)
  {
    // Registration follows construction so that the messenger can deliver WorkspaceClosingMessage
    // to the finished instance, whose handler then unregisters it.
    var viewModel =
      new ActiveCodeGraphServiceViewModel(workspace, service, metrics, diagnostics);

    workspace.Messenger.Register((object)viewModel);
    return viewModel;
  }

  public bool HasDeveloperFeature => workspace.Application.HasDeveloperFeature;

  internal T[] getDeveloperDiagnostics<T>()
  {
    var xs = new ArrayCollector<T>();

    return xs.Close();
  }

  public int SyntaxTranslationErrorCount
  {
    get
    {
      // The graph index is an F# option, and None is seen here as null, so a service with no index
      // yet reports 0 errors instead of throwing.
      var graphIndex = service.GraphIndex;
      return graphIndex != null ? graphIndex.Value.SyntaxTranslationErrors.Length : 0;
    }
  }

  public int NameResolutionTranslationErrorCount
  {
    get
    {
      var graphIndex = service.GraphIndex;
      return graphIndex != null ? graphIndex.Value.NameResolutionTranslationErrors.Length : 0;
    }
  }

  public ICodeGraphService Service => service;

  public bool HasSparql => service.Sparql != null;

  public string DetailDescription
  {
    get
    {
      var detail = service.Detail;

      if (detail == null)
        return "Unknown";

      // "Unknown" means the service reports no detail level. Otherwise the text depends only on
      // whether the detail is the full case.
      return detail.Value.IsFull ? "Full" : "Procedural";
    }
  }

  public string SparqlDescription =>
    service.Sparql == null ? "Not supported" : "Supported";

  public bool ShowDeveloperDiagnostics
  {
    get
    {
      if (getDeveloperDiagnostics<object>().Length > 0)
        return workspace.Application.HasDeveloperFeature;

      return false;
    }
  }

  public ReadOnlyObservableCollection<object> DeveloperDiagnostics =>
    ObservableList.Of<object>(getDeveloperDiagnostics<object>());

  public WorkspaceGraphDiagnosticsViewModel Diagnostics => diagnostics;

  public ReadOnlyObservableCollection<KnownQueryViewModel> Queries => queries;

  public WorkspaceGraphMetricsViewModel Metrics => metrics;

  public string SparqlQuery
  {
    get => sparqlQuery;
    set
    {
      // The query command's can-execute check reads the query, so its binding is refreshed with it.
      if (this.SetAndThen(ref sparqlQuery, value, "SparqlQuery"))
        OnPropertyChanged("ExecuteSparqlCommand");
    }
  }

  public int SelectedQueryIndex
  {
    get => selectedQueryIndex;
    set => this.Set(ref selectedQueryIndex, value, "SelectedQueryIndex");
  }

  public ObservableCollection<SparqlTemplateArgumentViewModel> SelectedQueryParameters =>
    selectedQueryParameters;

  public IEnumerable<TypedVariableBinding> QueryArguments
  {
    get
    {
      // Each value as its parameter's type reads it (an aln: node id, an al: label, a typed
      // literal); a value that does not read so is put in as text.
      foreach (var param in SelectedQueryParameters)
        yield return param.Binding?.Value ?? new TypedVariableBinding(param.Name, param.Value);
    }
  }

  /// <summary>
  /// Built on each read from the raw sparqlQuery field and the current argument values. Nothing in
  /// this class raises a change notification for it by name.
  /// </summary>
  public string FormattedSparqlQuery =>
    SparqlMetadata.replaceVariables(QueryArguments, sparqlQuery);

  public IRelayCommand<object> SetQueryCommand
  {
    get
    {
      // Convert.ToInt32 accepts a boxed int or a numeric string from a binding, so "2" selects
      // queries[2]. An index outside queries throws from the indexer.
      void setQuery(object i)
      {
        var index = Convert.ToInt32(i);

        // The index is set first and the text next, and setting the text also refreshes
        // ExecuteSparqlCommand. The argument rows are rebuilt last, from the chosen template's
        // variable bindings.
        SelectedQueryIndex = index;
        SparqlQuery = queries[index].Sparql;
        selectedQueryParameters.Clear();

        foreach (var template in queries[index].VariableBindings)
          selectedQueryParameters.Add(template.ViewModel<SparqlTemplateArgumentViewModel>());
      }

      // A new command is built on each read of the property.
      return Command.Sync<object>(FuncConvert.FromAction<object>(setQuery), null);
    }
  }

  public int? NodeId
  {
    get => nodeId;
    set
    {
      // Each of the three commands checks NodeId in its can-execute test, so a change here must
      // re-raise them. For example, setting NodeId to null turns all three to a condition failure.
      if (this.SetAndThen(ref nodeId, value, "NodeId"))
      {
        OnPropertiesChanged(new[]
        {
          "DescribeSparqlCommand",
          "ContextualizeCommand",
          "NavigateToNodeCommand"
        });
      }
    }
  }

  public string NodeOutput
  {
    get => nodeOutput;
    set => this.Set(ref nodeOutput, value, "NodeOutput");
  }

  public bool IsNodeOutputError
  {
    get => isNodeOutputError;
    set => this.Set(ref isNodeOutputError, value, "IsNodeOutputError");
  }

  public FSharpAsync<Unit> ShutdownAsync(IProgress<ProgressInfo> progress)
  {
    // Delay defers the work, so the progress report and the disposal happen only when the returned
    // async runs, not when ShutdownAsync is called.
    var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

    return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
    {
      // Reports 15 of 100 before disposal starts. A null progress object is skipped.
      progress?.Report(new ProgressInfo(
        Resources.OperationHost_CodeGraph_DisposingGraphService,
        new ProgressIndex(15u, FSharpValueOption<uint>.NewValueSome(100u))));

      service.Dispose();
      return builder.Zero();
    }));
  }

  internal FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query)
  {
    var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

    // The SPARQL check happens when the async runs. An unsupported service yields an Error result
    // rather than an exception, so handlers only have to tell results from errors.
    return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<string, string>>>(start =>
    {
      var sparql = service.Sparql;

      if (sparql != null)
        return service.ExecuteSparqlAsync(query, SparqlResultFormat.Tabular, null);

      return builder.Return(FSharpResult<string, string>.NewError("SPARQL operations not supported"));
    }));
  }

  internal void ExecuteSparqlOperation(
    string query,
    FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> resultHandler)
  {
    var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

    // The query runs off the UI thread. The continuation switches to the UI thread's
    // synchronization context before the handler runs, so handlers may set bound properties.
    FSharpAsync<Unit> operation(OperationViewModel ctx) =>
      builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
        builder.TryWith(
          builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(attempt =>
          {
            // The operation context is checked once before the query starts and again after the
            // switch, before the handler runs.
            ctx.Validate();

            return builder.Bind(
              ExecuteSparqlAsync(query),
              FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(resultText =>
                builder.Bind(
                  FSharpAsync.SwitchToContext(UIThreadSynchronizationContext.Current),
                  FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(switched =>
                  {
                    ctx.Validate();

                    return resultHandler.Invoke(resultText);
                  }))));
          })),
          FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(ex =>
          {
            // An exception from the query, the switch or the handler goes to the application's
            // handler, and the operation then completes normally.
            workspace.Application.HandleException(ex);
            return builder.Zero();
          }))));

    // The operation is queued on the workspace's operation host with this logger. The remaining
    // three arguments are passed as null.
    workspace.Operations.Map(
      FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(operation),
      logger,
      null,
      null,
      null);
  }

  public FeatureCommand ExecuteSparqlCommand
  {
    get
    {
      // The query, with the parameters' values put in, runs, and its result (or error) opens as a
      // temporary text file (CodeGraph.ExecuteQueryExecuted).
      void execute(object parameter) =>
        new CodeGraph.ExecuteQueryExecuted { @this = this }.Invoke(parameter);

      // A null or empty query gives a condition failure that carries the required-argument
      // message, not a plain disabled state.
      CommandArgumentStatus canExecute(object parameter) =>
        !string.IsNullOrEmpty(SparqlQuery)
          ? CommandArgumentStatus.Enabled
          : CommandArgumentStatus.NewConditionFailure(Resources.CommandArgument_Required);

      return FeatureCommand.New(
        PrismFeature.Developer,
        FuncConvert.FromAction<object>(execute),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(
          FuncConvert.FromFunc<object, CommandArgumentStatus>(canExecute)),
        null,
        null);
    }
  }

  public FeatureCommand DescribeSparqlCommand
  {
    get
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

      void execute(object parameter)
      {
        // GetValueOrDefault falls back to 0 only if execute is called while NodeId is null, a
        // state that canExecute reports as a failure.
        var query = SparqlQueries.describe(NodeId.GetValueOrDefault());

        // Shown at once. The handler replaces it on the UI thread when the query finishes.
        NodeOutput = "Please wait; executing operation";

        ExecuteSparqlOperation(
          query,
          FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(result =>
            builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
            {
              // Success and error are both written as plain text into the same output.
              NodeOutput = result.IsError ? result.ErrorValue : result.ResultValue;
              return builder.Zero();
            }))));
      }

      CommandArgumentStatus canExecute(object parameter) =>
        NodeId.HasValue
          ? CommandArgumentStatus.Enabled
          : CommandArgumentStatus.NewConditionFailure(Resources.CommandArgument_Required);

      return FeatureCommand.New(
        PrismFeature.Developer,
        FuncConvert.FromAction<object>(execute),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(
          FuncConvert.FromFunc<object, CommandArgumentStatus>(canExecute)),
        null,
        null);
    }
  }

  public FeatureCommand ContextualizeCommand
  {
    get
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

      void execute(object parameter)
      {
        // Same flow as DescribeSparqlCommand, except that the query comes from
        // SparqlQueries.contextualize.
        var query = SparqlQueries.contextualize(NodeId.GetValueOrDefault());

        NodeOutput = "Please wait; executing operation";

        ExecuteSparqlOperation(
          query,
          FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(result =>
            builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
            {
              NodeOutput = result.IsError ? result.ErrorValue : result.ResultValue;
              return builder.Zero();
            }))));
      }

      CommandArgumentStatus canExecute(object parameter) =>
        NodeId.HasValue
          ? CommandArgumentStatus.Enabled
          : CommandArgumentStatus.NewConditionFailure(Resources.CommandArgument_Required);

      return FeatureCommand.New(
        PrismFeature.Developer,
        FuncConvert.FromAction<object>(execute),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(
          FuncConvert.FromFunc<object, CommandArgumentStatus>(canExecute)),
        null,
        null);
    }
  }

  public FeatureCommand NavigateToNodeCommand
  {
    get
    {
      var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

      void execute(object parameter)
      {
        // Same flow as DescribeSparqlCommand, except that the query comes from
        // SparqlQueries.navigateToNode.
        var query = SparqlQueries.navigateToNode(NodeId.GetValueOrDefault());

        NodeOutput = "Please wait; executing operation";

        ExecuteSparqlOperation(
          query,
          FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(result =>
            builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
            {
              NodeOutput = result.IsError ? result.ErrorValue : result.ResultValue;
              return builder.Zero();
            }))));
      }

      CommandArgumentStatus canExecute(object parameter) =>
        NodeId.HasValue
          ? CommandArgumentStatus.Enabled
          : CommandArgumentStatus.NewConditionFailure(Resources.CommandArgument_Required);

      return FeatureCommand.New(
        PrismFeature.Developer,
        FuncConvert.FromAction<object>(execute),
        FSharpOption<FSharpFunc<object, CommandArgumentStatus>>.Some(
          FuncConvert.FromFunc<object, CommandArgumentStatus>(canExecute)),
        null,
        null);
    }
  }

  /// <summary>
  /// Looks up the workspace's messenger by id and removes this recipient, so no further messages
  /// reach it after the workspace closes.
  /// </summary>
  void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage message) =>
    PrismMessenger
      .Workspace(workspace.Id)
      .Unregister(this);
}
