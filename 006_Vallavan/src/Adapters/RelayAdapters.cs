using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Adapters
{
    /// <summary>
    /// The synchronous forms of an asynchronous command action (Vallavan.Prism.RelayCommand.Async):
    /// executing the command starts the action's workflow on the calling (UI) thread and returns.
    /// </summary>
    internal static class RelayAdapters
    {
        [Serializable]
        internal sealed class AsyncExecuteAdapter<T> : FSharpFunc<T, Unit>
        {
            public FSharpFunc<T, FSharpAsync<Unit>> execute;

            internal AsyncExecuteAdapter(FSharpFunc<T, FSharpAsync<Unit>> execute) => this.execute = execute;

            public override Unit Invoke(T arg)
            {
                FSharpAsync.StartImmediate(execute.Invoke(arg), null);
                return null;
            }
        }

        [Serializable]
        internal sealed class AsyncExecuteWrapper<T> : FSharpFunc<T, Unit>
        {
            public FSharpFunc<T, FSharpAsync<Unit>> execute;

            internal AsyncExecuteWrapper(FSharpFunc<T, FSharpAsync<Unit>> execute) => this.execute = execute;

            public override Unit Invoke(T arg)
            {
                FSharpAsync.StartImmediate(execute.Invoke(arg), null);
                return null;
            }
        }
    }
}
