using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Vallavan.Prism.Mvvm.ViewModels.Async;

namespace Vallavan.Prism.ViewModel;

// What AsyncValueViewModelMapExtensions's callers name and its other piece leaves out: the start of
// the wrapped computation, and the names its callers give the wrapping (ofAsync).
public static partial class AsyncValueViewModelMapExtensions
{
    /// <summary>Starts the computation as a task on the thread pool, with the token when one is given.</summary>
    internal static Task<object> startAsTask(FSharpOption<CancellationToken> cancellationToken, FSharpRef<FSharpAsync<object>> computation, object _) =>
        FSharpAsync.StartAsTask(computation.contents, null, cancellationToken);

    public static AsyncValueViewModel OfAsync<T>(FSharpAsync<T> computation, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken) =>
        ofAsync(computation, cancellationToken);

    public static AsyncValueViewModel toValueViewModel<T>(FSharpAsync<T> computation, [OptionalArgument] FSharpOption<CancellationToken> cancellationToken) =>
        ofAsync(computation, cancellationToken);
}
