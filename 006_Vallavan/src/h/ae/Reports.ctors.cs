/*
 * Constructors for two chains of closures. One runs a developer operation: the operation view
 * model and a suspend-or-resume async pass from step to step, and inside the loop so do a bool
 * cell and a Stopwatch cell. The other lays out a report batch's results: the reports view model,
 * the targets that could not run and the per-report results, then the Grid being filled, with row
 * and flag cells that the row-filling steps update and the final notification reads. Each
 * constructor only stores its arguments.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ReportOutputSpec=Vallavan.Prism.Reporting.ReportOutputSpec;
using ReportKind=Vallavan.Prism.Reporting.ReportKind;
using OperationViewModel=Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;
namespace h.ae;
// The constructors of the report and developer-operation closures: each takes its fields in the
// order they are declared, as their callers pass them.
internal static partial class Reports
{
  internal sealed partial class RunOperation
  {
    /// <summary>
    /// DebuggerNonUserCode, here and on every constructor below, lets the debugger step over these
    /// constructors as non-user code.
    /// </summary>
    [DebuggerNonUserCode]
    internal RunOperation(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this) {
      this.@this = @this;
    }
  }

  internal sealed partial class RunOperationBody
  {
    /// <summary>
    /// suspendResume is an F# async and is stored unstarted; the step, loop and bind closures below
    /// carry it as a field under the same name.
    /// </summary>
    [DebuggerNonUserCode]
    internal RunOperationBody(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume;
    }
  }

  internal sealed partial class ClearOperation
  {
    [DebuggerNonUserCode]
    internal ClearOperation(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this) {
      this.@this = @this;
    }
  }

  internal sealed partial class RunOperationSteps
  {
    [DebuggerNonUserCode]
    internal RunOperationSteps(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume;
    }
  }

  internal sealed partial class RunOperationWithCleanup
  {
    /// <summary>
    /// The computation is stored unstarted beside the view model.
    /// </summary>
    [DebuggerNonUserCode]
    internal RunOperationWithCleanup(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, FSharpAsync<Unit> computation) {
      this.@this = @this; this.computation = computation;
    }
  }

  internal sealed partial class BindCancellationToken
  {
    /// <summary>
    /// The FSharpAsync&lt;CancellationToken&gt; yields a token only when it is run; storing it here
    /// runs nothing.
    /// </summary>
    [DebuggerNonUserCode]
    internal BindCancellationToken(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume, FSharpAsync<CancellationToken> computation) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume; this.computation = computation;
    }
  }

  internal sealed partial class LoopIteration
  {
    /// <summary>
    /// cont and clock are reference cells, and the cell is what gets stored, so a write to
    /// cont.contents or a Stopwatch put in clock.contents by one closure holding the same cell is
    /// seen by the others, such as BindSuspendResume and the two completion checks.
    /// </summary>
    [DebuggerNonUserCode]
    internal LoopIteration(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume, FSharpRef<bool> cont, FSharpRef<Stopwatch> clock) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume; this.cont = cont; this.clock = clock;
    }
  }

  internal sealed partial class RunOperationLoop
  {
    [DebuggerNonUserCode]
    internal RunOperationLoop(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume;
    }
  }

  internal sealed partial class BindSuspendResume
  {
    [DebuggerNonUserCode]
    internal BindSuspendResume(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpAsync<Unit> suspendResume, FSharpRef<bool> cont, FSharpRef<Stopwatch> clock) {
      this.@this = @this; this.op = op; this.suspendResume = suspendResume; this.cont = cont; this.clock = clock;
    }
  }

  internal sealed partial class CheckCompletionCompleted
  {
    /// <summary>
    /// Unlike its neighbours, it takes no suspendResume: only the operation and the two cells are
    /// stored.
    /// </summary>
    [DebuggerNonUserCode]
    internal CheckCompletionCompleted(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpRef<bool> cont, FSharpRef<Stopwatch> clock) {
      this.@this = @this; this.op = op; this.cont = cont; this.clock = clock;
    }
  }

  internal sealed partial class CheckOperationCompleted
  {
    [DebuggerNonUserCode]
    internal CheckOperationCompleted(Vallavan.Prism.ViewModel.DeveloperOperationsViewModel @this, OperationViewModel op, FSharpRef<bool> cont, FSharpRef<Stopwatch> clock) {
      this.@this = @this; this.op = op; this.cont = cont; this.clock = clock;
    }
  }

  internal sealed partial class BindAfterThreadSwitch
  {
    /// <summary>
    /// results holds one ReportBatchResult per report, with IsCanceled and IsFaulted as bools
    /// followed by the report and status text.
    /// </summary>
    [DebuggerNonUserCode]
    internal BindAfterThreadSwitch(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets, ImmutableArray<ReportBatchResult<bool, bool, string, string>> results, FSharpAsync<Unit> computation) {
      this.@this = @this; this.unusableTargets = unusableTargets; this.results = results; this.computation = computation;
    }
  }

  internal sealed partial class ShowBatchResults
  {
    /// <summary>
    /// Only the view model and the unusable targets are stored; the results and the table are taken
    /// by the later closures.
    /// </summary>
    [DebuggerNonUserCode]
    internal ShowBatchResults(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets) {
      this.@this = @this; this.unusableTargets = unusableTargets;
    }
  }

  internal sealed partial class AddUnusableTargetRows
  {
    /// <summary>
    /// ImmutableArray is a struct over a fixed array, so storing it copies the wrapper, and the
    /// elements cannot change afterwards.
    /// </summary>
    [DebuggerNonUserCode]
    internal AddUnusableTargetRows(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets, ImmutableArray<ReportBatchResult<bool, bool, string, string>> results, Grid resultsTable) {
      this.@this = @this; this.unusableTargets = unusableTargets; this.results = results; this.resultsTable = resultsTable;
    }
  }

  internal sealed partial class BuildResultsTable
  {
    [DebuggerNonUserCode]
    internal BuildResultsTable(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets, ImmutableArray<ReportBatchResult<bool, bool, string, string>> results) {
      this.@this = @this; this.unusableTargets = unusableTargets; this.results = results;
    }
  }

  internal sealed partial class FillResultsTable
  {
    [DebuggerNonUserCode]
    internal FillResultsTable(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets, ImmutableArray<ReportBatchResult<bool, bool, string, string>> results, Grid resultsTable) {
      this.@this = @this; this.unusableTargets = unusableTargets; this.results = results; this.resultsTable = resultsTable;
    }
  }

  internal sealed partial class FillUnusableTargets
  {
    /// <summary>
    /// row, hasErrors and hasCancelations are cells shared with the cell-adding step:
    /// AddUnusableTargetCells places its cells at row.contents and sets hasErrors.contents to true
    /// for each unusable target, so the flag is set once any such target has been added.
    /// </summary>
    [DebuggerNonUserCode]
    internal FillUnusableTargets(Vallavan.Prism.ViewModel.ReportsViewModel @this, ImmutableArray<Tuple<ReportKind,FSharpResult<ReportOutputSpec,string>>> unusableTargets, Grid resultsTable, FSharpRef<int> row, FSharpRef<bool> hasErrors, FSharpRef<bool> hasCancelations) {
      this.@this = @this; this.unusableTargets = unusableTargets; this.resultsTable = resultsTable; this.row = row; this.hasErrors = hasErrors; this.hasCancelations = hasCancelations;
    }
  }

  internal sealed partial class NotifyBatchCompleted
  {
    /// <summary>
    /// The flag cells, not their values, are stored, so the notification reads whatever the
    /// table-filling steps have set by the time it runs.
    /// </summary>
    [DebuggerNonUserCode]
    internal NotifyBatchCompleted(Vallavan.Prism.ViewModel.ReportsViewModel @this, Grid resultsTable, FSharpRef<bool> hasErrors, FSharpRef<bool> hasCancelations) {
      this.@this = @this; this.resultsTable = resultsTable; this.hasErrors = hasErrors; this.hasCancelations = hasCancelations;
    }
  }
}
