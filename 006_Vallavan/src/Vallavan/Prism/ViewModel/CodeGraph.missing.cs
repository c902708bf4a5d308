using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel;

// The constructors of the active code graph service's query closures (CodeGraph.cs), each taking
// the fields it reads, and the node output's step onto the UI thread.
internal static partial class CodeGraph
{
    internal sealed partial class FormatSparqlResult
    {
        public string query;

        internal FormatSparqlResult(string query) => this.query = query;
    }

    internal sealed partial class ExecuteSparqlOperationDelayed
    {
        internal ExecuteSparqlOperationDelayed(ActiveCodeGraphServiceViewModel @this, string query, FSharpFunc<FSharpResult<string, string>, FSharpAsync<Unit>> resultHandler, OperationViewModel op)
        {
            this.@this = @this;
            this.query = query;
            this.resultHandler = resultHandler;
            this.op = op;
        }
    }

    internal sealed partial class ShowNodeOutput
    {
        internal ShowNodeOutput(ActiveCodeGraphServiceViewModel @this) => this.@this = @this;
    }

    internal sealed partial class SetNodeOutput
    {
        internal SetNodeOutput(ActiveCodeGraphServiceViewModel @this, FSharpResult<string, string> result)
        {
            this.@this = @this;
            this.result = result;
        }
    }

    internal sealed partial class BindSetNodeOutput
    {
        internal BindSetNodeOutput(ActiveCodeGraphServiceViewModel @this, FSharpResult<string, string> result, FSharpAsync<Unit> computation)
        {
            this.@this = @this;
            this.result = result;
            this.computation = computation;
        }
    }

    internal sealed partial class ShowNodeOutputDelayed
    {
        internal ShowNodeOutputDelayed(ActiveCodeGraphServiceViewModel @this, FSharpResult<string, string> result)
        {
            this.@this = @this;
            this.result = result;
        }

        /// <summary>The node output is a view property: it is set once the workflow is on the UI thread.</summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
            AsyncPrimitives.MakeAsync<Unit>(new BindSetNodeOutput(this.@this, this.result, UIThreadExtensions.switchToUI()));
    }
}
