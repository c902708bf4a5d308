/*
 * Adds an F1 help key binding to each window that a window service reports as loaded. The command
 * parameter is built from the window name and an optional documentation postfix. Setup builds an
 * event from a subscriber, an unsubscriber and a handler factory, turns it into an observable, and
 * sends each WindowLoadedEventArgs through WindowLoadedHandler to HandleF1. HandleF1 builds and
 * attaches the binding, and it logs either the result or any exception. The same file also has two
 * stateless function objects over RecentItem: one selects the gwx date and the other compares two
 * items so that the newer date comes first.
 */
namespace RecentItemOrdering
{
    using Microsoft.FSharp.Core;

    internal static class RecentItemComparers
    {
        /// <summary>
        /// Function object that maps a RecentItem to its gwx DateTime. It holds no state, so the
        /// single instance made by the static constructor can be shared.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RecentItemDateSelector : FSharpFunc<global::Vallavan.Prism.RecentItem, global::System.DateTime>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal RecentItemDateSelector()
            {
            }

            public override global::System.DateTime Invoke(global::Vallavan.Prism.RecentItem item)
            {
                // A null item throws NullReferenceException here.
                return item.gwx;
            }

            internal static readonly global::RecentItemOrdering.RecentItemComparers.RecentItemDateSelector DateSelectorInstance;

            static RecentItemDateSelector()
            {
                global::RecentItemOrdering.RecentItemComparers.RecentItemDateSelector.DateSelectorInstance = new global::RecentItemOrdering.RecentItemComparers.RecentItemDateSelector();
            }
        }

        /// <summary>
        /// Two-argument comparer over RecentItem. Because it derives from OptimizedClosures,
        /// callers can pass both arguments in one Invoke call instead of going through a curried
        /// intermediate function.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NewestFirstComparer : OptimizedClosures.FSharpFunc<global::Vallavan.Prism.RecentItem, global::Vallavan.Prism.RecentItem, global::System.Int32>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal NewestFirstComparer()
            {
            }

            public override global::System.Int32 Invoke(global::Vallavan.Prism.RecentItem a, global::Vallavan.Prism.RecentItem b)
            {
                // The arguments are swapped so that later dates sort first. If a.gwx is 2 Jan and
                // b.gwx is 1 Jan, Compare(b.gwx, a.gwx) is negative, so a comes before b. Equal
                // dates give 0.
                return global::System.DateTime.Compare(b.gwx, a.gwx);
            }

            internal static readonly global::RecentItemOrdering.RecentItemComparers.NewestFirstComparer ComparerInstance;

            static NewestFirstComparer()
            {
                global::RecentItemOrdering.RecentItemComparers.NewestFirstComparer.ComparerInstance = new global::RecentItemOrdering.RecentItemComparers.NewestFirstComparer();
            }
        }
    }
}

namespace Vallavan.Prism
{
    using Microsoft.FSharp.Core;
    using Serilog;
    using Vallavan.Basis;
    using System;
    using System.Windows;
    using System.Windows.Input;

