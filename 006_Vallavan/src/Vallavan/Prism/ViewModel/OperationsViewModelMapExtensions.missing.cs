using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

public static partial class OperationsViewModelMapExtensions
{
  internal partial struct SuspendResumeStateMachine
  {
    /// <summary>
    /// Waits for the suspendable operation to end (however it ends), then resumes its suspend
    /// source, so no pause point stays blocked after the operation is gone.
    /// </summary>
    public void MoveNext() {
      try {
        if (ResumptionPoint == 0) {
          awaiter = op.Completion.ContinueWith(static _ => { }, TaskScheduler.Default).GetAwaiter();
          if (!awaiter.IsCompleted) {
            ResumptionPoint = 1;
            Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
            return;
          }
        }
        awaiter.GetResult();
        ResumptionPoint = -1;
        suspendResumeTokenSource.Resume();
      }
      catch (Exception e) {
        ResumptionPoint = -1;
        Data.MethodBuilder.SetException(e);
        return;
      }
      Data.MethodBuilder.SetResult(null);
    }
  }
}

public static partial class OperationsViewModelMapExtensions
{
  /// <summary>Runs the work as a tracked operation in the list: the same as StartOperation.</summary>
  public static OperationViewModel RunOperation(Mvvm.ViewModels.Operation.OperationsViewModel @this, FSharpFunc<OperationViewModel, Microsoft.FSharp.Control.FSharpAsync<Unit>> createOperation, Serilog.ILogger logger,
    [OptionalArgument] FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource,
    [OptionalArgument] FSharpOption<CancellationTokenSource> cancellationTokenSource,
    [OptionalArgument] FSharpOption<bool> isVisible) =>
    StartOperation(@this, createOperation, logger, suspendResumeTokenSource, cancellationTokenSource, isVisible);
}

public static partial class OperationsViewModelMapExtensions
{
  // The names other modules start operations under.

  public static OperationViewModel startOperation(OperationsViewModel @this, FSharpFunc<OperationViewModel, Microsoft.FSharp.Control.FSharpAsync<Unit>> createOperation, Serilog.ILogger logger,
    [OptionalArgument] FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource,
    [OptionalArgument] FSharpOption<CancellationTokenSource> cancellationTokenSource,
    [OptionalArgument] FSharpOption<bool> isVisible) =>
    StartOperation(@this, createOperation, logger, suspendResumeTokenSource, cancellationTokenSource, isVisible);
}
