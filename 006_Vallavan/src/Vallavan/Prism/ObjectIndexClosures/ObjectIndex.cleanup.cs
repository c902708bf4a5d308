using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ObjectIndexClosures;

internal static partial class ObjectIndex
{
    internal partial struct AsyncTaskStateMachine
    {
        /// <summary>
        /// The view model's cleanup: the filter view model is disposed (awaited), and the
        /// subscription to its changes is ended whatever that disposal does.
        /// </summary>
        public void MoveNext()
        {
            try
            {
                if (ResumptionPoint != 1)
                {
                    awaiter = ((IAsyncDisposable)@_.filter).DisposeAsync().GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        ResumptionPoint = 1;
                        Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                ResumptionPoint = -1;
                awaiter.GetResult();
            }
            catch (Exception exn)
            {
                savedExn = FSharpOption<Exception>.Some(exn);
            }
            @_.filterSubscription.Dispose();
            if (savedExn != null)
            {
                Data.MethodBuilder.SetException(savedExn.Value);
                return;
            }
            Data.MethodBuilder.SetResult(null);
        }
    }
}
