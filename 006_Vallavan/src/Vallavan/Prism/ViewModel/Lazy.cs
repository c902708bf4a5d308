/*
 * Three view models that expose a computed value to bindings through Value. LazyViewModel runs its
 * evaluator once, on first read. UpdatableLazyViewModel does the same but lets the Lazy be
 * replaced, which raises change notifications for both the evaluator and the value.
 * ScheduledTaskViewModel<T> shows a Task's result: it reads as null while the task runs and raises
 * Value again once the task ends.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class LazyViewModel : ViewModel, IComputationViewModel
{
    internal Lazy<object>? eval = null;

    /// <summary>
    /// With no evaluator, Value stays null.
    /// </summary>
    public LazyViewModel() { }

    /// <summary>The value is the evaluator's result, computed the first time it is read.</summary>
    public LazyViewModel(Func<object> evaluate) => this.eval = new Lazy<object>(evaluate);
    /// <summary>
    /// Lazy built from a Func runs the evaluator at most once even across threads, and an exception
    /// it throws is cached and rethrown on each read.
    /// </summary>
    public object? Value => (this.eval is null) ? null : this.eval.Value;
    object? IComputationViewModel<object>.Value => this.Value;
}

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class UpdatableLazyViewModel : ViewModel, IComputationViewModel
{
    internal Lazy<object>? eval = null;
    public object? Value => (this.eval is null) ? null : this.eval.Value;
    public Lazy<object>? Evaluator
    {
        get => this.eval;
        set
        {
            // Comparison is by reference, so assigning the same Lazy instance again raises
            // nothing. A different instance raises Evaluator and Value, and bindings that re-read
            // Value evaluate the new Lazy.
            if (!ReferenceEquals(value, this.eval))
            {
                this.eval = value;
                this.RaisePropertyChanged(nameof(this.Evaluator));
                this.RaisePropertyChanged(nameof(this.Value));
            }
        }
    }
    object? IComputationViewModel<object>.Value => this.Value;
}

[Serializable]
[CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class ScheduledTaskViewModel<T> : ViewModel
    where T : class
{
    internal Task<T>? task = null;
    public T? Value
    {
        get
        {
            if (this.task is null)
            {
                return null;
            }

            // A running task reads as null; Value is raised again once the task has ended, so a
            // binding re-reads it then instead of blocking the reading thread.
            if (!this.task.IsCompleted)
            {
                // Catch turns a fault into a result, so the continuation raises Value whether the
                // task succeeds, faults or is cancelled. The exception then surfaces on the read
                // that follows.
                FSharpAsync.StartImmediate(ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.Catch(FSharpAsync.AwaitTask((System.Threading.Tasks.Task)this.task)), FuncConvert.FromFunc<FSharpChoice<Unit, Exception>, FSharpAsync<Unit>>(_ =>
                {
                    this.RaisePropertyChanged(nameof(this.Value));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                })), null);
                return null;
            }

            // The task has ended: its result, or its exception rethrown if it faulted.
            return this.task.GetAwaiter().GetResult();
        }
    }
    /// <summary>
    /// This setter is write-only. A different task instance raises both Task and Value, and the
    /// Value getter then chooses between null and the result.
    /// </summary>
    public Task<T>? Task
    {
        set
        {
            if (!ReferenceEquals(value, this.task))
            {
                this.task = value;
                this.RaisePropertyChanged(nameof(this.Task));
                this.RaisePropertyChanged(nameof(this.Value));
            }
        }
    }
}
