using System.Collections.Frozen;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services.WorkspaceQuery;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Prism.ViewModel {
    public sealed partial class ObjectStaticAnalysisViewModel {
        /// <summary>Static init state of the analysis traces; the async entry points need it at 4.</summary>
        internal static int initStage;

        /// <summary>
        /// The static analysis of an object: its declarations' insights, found over the active code
        /// graph for the object and the objects that extend it. With start, the search runs at once;
        /// otherwise the insights are handed in (CompleteWith).
        /// </summary>
        public ObjectStaticAnalysisViewModel(IMemorySafeWorkspaceService workspace, ActiveCodeGraphServiceViewModel service, int objectSymbol, bool start) {
            // The traces the insights search reads are set up by StaticAnalysis's static constructor,
            // which no member of it that the search uses runs by itself.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StaticAnalysis).TypeHandle);
            this.workspace = workspace;
            this.service = service;
            this.objectSymbol = objectSymbol;
            this.descriptor = $"{workspace.Symbols.Object(objectSymbol).ObjectType} {workspace.Symbols.Name(objectSymbol)}";
            this.logger = Serilog.Log.ForContext<ObjectStaticAnalysisViewModel>();
            this.cancellationTokenSource = new CancellationTokenSource();
            this.status = StaticAnalysisStatus.Pending;
            var extendedObjectSet = workspace.Symbols.Extensions(objectSymbol).ToFrozenSet();
            this.immediateInsightsAsync = DefaultAsyncBuilder.Delay(
                new StaticAnalysis.ImmediateInsightsStart { @this = this, extendedObjectSet = extendedObjectSet });
            if (start)
                this.Start();
        }

        /// <summary>Takes insights found before: each goes to its declaration, then the analysis is over.</summary>
        public void CompleteWith(FSharpList<StaticAnalysisResult> results) {
            foreach (var result in results)
                this.addStaticAnalysisResult(result);
            this.Status = StaticAnalysisStatus.Ok;
            this.OnAnalysisEnded();
        }

        /// <summary>The search failed (or was canceled): the analysis ends in that state.</summary>
        public void Fail(System.Exception ex) {
            if (ex is System.OperationCanceledException) {
                this.Status = StaticAnalysisStatus.Canceled;
            } else {
                this.logger.Error(ex, "The static analysis of {Object} failed", this.descriptor);
                this.Status = StaticAnalysisStatus.Failed;
            }
            this.OnAnalysisEnded();
        }

        /// <summary>The search is over: the analysis is done.</summary>
        public void Complete() {
            this.Status = StaticAnalysisStatus.Ok;
            this.OnAnalysisEnded();
        }

        /// <summary>Hands an insight (its case's item) to the view model of the declaration it is about.</summary>
        internal void onStaticAnalysisResult<T>(StaticAnalysisResult result, T item) {
            FSharpFunc<DeclarationStaticAnalysisViewModel, Unit> action = item switch {
                RimdAnalysisResult rimd => new StaticAnalysis.AddRimdToDeclaration(rimd),
                NodeAnalysisResult node when result is StaticAnalysisResult.UserAction => new StaticAnalysis.AddUserActionToDeclaration(node),
                NodeAnalysisResult node when result is StaticAnalysisResult.EventPublisher => new StaticAnalysis.AddEventPublisherToDeclaration(node),
                _ => StaticAnalysis.AddCommitToDeclaration.Instance,
            };
            global::Prism.Core.StaticAnalysis.WithTargetDeclaration(this, result, action);
        }
    }
}
