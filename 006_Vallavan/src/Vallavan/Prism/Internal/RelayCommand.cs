/*
 * Adapts F# functions so that commands can call them. Small wrapper classes each hold one F#
 * function and expose it through a plain Invoke method. The async wrappers start the computation
 * as a Task that carries a cancellation token. The developer can-execute wrappers put every check
 * behind developer mode. They read developer mode through Command.isDeveloperMode on each query,
 * which the static constructor sets to the license manager check, so the answer follows whatever
 * that function returns at the moment of the query.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Prism;

namespace Vallavan.Prism.Internal
{
    internal static class RelayCommand
    {
        /// <summary>
        /// A static constructor runs only when a static member of RelayCommand itself is first
        /// used. Creating or calling one of the nested classes alone does not make it run.
        /// </summary>
        static RelayCommand()
        {
            // This sets the shared developer-mode test to the license-backed singleton.
            // DeveloperCanExecute and GenericDeveloperCanExecute call this test on every check.
            Command.isDeveloperMode = LicenseDeveloperMode.Instance;
        }

        [Serializable]
        internal sealed class LicenseDeveloperMode : FSharpFunc<Unit, bool>
        {
            [DebuggerNonUserCode]
            internal LicenseDeveloperMode() { }

            /// <summary>
            /// The license manager is read on every call, so a change in the license shows up on
            /// the next check without storing a new function.
            /// </summary>
            public override bool Invoke(Unit _)
            {
                return LicenseManager.Instance.HasDeveloperFeatures;
            }

            /// <summary>
            /// One shared instance is enough because the class holds no state.
            /// </summary>
            internal static readonly LicenseDeveloperMode Instance = new LicenseDeveloperMode();
        }

        [Serializable]
        internal sealed class ServiceDeveloperMode : FSharpFunc<Unit, bool>
        {
            /// <summary>
            /// The service is kept and asked on each Invoke, so the result follows the service's
            /// current answer rather than a copied value.
            /// </summary>
            public ILicenseService service;

            [DebuggerNonUserCode]
            internal ServiceDeveloperMode(ILicenseService service)
            {
                this.service = service;
            }

            public override bool Invoke(Unit _)
            {
                return this.service.HasDeveloperFeature;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal static class NoOperation
        {
            /// <summary>
            /// The body is empty, so calling it has no effect.
            /// </summary>
            internal static void Invoke() { }
        }

        /// <summary>
        /// This turns an F# function into an ordinary instance method that returns nothing.
        /// GenericExecuteClosure has the same code.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ExecuteClosure<T>
        {
            public FSharpFunc<T, Unit> execute;

            public ExecuteClosure(FSharpFunc<T, Unit> execute)
            {
                this.execute = execute;
            }

            internal void Invoke(T obj)
            {
                this.execute.Invoke(obj);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class GenericExecuteClosure<T>
        {
            public FSharpFunc<T, Unit> execute;

            public GenericExecuteClosure(FSharpFunc<T, Unit> execute)
            {
                this.execute = execute;
            }

            internal void Invoke(T obj)
            {
                this.execute.Invoke(obj);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class CanExecuteClosure<T>
        {
            public FSharpFunc<T, bool> canExecute;

            public CanExecuteClosure(FSharpFunc<T, bool> canExecute)
            {
                this.canExecute = canExecute;
            }

            /// <summary>
            /// The F# predicate's answer is passed straight through; GenericCanExecuteClosure works
            /// the same way.
            /// </summary>
            internal bool Invoke(T obj)
            {
                return this.canExecute.Invoke(obj);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class AsyncExecuteClosure<T>
        {
            public FSharpFunc<T, FSharpAsync<Unit>> execute;

            public AsyncExecuteClosure(FSharpFunc<T, FSharpAsync<Unit>> execute)
            {
                this.execute = execute;
            }

            /// <summary>
            /// The argument first builds the async computation, and only then is it started, so an
            /// exception thrown while building comes out of Invoke itself rather than through the
            /// returned Task.
            /// </summary>
            internal Task Invoke(T arg, CancellationToken cancellationToken)
            {
                FSharpAsync<Unit> computation = this.execute.Invoke(arg);
                FSharpOption<CancellationToken> token = FSharpOption<CancellationToken>.Some(cancellationToken);
                // StartImmediateAsTask runs the computation on the calling thread up to its first
                // asynchronous wait. The Task it returns completes, faults or is cancelled along
                // with the computation, and the token given here is what cancels it.
                return FSharpAsync.StartImmediateAsTask<Unit>(computation, token);
            }
        }

        /// <summary>
        /// This has the same code as AsyncExecuteClosure.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class GenericAsyncExecuteClosure<T>
        {
            public FSharpFunc<T, FSharpAsync<Unit>> execute;

            public GenericAsyncExecuteClosure(FSharpFunc<T, FSharpAsync<Unit>> execute)
            {
                this.execute = execute;
            }

            internal Task Invoke(T arg, CancellationToken cancellationToken)
            {
                FSharpAsync<Unit> computation = this.execute.Invoke(arg);
                FSharpOption<CancellationToken> token = FSharpOption<CancellationToken>.Some(cancellationToken);
                return FSharpAsync.StartImmediateAsTask<Unit>(computation, token);
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class GenericCanExecuteClosure<T>
        {
            public FSharpFunc<T, bool> canExecute;

            public GenericCanExecuteClosure(FSharpFunc<T, bool> canExecute)
            {
                this.canExecute = canExecute;
            }

            internal bool Invoke(T obj)
            {
                return this.canExecute.Invoke(obj);
            }
        }

        /// <summary>
        /// This wraps an optional can-execute check so that it only counts in developer mode. With
        /// developer mode off, the answer is false whatever the inner check would say.
        /// </summary>
        [Serializable]
        internal sealed class DeveloperCanExecute<T> : FSharpFunc<T, bool>
        {
            public FSharpOption<FSharpFunc<T, bool>> canExecute;

            [DebuggerNonUserCode]
            internal DeveloperCanExecute(FSharpOption<FSharpFunc<T, bool>> canExecute)
            {
                this.canExecute = canExecute;
            }

            public override bool Invoke(T arg)
            {
                // F# represents Unit's single value as null, so passing null is how the function
                // is called. Developer mode is asked first, and the inner check never runs when
                // the mode is off.
                if (Command.isDeveloperMode.Invoke(null))
                {
                    // F# represents None as null. With no inner check the command is allowed; for
                    // example, in developer mode with None the result is true, and with Some f the
                    // result is f(arg).
                    if (this.canExecute == null)
                    {
                        return true;
                    }
                    else
                    {
                        return this.canExecute.Value.Invoke(arg);
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This has the same logic as DeveloperCanExecute: it returns false outside developer mode,
        /// and otherwise returns true or the result of the inner check.
        /// </summary>
        [Serializable]
        internal sealed class GenericDeveloperCanExecute<T> : FSharpFunc<T, bool>
        {
            public FSharpOption<FSharpFunc<T, bool>> canExecute;

            [DebuggerNonUserCode]
            internal GenericDeveloperCanExecute(FSharpOption<FSharpFunc<T, bool>> canExecute)
            {
                this.canExecute = canExecute;
            }

            public override bool Invoke(T arg)
            {
                if (Command.isDeveloperMode.Invoke(null))
                {
                    if (this.canExecute == null)
                    {
                        return true;
                    }
                    else
                    {
                        return this.canExecute.Value.Invoke(arg);
                    }
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
