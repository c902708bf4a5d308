using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>Async workflows as the app's callers start them.</summary>
public static partial class Async
{
    /// <summary>Starts the workflow on the thread pool and returns at once (an asynchronous command's run).</summary>
    public static void queue(FSharpAsync<Unit> computation) => FSharpAsync.Start(computation, null);

    /// <summary>
    /// Runs the workflow and hands each item of its result to the action, in order. A missing workflow
    /// (null) hands on nothing.
    /// </summary>
    public static FSharpAsync<Unit> MapItPerpetually<T>(Action<T> action, FSharpAsync<ImmutableArray<T>> source) =>
        source == null
            ? ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()
            : ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(source, FSharpFunc<ImmutableArray<T>, FSharpAsync<Unit>>.FromConverter(items =>
            {
                foreach (var item in items)
                {
                    action(item);
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
}
