/*
 * Runs F# unit-taking functions on the thread of a WPF Dispatcher, either waiting for the result
 * or returning it as a Task.
 */
namespace Vallavan.Prism;

using global::Vallavan.Basis;
using global::Vallavan.Basis.Threading;
using global::Vallavan.Syntax;
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;

[Serializable]
public class WpfDispatcher : IDispatcher
{
    internal Dispatcher disp = null!;

    /// <summary>Runs the work on the given dispatcher's thread (the main window's).</summary>
    public WpfDispatcher(Dispatcher disp) => this.disp = disp;
    /// <summary>
    /// Blocks the caller until the dispatcher thread has run the action; null is passed as the F#
    /// unit value.
    /// </summary>
    T IDispatcher.Execute<T>(FSharpFunc<Unit, T> action)
            => disp.Invoke<T>(new Func<T>(() => action.Invoke(null)));

    Task<T> IDispatcher.ExecuteAsync<T>(FSharpFunc<Unit, T> action)
    {
        var f = new Func<T>(() => action.Invoke(null));
        // The returned Task completes when the queued operation finishes on the dispatcher thread.
        return disp.InvokeAsync<T>(f).Task;
    }
}
