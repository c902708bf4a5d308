using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Threading;

/// <summary>
/// Runs work on one thread (the UI's): the mirror synchronizer's mediator hands its notices over
/// through it, the WPF app implements it over its window's dispatcher (WpfDispatcher).
/// </summary>
public interface IDispatcher
{
    /// <summary>Runs the action on the dispatcher's thread and waits for its result.</summary>
    T Execute<T>(FSharpFunc<Unit, T> action);

    /// <summary>Queues the action on the dispatcher's thread; the task completes with its result.</summary>
    Task<T> ExecuteAsync<T>(FSharpFunc<Unit, T> action);
}
