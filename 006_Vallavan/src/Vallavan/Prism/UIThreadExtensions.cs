/*
 * Async and reactive helpers that move work onto the UI thread. switchToUI makes the rest of a
 * workflow resume on UIThreadSynchronizationContext.Current; invokeOnUI runs a callback through
 * UIThread.InvokeAsync and returns its value; cycleUI waits on UIThread.CycleAsync; observeOnUI
 * delivers observable notifications on the UI context. Each async is wrapped in Delay, so its work
 * begins only when the async runs, not when the helper is called. Each one is built from a body
 * that creates the inner async, a binder that runs it, and a continuation that completes with unit
 * or with a stored value.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Reactive.Linq;

namespace Vallavan.Prism;

[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static class UIThreadExtensions
{
    /// <summary>
    /// After this completes, the code that follows in the caller's workflow continues on the UI
    /// context read when the async ran.
    /// </summary>
    public static FSharpAsync<Unit> switchToUI()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(UIThreadExtensions.SwitchToUIBody.Instance);
    }

    /// <summary>The wait for a dispatcher cycle under the name its callers use.</summary>
    public static FSharpAsync<Unit> cycle(System.Windows.Threading.DispatcherPriority priority) => cycleUI(priority);

    /// <summary>
    /// A None priority is passed straight through to UIThread.InvokeAsync, so the default is
    /// whatever that method picks.
    /// </summary>
    public static FSharpAsync<T> invokeOnUI<T>(FSharpFunc<Unit, T> callback, [OptionalArgument] FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new InvokeOnUIBody<T>(callback, priority));
    }

    /// <summary>
    /// cycle forwards here unchanged, so both names behave the same.
    /// </summary>
    public static FSharpAsync<Unit> cycleUI(System.Windows.Threading.DispatcherPriority priority)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CycleUIBody(priority));
    }

    [CompilationArgumentCounts(new int[] { 1, 0 })]
    public static System.IObservable<T> observeOnUI<T>(System.IObservable<T> a)
    {
        // The context is read once, when observeOnUI is called, not per subscription, so an
        // observable built before that context exists keeps the value read then.
        return Observable.ObserveOn(a, UIThreadSynchronizationContext.Current);
    }

    /// <summary>
    /// Final step of switchToUI: completes with unit, whose runtime value is null, so default is
    /// the right result.
    /// </summary>
    [Serializable]
    internal sealed class SwitchUnitResult : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        internal SwitchUnitResult()
        {
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncActivation<Unit>.Success(ctxt, default);
        }

        internal static readonly SwitchUnitResult Instance = new SwitchUnitResult();
    }

    /// <summary>
    /// Continuation after the context switch; it ignores the unit result and finishes with
    /// SwitchUnitResult.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnitAfterSwitch : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal ReturnUnitAfterSwitch()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg1)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(UIThreadExtensions.SwitchUnitResult.Instance);
        }

        internal static readonly ReturnUnitAfterSwitch Instance = new ReturnUnitAfterSwitch();
    }

    /// <summary>
    /// Runs the SwitchToContext async and only then the unit continuation, so completion is
    /// reported from the UI context.
    /// </summary>
    [Serializable]
    internal sealed class BindSwitchToUI : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public FSharpAsync<Unit> computation;

        internal BindSwitchToUI(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, UIThreadExtensions.ReturnUnitAfterSwitch.Instance);
        }
    }

    /// <summary>
    /// Stateless, so one shared Instance serves every call to switchToUI.
    /// </summary>
    [Serializable]
    internal sealed class SwitchToUIBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal SwitchToUIBody()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The context is read each time the async runs, not when switchToUI is called.
            FSharpAsync<Unit> a = FSharpAsync.SwitchToContext(UIThreadSynchronizationContext.Current);
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new UIThreadExtensions.BindSwitchToUI(a));
        }

        internal static readonly SwitchToUIBody Instance = new SwitchToUIBody();
    }

    [Serializable]
    internal sealed class InvokeOnUIBody<T> : FSharpFunc<Unit, FSharpAsync<T>>
    {
        public FSharpFunc<Unit, T> callback;

        public FSharpOption<System.Windows.Threading.DispatcherPriority> priority;

        internal InvokeOnUIBody(FSharpFunc<Unit, T> callback, FSharpOption<System.Windows.Threading.DispatcherPriority> priority)
        {
            this.callback = callback;
            this.priority = priority;
        }

        public override FSharpAsync<T> Invoke(Unit unitVar)
        {
            // The ref cell starts at default(T) and exists before the callback runs. The callback
            // writes into it on the UI thread, and the value is read only after the awaited task
            // finishes.
            FSharpRef<T> a;
            T b;
            b = default;
            a = new FSharpRef<T>(b);
            FSharpFunc<Unit, Unit> c = new UIThreadExtensions.StoreCallbackResult<T>(callback, a);
            // InvokeAsync is called as soon as this body runs, so the callback is queued before
            // the binder below starts. If the task faults, AwaitTask raises its exception in this
            // workflow and ReturnStoredResult never runs.
            FSharpAsync<Unit> d = FSharpAsync.AwaitTask(UIThread.InvokeAsync(c, priority).Task);
            // Trace: a callback returning 42 stores 42 in the cell on the UI thread; the task
            // completes, BindInvokeOnUI moves on, and ReturnStoredResult returns 42.
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new UIThreadExtensions.BindInvokeOnUI<T>(a, d));
        }
    }

    /// <summary>
    /// Adapts the caller's value-returning callback to a unit function for InvokeAsync, using the
    /// shared ref cell to carry the value out.
    /// </summary>
    [Serializable]
    internal sealed class StoreCallbackResult<T> : FSharpFunc<Unit, Unit>
    {
        public FSharpFunc<Unit, T> callback;

        public FSharpRef<T> result;

        internal StoreCallbackResult(FSharpFunc<Unit, T> callback, FSharpRef<T> result)
        {
            this.callback = callback;
            this.result = result;
        }

        public override Unit Invoke(Unit unitVar0)
        {
            // The null argument is F# unit.
            this.result.contents = callback.Invoke(null);
            return null;
        }
    }

    /// <summary>
    /// Reads the cell only when invoked, after the awaited task has completed, so it sees the
    /// callback's value rather than the initial default.
    /// </summary>
    [Serializable]
    internal sealed class ReturnStoredResult<T> : FSharpFunc<Unit, FSharpAsync<T>>
    {
        public FSharpRef<T> result;

        internal ReturnStoredResult(FSharpRef<T> result)
        {
            this.result = result;
        }

        public override FSharpAsync<T> Invoke(Unit _arg2)
        {
            T a = this.result.contents;
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new UIThreadExtensions.ValueResult<T>(a));
        }
    }

    /// <summary>
    /// Completes an async immediately with a value captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class ValueResult<T> : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<T>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public T value;

        internal ValueResult(T value)
        {
            this.value = value;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<T> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncActivation<T>.Success(ctxt, this.value);
        }
    }

    /// <summary>
    /// Runs the awaited UI task, then continues with ReturnStoredResult over the same ref cell
    /// written by StoreCallbackResult.
    /// </summary>
    [Serializable]
    internal sealed class BindInvokeOnUI<T> : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<T>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public FSharpRef<T> result;

        public FSharpAsync<Unit> computation;

        internal BindInvokeOnUI(FSharpRef<T> result, FSharpAsync<Unit> computation)
        {
            this.result = result;
            this.computation = computation;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<T> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, new UIThreadExtensions.ReturnStoredResult<T>(result));
        }
    }

    /// <summary>
    /// Final step of cycleUI; it completes with unit just as SwitchUnitResult does for switchToUI.
    /// </summary>
    [Serializable]
    internal sealed class CycleUnitResult : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        internal CycleUnitResult()
        {
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncActivation<Unit>.Success(ctxt, default);
        }

        internal static readonly CycleUnitResult Instance = new CycleUnitResult();
    }

    [Serializable]
    internal sealed class ReturnUnitAfterCycle : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal ReturnUnitAfterCycle()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg3)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(UIThreadExtensions.CycleUnitResult.Instance);
        }

        internal static readonly ReturnUnitAfterCycle Instance = new ReturnUnitAfterCycle();
    }

    /// <summary>
    /// Runs the CycleAsync computation and then returns unit, so the caller resumes only after the
    /// cycle async has finished.
    /// </summary>
    [Serializable]
    internal sealed class BindCycle : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public FSharpAsync<Unit> computation;

        internal BindCycle(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
        {
            return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, UIThreadExtensions.ReturnUnitAfterCycle.Instance);
        }
    }

    [Serializable]
    internal sealed class CycleUIBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public System.Windows.Threading.DispatcherPriority priority;

        internal CycleUIBody(System.Windows.Threading.DispatcherPriority priority)
        {
            this.priority = priority;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // CycleAsync is called each time this body runs, so every run of the async waits for
            // its own cycle at the stored priority.
            FSharpAsync<Unit> a = UIThread.CycleAsync(this.priority);
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new UIThreadExtensions.BindCycle(a));
        }
    }
}
