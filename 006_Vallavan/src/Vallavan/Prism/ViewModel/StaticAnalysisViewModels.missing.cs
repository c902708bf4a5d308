using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.License;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel {
    // What StaticAnalysisViewModels.cs calls on the object and declaration analyses and leaves out.
    public sealed partial class ObjectStaticAnalysisViewModel {
        /// <summary>One insight found by the search: it goes to its declaration on the UI thread (the results are bound there).</summary>
        internal void EmitInsight(StaticAnalysisResult result) =>
            UIThread.Safe(() => this.addStaticAnalysisResult(result), null);
    }

    public sealed partial class DeclarationStaticAnalysisViewModel {
        /// <summary>
        /// The analysis of one declaration of the object (the one the navigation key names): its insights
        /// in analysis order, its declaration and graph node looked up over the object's code graph.
        /// </summary>
        public DeclarationStaticAnalysisViewModel(IMemorySafeWorkspaceService workspace, ObjectStaticAnalysisViewModel objectAnalysis, NavigationKey key, FSharpFunc<ObjectIndexProperty, string> resolvePath) {
            this.workspace = workspace;
            this.objectAnalysis = objectAnalysis;
            this.key = key;
            this.resolvePath = resolvePath;
            this.readOnlyResults = new ReadOnlyObservableCollection<StaticAnalysisResultViewModel>(this.results);
            this.resultsView = new ListCollectionView<StaticAnalysisResultViewModel, ObservableCollection<StaticAnalysisResultViewModel>>(this.results);
            var service = objectAnalysis.service.Service;
            this.getDeclarationRefAsync = CodeGraphServiceExtensions.DeclarationOfKeyAsync(service, key, workspace.Symbols);
            this.getNodeIdAsync = DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpOption<int>>>.FromConverter(_ => {
                var node = CodeGraphServiceExtensions.TryGetNodeId(service, key, workspace.Symbols);
                return DefaultAsyncBuilder.Return(node.IsValueSome ? FSharpOption<int>.Some(node.Value) : null);
            }));
        }

        /// <summary>The kind a declaration is shown as ("Procedure", "Trigger"...); none for a reference to no declaration.</summary>
        internal static string declarationKind(DeclarationReference declaration) {
            var local = declaration is DeclarationReference.ExternalReference external ? external.Item2 : declaration;
            if (local is null || local.IsUnresolvableReference || local.IsObjectReference || local.IsExternalReference)
                return null;
            var name = local.GetType().Name;
            return name.EndsWith("DeclarationReference", StringComparison.Ordinal) ? name.Substring(0, name.Length - "DeclarationReference".Length) : name;
        }

        /// <summary>Adds the finding's certainty (which its severity ranks) to the data operation's entry.</summary>
        internal static void setRimdSeverity(NodeLabel discoveryType, RimdStaticAnalysisViewModel item, int severity) {
            var certainty = NodeLabelClassificationExtensions.TryCertainty(discoveryType);
            if (severity > 0 && certainty.IsValueSome)
                item.AddTriggerCertainty(certainty.Value);
        }

        /// <summary>The graph and flow commands need the analysis over and the object in the active code graph.</summary>
        internal FSharpFunc<T, bool> canExecuteProceduralGraph<T>() =>
            FSharpFunc<T, bool>.FromConverter(_ => this.objectAnalysis.IsOk && this.objectAnalysis.tryObjectNode().IsValueSome);

        internal FSharpFunc<T, bool> canExecuteProceduralFlow<T>() => this.canExecuteProceduralGraph<T>();

        /// <summary>The commit details: the reachable nodes that commit, found as an operation and shown in the flows window.</summary>
        internal FSharpFunc<T, Unit> executeCommitDetails<T>() => new StaticAnalysis.ShowCommitDetails<T> { @this = this };

        internal FSharpFunc<T, bool> canExecuteCommitDetails<T>() => new StaticAnalysis.CanShowCommitDetails<T> { @this = this };

        /// <summary>The table operations overview: the tables the declaration reaches and the operations on them, in their window.</summary>
        internal FSharpFunc<object, Unit> executeRimdDetails() => new StaticAnalysis.ShowRimdOverview { @this = this };

        internal FSharpFunc<T, bool> canExecuteRimdDetails<T>() => new StaticAnalysis.CanShowRimdOverview<T> { @this = this };

        /// <summary>Opens the flows window on the declaration's outbound flows, once its declaration is known.</summary>
        internal FSharpAsync<Unit> showOutboundFlowsAsync() =>
            DefaultAsyncBuilder.Bind(this.getDeclarationRefAsync, FSharpFunc<FSharpOption<DeclarationReference>, FSharpAsync<Unit>>.FromConverter(declaration => {
                if (declaration is not null)
                    UIThread.Safe(() => this.workspace.WorkspaceDialogService.FlowsWindow(new FlowOptions(FlowScenario.NewOutboundFlows(declaration.Value, null), null)), null);
                return DefaultAsyncBuilder.Zero();
            }));
    }
}
