/*
 * Backs a developer view of the workspace code graph service. A user picks a known SPARQL template
 * or types a query, fills in typed parameters, and runs it through the service; the text result or
 * error is shown in NodeOutput. SetQueryCommand loads a template and its parameters.
 * QueryArguments parses each parameter's type, and FormattedSparqlQuery substitutes the bindings
 * into the query text when a command executes. Every query command goes through
 * ExecuteSparqlOperation, which starts the service call as a monitored workspace operation and
 * then feeds the result to a handler.
 */
namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Prism.Mvvm.ViewModels.Operation;
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;

    using Vallavan.License;
    using Vallavan.Basis;
    using Vallavan.Semantics;
    using Vallavan.Index;
    using Vallavan.Syntax;
    using Vallavan.Graph;
    using Vallavan.Graph.Sparql;

    /// <summary>
    /// A closed set of five service states. Each state is a shared singleton built from an integer
    /// tag, and equality, hashing and ordering all use only that tag. The resulting order is
    /// Unavailable &lt; ExportingTriples &lt; Starting &lt; Running &lt; Stopping.
    /// </summary>
    public sealed class WorkspaceCodeGraphServiceViewModelStatus :
        IEquatable<WorkspaceCodeGraphServiceViewModelStatus>,
        IStructuralEquatable,
        IComparable<WorkspaceCodeGraphServiceViewModelStatus>,
        IComparable,
        IStructuralComparable
    {
        /// <summary>
        /// Tag values: 0 Unavailable, 1 ExportingTriples, 2 Starting, 3 Running, 4 Stopping.
        /// </summary>
        internal readonly int _tag;

        internal WorkspaceCodeGraphServiceViewModelStatus(int tag)
        {
            _tag = tag;
        }

        public static WorkspaceCodeGraphServiceViewModelStatus Unavailable { get; } = new WorkspaceCodeGraphServiceViewModelStatus(0);

        public static WorkspaceCodeGraphServiceViewModelStatus ExportingTriples { get; } = new WorkspaceCodeGraphServiceViewModelStatus(1);

        public static WorkspaceCodeGraphServiceViewModelStatus Starting { get; } = new WorkspaceCodeGraphServiceViewModelStatus(2);

        public static WorkspaceCodeGraphServiceViewModelStatus Running { get; } = new WorkspaceCodeGraphServiceViewModelStatus(3);

        public static WorkspaceCodeGraphServiceViewModelStatus Stopping { get; } = new WorkspaceCodeGraphServiceViewModelStatus(4);

        public bool IsUnavailable => Tag == 0;

        public bool IsExportingTriples => Tag == 1;

        public bool IsStarting => Tag == 2;

        public bool IsRunning => Tag == 3;

        public bool IsStopping => Tag == 4;

        public int Tag => _tag;

        public override string ToString()
        {
            switch (_tag)
            {
                case 0: return "Unavailable";
                case 1: return "ExportingTriples";
                case 2: return "Starting";
                case 3: return "Running";
                // Any tag other than 0 to 3 prints as Stopping.
                default: return "Stopping";
            }
        }

        public int CompareTo(WorkspaceCodeGraphServiceViewModelStatus obj)
        {
            // A null argument sorts before every status, so the result is 1.
            if (obj == null)
            {
                return 1;
            }

            // Returns the raw tag difference, not just -1, 0 or 1: Running (3) against Unavailable
            // (0) gives 3, and Starting (2) against Stopping (4) gives -2.
            return _tag == obj._tag ? 0 : _tag - obj._tag;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an object of another type; a null object
            // casts to null and yields 1.
            return CompareTo((WorkspaceCodeGraphServiceViewModelStatus)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The comparer is ignored; ordering is always by tag.
            return CompareTo((WorkspaceCodeGraphServiceViewModelStatus)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            return _tag;
        }

        public override int GetHashCode()
        {
            // The hash is the tag itself, which matches the tag-based Equals.
            return _tag;
        }

        public bool Equals(WorkspaceCodeGraphServiceViewModelStatus obj, IEqualityComparer comp)
        {
            // The comparer is ignored; equality is always by tag.
            return Equals(obj);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            return obj is WorkspaceCodeGraphServiceViewModelStatus other && Equals(other, comp);
        }

        public bool Equals(WorkspaceCodeGraphServiceViewModelStatus obj)
        {
            return obj != null && _tag == obj._tag;
        }

        public override bool Equals(object obj)
        {
            return obj is WorkspaceCodeGraphServiceViewModelStatus other && Equals(other);
        }
    }

    public partial class CodeGraphServiceViewModel : ViewModel
    {
        /// <summary>
        /// Supplies the application's developer feature flag and the operation runner that every
        /// query goes through.
        /// </summary>
        internal IWorkspaceService workspace;
        internal WorkspaceGraphDiagnosticsViewModel diagnostics;
        /// <summary>
        /// Replaced by SetRestartedService. Members read this field when they run, so later queries
        /// go to the new service.
        /// </summary>
        internal ICodeGraphService codeGraphService;

        internal ImmutableArray<KnownQueryViewModel> queries;

        internal ObservableCollection<SparqlTemplateArgumentViewModel> selectedQueryParameters = new ObservableCollection<SparqlTemplateArgumentViewModel>();

        /// <summary>
        /// Stays -1 until a template is chosen. It is also -1 if SetQueryCommand receives a query
        /// not in Queries, because ImmutableArray.IndexOf returns -1 in that case.
        /// </summary>
        internal int selectedQueryIndex = -1;

        internal string sparqlQuery = "";

        /// <summary>
        /// The graph node the node commands act on; null disables Describe, Contextualize and
        /// NavigateToNode.
        /// </summary>
        internal Nullable<int> nodeId = null;
        /// <summary>
        /// Text of the last query result or error; isNodeOutputError tells which one it is.
        /// </summary>
        internal string nodeOutput = "";
        internal bool isNodeOutputError = false;

        /// <summary>
        /// Starts null and is exposed read-only through ProceduralCommitAnalysis.
        /// </summary>
        internal global::FSharp.Control.IAsyncEnumerable<CommitAnalysisResult> proceduralCommitAnalysis = null;

        public CodeGraphServiceViewModel(
            IWorkspaceService workspace,
            WorkspaceGraphDiagnosticsViewModel diagnostics,

            // NOTE: The code graph service is never disposed.
            ICodeGraphService codeGraphService,
            ImmutableArray<KnownQueryViewModel> queries)
            : base()
        {
            this.workspace = workspace;
            this.diagnostics = diagnostics;
            this.codeGraphService = codeGraphService;
            this.queries = queries;
        }

        public bool HasDeveloperFeature =>
            workspace.Application.HasDeveloperFeature;


        public int SyntaxTranslationErrorCount
        {
            get
            {
                // Read from the current service's configuration on every get, with no caching, so
                // after SetRestartedService it reflects the new service's graph index.
                WorkspaceCodeGraphIndex graphIndex = codeGraphService.Configuration.WorkspaceGraphIndex;

                return graphIndex.SyntaxTranslationErrors.Count;
            }
        }

        public int NameResolutionTranslationErrorCount
        {
            get
            {
                // Like SyntaxTranslationErrorCount, this is read fresh from the current service on
                // each get.
                WorkspaceCodeGraphIndex graphIndex = codeGraphService.Configuration.WorkspaceGraphIndex;

                return graphIndex.NameResolutionTranslationErrors.Count;
            }
        }

        public ICodeGraphService Service => codeGraphService;

        public global::FSharp.Control.IAsyncEnumerable<CommitAnalysisResult> ProceduralCommitAnalysis =>
            proceduralCommitAnalysis;

        public void SetRestartedService(ICodeGraphService restartedService)
        {
            // Swaps in the service after a restart. Commands pick up the new service at their next
            // execution because they read codeGraphService when they run.
            codeGraphService = restartedService;

            // Raises PropertyChanged for Diagnostics so bound views re-read it.
            propertyChanged.Trigger(this, new PropertyChangedEventArgs("Diagnostics"));
        }

        /// <summary>
        /// True only when getDeveloperDiagnostics returns at least one entry and the application
        /// has the developer feature. getDeveloperDiagnostics is called on every get, as it is by
        /// DeveloperDiagnostics.
        /// </summary>
        public bool ShowDeveloperDiagnostics =>
            (getDeveloperDiagnostics().Length > 0)
            && workspace.Application.HasDeveloperFeature;

        public DiagnosticPropertyViewModel[] DeveloperDiagnostics => getDeveloperDiagnostics();

        public WorkspaceGraphDiagnosticsViewModel Diagnostics => diagnostics;

        public ImmutableArray<KnownQueryViewModel> Queries => queries;

        public string SparqlQuery
        {
            get
            {
                return sparqlQuery;
            }

            set
            {
                Set(ref sparqlQuery, value, nameof(SparqlQuery));
            }
        }

        public int SelectedQueryIndex
        {
            get
            {
                return selectedQueryIndex;
            }

            set
            {
                Set(ref selectedQueryIndex, value, nameof(SelectedQueryIndex));
            }
        }

        public ObservableCollection<SparqlTemplateArgumentViewModel> SelectedQueryParameters => selectedQueryParameters;

        /// <summary>
        /// Lazily turns each selected parameter into a typed binding, in collection order. The
        /// value string is passed through as text; only the type IRI is parsed.
        /// </summary>
        public IEnumerable<TypedVariableBinding> QueryArguments
        {
            get
            {
                foreach (var sparqlTemplateArgumentViewModel in SelectedQueryParameters)
                {
                    var name = sparqlTemplateArgumentViewModel.Name;
                    var valueString = sparqlTemplateArgumentViewModel.ValueString;

                    var parsedType = SparqlXsdUtil.parseTypeIri(sparqlTemplateArgumentViewModel.Type);

                    // Enumeration stops with an exception at the first parameter whose type IRI
                    // does not parse, so reading FormattedSparqlQuery throws as well.
                    if (parsedType.IsError)
                    {
                        throw new Exception("Invalid type");
                    }

                    var typ = parsedType.ResultValue;

                    yield return new TypedVariableBinding(name, valueString, typ);
                }
            }
        }

        /// <summary>
        /// Recomputed on every read from the current query text and parameters. Commands therefore
        /// run whatever the user has edited since picking the template.
        /// </summary>
        public string FormattedSparqlQuery =>
            SparqlMetadata.ReplaceVariables(QueryArguments, sparqlQuery);

        /// <summary>
        /// A new command is built on each get. Executing it with a KnownQueryViewModel loads that
        /// query's template text, its index and one fresh argument row per declared parameter.
        /// </summary>
        public ICommand SetQueryCommand =>
            FuncCommand.New(FuncConvert.FromAction<object>(obj =>
            {
                // A plain cast: null passes and takes the else branch, while an object of another
                // type throws InvalidCastException.
                var queryViewModel = (KnownQueryViewModel)obj;

                if (queryViewModel != null)
                {
                    var template = queryViewModel.SparqlQuery;

                    // The template text replaces any query the user has edited.
                    SparqlQuery = template;

                    SelectedQueryIndex = Queries.IndexOf(queryViewModel);

                    // Cleared before adding so that rows from the previously selected template do
                    // not remain.
                    SelectedQueryParameters.Clear();

                    SelectedQueryParameters.AddRange(queryViewModel.Parameters.Select(parameter => new SparqlTemplateArgumentViewModel(parameter)));
                }
                else
                {
                    // Null clears the parameters but leaves SparqlQuery and SelectedQueryIndex as
                    // they were.
                    SelectedQueryParameters.Clear();
                }
            }));

        public Nullable<int> NodeId
        {
            get
            {
                return nodeId;
            }

            set
            {
                // Acts only when SetAndThen reports a change. The node commands are rebuilt on
                // each get and their conditions read NodeId, so raising change notifications for
                // them makes bindings fetch commands with an up-to-date enabled state.
                if (SetAndThen(ref nodeId, value, nameof(NodeId)))
                {
                    OnPropertiesChanged(new string[]
                    {
                        nameof(DescribeSparqlCommand),
                        nameof(ContextualizeCommand),
                        nameof(NavigateToNodeCommand)
                    });
                }
            }
        }

        public string NodeOutput
        {
            get { return nodeOutput; }
            set { Set(ref nodeOutput, value, nameof(NodeOutput)); }
        }

        public bool IsNodeOutputError
        {
            get { return isNodeOutputError; }
            set { Set(ref isNodeOutputError, value, nameof(IsNodeOutputError)); }
        }

        public FSharpAsync<Unit> ShutdownAsync(IProgress<ProgressInfo> progress)
        {
            // Delay defers the StopAsync call until the returned async runs, so calling
            // ShutdownAsync alone does not stop the service; progress reports are forwarded to
            // StopAsync.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                    codeGraphService.StopAsync(progress: progress)));
        }

        public ICommand QueryCommand
        {
            get
            {
                // A successful result goes to NodeOutput with the error flag cleared; an error
                // result goes to NodeOutput with the flag set. The flag is set first, so observers
                // of NodeOutput already see the matching flag.
                FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> handler =
                    FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(result =>
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                            {
                                if (result.IsOk)
                                {
                                    IsNodeOutputError = false;
                                    NodeOutput = result.ResultValue;
                                }
                                else
                                {
                                    IsNodeOutputError = true;
                                    NodeOutput = result.ErrorValue;
                                }

                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            })));

                // Always executable. FormattedSparqlQuery is evaluated when the command runs, not
                // when it is built.
                return new FuncCommand(
                    FuncConvert.FromFunc<object, bool>(obj => true),
                    FuncConvert.FromAction<object>(obj =>
                        ExecuteSparqlOperation(FormattedSparqlQuery, handler)));
            }
        }

        internal FSharpAsync<FSharpResult<string, string>> ExecuteSparqlAsync(string query)
        {
            // Deferred until run, like ShutdownAsync. It asks the service for tabular results and
            // passes no progress reporter.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<FSharpResult<string, string>>>(_ =>
                    codeGraphService.ExecuteSparqlAsync(query, resultsFormat: SparqlResultFormat.Tabular, progress: null)));
        }

        internal void ExecuteSparqlOperation(string query, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> resultHandler)
        {
            // Binds the query to the result handler as a single async and hands it to
            // StartAndMonitor, so it runs as a monitored workspace operation. The handler sees the
            // result only after the service call completes.
            var op =
                workspace.Operations.StartAndMonitor(
                    FuncConvert.FromFunc<OperationViewModel, FSharpAsync<Unit>>(opModel =>
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                            ExecuteSparqlAsync(query),
                            resultHandler)),
                    null,
                    null,
                    null);
        }

        /// <summary>
        /// Behaves like QueryCommand, but FeatureCommand gates it behind the developer feature.
        /// </summary>
        public FeatureCommand ExecuteSparqlCommand =>
            FeatureCommand.New(PrismFeature.Developer, null, null, null, null)
                .SetHandler<object>(FuncConvert.FromAction<FSharpOption<object>>(parameter =>
                    ExecuteSparqlOperation(
                        FormattedSparqlQuery,
                        FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(res =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                                {
                                    if (res.IsOk)
                                    {
                                        IsNodeOutputError = false;
                                        NodeOutput = res.ResultValue;
                                    }
                                    else
                                    {
                                        IsNodeOutputError = true;
                                        NodeOutput = res.ErrorValue;
                                    }

                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))))));

        /// <summary>
        /// Enabled only while NodeId has a value. For NodeId 42 it sends DESCRIBE &lt;%id%[42]&gt;
        /// and shows the result in NodeOutput.
        /// </summary>
        public FeatureCommand DescribeSparqlCommand =>
            FeatureCommand.New(PrismFeature.Developer, null, null, null, null)
                .SetCondition<object>(FuncConvert.FromFunc<FSharpOption<object>, bool>(node =>
                {
                    // The condition ignores the command parameter and checks only NodeId.
                    if (NodeId.HasValue)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }))
                .SetHandler<object>(FuncConvert.FromAction<FSharpOption<object>>(parameter =>
                    ExecuteSparqlOperation(
                        $"DESCRIBE <%id%[{NodeId.Value}]>",
                        FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(res =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                                {
                                    if (res.IsOk)
                                    {
                                        IsNodeOutputError = false;
                                        NodeOutput = res.ResultValue;
                                    }
                                    else
                                    {
                                        IsNodeOutputError = true;
                                        NodeOutput = res.ErrorValue;
                                    }

                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))))));

        /// <summary>
        /// Works like DescribeSparqlCommand but uses the CONTEXT verb; for NodeId 42 it sends
        /// CONTEXT &lt;%id%[42]&gt;.
        /// </summary>
        public FeatureCommand ContextualizeCommand =>
            FeatureCommand.New(PrismFeature.Developer, null, null, null, null)
                .SetCondition<object>(FuncConvert.FromFunc<FSharpOption<object>, bool>(node =>
                {
                    if (NodeId.HasValue)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }))
                .SetHandler<object>(FuncConvert.FromAction<FSharpOption<object>>(parameter =>
                    ExecuteSparqlOperation(
                        $"CONTEXT <%id%[{NodeId.Value}]>",
                        FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(res =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                                {
                                    if (res.IsOk)
                                    {
                                        IsNodeOutputError = false;
                                        NodeOutput = res.ResultValue;
                                    }
                                    else
                                    {
                                        IsNodeOutputError = true;
                                        NodeOutput = res.ErrorValue;
                                    }

                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))))));

        /// <summary>
        /// Sends the same DESCRIBE query as DescribeSparqlCommand, but passes a successful result's
        /// text to Diagnostics.NavigateToWorkspaceItem instead of showing it.
        /// </summary>
        public FeatureCommand NavigateToNodeCommand =>
            FeatureCommand.New(PrismFeature.Developer, null, null, null, null)
                .SetCondition<object>(FuncConvert.FromFunc<FSharpOption<object>, bool>(node =>
                {
                    if (NodeId.HasValue)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }))
                .SetHandler<object>(FuncConvert.FromAction<FSharpOption<object>>(parameter =>
                    ExecuteSparqlOperation(
                        $"DESCRIBE <%id%[{NodeId.Value}]>",
                        FuncConvert.FromFunc<FSharpResult<string, string>, FSharpAsync<Unit>>(res =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                                {
                                    // A failed query is dropped here, leaving NodeOutput and
                                    // IsNodeOutputError unchanged.
                                    if (res.IsOk)
                                    {
                                        Diagnostics.NavigateToWorkspaceItem(res.ResultValue);
                                    }

                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))))));
    }
}
