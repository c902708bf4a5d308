/*
 * Wraps INotifyPropertyChanged event wiring in F# function objects so F# code can pass
 * subscription steps around as values. CreatePropertyChangedHandler turns a curried callback,
 * which takes the sender and then the event args, into a PropertyChangedEventHandler through
 * PropertyChangedCallback. AddPropertyChangedHandler and RemovePropertyChangedHandler attach or
 * detach such a handler on a target captured at construction. PropertyNameFilter picks out events
 * for one property. Detaching works only with the very delegate that was attached, so a caller
 * must keep the handler it built and pass that same instance to the remove step.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vallavan.Prism
{
    internal static class PropertyChangedEvents
    {
        /// <summary>
        /// Captures the event source once; each Invoke attaches the given handler to it, so
        /// invoking twice with one handler subscribes it twice and it then runs twice per event.
        /// </summary>
        [Serializable]
        internal sealed class AddPropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;

            [DebuggerNonUserCode]
            internal AddPropertyChangedHandler(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                eventTarget.PropertyChanged += eventDelegate;
                // Null is how F# unit is represented, and callers ignore it.
                return null;
            }
        }

        [Serializable]
        internal sealed class RemovePropertyChangedHandler : FSharpFunc<PropertyChangedEventHandler, Microsoft.FSharp.Core.Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public INotifyPropertyChanged eventTarget;

            [DebuggerNonUserCode]
            internal RemovePropertyChangedHandler(INotifyPropertyChanged eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(PropertyChangedEventHandler eventDelegate)
            {
                // Delegate removal matches by target and method, so a handler from a separate
                // CreatePropertyChangedHandler call is not removed; removing a handler that is not
                // attached does nothing.
                eventTarget.PropertyChanged -= eventDelegate;
                return null;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class PropertyChangedCallback
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public PropertyChangedCallback(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, PropertyChangedEventArgs delegateArg1)
            {
                // InvokeFast applies both arguments in one call when the curried function supports
                // it, and otherwise applies the sender first and then the args.
                FSharpFunc<object, PropertyChangedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class CreatePropertyChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>>, PropertyChangedEventHandler>
        {
            [DebuggerNonUserCode]
            internal CreatePropertyChangedHandler()
            {
            }

            public override PropertyChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<PropertyChangedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                // Each call builds a new adapter object and delegate, so two calls with the same
                // callback give handlers that do not compare equal.
                return new PropertyChangedEventHandler(new PropertyChangedEvents.PropertyChangedCallback(callback).Invoke);
            }

            /// <summary>
            /// Holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly CreatePropertyChangedHandler Instance = new CreatePropertyChangedHandler();
        }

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
                // Ordinal, case-sensitive comparison; a null PropertyName, often raised to mean
                // that all properties changed, matches only when propertyName is null too.
                return string.Equals(pc.PropertyName, propertyName);
            }
        }
    }
}
