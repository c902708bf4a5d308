/*
 * Extension functions that start background operations and register them with an
 * OperationsViewModel. StartOperation builds an OperationViewModel around a given or new
 * cancellation source and an optional suspend/resume source. It then runs the caller's async
 * computation as a task under that source's token, hands the task to the operation and hands the
 * operation to the collection. StartSuspendableOperation creates a SuspendResumeTokenSource and
 * passes the operation, paired with that source's Token async, to the caller's factory. It then
 * starts a SuspendResumeStateMachine either inline or through Task.Run. The nested classes are the
 * function objects that make up the async body.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
namespace Vallavan.Prism.ViewModel;

[AutoOpen]
[CompilationMapping(SourceConstructFlags.Module)]
public static partial class OperationsViewModelMapExtensions
{
  /// <summary>
  /// The target forms one argument group and the other five form a tuple; an omitted optional
  /// argument arrives as a null option, meaning None.
  /// </summary>
  [CompilationArgumentCounts(new int[] {
      1, 5
  })]
  public static OperationViewModel StartOperation(OperationsViewModel @this, FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, ILogger logger,
  [OptionalArgument] FSharpOption<SuspendResumeTokenSource> suspendResumeTokenSource,
  [OptionalArgument] FSharpOption<CancellationTokenSource> cancellationTokenSource,
  [OptionalArgument] FSharpOption<bool> isVisible) {
    // Either way, the source is disposed when the body ends, because StartOperationBody wraps it
    // in Using; a source the caller supplied is disposed too.
    CancellationTokenSource cts = cancellationTokenSource != null ? cancellationTokenSource.Value : new CancellationTokenSource();
    // Without a suspend/resume source, the operation view model receives null.
    SuspendResumeTokenSource suspendResume = suspendResumeTokenSource != null ? suspendResumeTokenSource.Value : null;
    OperationViewModel op = new OperationViewModel(logger, suspendResume, cts);
    // The operation is visible unless the caller passes Some false.
    op.IsVisible = isVisible != null ? isVisible.Value : true;
    // Delay postpones calling createOperation until the task runs. Passing the token means
    // cancelling before the task starts also stops it.
    Task<Unit>
    monitoredOp =
      FSharpAsync.StartAsTask<Unit>(
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          new StartOperationBody(createOperation, cts, op)),
          null, FSharpOption<CancellationToken>.Some(cts.Token));
    // The operation watches its task first, then the collection starts watching the operation.
    op.Monitor(monitoredOp);
    @this.Monitor(op);
    return op;
  }

  [CompilationArgumentCounts(new int[] {
      1, 4
  })]
  public static OperationViewModel StartSuspendableOperation(OperationsViewModel @this, FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation, ILogger logger,
  [OptionalArgument] FSharpOption<CancellationTokenSource> cancellationTokenSource, [OptionalArgument] FSharpOption<bool> isVisible) {
    // Each call gets a fresh source; it is handed to StartOperation so that the operation view
    // model and the caller's body share it.
    SuspendResumeTokenSource suspendResumeTokenSource = new SuspendResumeTokenSource();
    FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperationx = new SuspendableOperation(createOperation, suspendResumeTokenSource);
    OperationViewModel op = StartOperation(@this, createOperationx, logger,
      FSharpOption<SuspendResumeTokenSource>.Some(suspendResumeTokenSource), cancellationTokenSource, isVisible);
    Task task;
    SuspendResumeStateMachine stateMachine;
    stateMachine =
    default;
    ref SuspendResumeStateMachine local =
      ref
    stateMachine;
    local.suspendResumeTokenSource = suspendResumeTokenSource;
    local.op = op;
    // The machine runs inline only when there is no synchronization context and the default
    // scheduler is current; otherwise Task.Run starts it on the thread pool, off the caller's
    // context.
    if (SynchronizationContext.Current == null & object.ReferenceEquals(TaskScheduler.Current, TaskScheduler.Default)) {
      local.Data.MethodBuilder = AsyncTaskMethodBuilder<Unit>.Create();
      local.Data.MethodBuilder.Start<SuspendResumeStateMachine>(ref local);
      task = local.Data.MethodBuilder.Task;
    } else {
      // The configured struct is copied into the starter, and the starter copies it again before
      // building its own method builder.
      stateMachine = local;
      task = Task.Run<Unit>(new StateMachineStarter(stateMachine).Invoke);
    }

    // The operation is returned at once, without waiting for the state machine's task.
    return op;
  }

  [Serializable]
  internal sealed class StartOperationBody : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation;
    public CancellationTokenSource cts;
    public OperationViewModel viewModel;
    [DebuggerNonUserCode]
    internal StartOperationBody(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, CancellationTokenSource cts, OperationViewModel viewModel) {
      this.createOperation = createOperation;
      this.cts = cts;
      this.viewModel = viewModel;
    }

    /// <summary>
    /// Using disposes cts when the body completes, fails or is cancelled.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Using<CancellationTokenSource, Unit>(cts, new UseCancellationSource(createOperation, viewModel));
  }

  [Serializable]
  internal sealed class ReturnUnitActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerNonUserCode]
    internal ReturnUnitActivation() {
    }
    /// <summary>
    /// This completes the async with unit as its result.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);
    internal static readonly ReturnUnitActivation Instance = new();
  }

  [Serializable]
  internal sealed class ReturnUnit : FSharpFunc<Unit, FSharpAsync<Unit>> {
    [DebuggerNonUserCode]
    internal ReturnUnit() {
    }
    public override FSharpAsync<Unit> Invoke(Unit result) => AsyncPrimitives.MakeAsync<Unit>(ReturnUnitActivation.Instance);
    internal static readonly ReturnUnit Instance = new();
  }

  [Serializable]
  internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    [DebuggerNonUserCode]
    internal BindComputation(FSharpAsync<Unit> computation) => this.computation = computation;
    /// <summary>
    /// The caller's computation runs first and then continues into ReturnUnit, so the outer async
    /// always yields unit.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ReturnUnit.Instance);
  }

  [Serializable]
  internal sealed class UseCancellationSource : FSharpFunc<CancellationTokenSource, FSharpAsync<Unit>> {
    public FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation;
    public OperationViewModel viewModel;
    [DebuggerNonUserCode]
    internal UseCancellationSource(FSharpFunc<OperationViewModel, FSharpAsync<Unit>> createOperation, OperationViewModel viewModel) {
      this.createOperation = createOperation;
      this.viewModel = viewModel;
    }

    public override FSharpAsync<Unit> Invoke(CancellationTokenSource source) {
      // createOperation is called only when the async body runs; the source argument is used here
      // only for Using's disposal.
      FSharpAsync<Unit> computation = createOperation.Invoke(viewModel);
      return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(computation));
    }
  }

  [Serializable]
  internal sealed class SuspendableOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>> {
    public FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation;
    public SuspendResumeTokenSource suspendResumeTokenSource;
    [DebuggerNonUserCode]
    internal SuspendableOperation(FSharpFunc<Tuple<OperationViewModel, FSharpAsync<Unit>>, FSharpAsync<Unit>> createOperation, SuspendResumeTokenSource suspendResumeTokenSource)
    {
      this.createOperation = createOperation;
      this.suspendResumeTokenSource = suspendResumeTokenSource;
    }

    /// <summary>
    /// The caller's factory receives the operation together with the source's Token async, built
    /// from this shared source.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(OperationViewModel op) => createOperation.Invoke(new Tuple<OperationViewModel, FSharpAsync<Unit>>(op, suspendResumeTokenSource.Token));
  }

  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal partial struct SuspendResumeStateMachine : IAsyncStateMachine, IResumableStateMachine<TaskStateMachineData<Unit>>
  {
    /// <summary>
    /// This holds the method builder that both start paths create; Start and Task go through it.
    /// </summary>
    public TaskStateMachineData<Unit> Data;

    /// <summary>
    /// ResumptionPoint is zero after default, so a fresh machine starts at its beginning.
    /// </summary>
    public int ResumptionPoint;

    public SuspendResumeTokenSource suspendResumeTokenSource;

    public OperationViewModel op;

    /// <summary>
    /// This keeps the pending awaiter across a suspension so that the machine can resume from it.
    /// </summary>
    public TaskAwaiter awaiter;

    /// <summary>
    /// The builder calls this when it boxes the machine, so that it can keep the heap copy.
    /// </summary>
    public void SetStateMachine(IAsyncStateMachine state) {
      Data.MethodBuilder.SetStateMachine(state);
    }
    int IResumableStateMachine<TaskStateMachineData<Unit>>.ResumptionPoint => ResumptionPoint;
    TaskStateMachineData<Unit> IResumableStateMachine<TaskStateMachineData<Unit>>.Data {
      get => Data;
      set => Data = value;
    }
  }

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [SpecialName]
  [CompilationMapping(SourceConstructFlags.Closure)]
  internal sealed class StateMachineStarter
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public SuspendResumeStateMachine sm;
    public StateMachineStarter(SuspendResumeStateMachine sm) => this.sm = sm;
    /// <summary>
    /// The machine is copied into a local on each call, so every start gets its own machine and
    /// builder; Task.Run unwraps the returned task.
    /// </summary>
    internal Task<Unit> Invoke() {
      SuspendResumeStateMachine stateMachine = sm;
      stateMachine.Data.MethodBuilder = AsyncTaskMethodBuilder<Unit>.Create();
      stateMachine.Data.MethodBuilder.Start<SuspendResumeStateMachine>(ref stateMachine);
      return stateMachine.Data.MethodBuilder.Task;
    }
  }
}
