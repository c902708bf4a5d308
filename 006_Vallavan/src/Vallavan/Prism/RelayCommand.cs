/*
 * Wraps an execute function and a can-execute predicate as both a WPF ICommand and a
 * CommunityToolkit IRelayCommand<T>. Untyped calls pass object arguments that are tested against
 * T: a mismatch makes execution do nothing and makes CanExecute return false. The typed interface
 * methods call the functions directly. The static RelayCommand class builds commands from async or
 * developer-mode functions by wrapping them in adapters with the synchronous shapes the
 * two-argument constructor takes.
 */
using Adapters;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Windows.Input;

namespace Vallavan.Prism
{
    [Serializable]
    [AllowNullLiteral]
    public partial class RelayCommand<T> : IRelayCommand<T>
    {
        internal FSharpFunc<T, Unit> execute;

        /// <summary>
        /// The shared command returned by Noop; reading it is guarded by staticInitState.
        /// </summary>
        internal static ICommand noop;

        internal FSharpFunc<T, bool> canExecuteFunc;

        /// <summary>
        /// Publish is the side that subscribers attach to, and Trigger raises the event.
        /// </summary>
        internal FSharpEvent<EventHandler, EventArgs> canExecuteChanged;

        /// <summary>
        /// Any value below 2 makes Noop call FailStaticInit, which raises an error instead of
        /// returning the field.
        /// </summary>
        internal static int staticInitState;

        /// <summary>
        /// Does the same as IRelayCommand.NotifyCanExecuteChanged: it raises the event with this
        /// command as sender and empty arguments.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            canExecuteChanged.Trigger(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike ICommand.Execute, this public overload ignores null even when T is object,
        /// because "null is T" is always false.
        /// </summary>
        public void Execute(object argument)
        {
            if (argument is T typedArgument)
            {
                execute.Invoke(typedArgument);
            }
        }

        public bool CanExecute(object arg)
        {
            return canExecuteUntypedFunc(arg);
        }

        /// <summary>
        /// Asks with a null argument, so it can be true only when T is object; for any other T,
        /// including string or int?, it is always false.
        /// </summary>
        public bool IsExecutable
        {
            get { return canExecuteUntypedFunc(null); }
        }

        public static ICommand Noop
        {
            get
            {
                if (staticInitState < 2)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                return noop;
            }
        }

        bool ICommand.CanExecute(object argument)
        {
            return canExecuteUntypedFunc(argument);
        }

        /// <summary>
        /// Goes through executeUntypedFunc, so, unlike the public Execute, it does pass null on
        /// when T is object.
        /// </summary>
        void ICommand.Execute(object argument)
        {
            executeUntypedFunc(argument);
        }

        event EventHandler? ICommand.CanExecuteChanged
        {
            add { canExecuteChanged.Publish.AddHandler(value); }
            remove { canExecuteChanged.Publish.RemoveHandler(value); }
        }

        /// <summary>
        /// No type test is made here: the parameter, null included, goes straight to the predicate.
        /// </summary>
        bool IRelayCommand<T>.CanExecute(T parameter)
        {
            return canExecuteFunc.Invoke(parameter);
        }

        void IRelayCommand<T>.Execute(T parameter)
        {
            execute.Invoke(parameter);
        }

        void IRelayCommand.NotifyCanExecuteChanged()
        {
            canExecuteChanged.Trigger(this, EventArgs.Empty);
        }

        /// <summary>
        /// For example, with T = int a boxed 5 reaches the predicate as 5, while the string "5"
        /// gives false. The null branch is the only way default(T) is passed, and it applies only
        /// when T is object.
        /// </summary>
        internal bool canExecuteUntypedFunc(object argument)
        {
            if (argument is T typedArgument)
            {
                return canExecuteFunc.Invoke(typedArgument);
            }
            if (argument == null && typeof(T) == typeof(object))
            {
                return canExecuteFunc.Invoke(default(T));
            }
            return false;
        }

        /// <summary>
        /// A mismatched argument is dropped silently, with no exception and no call.
        /// </summary>
        internal void executeUntypedFunc(object argument)
        {
            if (argument is T typedArgument)
            {
                execute.Invoke(typedArgument);
                return;
            }
            if (argument == null && typeof(T) == typeof(object))
            {
                execute.Invoke(default(T));
            }
        }
    }

    [Serializable]
    [AllowNullLiteral]
    [Sealed]
    [AbstractClass]
    public static class RelayCommand
    {
        /// <summary>
        /// The async function is wrapped by AsyncExecuteAdapter into a synchronous one. The
        /// optional predicate is passed through unchanged.
        /// </summary>
        public static RelayCommand<T> Async<T>(FSharpFunc<T, FSharpAsync<Unit>> execute,
                                               [OptionalArgument] FSharpOption<FSharpFunc<T, bool>> canExecute)
        {
            FSharpFunc<T, Unit> syncExecute = new RelayAdapters.AsyncExecuteAdapter<T>(execute);
            return new RelayCommand<T>(syncExecute, canExecute);
        }

        /// <summary>
        /// Both functions are async here. The predicate is turned into a bool function by
        /// AsyncCanExecutePredicate, and execution uses AsyncExecuteWrapper, a different adapter
        /// from the first overload.
        /// </summary>
        public static RelayCommand<T> Async<T>(FSharpFunc<T, FSharpAsync<Unit>> execute,
                                               FSharpFunc<T, FSharpAsync<bool>> canExecute)
        {
            FSharpFunc<T, bool> syncCanExecute = new global::Prism.Core.Commands.RelayCommand.AsyncCanExecutePredicate<T>(canExecute);
            FSharpFunc<T, Unit> syncExecute = new RelayAdapters.AsyncExecuteWrapper<T>(execute);
            return new RelayCommand<T>(syncExecute, FSharpOption<FSharpFunc<T, bool>>.Some(syncCanExecute));
        }

        public static RelayCommand<T> Developer<T>(FSharpFunc<T, Unit> execute,
                                                   [OptionalArgument] FSharpOption<FSharpFunc<T, bool>> canExecute)
        {
            // The caller's optional predicate is wrapped by DeveloperModeCanExecute, so the
            // command always receives a Some predicate.
            FSharpFunc<T, bool> developerCanExecute = new global::Prism.Core.Commands.RelayCommand.DeveloperModeCanExecute<T>(canExecute);
            return new RelayCommand<T>(execute, FSharpOption<FSharpFunc<T, bool>>.Some(developerCanExecute));
        }

        public static RelayCommand<T> DeveloperAsync<T>(FSharpFunc<T, FSharpAsync<Unit>> execute,
                                                        [OptionalArgument] FSharpOption<FSharpFunc<T, bool>> canExecute)
        {
            // After the developer-mode wrapping, this goes through the first Async overload, so
            // execution uses AsyncExecuteAdapter.
            FSharpFunc<T, bool> developerCanExecute = new global::Prism.Core.Commands.RelayCommand.DeveloperModeAsyncCanExecute<T>(canExecute);
            return Async<T>(execute, FSharpOption<FSharpFunc<T, bool>>.Some(developerCanExecute));
        }
    }
}
