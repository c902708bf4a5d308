using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;

namespace Vallavan.Prism;

// The run of a text query: the objects in scope are selected, sorted (by object type, then
// reference) and searched one after another; each hit goes to the query's callback. Progress is
// reported per stage, and the run stops at cancellation.
public sealed partial class TextQueryDataflow {
  readonly TaskCompletionSource<Unit> finished = new TaskCompletionSource<Unit>(TaskCreationOptions.RunContinuationsAsynchronously);

  public TextQueryDataflow(TextQueryOptions options) {
    this.options = options;
    this.stage = TextQueryStage.Idle;
    this.progress = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
    this.completion = new Lazy<Task<Unit>>(() => Task.Run(run));
    // Awaiting the query does not start it; it completes as the run does.
    this.observed = new Lazy<Task<Unit>>(() => finished.Task);
  }

  Unit run() {
    try {
      var ct = options.CancellationToken;
      enter(TextQueryStage.CandidateSelection, FSharpValueOption<uint>.ValueNone);
      var candidates = new List<ObjectReference>();
      foreach (var node in options.Index.Objects) {
        ct.ThrowIfCancellationRequested();
        var oref = node.IdReference;
        if (options.ObjectScope.Invoke(oref)) candidates.Add(oref);
      }

      enter(TextQueryStage.CandidateSorting, FSharpValueOption<uint>.NewValueSome((uint)candidates.Count));
      var sorted = candidates.OrderBy(o => o.TypeSortOrder).ThenBy(o => o).ToList();

      enter(TextQueryStage.Search, FSharpValueOption<uint>.NewValueSome((uint)sorted.Count));
      var done = 0u;
      foreach (var oref in sorted) {
        ct.ThrowIfCancellationRequested();
        try {
          foreach (var hit in options.FindInObject.Invoke(oref)) options.OnLink.Invoke(hit);
        } catch (Exception ex) when (ex is not OperationCanceledException) {
          // One object that cannot be read does not stop the query.
          options.Logger.Error(ex, "Text query could not search {Object}", oref.Format);
        }
        done++;
        progress = new ProgressIndex(done, FSharpValueOption<uint>.NewValueSome((uint)sorted.Count));
        report();
      }

      enter(TextQueryStage.Idle, FSharpValueOption<uint>.ValueNone);
      finished.TrySetResult(null);
    } catch (OperationCanceledException) {
      finished.TrySetCanceled();
      throw;
    } catch (Exception ex) {
      finished.TrySetException(ex);
      throw;
    }
    return null;
  }

  void enter(TextQueryStage s, FSharpValueOption<uint> total) {
    stage = s;
    progress = new ProgressIndex(0u, total);
    report();
  }
}
