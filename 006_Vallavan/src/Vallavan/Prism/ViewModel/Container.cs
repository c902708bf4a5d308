#pragma warning disable WPF0001
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Windows;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

internal static partial class Container
{
    internal sealed partial class ForceTelemetryCollectionHandler : FSharpFunc<Object, Unit>
    {
        [DebuggerNonUserCode]
        internal ForceTelemetryCollectionHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        /// <summary>
        /// Hands a new TelemetryCollectionOperation to the view model's operation map, together
        /// with its logger. The returned OperationViewModel is not kept, so the command returns
        /// straight away and the operation runs on its own.
        /// </summary>
        public override Unit Invoke(Object arg)
        {
            OperationViewModel res = OperationsViewModelMapExtensions.RunOperation(@_.operations, new TelemetryCollectionOperation(@_), @_.logger, null, null, null);

            return null;
        }
    }

    [Serializable]
    internal sealed class TelemetryCollectionOperation : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal TelemetryCollectionOperation(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override FSharpAsync<Unit> Invoke(OperationViewModel op)
        {
            // Delaying the body means no telemetry work starts until the operation map runs the
            // async. Each run builds its own body, holding this view model and the operation it
            // reports to.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new TelemetryCollectionBody(@_, op));
        }
    }

    [Serializable]
    internal sealed class TelemetryCollectionBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @_;

        public OperationViewModel op;

        [DebuggerNonUserCode]
        internal TelemetryCollectionBody(MainWindowViewModel @_, OperationViewModel op)
        {
            this.@_ = @_;
            this.op = op;
        }

