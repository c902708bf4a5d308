using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Vallavan.Prism
{
  using System;
  using System.Threading;
  using System.Windows.Threading;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;

  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class DispatcherExtensions
  {
    /// <summary>
    /// Wraps an F# unit function as a parameterless delegate that Dispatcher.InvokeAsync accepts.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ActionAdapter
    {
      public FSharpFunc<Unit, Unit> action;

      public ActionAdapter(FSharpFunc<Unit, Unit> action)
      {
        this.action = action;
      }

      internal void Invoke() { action.Invoke((Unit)null); }
    }

    [Serializable]
    internal sealed class Ignore : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal Ignore() { }

      public override Unit Invoke(Unit unitVar0) { return null; }

      internal static readonly Ignore Instance = new Ignore();
    }

    /// <summary>
    /// Runs the action and stores any exception in the shared ref instead of letting it escape on
    /// the dispatcher thread.
    /// </summary>
    [Serializable]
    internal sealed class CaptureException : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpFunc<Unit, Unit> action;

      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpRef<Exception> error;

      [DebuggerNonUserCode]
      internal CaptureException(FSharpFunc<Unit, Unit> action, FSharpRef<Exception> error)
      {
        this.action = action;
        this.error = error;
      }

      public override Unit Invoke(Unit unitVar0)
      {
        try
        {
          action.Invoke((Unit)null);
        }
        catch (Exception ex)
        {
          // Exceptions thrown as non-Exception objects arrive wrapped, so the inner object is
          // unwrapped before it is stored.
          object result = ex is RuntimeWrappedException ? (ex as RuntimeWrappedException).WrappedException : ex;
          Exception ret = (Exception)result;
          error.contents = (ret);
        }
        return null;
      }
    }

    [CompilerGenerated, Serializable]
    internal sealed class RethrowCaptured : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpRef<Exception> error;

      [DebuggerNonUserCode]
      internal RethrowCaptured(FSharpRef<Exception> error) { this.error = error; }

      /// <summary>
      /// Runs after the dispatcher work has finished, back in the caller's async flow.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit _arg1)
      {

        // ExceptionDispatchInfo keeps the original stack trace when the error is thrown again in
        // the caller.
        if (error.contents != null) { ExceptionDispatchInfo.Capture(error.contents).Throw(); }
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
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
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Does not capture errors itself; callers wanting errors passed back should use InvokeAsync.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 2 })]
    public static FSharpAsync<Unit> InvokeRawAsync(Dispatcher @this, FSharpFunc<Unit, Unit> action, DispatcherPriority priority)
    {
      return FSharpAsync.AwaitTask(@this.InvokeAsync(new ActionAdapter(action).Invoke, priority).Task);
    }

    [CompilationArgumentCounts(new int[] { 1, 2 })]
    public static FSharpAsync<Unit> InvokeAsync(Dispatcher @this, FSharpFunc<Unit, Unit> action, DispatcherPriority priority)
    {
      // Delay makes every run of the returned async create a new error ref, so repeated runs do
      // not share a captured error.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new GuardedInvoke(@this, action, priority));
    }

    [CompilerGenerated, Serializable]
    internal sealed partial class GuardedInvoke : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Dispatcher @this;
      public FSharpFunc<Unit, Unit> action;
      public DispatcherPriority priority;
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Written on the dispatcher thread and read only after the awaited task completes, so the
        // read sees the write.
        FSharpRef<Exception> error = (new FSharpRef<Exception>(null));
        FSharpFunc<Unit, Unit> action = new CaptureException(this.action, error);
        FSharpAsync<Unit> computation = DispatcherExtensions.InvokeRawAsync(this.@this, action, priority);
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new RethrowCaptured(error);
        return AsyncPrimitives.MakeAsync<Unit>(new BindUnit(computation, binder));
      }
    }

    /// <summary>
    /// The async is run to completion synchronously on the dispatcher thread, which stays blocked
    /// until it ends.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 2 })]
    public static FSharpAsync<Unit> InvokeAsync(Dispatcher @this, FSharpAsync<Unit> action, DispatcherPriority priority)
    {
      FSharpFunc<Unit, Unit> syncAction = new RunSynchronouslyFunc(action);
      return InvokeAsync(@this, syncAction, priority);
    }

    [Serializable]
    internal sealed class RunSynchronouslyFunc : FSharpFunc<Unit, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never), CompilerGenerated]
      public FSharpAsync<Unit> action;

      [DebuggerNonUserCode]
      internal RunSynchronouslyFunc(FSharpAsync<Unit> action) { this.action = action; }

      public override Unit Invoke(Unit unitVar0)
      {
        // If the async needs the dispatcher thread to continue, this call will block it
        // indefinitely.
        FSharpAsync.RunSynchronously<Unit>(action, null, null);
        return null;
      }
    }

    /// <summary>
    /// Uses a blocking Invoke, so the dispatcher thread must be able to run it; the caller waits
    /// until it has.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 0 })]
    public static SynchronizationContext GetSynchronizationContext(Dispatcher dispatcher)
    {
      FSharpRef<SynchronizationContext> uiContext = new FSharpRef<SynchronizationContext>(null);
      dispatcher.Invoke<Unit>(new CaptureContext(uiContext).Invoke);
      return uiContext.contents;
    }

    [CompilerGenerated, Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class CaptureContext
    {
      public CaptureContext(FSharpRef<SynchronizationContext> uiContext) { this.uiContext = uiContext; }

      internal Unit Invoke()
      {
        // Read on the dispatcher thread, so this is the context installed for that thread, and
        // null if none is set.
        uiContext.contents = SynchronizationContext.Current;
        return null;
      }
    }

#if OTHER_VERSION // another version of GetSynchronizationContextAsync; the built copy is in DispatcherExtensions.SynchronizationContext.cs
    [CompilationArgumentCounts(new int[] { 1, 0 })]
    public static FSharpAsync<SynchronizationContext> GetSynchronizationContextAsync(Dispatcher dispatcher)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<SynchronizationContext>(new cwd(dispatcher));
    }
#endif

    [Serializable]
    internal sealed partial class CaptureContextFunc : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal CaptureContextFunc(FSharpRef<SynchronizationContext> uiContext) { this.uiContext = uiContext; }

      public override Unit Invoke(Unit unitVar0)
      {
        uiContext.contents = SynchronizationContext.Current;
        return null;
      }
    }
  }
}
