/*
 * Adapts the .NET INotifyPropertyChanged event to F# function values. AddHandler and
 * RemoveHandler, and the matching AddPropertyHandler and RemovePropertyHandler, attach or detach a
 * PropertyChangedEventHandler on a captured target. HandlerFactory and PropertyHandlerFactory turn
 * a curried F# callback, taking the sender and then the arguments, into such a handler.
 * PropertyNameFilter passes only changes to one named property. RaiseAllChangedHandler calls a
 * view model's all-properties notification whatever its input. The two families have the same
 * shape and share no state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Internal;

internal static partial class ViewModel
{
    /// <summary>
    /// Subscribes the given delegate to eventTarget.PropertyChanged. A null eventTarget throws when
    /// Invoke runs, because the event accessor is called on it.
    /// </summary>
    [Serializable]
    internal sealed class AddHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public INotifyPropertyChanged eventTarget;

        [DebuggerNonUserCode]
        internal AddHandler(INotifyPropertyChanged eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Unsubscribing matches by delegate equality, meaning the same target and method. It detaches
    /// only a delegate equal to one added earlier; an unmatched delegate leaves the event
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class RemoveHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public INotifyPropertyChanged eventTarget;

        [DebuggerNonUserCode]
        internal RemoveHandler(INotifyPropertyChanged eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Holds the F# callback so that a .NET delegate can point at it. Each instance becomes the
    /// target of the PropertyChangedEventHandler built from its Invoke method.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class HandlerInvoker
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

        public HandlerInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        internal void Invoke(object delegateArg0, PropertyChangedEventArgs delegateArg1)
        {
            // InvokeFast passes sender and arguments in one call instead of first building the
            // partially applied function.
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, delegateArg0, delegateArg1);
        }
    }

    [Serializable]
    internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        /// <summary>
        /// One shared factory. It has no fields, so sharing it carries no state between callers.
        /// </summary>
        internal static readonly HandlerFactory Instance = new HandlerFactory();

        [DebuggerNonUserCode]
        internal HandlerFactory()
        {
        }

        /// <summary>
        /// Builds a new HandlerInvoker on every call, so wrapping the same callback twice yields
        /// delegates with different targets that do not compare equal. Keep the returned delegate
        /// if it must later go to RemoveHandler.
        /// </summary>
        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            return new HandlerInvoker(callback).Invoke;
        }
    }

    [Serializable]
    internal sealed class AddPropertyHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public INotifyPropertyChanged eventTarget;

        [DebuggerNonUserCode]
        internal AddPropertyHandler(INotifyPropertyChanged eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged += eventDelegate;
            return null;
        }
    }

    [Serializable]
    internal sealed class RemovePropertyHandler : FSharpFunc<PropertyChangedEventHandler, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public INotifyPropertyChanged eventTarget;

        [DebuggerNonUserCode]
        internal RemovePropertyHandler(INotifyPropertyChanged eventTarget)
        {
            this.eventTarget = eventTarget;
        }

        public override Unit Invoke(PropertyChangedEventHandler eventDelegate)
        {
            eventTarget.PropertyChanged -= eventDelegate;
            return null;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [Microsoft.FSharp.Core.CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class PropertyHandlerInvoker
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback;

        public PropertyHandlerInvoker(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Behaves like HandlerInvoker.Invoke: it passes both event arguments to the callback in
        /// one call.
        /// </summary>
        internal void Invoke(object delegateArg0, PropertyChangedEventArgs delegateArg1)
        {
            FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast(callback, delegateArg0, delegateArg1);
        }
    }

    [Serializable]
    internal sealed class PropertyHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>>, PropertyChangedEventHandler>
    {
        internal static readonly PropertyHandlerFactory Instance = new PropertyHandlerFactory();

        [DebuggerNonUserCode]
        internal PropertyHandlerFactory()
        {
        }

        /// <summary>
        /// As with HandlerFactory, each call wraps the callback in a new invoker, so removal needs
        /// the exact delegate returned here.
        /// </summary>
        public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Unit>> callback)
        {
            return new PropertyHandlerInvoker(callback).Invoke;
        }
    }

    /// <summary>
    /// Matching uses ordinal, case-sensitive string.Equals. For a propertyName of "Title",
    /// arguments naming "Title" pass, while "title", an empty name or a null name do not. A null
    /// propertyName matches only arguments whose PropertyName is null.
    /// </summary>
    [Serializable]
    internal sealed class PropertyNameFilter : FSharpFunc<PropertyChangedEventArgs, bool>
    {
        public string propertyName;

        [DebuggerNonUserCode]
        internal PropertyNameFilter(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public override bool Invoke(PropertyChangedEventArgs pc)
        {
            return string.Equals(pc.PropertyName, propertyName);
        }
    }

    [Serializable]
    internal sealed class RaiseAllChangedHandler : FSharpFunc<object, Unit>
    {
        public Vallavan.Prism.Mvvm.ViewModels.ViewModel @this;

        public override Unit Invoke(object _arg1)
        {
            this.@this.RaiseAllPublicInstancePropertiesChanged();
            return null;
        }
    }
}
