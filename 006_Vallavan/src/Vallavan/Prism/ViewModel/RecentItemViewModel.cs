/*
 * Builds recent-item view models and links their open and re-download actions to the Prism
 * service. create pairs each view model with a RecentItemService that holds the item's context,
 * source reference and path. The open context wraps an IPrismService, so that service reaches
 * notifications, the dialog service, workspace metadata and workspace opening through one
 * interface. Opening first resolves the path again, sending a notification and stopping if it no
 * longer resolves. It then loads the workspace info to choose between a plain open and a
 * service-backed open that may download symbols first.
 */
using System;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Vallavan.FileSystem;
using static Vallavan.Prism.BcService.BcServiceInfo;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Recent;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// F# API for creating <see cref="RecentItemViewModel"/> instances (prism)
/// and the bridge between the ViewModel and existing services (open, notify).
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class RecentItemViewModelModule
{
    /// <summary>
    /// The context returned here is what create expects as its first argument.
    /// </summary>
    public static IRecentItemOpenContext createOpenContext(IPrismService prism)
    {
        return new PrismRecentItemOpenContext(prism);
    }

    public static Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemViewModel create(
        IRecentItemOpenContext ctx,
        WorkspaceSourceRef sourceRef,
        AlFolderConfig workspaceConfig,
        DateTime time,
        FilePath path,
        int sortIndex,
        RecentItemPathParts pathParts,
        FSharpOption<string> contextPath)
    {
        // The view model and its service share the same context, source reference and path; the
        // dialog service also comes from that context rather than being passed in separately.
        IRecentItemService service = new RecentItemService(ctx, sourceRef, path);
        var dialog = ctx.DialogService;
        // An F# None arrives as null, so the option is unwrapped to a plain string, or null,
        // before it is handed to the view model.
        return new Vallavan.Prism.Mvvm.ViewModels.Recent.RecentItemViewModel(
            service,
            dialog,
            sourceRef,
            workspaceConfig,
            time,
            path,
            sortIndex,
            pathParts,
            contextPath is not null ? contextPath.Value : null
        );
    }

    private sealed class PrismRecentItemOpenContext : IRecentItemOpenContext
    {
        public IPrismService prism;

        public PrismRecentItemOpenContext(IPrismService prism)
        {
            this.prism = prism;
        }

        public void NotifyError(string caption, string message)
        {
            // Only the caption and message are filled in, with the remaining arguments null, and
            // the returned value is discarded.
            var _ = NotificationViewModelMapExtensions.ErrorTrace(prism.Notifications, caption, FSharpOption<string>.Some(message), null, null, null, null, null);
        }

        public IDialogService DialogService => prism.DialogService;

        public FSharpAsync<WorkspaceInfo> LoadWorkspaceInfoAsync(WorkspaceSourceRef sourceRef) =>
            prism.WorkspaceMetadataManager.LoadWorkspaceInfoAsync(sourceRef);

        public FSharpAsync<Unit> OpenWorkspaceAsync(WorkspaceSourceRef sourceRef) =>
            prism.OpenWorkspaceAsync(sourceRef, null);

        /// <summary>
        /// Delay postpones the decision until the async runs, so ShouldRedownload reads Prism's
        /// setting at start time, not when the workflow is built. A given reDownload value
        /// overrides that setting either way.
        /// </summary>
        public FSharpAsync<Unit> OpenServiceWorkspaceAsync(
            WorkspaceSourceRef sourceRef,
            ServiceInfo serviceInfo,
            FSharpOption<bool> reDownload) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            {
                bool downloadIt = reDownload is not null
                    ? reDownload.Value
                    : OpenFromServiceWindowViewModelMapExtensions.ShouldRedownload(prism);
                if (!downloadIt)
                {
                    return prism.OpenWorkspaceAsync(sourceRef, null);
                }

                // ConnectWorkspaceAsync gets a mutable ref seeded with the original source
                // reference, and the later open reads the ref's contents, not sourceRef.
                var downloaded = new FSharpRef<WorkspaceSourceRef>(sourceRef);
                FSharpAsync<FSharpResult<Unit, Unit>> workflow =
                    OpenFromServiceWindowViewModelMapExtensions.ConnectWorkspaceAsync(prism, downloaded, serviceInfo);

                // The workspace is opened only when the server fetch succeeds, from the folder the
                // symbols went to; on error the workflow completes with no result and nothing is opened.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(workflow, FSharpFunc<FSharpResult<Unit, Unit>, FSharpAsync<Unit>>.FromConverter(_arg1 =>
                    !_arg1.IsError
                        ? prism.OpenWorkspaceAsync(downloaded.contents, null)
                        : ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));
            }));
    }

    private sealed class RecentItemService : IRecentItemService
    {
        public IRecentItemOpenContext ctx;
        public WorkspaceSourceRef sourceRef;
        public FilePath path;

        public RecentItemService(IRecentItemOpenContext ctx, WorkspaceSourceRef sourceRef, FilePath path)
        {
            this.ctx = ctx;
            this.sourceRef = sourceRef;
            this.path = path;
        }

        /// <summary>
        /// A null reDownload becomes None, which leaves the choice to Prism's re-download setting.
        /// </summary>
        async System.Threading.Tasks.Task IRecentItemService.OpenAsync(bool? reDownload)
        {
            FSharpOption<bool> reDownload0 = reDownload is not null
                ? FSharpOption<bool>.Some(reDownload.Value)
                : null;

            // The resolved value is thrown away and the stored sourceRef is used. On failure
            // tryGetSourceRef has already notified the user, so returning quietly is enough.
            if (tryGetSourceRef(path, ctx, null) is null)
            {
                return;
            }

            // The loaded info matters only for non-service references, because a Service reference
            // brings its own settings.
            WorkspaceInfo info = await FSharpAsync.StartImmediateAsTask(ctx.LoadWorkspaceInfoAsync(sourceRef), null);
            WorkspaceSourceRef.Service serviceCase = sourceRef as WorkspaceSourceRef.Service;
            // For example, a Service reference always opens through a Prism download with its own
            // service info, whatever configuration the workspace info holds.
            AlFolderConfig config = serviceCase is not null
                ? new AlFolderConfig(DownloadMethod.Prism, FSharpOption<ServiceInfo>.Some(serviceCase.serviceInfo))
                : info.AlFolderConfig;

            DownloadMethod downloadMethod = config.DownloadMethod;
            FSharpOption<ServiceInfo> serviceOption = config.ServiceInfo;
            // A Prism method without service info falls through to the plain open, as does any
            // other download method.
            if (downloadMethod.IsPrism && serviceOption is not null)
            {
                ServiceInfo serviceInfo = serviceOption.Value;
                await FSharpAsync.StartImmediateAsTask(ctx.OpenServiceWorkspaceAsync(sourceRef, serviceInfo, reDownload0), null);
            }
            else
            {
                await FSharpAsync.StartImmediateAsTask(ctx.OpenWorkspaceAsync(sourceRef), null);
            }
        }

        async System.Threading.Tasks.Task IRecentItemService.RedownloadFromVsCodeAsync()
        {
            // Only directory workspaces can re-download symbols through Visual Studio Code. An
            // unresolved path or any other kind of reference ends here, and only the unresolved
            // case has already notified the user.
            FSharpOption<WorkspaceSourceRef> maybeSourceRef = tryGetSourceRef(path, ctx, null);
            if (maybeSourceRef is null
                || maybeSourceRef.Value is not WorkspaceSourceRef.Directory directoryWorkspace)
            {
                return;
            }

            FSharpResult<Unit, VsCodeHelper.VsCodeHelperError> commandResult = VsCodeHelper.downloadSymbols(directoryWorkspace.Item.FileUri);
            if (!commandResult.IsError)
            {
                return;
            }

            VsCodeHelper.VsCodeHelperError error = commandResult.ErrorValue;
            // A launch failure ends without any notification, and only setup errors reach the
            // user.
            if (error is VsCodeHelper.VsCodeHelperError.LaunchErrorCase)
            {
                return;
            }

            // Any error other than a launch error is handled as a setup error, and its file path
            // is named in the message.
            VsCodeHelper.VsCodeHelperError.CodeCmdSetupError codeCmdSetupError = (VsCodeHelper.VsCodeHelperError.CodeCmdSetupError)error;
            string filePath = codeCmdSetupError._filePath;
            ctx.NotifyError("Visual Studio Code setup error", $"The file {filePath} does not exist. Please correct your Prism settings.");
        }
    }

    /// <summary>
    /// Turns the result of FromFilePath into an option and notifies the user on failure; the unit
    /// argument is not used. A None error value (null) gives the plain "not found" message, while a
    /// Some error value adds the unknown-file-type note.
    /// </summary>
    internal static FSharpOption<WorkspaceSourceRef> tryGetSourceRef(FilePath path, IRecentItemOpenContext ctx, Unit unitVar0)
    {
        FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> resolved = WorkspaceSourceRef.FromFilePath(path);
        if (resolved.IsError)
        {
            if (resolved.ErrorValue is null)
            {
                ctx.NotifyError("Error", $"Recent item path \"{path.Name}\" not found");
            }
            else
            {
                ctx.NotifyError("Error", $"Recent item path \"{path.Name}\" not found (unknown file type)");
            }

            return null;
        }

        return FSharpOption<WorkspaceSourceRef>.Some(resolved.ResultValue);
    }
}
