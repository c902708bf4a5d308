// The WPF app's own library: feature telemetry as the app's callers name it, with the
// open workspace's id. The app's FeatureTelemetry (Telemetry/TelemetryCollection.cs) triggers the
// events by the workspace's Ulid; these members hand the WorkspaceId's on to it.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Services.FeatureTelemetry
{
    public sealed partial class FeatureTelemetry
    {
        internal static FSharpOption<Ulid> workspaceOf(FSharpOption<WorkspaceId> workspace) =>
            workspace is null ? null : FSharpOption<Ulid>.Some(workspace.Value.Item);

        /// <summary>
        /// Records one use of a feature, in the workspace and on the object given (each optional).
        /// A call that names no workspace goes to the overload that takes its Ulid.
        /// </summary>
        [OverloadResolutionPriority(-1)]
        public static void Trigger(TelemetryEventKind kind, FSharpOption<WorkspaceId> workspace, FSharpOption<int> @object, FSharpOption<object> arguments) =>
            Trigger(kind, workspaceOf(workspace), @object, arguments);

        /// <summary>Records how a feature's search ended when it gave no results.</summary>
        public static void TriggerOutcome(TelemetryEventKind kind, SearchOutcome outcome, FSharpOption<WorkspaceId> workspace) =>
            Trigger(kind, workspaceOf(workspace), null, FSharpOption<object>.Some(outcome));

        /// <summary>
        /// Watches the running workflow's cancellation: when it is cancelled, the Cancelled outcome is
        /// recorded. Disposing the result stops watching (the workflow ended by itself).
        /// </summary>
        public static FSharpAsync<IDisposable> TriggerOutcomeOnCancel(TelemetryEventKind kind, FSharpOption<WorkspaceId> workspace) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                FSharpAsync.CancellationToken,
                FuncConvert.FromFunc<CancellationToken, FSharpAsync<IDisposable>>(token =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return<IDisposable>(
                        token.Register(() => TriggerOutcome(kind, SearchOutcome.Cancelled, workspace)))));
    }
}
