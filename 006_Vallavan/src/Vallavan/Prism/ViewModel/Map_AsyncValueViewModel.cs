using System;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Async;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Maps an FSharpAsync computation to an AsyncValueViewModel.
/// </summary>
[AutoOpen]
public static partial class Map_AsyncValueViewModel
{
    /// <summary>
    /// Creates an AsyncValueViewModel from an FSharpAsync computation.
    /// </summary>
    public static AsyncValueViewModel toAsyncValueViewModel<T>(
        FSharpAsync<T> computation,
        FSharpOption<CancellationToken>? cancellationToken = null)
    {
        // The typed result is boxed to object inside a delayed async, so one view model type can
        // hold a computation of any T. The body runs only when the async is started, never here.
        var untypedComputation =
            new FSharpRef<FSharpAsync<object>>(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    FuncConvert.FromFunc<Unit, FSharpAsync<object>>(
                        _ => AsyncPrimitives.MakeAsync(
                            FuncConvert.FromFunc<AsyncActivation<object>, AsyncReturn>(
                                activation => AsyncPrimitives.Bind(activation, computation,
                                    FuncConvert.FromFunc<T, FSharpAsync<object>>(
                                        x => AsyncPrimitives.MakeAsync(
                                            FuncConvert.FromFunc<AsyncActivation<object>, AsyncReturn>(
                                                ctxt => AsyncActivation<object>.Success(ctxt, (object)x))))))))));

        // The factory builds a new task on each call, so the computation starts only when the view
        // model invokes it. The optional cancellation token is passed through with it.
        return new AsyncValueViewModel(
            new Func<System.Threading.Tasks.Task<object?>>(() => startAsTask(cancellationToken, untypedComputation, null)));
    }

    /// <summary>
    /// Starts the boxed computation as a task under the given token (none: the default token).
    /// </summary>
    internal static System.Threading.Tasks.Task<object?> startAsTask(
        FSharpOption<CancellationToken>? cancellationToken,
        FSharpRef<FSharpAsync<object>> computation,
        FSharpOption<System.Threading.Tasks.TaskCreationOptions>? taskCreationOptions)
    {
        return FSharpAsync.StartAsTask<object?>(computation.contents, taskCreationOptions, cancellationToken);
    }

    /// <summary>
    /// The view model of a computation whose result is shown when it completes (toAsyncValueViewModel under the name
    /// its callers use).
    /// </summary>
    public static AsyncValueViewModel VoidReturnToUnitValueViewModel<T>(
        FSharpAsync<T> computation,
        FSharpOption<CancellationToken>? cancellationToken = null)
        => toAsyncValueViewModel(computation, cancellationToken);
}
