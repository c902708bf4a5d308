using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace af.ae;

// The async try-finally the active code graph's SPARQL query reads its result stream under
// (h.ae.CodeGraph.4's closures): the body runs inside the caller's continuations, and whatever it
// ends with (a value, an exception, a cancellation) reaches the caller only after the compensation
// has run; a compensation that fails or is cancelled reports that instead. And the short error
// result of a failed query.
internal static class CodeGraph
{
    /// <summary>The FromContinuations body: starts the computation under the token, each outcome
    /// routed through the compensation.</summary>
    internal static FSharpFunc<Tuple<FSharpFunc<FSharpResult<string, string>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> mex(
        FSharpAsync<FSharpResult<string, string>> computation, FSharpAsync<Unit> compensation, CancellationToken ct) =>
        new h.ae.CodeGraph.flp(computation, compensation, ct);

    /// <summary>Runs the compensation once the body has ended with compResult, then hands the
    /// outcome on.</summary>
    internal static void mew<a, b, c>(FSharpAsync<Unit> compensation, FSharpChoice<a, b, c> compResult, FSharpFunc<a, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<c, Unit> onCancel)
        where b : Exception
    {
        FSharpAsync.StartWithContinuations(
            compensation,
            new h.ae.CodeGraph.ContinuationDispatch<a, b, c>(compResult, onNext, onError, onCancel),
            new h.ae.CodeGraph.flk<a, b, c>(compResult, onNext, onError, onCancel),
            new h.ae.CodeGraph.fll<a, b, c>(compResult, onNext, onError, onCancel),
            null);
    }

    /// <summary>After the compensation: its failure or cancellation wins; when it finished
    /// normally, the body's own outcome goes to the matching continuation.</summary>
    internal static void mev<a, b, c, d, e>(FSharpChoice<a, b, c> compResult, FSharpChoice<Unit, d, e> compensationResult, FSharpFunc<a, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<c, Unit> onCancel)
        where b : Exception
        where d : Exception
        where e : Exception
    {
        switch (compensationResult)
        {
            case FSharpChoice<Unit, d, e>.Choice2Of3 failed:
                onError.Invoke(failed.Item);
                return;
            case FSharpChoice<Unit, d, e>.Choice3Of3 cancelled:
                if ((object)cancelled.Item is c cancellation)
                    onCancel.Invoke(cancellation);
                else
                    onError.Invoke(cancelled.Item);
                return;
        }

        switch (compResult)
        {
            case FSharpChoice<a, b, c>.Choice1Of3 value:
                onNext.Invoke(value.Item);
                break;
            case FSharpChoice<a, b, c>.Choice2Of3 error:
                onError.Invoke(error.Item);
                break;
            case FSharpChoice<a, b, c>.Choice3Of3 cancellation:
                onCancel.Invoke(cancellation.Item);
                break;
        }
    }

    /// <summary>A failed query's result when the log is not verbose: the error's message alone.</summary>
    internal static FSharpAsync<FSharpResult<string, string>> mey(Exception ex, Unit _) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Return(FSharpResult<string, string>.NewError(ex.Message.Trim()));
}
