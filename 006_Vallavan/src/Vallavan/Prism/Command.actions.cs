using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    // The form the view models call the command makers in from C#: the execute step as a plain
    // action, handed on to the F# function form.
    public static partial class Command
    {
        public static IRelayCommand<T> Sync<T>(Action<T> execute, FSharpOption<FSharpFunc<T, bool>> canExecute = null) =>
            Sync(FuncConvert.FromAction(execute), canExecute);

        /// <summary>The execute step as a task: awaited as the command's F# async.</summary>
        public static IAsyncRelayCommand<T> Async<T>(Func<T, Task> execute, FSharpOption<FSharpFunc<T, bool>> canExecute = null) =>
            Async(FuncConvert.FromFunc<T, FSharpAsync<Unit>>(x => FSharpAsync.AwaitTask(execute(x))), canExecute);

        public static IAsyncRelayCommand<T> Async<T>(FSharpFunc<T, Task> execute, FSharpOption<FSharpFunc<T, bool>> canExecute = null) =>
            Async<T>(x => execute.Invoke(x), canExecute);
    }
}
