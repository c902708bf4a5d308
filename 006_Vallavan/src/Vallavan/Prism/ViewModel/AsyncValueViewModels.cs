/*
 * Holds an F# async computation for binding: the computation, its value once present, any error
 * and an optional cancellation source. The flags HasValue, IsWorking and IsCancellationRequested
 * are read from that state. Of adapts a computation of any result type to the object-typed form.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace Vallavan.Prism.Mvvm.ViewModels.Async;
using Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public partial class AsyncValueViewModel<T> : ViewModel, IComputationViewModel
    where T: class
{
    internal FSharpAsync<T>? computation = null;
    internal FSharpValueOption<T> value = FSharpValueOption<T>.ValueNone;
    internal Exception? error = null;
    internal FSharpValueOption<CancellationTokenSource> cancellationTokenSource = FSharpValueOption<CancellationTokenSource>.ValueNone;
    public bool HasValue => this.value.IsSome;
    /// <summary>
    /// Working means there is neither a value nor an error, so a computation that has failed reads
    /// as not working.
    /// </summary>
    public bool IsWorking => this.value.IsNone && !this.HasError;
    public bool IsCancellationRequested => this.cancellationTokenSource.IsSome ? this.cancellationTokenSource.Value.IsCancellationRequested : false;
}

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed partial class AsyncValueViewModel : AsyncValueViewModel<object>
{
    /// <summary>
    /// Delay defers the wrapped computation until the result is run, and Bind returns its result as
    /// object.
    /// </summary>
    public static AsyncValueViewModel Of<T>(FSharpAsync<T> computation) => new AsyncValueViewModel(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<object>>.FromConverter(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(computation, FSharpFunc<T, FSharpAsync<object>>.FromConverter(result => ExtraTopLevelOperators.DefaultAsyncBuilder.Return<object>(result))))));
}
