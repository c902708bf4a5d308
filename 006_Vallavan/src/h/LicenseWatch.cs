/*
 * Watches a license file and reacts to its changes through F# function objects that connect .NET
 * events to a LicenseFileWatcher owner. Changed, Created, Deleted and Renamed events from a
 * FileSystemWatcher each call the owner's settle. The Error event is only logged, together with
 * the file path. OnTimerTick handles a DispatcherTimer Tick by stopping the timer and running the
 * onChanged callback once, logging instead of rethrowing any failure. RestartTimer stops and
 * starts that same timer, so repeated calls push the tick later. Each event has an add/remove pair
 * bound to one source object, plus a factory that turns a curried F# callback into the matching
 * delegate type.
 */
namespace h {
  /// <summary>
  /// Holds only nested types. OnTimerTick, RestartTimer and the On* file handlers have no
  /// constructor that sets their public fields. Those fields must therefore be assigned before
  /// Invoke runs, because Invoke reads them without any null check.
  /// </summary>
  internal static class LicenseWatch {
    /// <summary>
    /// Attaches a given EventHandler to the captured timer's Tick event. It is the add half of a
    /// pair whose remove half is RemoveTimerTick, and both must capture the same DispatcherTimer
    /// for a later removal to find the handler.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddTimerTick: global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Windows.Threading.DispatcherTimer eventTarget;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddTimerTick(global::System.Windows.Threading.DispatcherTimer eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler eventDelegate) {
        eventTarget.Tick += eventDelegate;
        // Returning null is how the F# unit value is represented, so callers treat this as a plain
        // action with no result.
        return null;
      }
    }
    /// <summary>
    /// Detaches a handler from the captured timer's Tick event. Delegate removal matches by
    /// equality, so the EventHandler passed here must be the one given to AddTimerTick, or an equal
    /// delegate with the same target object and method. Removing a delegate that was never added
    /// does nothing.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveTimerTick: global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventHandler, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::System.Windows.Threading.DispatcherTimer eventTarget;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveTimerTick(global::System.Windows.Threading.DispatcherTimer eventTarget) {
        this.eventTarget = eventTarget;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventHandler eventDelegate) {
        eventTarget.Tick -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Keeps a curried F# callback that takes the sender and then the EventArgs, so that its Invoke
    /// method can serve as the target of an EventHandler delegate.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class EventHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public EventHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      /// <summary>
      /// InvokeFast passes both arguments in one call when the callback supports two-argument
      /// invocation; otherwise it applies sender first and then EventArgs. The unit result is
      /// discarded because EventHandler returns void.
      /// </summary>
      internal void Invoke(object sender, global::System.EventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.EventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Stateless factory that wraps a callback in a fresh EventHandlerAdapter and returns an
    /// EventHandler bound to that adapter's Invoke.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateEventHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.EventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateEventHandler() {
      }
      public override global::System.EventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        // Each call allocates a new adapter. Two calls with the same callback therefore give
        // delegates with different targets that do not compare equal. To detach later, keep the
        // EventHandler returned here and pass that same one to RemoveTimerTick.
        return new global::System.EventHandler(new global::h.LicenseWatch.EventHandlerAdapter(callback).Invoke);
      }
      /// <summary>
      /// The factory holds no state, so one shared instance serves all callers.
      /// </summary>
      internal static readonly global::h.LicenseWatch.CreateEventHandler Instance = new global::h.LicenseWatch.CreateEventHandler();
    }
    /// <summary>
    /// Tick handler that turns a running timer into a single call of onChanged, logging rather than
    /// rethrowing anything that call throws.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnTimerTick: global::Microsoft.FSharp.Core.FSharpFunc<global::System.EventArgs, global::Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Owner whose timer field is stopped on every tick.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      /// <summary>
      /// Action run once per tick. It runs on the thread of the dispatcher the timer belongs to,
      /// because DispatcherTimer raises Tick there.
      /// </summary>
      public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> onChanged;
      /// <summary>
      /// Receives a warning whenever onChanged throws.
      /// </summary>
      public global::Serilog.ILogger logger;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.EventArgs _arg1) {
        // A DispatcherTimer keeps firing every interval while it is enabled. Stopping it first
        // makes each start of the timer produce only one call of onChanged, and a slow or failing
        // callback cannot lead to a repeated tick.
        this.@this.timer.Stop();
        try {
          this.onChanged.Invoke((global::Microsoft.FSharp.Core.Unit)null);
        }
        catch (global::System.Exception ex) {
          // A thrown object that is not an Exception can arrive wrapped in
          // RuntimeWrappedException. Taking the inner object logs the error that was actually
          // thrown rather than the wrapper.
          object obj = ex is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException)ex).WrappedException : ex;
          global::System.Exception ex2 = (global::System.Exception)obj;
          // The failure is logged and swallowed, so Invoke still returns normally and the timer
          // stays stopped until something starts it again.
          this.logger.Warning(ex2, "Could not adopt the changed license");
        }
        return null;
      }
    }
    /// <summary>
    /// Restarts the owner's timer countdown: Stop then Start makes the next Tick come one full
    /// interval after this call, whatever time was left before. With an interval of, say, 500 ms
    /// and calls at 0, 200 and 400 ms, the ticks due at 500 and 700 ms are cancelled in turn. A
    /// single tick then fires at 900 ms, and OnTimerTick handles it once.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RestartTimer: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
        this.@this.timer.Stop();
        this.@this.timer.Start();
        return null;
      }
    }
    /// <summary>
    /// Adds a handler to the Changed event of the captured FileSystemWatcher. It pairs with
    /// RemoveChanged, which must capture the same watcher.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddChanged: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddChanged(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Changed += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Removes a handler from the captured watcher's Changed event. As with the timer pair, only a
    /// delegate equal to the one added is detached.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveChanged: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveChanged(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Changed -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Lets a curried callback taking the sender and FileSystemEventArgs serve as a
    /// FileSystemEventHandler, in the same way EventHandlerAdapter does for plain EventArgs.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ChangedHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public ChangedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.IO.FileSystemEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.IO.FileSystemEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Returns a new FileSystemEventHandler around a fresh adapter on each call. The delegate to
    /// remove must therefore be the one kept from the matching call here.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateChangedHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.IO.FileSystemEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateChangedHandler() {
      }
      public override global::System.IO.FileSystemEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new global::System.IO.FileSystemEventHandler(new global::h.LicenseWatch.ChangedHandlerAdapter(callback).Invoke);
      }
      internal static readonly global::h.LicenseWatch.CreateChangedHandler Instance = new global::h.LicenseWatch.CreateChangedHandler();
    }
    /// <summary>
    /// Handles Changed by calling the owner's settle. The event arguments are ignored, so neither
    /// the kind of change nor the file name plays any part here.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnChanged: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventArgs _arg2) {
        this.@this.settle();
        return null;
      }
    }
    /// <summary>
    /// Add half for the watcher's Created event, built like AddChanged.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddCreated: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddCreated(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Created += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Remove half for Created. It needs the same watcher and an equal delegate to detach anything.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveCreated: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveCreated(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Created -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Created-event counterpart of ChangedHandlerAdapter. Created, Changed and Deleted all use
    /// FileSystemEventHandler, so these adapters differ only in name.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class CreatedHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public CreatedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.IO.FileSystemEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.IO.FileSystemEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Factory for Created handlers; like the other factories, each call yields a delegate distinct
    /// from earlier ones.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateCreatedHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.IO.FileSystemEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateCreatedHandler() {
      }
      public override global::System.IO.FileSystemEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new global::System.IO.FileSystemEventHandler(new global::h.LicenseWatch.CreatedHandlerAdapter(callback).Invoke);
      }
      internal static readonly global::h.LicenseWatch.CreateCreatedHandler Instance = new global::h.LicenseWatch.CreateCreatedHandler();
    }
    /// <summary>
    /// Created is handled exactly like Changed: the owner's settle runs and the arguments are
    /// ignored.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnCreated: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventArgs _arg3) {
        this.@this.settle();
        return null;
      }
    }
    /// <summary>
    /// Add half for the watcher's Deleted event, bound to the captured watcher.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddDeleted: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddDeleted(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Deleted += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Remove half for Deleted, needing the same watcher and an equal delegate.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveDeleted: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveDeleted(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventHandler eventDelegate) {
        w.Deleted -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Deleted-event adapter, with the same shape as ChangedHandlerAdapter.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class DeletedHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public DeletedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.IO.FileSystemEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.IO.FileSystemEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Factory for Deleted handlers, producing a new delegate on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateDeletedHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.IO.FileSystemEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateDeletedHandler() {
      }
      public override global::System.IO.FileSystemEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new global::System.IO.FileSystemEventHandler(new global::h.LicenseWatch.DeletedHandlerAdapter(callback).Invoke);
      }
      internal static readonly global::h.LicenseWatch.CreateDeletedHandler Instance = new global::h.LicenseWatch.CreateDeletedHandler();
    }
    /// <summary>
    /// A deletion also leads only to settle, so this code treats a removed file the same way as an
    /// edited one.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnDeleted: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.FileSystemEventArgs, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.FileSystemEventArgs _arg4) {
        this.@this.settle();
        return null;
      }
    }
    /// <summary>
    /// Add half for Renamed. This event uses RenamedEventHandler rather than
    /// FileSystemEventHandler, so it needs its own pair, adapter and factory.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddRenamed: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddRenamed(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.RenamedEventHandler eventDelegate) {
        w.Renamed += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Remove half for Renamed, bound to the same captured watcher.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveRenamed: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveRenamed(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.RenamedEventHandler eventDelegate) {
        w.Renamed -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Adapter for RenamedEventArgs. The callback receives the old and new paths, although
    /// OnRenamed does not read them.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class RenamedHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public RenamedHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.IO.RenamedEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.IO.RenamedEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Factory for Renamed handlers, producing a new delegate on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateRenamedHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.IO.RenamedEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateRenamedHandler() {
      }
      public override global::System.IO.RenamedEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new global::System.IO.RenamedEventHandler(new global::h.LicenseWatch.RenamedHandlerAdapter(callback).Invoke);
      }
      internal static readonly global::h.LicenseWatch.CreateRenamedHandler Instance = new global::h.LicenseWatch.CreateRenamedHandler();
    }
    /// <summary>
    /// Any Renamed event reaching this handler calls settle; OldFullPath and FullPath are not
    /// checked.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnRenamed: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.RenamedEventArgs, global::Microsoft.FSharp.Core.Unit> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Prism.LicenseFileWatcher @this;
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.RenamedEventArgs _arg5) {
        this.@this.settle();
        return null;
      }
    }
    /// <summary>
    /// Add half for the watcher's Error event, which uses ErrorEventHandler.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AddError: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal AddError(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.ErrorEventHandler eventDelegate) {
        w.Error += eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Remove half for Error, bound to the same captured watcher.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RemoveError: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventHandler, global::Microsoft.FSharp.Core.Unit> {
      public global::System.IO.FileSystemWatcher w;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RemoveError(global::System.IO.FileSystemWatcher w) {
        this.w = w;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.ErrorEventHandler eventDelegate) {
        w.Error -= eventDelegate;
        return null;
      }
    }
    /// <summary>
    /// Adapter that lets a curried callback taking the sender and ErrorEventArgs serve as an
    /// ErrorEventHandler.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ErrorHandlerAdapter {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventArgs, global::Microsoft.FSharp.Core.Unit>> callback;
      public ErrorHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        this.callback = callback;
      }
      internal void Invoke(object sender, global::System.IO.ErrorEventArgs e) {
        global::Microsoft.FSharp.Core.FSharpFunc<object, global::System.IO.ErrorEventArgs>.InvokeFast<global::Microsoft.FSharp.Core.Unit>(callback, sender, e);
      }
    }
    /// <summary>
    /// Factory for Error handlers, producing a new delegate on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CreateErrorHandler: global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventArgs, global::Microsoft.FSharp.Core.Unit>>, global::System.IO.ErrorEventHandler> {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal CreateErrorHandler() {
      }
      public override global::System.IO.ErrorEventHandler Invoke(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventArgs, global::Microsoft.FSharp.Core.Unit>> callback) {
        return new global::System.IO.ErrorEventHandler(new global::h.LicenseWatch.ErrorHandlerAdapter(callback).Invoke);
      }
      internal static readonly global::h.LicenseWatch.CreateErrorHandler Instance = new global::h.LicenseWatch.CreateErrorHandler();
    }
    /// <summary>
    /// Error handler that only logs; it neither calls settle nor touches the watcher. Unlike the
    /// other handlers, it holds the file path and the logger rather than the owner, and both come
    /// in through its constructor.
    /// </summary>
    [global::System.Serializable]
    internal sealed class OnError: global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.ErrorEventArgs, global::Microsoft.FSharp.Core.Unit> {
      /// <summary>
      /// Path written as the LicenseFile property of the log event.
      /// </summary>
      public string licenseFile;
      public global::Serilog.ILogger logger;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal OnError(string licenseFile, global::Serilog.ILogger logger) {
        this.licenseFile = licenseFile;
        this.logger = logger;
      }
      public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.IO.ErrorEventArgs e) {
        // GetException returns the error the watcher reported, which is attached as the logged
        // exception. Serilog binds licenseFile to the {LicenseFile} placeholder as a structured
        // property.
        this.logger.Warning<string>(e.GetException(), "Stopped watching {LicenseFile}; a license change is picked up the next time the window is activated", this.licenseFile);
        return null;
      }
    }
  }
}
