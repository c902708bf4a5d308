using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Mvvm.ViewModels.Async;

// The members AsyncValueViewModels.cs leaves out: a value computed in the background the first time
// a view asks for it (a tooltip's content, a panel shown later), with its error when it fails.
public partial class AsyncValueViewModel<T>
{
    /// <summary>Starts a run of the computation; set when the view model is made from a task factory.</summary>
    internal Func<Task<T>> start;

    internal bool started;

    public AsyncValueViewModel(FSharpAsync<T> computation) => this.computation = computation;

    public AsyncValueViewModel(Func<Task<T>> start) => this.start = start;

    public bool HasError => this.error != null;

    public Exception Error => this.error;

    /// <summary>The value once computed; reading it the first time starts the computation (null until it is done).</summary>
    public T Value
    {
        get
        {
            this.Start();
            return this.value.IsSome ? this.value.Item : null;
        }
    }

    object Vallavan.Prism.ViewModel.IComputationViewModel<object>.Value => this.Value;

    /// <summary>Runs the computation once, on the thread pool; its result or error is told on the calling context.</summary>
    public void Start()
    {
        if (this.started || (this.computation == null && this.start == null))
            return;
        this.started = true;
        var cancellation = new CancellationTokenSource();
        this.cancellationTokenSource = FSharpValueOption<CancellationTokenSource>.NewValueSome(cancellation);
        Task<T> task = this.start != null
            ? Task.Run(this.start, cancellation.Token)
            : FSharpAsync.StartAsTask(this.computation, null, FSharpOption<CancellationToken>.Some(cancellation.Token));
        var context = SynchronizationContext.Current;
        task.ContinueWith(done =>
        {
            void Complete()
            {
                if (done.IsCompletedSuccessfully)
                    this.value = FSharpValueOption<T>.NewValueSome(done.Result);
                else
                    this.error = done.Exception?.GetBaseException() ?? new OperationCanceledException();
                this.OnPropertiesChanged(nameof(this.Value), nameof(this.HasValue), nameof(this.IsWorking), nameof(this.HasError), nameof(this.Error));
            }
            if (context == null)
                Complete();
            else
                context.Post(_ => Complete(), null);
        }, TaskScheduler.Default);
    }

    /// <summary>Asks a running computation to stop.</summary>
    public void Cancel()
    {
        if (this.cancellationTokenSource.IsSome)
        {
            this.cancellationTokenSource.Item.Cancel();
            this.OnPropertyChanged(nameof(this.IsCancellationRequested));
        }
    }
}

public sealed partial class AsyncValueViewModel
{
    public AsyncValueViewModel(FSharpAsync<object> computation) : base(computation) { }

    public AsyncValueViewModel(Func<Task<object>> start) : base(start) { }
}
