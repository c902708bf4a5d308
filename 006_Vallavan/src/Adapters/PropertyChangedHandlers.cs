/*
 * Adapts the PropertyChanged event of an IWorkspaceService into F# function values. The code holds
 * three sets of four classes. In each set, one function adds a handler to the event of the service
 * it captured, and one removes a handler from it. A factory turns a curried F# callback of sender
 * and event args into a PropertyChangedEventHandler, and that delegate points at the Invoke method
 * of a small holder class that keeps the callback. The sets behave the same and differ only in
 * their names. A caller builds a handler with a factory, passes that delegate to the add function,
 * and later passes the same delegate to the remove function built on the same service.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Vallavan.Prism;

namespace Adapters;

internal static class PropertyChangedHandlers
{
    /// <summary>
    /// Subscribes the given handler to the PropertyChanged event of the service captured at
    /// construction. The captured service must be non-null by the time Invoke runs, because the +=
    /// dereferences it.
    /// </summary>
    [Serializable]
    internal sealed class AddPropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal AddPropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged += eventDelegate;
            // Null is how the F# unit value is represented, so returning it means the call
            // finished with no result.
            return null;
        }
    }

    /// <summary>
    /// Undoes the add. The -= matches by delegate equality, so it unsubscribes only when given a
    /// delegate equal to one added earlier, normally the same instance. A fresh delegate built by a
    /// factory for the same callback wraps a different holder object, does not match, and leaves
    /// the original subscribed.
    /// </summary>
    [Serializable]
    internal sealed class RemovePropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal RemovePropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Holds the curried callback so that a PropertyChangedEventHandler can point at Invoke. A
    /// subscribed delegate keeps this holder, and with it the callback, reachable for as long as it
    /// stays on the event.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class PropertyChangedCallbackInvoker
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, System.ComponentModel.PropertyChangedEventArgs delegateArg1)
        {
            // InvokeFast applies the curried callback to sender and args together. It takes a
            // direct two-argument path when the callback supports one, instead of first building
            // the intermediate one-argument function.
            FSharpFunc<object, System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Invoke builds a new holder and a new delegate on every call, so two calls with the same
    /// callback give delegates that are not equal to each other. The caller must keep the returned
    /// delegate if it wants to remove the handler later.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        /// <summary>
        /// A single shared instance is enough because the factory has no fields.
        /// </summary>
        internal static readonly PropertyChangedHandlerFactory Instance = new PropertyChangedHandlerFactory();

        [DebuggerNonUserCode]
        internal PropertyChangedHandlerFactory()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyChangedEventHandler(new PropertyChangedCallbackInvoker(callback).Invoke);
        }
    }

    /// <summary>
    /// Behaves like AddPropertyChangedSubscriber on its own captured service: += subscribes the
    /// delegate and null stands for unit.
    /// </summary>
    [Serializable]
    internal sealed class AttachPropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal AttachPropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Behaves like RemovePropertyChangedSubscriber. The delegate passed here must equal the one
    /// given to the matching attach call, or the handler stays subscribed.
    /// </summary>
    [Serializable]
    internal sealed class DetachPropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal DetachPropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Fills the same role as PropertyChangedCallbackInvoker for delegates made by
    /// PropertyChangedDispatcherFactory.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class PropertyChangedArgsDispatcher
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedArgsDispatcher(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, System.ComponentModel.PropertyChangedEventArgs delegateArg1)
        {
            FSharpFunc<object, System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    /// <summary>
    /// Like PropertyChangedHandlerFactory, this factory wraps each callback in a new
    /// PropertyChangedArgsDispatcher, so every call returns a distinct, unequal delegate.
    /// </summary>
    [Serializable]
    internal sealed class PropertyChangedDispatcherFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal static readonly PropertyChangedDispatcherFactory Instance = new PropertyChangedDispatcherFactory();

        [DebuggerNonUserCode]
        internal PropertyChangedDispatcherFactory()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyChangedEventHandler(new PropertyChangedArgsDispatcher(callback).Invoke);
        }
    }

    /// <summary>
    /// Subscribes through += on the captured service, in the same way as the other add classes.
    /// </summary>
    [Serializable]
    internal sealed class AppendPropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal AppendPropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Unsubscribes through -= on the captured service. Only a delegate equal to the one appended
    /// earlier is removed.
    /// </summary>
    [Serializable]
    internal sealed class ForgetPropertyChangedSubscriber : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceService eventTarget;

        [DebuggerNonUserCode]
        internal ForgetPropertyChangedSubscriber(IWorkspaceService eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(System.ComponentModel.PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Holds the curried callback for delegates made by PropertyChangedRelayFactory and forwards
    /// both arguments through InvokeFast.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class PropertyChangedArgsRelay
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback;

        public PropertyChangedArgsRelay(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, System.ComponentModel.PropertyChangedEventArgs delegateArg1)
        {
            FSharpFunc<object, System.ComponentModel.PropertyChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
        }
    }

    [Serializable]
    internal sealed class PropertyChangedRelayFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal static readonly PropertyChangedRelayFactory Instance = new PropertyChangedRelayFactory();

        [DebuggerNonUserCode]
        internal PropertyChangedRelayFactory()
        {
        }

        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<System.ComponentModel.PropertyChangedEventArgs, Unit>> callback)
        {
            // Each call creates a new relay, so the delegate returned here is the only one that
            // will later match on removal.
            return new PropertyChangedEventHandler(new PropertyChangedArgsRelay(callback).Invoke);
        }
    }
}
