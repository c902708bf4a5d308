using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CsvHelper;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;

namespace Vallavan.Prism;

public static partial class WorkspaceReports
{
  internal sealed partial class FinallyResultOnNext<a, b, c> : FSharpFunc<Unit, Unit> where b : Exception
  {
    [DebuggerNonUserCode]
    internal FinallyResultOnNext(FSharpChoice<a, b, c> compResult, FSharpFunc<a, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<c, Unit> tupledArg2)
    {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }
    public override Unit Invoke(Unit unitVar0)
    {
      // The clean-up ended normally, so the clean-up outcome passed on is Choice1Of3; combineOutcomes pairs it
      // with the saved computation outcome to choose which caller continuation runs.
      combineOutcomes<a, b, c, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3((Unit)null), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  [Serializable]
  internal sealed class FinallyResultOnError<TResult, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpChoice<TResult, TError, TCancel> compResult;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TResult, Unit> tupledArg0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> tupledArg1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TCancel, Unit> tupledArg2;
    [DebuggerNonUserCode]
    internal FinallyResultOnError(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2)
    {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }
    public override Unit Invoke(Exception exn)
    {
      // The clean-up itself failed; its exception goes to combineOutcomes as Choice2Of3 together with the
      // saved computation outcome, so combineOutcomes sees both results and decides which one reaches the
      // caller.
      combineOutcomes<TResult, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  [Serializable]
  internal sealed class FinallyResultOnCancel<TResult, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpChoice<TResult, TError, TCancel> compResult;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TResult, Unit> tupledArg0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> tupledArg1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TCancel, Unit> tupledArg2;
    [DebuggerNonUserCode]
    internal FinallyResultOnCancel(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2)
    {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }
    public override Unit Invoke(OperationCanceledException exn)
    {
      // The clean-up was cancelled; the OperationCanceledException is passed as Choice3Of3, and
      // the Exception type argument is replaced by OperationCanceledException to match that case.
      combineOutcomes<TResult, TError, TCancel, Exception, OperationCanceledException>(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  [Serializable]
  internal sealed class ComputationOnNext : FSharpFunc<Unit, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, Unit> onNext;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> onError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<OperationCanceledException, Unit> onCancel;
    [DebuggerNonUserCode]
    internal ComputationOnNext(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
    {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }
    public override Unit Invoke(Unit x)
    {
      // The computation succeeded; its unit result is stored as Choice1Of3 so it can be passed on
      // after the clean-up has run.
      runCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
      return null;
    }
  }

  [Serializable]
  internal sealed class ComputationOnError : FSharpFunc<Exception, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, Unit> onNext;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> onError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<OperationCanceledException, Unit> onCancel;
    [DebuggerNonUserCode]
    internal ComputationOnError(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
    {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }
    public override Unit Invoke(Exception exn)
    {
      // The computation failed; the exception is kept as Choice2Of3 and is not raised yet, so the
      // clean-up still runs first.
      runCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  [Serializable]
  internal sealed class ComputationOnCancel : FSharpFunc<OperationCanceledException, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, Unit> onNext;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> onError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<OperationCanceledException, Unit> onCancel;
    [DebuggerNonUserCode]
    internal ComputationOnCancel(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel)
    {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }
    public override Unit Invoke(OperationCanceledException exn)
    {
      // The computation was cancelled; the cancellation is kept as Choice3Of3 so the clean-up runs
      // before the cancellation continuation is called.
      runCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  [Serializable]
  internal sealed class StartWithFinally : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public CancellationToken ct;
    [DebuggerNonUserCode]
    internal StartWithFinally(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct)
    {
      this.computation = computation;
      this.compensation = compensation;
      this.ct = ct;
    }
    public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
    {
      FSharpFunc<Unit, Unit> onNext = tupledArg.Item1;
      FSharpFunc<Exception, Unit> onError = tupledArg.Item2;
      FSharpFunc<OperationCanceledException, Unit> onCancel = tupledArg.Item3;
      // The computation runs under the token captured when the workflow started, so cancelling
      // that token cancels the computation. Each of its three outcomes goes to a separate
      // continuation, and each of those runs the clean-up through runCompensation before the caller's
      // continuation is reached.
      FSharpAsync.StartWithContinuations((FSharpAsync<Unit>)computation, (FSharpFunc<Unit, Unit>)new ComputationOnNext(compensation, onNext, onError, onCancel), (FSharpFunc<Exception, Unit>)new ComputationOnError(compensation, onNext, onError, onCancel), (FSharpFunc<OperationCanceledException, Unit>)new ComputationOnCancel(compensation, onNext, onError, onCancel), (FSharpOption<CancellationToken>)FSharpOption<CancellationToken>.Some(ct));
      return null;
    }
  }

  [Serializable]
  internal sealed class TryFinallyWithToken : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerNonUserCode]
    internal TryFinallyWithToken(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
    {
      this.computation = computation;
      this.compensation = compensation;
    }
    public override FSharpAsync<Unit> Invoke(CancellationToken ct)
    {
      // FromContinuations hands the caller's success, error and cancel continuations to the
      // function built by startWithCompensation, which starts the computation and the clean-up under ct.
      return FSharpAsync.FromContinuations<Unit>(startWithCompensation(computation, compensation, ct));
    }
  }

#if OTHER_VERSION // another version of BindCancellationToken; the built copy is in WorkspaceReports.InsightReport.cs
  [Serializable]
  internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<CancellationToken> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder;
    [DebuggerNonUserCode]
    internal BindCancellationToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder)
    {
      this.computation = computation;
      this.binder = binder;
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // The binder receives the token produced by computation and returns the workflow that
      // continues from it in the same activation.
      return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, binder);
    }
  }
#endif

  [Serializable]
  internal sealed class DelayTryFinally : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> compensation;
    [DebuggerNonUserCode]
    internal DelayTryFinally(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation)
    {
      this.computation = computation;
      this.compensation = compensation;
    }
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // The token is read when the workflow runs, not when it is built, so each run uses the
      // cancellation token of the workflow that starts it.
      FSharpAsync<CancellationToken> cancellationToken = FSharpAsync.CancellationToken;
      FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder = new TryFinallyWithToken(computation, compensation);
      // The token lookup and the try/finally are wrapped as an async value, so nothing is started
      // until that value itself is run.
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindCancellationToken(cancellationToken, binder));
    }
  }

#if OTHER_VERSION // another version of ReturnUnit; the built copy is in WorkspaceReports.DiagnosticsReport.cs
  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal ReturnUnit()
    {
    }
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // This completes at once with unit; one shared instance is enough because it holds no state.
      return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
    }
    /// <summary>
    /// A single instance is reused wherever an async that only returns unit is needed.
    /// </summary>
    internal static readonly ReturnUnit Instance = new ReturnUnit();
  }
