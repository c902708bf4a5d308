/*
 * Wraps a typed F# async computation as an AsyncValueViewModel whose result is boxed to object.
 * The computation is rebound to return its value as object and kept in a ref cell. The view model
 * receives a factory that starts it, not a running task.
 */
using System.Threading;
using System.Windows;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Vallavan.Prism.Mvvm.ViewModels.Async;
namespace Vallavan.Prism.ViewModel;
[AutoOpen]
public static partial class AsyncValueViewModelMapExtensions
{
  public static AsyncValueViewModel ofAsync<T>(FSharpAsync<T> computation,[OptionalArgument] FSharpOption<CancellationToken> cancellationToken)
  {
    // Delay defers building the bound computation until it is run, so nothing starts when ofAsync
    // returns.
    FSharpRef<FSharpAsync<object>> untypedComputation =
      new FSharpRef<FSharpAsync<object>>(
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
          FuncConvert.FromFunc<Unit, FSharpAsync<object>>(ignored =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
              computation,
              FuncConvert.FromFunc<T, FSharpAsync<object>>(x => ExtraTopLevelOperators.DefaultAsyncBuilder.Return<object>(x))))));

    // The optional token is passed through unchanged, None included, together with the ref cell
    // and null for the last argument.
    return new AsyncValueViewModel(() => startAsTask(cancellationToken, untypedComputation, null));
  }
}
