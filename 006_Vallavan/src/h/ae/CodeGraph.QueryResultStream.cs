using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Sparql;

namespace h.ae
{
  internal static partial class CodeGraph
  {
    internal sealed partial class ContinuationDispatch<TResult, TError, TCancelled> : FSharpFunc<Unit, Unit> where TError : Exception
    {
      /// <summary>
      /// Runs when the compensation finishes normally; Choice1Of3 carrying null, the compiled form
      /// of F# unit, tells CombineWithCompensation the cleanup succeeded, so it can pair that with
      /// the body's outcome held in compResult and the three stored continuations.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.CombineWithCompensation<TResult, TError, TCancelled, Exception, Exception>(
          compResult,
          FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null),
          tupledArg0,
          tupledArg1,
          tupledArg2
        );
        // Returning null is how a compiled F# closure returns unit; the same holds for every
        // Invoke below that returns null.
        return null;
      }
    }

    /// <summary>
    /// Exception continuation for the compensation step; it keeps the body's outcome in compResult
    /// and the three outer continuations so both can be combined once the cleanup's failure is
    /// known, and b is constrained to Exception like the body's error case.
    /// </summary>
    [Serializable]
    internal sealed class OnCompensationError<a, b, c> : FSharpFunc<Exception, Unit> where b : Exception
    {
      /// <summary>
      /// Captured closure state; DebuggerBrowsable Never hides these fields from debugger variable
      /// windows, and the same pattern repeats on the closures below.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpChoice<a, b, c> compResult;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, Unit> tupledArg0;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> tupledArg1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<c, Unit> tupledArg2;

      [DebuggerNonUserCode]
      internal OnCompensationError(
        FSharpChoice<a, b, c> compResult,
        FSharpFunc<a, Unit> tupledArg0,
        FSharpFunc<Exception, Unit> tupledArg1,
        FSharpFunc<c, Unit> tupledArg2
      )
      {
        this.compResult = compResult;
        this.tupledArg0 = tupledArg0;
        this.tupledArg1 = tupledArg1;
        this.tupledArg2 = tupledArg2;
      }

      /// <summary>
      /// exn here is the exception raised by the compensation, not by the body; the body's own
      /// outcome still sits unchanged in compResult.
      /// </summary>
      public override Unit Invoke(Exception exn)
      {
        // Compensation itself threw; CombineWithCompensation receives that exception in place of a normal finish and
        // decides which outcome reaches the caller.
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.CombineWithCompensation<a, b, c, Exception, Exception>(
          compResult,
          FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn),
          tupledArg0,
          tupledArg1,
          tupledArg2
        );
        return null;
      }
    }

    /// <summary>
    /// Cancellation continuation for the compensation step, holding the same captured state as
    /// OnCompensationError; its CombineWithCompensation call differs only by using
    /// OperationCanceledException as the last type argument.
    /// </summary>
    [Serializable]
    internal sealed class OnCompensationCancelled<a, b, c> : FSharpFunc<OperationCanceledException, Unit> where b : Exception
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpChoice<a, b, c> compResult;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, Unit> tupledArg0;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> tupledArg1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<c, Unit> tupledArg2;

      [DebuggerNonUserCode]
      internal OnCompensationCancelled(
        FSharpChoice<a, b, c> compResult,
        FSharpFunc<a, Unit> tupledArg0,
        FSharpFunc<Exception, Unit> tupledArg1,
        FSharpFunc<c, Unit> tupledArg2
      )
      {
        this.compResult = compResult;
        this.tupledArg0 = tupledArg0;
        this.tupledArg1 = tupledArg1;
        this.tupledArg2 = tupledArg2;
      }

      public override Unit Invoke(OperationCanceledException exn)
      {
        // Compensation was cancelled; the cancellation is passed to CombineWithCompensation as the third choice so it
        // is not mistaken for an error.
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.CombineWithCompensation<a, b, c, Exception, OperationCanceledException>(
          compResult,
          FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn),
          tupledArg0,
          tupledArg1,
          tupledArg2
        );
        return null;
      }
    }

    /// <summary>
    /// Success continuation for the body, holding the compensation async plus the three
    /// continuations of the outer FromContinuations, which it hands on untouched.
    /// </summary>
    [Serializable]
    internal sealed class CompensateThenNext : FSharpFunc<FSharpResult<string, string>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpResult<string, string>, Unit> onNext;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;

      [DebuggerNonUserCode]
      internal CompensateThenNext(
        FSharpAsync<Unit> compensation,
        FSharpFunc<FSharpResult<string, string>, Unit> onNext,
        FSharpFunc<Exception, Unit> onError,
        FSharpFunc<OperationCanceledException, Unit> onCancel
      )
      {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }

      public override Unit Invoke(FSharpResult<string, string> x)
      {
        // The body produced a value, either the result text or an error message; RunCompensation runs
        // compensation first and only then hands the value to onNext.
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.RunCompensation(
          compensation,
          FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice1Of3(
            x
          ),
          onNext,
          onError,
          onCancel
        );
        return null;
      }
    }

    /// <summary>
    /// Exception continuation for the body, built from the same four values as CompensateThenNext;
    /// only the choice case it passes on differs.
    /// </summary>
    [Serializable]
    internal sealed class CompensateThenError : FSharpFunc<Exception, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpResult<string, string>, Unit> onNext;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;

      [DebuggerNonUserCode]
      internal CompensateThenError(
        FSharpAsync<Unit> compensation,
        FSharpFunc<FSharpResult<string, string>, Unit> onNext,
        FSharpFunc<Exception, Unit> onError,
        FSharpFunc<OperationCanceledException, Unit> onCancel
      )
      {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }

      public override Unit Invoke(Exception exn)
      {
        // The body threw; the exception is held back until compensation has run, and then reaches
        // onError through RunCompensation.
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.RunCompensation(
          compensation,
          FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice2Of3(
            exn
          ),
          onNext,
          onError,
          onCancel
        );
        return null;
      }
    }

    /// <summary>
    /// Cancellation continuation for the body; wrapping the exception as Choice3Of3 rather than
    /// Choice2Of3 keeps RunCompensation from receiving a cancellation as if it were an error.
    /// </summary>
    [Serializable]
    internal sealed class CompensateThenCancel : FSharpFunc<OperationCanceledException, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpResult<string, string>, Unit> onNext;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;

      [DebuggerNonUserCode]
      internal CompensateThenCancel(
        FSharpAsync<Unit> compensation,
        FSharpFunc<FSharpResult<string, string>, Unit> onNext,
        FSharpFunc<Exception, Unit> onError,
        FSharpFunc<OperationCanceledException, Unit> onCancel
      )
      {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }

      public override Unit Invoke(OperationCanceledException exn)
      {
        global::Vallavan.Prism.ViewModel.Internal.CodeGraph.RunCompensation(
          compensation,
          FSharpChoice<FSharpResult<string, string>, Exception, OperationCanceledException>.NewChoice3Of3(
            exn
          ),
          onNext,
          onError,
          onCancel
        );
        return null;
      }
    }

    /// <summary>
    /// Receives the outer workflow's success, exception and cancellation continuations as one
    /// tuple, the shape FromContinuations supplies, and starts the body against them.
    /// </summary>
    [Serializable]
    internal sealed class StartBodyWithCompensation
      : FSharpFunc<
        Tuple<
          FSharpFunc<FSharpResult<string, string>, Unit>,
          FSharpFunc<Exception, Unit>,
          FSharpFunc<OperationCanceledException, Unit>
        >,
        Unit
      >
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<string, string>> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CancellationToken ct;

      [DebuggerNonUserCode]
      internal StartBodyWithCompensation(
        FSharpAsync<FSharpResult<string, string>> computation,
        FSharpAsync<Unit> compensation,
        CancellationToken ct
      )
      {
        this.computation = computation;
        this.compensation = compensation;
        this.ct = ct;
      }

      public override Unit Invoke(
        Tuple<
          FSharpFunc<FSharpResult<string, string>, Unit>,
          FSharpFunc<Exception, Unit>,
          FSharpFunc<OperationCanceledException, Unit>
        > tupledArg
      )
      {
        // Item1 to Item3 are the success, exception and cancellation continuations, in the order
        // FromContinuations passes them.
        FSharpFunc<FSharpResult<string, string>, Unit> item = tupledArg.Item1;
        FSharpFunc<Exception, Unit> item2 = tupledArg.Item2;
        FSharpFunc<OperationCanceledException, Unit> item3 = tupledArg.Item3;
        // All three closures get the same compensation and the same outer continuations, and F#
        // async calls just one of them per run, so the compensation is started once for whichever
        // outcome occurs. Some(ct) makes the body run under this token instead of the default
        // cancellation token.
        FSharpAsync.StartWithContinuations<FSharpResult<string, string>>(
          computation,
          new CodeGraph.CompensateThenNext(compensation, item, item2, item3),
          new CodeGraph.CompensateThenError(compensation, item, item2, item3),
          new CodeGraph.CompensateThenCancel(compensation, item, item2, item3),
          FSharpOption<CancellationToken>.Some(ct)
        );
        // StartWithContinuations runs the body on the current thread until its first asynchronous
        // wait, so this may return before any outcome is known.
        return null;
      }
    }

    /// <summary>
    /// Binder that receives the current cancellation token and turns body and compensation into one
    /// async whose outcome arrives only through the continuations given to FromContinuations.
    /// </summary>
    [Serializable]
    internal sealed class QueryTryFinallyWithToken : FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<string, string>> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerNonUserCode]
      internal QueryTryFinallyWithToken(
        FSharpAsync<FSharpResult<string, string>> computation,
        FSharpAsync<Unit> compensation
      )
      {
        this.computation = computation;
        this.compensation = compensation;
      }

      public override FSharpAsync<FSharpResult<string, string>> Invoke(CancellationToken ct)
      {
        // FromContinuations hands the three outer continuations to StartWithCompensation, which starts the body
        // inside them; this is what lets a result, exception or cancellation be delayed until the
        // cleanup has run.
        return FSharpAsync.FromContinuations<FSharpResult<string, string>>(
          global::Vallavan.Prism.ViewModel.Internal.CodeGraph.StartWithCompensation(computation, compensation, ct)
        );
      }
    }

    /// <summary>
    /// Activation step that runs the token-fetching async and then the binder, so the binder's
    /// async completes the caller's own continuations.
    /// </summary>
    [Serializable]
    internal sealed class BindQueryCancellationToken
      : FSharpFunc<
        AsyncActivation<FSharpResult<string, string>>,
        Microsoft.FSharp.Control.AsyncReturn
      >
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<CancellationToken> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<string, string>>> binder;

      [DebuggerNonUserCode]
      internal BindQueryCancellationToken(
        FSharpAsync<CancellationToken> computation,
        FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<string, string>>> binder
      )
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        AsyncActivation<FSharpResult<string, string>> ctxt
      )
      {
        // Bind runs computation under ctxt and calls binder with the token it yields; if fetching
        // the token were to fail, the binder never runs.
        return AsyncPrimitives.Bind<FSharpResult<string, string>, CancellationToken>(
          ctxt,
          computation,
          binder
        );
      }
    }

    /// <summary>
    /// Delayed factory invoked only when the returned async starts, so the ambient token is read at
    /// that moment and not when ReadResultStream builds the workflow.
    /// </summary>
    [Serializable]
    internal sealed class DelayedQueryTryFinally : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<string, string>> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;

      [DebuggerNonUserCode]
      internal DelayedQueryTryFinally(
        FSharpAsync<FSharpResult<string, string>> computation,
        FSharpAsync<Unit> compensation
      )
      {
        this.computation = computation;
        this.compensation = compensation;
      }

      public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
      {
        // FSharpAsync.CancellationToken is an async that yields the token of whatever workflow
        // runs it, not a token value itself.
        FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
        FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<string, string>>> arg =
          new CodeGraph.QueryTryFinallyWithToken(computation, compensation);
        // MakeAsync wraps the bind step as an async; running it amounts to fetching the token and
        // then running QueryTryFinallyWithToken's async with it.
        return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(
          new CodeGraph.BindQueryCancellationToken(cancellationToken, arg)
        );
      }
    }

    /// <summary>
    /// Continuation after the result stream is open: builds the reading body and the delayed
    /// compensation for that stream and joins them into one workflow.
    /// </summary>
    [Serializable]
    internal sealed class ReadResultStream : FSharpFunc<SparqlResultsStream, FSharpAsync<FSharpResult<string, string>>>
    {
      public string query;

      public CancellationToken cancellationToken;

      [DebuggerNonUserCode]
      internal ReadResultStream(string query, CancellationToken cancellationToken)
      {
        this.query = query;
        this.cancellationToken = cancellationToken;
      }

      public override FSharpAsync<FSharpResult<string, string>> Invoke(
        SparqlResultsStream sparqlResultStream
      )
      {
        FSharpAsync<FSharpResult<string, string>> computation;
        // The reader is created as soon as the stream arrives, outside any async; disposing a
        // StreamReader built this way also disposes the stream it wraps.
        StreamReader reader = new StreamReader(sparqlResultStream.Stream);
        // Using disposes the reader once ReadResultText's async ends, whether it returns a value
        // or throws.
        computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Using<StreamReader, FSharpResult<string, string>>(
          reader,
          new CodeGraph.ReadResultText(query, cancellationToken)
        );
        // Compensation is only delayed here, not run; WriteResultStream is invoked later by RunCompensation after the
        // computation settles, so the result stream is closed on every outcome and not just on
        // success.
        FSharpAsync<Unit> compensation =
          ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
            new CodeGraph.WriteResultStream(sparqlResultStream)
          );
        // Delay means the token lookup and the start of the body happen only when this async is
        // run, not when ReadResultStream returns it.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<string, string>>(
          new CodeGraph.DelayedQueryTryFinally(computation, compensation)
        );
      }
    }

    /// <summary>
    /// Bind step that waits for the result stream to open and then hands it to ReadResultStream.
    /// </summary>
    [Serializable]
    internal sealed class BindResultStream : FSharpFunc<
      AsyncActivation<FSharpResult<string, string>>,
      Microsoft.FSharp.Control.AsyncReturn
    >
    {
      /// <summary>
      /// Passed unchanged to ReadResultStream; the token is the one captured when this step was
      /// built, separate from the ambient token that DelayedQueryTryFinally reads later.
      /// </summary>
      public string query;

      public CancellationToken cancellationToken;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<SparqlResultsStream> computation;

      [DebuggerNonUserCode]
      internal BindResultStream(
        string query,
        CancellationToken cancellationToken,
        FSharpAsync<SparqlResultsStream> computation
      )
      {
        this.query = query;
        this.cancellationToken = cancellationToken;
        this.computation = computation;
      }

      public override Microsoft.FSharp.Control.AsyncReturn Invoke(
        AsyncActivation<FSharpResult<string, string>> ctxt
      )
      {
        // If opening the stream fails or is cancelled, ReadResultStream never runs, so no reader or
        // compensation exists for a stream that was never obtained.
        return AsyncPrimitives.Bind<FSharpResult<string, string>, SparqlResultsStream>(
          ctxt,
          computation,
          new CodeGraph.ReadResultStream(query, cancellationToken)
        );
      }
    }

    /// <summary>
    /// Body of the Using block; it reads the whole stream as text and hands it to BindSparqlQuery with the
    /// query.
    /// </summary>
    [Serializable]
    internal sealed class ReadResultText : FSharpFunc<StreamReader, FSharpAsync<FSharpResult<string, string>>>
    {
      public string query;

      public CancellationToken cancellationToken;

      [DebuggerNonUserCode]
      internal ReadResultText(string query, CancellationToken cancellationToken)
      {
        this.query = query;
        this.cancellationToken = cancellationToken;
      }

      public override FSharpAsync<FSharpResult<string, string>> Invoke(StreamReader reader)
      {
        // ReadToEndAsync is called at once, so the read begins as soon as Using hands over the
        // reader, and the whole remaining stream is held in memory as one string; AwaitTask turns
        // that task into an async.
        FSharpAsync<string> computation = FSharpAsync.AwaitTask<string>(
          reader.ReadToEndAsync(cancellationToken)
        );
        // BindSparqlQuery receives the query and the text-reading async; its own code decides how
        // the text becomes the final FSharpResult.
        return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(
          new global::Vallavan.Prism.ViewModel.CodeGraph.BindSparqlQuery(query, computation)
        );
      }
    }

    [Serializable]
    internal sealed partial class FormatQueryResult : FSharpFunc<string, FSharpAsync<FSharpResult<string, string>>>
    {
      /// <summary>
      /// The only captured value of this closure, which maps a string to an async FSharpResult.
      /// </summary>
      public string query;

      [DebuggerNonUserCode]
      internal FormatQueryResult(string query)
      {
        this.query = query;
      }
    }
  }
}
