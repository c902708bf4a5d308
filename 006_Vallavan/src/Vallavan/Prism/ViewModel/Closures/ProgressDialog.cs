/*
 * Function objects that the progress dialog view model uses to attach and detach handlers on a
 * string collection, to turn curried callbacks into .NET event handlers, and to react to
 * collection changes, timer ticks and cancel requests. CollectionChangedHandlerFactory wraps a
 * two-argument callback in a CollectionChangedInvoker and returns that invoker's Invoke as a
 * NotifyCollectionChangedEventHandler. CollectionChangedAdd and CollectionChangedRemove then
 * attach that delegate to the captured collection or detach it. ErrorsChangedHandler refreshes the
 * ErrorsHeading binding, TimerElapsedHandler forwards to HandleTimeElapsed, and CancelHandler
 * cancels the view model's token source.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
namespace Vallavan.Prism.ViewModel.Closures;

internal static partial class ProgressDialog
{
  [Serializable]
  internal sealed class CollectionChangedAdd : FSharpFunc<NotifyCollectionChangedEventHandler, Unit> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ObservableCollection<string> eventTarget;
    [DebuggerNonUserCode]
    internal CollectionChangedAdd(ObservableCollection<string> eventTarget) => this.eventTarget = eventTarget;
    public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate) {
      // Removal in CollectionChangedRemove matches by delegate target and method, so detaching
      // needs this same delegate instance, not a new one from the factory.
      eventTarget.CollectionChanged += eventDelegate;
      return null;
    }
  }

  [Serializable]
  internal sealed class CollectionChangedRemove : FSharpFunc<NotifyCollectionChangedEventHandler, Unit> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ObservableCollection<string> eventTarget;
    [DebuggerNonUserCode]
    internal CollectionChangedRemove(ObservableCollection<string> eventTarget) => this.eventTarget = eventTarget;
    public override Unit Invoke(NotifyCollectionChangedEventHandler eventDelegate) {
      eventTarget.CollectionChanged -= eventDelegate;
      return null;
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class CollectionChangedInvoker
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback;
    public CollectionChangedInvoker(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) => this.callback = callback;
    internal void Invoke(object sender, NotifyCollectionChangedEventArgs e) {
      // InvokeFast applies the curried callback to sender and args in one call, without building
      // the partial application in between.
      FSharpFunc<object, NotifyCollectionChangedEventArgs>.InvokeFast<Unit>(callback, sender, e);
    }
  }

  [Serializable]
  internal sealed class CollectionChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>>, NotifyCollectionChangedEventHandler> {
    [DebuggerNonUserCode]
    internal CollectionChangedHandlerFactory() {
    }

    public override NotifyCollectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<NotifyCollectionChangedEventArgs, Unit>> callback) => new NotifyCollectionChangedEventHandler(new CollectionChangedInvoker(callback).Invoke);
    /// <summary>
    /// One shared instance is enough because the factory keeps no state of its own.
    /// </summary>
    internal static readonly CollectionChangedHandlerFactory Instance = new();
  }

  [Serializable]
  internal sealed class ErrorsChangedHandler : FSharpFunc<NotifyCollectionChangedEventArgs, Unit> {
    /// <summary>
    /// This is a reference cell rather than the view model itself. CheckThis throws if its contents
    /// are still null, which happens when a change fires before the view model is fully built.
    /// </summary>
    public FSharpRef<ProgressDialogViewModel> @this;
    public override Unit Invoke(NotifyCollectionChangedEventArgs args) {
      // Every change, whatever its action, only raises ErrorsHeading; the args are never read.
      LanguagePrimitives.IntrinsicFunctions.CheckThis<ProgressDialogViewModel>(@this.contents)
      .OnPropertyChanged("ErrorsHeading");
      return null;
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class TimerElapsedHandler
  {
    public ProgressDialogViewModel @this;
    /// <summary>
    /// The tick count is ignored; each call just delegates to HandleTimeElapsed.
    /// </summary>
    internal void Invoke(long ticks) {
      @this.HandleTimeElapsed();
    }
  }

  [Serializable]
  internal sealed class CancelHandler : FSharpFunc<object, Unit> {
    public ProgressDialogViewModel viewModel;
    [DebuggerNonUserCode]
    internal CancelHandler(ProgressDialogViewModel viewModel) => this.viewModel = viewModel;
    public override Unit Invoke(object parameter) {
      // The command parameter is ignored. Cancel signals the source the view model holds, and it
      // throws if that source has already been disposed.
      viewModel.cts.Cancel();
      return null;
    }
  }

  [Serializable]
  internal sealed partial class ObjectHandler : FSharpFunc<object, Unit> {
    public ProgressDialogViewModel viewModel;
    [DebuggerNonUserCode]
    internal ObjectHandler(ProgressDialogViewModel viewModel) => this.viewModel = viewModel;
  }
}
