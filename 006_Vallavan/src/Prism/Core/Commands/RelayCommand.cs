/*
 * Wraps F# functions as the execute and can-execute callbacks of relay commands. Execute handlers
 * either call a synchronous function or start an F# async function as a Task tied to a
 * cancellation token. Can-execute handlers return a bool. The async predicate blocks until its
 * async result is ready. The developer-mode predicates return false unless the shared
 * developer-mode flag is on.
 */
namespace Prism.Core.Commands
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;

  internal static class RelayCommand
  {
    internal static class NoOpHandler
    {
      internal static void Invoke()
      {
      }
    }

    [Serializable]
    internal sealed class ExecuteHandler<T>
    {
      public FSharpFunc<T, Unit> execute;

      public ExecuteHandler(FSharpFunc<T, Unit> execute)
      {
        this.execute = execute;
      }

      internal void Invoke(T arg)
      {
        execute.Invoke(arg);
      }
    }

    [Serializable]
    internal sealed class GuardedExecuteHandler<T>
    {
      public FSharpFunc<T, Unit> execute;

      public GuardedExecuteHandler(FSharpFunc<T, Unit> execute)
      {
        this.execute = execute;
      }

      internal void Invoke(T arg)
      {
        execute.Invoke(arg);
      }
    }

    [Serializable]
    internal sealed class CanExecuteHandler<T>
    {
      public FSharpFunc<T, bool> canExecute;

      public CanExecuteHandler(FSharpFunc<T, bool> canExecute)
      {
        this.canExecute = canExecute;
      }

      internal bool Invoke(T arg)
      {
        return canExecute.Invoke(arg);
      }
    }

    [Serializable]
    internal sealed class AsyncExecuteHandler<T>
    {
      public FSharpFunc<T, FSharpAsync<Unit>> execute;

      public AsyncExecuteHandler(FSharpFunc<T, FSharpAsync<Unit>> execute)
      {
        this.execute = execute;
      }

      internal Task Invoke(T arg, CancellationToken cancellationToken)
      {
        // StartImmediateAsTask runs the async on the calling thread up to its first asynchronous
        // wait, then returns a Task that completes, faults or cancels with it; the token is
        // wrapped in Some because F# takes optional arguments as options.
        return FSharpAsync.StartImmediateAsTask<Unit>(execute.Invoke(arg), FSharpOption<CancellationToken>.Some(cancellationToken));
      }
    }

    [Serializable]
    internal sealed class GuardedAsyncExecuteHandler<T>
    {
      public FSharpFunc<T, FSharpAsync<Unit>> execute;

      public GuardedAsyncExecuteHandler(FSharpFunc<T, FSharpAsync<Unit>> execute)
      {
        this.execute = execute;
      }

      internal Task Invoke(T arg, CancellationToken cancellationToken)
      {
        // Starts the async the same way as the unguarded async handler: the returned Task tracks
        // the async, and cancelling the token cancels it.
        return FSharpAsync.StartImmediateAsTask<Unit>(execute.Invoke(arg), FSharpOption<CancellationToken>.Some(cancellationToken));
      }
    }

    [Serializable]
    internal sealed class AsyncCanExecuteHandler<T>
    {
      public FSharpFunc<T, bool> canExecute;

      public AsyncCanExecuteHandler(FSharpFunc<T, bool> canExecute)
      {
        this.canExecute = canExecute;
      }

      internal bool Invoke(T arg)
      {
        return canExecute.Invoke(arg);
      }
    }

    /// <summary>
    /// Turns an async predicate into a synchronous one, so it can serve where a plain
    /// FSharpFunc&lt;T, bool&gt; is expected.
    /// </summary>
    [Serializable]
    internal sealed class AsyncCanExecutePredicate<T> : FSharpFunc<T, bool>
    {
      public FSharpFunc<T, FSharpAsync<bool>> canExecute;

      internal AsyncCanExecutePredicate(FSharpFunc<T, FSharpAsync<bool>> canExecute)
      {
        this.canExecute = canExecute;
      }

      public override bool Invoke(T x)
      {
        FSharpAsync<bool> a = this.canExecute.Invoke(x);
        // Blocks the calling thread until the async finishes; the two nulls stand for None, so the
        // default timeout and cancellation token apply.
        return FSharpAsync.RunSynchronously<bool>(a, null, null);
      }
    }

    [Serializable]
    internal sealed class DeveloperModeCanExecute<T> : FSharpFunc<T, bool>
    {
      public FSharpOption<FSharpFunc<T, bool>> canExecute;

      internal DeveloperModeCanExecute(FSharpOption<FSharpFunc<T, bool>> canExecute)
      {
        this.canExecute = canExecute;
      }

      public override bool Invoke(T arg)
      {
        // F# unit is passed as null. While developer mode is off, the result is false whatever
        // predicate was given.
        if (global::Vallavan.Prism.Command.isDeveloperMode.Invoke(null))
        {
          // A null option is None: with no predicate, developer mode alone makes the command
          // runnable, so mode on with None gives true.
          if (this.canExecute != null)
          {
            FSharpOption<FSharpFunc<T, bool>> optimizedClosureOwnedPattern = this.canExecute;
            return optimizedClosureOwnedPattern.Value.Invoke(arg);
          }
          else
          {
            return true;
          }
        }
        else
        {
          return false;
        }
      }
    }

    [Serializable]
    internal sealed class DeveloperModeAsyncCanExecute<T> : FSharpFunc<T, bool>
    {
      public FSharpOption<FSharpFunc<T, bool>> canExecute;

      internal DeveloperModeAsyncCanExecute(FSharpOption<FSharpFunc<T, bool>> canExecute)
      {
        this.canExecute = canExecute;
      }

      public override bool Invoke(T arg)
      {
        // Follows the same rule as DeveloperModeCanExecute: mode off gives false, mode on gives
        // the predicate's result, or true when none was given.
        if (global::Vallavan.Prism.Command.isDeveloperMode.Invoke(null))
        {
          if (this.canExecute != null)
          {
            FSharpOption<FSharpFunc<T, bool>> optimizedClosureOwnedPattern = this.canExecute;
            return optimizedClosureOwnedPattern.Value.Invoke(arg);
          }
          else
          {
            return true;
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
