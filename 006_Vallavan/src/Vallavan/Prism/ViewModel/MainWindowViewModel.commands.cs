/*
 * Exposes the main window's menu and toolbar actions as relay commands that forward to the service
 * context, to SharedNavigation pages and to WindowManager. Each command pairs an execute closure
 * with, for some, a can-execute test that reads the current licence status, the open workspaces or
 * the recent items. Most bodies are a single call into the context. The dialog commands build
 * options and then either enqueue a dialog or show one and act on its result. The developer
 * commands for garbage collection and resource metrics report through the real-time task queue and
 * the status line.
 */
#pragma warning disable WPF0001
// The other version of the main window's commands: bodies written against service members that
// stand nowhere in IPrismService/PrismService (SharedNavigation pages, WindowManager.Instance,
// context.*Command methods, Task-returning async commands). The built version takes the closures
// in h.ae (h.ae.cs dev..OpenReleaseNotes, Container.cs); this file stays out of the build (OtherVersions).
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism;
using Serilog;

using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.License;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services;
using Vallavan.Workspace;
using Vallavan.Services.FeatureTelemetry;

public sealed partial class MainWindowViewModel
{
    /// <summary>
    /// Each read of this property builds a new command object, as do all the command properties
    /// below. With an invalid licence, the release page opens first, marked as informed by Prism
    /// for telemetry. Revalidation then runs whatever the status, so an unlicensed or valid state
    /// goes straight to it.
    /// </summary>
    public IRelayCommand<object> ActivateLicenseCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    if (context.LicenseStatus.HasInvalidLicense)
                    {
                        SharedNavigation.Instance.OpenReleasePage(suffix: null, telemetry: TelemetryArgumentsViewModel.InformedByPrism);
                    }

