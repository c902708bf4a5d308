using System;
using System.Reactive.Linq;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
 
namespace Vallavan.Prism;
 
// Misc extensions related to threading
 
/// <summary>Async and observable helpers that target the UI thread</summary>
[AutoOpen]
public static partial class ThreadingExtensions
{
    /// <summary>
    /// Asynchronously switches the continuation to the UI thread's synchronisation context.
    /// </summary>
    public static FSharpAsync<Unit> SwitchToUIThread() => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            FSharpAsync.SwitchToContext(UIThreadSynchronizationContext.Current)));
 
    /// <summary>
    /// Asynchronously waits for a cycle of the UI thread at the given dispatcher priority.
    /// </summary>
    public static FSharpAsync<Unit> SwitchToUIThread(DispatcherPriority priority) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
        FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            UIThread.CycleAsync(priority)));

    /// <summary>
    /// Each notification, including errors and completion, is posted to the UI synchronization
    /// context, so subscribers may touch UI objects. The context is read once, when this method is
    /// called.
    /// </summary>
    public static IObservable<T> ObserveOnUIThread<T>(this IObservable<T> a)
    {
        return a.ObserveOn(UIThreadSynchronizationContext.Current);
    }
}
