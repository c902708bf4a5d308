/*
 * Builds the bodies of the remoting server's handlers as cold F# async computations, using small
 * Delay, Then and Done wrappers over the default F# async builder. Workspace handlers record
 * telemetry, turn RPC models into request objects and call the server's app, then map the outcome
 * to a PrismForALStatus. Window handlers await UIThreadExtensions.nku() first and only then look
 * up the window by title and act on it. Every failure, such as an unknown object type or a missing
 * window, is thrown inside the computation, so it surfaces when the RPC layer runs the async, not
 * when the handler is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Remoting.Interface.Models;
using Vallavan.Remoting.Interface.Models.Rpc;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Syntax;
using Telemetry = Vallavan.Services.FeatureTelemetry;

namespace DialogActions
{
    /// <summary>
    /// Bodies of the remoting server's handlers. Each returns a cold async
    /// computation that runs once the RPC layer starts it.
    /// </summary>
    internal static class RemotingAsyncClosures
    {
        /// <summary>
        /// All computations here go through this builder, so none of them does any work until it is
        /// started.
        /// </summary>
        private static FSharpAsyncBuilder Builder => ExtraTopLevelOperators.DefaultAsyncBuilder;

        /// <summary>
        /// Anything the body throws, such as a bad URI or an unknown type name, becomes a failure
        /// of the returned async rather than of the handler call.
        /// </summary>
        private static FSharpAsync<T> Delay<T>(Func<FSharpAsync<T>> body) =>
            Builder.Delay(FuncConvert.FromFunc(body));

        /// <summary>
        /// Maps to Bind: the continuation gets the result only after the computation completes, and
        /// any exception from either side propagates through the returned async.
        /// </summary>
        private static FSharpAsync<TResult> Then<T, TResult>(FSharpAsync<T> computation, Func<T, FSharpAsync<TResult>> continuation) =>
            Builder.Bind(computation, FuncConvert.FromFunc(continuation));

        private static FSharpAsync<T> Done<T>(T value) => Builder.Return(value);

        private static Exception NoWindow(string title) =>
            new Exception("No visible Prism window has a title containing '" + title + "'");

        /// <summary>
        /// tryFindWindow returns an F# option, and None is represented as null, so the null check
        /// is the not-found case.
        /// </summary>
        private static Window FindWindow(string title)
        {
            var window = WindowCapture.tryFindWindow(title);
            if (window == null)
                throw NoWindow(title);
            return window.Value;
        }

        internal static FSharpAsync<PrismForALStatus> CloseWorkspaceAsync(RemotingServer server, string workspaceUri) =>
            Delay(() =>
            {
                var uri = new Uri(Uri.UnescapeDataString(workspaceUri));
                // The close result is discarded; once the close completes the status is always OK.
                return Then(server.app.CloseWorkspaceAsync(uri), closed => Done(PrismForALStatus.OK));
            });

        internal static FSharpAsync<PrismForALStatus> GoToDefinitionAsync(RemotingServer server, RpcObjectDefinition rpcObjectDefinition) =>
            Delay(() =>
            {
                // Telemetry fires when the computation starts, before navigation, so it is
                // recorded even when navigation fails.
                Telemetry.FeatureTelemetry.Trigger(Telemetry.TelemetryEventKind.RemotingGoToDefinition, null, null, null);
                var link = new ObjectDefinition(rpcObjectDefinition);
                // A false result is reported as ELEMENT_NOT_IN_WORKSPACE rather than as an error.
                return Then(server.app.TryNavigateToAsync(link.WorkspaceUri, link.FileUri, link.WordOffset),
                    isSuccess => Done(isSuccess ? PrismForALStatus.OK : PrismForALStatus.ELEMENT_NOT_IN_WORKSPACE));
            });

        /// <summary>
        /// There is no fallback type: a name that tryFromName does not recognise throws, which
        /// fails the enclosing handler.
        /// </summary>
        private static ObjectType ParseObjectType(string objectTypeName)
        {
            var objectType = ObjectTypeNameExtensions.tryFromName(objectTypeName.AsSpan());
            if (objectType.IsNone)
                throw new Exception("Unknown object type name " + objectTypeName);
            return objectType.Value;
        }

        internal static FSharpAsync<PrismForALStatus> FindObjectUsagesAsync(RemotingServer server, RpcFindObjectUsagesRequest findObjectUsagesRequest, CancellationToken cancellationToken) =>
            Delay(() =>
            {
                Telemetry.FeatureTelemetry.Trigger(Telemetry.TelemetryEventKind.RemotingFindObjectUsages, null, null, null);
                var request = new FindObjectUsagesRequest(findObjectUsagesRequest);
                // Parsing happens before the export starts, so an unknown type name fails the
                // request without any export work.
                var objectType = ParseObjectType(request.ObjectTypeName);
                var export = server.app.ExportFindUsagesReportAsync(request.WorkspaceUri, request.FileUri, request.ModuleId, objectType, request.ObjectName, cancellationToken);
                // The export is a Task bridged with AwaitTask; its value is dropped, and a faulted
                // or cancelled task fails the async instead of returning OK.
                return Then(FSharpAsync.AwaitTask(export), exported => Done(PrismForALStatus.OK));
            });

        /// <summary>
        /// Same sequence as FindObjectUsagesAsync; only the telemetry event and the export call
        /// differ.
        /// </summary>
        internal static FSharpAsync<PrismForALStatus> ImmediateInsightsAsync(RemotingServer server, RpcImmediateInsightsRequest immediateInsightsRequest, CancellationToken cancellationToken) =>
            Delay(() =>
            {
                Telemetry.FeatureTelemetry.Trigger(Telemetry.TelemetryEventKind.RemotingImmediateInsights, null, null, null);
                var request = new ImmediateInsightsRequest(immediateInsightsRequest);
                var objectType = ParseObjectType(request.ObjectTypeName);
                var export = server.app.ExportImmediateInsightsReportAsync(request.WorkspaceUri, request.FileUri, request.ModuleId, objectType, request.ObjectName, cancellationToken);
                return Then(FSharpAsync.AwaitTask(export), exported => Done(PrismForALStatus.OK));
            });

        internal static FSharpAsync<PrismForALStatus> WorkspaceDiagnosticsAsync(RemotingServer server, RpcWorkspaceDiagnosticsRequest workspaceDiagnosticsRequest, CancellationToken cancellationToken) =>
            Delay(() =>
            {
                Telemetry.FeatureTelemetry.Trigger(Telemetry.TelemetryEventKind.RemotingWorkspaceDiagnostics, null, null, null);
                var request = new WorkspaceDiagnosticsRequest(workspaceDiagnosticsRequest);
                // No object type is parsed here; the export takes only the workspace and file
                // URIs.
                var export = server.app.ExportWorkspaceDiagnosticsReportAsync(request.WorkspaceUri, request.FileUri, cancellationToken);
                return Then(FSharpAsync.AwaitTask(export), exported => Done(PrismForALStatus.OK));
            });

        internal static FSharpAsync<PrismForALStatus> NavigateToPrismPathAsync(RemotingServer server, RpcNavigateToPrismPathRequest request) =>
            Delay(() =>
            {
                // Only the workspace is unescaped; the path string is passed to parseUriString as
                // received.
                var workspaceUri = new Uri(Uri.UnescapeDataString(request.Workspace));
                var path = Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString(request.Path, true);
                return Then(server.app.NavigateToPrismPathAsync(workspaceUri, path), navigated => Done(PrismForALStatus.OK));
            });

        /// <summary>
        /// Resizes a window's rendered content on the UI dispatcher.
        /// </summary>
        internal static FSharpAsync<PrismForALStatus> SetWindowSizeAsync(RpcSetWindowSizeRequest request) =>
            Delay(() => Then(UIThreadExtensions.nku(), onUiThread =>
            {
                var window = FindWindow(request.WindowTitle);
                WindowCapture.setSize(request.Width, request.Height, window);
                return Done(PrismForALStatus.OK);
            }));

        /// <summary>
        /// Captures a window. With ClearFocus set and no menu open, keyboard
        /// focus is cleared first and the UI given time to settle.
        /// </summary>
        internal static FSharpAsync<RpcCaptureWindowResult> CaptureWindowAsync(RpcCaptureWindowRequest request) =>
            Delay(() => Then(UIThreadExtensions.nku(), onUiThread =>
            {
                var window = FindWindow(request.WindowTitle);
                FSharpAsync<Unit> settle;
                // When a menu is open, focus is left untouched and the capture proceeds at once.
                if (request.ClearFocus && !WindowInteraction.hasOpenMenu())
                {
                    // Clears both the window's logical focus and the keyboard focus.
                    FocusManager.SetFocusedElement(window, null);
                    Keyboard.ClearFocus();
                    // Waits 500 ms, then awaits nku() again, so the capture runs after it just as
                    // the first branch runs after the initial nku().
                    settle = Then(FSharpAsync.Sleep(500), slept => UIThreadExtensions.nku());
                }
                else
                {
                    // Zero completes immediately with unit, so both branches give the same type to
                    // bind on.
                    settle = Builder.Zero();
                }
                return Then(settle, settled =>
                {
                    var result = WindowCapture.capture(WindowCaptureOptions.standard, window);
                    return Done(ToCaptureWindowResult(result));
                });
            }));

        /// <summary>
        /// The anchor pair holds an id and a Rect; the rect's position and size are copied field by
        /// field.
        /// </summary>
        private static RpcCaptureAnchor ToCaptureAnchor(Tuple<string, Rect> anchor)
        {
            var rect = anchor.Item2;
            return new RpcCaptureAnchor
            {
                Id = anchor.Item1,
                X = rect.X,
                Y = rect.Y,
                Width = rect.Width,
                Height = rect.Height,
            };
        }

        /// <summary>
        /// A flat field copy; anchors are converted one by one and the missing-anchor sequence is
        /// copied to an array, so empty sequences give empty arrays.
        /// </summary>
        private static RpcCaptureWindowResult ToCaptureWindowResult(WindowCaptureResult result) =>
            new RpcCaptureWindowResult
            {
                File = result.file,
                PixelWidth = result.pixelWidth,
                PixelHeight = result.pixelHeight,
                Scale = result.windowScale,
                DeviceScale = result.deviceScale,
                ScreenLeft = result.screenLeft,
                ScreenTop = result.screenTop,
                WindowTitle = result.windowTitle,
                PopupCount = result.popupCount,
                Anchors = result.anchors.Select(ToCaptureAnchor).ToArray(),
                MissingAnchors = result.missingAnchors.ToArray(),
            };

        /// <summary>
        /// Captures a window while its content is excluded from hit testing
        /// and the pointer state has been resynchronised; hit testing is
        /// restored on the content's dispatcher afterwards.
        /// </summary>
        internal static FSharpAsync<WindowCaptureResult> CaptureWithHitTestDisabledAsync(Window window, FSharpOption<UIElement> content, WindowCaptureOptions options)
        {
            // The capture is built lazily, so hit testing is only disabled once the TryFinally
            // below starts it.
            var capture = Delay(() =>
            {
                FSharpAsync<Unit> settle;
                // A null option means None: with no content nothing is disabled and the capture
                // runs without waiting.
                if (content != null)
                {
                    content.Value.IsHitTestVisible = false;
                    // After hit testing is turned off, the pointer state is resynchronised, then
                    // 300 ms pass before nku() is awaited and the window is captured.
                    Mouse.Synchronize();
                    settle = Then(FSharpAsync.Sleep(300), slept => UIThreadExtensions.nku());
                }
                else
                {
                    settle = Builder.Zero();
                }
                return Then(settle, settled => Done(WindowCapture.capture(options, window)));
            });
            // The finally action runs whether the capture succeeds or throws, so hit testing is
            // restored even on failure.
            return Builder.TryFinally(capture, FuncConvert.FromAction(() => RestoreHitTest(content)));
        }

        private static void RestoreHitTest(FSharpOption<UIElement> content)
        {
            if (content == null)
                return;
            var element = content.Value;
            // Invoke runs the restore synchronously on the element's own dispatcher, since the
            // finally action may not run on that thread.
            element.Dispatcher.Invoke(() => { element.IsHitTestVisible = true; });
        }

        /// <summary>
        /// List order follows the dictionary's enumeration order; an empty dictionary yields an
        /// empty list.
        /// </summary>
        internal static FSharpList<Tuple<string, string>> ToPairs(Dictionary<string, string> source) =>
            ListModule.OfSeq(source.Select(pair => Tuple.Create(pair.Key, pair.Value)));

        /// <summary>
        /// Each command delegate has the shape RunElementCommandAsync expects: target, optional
        /// scope, window.
        /// </summary>
        internal static readonly Action<string, FSharpOption<ElementScope>, Window> ShowToolTipCommand =
            (target, scope, window) => WindowInteraction.showToolTip(target, scope, window);

        internal static readonly Action<string, FSharpOption<ElementScope>, Window> ShowContextMenuCommand =
            (target, scope, window) => WindowInteraction.showContextMenu(target, scope, window);

        /// <summary>
        /// toggleOn is captured in the returned delegate and passed on unchanged, None included.
        /// </summary>
        internal static Action<string, FSharpOption<ElementScope>, Window> InvokeCommand(FSharpOption<bool> toggleOn) =>
            (target, scope, window) => WindowInteraction.invoke(toggleOn, target, scope, window);

        internal static readonly Action<string, FSharpOption<ElementScope>, Window> RevealCommand =
            (target, scope, window) => WindowInteraction.reveal(target, scope, window);

        /// <summary>
        /// Closes every open window on the UI dispatcher.
        /// </summary>
        internal static FSharpAsync<PrismForALStatus> CloseAllAsync() =>
            Delay(() => Then(UIThreadExtensions.nku(), onUiThread =>
            {
                WindowInteraction.closeAll();
                return Done(PrismForALStatus.OK);
            }));

        internal static FSharpAsync<RpcMcpEndpoint> GetMcpEndpointAsync(RemotingServer server, string workspaceUri) =>
            Delay(() =>
            {
                var uri = new Uri(Uri.UnescapeDataString(workspaceUri));
                // The host lookup runs after nku(); the URI is unescaped the same way as in
                // CloseWorkspaceAsync.
                return Then(UIThreadExtensions.nku(), onUiThread => Done(DescribeMcpEndpoint(server.app.TryGetMcpHost(uri))));
            });

        private static RpcMcpEndpoint DescribeMcpEndpoint(FSharpOption<IMcpHostService> host)
        {
            // A missing or stopped host is reported through the state, not as
            // an RPC error, so the client can tell "Prism is not viewing this
            // workspace" apart from "Prism cannot be reached at all".
            if (host == null)
                return new RpcMcpEndpoint { State = RpcMcpEndpointState.NotHosted };
            var service = host.Value;
            // Readiness comes from the workspace provider and is reported separately from the run
            // state.
            var available = service.WorkspaceProvider.Availability.IsAvailable;
            var isRunning = service.IsRunning;
            var port = service.Port;
            // Running needs both a running service and a port: a running service with no port is
            // reported as Stopped. For example, running on port 5000 with the provider unavailable
            // gives Running, Port 5000, IsReady false.
            if (isRunning && port.IsSome)
            {
                return new RpcMcpEndpoint
                {
                    State = RpcMcpEndpointState.Running,
                    Port = port.Value,
                    IsReady = available,
                };
            }
            // The stopped result carries no port, only readiness.
            return new RpcMcpEndpoint
            {
                State = RpcMcpEndpointState.Stopped,
                IsReady = available,
            };
        }

        /// <summary>
        /// ScopeList wins over Within when both are set; ScopeOffset is used only together with
        /// ScopeList.
        /// </summary>
        private static FSharpOption<ElementScope> ScopeOf(RpcElementRequest request)
        {
            var scopeList = request.ScopeList;
            var within = request.Within;
            if (scopeList != null)
                return FSharpOption<ElementScope>.Some(ElementScope.NewRow(scopeList, request.ScopeOffset));
            if (within != null)
                return FSharpOption<ElementScope>.Some(ElementScope.NewWithin(within));
            // Returning null gives None, so the command runs with no scope.
            return null;
        }

        /// <summary>
        /// Runs an element command against the target of the request inside
        /// the window whose title matches, on the UI dispatcher.
        /// </summary>
        internal static FSharpAsync<PrismForALStatus> RunElementCommandAsync(RpcElementRequest request, Action<string, FSharpOption<ElementScope>, Window> command) =>
            Delay(() =>
            {
                // The scope is computed before nku(), while the window lookup and the command run
                // after it.
                var scope = ScopeOf(request);
                return Then(UIThreadExtensions.nku(), onUiThread =>
                {
                    var window = FindWindow(request.WindowTitle);
                    // The command runs synchronously; an exception from it or from FindWindow
                    // fails the async instead of returning OK.
                    command(request.Target, scope, window);
                    return Done(PrismForALStatus.OK);
                });
            });
    }
}
