using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// A command made of two functions: whether it can run for a parameter, and what it does. In the
/// Windows build the view asks CanExecute again whenever WPF suggests a requery.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class FuncCommand : ICommand
{
    internal readonly FSharpFunc<object, bool> canExecute;
    internal readonly FSharpFunc<object, Unit> execute;

    public FuncCommand(FSharpFunc<object, bool> canExecute, FSharpFunc<object, Unit> execute)
    {
        this.canExecute = canExecute;
        this.execute = execute;
    }

    /// <summary>A command from a check and an action that take no parameter.</summary>
    public FuncCommand(Func<bool> canExecute, Action execute)
        : this(FuncConvert.FromFunc<object, bool>(_ => canExecute()), FuncConvert.FromAction<object>(_ => execute()))
    {
    }

    internal static readonly FSharpFunc<object, bool> always = FuncConvert.FromFunc<object, bool>(_ => true);

    /// <summary>A command that can always run.</summary>
    public static FuncCommand New(FSharpFunc<object, Unit> execute) => new FuncCommand(always, execute);

    /// <summary>A command that can always run and starts the asynchronous work on the calling thread.</summary>
    public static FuncCommand New(FSharpFunc<object, FSharpAsync<Unit>> execute) =>
        new FuncCommand(always, FuncConvert.FromAction<object>(parameter => FSharpAsync.StartImmediate(execute.Invoke(parameter), null)));

    public bool CanExecute(object parameter) => this.canExecute.Invoke(parameter);

    public void Execute(object parameter) => this.execute.Invoke(parameter);

#if WINDOWS
    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }
#else
    /// <summary>Outside WPF nothing suggests a requery; a view asks CanExecute when it shows the command.</summary>
    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }
#endif
}
