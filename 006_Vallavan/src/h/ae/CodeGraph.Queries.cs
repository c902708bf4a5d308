using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Sparql;
using Vallavan.Graph.Server;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace h.ae;

internal static partial class CodeGraph
{
    internal sealed partial class TranslationErrorToText : FSharpFunc<WorkspaceGraphTranslationError, string>
    {
        internal static readonly TranslationErrorToText Instance = new TranslationErrorToText();
    }

    [Serializable]
    internal sealed class TranslationErrorObjectType : FSharpFunc<WorkspaceGraphTranslationError, string>
    {
        internal TranslationErrorObjectType()
        {
        }

        public override string Invoke(WorkspaceGraphTranslationError x)
        {
            // Every translation error maps to the same text, whatever its contents.
            return "ObjectType";
        }

        internal static readonly TranslationErrorObjectType Instance = new TranslationErrorObjectType();
    }

    [Serializable]
    internal sealed class ShowBusyCursor : FSharpFunc<object, Unit>
    {
        internal ShowBusyCursor()
        {
        }

        public override Unit Invoke(object _)
        {
            // The busy cursor is started at background priority and disposed right away. It lasts
            // only until the dispatcher reaches background work, which is after pending UI
            // updates.
            BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)).Dispose();
            // Unit is represented by null, so returning null here means "no value".
            return null;
        }

        internal static readonly ShowBusyCursor Instance = new ShowBusyCursor();
    }

    /// <summary>
    /// Tells whether the service provides the flow detail a known query requires.
    /// </summary>
    [Serializable]
    internal sealed class IsQueryAvailable : FSharpFunc<KnownQuery, bool>
    {
        public ActiveCodeGraphServiceViewModel @this;

        public override bool Invoke(KnownQuery x)
        {
            // A query with no flow-detail requirement is always available, whatever detail the
            // service reports.
            FSharpValueOption<CodeGraphDetail> required = x.RequiresFlowDetail;
            if (required.IsNone)
                return true;
            FSharpOption<CodeGraphDetail> detail = this.@this.Service.Detail;
            // If the service reports no detail at all, any query that needs one is unavailable.
            if (detail == null)
                return false;
            return detail.Value.Contains(required.Item);
        }
    }

    [Serializable]
    internal sealed class ToKnownQueryViewModel : FSharpFunc<KnownQuery, KnownQueryViewModel>
    {
        internal ToKnownQueryViewModel()
        {
        }

        public override KnownQueryViewModel Invoke(KnownQuery x)
        {
            return new KnownQueryViewModel(x.FileName, x.Sparql);
        }

        internal static readonly ToKnownQueryViewModel Instance = new ToKnownQueryViewModel();
    }

    /// <summary>
    /// Yields the bindings of the selected query parameters that have one.
    /// </summary>
    [Serializable]
    internal sealed class SelectedBindingsSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<TypedVariableBinding>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public IEnumerator<SparqlTemplateArgumentViewModel> @enum;
        public int pc;
        public TypedVariableBinding current;

        public SelectedBindingsSequence(ActiveCodeGraphServiceViewModel viewModel, IEnumerator<SparqlTemplateArgumentViewModel> @enum, int pc, TypedVariableBinding current)
        {
            this.viewModel = viewModel;
            this.@enum = @enum;
            this.pc = pc;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<TypedVariableBinding> next)
        {
            // The sequence keeps its place in pc: 0 means not started, 1 means the enumerator is
            // open, 2 means a binding was just yielded and the loop resumes, and 3 means finished.
            // Resuming from 2 re-enters the same while loop, so a binding is never yielded twice.
            bool iterate = pc == 2;
            if (pc == 0)
            {
                // The parameter enumerator is taken only on the first step, so each fresh
                // enumeration reads selectedQueryParameters as it is at that moment.
                @enum = ((IEnumerable<SparqlTemplateArgumentViewModel>)viewModel.selectedQueryParameters).GetEnumerator();
                pc = 1;
                iterate = true;
            }

            if (iterate)
            {
                while (((IEnumerator)@enum).MoveNext())
                {
                    FSharpOption<TypedVariableBinding> binding = @enum.Current.Binding;
                    // Parameters without a binding are skipped. If no parameter has one, the
                    // sequence is empty and goes straight to the finished state.
                    if (binding != null)
                    {
                        pc = 2;
                        current = binding.Value;
                        return 1;
                    }
                }
            }

            if (pc != 3)
            {
                // pc is set to 3 before Dispose. If Dispose throws, the sequence still counts as
                // finished and never disposes the same enumerator twice.
                pc = 3;
                @enum?.Dispose();
                @enum = null;
                pc = 3;
            }

            current = null;
            return 0;
        }

        public override void Close()
        {
            Exception error = null;
            // The loop runs until pc reaches 3. Because pc is set before Dispose, a throwing
            // Dispose cannot make it loop forever. The last exception caught is rethrown only
            // after cleanup is done.
            while (pc != 3)
            {
                try
                {
                    // At pc 0 no enumerator has been opened yet, so there is nothing to dispose.
                    if (pc != 0)
                    {
                        pc = 3;
                        @enum?.Dispose();
                    }
                    pc = 3;
                    current = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (error != null)
                throw error;
        }

        /// <summary>
        /// Closing is needed only while an enumerator may be open, that is, after the first step
        /// and before the sequence finishes.
        /// </summary>
        public override bool CheckClose => pc != 0 && pc != 3;

        public override TypedVariableBinding LastGenerated => current;

        public override IEnumerator<TypedVariableBinding> GetFreshEnumerator()
        {
            // Each fresh enumerator starts at pc 0 with no enumerator and no current value, so
            // several enumerations never share state.
            return new SelectedBindingsSequence(viewModel, null, 0, null);
        }
    }

    /// <summary>
    /// Loads the selected known query into the query text and refreshes its parameters.
    /// </summary>
    [Serializable]
    internal sealed class ApplySelectedQuery : FSharpFunc<object, Unit>
    {
        public ActiveCodeGraphServiceViewModel @this;

        public override Unit Invoke(object _)
        {
            // selectedQueryIndex must be a valid index into queries, or the indexer throws.
            KnownQueryViewModel selected = this.@this.queries[this.@this.selectedQueryIndex];
            // Puts the file name as a comment line above the query text. For file "calls.rq" and
            // query "SELECT ?x", the text is "# calls.rq", a newline, then "SELECT ?x".
            string text = string.Concat("# ", selected.fileName, Environment.NewLine, selected.query);
            // The query text is stored and its change raised before the parameters are rebuilt, so
            // SetQueryParameters works from the new text.
            this.@this.Set<string>(ref this.@this.sparqlQuery, text, "SparqlQuery");
            this.@this.SetQueryParameters();
            return null;
        }
    }

#if OTHER_VERSION // the same closure as ReturnUnitActivation in CodeGraph.StartService.cs, which is built (CodeGraph.StartService.cs has its own ReturnUnit)
    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal ReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly ReturnUnit Instance = new ReturnUnit();
    }
