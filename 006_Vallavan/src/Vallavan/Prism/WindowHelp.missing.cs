using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Prism;

// The F1 binding's pieces: whether a window has one already, and the help command it binds.
public static partial class WindowHelp
{
    /// <summary>True when the window already binds F1 (without modifiers).</summary>
    internal static bool hasKeyGestureF1(Window window) =>
        window.InputBindings.OfType<InputBinding>().Any(binding =>
            binding.Gesture is KeyGesture gesture && gesture.Key == Key.F1 && gesture.Modifiers == ModifierKeys.None);

    /// <summary>
    /// The help command: enabled only when the parameter resolves to a documentation page (each
    /// failure logged), and opening that page in the browser.
    /// </summary>
    internal static ICommand createCommand(ILogger logger) =>
        Command.Sync<object>(FuncConvert.FromAction<object>(parameter =>
        {
            var link = handleCommandExecution(parameter);
            if (link.IsOk)
            {
                Vallavan.Basis.Shell.openResourceProcess(link.ResultValue.AbsoluteUri)?.Dispose();
            }
        }), FSharpOption<FSharpFunc<object, bool>>.Some(checkWindowHelpCommandParameterValidity<object>(logger)));

    internal sealed partial class VoidExecute<T>
    {
        public override Unit Invoke(T parameter) => null;
    }
}
