/*
 * Runs SPARQL queries against the code-graph service held by an ActiveCodeGraphServiceViewModel
 * and delivers each outcome. It does this through small F# function objects chained with F# async
 * primitives. Two command pairs decide whether a query may run and then build the query text; each
 * hands it, with a result handler, to ExecuteSparqlOperation. The operation body sets titles on an
 * OperationViewModel and starts ExecuteSparqlAsync. It then binds the resulting FSharpResult to
 * the handler through BindSparqlResult, InvokeResultHandler, BindHandlerResult and ReturnUnit. One
 * handler opens the text in a temporary file; another writes it into the view model's node output
 * and error flag.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Sparql;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel;

internal static partial class CodeGraph
{
    internal sealed partial class FormatSparqlResult : FSharpFunc<string, FSharpAsync<FSharpResult<string, string>>>
    {
        /// <summary>
        /// Always yields Ok, never Error. The query appears above the result under underlined
        /// headings. For query " SELECT ?s " and result "x\n", the joined lines are Query, =====,
        /// blank, "SELECT ?s", blank, Results, =======, blank, "x", with both parts trimmed.
        /// </summary>
        public override FSharpAsync<FSharpResult<string, string>> Invoke(string result)
        {
            var text =
              String.Join(Environment.NewLine, [
                "Query",
                "=====",
                "",
                query.Trim(),
                "",
                "Results",
                "=======",
                "",
                result.Trim() ]);
            var res =
              FSharpResult<string, string>.NewOk(text);
            // The text is already built, so the async needs no further work; ReturnFormattedResult
            // completes it at once with the stored Ok value.
            return AsyncPrimitives.MakeAsync((FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>)new ReturnFormattedResult(res));
        }
    }

    /// <summary>
    /// Continuation that runs a string-producing async and feeds its text, together with the query
    /// it was built with, into FormatSparqlResult. The async therefore ends with the formatted Ok
    /// text.
    /// </summary>
    [Serializable]
    internal sealed class BindSparqlQuery : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        public string query;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<string> computation;

        [DebuggerNonUserCode]
        internal BindSparqlQuery(string query, FSharpAsync<string> computation)
        {
            this.query = query;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<string, FSharpAsync<FSharpResult<string, string>>>)new FormatSparqlResult(query));
        }
    }

    /// <summary>
    /// Completes the async it is started in with a result fixed at construction, doing no other
    /// work.
    /// </summary>
    [Serializable]
    internal sealed class ReturnFormattedResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpResult<string, string> value;

        [DebuggerNonUserCode]
        internal ReturnFormattedResult(FSharpResult<string, string> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            return AsyncActivation<FSharpResult<string, string>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Same shape as ReturnFormattedResult: it completes its async immediately with the stored
    /// result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnSparqlResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpResult<string, string> value;

        [DebuggerNonUserCode]
        internal ReturnSparqlResult(FSharpResult<string, string> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            return AsyncActivation<FSharpResult<string, string>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Same shape as ReturnSparqlResult: it finishes with the stored result and performs nothing
    /// else.
    /// </summary>
    [Serializable]
    internal sealed class ReturnSparqlResultAlternate : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpResult<string, string> value;

        [DebuggerNonUserCode]
        internal ReturnSparqlResultAlternate(FSharpResult<string, string> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            return AsyncActivation<FSharpResult<string, string>>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Operation body that receives the OperationViewModel and returns the whole query-and-handle
    /// workflow for it. It carries the view model, the query and the result handler.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteSparqlOperationBody : FSharpFunc<Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;
        public string query;
        public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler;

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op)
        {
            // Delay defers the title updates and the ExecuteSparqlAsync call until the returned
            // async is started, not when the body is invoked. Each start repeats them.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>((FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)new CodeGraph.ExecuteSparqlOperationDelayed(this.@this, query, resultHandler, op));
        }
    }

    [Serializable]
    internal sealed partial class ExecuteSparqlOperationDelayed : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;
        public string query;
        public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler;
        public Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel op;

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Titles are set before the query runs, so the operation shows what it is doing while
            // waiting. DetailTitle carries the full query text.
            op.GeneralTitle = "Execute SPARQL";
            op.Title = "Execute SPARQL";
            op.DetailTitle = query;
            // Only creates the query's async here. BindSparqlResult below runs it and passes its
            // FSharpResult to resultHandler, so the handler sees both success and error outcomes.
            var computation = this.@this.ExecuteSparqlAsync(query);

            return AsyncPrimitives.MakeAsync(
                (FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>)new CodeGraph.BindSparqlResult(resultHandler, computation));
        }
    }

    /// <summary>
    /// Shared, stateless continuation that completes an async with the unit value, which is
    /// represented as null.
    /// </summary>
    [Serializable]
    internal sealed class UnitSuccess : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal UnitSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
        }

        internal static readonly CodeGraph.UnitSuccess Instance = new CodeGraph.UnitSuccess();
    }

    /// <summary>
    /// Final step after a handler's async: it ignores the unit it receives and returns an async
    /// that completes immediately through UnitSuccess.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerNonUserCode]
        internal ReturnUnit()
        {
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            return AsyncPrimitives.MakeAsync((FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>)CodeGraph.UnitSuccess.Instance);
        }

        internal static readonly CodeGraph.ReturnUnit Instance = new CodeGraph.ReturnUnit();
    }

    /// <summary>
    /// Runs the handler's async and then ReturnUnit, so the outer operation completes only after
    /// the handler has finished.
    /// </summary>
    [Serializable]
    internal sealed class BindHandlerResult : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        [DebuggerNonUserCode]
        internal BindHandlerResult(FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)CodeGraph.ReturnUnit.Instance);
        }
    }

    /// <summary>
    /// Called with the query's FSharpResult. It asks the stored handler for its async and wraps it
    /// in BindHandlerResult so the handler's work runs as part of the same chain.
    /// </summary>
    [Serializable]
    internal sealed class InvokeResultHandler : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler;

        [DebuggerNonUserCode]
        internal InvokeResultHandler(FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler)
        {
            this.resultHandler = resultHandler;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(FSharpResult<string, string> result)
        {
            var computation = resultHandler.Invoke(result);

            return AsyncPrimitives.MakeAsync(
                (FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>)new CodeGraph.BindHandlerResult(computation));
        }
    }

    /// <summary>
    /// First step of the operation chain. It runs the query computation and passes its result to
    /// InvokeResultHandler, which keeps the order: query first, then handler, then unit completion.
    /// </summary>
    [Serializable]
    internal sealed class BindSparqlResult : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpResult<string, string>> computation;

        [DebuggerNonUserCode]
        internal BindSparqlResult(FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>> resultHandler, FSharpAsync<FSharpResult<string, string>> computation)
        {
            this.resultHandler = resultHandler;
            this.computation = computation;
        }

        /// <summary>
        /// Binding here makes the handler wait for the query; the handler never runs before
        /// ExecuteSparqlAsync's computation has produced a result.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>>)new CodeGraph.InvokeResultHandler(resultHandler));
        }
    }

    /// <summary>
    /// Can-execute check for running the user's query. The status is tested first, so an inactive
    /// service reports "Service is not active" even when Sparql is also null.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteQueryCanExecute : FSharpFunc<object, CommandArgumentStatus>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

        public override CommandArgumentStatus Invoke(object parameter)
        {
            CodeGraphStatus graphStatus =
              this.@this.service.Status;
            CodeGraphStatus activeStatus =
              CodeGraphStatus.Active;
            // Compares with F# generic structural equality rather than reference identity, so any
            // value equal to CodeGraphStatus.Active counts as active.
            bool notActive =
              !graphStatus.Equals(activeStatus, LanguagePrimitives.GenericEqualityComparer);

            if (notActive)
            {
                return CommandArgumentStatus.NewConditionFailure("Service is not active");
            }
            else if (this.@this.service.Sparql == null)
            {
                return CommandArgumentStatus.NewConditionFailure("SPARQL is not supported by the service");
            }
            else
            {
                return CommandArgumentStatus.Enabled;
            }
        }
    }

    /// <summary>
    /// Execute action for the user's query. It fills in the query's variables and routes the
    /// outcome to a temporary text file.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteQueryExecuted : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

        public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
        {
            // Variables in the stored sparqlQuery are replaced from QueryArguments before anything
            // is sent, so the service receives the substituted text.
            var query =
              SparqlMetadata.replaceVariables(
                this.@this.QueryArguments,
                this.@this.sparqlQuery);
            // Shared singleton handler; it carries no state, so one instance serves every run.
            var resultHandler =
              CodeGraph.OpenResultAsTextFile.Instance;
            this.@this.ExecuteSparqlOperation(query, resultHandler);

            // Returns null as the F# unit value.
            return null;
        }
    }

    /// <summary>
    /// Handler that shows a query outcome, success or error, as a temporary text file.
    /// </summary>
    [Serializable]
    internal sealed class OpenResultAsTextFile : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerNonUserCode]
        internal OpenResultAsTextFile()
        {
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(FSharpResult<string, string> result)
        {
            // Delays reading the result and opening the file until the returned async is started.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>((FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)new CodeGraph.OpenResultAsTextFileDelayed(result));
        }

        internal static readonly CodeGraph.OpenResultAsTextFile Instance = new CodeGraph.OpenResultAsTextFile();
    }

    /// <summary>
    /// Holds the result for the delayed file-opening step.
    /// </summary>
    [Serializable]
    internal sealed class OpenResultAsTextFileDelayed : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public FSharpResult<string, string> result;

        [DebuggerNonUserCode]
        internal OpenResultAsTextFileDelayed(FSharpResult<string, string> result)
        {
            this.result = result;
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Error text and result text are written the same way, so the file alone doesn't
            // distinguish a failed query from a successful one.
            var text =
              result.IsError
              ? result.ErrorValue
              : result.ResultValue;
            // Only creates the file-opening async; BindOpenTextFile runs it and then finishes with
            // unit.
            var computation = Shell.openTemporaryTextFileAsync(text);

            return AsyncPrimitives.MakeAsync(
                (FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>)new CodeGraph.BindOpenTextFile(computation));
        }
    }

    /// <summary>
    /// Singleton continuation completing the file-opening chain with unit.
    /// </summary>
    [Serializable]
    internal sealed class OpenTextFileSuccess : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal OpenTextFileSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
        }

        internal static readonly CodeGraph.OpenTextFileSuccess Instance = new CodeGraph.OpenTextFileSuccess();
    }

    /// <summary>
    /// Ignores the unit from the file-opening async and finishes the handler through
    /// OpenTextFileSuccess.
    /// </summary>
    [Serializable]
    internal sealed class OpenTextFileReturnUnit : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerNonUserCode]
        internal OpenTextFileReturnUnit()
        {
        }

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            return AsyncPrimitives.MakeAsync((FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>)CodeGraph.OpenTextFileSuccess.Instance);
        }

        internal static readonly CodeGraph.OpenTextFileReturnUnit Instance = new CodeGraph.OpenTextFileReturnUnit();
    }

    /// <summary>
    /// Runs the file-opening computation, then OpenTextFileReturnUnit, so the handler completes
    /// only after that async has finished.
    /// </summary>
    [Serializable]
    internal sealed class BindOpenTextFile : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        [DebuggerNonUserCode]
        internal BindOpenTextFile(FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)CodeGraph.OpenTextFileReturnUnit.Instance);
        }
    }

    /// <summary>
    /// Can-execute check for describing the current node. It repeats the service checks and adds a
    /// third test for a node id, in that order, so the first failing condition supplies the
    /// message.
    /// </summary>
    [Serializable]
    internal sealed class DescribeNodeCanExecute : FSharpFunc<object, CommandArgumentStatus>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

        public override CommandArgumentStatus Invoke(object parameter)
        {
            CodeGraphStatus graphStatus =
              this.@this.service.Status;
            CodeGraphStatus activeStatus =
              CodeGraphStatus.Active;
            bool notActive =
              !graphStatus.Equals(activeStatus, LanguagePrimitives.GenericEqualityComparer);

            if (notActive)
            {
                return CommandArgumentStatus.NewConditionFailure("Service is not active");
            }
            else if (this.@this.service.Sparql == null)
            {
                return CommandArgumentStatus.NewConditionFailure("SPARQL is not supported by the service");
            }
            else if (this.@this.nodeId.HasValue == false)
            {
                return CommandArgumentStatus.NewConditionFailure("No node id");
            }
            else
            {
                return CommandArgumentStatus.Enabled;
            }
        }
    }

    /// <summary>
    /// Execute action that asks the service to describe the current node and shows the answer in
    /// the view model rather than in a file.
    /// </summary>
    [Serializable]
    internal sealed class DescribeNodeExecuted : FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

        public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
        {
            // The namespace prefixes come first so that aln: resolves in the query. For nodeId 42,
            // the last line is "DESCRIBE aln:42". Invariant culture keeps the id text independent
            // of the user's locale. An empty id only occurs if this runs without passing the
            // can-execute check.
            var query =
              String.Join(Environment.NewLine, [
                RdfNamespaces.sparqlPrefixes,
                $"DESCRIBE aln:{@this.nodeId?.ToString(CultureInfo.InvariantCulture) ?? String.Empty}"
              ]);
            // A new handler is created per run because it holds this view model, into which the
            // output is written.
            var resultHandler =
              new CodeGraph.ShowNodeOutput(this.@this);
            this.@this.ExecuteSparqlOperation(query, resultHandler);

            return null;
        }
    }

    [Serializable]
    internal sealed partial class ShowNodeOutput : FSharpFunc<FSharpResult<string, string>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(FSharpResult<string, string> result)
        {
            // Delay defers touching the view model until the handler's async is started inside the
            // operation chain.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>((FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)new CodeGraph.ShowNodeOutputDelayed(this.@this, result));
        }
    }

    [Serializable]
    internal sealed partial class SetNodeOutput : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;
        public FSharpResult<string, string> result;

        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            string message;

            if (result.IsError)
            {
                message = result.ErrorValue;

                // Set receives the backing field by reference together with the property name. The
                // output text and the error flag are updated as a pair, error case first.
                this.@this.Set<string>(ref this.@this.nodeOutput, message, "NodeOutput");
                this.@this.Set<bool>(ref this.@this.isNodeOutputError, true, "IsNodeOutputError");
            }
            else
            {
                message = result.ResultValue;

                // On success the flag is cleared, so an earlier error state doesn't linger after a
                // later successful query.
                this.@this.Set<string>(ref this.@this.nodeOutput, message, "NodeOutput");
                this.@this.Set<bool>(ref this.@this.isNodeOutputError, false, "IsNodeOutputError");
            }

            // Zero gives an async that completes with unit at once; all the work above has already
            // happened synchronously.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class BindSetNodeOutput : FSharpFunc<AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;
        public FSharpResult<string, string> result;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
        {
            return AsyncPrimitives.Bind(ctxt, computation, (FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>)new CodeGraph.SetNodeOutput(this.@this, result));
        }
    }

    [Serializable]
    internal sealed partial class ShowNodeOutputDelayed : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Prism.ViewModel.ActiveCodeGraphServiceViewModel @this;
        public FSharpResult<string, string> result;
    }
}
