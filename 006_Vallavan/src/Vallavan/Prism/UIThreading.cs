/*
 * Runs a function synchronously on a WPF dispatcher and returns its result, calling it directly
 * when already on that dispatcher's thread.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Vallavan.Prism;

[RequireQualifiedAccess]
[CompilationMapping(SourceConstructFlags.Module)]
public static class UIThreading
{
    public static T safe<T>([InlineIfLambda] FSharpFunc<Unit, T> action, System.Windows.Threading.DispatcherPriority priority)
    {
        // Without an Application, Dispatcher.CurrentDispatcher gives the calling thread's
        // dispatcher, creating one if needed, so CheckAccess passes and the action runs inline.
        System.Windows.Threading.Dispatcher a = ((System.Windows.Application.Current == null) ? System.Windows.Threading.Dispatcher.CurrentDispatcher : System.Windows.Application.Current.Dispatcher);
        // On the direct path priority is ignored; otherwise Dispatcher.Invoke blocks the caller
        // until the action finishes on the dispatcher thread, and DispatcherCallback adapts the F#
        // function to a Func<T>.
        return (a.CheckAccess() ? action.Invoke(null) : a.Invoke(new Func<T>(new DispatcherCallback<T>(action).Invoke), priority));
    }

    [CompilationMapping(SourceConstructFlags.Closure)]
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal sealed class DispatcherCallback<T>
    {
        public FSharpFunc<Unit, T> action;

        public DispatcherCallback(FSharpFunc<Unit, T> action)
        {
            this.action = action;
        }

        internal T Invoke()
        {
            return action.Invoke(null);
        }
    }
}
