/*
 * Turns Prism automation requests (navigate, run an element command, close a window, exit) into F#
 * functions from a cancellation token to a task. The `cancellable` helper checks the token before
 * running any work. `onUI` and `onUIAsync` queue work on the WPF dispatcher of
 * `Application.Current`, so window lookups and element commands run on the UI thread. The window
 * helpers find the target window by title before a command acts on it. `start` reads
 * PRISM_AL_AUTOMATION_PIPE and returns a disposable that does nothing in both branches, logging a
 * warning when the variable is set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.License;
using Vallavan.Prism.Automation;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism
{
    /// <summary>
    /// Each handler returns `FSharpFunc&lt;CancellationToken, Task&lt;object&gt;&gt;` and reports
    /// success as a boxed `true`, so callers on the F# side can await any request the same way.
    /// </summary>
    [RequireQualifiedAccess]
    public static class AutomationChannelServer
    {
        /// <summary>
        /// When the token is already cancelled, this returns a cancelled task and never calls
        /// `body`, so no handler starts work for a request that was cancelled earlier.
        /// </summary>
        private static FSharpFunc<CancellationToken, Task<T>> cancellable<T>(Func<CancellationToken, Task<T>> body) =>
            FuncConvert.FromFunc<CancellationToken, Task<T>>(cancellationToken =>
                cancellationToken.IsCancellationRequested
                    ? Task.FromCanceled<T>(cancellationToken)
                    : body(cancellationToken));

        /// <summary>
        /// Runs synchronous F# work on the dispatcher at Normal priority. `null` is passed as the
        /// F# unit value. The token also goes to `InvokeAsync`, so queued work that has not started
        /// can be aborted.
        /// </summary>
        internal static FSharpFunc<CancellationToken, Task<T>> onUI<T>(FSharpFunc<Unit, T> work)
        {
            async Task<T> asyncFunction(CancellationToken cancellationToken)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Awaiting a `ValueTask` made from a value finishes at once, so execution goes on
                // on the same thread with the same token.
                CancellationToken cancellationToken_ = await new ValueTask<CancellationToken>(cancellationToken);
                Task<T> pending = Application.Current.Dispatcher.InvokeAsync(
                    () => work.Invoke(null),
                    DispatcherPriority.Normal,
                    cancellationToken_).Task;
                // This second check means a cancellation that arrives while the work is being
                // queued reaches the caller as an `OperationCanceledException`, instead of the
                // caller waiting for the dispatcher result.
                cancellationToken.ThrowIfCancellationRequested();
                return await pending;
            }

            return cancellable<T>(asyncFunction);
        }

        /// <summary>
        /// Same flow as `onUI`, but for work that returns its own task and takes the token.
        /// </summary>
        internal static FSharpFunc<CancellationToken, Task<T>> onUIAsync<T>(FSharpFunc<CancellationToken, Task<T>> work)
        {
            async Task<T> asyncFunction(CancellationToken cancellationToken)
            {
                cancellationToken.ThrowIfCancellationRequested();
                CancellationToken cancellationToken_ = await new ValueTask<CancellationToken>(cancellationToken);
                Task<T> pending = Application.Current.Dispatcher.InvokeAsync(
                    () => work.Invoke(cancellationToken_),
                    DispatcherPriority.Normal,
                    cancellationToken_).Task.Unwrap();
                cancellationToken.ThrowIfCancellationRequested();
                return await pending;
            }

            return cancellable<T>(asyncFunction);
        }

        /// <summary>
        /// `tryFindWindow` returns an F# option, and `None` is null, so `?.Value` gives null and
        /// the coalesce throws with the requested title in the message.
        /// </summary>
        internal static Window windowTitled(string title) =>
            WindowCapture.tryFindWindow(title)?.Value ??
            throw new Exception($"No visible Prism window has a title containing '{title}'");

        /// <summary>
        /// Prefers an open window whose runtime type name is exactly "MainWindow", then falls back
        /// to `Application.Current.MainWindow`. One of the two has to exist for `Title` to be read.
        /// </summary>
        internal static string startWindowTitle() =>
            (Application.Current.Windows.Cast<Window>().FirstOrDefault(window =>
                window.GetType().Name == "MainWindow") ??
             Application.Current.MainWindow).Title;

        /// <summary>
        /// The workspace string is unescaped before it becomes a `Uri`. The path is parsed with
        /// `parseUriString(..., true)`. The navigation is built first, and only then is the token
        /// checked.
        /// </summary>
        internal static FSharpFunc<CancellationToken, Task<object>> @goto(IPrismService app, Automation.GotoRequest request) =>
            cancellable<object>(async ct =>
            {
                FSharpAsync<Unit> navigation = app.NavigateToPrismPathAsync(
                    new Uri(Uri.UnescapeDataString(request.Workspace)),
                    PrismPathModule.parseUriString(request.Path, true));
                ct.ThrowIfCancellationRequested();
                // `StartImmediateAsTask` starts the F# async on the current thread and passes `ct`
                // to it, so cancellation reaches the navigation itself.
                await FSharpAsync.StartImmediateAsTask(navigation, FSharpOption<CancellationToken>.Some(ct));
                return true;
            });

        /// <summary>
        /// Each status gives its user and then its company option. `Choose` drops `None`, blank
        /// names are filtered out, and `Distinct` keeps the first occurrence. For example, statuses
        /// (user "A", no company) and (user "A", company "B") give ["A"; "B"].
        /// </summary>
        internal static FSharpList<string> licenseesOf(FSharpList<PrismLicenseStatus> statuses) =>
            ListModule.Distinct(ListModule.Filter(
                FuncConvert.FromFunc<string, bool>(name => string.IsNullOrWhiteSpace(name) == false),
                ListModule.Choose(
                    FuncConvert.FromFunc<FSharpOption<string>, FSharpOption<string>>(item => item),
                    ListModule.Collect(
                        FuncConvert.FromFunc<PrismLicenseStatus, FSharpList<FSharpOption<string>>>(status =>
                            FSharpList<FSharpOption<string>>.Cons(
                                status.TryGetLicensedToUser,
                                FSharpList<FSharpOption<string>>.Cons(status.TryGetLicensedToCompany, FSharpList<FSharpOption<string>>.Empty))),
                        statuses))));

        /// <summary>
        /// `ScopeList` wins over `Within`. A list scope becomes a `Row` scope with `ScopeOffset`,
        /// for example list "Items" with offset 2 gives `Row("Items", 2)`. With neither set, the
        /// result is null, which is F# `None`.
        /// </summary>
        internal static FSharpOption<ElementScope> scopeOf(Automation.ElementRequest request)
        {
            if (request.ScopeList is FSharpOption<string> scope)
            {
                return FSharpOption<ElementScope>.Some(ElementScope.NewRow(scope.Value, request.ScopeOffset));
            }

            if (request.Within is FSharpOption<string> within)
            {
                return FSharpOption<ElementScope>.Some(ElementScope.NewWithin(within.Value));
            }

            return null;
        }

        /// <summary>
        /// `command` is a curried F# function: target, then scope, then window. `InvokeFast`
        /// applies the first two arguments in one call, and the window is applied last. All of this
        /// runs on the UI thread, so a failed window lookup faults the returned task.
        /// </summary>
        internal static FSharpFunc<CancellationToken, Task<object>> onElement(
            FSharpFunc<string, FSharpFunc<FSharpOption<ElementScope>, FSharpFunc<Window, Unit>>> command,
            Automation.ElementRequest request) =>
            onUI<object>(FuncConvert.FromFunc<Unit, object>(_ =>
            {
                Window window = windowTitled(request.WindowTitle);
                FSharpFunc<string, FSharpOption<ElementScope>>.InvokeFast(command, request.Target, scopeOf(request)).Invoke(window);
                return true;
            }));

        /// <summary>
        /// The window and workspace lookup runs on the dispatcher. The inner `cancellable` checks
        /// the token again when the dispatcher runs it.
        /// </summary>
        internal static FSharpFunc<CancellationToken, Task<object>> closeWindow(
            IPrismService app,
            string title) =>
            onUIAsync<object>(cancellable<object>(async ct =>
            {
                Window window = windowTitled(title);
                // Matches by reference, so only the workspace that owns this exact window instance
                // is chosen.
                FSharpOption<IMemorySafeWorkspaceService> workspace = ListModule.TryFind(
                    FuncConvert.FromFunc<IMemorySafeWorkspaceService, bool>(item => ReferenceEquals(item.Window, window)),
                    app.Workspaces);
                // `TryFind` gives null for `None`. When no workspace owns the window, it is closed
                // directly and no workspace force-close runs.
                if (workspace is not null)
                {
                    FSharpAsync<Unit> closing = workspace.Value.ForceCloseAsync();
                    ct.ThrowIfCancellationRequested();
                    await FSharpAsync.StartImmediateAsTask(closing, FSharpOption<CancellationToken>.Some(ct));
                }
                else
                {
                    window.Close();
                }
                return true;
            }));

        internal static FSharpFunc<CancellationToken, Task<object>> exit(IPrismService app) =>
            cancellable<object>(ct =>
            {
                // Give the client one pipe round trip to read this response
                // before the process starts winding down.
                Task.Run(async () =>
                {
                    await Task.Delay(500);
                    app.Shutdown(null);
                });
                // Replies right away. The delayed shutdown task is not awaited and does not look
                // at the token once started.
                return Task.FromResult<object>(true);
            });

        /// <summary>
        /// Both branches return `InactiveChannel`, so disposing the result has no effect.
        /// </summary>
        public static IDisposable start(IPrismService app, ILogger logger)
        {
            string? pipeName = System.Environment.GetEnvironmentVariable("PRISM_AL_AUTOMATION_PIPE");

            if (string.IsNullOrEmpty(pipeName))
            {
                return new InactiveChannel();
            }

            logger.Warning("{Variable} is set, but this build does not open the automation channel", "PRISM_AL_AUTOMATION_PIPE");
            return new InactiveChannel();
        }

        /// <summary>
        /// Walks the F# list without recursion. The empty list node has a null `TailOrNull`, so the
        /// loop stops there. It returns true at the first profile with developer features, and an
        /// empty list gives false.
        /// </summary>
        internal static bool developerLicense(FSharpList<PrismApplicationProfile> list)
        {
            while (list.TailOrNull is not null)
            {
                FSharpList<PrismApplicationProfile> tailOrNull = list.TailOrNull;

                if (list.HeadOrDefault.HasDeveloperFeatures)
                {
                    return true;
                }

                list = tailOrNull;
            }

            return false;
        }

        private sealed class InactiveChannel : IDisposable
        {
            public void Dispose()
            {
            }
        }

        internal sealed class CancellingChannel : IDisposable
        {
            private readonly CancellationTokenSource cancellation;

            internal CancellingChannel(CancellationTokenSource cancellation) => this.cancellation = cancellation;

            /// <summary>
            /// Cancel comes before `Dispose`, because a source that has been disposed can no longer
            /// be cancelled.
            /// </summary>
            public void Dispose()
            {
                cancellation.Cancel();
                cancellation.Dispose();
            }
        }
    }
}
