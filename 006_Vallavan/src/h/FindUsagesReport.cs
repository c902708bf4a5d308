/*
 * Serializes a find-usages report to indented JSON as a chain of F# async steps that share one
 * Utf8JsonWriter. WriteJsonDelay reads the ambient cancellation token. WriteJsonWithToken then
 * creates the writer over the caller's stream and writes the header fields and the optional
 * commit. Each section step writes its properties synchronously when invoked, then binds to a
 * delayed step for the next section: WritePendingChanges, then WriteMetrics, then
 * WriteUsagesAndLog; WriteLog and FinishAndFlush close the document. The writer pass is paired
 * with a DisposeWriter compensation through the UnitFinally machinery, and ToJsonString wraps a
 * similar pass into a MemoryStream and decodes the bytes as a UTF-8 string.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Collections.Generic;
using Serilog;
namespace h
{
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

internal static partial class FindUsagesReport {
  internal sealed partial class WriteJsonWithToken : FSharpFunc<CancellationToken, FSharpAsync<Unit>> {
    /// <summary>
    /// The report whose properties are serialized; the same instance is handed down to every
    /// section step so they all read one consistent report.
    /// </summary>
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    /// <summary>
    /// Destination of the JSON bytes; the writer built in Invoke writes into it, and nothing here
    /// repositions or closes it.
    /// </summary>
    public Stream stream;

    internal WriteJsonWithToken(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Stream stream)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.stream = stream;
    }

    /// <summary>
    /// Receives the token fetched by WriteJsonDelay, writes the opening fields at once, and returns
    /// the async for the remaining sections wrapped so that the writer compensation is attached to
    /// that remaining work.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(CancellationToken cancellationToken) {
      // JsonWriterOptions is a struct, so default gives the stock settings; only indentation is
      // turned on, which makes the output multi-line with nested indenting.
      JsonWriterOptions options = default(JsonWriterOptions);
      options.Indented = true;
      Utf8JsonWriter writer = new Utf8JsonWriter(stream, options);
      // Opens the root object; it stays open through all later sections and is closed only by
      // FinishAndFlush, so every section between must leave the writer at the root level or inside
      // a container it closes itself.
      writer.WriteStartObject();
      writer.WriteString("Workspace", this.@this.WorkspaceDescriptor);
      writer.WriteString("ReportFileName", this.@this.ReportFileName);
      FSharpAsync<Unit> commitPart;
      FSharpOption<Vallavan.Prism.CommitInfo> commit = this.@this.Commit;
      // F# represents None of an option reference as null, so this null test is the None check;
      // with no commit the "Commit" property is left out entirely rather than written as null.
      if (commit != null) {
        Vallavan.Prism.CommitInfo info = commit.Value;
        writer.WriteStartObject("Commit");
        writer.WriteString("Sha", info.sha);
        writer.WriteString("Timestamp", info.timestamp);
        writer.WriteString("Author", info.author);
        writer.WriteString("Message", info.message);
        writer.WriteEndObject();
        // The commit fields were already written synchronously above, so both branches yield the
        // same no-op async; it exists only to give the bind below a first step.
        commitPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else {
        commitPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // Delay defers building the next section until the bind reaches it, so "Is64Bit" and
      // everything after are written strictly after the commit object, keeping the writer calls in
      // document order.
      FSharpAsync<Unit> rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WritePendingChanges(this.@this, symbols, cancellationToken, writer));
      // Runs the no-op commit step and then continues with the pending-changes chain through
      // WriteCommitNext, which ignores the unit result and returns that chain.
      FSharpAsync<Unit> body = AsyncPrimitives.MakeAsync<Unit>(new BindCommit(commitPart, new WriteCommitNext(rest)));
      // The compensation is also delayed, so nothing in DisposeWriter runs when it is built here,
      // only when the finally machinery starts it.
      FSharpAsync<Unit> compensation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DisposeWriter(writer));
      // UnitFinally pairs the section chain with the compensation; the returned async is itself
      // delayed, so nothing past the header fields runs until a caller starts it.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new UnitFinally(body, compensation));
    }
  }

  internal sealed partial class WriteJsonBindToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public Stream stream;
    /// <summary>
    /// An async that yields the token of whatever run is executing it; binding it lets the write
    /// start from the token the caller started with.
    /// </summary>
    public FSharpAsync<CancellationToken> computation;

    internal WriteJsonBindToken(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Stream stream, FSharpAsync<CancellationToken> computation)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.stream = stream;
        this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // Binds the token async into WriteJsonWithToken, so the writer is created only after the
      // token is known and inside the running async.
      return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, new WriteJsonWithToken(this.@this, symbols, stream));
    }
  }

  internal sealed partial class WriteJsonDelay : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public Stream stream;

    internal WriteJsonDelay(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Stream stream)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.stream = stream;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // FSharpAsync.CancellationToken does not cancel anything; it reads the token the surrounding
      // async was started with.
      FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
      return AsyncPrimitives.MakeAsync<Unit>(new WriteJsonBindToken(this.@this, symbols, stream, token));
    }
  }

  /// <summary>
  /// Completes an async activation immediately with the unit value; one shared Instance serves
  /// every use since it holds no state.
  /// </summary>
  internal sealed class WriteJsonReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal WriteJsonReturnUnit() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // F# unit is represented as null, so a null Unit is the ordinary success value here.
      return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
    }

    internal static readonly WriteJsonReturnUnit Instance = new WriteJsonReturnUnit();
  }

  internal sealed partial class DisposeWriter : FSharpFunc<Unit, FSharpAsync<Unit>> {
    /// <summary>
    /// The writer shared by the section steps; it is kept here only so the compensation can reach
    /// it after the body ends.
    /// </summary>
    public Utf8JsonWriter writer;

    internal DisposeWriter(Utf8JsonWriter writer) {
      this.writer = writer;
    }
  }

  /// <summary>
  /// Continuation that forwards a normal completion of the compensation, together with the saved
  /// body result, to Vallavan.Prism.WorkspaceReports.combineOutcomes.
  /// </summary>
  internal sealed class UnitContinuationOnNext<TNext, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception {
    /// <summary>
    /// Outcome of the body saved before the compensation ran: a result, an exception or a
    /// cancellation, in that order of choice cases.
    /// </summary>
    public FSharpChoice<TNext, TError, TCancel> compResult;
    /// <summary>
    /// The three continuations of the enclosing async (result, error, cancel); combineOutcomes is
    /// handed all three so it can pick one.
    /// </summary>
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal UnitContinuationOnNext(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    public override Unit Invoke(Unit unitVar0) {
      // Called when the compensation itself finished normally; its outcome is wrapped as the first
      // choice case with a null unit and combined with the saved body outcome.
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3((Unit)null), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  /// <summary>
  /// Called when the compensation itself threw; the exception is passed as the second choice case
  /// alongside the saved body outcome.
  /// </summary>
  internal sealed class UnitContinuationOnError<TNext, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception {
    public FSharpChoice<TNext, TError, TCancel> compResult;
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal UnitContinuationOnError(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    public override Unit Invoke(Exception exn) {
      // The type arguments pass Exception for both the error and the cancel slot of the
      // compensation outcome, matching what this error path can produce.
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  /// <summary>
  /// Called when the compensation was cancelled; the cancellation exception is passed as the third
  /// choice case, with OperationCanceledException as the cancel type.
  /// </summary>
  internal sealed class UnitContinuationOnCancel<TNext, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception {
    public FSharpChoice<TNext, TError, TCancel> compResult;
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal UnitContinuationOnCancel(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    public override Unit Invoke(OperationCanceledException exn) {
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, OperationCanceledException>(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  /// <summary>
  /// Runs the compensation after the body finished normally, then hands on the body result through
  /// af.FindUsagesReportTryFinally.RunUnitCompensation.
  /// </summary>
  internal sealed class UnitFinallyOnNext : FSharpFunc<Unit, Unit> {
    /// <summary>
    /// The async to run once the body ends, whatever way it ended; it is carried unchanged into
    /// RunUnitCompensation.
    /// </summary>
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<Unit, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal UnitFinallyOnNext(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Unit x) {
      // Wraps the successful body result as the first choice case and hands it, the compensation
      // and the outer continuations to RunUnitCompensation.
      af.FindUsagesReportTryFinally.RunUnitCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Error counterpart of UnitFinallyOnNext: the body's exception is wrapped as the second choice
  /// case before the compensation step.
  /// </summary>
  internal sealed class UnitFinallyOnError : FSharpFunc<Exception, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<Unit, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal UnitFinallyOnError(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Exception exn) {
      af.FindUsagesReportTryFinally.RunUnitCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Cancel counterpart of UnitFinallyOnNext: the body's cancellation is wrapped as the third
  /// choice case before the compensation step.
  /// </summary>
  internal sealed class UnitFinallyOnCancel : FSharpFunc<OperationCanceledException, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<Unit, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal UnitFinallyOnCancel(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(OperationCanceledException exn) {
      af.FindUsagesReportTryFinally.RunUnitCompensation<Unit, Exception, OperationCanceledException>(compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// The starter handed to FromContinuations; it receives the outer success, error and cancel
  /// continuations as one tuple.
  /// </summary>
  internal sealed class UnitFinallyStart : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> {
    public FSharpAsync<Unit> computation;
    public FSharpAsync<Unit> compensation;
    public CancellationToken ct;

    internal UnitFinallyStart(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) {
      this.computation = computation;
      this.compensation = compensation;
      this.ct = ct;
    }

    public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg) {
      FSharpFunc<Unit, Unit> onNext = tupledArg.Item1;
      FSharpFunc<Exception, Unit> onError = tupledArg.Item2;
      FSharpFunc<OperationCanceledException, Unit> onCancel = tupledArg.Item3;
      // Starts the body under the token ct taken from the enclosing async, so cancelling that
      // token reaches the body; whichever of the three outcomes occurs, it is routed with the same
      // compensation and outer continuations.
      FSharpAsync.StartWithContinuations<Unit>(computation, new UnitFinallyOnNext(compensation, onNext, onError, onCancel), new UnitFinallyOnError(compensation, onNext, onError, onCancel), new UnitFinallyOnCancel(compensation, onNext, onError, onCancel), FSharpOption<CancellationToken>.Some(ct));
      return null;
    }
  }

  /// <summary>
  /// Given the current token, builds an async whose completion is driven by explicit continuations
  /// instead of a direct bind, so the compensation step can be placed after any body outcome.
  /// </summary>
  internal sealed class UnitFinallyWithToken : FSharpFunc<CancellationToken, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation;
    public FSharpAsync<Unit> compensation;

    internal UnitFinallyWithToken(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation) {
      this.computation = computation;
      this.compensation = compensation;
    }

    public override FSharpAsync<Unit> Invoke(CancellationToken ct) {
      // The starter for FromContinuations comes from StartUnitBody, which is given the body, the
      // compensation and the token together.
      return FSharpAsync.FromContinuations<Unit>(af.FindUsagesReportTryFinally.StartUnitBody(computation, compensation, ct));
    }
  }

  /// <summary>
  /// Binds the token-reading async to the finally builder, so the token is fetched at run time
  /// rather than when the async is built.
  /// </summary>
  internal sealed class UnitFinallyBindToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<CancellationToken> computation;
    public FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder;

    internal UnitFinallyBindToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // The first type argument is the overall result type and the second is the bound value type,
      // here the token.
      return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, binder);
    }
  }

  /// <summary>
  /// Entry point of the unit try-finally: holds the body and its compensation until invoked by
  /// Delay.
  /// </summary>
  internal sealed class UnitFinally : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation;
    public FSharpAsync<Unit> compensation;

    internal UnitFinally(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation) {
      this.computation = computation;
      this.compensation = compensation;
    }

    /// <summary>
    /// Reads the running token and feeds it to UnitFinallyWithToken; the body therefore starts
    /// under the same token as the caller.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
      FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder = new UnitFinallyWithToken(computation, compensation);
      return AsyncPrimitives.MakeAsync<Unit>(new UnitFinallyBindToken(token, binder));
    }
  }

  /// <summary>
  /// Ignores the unit result of the commit step and continues with the stored pending-changes
  /// async.
  /// </summary>
  internal sealed class WriteCommitNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal WriteCommitNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Sequences the commit step before the next section; Bind keeps the activation so errors and
  /// cancellation flow to the same continuations.
  /// </summary>
  internal sealed class BindCommit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindCommit(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  internal sealed partial class WritePendingChanges : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public CancellationToken cancellationToken;
    public Utf8JsonWriter writer;

    internal WritePendingChanges(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, CancellationToken cancellationToken, Utf8JsonWriter writer)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.cancellationToken = cancellationToken;
        this.writer = writer;
    }

    /// <summary>
    /// Runs after the commit object is closed, so these properties land directly in the root
    /// object.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Written unconditionally, so "Is64Bit" is always present, unlike the optional objects
      // around it.
      writer.WriteBoolean("Is64Bit", this.@this.Is64Bit);
      FSharpAsync<Unit> pendingPart;
      FSharpOption<Vallavan.Prism.PendingChangesInfo> pending = this.@this.PendingChanges;
      // None is null here as well; with no pending changes the whole "PendingChanges" object is
      // omitted.
      if (pending != null) {
        Vallavan.Prism.PendingChangesInfo changes = pending.Value;
        writer.WriteStartObject("PendingChanges");
        // The three counts are written as JSON numbers, for example 3, 1 and 0, not as strings.
        writer.WriteNumber("AddedCount", changes.AddedCount);
        writer.WriteNumber("ModifiedCount", changes.ModifiedCount);
        writer.WriteNumber("DeletedCount", changes.DeletedCount);
        writer.WriteEndObject();
        // Both branches again yield the no-op async; the only difference between them is the
        // writes already made.
        pendingPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else {
        pendingPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // Defers the metrics section so it is written only after this one completes.
      FSharpAsync<Unit> rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteMetrics(this.@this, symbols, cancellationToken, writer));
      FSharpFunc<Unit, FSharpAsync<Unit>> next = new WritePendingChangesNext(rest);
      // Sequences the pending step before WritePendingChangesNext, which returns the deferred
      // metrics async.
      return AsyncPrimitives.MakeAsync<Unit>(new BindPendingChanges(pendingPart, next));
    }
  }

  /// <summary>
  /// Discards the unit result and hands back the deferred metrics section.
  /// </summary>
  internal sealed class WritePendingChangesNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal WritePendingChangesNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the pending-changes step, then the continuation that yields the metrics section.
  /// </summary>
  internal sealed class BindPendingChanges : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindPendingChanges(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  internal sealed partial class WriteMetrics : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public CancellationToken cancellationToken;
    public Utf8JsonWriter writer;

    internal WriteMetrics(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, CancellationToken cancellationToken, Utf8JsonWriter writer)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.cancellationToken = cancellationToken;
        this.writer = writer;
    }

    /// <summary>
    /// Writes the timing object and opens "Progress"; unlike the sections before it, this one
    /// returns with an object still open.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      writer.WriteStartObject("PerformanceMetrics");
      // Timestamps are written as strings exactly as the report holds them, without reformatting.
      writer.WriteString("StartTimestamp", this.@this.StartTimestamp);
      writer.WriteString("StopTimestamp", this.@this.StopTimestamp);
      // The "c" format is the invariant constant form, so 1.5 seconds becomes "00:00:01.5000000".
      writer.WriteString("Elapsed", this.@this.Elapsed.ToString("c"));
      TimeSpan elapsed = this.@this.Elapsed;
      // The cast drops the fractional part, so 1234.9 ms becomes 1234.
      int elapsedMs = (int)elapsed.TotalMilliseconds;
      // D8 pads to at least eight digits, so 1234 becomes "00001234"; this value is a string, not
      // a JSON number.
      writer.WriteString("ElapsedMs", elapsedMs.ToString("D8"));
      // The usage count goes in as a number inside "PerformanceMetrics", which is closed on the
      // next line.
      writer.WriteNumber("UsageCount", this.@this.UsageCount);
      writer.WriteEndObject();
      writer.WriteStartObject("Progress");
      // "Count" takes the progress index directly, so it is present even when the total is
      // unknown.
      writer.WriteNumber("Count", this.@this.Progress.Index);
      FSharpAsync<Unit> totalPart;
      // Total is a value option, so IsSome is checked on the struct instead of a null test.
      FSharpValueOption<uint> total = this.@this.Progress.Total;
      if (total.IsSome) {
        // Only written when a total is known; with ValueNone the "Progress" object has "Count"
        // alone.
        writer.WriteNumber("Total", total.Item);
        totalPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else {
        // Both branches yield the no-op async; the optional "Total" write already happened above.
        totalPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // The remaining output, built by WriteUsagesAndLog, runs after the optional total; the "Progress" object
      // is still open at this point.
      FSharpAsync<Unit> rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteUsagesAndLog(this.@this, symbols, cancellationToken, writer));
      FSharpFunc<Unit, FSharpAsync<Unit>> next = new WriteMetricsNext(rest);
      return AsyncPrimitives.MakeAsync<Unit>(new BindMetrics(totalPart, next));
    }
  }

  /// <summary>
  /// Discards the unit result and hands back the deferred usages-and-log section.
  /// </summary>
  internal sealed class WriteMetricsNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal WriteMetricsNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the metrics step, then the continuation yielding the next section, preserving write order
  /// on the shared writer.
  /// </summary>
  internal sealed class BindMetrics : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindMetrics(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Discards its unit input and returns the stored async, so it can serve as the second half of a
  /// bind.
  /// </summary>
  internal sealed class UsagesNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal UsagesNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the first async, then whatever the continuation returns, through the caller's activation.
  /// </summary>
  internal sealed class BindUsages : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindUsages(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Writes one usage as a string value; it carries the symbol index because formatting a usage
  /// needs it.
  /// </summary>
  internal sealed class WriteUsage : FSharpFunc<Vallavan.Semantics.Link, FSharpAsync<Unit>> {
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    public Utf8JsonWriter writer;

    internal WriteUsage(Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, Utf8JsonWriter writer) {
      this.symbols = symbols;
      this.writer = writer;
    }

    /// <summary>
    /// Must run while a JSON array is open, since it writes a bare value with no property name.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Vallavan.Semantics.Link usage) {
      // Each usage becomes one JSON string produced by Link.Format with the symbol index and a
      // true flag.
      writer.WriteStringValue(usage.Format(symbols, true));
      // Returns the no-op async so a per-item loop can move straight to the next usage.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Discards its unit input and hands back the step that follows the usage array.
  /// </summary>
  internal sealed class UsagesEndNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal UsagesEndNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the step before the end of the usages array, then the continuation that follows it.
  /// </summary>
  internal sealed class BindUsagesEnd : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindUsagesEnd(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Closes the usages array; it must be paired with exactly one open array, or the writer rejects
  /// the call.
  /// </summary>
  internal sealed class WriteUsagesEnd : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Utf8JsonWriter writer;

    internal WriteUsagesEnd(Utf8JsonWriter writer) {
      this.writer = writer;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // WriteEndArray fails if the innermost open container is not an array, so this must run
      // after all usage values.
      writer.WriteEndArray();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Discards its unit input and returns the deferred finishing step.
  /// </summary>
  internal sealed class WriteLogNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal WriteLogNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the log step, then the finish-and-flush step, so the root object closes only after the
  /// log is written.
  /// </summary>
  internal sealed class BindLog : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindLog(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  internal sealed partial class WriteLog : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Vallavan.Prism.FindUsagesReport @this;
    public CancellationToken cancellationToken;
    public Utf8JsonWriter writer;

    internal WriteLog(Vallavan.Prism.FindUsagesReport @this, CancellationToken cancellationToken, Utf8JsonWriter writer)
    {
        this.@this = @this;
        this.cancellationToken = cancellationToken;
        this.writer = writer;
    }

    /// <summary>
    /// The final content section: writes the optional log array, then hands over to FinishAndFlush.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      FSharpAsync<Unit> logPart;
      // An empty log writes no "Log" property at all rather than an empty array.
      if (this.@this.Log.Length > 0) {
        writer.WriteStartArray("Log");
        IEnumerable<string> source = this.@this.Log;
        // The async For visits entries in sequence order and writes each one as a string value
        // inside the open array.
        FSharpAsync<Unit> entries = ExtraTopLevelOperators.DefaultAsyncBuilder.For<string>(source, new WriteLogEntry(writer));
        // Deferred so the array is closed only after the last entry has been written.
        FSharpAsync<Unit> end = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WriteLogEnd(writer));
        FSharpFunc<Unit, FSharpAsync<Unit>> entriesNext = new LogEntriesNext(end);
        // Runs every entry, then closes the array through LogEntriesNext.
        logPart = AsyncPrimitives.MakeAsync<Unit>(new BindLogEntries(entries, entriesNext));
      }
      else {
        // With no entries nothing is written, and the chain goes straight to finishing.
        logPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // The finishing step runs in both branches, so the root object is always closed and flushed
      // once the log step ends.
      FSharpAsync<Unit> finish = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FinishAndFlush(cancellationToken, writer));
      FSharpFunc<Unit, FSharpAsync<Unit>> next = new WriteLogNext(finish);
      return AsyncPrimitives.MakeAsync<Unit>(new BindLog(logPart, next));
    }
  }

  /// <summary>
  /// Writes a single log line as a bare string value, so it must run inside the "Log" array.
  /// </summary>
  internal sealed class WriteLogEntry : FSharpFunc<string, FSharpAsync<Unit>> {
    public Utf8JsonWriter writer;

    internal WriteLogEntry(Utf8JsonWriter writer) {
      this.writer = writer;
    }

    /// <summary>
    /// Each entry is written as given; the writer escapes any characters JSON requires.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(string logEntry) {
      writer.WriteStringValue(logEntry);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Discards its unit input and returns the step that closes the log array.
  /// </summary>
  internal sealed class LogEntriesNext : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal LogEntriesNext(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs the loop over log entries, then the continuation that ends the array.
  /// </summary>
  internal sealed class BindLogEntries : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindLogEntries(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Closes the "Log" array opened in WriteLog.
  /// </summary>
  internal sealed class WriteLogEnd : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public Utf8JsonWriter writer;

    internal WriteLogEnd(Utf8JsonWriter writer) {
      this.writer = writer;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Runs only on the non-empty path, so every WriteStartArray("Log") has exactly one matching
      // end.
      writer.WriteEndArray();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Closes the document and pushes buffered bytes to the stream; the caller's token governs the
  /// flush.
  /// </summary>
  internal sealed class FinishAndFlush : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public CancellationToken cancellationToken;
    public Utf8JsonWriter writer;

    internal FinishAndFlush(CancellationToken cancellationToken, Utf8JsonWriter writer) {
      this.cancellationToken = cancellationToken;
      this.writer = writer;
    }

    /// <summary>
    /// This is the only section step shown that awaits real I/O; the earlier steps only fill the
    /// writer's buffer.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Closes the root object opened in WriteJsonWithToken; any container left open would make
      // this call fail.
      writer.WriteEndObject();
      // The flush honours the token, so a cancellation here ends the async as cancelled or faulted
      // instead of writing the rest.
      FSharpAsync<Unit> flush = FSharpAsync.AwaitTask(writer.FlushAsync(cancellationToken));
      // Waits for the flush, then completes with unit through AfterFlush.
      return AsyncPrimitives.MakeAsync<Unit>(new BindFlush(flush));
    }
  }

  /// <summary>
  /// Completes an activation with unit; used as the last step after the flush, and shared through
  /// Instance.
  /// </summary>
  internal sealed class FlushReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal FlushReturnUnit() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
    }

    internal static readonly FlushReturnUnit Instance = new FlushReturnUnit();
  }

  internal sealed class AfterFlush : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal AfterFlush() {
    }

    /// <summary>
    /// Ignores the flush result and ends the chain with a plain unit success.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg5) {
      return AsyncPrimitives.MakeAsync<Unit>(FlushReturnUnit.Instance);
    }

    internal static readonly AfterFlush Instance = new AfterFlush();
  }

  /// <summary>
  /// Waits for the flush task async before finishing, so the stream holds the whole document once
  /// this completes.
  /// </summary>
  internal sealed class BindFlush : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation;

    internal BindFlush(FSharpAsync<Unit> computation) {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // AfterFlush is a shared stateless instance, so one object serves every flush.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, AfterFlush.Instance);
    }
  }

  /// <summary>
  /// Another stateless unit-success step, shared through its static Instance.
  /// </summary>
  internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal ReturnUnit() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
    }

    internal static readonly ReturnUnit Instance = new ReturnUnit();
  }

  internal sealed partial class DisposeMemoryStream : FSharpFunc<Unit, FSharpAsync<Unit>> {
    /// <summary>
    /// The buffer that ToJsonString writes into; kept here so the compensation can reach it after
    /// reading.
    /// </summary>
    public MemoryStream memoryStream;

    internal DisposeMemoryStream(MemoryStream memoryStream) {
      this.memoryStream = memoryStream;
    }
  }

  /// <summary>
  /// String counterpart of UnitContinuationOnNext, forwarding a compensation result to Vallavan.Prism.WorkspaceReports.combineOutcomes.
  /// </summary>
  internal sealed class StringContinuationOnNext<TNext, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception {
    /// <summary>
    /// Same role as in the unit variant: the saved outcome of the string body, combined later with
    /// the compensation's own outcome.
    /// </summary>
    public FSharpChoice<TNext, TError, TCancel> compResult;
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal StringContinuationOnNext(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    /// <summary>
    /// The compensation finished normally; its null unit outcome and the saved body outcome go to
    /// combineOutcomes.
    /// </summary>
    public override Unit Invoke(Unit unitVar0) {
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3((Unit)null), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  internal sealed class StringContinuationOnError<TNext, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception {
    public FSharpChoice<TNext, TError, TCancel> compResult;
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal StringContinuationOnError(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    /// <summary>
    /// The compensation threw; its exception is passed as the second choice case.
    /// </summary>
    public override Unit Invoke(Exception exn) {
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, Exception>(compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  internal sealed class StringContinuationOnCancel<TNext, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception {
    public FSharpChoice<TNext, TError, TCancel> compResult;
    public FSharpFunc<TNext, Unit> tupledArg0;
    public FSharpFunc<Exception, Unit> tupledArg1;
    public FSharpFunc<TCancel, Unit> tupledArg2;

    internal StringContinuationOnCancel(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
      this.compResult = compResult;
      this.tupledArg0 = tupledArg0;
      this.tupledArg1 = tupledArg1;
      this.tupledArg2 = tupledArg2;
    }

    /// <summary>
    /// The compensation was cancelled; the cancellation is passed as the third choice case.
    /// </summary>
    public override Unit Invoke(OperationCanceledException exn) {
      Vallavan.Prism.WorkspaceReports.combineOutcomes<TNext, TError, TCancel, Exception, OperationCanceledException>(compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), tupledArg0, tupledArg1, tupledArg2);
      return null;
    }
  }

  /// <summary>
  /// Runs the compensation after the string body succeeded, then passes the string on through
  /// af.FindUsagesReportTryFinally.RunStringCompensation.
  /// </summary>
  internal sealed class StringFinallyOnNext : FSharpFunc<string, Unit> {
    /// <summary>
    /// The compensation run after the string body, for example the one built from
    /// DisposeMemoryStream in ToJsonString.
    /// </summary>
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<string, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal StringFinallyOnNext(FSharpAsync<Unit> compensation, FSharpFunc<string, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    /// <summary>
    /// The JSON text produced by the body is wrapped as the first choice case so it survives until
    /// the compensation has run.
    /// </summary>
    public override Unit Invoke(string x) {
      af.FindUsagesReportTryFinally.RunStringCompensation<string, Exception, OperationCanceledException>(compensation, FSharpChoice<string, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Error counterpart of StringFinallyOnNext: the body's exception is kept as the second choice
  /// case.
  /// </summary>
  internal sealed class StringFinallyOnError : FSharpFunc<Exception, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<string, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal StringFinallyOnError(FSharpAsync<Unit> compensation, FSharpFunc<string, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Exception exn) {
      af.FindUsagesReportTryFinally.RunStringCompensation<string, Exception, OperationCanceledException>(compensation, FSharpChoice<string, Exception, OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Cancel counterpart of StringFinallyOnNext: the body's cancellation is kept as the third choice
  /// case.
  /// </summary>
  internal sealed class StringFinallyOnCancel : FSharpFunc<OperationCanceledException, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<string, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal StringFinallyOnCancel(FSharpAsync<Unit> compensation, FSharpFunc<string, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(OperationCanceledException exn) {
      af.FindUsagesReportTryFinally.RunStringCompensation<string, Exception, OperationCanceledException>(compensation, FSharpChoice<string, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Starter for the string try-finally; receives the outer continuations as one tuple.
  /// </summary>
  internal sealed class StringFinallyStart : FSharpFunc<Tuple<FSharpFunc<string, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> {
    public FSharpAsync<string> computation;
    public FSharpAsync<Unit> compensation;
    public CancellationToken ct;

    internal StringFinallyStart(FSharpAsync<string> computation, FSharpAsync<Unit> compensation, CancellationToken ct) {
      this.computation = computation;
      this.compensation = compensation;
      this.ct = ct;
    }

    public override Unit Invoke(Tuple<FSharpFunc<string, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg) {
      FSharpFunc<string, Unit> onNext = tupledArg.Item1;
      FSharpFunc<Exception, Unit> onError = tupledArg.Item2;
      FSharpFunc<OperationCanceledException, Unit> onCancel = tupledArg.Item3;
      // Starts the string body under token ct and sends each of its three outcomes, with the
      // compensation, to RunStringCompensation.
      FSharpAsync.StartWithContinuations<string>(computation, new StringFinallyOnNext(compensation, onNext, onError, onCancel), new StringFinallyOnError(compensation, onNext, onError, onCancel), new StringFinallyOnCancel(compensation, onNext, onError, onCancel), FSharpOption<CancellationToken>.Some(ct));
      return null;
    }
  }

  /// <summary>
  /// Builds the continuation-driven async for the string body once the running token is known.
  /// </summary>
  internal sealed class StringFinallyWithToken : FSharpFunc<CancellationToken, FSharpAsync<string>> {
    public FSharpAsync<string> computation;
    public FSharpAsync<Unit> compensation;

    internal StringFinallyWithToken(FSharpAsync<string> computation, FSharpAsync<Unit> compensation) {
      this.computation = computation;
      this.compensation = compensation;
    }

    public override FSharpAsync<string> Invoke(CancellationToken ct) {
      // StartStringBody supplies the starter that FromContinuations invokes with the outer
      // continuations.
      return FSharpAsync.FromContinuations<string>(af.FindUsagesReportTryFinally.StartStringBody(computation, compensation, ct));
    }
  }

  /// <summary>
  /// Binds the token-reading async into the string finally builder.
  /// </summary>
  internal sealed class StringFinallyBindToken : FSharpFunc<AsyncActivation<string>, AsyncReturn> {
    public FSharpAsync<CancellationToken> computation;
    public FSharpFunc<CancellationToken, FSharpAsync<string>> binder;

    internal StringFinallyBindToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<string>> binder) {
      this.computation = computation;
      this.binder = binder;
    }

    /// <summary>
    /// The result type is string here, since the wrapped body produces the JSON text.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) {
      return AsyncPrimitives.Bind<string, CancellationToken>(ctxt, computation, binder);
    }
  }

  /// <summary>
  /// String try-finally entry point: holds the JSON-producing body and its compensation until
  /// invoked.
  /// </summary>
  internal sealed class StringFinally : FSharpFunc<Unit, FSharpAsync<string>> {
    public FSharpAsync<string> computation;
    public FSharpAsync<Unit> compensation;

    internal StringFinally(FSharpAsync<string> computation, FSharpAsync<Unit> compensation) {
      this.computation = computation;
      this.compensation = compensation;
    }

    /// <summary>
    /// Reads the running token first, so the body starts under the caller's token.
    /// </summary>
    public override FSharpAsync<string> Invoke(Unit unitVar) {
      FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
      FSharpFunc<CancellationToken, FSharpAsync<string>> binder = new StringFinallyWithToken(computation, compensation);
      return AsyncPrimitives.MakeAsync<string>(new StringFinallyBindToken(token, binder));
    }
  }

  internal sealed partial class ToJsonString : FSharpFunc<Unit, FSharpAsync<string>> {
    /// <summary>
    /// The report to serialize; all output comes from its WriteJsonAsync.
    /// </summary>
    public Vallavan.Prism.FindUsagesReport @this;
    public Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols;
    /// <summary>
    /// Passed through unchanged to WriteJsonAsync.
    /// </summary>
    public bool verboseErrors;
    public ILogger logger;

    internal ToJsonString(Vallavan.Prism.FindUsagesReport @this, Vallavan.Index.Symbol.WorkspaceSymbolIndex symbols, bool verboseErrors, ILogger logger)
    {
        this.@this = @this;
        this.symbols = symbols;
        this.verboseErrors = verboseErrors;
        this.logger = logger;
    }

    /// <summary>
    /// Produces the report as a string by writing it into memory, reading the bytes back and
    /// decoding them.
    /// </summary>
    public override FSharpAsync<string> Invoke(Unit unitVar) {
      // A fresh stream per call, so concurrent calls never share a buffer.
      MemoryStream memoryStream = new MemoryStream();
      // WriteJsonAsync only builds the write; nothing reaches the stream until the body below runs
      // it.
      FSharpAsync<Unit> write = this.@this.WriteJsonAsync(symbols, memoryStream, verboseErrors, logger);
      // Runs the write, then reads the stream back through ReadMemoryStream; the read starts only
      // after the write and its flush have finished.
      FSharpAsync<string> body = AsyncPrimitives.MakeAsync<string>(new BindWriteJson(memoryStream, write));
      // Deferred compensation built from DisposeMemoryStream; it is paired with the body below and
      // not run here.
      FSharpAsync<Unit> compensation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DisposeMemoryStream(memoryStream));
      // The read happens inside the body, so the bytes are taken before the compensation step
      // runs.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<string>(new StringFinally(body, compensation));
    }
  }

  /// <summary>
  /// Turns the finished buffer into the JSON string once the write has completed.
  /// </summary>
  internal sealed class ReadMemoryStream : FSharpFunc<Unit, FSharpAsync<string>> {
    public MemoryStream memoryStream;

    internal ReadMemoryStream(MemoryStream memoryStream) {
      this.memoryStream = memoryStream;
    }

    public override FSharpAsync<string> Invoke(Unit _arg7) {
      // ToArray copies the whole written content whatever the stream position, so no rewind is
      // needed.
      byte[] bytes = memoryStream.ToArray();
      // The bytes are decoded as UTF-8, which is the encoding Utf8JsonWriter produces.
      string value = Encoding.UTF8.GetString(bytes);
      // Completes the body with the decoded text, which then passes through the string finally
      // continuations.
      return AsyncPrimitives.MakeAsync<string>(new ReturnJsonString(value));
    }
  }

  /// <summary>
  /// Sequences the write before the read, sharing the same MemoryStream between them.
  /// </summary>
  internal sealed class BindWriteJson : FSharpFunc<AsyncActivation<string>, AsyncReturn> {
    public MemoryStream memoryStream;
    public FSharpAsync<Unit> computation;

    internal BindWriteJson(MemoryStream memoryStream, FSharpAsync<Unit> computation) {
      this.memoryStream = memoryStream;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) {
      // Ignores the unit write result and continues with a reader bound to the same stream.
      return AsyncPrimitives.Bind<string, Unit>(ctxt, computation, new ReadMemoryStream(memoryStream));
    }
  }

  /// <summary>
  /// Holds the decoded text and completes the activation with it.
  /// </summary>
  internal sealed class ReturnJsonString : FSharpFunc<AsyncActivation<string>, AsyncReturn> {
    public string value;

    internal ReturnJsonString(string value) {
      this.value = value;
    }

    /// <summary>
    /// Completes immediately with the stored text; no further work follows in the body.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<string> ctxt) {
      return AsyncActivation<string>.Success(ctxt, value);
    }
  }
}
}
