/*
 * Runs the procedural graph search once the awaited scope is available, inside that scope.
 * AwaitProceduralSearchScope keeps the search settings until its computation yields an
 * IDisposable, then passes both to RunProceduralSearchInScope. That step holds the scope open with
 * Using, reads the active graph service, drains the search channel into one array and binds it to
 * HandleFlowResults with the same service and effective limit.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism
{
    // The start of the procedural flow graph search (findProceduralGraph): the step that waits for
    // the cancel-outcome scope (AwaitProceduralSearchScope) and the search run inside it (RunProceduralSearchInScope).
    public static partial class WorkspaceDialogs
    {
        internal sealed partial class AwaitProceduralSearchScope
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FSharpOption<int> limit;
            internal readonly FlowDirection direction;
            internal readonly int declNodeId;
            internal readonly TelemetryEventKind telemetryKind;
            /// <summary>
            /// This is awaited first, and the IDisposable it yields becomes the scope the search
            /// runs in.
            /// </summary>
            internal readonly FSharpAsync<IDisposable> computation;
        }

        /// <summary>
        /// Inside the scope: the active code graph's search from the declaration (at most limit
        /// steps, 1000 without one), whose steps HandleFlowResults shows.
        /// </summary>
        internal sealed class RunProceduralSearchInScope : FSharpFunc<IDisposable, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FSharpOption<int> limit;
            internal readonly FlowDirection direction;
            internal readonly int declNodeId;
            internal readonly TelemetryEventKind telemetryKind;

            internal RunProceduralSearchInScope(WorkspaceDialogContext ctx, FSharpOption<int> limit, FlowDirection direction, int declNodeId, TelemetryEventKind telemetryKind)
            {
                this.ctx = ctx;
                this.limit = limit;
                this.direction = direction;
                this.declNodeId = declNodeId;
                this.telemetryKind = telemetryKind;
            }

            /// <summary>
            /// Using disposes the scope after the search and HandleFlowResults finish, and also
            /// when either of them throws or is cancelled.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(IDisposable scope)
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                return builder.Using(scope, FuncConvert.FromFunc<IDisposable, FSharpAsync<Unit>>(_ =>
                {
                    // For example, Some 50 gives 50 and None gives 1000. The same number goes to
                    // the search and to HandleFlowResults, so later stages see the effective
                    // limit.
                    int maxResults = this.limit != null ? this.limit.Value : 1000;
                    // This is read when the async runs, not when the step is built, so the service
                    // active at that moment is used.
                    var graphService = this.ctx.S.ActiveGraphService.Value;
                    return builder.Bind(
                        ChannelReader.toBlockAsync(graphService.FindGraphAsync(this.declNodeId, this.direction, FSharpOption<int>.Some(maxResults), null, null)),
                        new HandleFlowResults(this.ctx, this.direction, this.declNodeId, this.telemetryKind, maxResults, graphService));
                }));
            }
        }
    }
}
