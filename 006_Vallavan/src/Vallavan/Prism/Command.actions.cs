using System;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    // The form the view models call the command makers in from C#: the execute step as a plain
    // action, handed on to the F# function form.
    public static partial class Command
    {
        public static IRelayCommand<T> Sync<T>(Action<T> execute, FSharpOption<FSharpFunc<T, bool>> canExecute = null) =>
            Sync(FuncConvert.FromAction(execute), canExecute);
    }
}
