/*
 * Function objects behind the search debouncer's DispatcherTimer. TickHandlerFactory wraps a
 * curried sender-and-args callback in a TickInvoker and returns its Invoke as an EventHandler,
 * which TickAdd and TickRemove attach to the captured timer's Tick event or detach from it.
 * TickHandler is the debounce step itself: on a tick it stops the timer, cancels the previous
 * search, stores a new CancellationTokenSource as current and triggers onFire with it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
namespace Vallavan.Prism.ViewModel.Closures
{
  internal static class SearchDebouncerClosures
  {
    [Serializable]
    internal sealed class TickAdd : FSharpFunc<EventHandler, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DispatcherTimer eventTarget;
      [DebuggerNonUserCode]
      internal TickAdd(DispatcherTimer eventTarget) => this.eventTarget = eventTarget;
      public override Unit Invoke(EventHandler eventDelegate) {
        eventTarget.Tick += eventDelegate;
        return null;
      }
    }

    [Serializable]
    internal sealed class TickRemove : FSharpFunc<EventHandler, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DispatcherTimer eventTarget;
      [DebuggerNonUserCode]
      internal TickRemove(DispatcherTimer eventTarget) => this.eventTarget = eventTarget;
      public override Unit Invoke(EventHandler eventDelegate) {
        // The delegate is removed only if it is the same instance that TickAdd attached.
        eventTarget.Tick -= eventDelegate;
        return null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class TickInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
      public TickInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;
      internal void Invoke(object sender, EventArgs e) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class TickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      [DebuggerNonUserCode]
      internal TickHandlerFactory() {
      }

      /// <summary>
      /// The factory holds no state, so the single shared Instance serves every subscription.
      /// </summary>
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => new EventHandler(new TickInvoker(callback).Invoke);
      internal static readonly TickHandlerFactory Instance = new();
    }

    [Serializable]
    internal sealed class TickHandler : FSharpFunc<EventArgs, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SearchDebouncer @this;
      public override Unit Invoke(EventArgs args) {
        // Stopping the timer makes one quiet interval yield exactly one fire; it does not tick
        // again until it is started again.
        @this.timer.Stop();
        // The earlier source is cancelled before it is replaced, so a search still running from a
        // previous fire sees its token cancelled.
        @this.cancelExisting();
        CancellationTokenSource
        cts = new CancellationTokenSource();
        // The new source is made current before the trigger, so the next tick's cancelExisting can
        // cancel it even if a subscriber is still working.
        @this.currentCts = FSharpOption<CancellationTokenSource>.Some(cts);
        // Subscribers receive the whole source, not only its token.
        @this.onFire.Trigger(cts);
        return null;
      }
    }

  }
}
