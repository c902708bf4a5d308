/*
 * Starts an F# async operation and returns the OperationViewModel that tracks it. StartOperation
 * fills in defaults and creates the view model. It then builds a delayed async in which
 * UsingCancellationScope opens a using scope over the caller's token source. Inside that scope,
 * OperationStarter runs the caller's operation with the view model and then completes with unit.
 * The task starts at once with the token of the source in effect, and both the task and the view
 * model are handed to Monitor calls. OperationWithToken adapts an operation that also takes the
 * suspend-resume token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Operation;

namespace Vallavan.Prism.ViewModel {

  [AutoOpen]
  public static class OperationsViewModelTypeExtensions {

    public static OperationViewModel StartOperation(this OperationsViewModel @this,
        FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, ILogger logger,
        [OptionalArgument] FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource,
        [OptionalArgument] FSharpOption<CancellationTokenSource> cancellationTokenSource,
        [OptionalArgument] FSharpOption<bool> isVisible) {

      // Default values.
      CancellationTokenSource tokenSource = cancellationTokenSource != null
                                              ? cancellationTokenSource.Value
                                              : new CancellationTokenSource();
      // No default is created here: without a supplied source, the view model is given null.
      SuspendResumeTokenSource suspendResume = suspendResumeTokenSource != null
                                                 ? suspendResumeTokenSource.Value
                                                 : null;

      // The logic.
      var viewModel = new OperationViewModel(logger, suspendResume, tokenSource);
      // The operation is visible unless the caller passes isVisible as false.
      viewModel.IsVisible = isVisible != null ? isVisible.Value : true;

      // The original option is passed rather than tokenSource, so the using scope disposes a
      // source only when the caller supplied one; with none, it gets null.
      FSharpAsync<Unit> operation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                                      new UsingCancellationScope(createOperation, cancellationTokenSource, viewModel));
      // The task starts immediately, before any Monitor call. Its token comes from tokenSource,
      // whether supplied or created above, so cancelling that source cancels the operation.
      Task<Unit> task = FSharpAsync.StartAsTask<Unit>(operation, null, FSharpOption<CancellationToken>.Some(tokenSource.Token));

      // Propagate failures to the viewModel.
      viewModel.Monitor(task);
      @this.Monitor(viewModel);
      return viewModel;
    }

    internal sealed class CompleteWithUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {

      internal static readonly CompleteWithUnit Instance = new CompleteWithUnit();

      internal CompleteWithUnit() {
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> context) {
        // null is the F# unit value, so the async completes with ().
        return AsyncActivation<Unit>.Success(context, null);
      }
    }

    internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>> {

      internal static readonly UnitAsyncFactory Instance = new UnitAsyncFactory();

      internal UnitAsyncFactory() {
      }

      public override FSharpAsync<Unit> Invoke(Unit unit) {
        // Each call returns a new async built on the shared CompleteWithUnit instance; that async
        // does nothing but complete.
        return AsyncPrimitives.MakeAsync<Unit>(CompleteWithUnit.Instance);
      }
    }

    internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {

      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal BindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> context) {
        // Runs the caller's operation, then continues with binder on its unit result; an exception
        // or cancellation in computation skips binder and goes to the context.
        return AsyncPrimitives.Bind<Unit, Unit>(context, computation, binder);
      }
    }

    internal sealed class OperationStarter : FSharpFunc<CancellationTokenSource, FSharpAsync<Unit>> {

      public FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation;
      public OperationViewModel viewModel;

      internal OperationStarter(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, OperationViewModel viewModel) {
        this.createOperation = createOperation;
        this.viewModel = viewModel;
      }

      /// <summary>
      /// The tokenSource argument, the resource opened by the using scope, is not read.
      /// createOperation is called with viewModel only when the scope starts.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(CancellationTokenSource tokenSource) {
        FSharpAsync<Unit> operation = createOperation.Invoke(viewModel);
        return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(operation, UnitAsyncFactory.Instance));
      }
    }

    internal sealed class UsingCancellationScope : FSharpFunc<Unit, FSharpAsync<Unit>> {

      public FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation;
      public FSharpOption<CancellationTokenSource> cancellationTokenSource;
      public OperationViewModel viewModel;

      internal UsingCancellationScope(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation,
          FSharpOption<CancellationTokenSource> cancellationTokenSource, OperationViewModel viewModel) {
        this.createOperation = createOperation;
        this.cancellationTokenSource = cancellationTokenSource;
        this.viewModel = viewModel;
      }

      public override FSharpAsync<Unit> Invoke(Unit unit) {
        // A None option becomes null here, so the Using builder receives null as its resource.
        CancellationTokenSource tokenSource = cancellationTokenSource != null ? cancellationTokenSource.Value : null;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<CancellationTokenSource, Unit>(
                 tokenSource, new OperationStarter(createOperation, viewModel));
      }
    }

    internal sealed class OperationWithToken : FSharpFunc<OperationViewModel, FSharpAsync<Unit>> {

      public FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation;
      public SuspendResumeTokenSource suspendResumeTokenSource;

      internal OperationWithToken(FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation,
          SuspendResumeTokenSource suspendResumeTokenSource) {
        this.createOperation = createOperation;
        this.suspendResumeTokenSource = suspendResumeTokenSource;
      }

      public override FSharpAsync<Unit> Invoke(OperationViewModel operation) {
        // Token is read at each invocation, so the operation is paired with whatever async the
        // suspend-resume source returns at that moment.
        return createOperation.Invoke(new Tuple<OperationViewModel, FSharpAsync<Unit>>(operation, suspendResumeTokenSource.Token));
      }
    }
  }
}
