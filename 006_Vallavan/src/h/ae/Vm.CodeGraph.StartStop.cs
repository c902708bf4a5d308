/*
 * Builds the F# async workflows and command callbacks that start and stop a workspace's code graph
 * service and report when it fails to start. Start and stop commands check the view model's status
 * to decide whether they are enabled, then hand off to StartServiceAsync or StopServiceAsync.
 * Stopping depends on the status: during Provisioning or Activating it cancels the shared
 * operationCts and startOperation, while Active it awaits graphService.StopAsync. Failure
 * reporting runs two steps in order that share one mutable message reference, first marking the
 * message as shortened and then posting an error notification. Small bind and complete function
 * objects chain these async steps together.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Data.UnitSystems.SI.UnitNames;
using Vallavan.Basis;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.ViewModel;
using Vallavan.Services;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace h.ae;

internal static partial class CodeGraph
{
  /// <summary>
  /// When activated, runs computation1 in the caller's activation context and then runs the async
  /// that part2 returns, so part2's result becomes the result of the whole step.
  /// </summary>
  [Serializable]
  internal sealed class BindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal BindContinuation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Passing ctxt through means the outer workflow's cancellation and exception continuations
      // cover both halves of the bind.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }
  /// <summary>
  /// Wraps an async that is already built so it can be the second half of a bind; it ignores its
  /// unit argument and returns the same computation2 instance on every call.
  /// </summary>
  [Serializable]
  internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;

    [DebuggerNonUserCode]
    internal ReturnComputation(FSharpAsync<Unit> computation2)
    {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unit)
    {
      return computation2;
    }
  }
  /// <summary>
  /// Same bind shape as BindContinuation; ReportFailure uses it to run its truncation step before
  /// the notification step.
  /// </summary>
  [Serializable]
  internal sealed class FailureBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal FailureBindContinuation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }
  [Serializable]
  internal sealed partial class ReportFailure : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// View model whose workspace receives the failure notification.
    /// </summary>
    public WorkspaceCodeGraphViewModel @this;

    /// <summary>
    /// Only the length of this exception's message is used, to decide whether the text in msg was
    /// shortened.
    /// </summary>
    public Exception ex;

    /// <summary>
    /// The same reference is handed to ShowFailureNotification, so text appended here shows up in
    /// the message it posts.
    /// </summary>
    public FSharpRef<string> msg;

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      FSharpAsync<Unit> truncation;
      // Example: if msg.contents is 200 characters and ex.Message is 350, then 200 < 350 and "..."
      // is appended; if they are the same length, msg is left as it is.
      if (msg.contents.Length < ex.Message.Length)
      {
        msg.contents += "...";
        // The append happens when Invoke runs, before the returned workflow starts; both branches
        // then yield an empty async step.
        truncation = DefaultAsyncBuilder.Zero();
      }
      else
      {
        truncation = DefaultAsyncBuilder.Zero();
      }
      // Delay postpones ShowFailureNotification.Invoke until the workflow runs, so its "\n\n"
      // append always comes after the ellipsis check above.
      FSharpAsync<Unit> notify = DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>)new ShowFailureNotification(@this, msg));
      FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ReturnComputation(notify);
      // The resulting workflow runs the truncation step and then the delayed notification.
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new FailureBindContinuation(truncation, continuation));
    }
  }
  [Serializable]
  internal sealed partial class ShowFailureNotification : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// View model that supplies the workspace, its notification collection and its application.
    /// </summary>
    public WorkspaceCodeGraphViewModel @this;

    public FSharpRef<string> msg;

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // This is appended on every invocation, even when the workspace turns out to be disposed
      // below, because msg is shared and mutated in place.
      msg.contents += "\n\n";
      // Once the workspace is disposed, nothing is posted and the step simply completes.
      if (@this.workspace.IsDisposed)
      {
        return DefaultAsyncBuilder.Zero();
      }
      NotificationCollectionViewModel notifications = @this.workspace.Notifications;
      NotificationRequestBuilder builder = NotificationRequestBuilderModule.notification;
      // Builds an error-level request with a fixed title whose body is a session-log link carrying
      // the accumulated message text.
      NotificationRequest request = builder.messageUi(builder.title(builder.error(null), "Graph initialization failure"), OpenSessionLogLink.WithMessage(@this.workspace.Application, msg.contents, null));
      NotificationViewModelMapExtensions.Notify(notifications, request);
      return DefaultAsyncBuilder.Zero();
    }
  }
  /// <summary>
  /// Exception handler that maps every exception to Some(empty async), so TryWith treats it as
  /// handled and the workflow completes normally.
  /// </summary>
  [Serializable]
  internal sealed class IgnoreException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    /// <summary>
    /// Stateless, so a single shared instance serves every use.
    /// </summary>
    internal static readonly IgnoreException Instance = new IgnoreException();

    [DebuggerNonUserCode]
    internal IgnoreException()
    {
    }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
    {
      return FSharpOption<FSharpAsync<Unit>>.Some(DefaultAsyncBuilder.Zero());
    }
  }
  [Serializable]
  internal sealed class TryIgnoreErrors : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal TryIgnoreErrors(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Any exception raised by computation is swallowed by IgnoreException, and the step finishes
      // with unit.
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, (FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>)IgnoreException.Instance);
    }
  }
  /// <summary>
  /// Finishes at once by signalling success with a unit result on the given context.
  /// </summary>
  [Serializable]
  internal sealed class CompletedActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    internal static readonly CompletedActivation Instance = new CompletedActivation();

    [DebuggerNonUserCode]
    internal CompletedActivation()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }
  }
  /// <summary>
  /// Ignores the bound result and returns an async that completes immediately, ending a bind chain.
  /// </summary>
  [Serializable]
  internal sealed class CompletedContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly CompletedContinuation Instance = new CompletedContinuation();

    [DebuggerNonUserCode]
    internal CompletedContinuation()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit unit)
    {
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)CompletedActivation.Instance);
    }
  }
  /// <summary>
  /// Runs computation and then completes with unit through CompletedContinuation.
  /// </summary>
  [Serializable]
  internal sealed class BindThenComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindThenComplete(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)CompletedContinuation.Instance);
    }
  }
  [Serializable]
  internal sealed partial class RunWithCancellation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// View model whose operationCts supplies the cancellation token.
    /// </summary>
    public WorkspaceCodeGraphViewModel @this;

    /// <summary>
    /// The start work to run under that token.
    /// </summary>
    public FSharpAsync<Unit> work;

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // The token is read when Invoke runs, so the work is tied to whichever source operationCts
      // holds at that moment; that is the source WorkspaceStopService cancels in the Provisioning
      // and Activating states.
      FSharpAsync<Unit> computation = AsyncEx.withCancellation<Unit>(@this.operationCts.Token, work);
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindThenComplete(computation));
    }
  }
  /// <summary>
  /// Chooses the stop action from the current status; statuses with nothing to stop return an empty
  /// async.
  /// </summary>
  [Serializable]
  internal sealed class WorkspaceStopService : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      switch (@this.status)
      {
      case CodeGraphStatusKind.Exit:
        return DefaultAsyncBuilder.Zero();
      case CodeGraphStatusKind.Inactive:
        return DefaultAsyncBuilder.Zero();
      case CodeGraphStatusKind.Provisioning:
      case CodeGraphStatusKind.Activating:
        {
          // Telemetry fires before the null and already-cancelled checks below, so a stop request
          // is recorded even when it turns out to do nothing.
          Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.CodegraphStop, FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(@this.workspace.Id), null, null);
          // Read once into a local so that the null check, the cancelled check and Cancel all act
          // on the same instance.
          CancellationTokenSource cancellationTokenSource = @this.operationCts;
          if (cancellationTokenSource == null)
          {
            return DefaultAsyncBuilder.Zero();
          }
          // If cancellation was already requested, a repeated stop returns early and does not call
          // startOperation.Cancel again.
          if (cancellationTokenSource.IsCancellationRequested)
          {
            return DefaultAsyncBuilder.Zero();
          }
          // The token source is cancelled first, then startOperation.
          cancellationTokenSource.Cancel();
          @this.startOperation.Cancel();
          return DefaultAsyncBuilder.Zero();
        }
      case CodeGraphStatusKind.Active:
        {
          Vallavan.Services.FeatureTelemetry.FeatureTelemetry.Trigger(Vallavan.Services.FeatureTelemetry.TelemetryEventKind.CodegraphStop, FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(@this.workspace.Id), null, null);
          // Passes the view model's stopProgress to the service; this step does not change status
          // itself.
          FSharpAsync<Unit> computation = @this.graphService.StopAsync(@this.stopProgress);
          return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)new BindStopThenComplete(computation));
        }
      case CodeGraphStatusKind.Deactivating:
        return DefaultAsyncBuilder.Zero();
      case CodeGraphStatusKind.Failed:
        return DefaultAsyncBuilder.Zero();
      default:
        // This is reached only if CodeGraphStatusKind gains a value that this switch does not
        // handle.
        throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.CodeGraph.fs", 632, 18);
      }
    }
  }
  /// <summary>
  /// Completes immediately with a unit result; it ends the bind started by BindStopThenComplete.
  /// </summary>
  [Serializable]
  internal sealed class StopCompletedActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    internal static readonly StopCompletedActivation Instance = new StopCompletedActivation();

    [DebuggerNonUserCode]
    internal StopCompletedActivation()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }
  }
  /// <summary>
  /// Ignores the result of StopAsync and returns the async that completes immediately.
  /// </summary>
  [Serializable]
  internal sealed class StopCompletedContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    internal static readonly StopCompletedContinuation Instance = new StopCompletedContinuation();

    [DebuggerNonUserCode]
    internal StopCompletedContinuation()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit unit)
    {
      return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)StopCompletedActivation.Instance);
    }
  }
  /// <summary>
  /// Runs the service stop computation and then completes with unit.
  /// </summary>
  [Serializable]
  internal sealed class BindStopThenComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal BindStopThenComplete(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, (FSharpFunc<Unit, FSharpAsync<Unit>>)StopCompletedContinuation.Instance);
    }
  }
  /// <summary>
  /// Start is enabled only in the Inactive status; every other status returns a ConditionFailure
  /// that carries a short reason string.
  /// </summary>
  [Serializable]
  internal sealed class StartCanExecute : FSharpFunc<object, CommandArgumentStatus>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override CommandArgumentStatus Invoke(object parameter)
    {
      switch (@this.status)
      {
      case CodeGraphStatusKind.Exit:
        return CommandArgumentStatus.NewConditionFailure("Disposed");
      case CodeGraphStatusKind.Inactive:
        return CommandArgumentStatus.Enabled;
      case CodeGraphStatusKind.Provisioning:
        return CommandArgumentStatus.NewConditionFailure("Provisioning");
      case CodeGraphStatusKind.Activating:
        return CommandArgumentStatus.NewConditionFailure("Activating");
      case CodeGraphStatusKind.Active:
        return CommandArgumentStatus.NewConditionFailure("Started");
      case CodeGraphStatusKind.Deactivating:
        return CommandArgumentStatus.NewConditionFailure("Deactivating");
      case CodeGraphStatusKind.Failed:
        return CommandArgumentStatus.NewConditionFailure("Failured");
      default:
        throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.CodeGraph.fs", 660, 22);
      }
    }
  }
  /// <summary>
  /// Ignores the command parameter and returns the view model's start workflow.
  /// </summary>
  [Serializable]
  internal sealed class StartExecute : FSharpFunc<object, FSharpAsync<Unit>>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override FSharpAsync<Unit> Invoke(object parameter)
    {
      return @this.StartServiceAsync();
    }
  }
  /// <summary>
  /// Enabled for Provisioning, Activating and Active, the same three statuses in which
  /// WorkspaceStopService does any work.
  /// </summary>
  [Serializable]
  internal sealed class StopCanExecute : FSharpFunc<object, CommandArgumentStatus>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override CommandArgumentStatus Invoke(object parameter)
    {
      switch (@this.status)
      {
      case CodeGraphStatusKind.Provisioning:
      case CodeGraphStatusKind.Activating:
      case CodeGraphStatusKind.Active:
        return CommandArgumentStatus.Enabled;
      // Covers Exit, Inactive, Deactivating, Failed and any other value without throwing, unlike
      // StartCanExecute.
      default:
        return CommandArgumentStatus.NewConditionFailure("Service cannot be stopped in its current state");
      }
    }
  }
  /// <summary>
  /// Ignores the command parameter and returns the view model's stop workflow.
  /// </summary>
  [Serializable]
  internal sealed class StopExecute : FSharpFunc<object, FSharpAsync<Unit>>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override FSharpAsync<Unit> Invoke(object parameter)
    {
      return @this.StopServiceAsync();
    }
  }
  /// <summary>
  /// Tears down the service: it clears ActiveService, then awaits disposal of graphService, then
  /// disposes operationCts.
  /// </summary>
  [Serializable]
  internal sealed class DisposeService : FSharpFunc<Unit, Task<Unit>>
  {
    public WorkspaceCodeGraphViewModel @this;

    public override async Task<Unit> Invoke(Unit unit)
    {
      // ActiveService is cleared before the service is disposed, so it no longer points to a
      // service that is being torn down.
      @this.ActiveService = null;
      await ((IAsyncDisposable)@this.graphService).DisposeAsync();
      // A null operationCts is skipped.
      if (@this.operationCts != null)
      {
        @this.operationCts.Dispose();
      }
      // null is the F# unit value.
      return null;
    }
  }
  /// <summary>
  /// Copies the error's DiagnosticText to the system clipboard; System.Windows.Clipboard requires
  /// the calling thread to be STA.
  /// </summary>
  [Serializable]
  internal sealed class CopyDiagnostic : FSharpFunc<object, Unit>
  {
    public WorkspaceGraphTranslationError @this;

    public override Unit Invoke(object parameter)
    {
      System.Windows.Clipboard.SetText(@this.DiagnosticText);
      return null;
    }
  }
  [Serializable]
  internal sealed partial class TranslationErrorToText : FSharpFunc<WorkspaceGraphTranslationError, string>
  {
    /// <summary>
    /// Stateless converter from a translation error to display text.
    /// </summary>
    [DebuggerNonUserCode]
    internal TranslationErrorToText()
    {
    }

    /// <summary>
    /// The argument is never read, so every error, null included, maps to the same text "Module".
    /// </summary>
    public override string Invoke(WorkspaceGraphTranslationError x)
    {
      return "Module";
    }
  }

}