    [global::Microsoft.FSharp.Core.RequireQualifiedAccess()]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class WindowHelpModule
    {
        /// <summary>
        /// Every log message here passes this value as its first property. The :l format writes it
        /// as a literal, without quotes.
        /// </summary>
        [global::Microsoft.FSharp.Core.LiteralAttribute()]
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public const string descriptor = "WindowHelp";

        /// <summary>
        /// The returned function gives true when the parameter is valid and false, after logging,
        /// when it is not.
        /// </summary>
        internal static FSharpFunc<T, bool> CreateValidator<T>(global::Serilog.ILogger logger)
        {
            return new global::Vallavan.Prism.WindowHelpModule.CommandParameterValidator<T>(logger);
        }

        /// <summary>
        /// Returns the one shared NoOpFunction instance for T, so repeated calls with the same T
        /// return the same object.
        /// </summary>
        internal static FSharpFunc<T, Microsoft.FSharp.Core.Unit> CreateNoOpFunction<T>()
        {
            return global::Vallavan.Prism.WindowHelpModule.NoOpFunction<T>.NoOpFunctionInstance;
        }

        public static void HandleF1(global::System.Windows.Window window, global::System.String windowName, global::Microsoft.FSharp.Core.FSharpOption<string> docPostfix, global::Serilog.ILogger logger)
        {
            // Any exception is logged rather than rethrown, so a failure on one window does not
            // escape into the caller or the event pipeline.
            try
            {
                // When HasKeyGestureF1 returns true, the window is left as it is and nothing is
                // logged.
                if (global::Vallavan.Prism.WindowHelpModule.HasKeyGestureF1(window))
                {
                    return;
                }

                var command = global::Vallavan.Prism.WindowHelpModule.CreateCommand(logger);
                var keyGesture = new System.Windows.Input.KeyGesture(global::System.Windows.Input.Key.F1);
                var keyBinding = new System.Windows.Input.KeyBinding(command, keyGesture);
                // The %P() placeholders are filled from the argument array in order. For example,
                // windowName "Settings" gives "Window/Settings".
                var commandParameter = PrintfModule.PrintFormatToStringThen<System.String>(new PrintfFormat<System.String, Microsoft.FSharp.Core.Unit, System.String, System.String>("Window/%P()", new [] {(object)windowName}, null));
                // An F# None option is represented as null, so this test means the postfix is
                // Some. Postfix "Advanced" turns "Window/Settings" into
                // "Window/Settings-Advanced".
                if (docPostfix != null)
                {
                    var postfix = docPostfix.Value;
                    commandParameter = PrintfModule.PrintFormatToStringThen<System.String>(new PrintfFormat<System.String, Microsoft.FSharp.Core.Unit, System.String, System.String, global::System.Tuple<string, string>>("%P()-%P()", new [] {(object)commandParameter, (object)postfix}, null));
                }

                // The command receives this string as its parameter when F1 is pressed in the
                // window.
                keyBinding.CommandParameter = commandParameter;
                window.InputBindings.Add(keyBinding);
                logger.Debug<string, string>("{descriptor:l} registered F1 help key binding for window with parameter {commandParameter}", global::Vallavan.Prism.WindowHelpModule.descriptor, commandParameter);
            }
            catch (global::System.Exception ex)
            {
                // The window name is logged under the resourcePath property, because the built
                // parameter may not exist when the failure happened.
                global::Vallavan.Basis.ILoggerExtensions.LogException(logger, ex, "{descriptor:l} failed to register F1 help key binding on window with resource path {resourcePath}", new object[] {global::Vallavan.Prism.WindowHelpModule.descriptor, windowName});
            }
        }

        /// <summary>
        /// CreateEvent calls WindowLoadedSubscriber when the observable is subscribed and
        /// WindowLoadedUnsubscriber when that subscription is disposed. Both get the handler made
        /// by HandlerFactory. Each event's arguments then go to WindowLoadedHandler.Invoke.
        /// </summary>
        public static void Setup(global::Vallavan.Prism.IWindowService windowService, global::Serilog.ILogger logger)
        {
            var subscription = global::System.ObservableExtensions.Subscribe<global::Vallavan.Prism.WindowLoadedEventArgs>(global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs>, global::Vallavan.Prism.WindowLoadedEventArgs>(new global::Vallavan.Prism.WindowHelpModule.WindowLoadedSubscriber(windowService), new global::Vallavan.Prism.WindowHelpModule.WindowLoadedUnsubscriber(windowService), global::Vallavan.Prism.WindowHelpModule.HandlerFactory.HandlerFactoryInstance), new global::System.Action<global::Vallavan.Prism.WindowLoadedEventArgs>(new global::Vallavan.Prism.WindowHelpModule.WindowLoadedHandler(logger).Invoke));
        }

        /// <summary>
        /// Checks a command parameter by passing it, boxed, to lcy. A result with Tag 1 (the Error
        /// case of an F# Result) makes Invoke return false after logging ErrorValue. Any other tag
        /// returns true.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CommandParameterValidator<T> : global::Microsoft.FSharp.Core.FSharpFunc<T, bool>
        {
            public global::Serilog.ILogger logger;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal CommandParameterValidator(global::Serilog.ILogger logger)
            {
                this.logger = logger;
            }

            public override bool Invoke(T arg)
            {
                var source = global::Vallavan.Prism.WindowHelpModule.lcy((object)arg);
                if (source.Tag != 1)
                {
                    return true;
                }

                var msg = source.ErrorValue;
                var logger = this.logger;
                // With a null logger, an invalid parameter still returns false, but nothing is
                // logged.
                if (logger != null)
                {
                    global::Vallavan.Basis.ILoggerExtensions.LogException(logger, msg, "{descriptor:l} Could not execute WindowHelp due to invalid command parameter", new object[] {global::Vallavan.Prism.WindowHelpModule.descriptor});
                }

                return false;
            }
        }

        [global::System.Serializable]
        internal sealed partial class NoOpFunction<T> : FSharpFunc<T, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal NoOpFunction()
            {
            }

            internal static readonly NoOpFunction<T> NoOpFunctionInstance;

            static NoOpFunction()
            {
                NoOpFunction<T>.NoOpFunctionInstance = new NoOpFunction<T>();
            }
        }