#endif

    [Serializable]
    internal sealed class AfterStop : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal AfterStop()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _)
        {
            return AsyncPrimitives.MakeAsync<Unit>(ReturnUnitActivation.Instance);
        }

        internal static readonly AfterStop Instance = new AfterStop();
    }

    [Serializable]
    internal sealed class BindStop : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation;

        internal BindStop(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Awaits the stop computation, then continues with a computation that simply
            // completes.
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, AfterStop.Instance);
        }
    }

    /// <summary>
    /// Stops the active code graph service, reporting progress.
    /// </summary>
    [Serializable]
    internal sealed class StopService : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public IProgress<ProgressInfo> progress;

        internal StopService(ActiveCodeGraphServiceViewModel viewModel, IProgress<ProgressInfo> progress)
        {
            this.viewModel = viewModel;
            this.progress = progress;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The stop is started with the caller's progress reporter, and completes with unit
            // once the service's StopAsync finishes.
            FSharpAsync<Unit> stop = viewModel.Service.StopAsync(progress);
            return AsyncPrimitives.MakeAsync<Unit>(new BindStop(stop));
        }
    }

    /// <summary>
    /// Turns a failed query into an error result; full details are only given at verbose logging.
    /// </summary>
    [Serializable]
    internal sealed class HandleQueryError : FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpResult<string, string>>>>
    {
        public ActiveCodeGraphServiceViewModel viewModel;

        internal HandleQueryError(ActiveCodeGraphServiceViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public override FSharpOption<FSharpAsync<FSharpResult<string, string>>> Invoke(Exception ex)
        {
            FSharpAsync<FSharpResult<string, string>> handled;
            // Full message and stack trace go into the result only when verbose logging is
            // enabled. Otherwise the short form is produced from the exception.
            if (viewModel.logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose))
            {
                // string.Join writes a null stack trace as an empty line, so the header block is
                // still well formed.
                var txt = string.Join(Environment.NewLine, new[]
                {
                    "Error Message",
                    "=============",
                    "",
                    ex.Message.Trim(),
                    "",
                    "StackTrace",
                    "==========",
                    "",
                    ex.StackTrace
                });
                FSharpResult<string, string> error = FSharpResult<string, string>.NewError(txt);
                handled = AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ReturnResult(error));
            }
            else
            {
                handled = global::Vallavan.Prism.ViewModel.Internal.CodeGraph.ErrorResultFromException(ex, null);
            }
            // Always returns Some, so every exception from the query is turned into a result and
            // none escapes to the caller.
            return FSharpOption<FSharpAsync<FSharpResult<string, string>>>.Some(handled);
        }
    }

    [Serializable]
    internal sealed class TryRunQuery : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public FSharpAsync<FSharpResult<string, string>> computation;

        internal TryRunQuery(ActiveCodeGraphServiceViewModel viewModel, FSharpAsync<FSharpResult<string, string>> computation)
        {
            this.viewModel = viewModel;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            // Wrapping the delayed body means failures while getting the token, opening the stream
            // or reading results all reach HandleQueryError.
            return AsyncPrimitives.TryWith<FSharpResult<string, string>>(ctxt, computation, new HandleQueryError(viewModel));
        }
    }

    /// <summary>
    /// Runs a SPARQL query against the active service, catching any failure.
    /// </summary>
    [Serializable]
    internal sealed class RunQuery : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public string query;

        internal RunQuery(ActiveCodeGraphServiceViewModel viewModel, string query)
        {
            this.viewModel = viewModel;
            this.query = query;
        }

        public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
        {
            // The body is delayed so that the service and token are read each time the query runs,
            // not when it is built.
            FSharpAsync<FSharpResult<string, string>> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<string, string>>(new DelayedQuery(viewModel, query));
            return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new TryRunQuery(viewModel, body));
        }
    }

    [Serializable]
    internal sealed class RunQueryWithToken : FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<string, string>>>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public string query;

        internal RunQueryWithToken(ActiveCodeGraphServiceViewModel viewModel, string query)
        {
            this.viewModel = viewModel;
            this.query = query;
        }

        public override FSharpAsync<FSharpResult<string, string>> Invoke(CancellationToken cancellationToken)
        {
            FSharpOption<ISparqlService> sparqlService = viewModel.Service.Sparql;
            // A service without SPARQL support gives an Error result instead of throwing.
            if (sparqlService == null)
            {
                FSharpResult<string, string> notSupported = FSharpResult<string, string>.NewError("SPARQL is not supported by service");
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new ReturnResult(notSupported));
            }
            FSharpAsync<SparqlResultsStream> sparqlResultStream = SparqlServiceExtensions.QueryAsync(sparqlService.Value, query);
            // The query text and the token are passed along with the result stream, so reading the
            // stream can be cancelled.
            return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindResultStream(query, cancellationToken, sparqlResultStream));
        }
    }

    [Serializable]
    internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public string query;
        public FSharpAsync<CancellationToken> computation;

        internal BindCancellationToken(ActiveCodeGraphServiceViewModel viewModel, string query, FSharpAsync<CancellationToken> computation)
        {
            this.viewModel = viewModel;
            this.query = query;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            return AsyncPrimitives.Bind<FSharpResult<string, string>, CancellationToken>(ctxt, computation, new RunQueryWithToken(viewModel, query));
        }
    }

    [Serializable]
    internal sealed class DelayedQuery : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
    {
        public ActiveCodeGraphServiceViewModel viewModel;
        public string query;

        internal DelayedQuery(ActiveCodeGraphServiceViewModel viewModel, string query)
        {
            this.viewModel = viewModel;
            this.query = query;
        }

        public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
        {
            // The token is the one of the running async workflow, so cancelling that workflow
            // reaches the SPARQL call.
            FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
            return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindCancellationToken(viewModel, query, cancellationToken));
        }
    }

    [Serializable]
    internal sealed class ReturnResult : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
    {
        public FSharpResult<string, string> value;

        internal ReturnResult(FSharpResult<string, string> value)
        {
            this.value = value;
        }

        public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
        {
            // Completes at once with the fixed result, without any asynchronous work.
            return AsyncActivation<FSharpResult<string, string>>.Success(ctxt, value);
        }
    }

    [Serializable]
    internal sealed class CompletedUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal CompletedUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly CompletedUnit Instance = new CompletedUnit();
    }

    [Serializable]
    internal sealed partial class WriteResultStream : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public SparqlResultsStream sparqlResultStream;

        internal WriteResultStream(SparqlResultsStream sparqlResultStream)
        {
            this.sparqlResultStream = sparqlResultStream;
        }
    }

    [Serializable]
    internal sealed partial class ContinuationDispatch<TResult, TError, TCancelled> : FSharpFunc<Unit, Unit> where TError : Exception
    {
        public FSharpChoice<TResult, TError, TCancelled> compResult;
        public FSharpFunc<TResult, Unit> tupledArg0;
        public FSharpFunc<Exception, Unit> tupledArg1;
        public FSharpFunc<TCancelled, Unit> tupledArg2;

        internal ContinuationDispatch(FSharpChoice<TResult, TError, TCancelled> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancelled, Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }
    }
}
