/*
 * Small F# closures for running work on the UI thread. UnitActionThunk and UnitCallbackThunk
 * expose a unit function as a parameterless Invoke. Noop, ReturnUnit and ReturnUnitAsync are
 * stateless, so each is used through one shared Instance. YieldToUIThread queues Noop on the UI
 * thread at a chosen priority and returns an async that waits for it. The async then continues,
 * via BindUnit, into ReturnUnitAsync, which finishes with unit.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Vallavan.Prism.Closures
{
  [CompilerGenerated]
  internal static class UIThreadClosures
  {
    [CompilerGenerated]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UnitActionThunk<T>
    {
      public FSharpFunc<Unit, T> action;

      public UnitActionThunk(FSharpFunc<Unit, T> action)
      {
        this.action = action;
      }

      /// <summary>
      /// Unit is passed as null, the compiled form of F#'s single unit value.
      /// </summary>
      internal T Invoke() { return action.Invoke((Unit)null); }
    }

    [CompilerGenerated]
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UnitCallbackThunk<T>
    {
      public FSharpFunc<Unit, T> callback;

      public UnitCallbackThunk(FSharpFunc<Unit, T> callback) { this.callback = callback; }

      internal T Invoke() { return callback.Invoke((Unit)null); }
    }

    [CompilerGenerated, Serializable]
    internal sealed class Noop : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal Noop() { }

      public override Unit Invoke(Unit a)
      {
        UIThread.noop();
        return null;
      }

      /// <summary>
      /// The class holds no state, so this single instance is shared by every caller.
      /// </summary>
      internal static readonly Noop Instance = new Noop();
    }

    [CompilerGenerated, Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal ReturnUnit() { }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Completes the activation at once with unit, so an async built from this closure finishes
        // as soon as it is started.
        return AsyncActivation<Unit>.Success(ctxt, (Unit)null);
      }

      internal static readonly ReturnUnit Instance = new ReturnUnit();
    }

    [CompilerGenerated, Serializable]
    internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal ReturnUnitAsync() { }

      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {
        // Each call builds a new async, but all of them share the same ReturnUnit closure.
        return AsyncPrimitives.MakeAsync<Unit>(UIThreadClosures.ReturnUnit.Instance);
      }

      internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();
    }

    [CompilerGenerated, Serializable]
    internal sealed class BindUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpAsync<Unit> computation;

      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindUnit(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Runs computation in the activation ctxt, and when it produces unit, passes that to
        // binder and continues with the async that binder returns.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }

    [CompilerGenerated, Serializable]
    internal sealed class YieldToUIThread : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Passed to UIThread.InvokeAsync wrapped in Some, so the no-op is queued at exactly this
      /// priority.
      /// </summary>
      public DispatcherPriority priority;

      [DebuggerNonUserCode]
      internal YieldToUIThread(DispatcherPriority priority) { this.priority = priority; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // The no-op is queued when Invoke runs, not when the returned async is started. The async
        // only awaits the resulting task, so it resumes after the UI thread has run the no-op.
        FSharpAsync<Unit> computation = FSharpAsync.AwaitTask(UIThread.InvokeAsync<Unit>(UIThreadClosures.Noop.Instance, FSharpOption<DispatcherPriority>.Some(priority)).Task);
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = UIThreadClosures.ReturnUnitAsync.Instance;
        // Binding to ReturnUnitAsync makes the combined async finish with unit once that await has
        // completed.
        return AsyncPrimitives.MakeAsync<Unit>(new UIThreadClosures.BindUnit(computation, binder));
      }
    }
  }
}
