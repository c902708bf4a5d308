using System;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    // RelayCommand's constructors and its shared do-nothing command, which its other piece leaves out.
    public partial class RelayCommand<T>
    {
        static RelayCommand()
        {
            noop = new RelayCommand<object>(FuncConvert.FromAction<object>(_ => { }), null);
            staticInitState = 2;
        }

        /// <summary>A command that runs the action; with no check given it can always run.</summary>
        public RelayCommand(FSharpFunc<T, Unit> execute, FSharpOption<FSharpFunc<T, bool>> canExecute)
        {
            this.execute = execute;
            this.canExecuteFunc = canExecute != null ? canExecute.Value : FuncConvert.FromFunc<T, bool>(_ => true);
            this.canExecuteChanged = new FSharpEvent<EventHandler, EventArgs>();
        }

        public RelayCommand(FSharpFunc<T, Unit> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute) : this(FuncConvert.FromAction(execute), null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
            : this(FuncConvert.FromAction(execute), FSharpOption<FSharpFunc<T, bool>>.Some(FuncConvert.FromFunc<T, bool>(x => canExecute(x))))
        {
        }
    }
}
