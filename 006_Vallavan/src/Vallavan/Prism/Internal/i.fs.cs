/*
 * Supports a service wrapper that reaches its real workspace service through its impl field. The
 * struct is the state machine for the wrapper's DisposeAsync: it logs the call, awaits
 * DisposeAsync on the service returned by @this(), clears the impl target with SetTarget(null),
 * and reports success or failure to a ValueTask builder. The remaining classes form three parallel
 * groups that add and remove PropertyChanged handlers on an IMemoryUnsafeWorkspaceService. They
 * also turn curried callbacks taking sender and then event args into PropertyChangedEventHandler
 * delegates.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace Vallavan.Prism.Internal
{
  internal static class WorkspaceServiceClosures
  {
    /// <summary>
    /// A struct, so the builder must box it at the first real suspension; the fields below are what
    /// survive between the first call to MoveNext and the resumed one.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.Closure)]
    [SpecialName]
    internal struct DisposeAsyncStateMachine : IAsyncStateMachine, IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>
    {
      /// <summary>
      /// Holds the method builder; the resumable-code infrastructure reads and replaces it through
      /// the Data property below.
      /// </summary>
      public IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> Data;
      /// <summary>
      /// 1 means MoveNext is resuming after the inner dispose was awaited; any other value means
      /// first entry.
      /// </summary>
      public int ResumptionPoint;
      public WeaklyReferencedWorkspaceService service;
      public ValueTaskAwaiter awaiter;

      public void MoveNext()
      {
        Exception ex = (Exception) null;
        try
        {
          bool completed = true;
          // On first entry the inner dispose is started; on resumption this block is skipped and
          // control goes straight to collecting the result.
          if (this.ResumptionPoint != 1)
          {
            this.service.logger.Information("WeaklyReferencedWorkspaceService" + ".DisposeAsync()");
            // The awaiter is kept in a field rather than a local because it has to survive the
            // suspension and be read again in the resumed call.
            awaiter = this.service.@this().DisposeAsync().GetAwaiter();
            // If the inner dispose already finished, completed stays true and the result is taken
            // in this same call with no suspension.
            if (!awaiter.IsCompleted)
            {
              this.ResumptionPoint = 1;
              completed = false;
            }
          }
          if (completed)
          {
            // GetResult rethrows any failure of the inner dispose, which jumps to the catch below,
            // so the target is left in place when disposing fails.
            awaiter.GetResult();
            // Clearing happens only after a successful dispose, so later lookups through impl no
            // longer find the disposed service.
            this.service.impl.SetTarget((IMemoryUnsafeWorkspaceService) null);
            // Resetting the awaiter drops the reference to the completed ValueTask held by the
            // boxed machine.
            awaiter = new ValueTaskAwaiter();
            // Marks the returned ValueTask as completed successfully.
            this.Data.MethodBuilder.SetResult();
          }
          else
          {
            ICriticalNotifyCompletion completion = awaiter;
            // Passing the struct by ref lets the builder box it and call MoveNext again when the
            // inner task completes, this time with ResumptionPoint already 1.
            this.Data.MethodBuilder.AwaitUnsafeOnCompleted<ICriticalNotifyCompletion, WorkspaceServiceClosures.DisposeAsyncStateMachine>(ref completion, ref this);
          }
        }
        catch (Exception ex1)
        {
          // A RuntimeWrappedException is replaced by its WrappedException before being reported;
          // any other exception is reported as caught.
          ex = ex1 is RuntimeWrappedException wrapped ? (Exception) wrapped.WrappedException : ex1;
        }
        Exception exception = ex;
        // With no exception the builder has either received SetResult or holds a pending
        // continuation, so nothing more is done here.
        if ((object) exception == null)
          return;
        else
          this.Data.MethodBuilder.SetException(exception);
      }

      /// <summary>
      /// Forwards the boxed machine to the builder, which keeps using that copy once the state
      /// machine lives on the heap.
      /// </summary>
      public void SetStateMachine(IAsyncStateMachine state)
      {
        this.Data.MethodBuilder.SetStateMachine(state);
      }

      /// <summary>
      /// Explicit interface members expose the same two fields to the IcedTasks resumable-code
      /// infrastructure, which drives the machine through them.
      /// </summary>
      int IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.ResumptionPoint
      {
        get { return this.ResumptionPoint; }
      }

      IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.Data
      {
        get { return this.Data; }
        set { this.Data = value; }
      }
    }

    /// <summary>
    /// Subscribes a delegate to the PropertyChanged event of the service captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class AddFirstPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal AddFirstPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      /// <summary>
      /// Returns unit after adding; subscribing the same delegate twice adds it twice, so it would
      /// then fire twice per change.
      /// </summary>
      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged += eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class RemoveFirstPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal RemoveFirstPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        // Unsubscribing only detaches a delegate equal to one that was added; an unmatched
        // delegate leaves the event unchanged.
        this.eventTarget.PropertyChanged -= eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class FirstPropertyChangedCallback
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

      public FirstPropertyChangedCallback(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      /// <summary>
      /// Adapts the curried callback to the (sender, e) shape PropertyChangedEventHandler expects;
      /// InvokeFast supplies both arguments at once.
      /// </summary>
      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class FirstPropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      /// <summary>
      /// Stateless, so one shared instance is reused for every conversion.
      /// </summary>
      internal static readonly WorkspaceServiceClosures.FirstPropertyChangedHandlerFactory Instance = new WorkspaceServiceClosures.FirstPropertyChangedHandlerFactory();

      [DebuggerNonUserCode]
      internal FirstPropertyChangedHandlerFactory()
      {
      }

      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        // A new wrapper is built per call, so each returned handler is a distinct delegate and
        // must itself be kept to be removed later.
        return new PropertyChangedEventHandler(new WorkspaceServiceClosures.FirstPropertyChangedCallback(callback).Invoke);
      }
    }

    /// <summary>
    /// The second group repeats the first group's add, remove and adapt steps unchanged, with its
    /// own captured eventTarget.
    /// </summary>
    [Serializable]
    internal sealed class AddSecondPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal AddSecondPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        // Adds to the same PropertyChanged event as the first group, so handlers from both groups
        // fire on every change of a shared service.
        this.eventTarget.PropertyChanged += eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class RemoveSecondPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal RemoveSecondPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        // Removal follows the same rule as the first group: only a delegate equal to an added one
        // is detached.
        this.eventTarget.PropertyChanged -= eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SecondPropertyChangedCallback
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

      public SecondPropertyChangedCallback(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        // Same one-call application of sender and e as the first group's callback.
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class SecondPropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      internal static readonly WorkspaceServiceClosures.SecondPropertyChangedHandlerFactory Instance = new WorkspaceServiceClosures.SecondPropertyChangedHandlerFactory();

      [DebuggerNonUserCode]
      internal SecondPropertyChangedHandlerFactory()
      {
      }

      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        // As with the first factory, equal callbacks still yield delegates that compare unequal,
        // because their targets are different wrapper objects.
        return new PropertyChangedEventHandler(new WorkspaceServiceClosures.SecondPropertyChangedCallback(callback).Invoke);
      }
    }

    /// <summary>
    /// The third group again mirrors the first, each closure keeping the eventTarget it was built
    /// with.
    /// </summary>
    [Serializable]
    internal sealed class AddThirdPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal AddThirdPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        this.eventTarget.PropertyChanged += eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    internal sealed class RemoveThirdPropertyChanged : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IMemoryUnsafeWorkspaceService eventTarget;

      [DebuggerNonUserCode]
      internal RemoveThirdPropertyChanged(IMemoryUnsafeWorkspaceService eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
      {
        // Detaching here does not affect delegates added through the first or second group unless
        // they are the same delegate.
        this.eventTarget.PropertyChanged -= eventDelegate;
        return (Unit) null;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ThirdPropertyChangedCallback
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

      public ThirdPropertyChangedCallback(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, PropertyChangedEventArgs e)
      {
        // Adapts the curried callback the same way as the other two groups.
        FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class ThirdPropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
      internal static readonly WorkspaceServiceClosures.ThirdPropertyChangedHandlerFactory Instance = new WorkspaceServiceClosures.ThirdPropertyChangedHandlerFactory();

      [DebuggerNonUserCode]
      internal ThirdPropertyChangedHandlerFactory()
      {
      }

      public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
      {
        // A fresh ThirdPropertyChangedCallback per call, so each resulting handler is a separate
        // delegate.
        return new PropertyChangedEventHandler(new WorkspaceServiceClosures.ThirdPropertyChangedCallback(callback).Invoke);
      }
    }
  }
}
