/*
 * Turns a typed F# async computation into an AsyncValueViewModel, which takes a function returning
 * Task<object>. The computation is wrapped in a delayed async that binds its result and boxes it
 * as object, so any T fits the same view model. TaskStarter holds that untyped computation and the
 * optional token, and each call of its Invoke starts a new task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;

namespace Vallavan.Prism.ViewModel {

  [AutoOpen]
  public static class AsyncValueViewModelTypeExtensions {

    public static AsyncValueViewModel ToAsyncValueViewModel<T>(this FSharpAsync<T> computation,
        [OptionalArgument] FSharpOption<CancellationToken> cancellationToken) {

      // Delay defers the bind until the async runs, so nothing in computation starts here;
      // DelayedUntypedComputation builds the bind each time the delayed async starts.
      FSharpAsync<object> untypedComputation =
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<object>(new DelayedUntypedComputation<T>(computation));

      var viewModel = new AsyncValueViewModel(
                        new Func<Task<object>>(new TaskStarter(cancellationToken, untypedComputation).Invoke));
      return viewModel;
    }

    internal sealed class ValueResultActivation : FSharpFunc<AsyncActivation<object>, AsyncReturn> {

      public object value;

      internal ValueResultActivation(object value) {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<object> context) {
        // Completes the continuation with the stored value, so a T result such as 42 comes out as
        // an object holding 42.
        return AsyncActivation<object>.Success(context, value);
      }
    }

    internal sealed class AsyncWrapper<T> : FSharpFunc<T, FSharpAsync<object>> {

      internal static readonly AsyncWrapper<T> Instance = new AsyncWrapper<T>();

      internal AsyncWrapper() {
      }

      public override FSharpAsync<object> Invoke(T x) {
        // Passing x as object to the constructor boxes value types; reference values pass through
        // unchanged.
        return AsyncPrimitives.MakeAsync<object>(new ValueResultActivation(x));
      }
    }

    internal sealed class BindToObjectComputation<T> : FSharpFunc<AsyncActivation<object>, AsyncReturn> {

      public FSharpAsync<T> computation;
      public FSharpFunc<T, FSharpAsync<object>> binder;

      internal BindToObjectComputation(FSharpAsync<T> computation, FSharpFunc<T, FSharpAsync<object>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<object> context) {
        // Runs computation and, on success, feeds its T result to binder; an exception or
        // cancellation in computation goes to the context without reaching binder.
        return AsyncPrimitives.Bind<object, T>(context, computation, binder);
      }
    }

    internal sealed class DelayedUntypedComputation<T> : FSharpFunc<Unit, FSharpAsync<object>> {

      public FSharpAsync<T> computation;

      internal DelayedUntypedComputation(FSharpAsync<T> computation) {
        this.computation = computation;
      }

      public override FSharpAsync<object> Invoke(Unit unit) {
        return AsyncPrimitives.MakeAsync<object>(new BindToObjectComputation<T>(computation, AsyncWrapper<T>.Instance));
      }
    }

    internal sealed class TaskStarter {

      public FSharpOption<CancellationToken> cancellationToken;
      public FSharpAsync<object> untypedComputation;

      public TaskStarter(FSharpOption<CancellationToken> cancellationToken, FSharpAsync<object> untypedComputation) {
        this.cancellationToken = cancellationToken;
        this.untypedComputation = untypedComputation;
      }

      internal Task<object> Invoke() {
        // The null argument leaves the task creation options at their defaults; with a None token,
        // StartAsTask uses the default cancellation token.
        return FSharpAsync.StartAsTask<object>(untypedComputation, null, cancellationToken);
      }
    }
  }
}
