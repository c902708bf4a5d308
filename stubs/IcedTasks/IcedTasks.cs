// Stand-in for IcedTasks (not served by any registry here): the state-machine data that the app's
// resumable value-task state machines carry, and the start of a cancellable value task, with only
// the members the WPF app in 006_Vallavan calls.
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace IcedTasks
{
    public static class TaskBase
    {
        /// <summary>What a resumable state machine keeps beside its own fields: its result and the
        /// builder of the task it completes.</summary>
        public struct TaskBaseStateMachineData<T, TBuilder>
        {
            public T Result;
            public TBuilder MethodBuilder;
        }
    }

    public static class CancellableValueTaskExtensions
    {
        /// <summary>Starts a task that takes its cancellation token, with a token that is cancelled
        /// when the given token is, or once the timeout has passed.</summary>
        public static async ValueTask<T> StartAsValueTask<T>(FSharpFunc<CancellationToken, ValueTask<T>> cancellableTask,
            FSharpOption<TimeSpan> timeout, FSharpOption<CancellationToken> cancellationToken)
        {
            using var source = CancellationTokenSource.CreateLinkedTokenSource(
                cancellationToken == null ? CancellationToken.None : cancellationToken.Value);
            if (timeout != null) source.CancelAfter(timeout.Value);
            return await cancellableTask.Invoke(source.Token);
        }
    }
}