        /// <summary>
        /// Adds the given handler to the service's WindowLoaded event. The unsubscriber below
        /// removes the same delegate instance.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WindowLoadedSubscriber : FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs>, Microsoft.FSharp.Core.Unit>
        {
            internal global::Vallavan.Prism.IWindowService windowService;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal WindowLoadedSubscriber(global::Vallavan.Prism.IWindowService windowService)
            {
                this.windowService = windowService;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs> eventDelegate)
            {
                this.windowService.WindowLoaded += eventDelegate;
                // The F# unit value is represented as null.
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class WindowLoadedUnsubscriber : FSharpFunc<Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs>, Microsoft.FSharp.Core.Unit>
        {
            internal global::Vallavan.Prism.IWindowService windowService;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal WindowLoadedUnsubscriber(global::Vallavan.Prism.IWindowService windowService)
            {
                this.windowService = windowService;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs> eventDelegate)
            {
                this.windowService.WindowLoaded -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Turns a curried callback (sender, then event args) into the two-argument FSharpHandler
        /// delegate that WindowLoaded expects, by wrapping it in EventHandlerAdapter.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<global::Vallavan.Prism.WindowLoadedEventArgs, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal HandlerFactory()
            {
            }

            public override Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<global::Vallavan.Prism.WindowLoadedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new Microsoft.FSharp.Control.FSharpHandler<global::Vallavan.Prism.WindowLoadedEventArgs>(new global::Vallavan.Prism.WindowHelpModule.EventHandlerAdapter(callback).Invoke);
            }

            internal static readonly HandlerFactory HandlerFactoryInstance;

            static HandlerFactory()
            {
                HandlerFactory.HandlerFactoryInstance = new HandlerFactory();
            }
        }

        [global::System.Serializable]
        internal sealed class EventHandlerAdapter
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WindowLoadedEventArgs, Microsoft.FSharp.Core.Unit>> callback;

            public EventHandlerAdapter(global::Microsoft.FSharp.Core.FSharpFunc<object, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Prism.WindowLoadedEventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, global::Vallavan.Prism.WindowLoadedEventArgs delegateArg1)
            {
                // InvokeFast applies both the sender and the args in one call, without building
                // the partially applied intermediate function.
                global::Microsoft.FSharp.Core.FSharpFunc<object, global::Vallavan.Prism.WindowLoadedEventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Receives each window-loaded event and forwards it to HandleF1 with the logger given to
        /// Setup.
        /// </summary>
        [global::System.Serializable]
        internal sealed class WindowLoadedHandler
        {
            public global::Serilog.ILogger logger;

            public WindowLoadedHandler(global::Serilog.ILogger logger)
            {
                this.logger = logger;
            }

            internal void Invoke(global::Vallavan.Prism.WindowLoadedEventArgs ev)
            {
                // ev.window is passed through MemoryManagement.Deref to get the Window. The name
                // and the optional postfix pass through unchanged.
                global::Vallavan.Prism.WindowHelpModule.HandleF1(MemoryManagement.Deref<System.Windows.Window>(ev.window), ev.name, ev.docPostfix, this.logger);
            }
        }
    }
}
