using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Async workflows as the app's callers start them.</summary>
public static partial class Async
{
    /// <summary>Starts the workflow on the thread pool and returns at once (an asynchronous command's run).</summary>
    public static void queue(FSharpAsync<Unit> computation) => FSharpAsync.Start(computation, null);
}