#endif

  [Serializable]
  internal sealed class StreamWriterCompensation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public StreamWriter streamWriter;
    [DebuggerNonUserCode]
    internal StreamWriterCompensation(StreamWriter streamWriter)
    {
      this.streamWriter = streamWriter;
    }

    /// <summary>Disposes the writer (flushing it), whatever the outcome of the writing.</summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      this.streamWriter.Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class ResultOnNext<TResult, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpChoice<TResult, TError, TCancel> compResult;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TResult, Unit> tupledArg0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> tupledArg1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TCancel, Unit> tupledArg2;
    [DebuggerNonUserCode]
    internal ResultOnNext(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2)
    {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }
    public override Unit Invoke(Unit unitVar0)
    {
      // This is the clean-up continuation for a successful clean-up. combineOutcomes receives the
      // saved outcome here, so this type serves a different composition than FinallyResultOnNext.
      combineOutcomes<TResult, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3((Unit)null), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  [Serializable]
  internal sealed class ResultOnError<TResult, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpChoice<TResult, TError, TCancel> compResult;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TResult, Unit> tupledArg0;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Exception, Unit> tupledArg1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<TCancel, Unit> tupledArg2;
    [DebuggerNonUserCode]
    internal ResultOnError(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2)
    {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }
    public override Unit Invoke(Exception exn)
    {
      // The clean-up failed; its exception is passed to combineOutcomes as Choice2Of3 along with the saved
      // outcome.
      combineOutcomes<TResult, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }
}