                    this.context.RevalidateLicense();
                })
            );
        }
    }

    /// <summary>
    /// Opens the trial licence page with no suffix; the can-execute test below decides whether the
    /// entry is live.
    /// </summary>
    public IRelayCommand<object> RequestTrialLicenseCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    SharedNavigation.Instance.OpenTrialLicensePage(suffix: null, telemetry: TelemetryArgumentsViewModel.InformedByPrism);
                }),
                canExecute: FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ =>
                {
                    // True only for no licence, an invalid licence, or a trial that has expired. A
                    // valid full licence or a trial still running gives false, so a new trial
                    // cannot be asked for while one is current.
                    return(this.context.LicenseStatus switch
                        {
                            PrismLicenseStatus.Unlicensed => true,
                            {HasInvalidLicense:true}
                                or {IsTrial: true, IsExpired: true} => true,
                            _ => false
                        });
                }))
            );
        }
    }

    public IRelayCommand<object> ExitApplicationCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => WindowManager.Instance.ShutdownApplication(ShutdownReason.UserRequested))
            );
        }
    }

    /// <summary>
    /// Does the same as ExitApplicationCommand: both shut the application down with the
    /// UserRequested reason.
    /// </summary>
    public IRelayCommand<object> CloseApplicationCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    WindowManager.Instance.ShutdownApplication(ShutdownReason.UserRequested);
                })
            );
        }
    }

    /// <summary>
    /// Minimizes through WindowManager, with no window argument.
    /// </summary>
    public IRelayCommand<object> MinimizeWindowCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    WindowManager.Instance.MinimizeApplication();
                })
            );
        }
    }

    /// <summary>
    /// Opens the documentation through the context; no can-execute test is passed.
    /// </summary>
    public IRelayCommand<object> BrowseLearnCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.OpenDocumentation())
            );
        }
    }

    public IRelayCommand<object> BrowseReleaseNotesCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => SharedNavigation.Instance.OpenReleasePage(prismVersion: this.ProductUpdate.EffectiveVersion.ToString()))
            );
        }
    }

    public IRelayCommand<object> BrowsePrivacyPolicyCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // The privacy policy and help commands pass the same effective version; the
                    // privacy page also gets the informed-by-Prism telemetry marker.
                    SharedNavigation.Instance.OpenPrivacyPolicyPage(
                        prismVersion: this.ProductUpdate.EffectiveVersion.ToString(),
                        telemetry: TelemetryArgumentsViewModel.InformedByPrism);
                })
            );
        }
    }

    public IRelayCommand<object> FeedbackDialogCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => SharedNavigation.Instance.OpenHelpPage(prismVersion: this.ProductUpdate.EffectiveVersion.ToString()))
            );
        }
    }

    public IRelayCommand<object> OpenWorkspaceFileDialogCommand
    {
        get
        {
            return  Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // Pairs of label and pattern are joined by '|' in the file dialog filter
                    // format; the first pair is the default, and the last admits any file.
                    const string filter =
                        "Electronic workspace file (*.worksp)|*.worksp" +
                        "|XML Document (*.xml)|*.xml" +
                        "|All files (*.*)|*.*";

                    var options = new OpenFileDialogOptions(filter, "Electronic workspace file", true);
                    // Opening is handed to the dialog service's queue; its returned value is
                    // discarded and nothing runs here after it.
                    _ = this.context.DialogService.EnqueueOpenFilesDialog(options);
                })
            );
        }
    }

    public IRelayCommand<object> OpenWorkspaceDialogCommand
    {
        get
        {
            return  Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    const string title = "Choose path";

                    // The workspace browser is enqueued the same way as the file dialog above,
                    // with its title and the same true flag.
                    var options = new OpenWorkspaceBrowserDialogOptions(title, true);
                    _ = this.context.DialogService.EnqueueOpenWorkspaceDialog(options);
                })
            );
        }
    }

    public IRelayCommand<object> OpenPackageFileDialogCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    const string title = "Choose package";
                    const string? expression = null;
                    // The default path points into the local app cache of symbol packages; the
                    // null expression is used for that lookup and again as the dialog's filter.
                    var defaultPath = this.context.GetDefaultPathTo(
                        targetDirectory: PackageRootPath.LocalAppCacheSymbolPackages,
                        expression: expression);

                    var options = new OpenFileDialogOptions(
                        defaultPath: defaultPath,
                        filter: expression,
                        title: title,
                        multiSelect: false);

                    // Unlike the two commands above, this call returns the chosen paths directly
                    // rather than enqueuing a dialog.
                    var result = this.context.DialogService.OpenFilesDialog(options);

                    // The list pattern matches exactly one element; any other count, including
                    // none after cancelling, starts nothing.
                    if(result is [var path])
                    {
                        this.context.TryBeginResolvePackageCommand(path);
                    }
                })
            );
        }
    }

    public IAsyncRelayCommand<object> OpenServiceDialogCommand
    {
        get
        {
            return Command.Async<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    var folderBrowserDialog = new NativeOpenFolderBrowserDialog
                    {
                        Title = "Select Folder",
                        InitialFolder = null
                    };

                    // The dialog is shown modally with the main window as owner, and ShowDialog
                    // gives a nullable bool.
                    var result = this.context.MainWindow.ShowDialog(
                        owner: this.context.MainWindow,
                        ownerKind: PrismDialogOwnerKind.MainWindow,
                        modal: true,
                        dialog: folderBrowserDialog
                        );

                    // Only an explicit true sets the working directory; false or null leave it
                    // unchanged.
                    if(result.HasValue && result.Value)
                    {
                        var request = new SetWorkingDirectoryRequest(
                            referrer:folderBrowserDialog.FolderName,
                            cancel:FSharpOption<CancellationToken>.None);

                        // The request carries the chosen folder as referrer and no cancellation
                        // token; its result is awaited but discarded.
                        _ = await this.context.SetWorkingDirectory(request);
                    }

                    // F# represents unit as null, so null! completes the Task<Unit> the command
                    // expects.
                    return (null!);
                })
            );
        }
    }

    public IRelayCommand<object> ExploreEnvironmentCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // The organization's local app data path is resolved from the context and
                    // passed to OpenProcessAsync.
                    var path = global::Vallavan.Prism.ViewModel.Prism.PrismOrganization.LocalAppDataPath(this.context);
                    this.context.DialogService.OpenProcessAsync(path);
                })
            );
        }
    }

    /// <summary>
    /// The three log commands here forward straight to the dialog service: the log file, the
    /// in-memory log, and the in-memory log since an event.
    /// </summary>
    public IRelayCommand<object> OpenLogCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.DialogService.OpenLogCommand();
                })
            );
        }
    }

    public IRelayCommand<object> OpenInMemoryLogCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.DialogService.OpenInMemoryLogCommand();
                })
            );
        }
    }

    public IRelayCommand<object> OpenInMemoryLogSinceEventCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.DialogService.OpenInMemoryLogSinceEventCommand();
                })
            );
        }
    }

    /// <summary>
    /// From here to the licence texts, each command forwards to one context method, with no
    /// parameter and no can-execute test.
    /// </summary>
    public IRelayCommand<object> VersionCheckCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.VersionCheckCommand())
            );
        }
    }

    public IRelayCommand<object> WipeLogFileCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.WipeLogFileCommand();
                })
            );
        }
    }

    public IRelayCommand<object> ShowLogDirectoryCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.ShowLogDirectoryCommand();
                })
            );
        }
    }

    /// <summary>
    /// The context method here is named PowershellExclusionCommand, without the Add.
    /// </summary>
    public IRelayCommand<object> AddPowershellExclusionCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.PowershellExclusionCommand();
                })
            );
        }
    }

    public IRelayCommand<object> TermsAndConditionsCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.TermsAndConditionsCommand();
                })
            );
        }
    }

    public IRelayCommand<object> ThirdPartyLicensesCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    this.context.ThirdPartyLicensesCommand();
                })
            );
        }
    }

    public IRelayCommand<object> OpenJdkLicensesCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.OpenJdkLicensesCommand())
            );
        }
    }

    public IRelayCommand<object> OpenJdkSourceDistributionOfferCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.OpenJdkSourceDistributionOfferCommand())
            );
        }
    }

    public IRelayCommand<object> SetLogLevelCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(item => this.context.SetLogLevelCommand(item)),
                canExecute: FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(item => this.context.SetLogLevelCommand(level: null, query: item)))
            );
        }
    }

    public IAsyncRelayCommand<object> CloseOpenWorkspacesCommand
    {
        get
        {
            return Command.Async<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(_ => this.context.CloseAllWorkspaces()),
                canExecute: FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.OpenWorkspaces.Count > 0))
            );
        }
    }

    public IRelayCommand<object> ProductReleaseNotesCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(_ => SharedNavigation.Instance.OpenReleasePage(suffix: null, telemetry: TelemetryArgumentsViewModel.InformedByPrism)),
                canExecute: FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.context.ProductVersionStatus is not UpToDate))
            );
        }
    }

    public IRelayCommand<object> OpenRecentItemCommand
    {
        get
        {
            return Command.Sync<object>
            (
                execute: FuncConvert.FromAction<object>(parameter => this.context.OpenRecentItemCommand(parameter)),
                canExecute: FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => this.RecentItems.IsEnabled))
            );
        }
    }

    /// <summary>
    /// Built with Command.DeveloperAsync, unlike the user-facing commands above.
    /// </summary>
    public IAsyncRelayCommand<object> GarbageCollectCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    // GetTotalMemory(true) lets a collection run before it reads. Dividing bytes
                    // by 1,000,000 gives MB, so 250,000,000 bytes reads as 250.
                    var memPre = System.GC.GetTotalMemory(true) / 1000000.0;
                    var t0 = DateTime.Now;
                    var message = $"Metrics: Forcing garbage collection, total physical memory held before garbage collection is {memPre} MB.";
                    // The message goes to the real-time queue as a notification after 100 ms, and
                    // to the status line. The 100 ms await that follows gives both a chance to run
                    // before the blocking collection below.
                    this.context.TaskQueueFactory.NewRealTime.AddWork(
                        name: $"{nameof(MainWindowViewModel)}: {message}",
                        executionDelay: TimeSpan.FromMilliseconds(100),
                        fun: async _ => TaskQueue.notifyInfo(message)
                        );

                    this.context.StatusInlet(message, true);
                    await Task.Delay(millisecondsDelay: 100);

                    // Collect, then wait for pending finalizers and the full collection before the
                    // after figure is read.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.WaitForFullGCComplete();

                    // GetTotalMemory(false) reads without forcing another collection; with 250 MB
                    // before and 180 MB after, the message reports 70 MB freed. The elapsed time
                    // runs from just after the first reading, so it includes the 100 ms delay.
                    var memPost = System.GC.GetTotalMemory(false) / 1000000.0;
                    var t1 = DateTime.Now;
                    var dt = (t1 - t0).TotalSeconds;

                    var message2 = $"Metrics: Memory humps off at {memPost} MB, freeing {memPre - memPost} MB. Garbage colleciton was completed in {dt} s";

                    this.context.TaskQueueFactory.NewRealTime.AddWork(
                        name: $"{nameof(MainWindowViewModel)}: {message2}",
                        executionDelay: TimeSpan.FromMilliseconds(100),
                        fun: async _ => TaskQueue.notifyInfo(message2)
                        );

                    // The closing message reaches the queue and the status line like the first,
                    // without the second StatusInlet argument.
                    this.context.StatusInlet(message2);

                    return (null!);
                })
            );
        }
    }

    public IAsyncRelayCommand<object> LogResourceMetricsSnapshotCommand
    {
        get
        {
            return Command.DeveloperAsync<object>
            (
                execute: FuncConvert.FromFunc<object, Task<Unit>>(async _ =>
                {
                    // UsagePhysical is formatted through its ToString into the message, which is
                    // reported the same two ways as the collection messages, with the same 100 ms
                    // delays.
                    var message = $"Metrics snapshot of physical resource usage: {this.UsagePhysical}.";
                    this.context.TaskQueueFactory.NewRealTime.AddWork(
                        name: $"{nameof(MainWindowViewModel)}: {message}",
                        executionDelay: TimeSpan.FromMilliseconds(100),
                        fun: async _ => TaskQueue.notifyInfo(message)
                        );

                    this.context.StatusInlet(message, true);
                    await Task.Delay(millisecondsDelay: 100);

                    return (null!);
                })
            );
        }
    }

    public IRelayCommand<object> ExceptionCommand
    {
        get
        {
            // Calls the context's exception command; built with Command.Developer.
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ => this.context.ExceptionCommand())
            );
        }
    }

    public IRelayCommand<object> PartitionSymbolReferenceFileCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    var fileName = "symbolreference-partitioned.json";
                    var dialogTitle = "Save partitioned symbol reference file";

                    global::Microsoft.Win32.SaveFileDialog saveFileDialog = new()
                    {
                        Filter = "Symbol reference document |*.json",
                        FileName = fileName,
                        Title = dialogTitle
                    };

                    // ShowDialog gives a nullable bool; anything but true ends the command before
                    // any file is opened.
                    var modalTask = saveFileDialog.ShowDialog(owner: this.context.MainWindow);
                    if(modalTask is not true)
                    {
                        return;
                    }

                    var stream = File.OpenRead(saveFileDialog.FileName);
                    var outputStream = File.Create(saveFileDialog.FileName);

                    // The partitioning runs as work on the real-time queue, under names for its
                    // running, cancelled and partial states. The command returns once the work is
                    // added, and the partitioner's result is discarded.
                    var queue = this.context.TaskQueueFactory.NewRealTime;
                    queue.AddWork(
                        name: $"{nameof(MainWindowViewModel)}: Partitioning symbol references",
                        canceledName: $"{nameof(MainWindowViewModel)}: Canceled partitioning symbol references",
                        priorName: $"{nameof(MainWindowViewModel)}: Partitioning symbol references (partial)",
                        fun: async ct =>
                        {
                            _ = await AppInstance.getSymbolReferencePartitioner(outputStream).Invoke(stream);
                        });
                })
            );
        }
    }
    public IRelayCommand<object> OpenIconDesignWindowCommand
    {
        get
        {
            return Command.Developer<object>
            (
                execute: FuncConvert.FromAction<object>(_ =>
                {
                    // Opens the icon design window, handing it the whole context.
                    global::Vallavan.Prism.ViewModel.Controls.Icons.PanazoomCanvasWindow.Enact(context);
                })
            );
        }
    }
}
