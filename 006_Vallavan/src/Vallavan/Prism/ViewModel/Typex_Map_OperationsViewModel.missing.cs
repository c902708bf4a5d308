using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

public static partial class Typex_Map_OperationsViewModel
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
