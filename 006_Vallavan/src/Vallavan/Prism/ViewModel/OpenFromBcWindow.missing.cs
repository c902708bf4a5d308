/*
 * Handles what follows a sign-in to a service, and supplies the constructors for the closures the
 * open-from-service window uses. For the window, AfterSignIn takes the sign-in's optional result:
 * none stops, an error shows a notification with a troubleshooting link, and credentials start a
 * symbol download into the form's folder. After the download it switches to the UI thread to
 * record the result. For a recent workspace, ToConnectResult turns the same input into an Ok or
 * Error result and downloads again only while the workspace's own source is still in the shared
 * cell. The remaining constructors only store the values their closures capture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.Identity.Client;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;
using IOPath = System.IO.Path;
using AuthType = Vallavan.Prism.BcService.BcServiceInfo.AuthType;
using BasicCredentials = Vallavan.Prism.BcService.BcCredentialManager.BasicCredentials;
using CredentialIdentifier = Vallavan.Prism.BcService.BcServiceInfo.CredentialIdentifier;
using CloudServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.CloudServiceInfo;
using CosmoAlpacaServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.CosmoAlpacaServiceInfo;
using Credentials = Vallavan.Prism.BcService.BcServiceInfo.Credentials;
using EndPointInfo = Vallavan.Prism.BcService.BcServiceInfo.EndPointInfo;
using OnPremServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.OnPremServiceInfo;
using ServiceEndPoint = Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint;
using ServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;

namespace Vallavan.Prism.ViewModel
{
  using MapConnectToServiceError = ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError;

  // The open-from-service module's pieces its other file leaves out: the closures' constructors, the
  // steps after a sign-in (the download into the chosen folder, and a recent service workspace's
  // re-download) and the functions under the names the recent items call them by.
  public static partial class OpenFromServiceWindowViewModelMapExtensions
  {
    /// <summary>Whether a recent service workspace is downloaded again before it opens (ShouldRedownload).</summary>
    public static bool DefaultReDownload(IPrismService prism) => ShouldRedownload(prism);

    /// <summary>Signs in to the workspace's service and downloads its symbols again (ConnectWorkspaceAsync).</summary>
    public static FSharpAsync<FSharpResult<Unit, Unit>> OpenFromServiceAsync(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo) =>
      ConnectWorkspaceAsync(prism, new FSharpRef<WorkspaceSourceRef>(sourceRef), serviceInfo);

    /// <summary>
    /// After the window's sign-in: with credentials, the symbols are downloaded into the folder the
    /// form names, and the result is recorded and the window closed once that succeeded; a failed
    /// sign-in is shown with the troubleshooting link; none (the sign-in was left) does nothing.
    /// </summary>
    [Serializable]
    internal sealed class AfterSignIn : FSharpFunc<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>, FSharpAsync<Unit>>
    {
      /// <summary>
      /// The window's view model: its Notifications receive the error messages, and its
      /// DownloadPath and FolderName give the download's target folder.
      /// </summary>
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      /// <summary>
      /// Used to build troubleshooting links and to download the symbol files.
      /// </summary>
      public IPrismService prism;

      /// <summary>
      /// The service the credentials were obtained for; it is passed to the download and to
      /// CompleteDownload.
      /// </summary>
      public ServiceInfo serviceInfo;

      /// <summary>
      /// DebuggerNonUserCode makes the debugger step over this constructor, which only stores the
      /// three captured values.
      /// </summary>
      [DebuggerNonUserCode]
      internal AfterSignIn(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, ServiceInfo serviceInfo)
      {
        this.@this = @this;
        this.prism = prism;
        this.serviceInfo = serviceInfo;
      }

      public override FSharpAsync<Unit> Invoke(FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>> connected)
      {
        // An F# None option is null in .NET, so a null argument means the sign-in gave no result,
        // and the computation finishes without doing anything.
        if (connected == null)
        {
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        // Value is read only after the null check above, since None has no Value.
        FSharpResult<Credentials, MapConnectToServiceError> result = connected.Value;
        if (result.IsError)
        {
          // The notification's extra element is a troubleshooting link built from the connection
          // error's message; no download is attempted.
          NotificationViewModelMapExtensions.ErrorTrace(this.@this.Notifications, "Unable to connect", null, FSharpOption<UIElement>.Some(CreateTroubleshootLink(this.prism, result.ErrorValue.ErrorMessage())), null, null, null, null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        // ResultValue is read only on the Ok branch; the same credentials go to the download and
        // to CompleteDownload.
        Credentials credentials = result.ResultValue;
        // The target is DownloadPath joined with FolderName by Path.Combine; for example,
        // "symbols" and "app" give "symbols\app" on Windows. If FolderName is rooted, Path.Combine
        // returns it alone.
        FilePath destinationPath = FilePath.New(new string[] { IOPath.Combine(this.@this.DownloadPath, this.@this.FolderName) });
        FSharpAsync<FSharpResult<Unit, Unit>> download = this.prism.DownloadSymbolFilesAsync(WorkspaceSourceRef.NewDirectory(destinationPath), this.serviceInfo, credentials);
        // These two fields are copied to locals so that the lambda below captures the values
        // rather than reading the closure's fields later.
        var @this = this.@this;
        var serviceInfo = this.serviceInfo;
        // Bind starts the download and runs the lambda only with its finished result, so nothing
        // below runs until the download has succeeded or failed.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(download, FSharpFunc<FSharpResult<Unit, Unit>, FSharpAsync<Unit>>.FromConverter(downloaded =>
        {
          if (downloaded.IsError)
          {
            // A failed download shows a fixed message with the troubleshooting link and returns
            // without building CompleteDownload, so the window is not closed here.
            NotificationViewModelMapExtensions.ErrorTrace(@this.Notifications, "Download failed", null, FSharpOption<UIElement>.Some(CreateTroubleshootLink(this.prism, "The symbol files could not be downloaded from the service.")), null, null, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }

          // The result is recorded and the window closed on the UI thread.
          FSharpAsync<Unit> complete = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CompleteDownload { @this = @this, serviceInfo = serviceInfo, credentials = credentials, destinationPath = destinationPath });
          // Delay above keeps CompleteDownload from running when it is created; it is handed on as
          // the continuation that follows the switch to the UI thread.
          return AsyncPrimitives.MakeAsync<Unit>(new DownloadSequence(UIThreadExtensions.switchToUI(), new DownloadContinuation(complete)));
        }));
      }
    }

    /// <summary>
    /// After a recent service workspace's sign-in: with the stored identifier's credentials, its
    /// symbols are downloaded again into its folder; after the dialog, which has downloaded them
    /// into the folder it chose, the result is Ok; a failed sign-in is shown with the
    /// troubleshooting link; none (the dialog was closed) is an error, and nothing opens.
    /// </summary>
    internal sealed partial class ToConnectResult
    {
      /// <summary>The workspace's own source, taken before the sign-in; the dialog, once it has downloaded, puts its folder in the cell instead.</summary>
      internal WorkspaceSourceRef opened;

      /// <summary>
      /// Unlike AfterSignIn, this returns a Result, so the caller can tell whether the recent
      /// workspace may open.
      /// </summary>
      public override FSharpAsync<FSharpResult<Unit, Unit>> Invoke(FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>> connected)
      {
        if (connected == null)
        {
          // Unit is null when seen from C#, so this is F#'s Error () with no payload.
          return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new ReturnError(FSharpResult<Unit, Unit>.NewError(null)));
        }

        FSharpResult<Credentials, MapConnectToServiceError> result = connected.Value;
        if (result.IsError)
        {
          // Same notification as the window's failed sign-in, but sent to the service context's
          // Notifications.
          NotificationViewModelMapExtensions.ErrorTrace(this.context.Notifications, "Unable to connect", null, FSharpOption<UIElement>.Some(CreateTroubleshootLink(this.context, result.ErrorValue.ErrorMessage())), null, null, null, null);
          return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new ReturnError(FSharpResult<Unit, Unit>.NewError(null)));
        }

        // The dialog has downloaded already: only the stored identifier's sign-in downloads here.
        if (!ReferenceEquals(this.sourceRef.contents, this.opened))
        {
          // The test above compares references, so a WorkspaceSourceRef that equals opened but is
          // a different object still counts as the dialog's folder and skips the download here.
          return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new ReturnOk(FSharpResult<Unit, Unit>.NewOk(null)));
        }

        // The source and the service info are both read from ref cells at this point, so the
        // values the cells hold now are used, not those held at construction.
        FSharpAsync<FSharpResult<Unit, Unit>> download = this.context.DownloadSymbolFilesAsync(this.sourceRef.contents, this.serviceInfo.contents, result.ResultValue);
        return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new BindPassResult(download));
      }
    }

    /// <summary>The troubleshooting link opens the session's log.</summary>
    internal sealed partial class OpenSessionLogFromLink
    {
      /// <summary>
      /// The parameter is ignored; null is F#'s unit value and the only result.
      /// </summary>
      public override Unit Invoke(object parameter)
      {
        this.context.LogService.OpenLog();
        return null;
      }
    }

    internal sealed partial class OpenSessionLogFromText
    {
      /// <summary>
      /// Same as the link's handler: the log opens whatever the parameter is.
      /// </summary>
      public override Unit Invoke(object parameter)
      {
        this.context.LogService.OpenLog();
        return null;
      }
    }

    internal sealed partial class ApplyParsedConnection
    {
      [DebuggerNonUserCode]
      internal ApplyParsedConnection(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, string connectionString)
      {
        this.@this = @this;
        this.connectionString = connectionString;
      }
    }

    internal sealed partial class BindConnectionHint
    {
      [DebuggerNonUserCode]
      internal BindConnectionHint(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, string connectionString, FSharpAsync<bool> computation)
      {
        this.@this = @this;
        this.connectionString = connectionString;
        this.computation = computation;
      }
    }

    internal sealed partial class LoadConnectionString
    {
      [DebuggerNonUserCode]
      internal LoadConnectionString(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, string connectionString)
      {
        this.@this = @this;
        this.prism = prism;
        this.connectionString = connectionString;
      }
    }

    internal sealed partial class NotifyApplicationUri
    {
      [DebuggerNonUserCode]
      internal NotifyApplicationUri(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this)
      {
        this.@this = @this;
      }
    }

    internal sealed partial class ResetDownloadPath
    {
      [DebuggerNonUserCode]
      internal ResetDownloadPath(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this)
      {
        this.@this = @this;
      }
    }

    internal sealed partial class ApplyServiceInfo
    {
      [DebuggerNonUserCode]
      internal ApplyServiceInfo(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, ServiceInfo serviceInfo, FilePath path)
      {
        this.@this = @this;
        this.serviceInfo = serviceInfo;
        this.path = path;
      }
    }

    internal sealed partial class BindApplyServiceInfo
    {
      [DebuggerNonUserCode]
      internal BindApplyServiceInfo(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, ServiceInfo serviceInfo, FilePath path, FSharpAsync<Unit> computation)
      {
        this.@this = @this;
        this.serviceInfo = serviceInfo;
        this.path = path;
        this.computation = computation;
      }
    }

    internal sealed partial class LoadServiceInfo
    {
      /// <summary>
      /// Captures the prism service as well as the view model, service info and path;
      /// ApplyServiceInfo and BindApplyServiceInfo keep the same values without the service.
      /// </summary>
      [DebuggerNonUserCode]
      internal LoadServiceInfo(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, ServiceInfo serviceInfo, FilePath path)
      {
        this.@this = @this;
        this.prism = prism;
        this.serviceInfo = serviceInfo;
        this.path = path;
      }
    }

    internal sealed partial class SetDownloadPathFromParent
    {
      [DebuggerNonUserCode]
      internal SetDownloadPathFromParent(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, FilePath path)
      {
        this.@this = @this;
        this.path = path;
      }
    }

    internal sealed partial class Download
    {
      [DebuggerNonUserCode]
      internal Download(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism)
      {
        this.@this = @this;
        this.prism = prism;
      }
    }

    internal sealed partial class BindDownloadCredentials
    {
      /// <summary>
      /// The awaited computation yields the same optional sign-in result type that AfterSignIn
      /// takes.
      /// </summary>
      [DebuggerNonUserCode]
      internal BindDownloadCredentials(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, ServiceInfo serviceInfo, FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> computation)
      {
        this.@this = @this;
        this.prism = prism;
        this.serviceInfo = serviceInfo;
        this.computation = computation;
      }
    }

    internal sealed partial class OpenFromService
    {
      /// <summary>
      /// viewModel is a ref cell, so the closure reads whichever view model the cell holds when it
      /// runs, not the one present at construction.
      /// </summary>
      [DebuggerNonUserCode]
      internal OpenFromService(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
      }
    }
  }
}