        public override FSharpAsync<Unit> Invoke(Unit unit)
        {
            // The title is set inside the delayed body, so the operation is named only once it
            // actually starts.
            op.Title = "Telemetry collection";

            // 1e1 is a ten-second limit passed to the collector. The optional TimeSpan it returns
            // is handed to AfterCollect, which ignores it.
            FSharpAsync<FSharpOption<TimeSpan>> source = @_.context.FeatureTelemetryCollector.CollectAsync(TimeSpan.FromSeconds(1e1));

            // Starts the chain BindCollect, AfterCollect, BindSleep, AfterSleep, ReturnUnit. Each
            // step runs only after the one before it finishes.
            return AsyncPrimitives.MakeAsync<Unit>(new BindCollect(source));
        }
    }

    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        internal static readonly ReturnUnit Instance = new();

        [DebuggerNonUserCode]
        internal ReturnUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Ends the chain by completing the activation with unit, shown as null here. This
            // single shared instance ends every telemetry run.
            return AsyncActivation<Unit>.Success(ctxt, null);
        }
    }

    [Serializable]
    internal sealed class AfterSleep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal static readonly AfterSleep Instance = new();

        [DebuggerNonUserCode]
        internal AfterSleep()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unit)
        {
            // Runs after the one-second sleep and only wraps ReturnUnit, so the telemetry async
            // completes once the pause is over.
            return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
        }
    }

    [Serializable]
    internal sealed class BindSleep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindSleep(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for the sleep, then continues with AfterSleep on the same activation, so
            // cancellation and errors still reach the operation.
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, AfterSleep.Instance);
        }
    }

    [Serializable]
    internal sealed class AfterCollect : FSharpFunc<FSharpOption<TimeSpan>, FSharpAsync<Unit>>
    {
        internal static readonly AfterCollect Instance = new();

        [DebuggerNonUserCode]
        internal AfterCollect()
        {
        }

        public override FSharpAsync<Unit> Invoke(FSharpOption<TimeSpan> collected)
        {
            // Whatever the collection returned, the chain always waits one more second before it
            // completes.
            FSharpAsync<Unit> source = FSharpAsync.Sleep(TimeSpan.FromSeconds(1e0));

            return AsyncPrimitives.MakeAsync<Unit>(new BindSleep(source));
        }
    }

    [Serializable]
    internal sealed class BindCollect : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpOption<TimeSpan>> computation;

        [DebuggerNonUserCode]
        internal BindCollect(FSharpAsync<FSharpOption<TimeSpan>> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for the collector's async result, then passes it to AfterCollect.
            return AsyncPrimitives.Bind<Unit, FSharpOption<TimeSpan>>(ctxt, computation, AfterCollect.Instance);
        }
    }

    [Serializable]
    internal sealed partial class ClearPackageCacheHandler : FSharpFunc<Object, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @this;

        public override FSharpAsync<Unit> Invoke(Object arg)
        {
            // Returns a delayed async, so no dialog is shown and nothing is subscribed until the
            // caller runs it.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ClearPackageCacheBody(@this));
        }
    }

    [Serializable]
    internal sealed partial class ClearPackageCacheBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @this;

        public override FSharpAsync<Unit> Invoke(Unit unit)
        {
            // Nothing happens until the user confirms. If they decline, the else branch completes
            // at once with no subscription and no wipe.
            if (@this.dialogService.ConfirmDialog("Wipe clean package cache?", "Are you sure you want to wipe clean the package cache index?"))
            {
                // Each confirmed run gets a fresh list. Both the event handler and the final
                // report use this same list, so packages rejected during this wipe are counted for
                // this run only.
                List<string> skipped = new();

                // The subscription is made before the wipe starts, so rejection events raised
                // during WipeCleanAsync are not missed.
                FSharpAsync<IDisposable> source = @this.context.PackageCache.OnEvent.SubscribeAsync(new CollectRejectedPackage(skipped));

                // Runs the subscription async, then UseSubscription, which wraps the wipe and the
                // report.
                return AsyncPrimitives.MakeAsync<Unit>(new BindSubscription(@this, skipped, source));
            }
            else
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }

    [Serializable]
    internal sealed partial class WipeCleanStep : FSharpFunc<IDisposable, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @this;

        public List<string> skipped;

        /// <summary>
        /// The subscription is only held here. Disposal is done by the Using in UseSubscription.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(IDisposable subscription)
        {
            var source = @this.context.PackageCache.WipeCleanAsync();
            // Once the wipe completes, BindWipeClean moves on to ReportSkippedPackages with the
            // same list.
            return AsyncPrimitives.MakeAsync<Unit>(new BindWipeClean(@this, skipped, source));
        }
    }

    [Serializable]
    internal sealed partial class UseSubscription : FSharpFunc<IDisposable, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @this;

        public List<string> skipped;

        public override FSharpAsync<Unit> Invoke(IDisposable subscription)
        {
            // Using disposes the subscription after WipeCleanStep's whole async has finished,
            // including the report, and also if it fails. This keeps rejection events flowing into
            // the list until the wipe is done.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<IDisposable, Unit>(subscription, new WipeCleanStep(@this, skipped));
        }
    }

    [Serializable]
    internal sealed partial class BindSubscription : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public MainWindowViewModel @this;

        public List<string> skipped;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<IDisposable> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for SubscribeAsync to return the subscription, then hands it to
            // UseSubscription.
            return AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, new UseSubscription(@this, skipped));
        }
    }

    [Serializable]
    internal sealed class CollectRejectedPackage : FSharpFunc<PackageCacheAgentEvent, Unit>
    {
        public List<string> skipped;

        [DebuggerNonUserCode]
        internal CollectRejectedPackage(List<string> skipped)
        {
            this.skipped = skipped;
        }

        /// <summary>
        /// Called for each package cache event while the subscription is live. It only records
        /// WipeCleanPackageRejected events and ignores every other kind.
        /// </summary>
        public override Unit Invoke(PackageCacheAgentEvent ev)
        {
            if (ev.IsWipeCleanPackageRejected)
            {
                // The cast is safe because IsWipeCleanPackageRejected was just checked.
                PackageCacheAgentEvent.WipeCleanPackageRejected wipeCleanPackageRejected = (PackageCacheAgentEvent.WipeCleanPackageRejected)ev;

                FilePath item = wipeCleanPackageRejected.Item1;

                // Stores the file's whole path, so the log and count show where it is. Duplicate
                // paths are kept as separate entries.
                skipped.Add(item.Name);

                return null;
            }
            else
            {
                return null;
            }
        }
    }

    [Serializable]
    internal sealed partial class ReportSkippedPackages : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public MainWindowViewModel @this;

        public List<string> skipped;

        public override FSharpAsync<Unit> Invoke(Unit unit)
        {
            // The report runs once, after the wipe. With an empty list nothing is logged or shown,
            // and both branches complete with Zero.
            if (skipped.Count > 0)
            {
                // For example, skipped entries a and b become "a, b" for the log line.
                string text = String.Join(", ", skipped);

                // The count and the joined names go in as structured log properties.
                @this.logger.Information("Skipped {count} package(s) currently in use by an open workspace: {names:l}", skipped.Count, text);

                // The F# format fills %d with the count. For 3 skipped packages the detail reads
                // "3 package(s) currently in use by an open workspace were not deleted. They
                // remain in the list."
                string arg0 = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("%d package(s) currently in use by an open workspace were not deleted. They remain in the list.")).Invoke(skipped.Count);

                // Raises a warning notification with a fixed title and the count text as detail.
                // The returned NotificationViewModel is not used.
                NotificationViewModel res = NotificationViewModelMapExtensions.WarningTrace(@this.Notifications, "Some packages were not deleted", FSharpOption<string>.Some(arg0), null, null, null, null, null);

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            else
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }

    [Serializable]
    internal sealed partial class BindWipeClean : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public MainWindowViewModel @this;

        public List<string> skipped;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Waits for WipeCleanAsync, then runs ReportSkippedPackages. By then every rejection
            // from the wipe has already been added to the list.
            return AsyncPrimitives.Bind(ctxt, computation, new ReportSkippedPackages(@this, skipped));
        }
    }

    [Serializable]
    internal sealed class PartitionSymbolReferenceFileHandler : FSharpFunc<Object, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal PartitionSymbolReferenceFileHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(Object arg)
        {
            // Passes the request straight to the context. The command argument is ignored.
            @_.context.PartitionSymbolReferenceFile();

            return null;
        }
    }

    [Serializable]
    internal sealed class OpenIconDesignDialogHandler : FSharpFunc<Object, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal OpenIconDesignDialogHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(Object arg)
        {
            // Passes the request straight to the context. The command argument is ignored.
            @_.context.OpenIconDesignDialog();

            return null;
        }
    }

    [Serializable]
    internal sealed class CanSetGCLatencyMode : FSharpFunc<GCLatencyMode, bool>
    {
        internal static readonly CanSetGCLatencyMode Instance = new();

        [DebuggerNonUserCode]
        internal CanSetGCLatencyMode()
        {
        }

        /// <summary>
        /// Decides whether a latency mode can be chosen. It says no to the current mode, to
        /// LowLatency when the process uses server GC, and to NoGCRegion. For example, with the
        /// current mode Interactive, LowLatency is allowed under workstation GC but not under
        /// server GC.
        /// </summary>
        public override bool Invoke(GCLatencyMode newMode)
        {
            // Picking the mode already in force would change nothing, so it is refused.
            if (newMode != GCSettings.LatencyMode)
            {
                bool flag = newMode == GCLatencyMode.LowLatency;
                bool flag2;

                if (!flag)
                {
                    flag2 = true;
                }
                else
                {
                    // flag2 is false only for LowLatency under server GC. Every other mode passes
                    // this check.
                    flag2 = !GCSettings.IsServerGC;
                }

                if (flag2)
                {
                    // NoGCRegion is refused even when the other checks pass.
                    return !(newMode == GCLatencyMode.NoGCRegion);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    internal sealed partial class SetGCLatencyModeHandler : FSharpFunc<GCLatencyMode, Unit>
    {
        public MainWindowViewModel @this;

        public override Unit Invoke(GCLatencyMode newMode)
        {
            // The old mode is read first so the log can show both modes and the change can be
            // checked.
            GCLatencyMode latencyMode = GCSettings.LatencyMode;

            GCSettings.LatencyMode = newMode;

            // The mode is read back rather than assumed. Only when the runtime reports a different
            // mode is the change logged and the property notified; otherwise the call has no
            // visible effect.
            if (GCSettings.LatencyMode != latencyMode)
            {
                @this.logger.Information("Changed GC latency mode from {oldMode} to {newMode}", latencyMode, newMode);

                // Raises a change for the SetGCLatencyModeCommand property, so bindings to it read
                // it again now that the current mode is different.
                @this.OnPropertyChanged("SetGCLatencyModeCommand");

                return null;
            }
            else
            {
                return null;
            }
        }
    }

    [Serializable]
    internal sealed class ShowNotificationsFromRecentItemHandler : FSharpFunc<string, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal ShowNotificationsFromRecentItemHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(string sample)
        {
            // String.Equals(string, string) is an ordinal, case-sensitive match. A null sample, or
            // any other text, takes the content-dialog branch.
            if (String.Equals(sample, "LongDetail"))
            {
                // The third argument is a very long path: "vallavan" repeated 400 times gives
                // 3,200 characters, between a UNC host prefix and the workspace file name.
                @_.dialogService.InformationDialog(
                    "Workspace no longer exists",
                    "workspace.code-workspace has been moved or deleted, so it will be removed from your recent items.",
                    Path.Combine("\\\\host.example\\", StringModule.Replicate(400, "vallavan"), "workspace.code-workspace")
                );

                return null;
            }
            else
            {
                // Shows a three-button dialog with Primary as the default button. The chosen
                // answer is only logged.
                var _answer = @_.dialogService.ContentDialog(
                    "Save your work?",
                    "Lorem ipsum dolor sit amet, adipisicing elit.",
                    null,
                    "Save",
                    "Don't Save",
                    "Cancel",
                    ContentDialogButton.Primary
                );

                @_.logger.Information("Content dialog answered {answer}", _answer);

                return null;
            }
        }
    }

    [Serializable]
    internal sealed class AdjustWindowsSettingsHandler : FSharpFunc<Object, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal AdjustWindowsSettingsHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(Object arg)
        {
            // If TryShowWindow returns true, nothing more is done and no second window is made.
            // Otherwise a new window is built below.
            if (WindowsAdjustmentViewModel.TryShowWindow())
            {
                return null;
            }
            else
            {
                // Every newly made window gets its own view model, built with a null argument.
                var vm = new WindowsAdjustmentViewModel(null);

                var window = @_.context.WindowService.GetWindow(PrismWindowKind.WindowsAdjustment);

                // Topmost and DataContext are both set before Show, so the window first appears
                // above others and already bound.
                window.Topmost = true;

                window.DataContext = vm;

                window.Show();

                return null;
            }
        }
    }

    [Serializable]
    internal sealed class AskTelemetryConsentHandler : FSharpFunc<Object, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal AskTelemetryConsentHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(Object arg)
        {
            // Passes the context's dialog service and the settings singleton, so the consent
            // dialog works on the shared settings.
            TelemetryConsentDialog.Ask(@_.context.DialogService, PrismSettings.Instance);

            return null;
        }
    }

    [Serializable]
    internal sealed class SwitchApplicationThemeModeHandler : FSharpFunc<ThemeMode, Unit>
    {
        internal static readonly SwitchApplicationThemeModeHandler Instance = new();

        [DebuggerNonUserCode]
        internal SwitchApplicationThemeModeHandler()
        {
        }

        public override Unit Invoke(ThemeMode themeMode)
        {
            // Sets the theme on the current Application, so it changes the whole app and not one
            // window.
            System.Windows.Application.Current.ThemeMode = themeMode;

            return null;
        }
    }

    [Serializable]
    internal sealed class ShutdownHandler : FSharpFunc<Object, Unit>
    {
        public MainWindowViewModel @_;

        [DebuggerNonUserCode]
        internal ShutdownHandler(MainWindowViewModel @_)
        {
            this.@_ = @_;
        }

        public override Unit Invoke(Object arg)
        {
            // Asks the context to shut down, with the option set to Some true.
            @_.context.Shutdown(FSharpOption<bool>.Some(true));

            return null;
        }
    }

    [Serializable]
    internal sealed class ResetAllowTelemetryHandler : FSharpFunc<Object, Unit>
    {
        internal static readonly ResetAllowTelemetryHandler Instance = new();

        [DebuggerNonUserCode]
        internal ResetAllowTelemetryHandler()
        {
        }

        public override Unit Invoke(Object arg)
        {
            // Clears the flag, then calls Save so the reset is kept beyond this session.
            PrismSettings.Instance.HasUserDecidedAllowTelemetry = false;

            PrismSettings.Instance.Save();

            return null;
        }
    }

    [Serializable]
    internal sealed class ResetInitialTelemetryPingHandler : FSharpFunc<Object, Unit>
    {
        internal static readonly ResetInitialTelemetryPingHandler Instance = new();

        [DebuggerNonUserCode]
        internal ResetInitialTelemetryPingHandler()
        {
        }

        public override Unit Invoke(Object arg)
        {
            // Clears the flag, then calls Save so the reset is kept beyond this session.
            PrismSettings.Instance.IsInitialTelemetryPingSent = false;

            PrismSettings.Instance.Save();

            return null;
        }
    }

    [Serializable]
    internal sealed class ResetHasShownDocumentationTipHandler : FSharpFunc<Object, Unit>
    {
        internal static readonly ResetHasShownDocumentationTipHandler Instance = new();

        [DebuggerNonUserCode]
        internal ResetHasShownDocumentationTipHandler()
        {
        }

        public override Unit Invoke(Object arg)
        {
            // Clears the flag, then calls Save so the reset is kept beyond this session.
            PrismSettings.Instance.HasShownDocumentationTip = false;

            PrismSettings.Instance.Save();

            return null;
        }
    }

    [Serializable]
    internal sealed class ResetCheckForMsiHandler : FSharpFunc<Object, Unit>
    {
        internal static readonly ResetCheckForMsiHandler Instance = new();

        [DebuggerNonUserCode]
        internal ResetCheckForMsiHandler()
        {
        }

        public override Unit Invoke(Object arg)
        {
            // Clears the flag, then calls Save so the reset is kept beyond this session.
            PrismSettings.Instance.HasCheckedForMsi = false;

            PrismSettings.Instance.Save();

            return null;
        }
    }

    [Serializable]
    internal sealed class ThrowExceptionHandler : FSharpFunc<Object, Unit>
    {
        internal static readonly ThrowExceptionHandler Instance = new();

        [DebuggerNonUserCode]
        internal ThrowExceptionHandler()
        {
        }

        public override Unit Invoke(Object arg)
        {
            // Always throws and never returns normally. It exists so the app's exception handling
            // can be tested.
            throw new ExceptionHandlingTestException("Error handling test via developer command");
        }
    }

    [Serializable]
    internal sealed class DiscoveredModuleKindSelector : FSharpFunc<DiscoveredModuleViewModel, string>
    {
        internal static readonly DiscoveredModuleKindSelector Instance = new();

        [DebuggerNonUserCode]
        internal DiscoveredModuleKindSelector()
        {
        }

        public override string Invoke(DiscoveredModuleViewModel module)
        {
            // Returns the same text, "Kind", for every module, whatever its contents.
            return "Kind";
        }
    }

    [Serializable]
    internal sealed partial class DiscoveredModuleSelector : FSharpFunc<DiscoveredModuleViewModel, string>
    {
        [DebuggerNonUserCode]
        internal DiscoveredModuleSelector()
        {
        }
    }
}
