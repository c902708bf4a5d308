/*
 * Maps the open-from-service view model to and from ServiceInfo values and runs the async steps
 * behind the window that connects to a BC service and downloads symbol files into a chosen folder.
 * CreateWindowAsync builds the window, its view model and an IOpenFromService implementation that
 * share one ref cell. It then fills the Entra account list and hooks the window's Closing event to
 * a cancellation source. NextAsync either loads a typed connection string on the Connect step, or
 * checks the download folder and starts DownloadAsync. LoadAsync copies a parsed connection
 * string, or a saved ServiceInfo plus workspace path, into the view model. ConnectWorkspaceAsync
 * signs in with a stored credential identifier when there is one; otherwise it shows the same
 * window titled for re-download. Most nested classes are single steps of these async chains, each
 * holding what it needs and binding to the next step.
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

  [AutoOpen]
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class OpenFromServiceWindowViewModelMapExtensions
  {
    /// <summary>
    /// Passed with a pair of numbers to every MatchFailureException thrown in this class, so the
    /// report points at this mapping when a switch meets an enum value it has no case for.
    /// </summary>
    private const string SourceFile = "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Map.OpenFromService.fs";

    /// <summary>
    /// Builds a ServiceInfo from the fields of whichever service type is selected; fields that
    /// belong to the other types are ignored. Download calls it once, and ApplicationUri calls it
    /// twice per call and catches anything it throws, so throwing here only degrades the shown URI
    /// to a bare scheme.
    /// </summary>
    internal static ServiceInfo ToServiceInfo(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModel)
    {
      switch (viewModel.ServiceType)
      {
        case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.OnPrem:
          {
            // An empty on-prem tenant becomes None rather than Some of an empty string, so
            // OnPremServiceInfo carries a tenant only when one was typed.
            FSharpOption<string> tenant = viewModel.OnPremTenant.Length > 0 ? FSharpOption<string>.Some(viewModel.OnPremTenant) : null;
            AuthType authType;
            // Maps the view-model auth type onto the service auth type one to one; a value outside
            // the three known ones throws MatchFailureException instead of picking a default.
            switch (viewModel.AuthType)
            {
              case BcAuthType.Windows:
                authType = AuthType.Windows;
                break;
              case BcAuthType.Basic:
                authType = AuthType.Basic;
                break;
              case BcAuthType.EntraId:
                authType = AuthType.EntraId;
                break;
              default:
                throw new MatchFailureException(SourceFile, 59, 30);
            }

            // The credential identifier stored in the on-prem info is Windows regardless of
            // AuthType; Download chooses the identifier actually used for sign-in separately. Each
            // of the three endpoints gets its own port and SSL flag, always wrapped in Some, so a
            // port of 0 in the form is passed on as Some 0, not as an absent port.
            return ServiceInfo.NewOnPrem(new OnPremServiceInfo(
              viewModel.HostName,
              viewModel.Instance,
              tenant,
              CredentialIdentifier.Windows,
              authType,
              EndPointInfo.DefaultOf(ServiceEndPoint.Application, FSharpOption<ushort>.Some(viewModel.Port), FSharpOption<bool>.Some(viewModel.UseHttps)),
              EndPointInfo.DefaultOf(ServiceEndPoint.ODataServices, FSharpOption<ushort>.Some(viewModel.ODataPort), FSharpOption<bool>.Some(viewModel.ODataPortUseSslInput)),
              EndPointInfo.DefaultOf(ServiceEndPoint.DevServices, FSharpOption<ushort>.Some(viewModel.DevPort), FSharpOption<bool>.Some(viewModel.DevPortUseSslInput))));
          }
        case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.Cloud:
          // Cloud needs only environment, tenant and the selected account id; host, instance and
          // ports play no part.
          return ServiceInfo.NewCloud(new CloudServiceInfo(viewModel.Environment, viewModel.CloudTenant, viewModel.AccountId));
        case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.CosmoAlpaca:
          // Unlike on-prem, the CosmoAlpaca info carries a Basic identifier built from the
          // CosmoAlpaca user name field.
          return ServiceInfo.NewCosmoAlpaca(new CosmoAlpacaServiceInfo(viewModel.CosmoAlpacaHostName, viewModel.CosmoAlpacaContainer, viewModel.CosmoAlpacaTenant, CredentialIdentifier.NewBasic(viewModel.CosmoAlpacaUserName)));
        // Any BcServiceType outside the three handled values throws here.
        default:
          throw new MatchFailureException(SourceFile, 36, 18);
      }
    }

    /// <summary>
    /// True only when DownloadPath and FolderName are both non-empty, DownloadPath is syntactically
    /// valid and rooted, FolderName is a valid single segment, and the combined path is valid too.
    /// Example: C:\Symbols with MyApp passes; a relative DownloadPath such as Symbols fails even
    /// with a good folder name. NextEnabled uses this to enable Next, and PrepareDownloadFolder
    /// throws when it is false.
    /// </summary>
    internal static bool IsDownloadPathValid(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModel)
    {
      if (viewModel.DownloadPath.Length > 0
        && viewModel.FolderName.Length > 0
        && PathSyntax.IsValidPath(viewModel.DownloadPath.AsSpan())
        && IOPath.IsPathRooted(viewModel.DownloadPath)
        && PathSyntax.IsValidPathSegment(viewModel.FolderName))
      {
        // The parts were checked one by one above; the joined path is validated as a whole as well
        // before the result is true.
        return PathSyntax.IsValidPath(IOPath.Combine(viewModel.DownloadPath, viewModel.FolderName).AsSpan());
      }

      return false;
    }

    /// <summary>
    /// Returns a deferred computation: CheckCosmoAlpacaApi is only called when the async is
    /// started, and its bool result is then passed with the string to ApplyParsedConnection, which
    /// writes the parsed values into the view model.
    /// </summary>
    internal static FSharpAsync<Unit> LoadAsync(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, string connectionString)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoadConnectionString(@this, prism, connectionString));
    }

    /// <summary>
    /// Loads from a saved ServiceInfo: its application URL's absolute URI is first run through the
    /// connection-string overload, then ApplyServiceInfo fills what the URL does not carry, such as
    /// auth type, OData and developer ports and folder names, and finally DownloadPath is set from
    /// path's parent.
    /// </summary>
    internal static FSharpAsync<Unit> LoadAsync(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism, ServiceInfo serviceInfo, FilePath path)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoadServiceInfo(@this, prism, serviceInfo, path));
    }

    /// <summary>
    /// Decides whether the download may go into DownloadPath joined with FolderName, returning Ok
    /// or Error(()) after reporting any problem through Notifications or a dialog. The caller must
    /// have checked IsDownloadPathValid first: an invalid path throws an exception rather than
    /// returning Error.
    /// </summary>
    internal static FSharpResult<Unit, Unit> PrepareDownloadFolder(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism)
    {
      if (!IsDownloadPathValid(@this))
      {
        throw new Exception("Invalid path '" + @this.DownloadPath + "' '" + @this.FolderName + "'");
      }

      // Cases are tested in this order: target exists as a file (Error), as a non-empty directory
      // (ask to overwrite), as an empty directory (Ok); if the target is missing, its parent
      // DownloadPath is examined.
      string targetFolder = IOPath.Combine(@this.DownloadPath, @this.FolderName);
      if (IOPath.Exists(targetFolder))
      {
        if (System.IO.File.Exists(targetFolder))
        {
          NotificationViewModelMapExtensions.ErrorTrace(@this.Notifications, "Invalid path", FSharpOption<string>.Some("The target folder is a file"), null, null, null, null, null);
          return FSharpResult<Unit, Unit>.NewError(null);
        }

        // A single entry of any kind, file or subfolder, is enough to treat the folder as not
        // empty and ask before writing into it.
        if (System.IO.Directory.EnumerateFileSystemEntries(targetFolder).Any())
        {
          return ConfirmOverwrite(@this, prism);
        }

        return FSharpResult<Unit, Unit>.NewOk(null);
      }

      // The target folder does not exist, so the outcome depends on whether DownloadPath itself
      // exists and is a directory.
      if (IOPath.Exists(@this.DownloadPath))
      {
        if (System.IO.File.Exists(@this.DownloadPath))
        {
          NotificationViewModelMapExtensions.ErrorTrace(@this.Notifications, "Invalid path", FSharpOption<string>.Some("The download folder is a file"), null, null, null, null, null);
          return FSharpResult<Unit, Unit>.NewError(null);
        }

        // Creates the target folder only to prove it can be created, then removes it again so
        // nothing is left behind if the download never starts. A failed delete is swallowed and
        // the Ok result stands; a failed creation has already been reported by CreateFolder and is
        // returned as Error.
        FSharpResult<Unit, Unit> created = CreateFolder(@this, targetFolder);
        if (created.IsOk)
        {
          try
          {
            System.IO.Directory.Delete(targetFolder);
          }
          catch (Exception)
          {
          }
        }

        return created;
      }

      // Neither the target nor DownloadPath exists: the user is asked whether to create
      // DownloadPath, and the FolderName subfolder is not created at this point.
      return ConfirmCreateDownloadFolder(@this, prism);
    }

    /// <summary>
    /// Deferred so Download reads the view model's fields when the computation is started, not when
    /// this method returns.
    /// </summary>
    internal static FSharpAsync<Unit> DownloadAsync(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Download(@this, prism));
    }

    /// <summary>
    /// Reads the ReOpenServiceWorkspaceAction setting by its union tag: tag 1 returns true, tag 2
    /// returns false, and every other tag asks the user with a yes/no dialog each time a service
    /// workspace is reopened.
    /// </summary>
    public static bool ShouldRedownload(IPrismService context)
    {
      switch (PrismSettings.Instance.ReOpenServiceWorkspaceAction.Tag)
      {
        case 1:
          return true;
        case 2:
          return false;
        default:
          return context.DialogService.ConfirmDialog("Open from BC", "Would you like to re-download symbol files from the server before opening the workspace?");
      }
    }

    /// <summary>
    /// This is delayed, so the stored-identifier lookup happens when the computation runs rather
    /// than when it is built. The cell ends holding the source to open: the folder the re-download
    /// window downloaded into, when it did.
    /// </summary>
    public static FSharpAsync<FSharpResult<Unit, Unit>> ConnectWorkspaceAsync(IPrismService context, FSharpRef<WorkspaceSourceRef> sourceRef, ServiceInfo serviceInfo)
    {
      // ConnectWorkspace wraps serviceInfo in a new ref cell for each run but uses sourceRef as
      // given, so the caller observes a source replaced by the re-download window through its own
      // cell.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<Unit, Unit>>(new ConnectWorkspace(context, sourceRef, serviceInfo));
    }

    /// <summary>
    /// Builds a text block holding errorMessage, a blank line, and a Troubleshoot hyperlink
    /// followed by a small icon glyph; clicking the link runs OpenSessionLogFromLink bound to
    /// context. The block is wrapped in an OpenSessionLogLink with the Open Session Log caption,
    /// whereas CreateTroubleshootText hands back the bare block.
    /// </summary>
    public static OpenSessionLogLink CreateTroubleshootLink(IPrismService context, string errorMessage)
    {
      Hyperlink link = new Hyperlink();
      link.Command = Command.Sync<object>(new OpenSessionLogFromLink(context), null);
      link.Inlines.Add("Troubleshoot");
      TextBlock icon = new TextBlock();
      // An icon-font code point rather than readable text: it only renders with the icon fonts
      // named below, the second font being the WPF fallback when the first is not installed.
      icon.Text = "\uE8AD";
      icon.FontSize = 10;
      icon.FontFamily = new FontFamily("Segoe Fluent Icons,Segoe MDL2 Assets");
      // Left margin 8 separates the icon from the word Troubleshoot and right margin 24 leaves
      // space after it.
      icon.Margin = new Thickness(8, 0, 24, 0);
      link.Inlines.Add(icon);
      TextBlock text = new TextBlock();
      FrameworkElementExtensions.TrySetStyle(text, "BodyTextBlockStyle");
      text.Inlines.Add(errorMessage);
      // Two line breaks put the Troubleshoot link on its own line with one blank line between it
      // and the message.
      text.Inlines.Add(new LineBreak());
      text.Inlines.Add(new LineBreak());
      text.Inlines.Add(link);
      return new OpenSessionLogLink(context, FSharpOption<TextBlock>.Some(text), FSharpOption<string>.Some("Open Session Log"));
    }

    /// <summary>
    /// Same layout as CreateTroubleshootLink, but the caller receives the TextBlock itself and
    /// clicks go through OpenSessionLogFromText instead of the link wrapper.
    /// </summary>
    public static TextBlock CreateTroubleshootText(IPrismService context, string message)
    {
      Hyperlink link = new Hyperlink();
      link.Command = Command.Sync<object>(new OpenSessionLogFromText(context), null);
      link.Inlines.Add("Troubleshoot");
      TextBlock icon = new TextBlock();
      icon.Text = "\uE8AD";
      icon.FontSize = 10;
      icon.FontFamily = new FontFamily("Segoe Fluent Icons,Segoe MDL2 Assets");
      icon.Margin = new Thickness(8, 0, 24, 0);
      link.Inlines.Add(icon);
      TextBlock text = new TextBlock();
      FrameworkElementExtensions.TrySetStyle(text, "BodyTextBlockStyle");
      text.Inlines.Add(message);
      text.Inlines.Add(new LineBreak());
      text.Inlines.Add(new LineBreak());
      text.Inlines.Add(link);
      return text;
    }

    /// <summary>
    /// Creates the open window titled for re-download, switches to the UI thread, loads it from the
    /// given ServiceInfo and the source's workspace path, and moves it to the Details step. The
    /// window is returned not yet shown; ShowRedownloadDialog sets its owner and shows it.
    /// </summary>
    public static FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ShowRedownloadWindowAsync(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new CreateRedownloadWindow(prism, sourceRef, si));
    }

    /// <summary>
    /// windowTitle falls back to Open from BC when None. The returned window is not shown yet: its
    /// owner and DataContext are set and its Closing event is wired to the cancellation source used
    /// by the download.
    /// </summary>
    public static FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> CreateWindowAsync(IPrismService prism, [OptionalArgument] FSharpOption<string> windowTitle)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new CreateWindow(prism, windowTitle));
    }

    /// <summary>
    /// Creates path along with any missing parent folders and succeeds if it already exists; on any
    /// exception the message is shown as an error notification and Error(()) is returned rather
    /// than rethrown.
    /// </summary>
    internal static FSharpResult<Unit, Unit> CreateFolder(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, string path)
    {
      try
      {
        System.IO.Directory.CreateDirectory(path);
        return FSharpResult<Unit, Unit>.NewOk(null);
      }
      catch (Exception exception)
      {
        NotificationViewModelMapExtensions.ErrorTrace(@this.Notifications, "Unable to create folder", FSharpOption<string>.Some(exception.Message), null, null, null, null, null);
        return FSharpResult<Unit, Unit>.NewError(null);
      }
    }

    /// <summary>
    /// On confirm only DownloadPath is created; the FolderName subfolder is left for the download
    /// to fill. Declining returns Error without any notification, so the window simply stays on its
    /// step.
    /// </summary>
    internal static FSharpResult<Unit, Unit> ConfirmCreateDownloadFolder(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism)
    {
      if (prism.DialogService.ConfirmDialog("Path not found", "Download folder '" + @this.DownloadPath + "' does not exist, would you like to create it?"))
      {
        return CreateFolder(@this, @this.DownloadPath);
      }

      return FSharpResult<Unit, Unit>.NewError(null);
    }

    /// <summary>
    /// Remembers the last folder the user agreed to in LastOverWriteConfirmPath, so pressing Next
    /// again for the same non-empty folder does not ask a second time. The comparison is ordinal
    /// and case-sensitive: C:\A\x and C:\a\x count as different and ask again.
    /// </summary>
    internal static FSharpResult<Unit, Unit> ConfirmOverwrite(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this, IPrismService prism)
    {
      string targetFolder = IOPath.Combine(@this.DownloadPath, @this.FolderName);
      if (string.Equals(targetFolder, @this.LastOverWriteConfirmPath))
      {
        return FSharpResult<Unit, Unit>.NewOk(null);
      }

      if (prism.DialogService.ConfirmDialog("Folder not empty", "The folder '" + targetFolder + "' already exists and is not empty, continue anyway?"))
      {
        @this.LastOverWriteConfirmPath = targetFolder;
        return FSharpResult<Unit, Unit>.NewOk(null);
      }

      return FSharpResult<Unit, Unit>.NewError(null);
    }

    [Serializable]
    internal sealed partial class ApplyParsedConnection : FSharpFunc<bool, FSharpAsync<Unit>>
    {
      /// <summary>
      /// View model that receives the parsed values; connectionString below is the text the user
      /// entered or a saved application URL.
      /// </summary>
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public string connectionString;

      /// <summary>
      /// Runs once CheckCosmoAlpacaApi has produced cosmoAlpacaHint, which TryParse receives along
      /// with the string. Parsing never fails the load: an unparseable string leaves the form on
      /// empty on-prem defaults with empty Basic credentials.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(bool cosmoAlpacaHint)
      {
        ServiceInfo serviceInfo = null;
        Credentials credentials = null;
        FSharpValueOption<Tuple<ServiceInfo, Credentials>> parsed = ServiceInfo.TryParse(this.connectionString, cosmoAlpacaHint);
        if (parsed.IsValueSome)
        {
          serviceInfo = parsed.Value.Item1;
          credentials = parsed.Value.Item2;
        }
        else
        {
          // Fallback for a string TryParse rejects, so every field below is overwritten with
          // default values instead of keeping what an earlier load put there.
          serviceInfo = ServiceInfo.NewOnPrem(OnPremServiceInfo.Default);
          credentials = Credentials.NewBasicCredentials(new BasicCredentials("", ""));
        }

        // Only Basic credentials carry a user name; Windows and Entra ID set the user name fields
        // to the empty string.
        BcAuthType authType = default;
        string userName = null;
        if (credentials.IsWindowsCredentials)
        {
          authType = BcAuthType.Windows;
          userName = "";
        }
        else if (credentials is Credentials.EntraIdCredentials)
        {
          authType = BcAuthType.EntraId;
          userName = "";
        }
        else
        {
          // Every Credentials case other than Windows and Entra ID is read as Basic through this
          // cast, and its user name goes into the form.
          BasicCredentials basic = ((Credentials.BasicCredentials)credentials).Item;
          authType = BcAuthType.Basic;
          userName = basic.UserName;
        }

        FSharpAsync<Unit> applied;
        if (serviceInfo is ServiceInfo.OnPrem onPrem)
        {
          OnPremServiceInfo info = onPrem.Item;
          this.@this.ServiceType = Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.OnPrem;
          this.@this.HostName = info.HostName;
          // UseHttps follows the application endpoint's SSL flag. OData and developer ports are
          // not touched here; ApplyServiceInfo sets them when a saved service is loaded.
          this.@this.UseHttps = info.ApplicationService.UseSsl;
          this.@this.Instance = info.Instance;
          this.@this.AuthType = authType;
          this.@this.UserName = userName;
          FSharpOption<string> tenant = info.Tenant;
          // An absent tenant clears the field rather than leaving a tenant from an earlier load.
          this.@this.OnPremTenant = tenant != null ? tenant.Value : "";

          FSharpAsync<Unit> portApplied;
          // Port is only overwritten when the string carried one, so a URL without a port keeps
          // whatever port the form already shows; the change is announced explicitly right after
          // the assignment.
          FSharpValueOption<ushort> port = info.ApplicationService.Port;
          if (port.IsValueSome)
          {
            this.@this.Port = port.Value;
            this.@this.OnPropertiesChanged("Port");
            portApplied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else
          {
            portApplied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }

          // After the port step, ApplicationUri is announced so bindings re-read it from the new
          // host, instance and port together.
          FSharpAsync<Unit> notify = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NotifyApplicationUri(this.@this));
          FSharpFunc<Unit, FSharpAsync<Unit>> thenNotify = new ThenNotifyApplicationUri(notify);
          applied = AsyncPrimitives.MakeAsync<Unit>(new SequencePort(portApplied, thenNotify));
        }
        else if (serviceInfo is ServiceInfo.CosmoAlpaca cosmoAlpaca)
        {
          CosmoAlpacaServiceInfo info = cosmoAlpaca.Item;
          this.@this.ServiceType = Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.CosmoAlpaca;
          this.@this.CosmoAlpacaHostName = info.HostName;
          this.@this.CosmoAlpacaContainer = info.Container;
          this.@this.AuthType = authType;
          this.@this.CosmoAlpacaUserName = userName;
          this.@this.CosmoAlpacaTenant = info.Tenant;
          // There is no port step for CosmoAlpaca, so ApplicationUri is announced straight after
          // the fields are set.
          this.@this.OnPropertiesChanged("ApplicationUri");
          applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          // Every ServiceInfo case other than OnPrem and CosmoAlpaca is read as Cloud here.
          CloudServiceInfo info = ((ServiceInfo.Cloud)serviceInfo).Item;
          this.@this.ServiceType = Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.Cloud;
          this.@this.CloudTenant = info.Tenant;
          // An empty environment in the parsed string keeps the environment already in the form
          // instead of clearing it.
          if (info.Environment.Length > 0)
          {
            this.@this.Environment = info.Environment;
            applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
          else
          {
            applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }

        // Runs after whichever branch applied: DownloadPath is reset from the settings, so loading
        // a connection string always replaces the download path that was there before.
        FSharpAsync<Unit> reset = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResetDownloadPath(this.@this));
        FSharpFunc<Unit, FSharpAsync<Unit>> thenReset = new ThenResetDownloadPath(reset);
        return AsyncPrimitives.MakeAsync<Unit>(new SequenceParsedConnection(applied, thenReset));
      }
    }

    [Serializable]
    internal sealed partial class BindConnectionHint : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public string connectionString;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<bool> computation;

      /// <summary>
      /// Waits for the CosmoAlpaca API check, then hands its bool to ApplyParsedConnection together
      /// with the view model and the connection string.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, bool>(ctxt, this.computation, new ApplyParsedConnection(this.@this, this.connectionString));
      }
    }

    [Serializable]
    internal sealed partial class LoadConnectionString : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public IPrismService prism;

      public string connectionString;

      /// <summary>
      /// The API check is started first because its result decides how TryParse reads the
      /// connection string in the next step.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync<bool> cosmoAlpacaHint = ConnectToServiceWindowViewModelMapExtensions.CheckCosmoAlpacaApi(this.prism, this.connectionString);
        return AsyncPrimitives.MakeAsync<Unit>(new BindConnectionHint(this.@this, this.connectionString, cosmoAlpacaHint));
      }
    }

    /// <summary>
    /// Continuation that ignores the unit it receives and returns the stored ResetDownloadPath
    /// computation, so the reset runs only after the service-type branch has finished.
    /// </summary>
    [Serializable]
    internal sealed class ThenResetDownloadPath : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ThenResetDownloadPath(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs computation1, then the computation that part2 returns: the service-type branch followed
    /// by the download-path reset. An exception in the first part skips the second and ends the
    /// load.
    /// </summary>
    [Serializable]
    internal sealed class SequenceParsedConnection : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [DebuggerNonUserCode]
      internal SequenceParsedConnection(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Continuation that returns the stored NotifyApplicationUri computation, placing the
    /// ApplicationUri notification after the port step.
    /// </summary>
    [Serializable]
    internal sealed class ThenNotifyApplicationUri : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ThenNotifyApplicationUri(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs the port step, then the ApplicationUri notification, so the notification always sees
    /// the final port value.
    /// </summary>
    [Serializable]
    internal sealed class SequencePort : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [DebuggerNonUserCode]
      internal SequencePort(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    [Serializable]
    internal sealed partial class NotifyApplicationUri : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      /// <summary>
      /// Announces ApplicationUri so the view re-reads it after host, instance and port have all
      /// been updated.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.@this.OnPropertiesChanged("ApplicationUri");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed partial class ResetDownloadPath : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      /// <summary>
      /// Sets DownloadPath to the first non-empty of DefaultDownloadPath and LastDownloadPath, or
      /// to the empty string when both are empty. Example: an empty default and a last path of
      /// C:\Dl give C:\Dl.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModel = this.@this;
        FSharpList<string> candidates = FSharpList<string>.Cons(PrismSettings.Instance.DefaultDownloadPath, FSharpList<string>.Cons(PrismSettings.Instance.LastDownloadPath, FSharpList<string>.Empty));
        FSharpOption<string> found = SeqModule.TryFind<string>(IsNotEmpty.Instance, candidates);
        viewModel.DownloadPath = found != null ? found.Value : "";
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Shared stateless predicate used by ResetDownloadPath; true for any string with at least one
    /// character.
    /// </summary>
    [Serializable]
    internal sealed class IsNotEmpty : FSharpFunc<string, bool>
    {
      [DebuggerNonUserCode]
      internal IsNotEmpty()
      {
      }

      public override bool Invoke(string s)
      {
        return s.Length > 0;
      }

      internal static readonly IsNotEmpty Instance = new IsNotEmpty();
    }

    [Serializable]
    internal sealed partial class ApplyServiceInfo : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public ServiceInfo serviceInfo;

      public FilePath path;

      /// <summary>
      /// Runs after the connection-string load, so the values set here override whatever parsing
      /// the application URL produced.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // Tag 0 becomes Windows, tag 2 becomes EntraId, and every other tag becomes Basic.
        switch (this.serviceInfo.AuthType.Tag)
        {
          case 0:
            this.@this.AuthType = BcAuthType.Windows;
            break;
          case 2:
            this.@this.AuthType = BcAuthType.EntraId;
            break;
          default:
            this.@this.AuthType = BcAuthType.Basic;
            break;
        }

        FSharpAsync<Unit> applied;
        if (this.serviceInfo is ServiceInfo.OnPrem onPrem)
        {
          OnPremServiceInfo info = onPrem.Item;
          FSharpValueOption<ushort> port = info.ODataServices.Port;
          // An absent OData or developer port is stored as 0 rather than keeping the port from an
          // earlier load.
          this.@this.ODataPort = port.IsValueSome ? port.Value : (ushort)0;
          this.@this.ODataPortUseSslInput = info.ODataServices.UseSsl;
          port = info.DeveloperServices.Port;
          this.@this.DevPort = port.IsValueSome ? port.Value : (ushort)0;
          this.@this.DevPortUseSslInput = info.DeveloperServices.UseSsl;
          // Both SSL flags are announced explicitly, and UpdatePorts is called only after all four
          // port values are in place.
          this.@this.OnPropertiesChanged("ODataPortUseSslInput");
          this.@this.OnPropertiesChanged("DevPortUseSslInput");
          this.@this.UpdatePorts();
          // On-prem also takes DownloadPath and its own folder name from the saved workspace path.
          // Example: C:\Ws\MyApp gives DownloadPath C:\Ws and OnPremFolderName MyApp.
          this.@this.DownloadPath = this.path.Parent.Value;
          this.@this.OnPremFolderName = this.path.LastNameAsPath.Name;
          applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else if (this.serviceInfo is ServiceInfo.CosmoAlpaca)
        {
          // Each service type keeps a separate folder-name field, so only the field for the loaded
          // type is filled.
          this.@this.CosmoAlpacaFolderName = this.path.LastNameAsPath.Name;
          applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          this.@this.CloudFolderName = this.path.LastNameAsPath.Name;
          applied = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        // Sets DownloadPath from path's parent for every service type. The connection-string load
        // ran ResetDownloadPath first, so without this step cloud and CosmoAlpaca workspaces would
        // point at the default download folder instead of where the workspace lives.
        FSharpAsync<Unit> setDownloadPath = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetDownloadPathFromParent(this.@this, this.path));
        FSharpFunc<Unit, FSharpAsync<Unit>> thenSetDownloadPath = new ThenSetDownloadPath(setDownloadPath);
        return AsyncPrimitives.MakeAsync<Unit>(new SequenceServiceInfo(applied, thenSetDownloadPath));
      }
    }

    [Serializable]
    internal sealed partial class BindApplyServiceInfo : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public ServiceInfo serviceInfo;

      public FilePath path;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      /// <summary>
      /// Runs the connection-string load first, then ApplyServiceInfo with the same view model,
      /// service info and path.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new ApplyServiceInfo(this.@this, this.serviceInfo, this.path));
      }
    }

    [Serializable]
    internal sealed partial class LoadServiceInfo : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public IPrismService prism;

      public ServiceInfo serviceInfo;

      public FilePath path;

      /// <summary>
      /// The saved ServiceInfo is turned back into its application URL's absolute URI so the same
      /// parser fills the common fields before the service-specific ones are applied.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync<Unit> loadConnection = OpenFromServiceWindowViewModelMapExtensions.LoadAsync(this.@this, this.prism, this.serviceInfo.ApplicationUrl.AbsoluteUri);
        return AsyncPrimitives.MakeAsync<Unit>(new BindApplyServiceInfo(this.@this, this.serviceInfo, this.path, loadConnection));
      }
    }

    /// <summary>
    /// Continuation that returns the stored SetDownloadPathFromParent computation, placing it after
    /// the per-type branch.
    /// </summary>
    [Serializable]
    internal sealed class ThenSetDownloadPath : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal ThenSetDownloadPath(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs the per-type branch, then the download-path step; an exception in the branch skips
    /// setting the path.
    /// </summary>
    [Serializable]
    internal sealed class SequenceServiceInfo : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [DebuggerNonUserCode]
      internal SequenceServiceInfo(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    [Serializable]
    internal sealed partial class SetDownloadPathFromParent : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public FilePath path;

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // Reads path's parent with Value, so this expects the workspace path to have a parent
        // folder.
        this.@this.DownloadPath = this.path.Parent.Value;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed partial class Download : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public IPrismService prism;

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // The target directory is DownloadPath joined with FolderName, the same folder
        // PrepareDownloadFolder checked just before.
        WorkspaceSourceRef sourceRef = WorkspaceSourceRef.NewDirectory(FilePath.New(new string[] { IOPath.Combine(this.@this.DownloadPath, this.@this.FolderName) }));
        ServiceInfo serviceInfo = OpenFromServiceWindowViewModelMapExtensions.ToServiceInfo(this.@this);
        CredentialIdentifier identifier;
        // Chooses the identifier to sign in with: on-prem and CosmoAlpaca use Basic with the
        // type's user name when AuthType is Basic and Windows for every other auth type, while
        // cloud uses Entra ID with the selected AccountId.
        switch (this.@this.ServiceType)
        {
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.OnPrem:
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.CosmoAlpaca:
            {
              if (this.@this.AuthType == BcAuthType.Basic)
              {
                // The two service types keep separate user name fields, so the field is picked by
                // the case of the built ServiceInfo.
                string userName = serviceInfo is ServiceInfo.CosmoAlpaca ? this.@this.CosmoAlpacaUserName : this.@this.UserName;
                identifier = CredentialIdentifier.NewBasic(userName);
              }
              else
              {
                identifier = CredentialIdentifier.Windows;
              }
            }

            break;
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.Cloud:
            identifier = CredentialIdentifier.NewEntraId(this.@this.AccountId);
            break;
          default:
            throw new MatchFailureException(SourceFile, 226, 26);
        }

        // StoreEntraCredentials is passed as Some, so the user's choice reaches ConnectToService;
        // the optional credentials or error it yields go to AfterSignIn.
        FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> connect = ConnectToServiceWindowViewModelMapExtensions.ConnectToService(this.prism, sourceRef, serviceInfo, identifier, FSharpOption<bool>.Some(this.@this.StoreEntraCredentials));
        return AsyncPrimitives.MakeAsync<Unit>(new BindDownloadCredentials(this.@this, this.prism, serviceInfo, connect));
      }
    }

    [Serializable]
    internal sealed partial class BindDownloadCredentials : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public IPrismService prism;

      public ServiceInfo serviceInfo;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> computation;

      /// <summary>
      /// Awaits the sign-in result, an optional Result of credentials or connect error, and passes
      /// it along with the view model, prism service and ServiceInfo to AfterSignIn.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>(ctxt, this.computation, new AfterSignIn(this.@this, this.prism, this.serviceInfo));
      }
    }

    /// <summary>
    /// Continuation that ignores its unit input and returns the stored computation, sequencing the
    /// next download step.
    /// </summary>
    [Serializable]
    internal sealed class DownloadContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCode]
      internal DownloadContinuation(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs computation1 and then whatever part2 returns; an exception in the first part skips the
    /// rest of the download chain.
    /// </summary>
    [Serializable]
    internal sealed class DownloadSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [DebuggerNonUserCode]
      internal DownloadSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    [Serializable]
    internal sealed class CompleteDownload : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel @this;

      public ServiceInfo serviceInfo;

      public Credentials credentials;

      public FilePath destinationPath;

      /// <summary>
      /// Stores Ok of service info, credentials and destination in ConnectResult before closing the
      /// window, because ShowRedownloadDialog reads ConnectResult as soon as ShowDialog returns.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.@this.ConnectResult = FSharpResult<Tuple<ServiceInfo, Credentials, FilePath>, Unit>.NewOk(new Tuple<ServiceInfo, Credentials, FilePath>(this.serviceInfo, this.credentials, this.destinationPath));
        this.@this.CloseWindow();
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed class ConnectWorkspace : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Unit>>>
    {
      public IPrismService context;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      public ServiceInfo serviceInfo;

      [DebuggerNonUserCode]
      internal ConnectWorkspace(IPrismService context, FSharpRef<WorkspaceSourceRef> sourceRef, ServiceInfo serviceInfo)
      {
        this.context = context;
        this.sourceRef = sourceRef;
        this.serviceInfo = serviceInfo;
      }

      /// <summary>
      /// A new ref cell for the service info is made on each run, while sourceRef stays the
      /// caller's cell; the dialog step writes into both.
      /// </summary>
      public override FSharpAsync<FSharpResult<Unit, Unit>> Invoke(Unit unit)
      {
        FSharpRef<ServiceInfo> serviceInfoRef = new FSharpRef<ServiceInfo>(this.serviceInfo);
        FSharpRef<WorkspaceSourceRef> sourceRefRef = this.sourceRef;
        // Deferred so the stored-identifier lookup and any window creation happen only when the
        // bound computation runs.
        FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> connect = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>(new ConnectOrAsk(this.context, serviceInfoRef, sourceRefRef));
        return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new BindConnectResult(this.context, serviceInfoRef, sourceRefRef, connect));
      }
    }

    [Serializable]
    internal sealed class ConnectOrAsk : FSharpFunc<Unit, FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>>
    {
      public IPrismService context;

      public FSharpRef<ServiceInfo> serviceInfo;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      [DebuggerNonUserCode]
      internal ConnectOrAsk(IPrismService context, FSharpRef<ServiceInfo> serviceInfo, FSharpRef<WorkspaceSourceRef> sourceRef)
      {
        this.context = context;
        this.serviceInfo = serviceInfo;
        this.sourceRef = sourceRef;
      }

      public override FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> Invoke(Unit unit)
      {
        // Looks up a stored identifier by the source's Name. When one exists, ConnectToService is
        // called with it and no store-credentials option, and no window is shown.
        FSharpOption<CredentialIdentifier> storedIdentifier = this.context.BcService.CredentialManager.TryGetIdentifier(this.sourceRef.contents.Name);
        if (storedIdentifier != null)
        {
          CredentialIdentifier identifier = storedIdentifier.Value;
          return ConnectToServiceWindowViewModelMapExtensions.ConnectToService(this.context, this.sourceRef.contents, this.serviceInfo.contents, identifier, null);
        }

        // No identifier is stored, so the re-download window collects connection details and
        // credentials from the user instead.
        FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> createWindow = OpenFromServiceWindowViewModelMapExtensions.ShowRedownloadWindowAsync(this.context, this.sourceRef.contents, this.serviceInfo.contents);
        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>(new BindRedownloadWindow(this.context, this.serviceInfo, this.sourceRef, createWindow));
      }
    }

    [Serializable]
    internal sealed class ShowRedownloadDialog : FSharpFunc<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>>
    {
      public IPrismService context;

      public FSharpRef<ServiceInfo> serviceInfo;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      [DebuggerNonUserCode]
      internal ShowRedownloadDialog(IPrismService context, FSharpRef<ServiceInfo> serviceInfo, FSharpRef<WorkspaceSourceRef> sourceRef)
      {
        this.context = context;
        this.serviceInfo = serviceInfo;
        this.sourceRef = sourceRef;
      }

      /// <summary>
      /// Shows the prepared window modally over the main window; ShowDialog blocks until it closes,
      /// and the outcome is read from the view model's ConnectResult rather than from the dialog
      /// result.
      /// </summary>
      public override FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> Invoke(Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> created)
      {
        Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModel = created.Item1;
        System.Windows.Window dialog = created.Item2;
        dialog.Owner = this.context.WindowService.GetWindow(PrismWindowKind.Main);
        dialog.DataContext = viewModel;
        bool? dialogResult = dialog.ShowDialog();
        FSharpResult<Tuple<ServiceInfo, Credentials, FilePath>, Unit> connectResult = viewModel.ConnectResult;
        FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>> credentials;
        if (connectResult.IsOk)
        {
          ServiceInfo newServiceInfo = connectResult.ResultValue.Item1;
          FilePath destinationPath = connectResult.ResultValue.Item3;
          Credentials newCredentials = connectResult.ResultValue.Item2;
          // On success both cells are replaced. The destination folder picked in the dialog
          // becomes the workspace source (a service's source stays one), and it may differ from
          // the workspace that was opened.
          this.serviceInfo.contents = newServiceInfo;
          this.sourceRef.contents = this.sourceRef.contents.IsService ? WorkspaceSourceRef.NewService(destinationPath, newServiceInfo) : WorkspaceSourceRef.NewDirectory(destinationPath);
          credentials = FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>.Some(FSharpResult<Credentials, MapConnectToServiceError>.NewOk(newCredentials));
        }
        else
        {
          // A dialog closed without a successful download yields None, and neither cell is
          // changed.
          credentials = null;
        }

        return AsyncPrimitives.MakeAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>(new ReturnCredentials(credentials));
      }
    }

    /// <summary>
    /// Awaits creation and loading of the re-download window, then passes the window and view model
    /// to ShowRedownloadDialog.
    /// </summary>
    [Serializable]
    internal sealed class BindRedownloadWindow : FSharpFunc<AsyncActivation<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>, AsyncReturn>
    {
      public IPrismService context;

      public FSharpRef<ServiceInfo> serviceInfo;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation;

      [DebuggerNonUserCode]
      internal BindRedownloadWindow(IPrismService context, FSharpRef<ServiceInfo> serviceInfo, FSharpRef<WorkspaceSourceRef> sourceRef, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation)
      {
        this.context = context;
        this.serviceInfo = serviceInfo;
        this.sourceRef = sourceRef;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> ctxt)
      {
        return AsyncPrimitives.Bind<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>, Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(ctxt, this.computation, new ShowRedownloadDialog(this.context, this.serviceInfo, this.sourceRef));
      }
    }

    /// <summary>
    /// Completes the async at once with the stored optional credentials; no further work is done.
    /// </summary>
    [Serializable]
    internal sealed class ReturnCredentials : FSharpFunc<AsyncActivation<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>> value;

      [DebuggerNonUserCode]
      internal ReturnCredentials(FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> ctxt)
      {
        return AsyncActivation<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>.Success(ctxt, this.value);
      }
    }

    [Serializable]
    internal sealed partial class ToConnectResult : FSharpFunc<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>, FSharpAsync<FSharpResult<Unit, Unit>>>
    {
      public IPrismService context;

      public FSharpRef<ServiceInfo> serviceInfo;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      [DebuggerNonUserCode]
      internal ToConnectResult(IPrismService context, FSharpRef<ServiceInfo> serviceInfo, FSharpRef<WorkspaceSourceRef> sourceRef)
      {
        this.context = context;
        this.serviceInfo = serviceInfo;
        this.sourceRef = sourceRef;
        // opened captures the cell's contents when this step is constructed, which happens as
        // BindConnectResult starts and before the connect or dialog runs. It therefore keeps the
        // source that was opened even after ShowRedownloadDialog replaces the cell.
        this.opened = sourceRef.contents;
      }
    }

    /// <summary>
    /// Runs connectAsync, then ToConnectResult turns its optional credentials into the Result that
    /// ConnectWorkspaceAsync returns.
    /// </summary>
    [Serializable]
    internal sealed class BindConnectResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      public IPrismService context;

      public FSharpRef<ServiceInfo> serviceInfo;

      public FSharpRef<WorkspaceSourceRef> sourceRef;

      public FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> connectAsync;

      [DebuggerNonUserCode]
      internal BindConnectResult(IPrismService context, FSharpRef<ServiceInfo> serviceInfo, FSharpRef<WorkspaceSourceRef> sourceRef, FSharpAsync<FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>> connectAsync)
      {
        this.context = context;
        this.serviceInfo = serviceInfo;
        this.sourceRef = sourceRef;
        this.connectAsync = connectAsync;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncPrimitives.Bind<FSharpResult<Unit, Unit>, FSharpOption<FSharpResult<Credentials, MapConnectToServiceError>>>(ctxt, this.connectAsync, new ToConnectResult(this.context, this.serviceInfo, this.sourceRef));
      }
    }

    /// <summary>
    /// Rebuilds the incoming Result as a fresh Ok(()) or Error(()) and completes with it, so only
    /// whether it was Ok or Error is passed on.
    /// </summary>
    [Serializable]
    internal sealed class PassResult : FSharpFunc<FSharpResult<Unit, Unit>, FSharpAsync<FSharpResult<Unit, Unit>>>
    {
      [DebuggerNonUserCode]
      internal PassResult()
      {
      }

      public override FSharpAsync<FSharpResult<Unit, Unit>> Invoke(FSharpResult<Unit, Unit> result)
      {
        FSharpResult<Unit, Unit> passed;
        if (result.IsError)
        {
          passed = FSharpResult<Unit, Unit>.NewError(null);
          return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new ReturnError(passed));
        }
        else
        {
          passed = FSharpResult<Unit, Unit>.NewOk(null);
          return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(new ReturnOk(passed));
        }
      }

      /// <summary>
      /// Shared stateless instance, reused by every BindPassResult.
      /// </summary>
      internal static readonly PassResult Instance = new PassResult();
    }

    /// <summary>
    /// Runs computation and forwards its Result through PassResult.
    /// </summary>
    [Serializable]
    internal sealed class BindPassResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<Unit, Unit>> computation;

      [DebuggerNonUserCode]
      internal BindPassResult(FSharpAsync<FSharpResult<Unit, Unit>> computation)
      {
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncPrimitives.Bind<FSharpResult<Unit, Unit>, FSharpResult<Unit, Unit>>(ctxt, this.computation, PassResult.Instance);
      }
    }

    /// <summary>
    /// Completes the async immediately with the stored Ok result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnOk : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpResult<Unit, Unit> value;

      [DebuggerNonUserCode]
      internal ReturnOk(FSharpResult<Unit, Unit> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncActivation<FSharpResult<Unit, Unit>>.Success(ctxt, this.value);
      }
    }

    /// <summary>
    /// Completes the async immediately with the stored Error result.
    /// </summary>
    [Serializable]
    internal sealed class ReturnError : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpResult<Unit, Unit> value;

      [DebuggerNonUserCode]
      internal ReturnError(FSharpResult<Unit, Unit> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncActivation<FSharpResult<Unit, Unit>>.Success(ctxt, this.value);
      }
    }

    /// <summary>
    /// Completes the async immediately with whatever Result it was given.
    /// </summary>
    [Serializable]
    internal sealed class ReturnResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpResult<Unit, Unit> value;

      [DebuggerNonUserCode]
      internal ReturnResult(FSharpResult<Unit, Unit> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncActivation<FSharpResult<Unit, Unit>>.Success(ctxt, this.value);
      }
    }

    /// <summary>
    /// Completes the async immediately with the Result it holds.
    /// </summary>
    [Serializable]
    internal sealed class ReturnFinalResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpResult<Unit, Unit> value;

      [DebuggerNonUserCode]
      internal ReturnFinalResult(FSharpResult<Unit, Unit> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Unit>> ctxt)
      {
        return AsyncActivation<FSharpResult<Unit, Unit>>.Success(ctxt, this.value);
      }
    }

    [Serializable]
    internal sealed partial class OpenSessionLogFromLink : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// Service captured for the Troubleshoot link's command in CreateTroubleshootLink.
      /// </summary>
      public IPrismService context;

      [DebuggerNonUserCode]
      internal OpenSessionLogFromLink(IPrismService context)
      {
        this.context = context;
      }
    }

    [Serializable]
    internal sealed partial class OpenSessionLogFromText : FSharpFunc<object, Unit>
    {
      /// <summary>
      /// Service captured for the Troubleshoot link's command in CreateTroubleshootText.
      /// </summary>
      public IPrismService context;

      [DebuggerNonUserCode]
      internal OpenSessionLogFromText(IPrismService context)
      {
        this.context = context;
      }
    }

    [Serializable]
    internal sealed class AfterRedownloadWindowCreated : FSharpFunc<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public WorkspaceSourceRef sourceRef;

      public ServiceInfo si;

      [DebuggerNonUserCode]
      internal AfterRedownloadWindowCreated(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si)
      {
        this.prism = prism;
        this.sourceRef = sourceRef;
        this.si = si;
      }

      /// <summary>
      /// Switches to the UI thread, then LoadRedownloadWindow loads the view model there and the
      /// window is moved to the Details step.
      /// </summary>
      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> created)
      {
        Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModel = created.Item1;
        System.Windows.Window dialog = created.Item2;
        FSharpAsync<Unit> switchToUi = UIThreadExtensions.switchToUI();
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new BindUiThreadForLoad(this.prism, this.sourceRef, this.si, viewModel, dialog, switchToUi));
      }
    }

    [Serializable]
    internal sealed class LoadRedownloadWindow : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public WorkspaceSourceRef sourceRef;

      public ServiceInfo si;

      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm;

      public System.Windows.Window dialog;

      [DebuggerNonUserCode]
      internal LoadRedownloadWindow(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si, Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm, System.Windows.Window dialog)
      {
        this.prism = prism;
        this.sourceRef = sourceRef;
        this.si = si;
        this.vm = vm;
        this.dialog = dialog;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        // A source without a workspace path falls back to FilePath.Empty, which is then passed to
        // LoadAsync like any other path.
        FSharpOption<FilePath> workspacePath = this.sourceRef.WorkspacePath;
        FilePath path = workspacePath != null ? workspacePath.Value : FilePath.Empty;
        FSharpAsync<Unit> load = OpenFromServiceWindowViewModelMapExtensions.LoadAsync(this.vm, this.prism, this.si, path);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new BindLoadRedownloadWindow(this.vm, this.dialog, load));
      }
    }

    [Serializable]
    internal sealed class ShowDetailsStep : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm;

      public System.Windows.Window dialog;

      [DebuggerNonUserCode]
      internal ShowDetailsStep(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm, System.Windows.Window dialog)
      {
        this.vm = vm;
        this.dialog = dialog;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        // Jumps straight to the Details step, skipping the Connect step where a connection string
        // would be typed, because LoadAsync has already filled the form from the saved service.
        this.vm.CurrentStep = OpenFromBcStep.Details;
        this.vm.UpdatePage();
        Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> result = new Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>(this.vm, this.dialog);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new ReturnRedownloadWindow(result));
      }
    }

    /// <summary>
    /// Awaits LoadAsync, then ShowDetailsStep switches the page and completes with the view model
    /// and window.
    /// </summary>
    [Serializable]
    internal sealed class BindLoadRedownloadWindow : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm;

      public System.Windows.Window dialog;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindLoadRedownloadWindow(Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm, System.Windows.Window dialog, FSharpAsync<Unit> computation)
      {
        this.vm = vm;
        this.dialog = dialog;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Unit>(ctxt, this.computation, new ShowDetailsStep(this.vm, this.dialog));
      }
    }

    /// <summary>
    /// Awaits the switch to the UI thread, then runs LoadRedownloadWindow with the captured values.
    /// </summary>
    [Serializable]
    internal sealed class BindUiThreadForLoad : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      public IPrismService prism;

      public WorkspaceSourceRef sourceRef;

      public ServiceInfo si;

      public Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm;

      public System.Windows.Window dialog;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindUiThreadForLoad(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si, Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel vm, System.Windows.Window dialog, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.sourceRef = sourceRef;
        this.si = si;
        this.vm = vm;
        this.dialog = dialog;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Unit>(ctxt, this.computation, new LoadRedownloadWindow(this.prism, this.sourceRef, this.si, this.vm, this.dialog));
      }
    }

    /// <summary>
    /// Awaits CreateWindowAsync, then continues with AfterRedownloadWindowCreated on the returned
    /// view model and window.
    /// </summary>
    [Serializable]
    internal sealed class BindRedownloadWindowCreated : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      public IPrismService prism;

      public WorkspaceSourceRef sourceRef;

      public ServiceInfo si;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation;

      [DebuggerNonUserCode]
      internal BindRedownloadWindowCreated(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation)
      {
        this.prism = prism;
        this.sourceRef = sourceRef;
        this.si = si;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(ctxt, this.computation, new AfterRedownloadWindowCreated(this.prism, this.sourceRef, this.si));
      }
    }

    [Serializable]
    internal sealed class CreateRedownloadWindow : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public WorkspaceSourceRef sourceRef;

      public ServiceInfo si;

      [DebuggerNonUserCode]
      internal CreateRedownloadWindow(IPrismService prism, WorkspaceSourceRef sourceRef, ServiceInfo si)
      {
        this.prism = prism;
        this.sourceRef = sourceRef;
        this.si = si;
      }

      /// <summary>
      /// Builds the same window as CreateWindowAsync with only the title changed to Re-download
      /// symbol files.
      /// </summary>
      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> createWindow = OpenFromServiceWindowViewModelMapExtensions.CreateWindowAsync(this.prism, FSharpOption<string>.Some("Re-download symbol files"));
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new BindRedownloadWindowCreated(this.prism, this.sourceRef, this.si, createWindow));
      }
    }

    /// <summary>
    /// Completes the async immediately with the prepared view model and window.
    /// </summary>
    [Serializable]
    internal sealed class ReturnRedownloadWindow : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> value;

      [DebuggerNonUserCode]
      internal ReturnRedownloadWindow(Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>.Success(ctxt, this.value);
      }
    }

    [Serializable]
    internal sealed class CreateWindow : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public FSharpOption<string> windowTitle;

      [DebuggerNonUserCode]
      internal CreateWindow(IPrismService prism, FSharpOption<string> windowTitle)
      {
        this.prism = prism;
        this.windowTitle = windowTitle;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        System.Windows.Window window = this.prism.WindowService.GetWindow(PrismWindowKind.OpenFromBc);
        // The cell starts null and is filled after the view model is built, because the service
        // must exist before the view model that receives it. The service reads the cell only when
        // one of its methods is called, so those methods work once the assignment below has run.
        FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel = new FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel>(null);
        // One token source per window: the window's Closing event cancels it, and the download
        // started by NextAsync runs under its token.
        CancellationTokenSource cts = new CancellationTokenSource();
        Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService service = new OpenFromService(this.prism, window, viewModel, cts);
        PrismSettings settings = PrismSettings.Instance;
        string title = this.windowTitle != null ? this.windowTitle.Value : "Open from BC";
        viewModel.contents = new Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel(service, settings, title);
        // Accounts known to the credential manager are enumerated before the window is returned,
        // so the Entra account list is filled by the time it is shown.
        FSharpAsync<IEnumerable<IAccount>> computation = this.prism.BcService.CredentialManager.EnumerateAccountsAsync(null);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new BindAccounts(this.prism, window, viewModel, cts, computation));
      }
    }

    [Serializable]
    internal sealed partial class OpenFromService : Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      string Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService.ApplicationUri()
      {
        string uri;
        try
        {
          Uri applicationUrl = OpenFromServiceWindowViewModelMapExtensions.ToServiceInfo(this.viewModel.contents).ApplicationUrl;
          string trimmed = applicationUrl.AbsoluteUri.TrimEnd('/');
          string host = OpenFromServiceWindowViewModelMapExtensions.ToServiceInfo(this.viewModel.contents).Host;
          bool hostEmpty;
          if (host != null)
          {
            hostEmpty = host.Length == 0;
          }
          else
          {
            hostEmpty = false;
          }

          if (hostEmpty && string.Equals(applicationUrl.Host, "localhost"))
          {
            // Nine is the length of localhost, so exactly that word is removed and the scheme and
            // port around it remain.
            uri = trimmed.Remove(trimmed.IndexOf("localhost"), 9);
          }
          else
          {
            uri = trimmed;
          }
        }
        catch (Exception)
        {
          if (this.viewModel.contents.UseHttps)
          {
            uri = "https://";
          }
          else
          {
            uri = "http://";
          }
        }

        return uri;
      }

      /// <summary>
      /// Starts the pick as a task with no cancellation token; the directory dialog opens only
      /// after switching to the UI thread.
      /// </summary>
      Task Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService.PickDownloadPath()
      {
        FSharpAsync<Unit> pick = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PickDownloadPathDelayed(this.prism, this.viewModel));
        return FSharpAsync.StartAsTask<Unit>(pick, null, null);
      }

      /// <summary>
      /// On the Connect step Next is always enabled. On later steps the selected type's required
      /// fields must be non-empty, host and instance on-prem, environment for cloud, host and
      /// container for CosmoAlpaca, and the download path must pass IsDownloadPathValid.
      /// </summary>
      bool Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService.NextEnabled()
      {
        if (this.viewModel.contents.CurrentStep == OpenFromBcStep.Connect)
        {
          return true;
        }

        bool serverFilled;
        switch (this.viewModel.contents.ServiceType)
        {
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.OnPrem:
            {
              if (this.viewModel.contents.HostName.Length > 0)
              {
                serverFilled = this.viewModel.contents.Instance.Length > 0;
              }
              else
              {
                serverFilled = false;
              }
            }

            break;
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.Cloud:
            {
              serverFilled = this.viewModel.contents.Environment.Length > 0;
            }

            break;
          case Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.BcServiceType.CosmoAlpaca:
            {
              if (this.viewModel.contents.CosmoAlpacaHostName.Length > 0)
              {
                serverFilled = this.viewModel.contents.CosmoAlpacaContainer.Length > 0;
              }
              else
              {
                serverFilled = false;
              }
            }

            break;
          default:
            throw new MatchFailureException(SourceFile, 427, 42);
        }

        if (serverFilled)
        {
          return OpenFromServiceWindowViewModelMapExtensions.IsDownloadPathValid(this.viewModel.contents);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Runs NextStep as a task with no cancellation token; the window's token only governs the
      /// download that NextStep may start.
      /// </summary>
      Task Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.IOpenFromService.NextAsync()
      {
        FSharpAsync<Unit> next = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NextStep(this.prism, this.window, this.viewModel, this.cts));
        return FSharpAsync.StartAsTask<Unit>(next, null, null);
      }
    }

    [Serializable]
    internal sealed class PickDownloadPathOnUi : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerNonUserCode]
      internal PickDownloadPathOnUi(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel)
      {
        this.prism = prism;
        this.viewModel = viewModel;
      }

      /// <summary>
      /// Opens the directory dialog starting at the current DownloadPath; a null result leaves
      /// DownloadPath unchanged.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        string selected = this.prism.DialogService.OpenDirectoryDialog("Where should Prism store the folder with downloaded symbol files", null, this.viewModel.contents.DownloadPath);
        if (selected == null)
        {
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          this.viewModel.contents.DownloadPath = selected;
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
      }
    }

    /// <summary>
    /// Awaits the switch to the UI thread, then runs PickDownloadPathOnUi.
    /// </summary>
    [Serializable]
    internal sealed class BindPickDownloadPath : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindPickDownloadPath(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.viewModel = viewModel;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new PickDownloadPathOnUi(this.prism, this.viewModel));
      }
    }

    [Serializable]
    internal sealed class PickDownloadPathDelayed : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerNonUserCode]
      internal PickDownloadPathDelayed(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel)
      {
        this.prism = prism;
        this.viewModel = viewModel;
      }

      /// <summary>
      /// The switch to the UI thread comes first so the directory dialog is opened there.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync<Unit> switchToUi = UIThreadExtensions.switchToUI();
        return AsyncPrimitives.MakeAsync<Unit>(new BindPickDownloadPath(this.prism, this.viewModel, switchToUi));
      }
    }

    [Serializable]
    internal sealed class NextStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal NextStep(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
      }

      /// <summary>
      /// On the Connect step this switches to the UI thread and loads the typed connection string.
      /// Otherwise PrepareDownloadFolder runs before any thread switch, and its dialogs and
      /// notifications decide whether the download starts; an Error result ends the step with
      /// nothing else done.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync<Unit> switchToUi;
        if (this.viewModel.contents.CurrentStep == OpenFromBcStep.Connect)
        {
          switchToUi = UIThreadExtensions.switchToUI();
          return AsyncPrimitives.MakeAsync<Unit>(new BindConnectFromConnectionString(this.prism, this.window, this.viewModel, switchToUi));
        }

        FSharpResult<Unit, Unit> prepared = OpenFromServiceWindowViewModelMapExtensions.PrepareDownloadFolder(this.viewModel.contents, this.prism);
        if (prepared.IsOk)
        {
          switchToUi = UIThreadExtensions.switchToUI();
          return AsyncPrimitives.MakeAsync<Unit>(new BindStartDownload(this.prism, this.viewModel, this.cts, switchToUi));
        }
        else
        {
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
      }
    }

    [Serializable]
    internal sealed class ConnectFromConnectionString : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerNonUserCode]
      internal ConnectFromConnectionString(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
      }

      /// <summary>
      /// Loads the view model from its ConnectionString, then ShowDetailsAndRecenter moves the
      /// window to the Details step.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync<Unit> load = OpenFromServiceWindowViewModelMapExtensions.LoadAsync(this.viewModel.contents, this.prism, this.viewModel.contents.ConnectionString);
        return AsyncPrimitives.MakeAsync<Unit>(new BindShowDetails(this.window, this.viewModel, load));
      }
    }

    [Serializable]
    internal sealed class ShowDetailsAndRecenter : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerNonUserCode]
      internal ShowDetailsAndRecenter(System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel)
      {
        this.window = window;
        this.viewModel = viewModel;
      }

      /// <summary>
      /// UpdateLayout runs before Height is read again so the Details page's size is applied first.
      /// Top then moves up by half the height gained, keeping the window's vertical centre fixed:
      /// height 400 to 600 with Top 200 gives Top 100.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        double previousHeight = this.window.Height;
        this.viewModel.contents.CurrentStep = OpenFromBcStep.Details;
        this.viewModel.contents.UpdatePage();
        this.window.UpdateLayout();
        this.window.Top = this.window.Top - (this.window.Height - previousHeight) / 2d;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Awaits the connection-string load, then runs ShowDetailsAndRecenter; a failed load skips the
    /// step change.
    /// </summary>
    [Serializable]
    internal sealed class BindShowDetails : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindShowDetails(System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, FSharpAsync<Unit> computation)
      {
        this.window = window;
        this.viewModel = viewModel;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new ShowDetailsAndRecenter(this.window, this.viewModel));
      }
    }

    /// <summary>
    /// Awaits the switch to the UI thread, then runs ConnectFromConnectionString.
    /// </summary>
    [Serializable]
    internal sealed class BindConnectFromConnectionString : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindConnectFromConnectionString(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new ConnectFromConnectionString(this.prism, this.window, this.viewModel));
      }
    }

    [Serializable]
    internal sealed class StartDownloadOnUi : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal StartDownloadOnUi(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.viewModel = viewModel;
        this.cts = cts;
      }

      /// <summary>
      /// UpdatePage refreshes the page first, then CycleAsync at ApplicationIdle priority lets
      /// pending higher-priority dispatcher work, rendering included, run before the download
      /// begins.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.viewModel.contents.UpdatePage();
        FSharpAsync<Unit> cycle = UIThread.CycleAsync(DispatcherPriority.ApplicationIdle);
        return AsyncPrimitives.MakeAsync<Unit>(new BindCycleThenStart(this.prism, this.viewModel, this.cts, cycle));
      }
    }

    /// <summary>
    /// Awaits the switch to the UI thread, then runs StartDownloadOnUi.
    /// </summary>
    [Serializable]
    internal sealed class BindStartDownload : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindStartDownload(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.viewModel = viewModel;
        this.cts = cts;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new StartDownloadOnUi(this.prism, this.viewModel, this.cts));
      }
    }

    [Serializable]
    internal sealed class StartDownload : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal StartDownload(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.viewModel = viewModel;
        this.cts = cts;
      }

      /// <summary>
      /// StartImmediate runs DownloadAsync on the current thread until its first asynchronous wait
      /// and then returns, so NextAsync's task completes without waiting for the download. The
      /// window's token is passed along, so closing the window cancels the download.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        FSharpAsync.StartImmediate(OpenFromServiceWindowViewModelMapExtensions.DownloadAsync(this.viewModel.contents, this.prism), FSharpOption<CancellationToken>.Some(this.cts.Token));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Awaits the dispatcher cycle, then runs StartDownload.
    /// </summary>
    [Serializable]
    internal sealed class BindCycleThenStart : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public IPrismService prism;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindCycleThenStart(IPrismService prism, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.viewModel = viewModel;
        this.cts = cts;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new StartDownload(this.prism, this.viewModel, this.cts));
      }
    }

    [Serializable]
    internal sealed class AfterAccountsLoaded : FSharpFunc<IEnumerable<IAccount>, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal AfterAccountsLoaded(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
      }

      /// <summary>
      /// The accounts are copied once into a list because they are walked twice: once to fill the
      /// list, once to check for exactly one account.
      /// </summary>
      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(IEnumerable<IAccount> accounts)
      {
        FSharpList<IAccount> accountList = SeqModule.ToList<IAccount>(accounts);
        FSharpAsync<Unit> switchToUi = UIThreadExtensions.switchToUI();
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new BindFillAccountList(this.prism, this.window, this.viewModel, this.cts, accountList, switchToUi));
      }
    }

    /// <summary>
    /// Awaits the account enumeration, then runs AfterAccountsLoaded with the result.
    /// </summary>
    [Serializable]
    internal sealed class BindAccounts : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<IEnumerable<IAccount>> computation;

      [DebuggerNonUserCode]
      internal BindAccounts(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpAsync<IEnumerable<IAccount>> computation)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, IEnumerable<IAccount>>(ctxt, this.computation, new AfterAccountsLoaded(this.prism, this.window, this.viewModel, this.cts));
      }
    }

    [Serializable]
    internal sealed class FillAccountList : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      public FSharpList<IAccount> accounts;

      [DebuggerNonUserCode]
      internal FillAccountList(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpList<IAccount> accounts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
        this.accounts = accounts;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        // The Sign in entry, keyed by the empty string, goes in first, ahead of the known
        // accounts.
        this.viewModel.contents.EntraAccountList.TryAdd("", "Sign in");
        // Adds each account under its home account identifier with its Username, then runs
        // SelectSingleAccount.
        FSharpAsync<Unit> addAccounts = ExtraTopLevelOperators.DefaultAsyncBuilder.For<IAccount>(this.accounts, new AddAccount(this.viewModel));
        FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> selectAccount = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new SelectSingleAccount(this.prism, this.window, this.viewModel, this.cts, this.accounts));
        FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> thenSelect = new ThenSelectSingleAccount(selectAccount);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new SequenceAccountList(addAccounts, thenSelect));
      }
    }

    /// <summary>
    /// Awaits the switch to the UI thread, then runs FillAccountList.
    /// </summary>
    [Serializable]
    internal sealed class BindFillAccountList : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      public FSharpList<IAccount> accounts;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      [DebuggerNonUserCode]
      internal BindFillAccountList(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpList<IAccount> accounts, FSharpAsync<Unit> computation)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
        this.accounts = accounts;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Unit>(ctxt, this.computation, new FillAccountList(this.prism, this.window, this.viewModel, this.cts, this.accounts));
      }
    }

    [Serializable]
    internal sealed class AddAccount : FSharpFunc<IAccount, FSharpAsync<Unit>>
    {
      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      [DebuggerNonUserCode]
      internal AddAccount(FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel)
      {
        this.viewModel = viewModel;
      }

      /// <summary>
      /// The home account identifier is the key, so it matches the AccountId that
      /// SelectSingleAccount and Download use.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(IAccount account)
      {
        this.viewModel.contents.EntraAccountList.TryAdd(account.HomeAccountId.Identifier, account.Username);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Continuation that returns the stored SelectSingleAccount computation after the accounts have
    /// been added.
    /// </summary>
    [Serializable]
    internal sealed class ThenSelectSingleAccount : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation2;

      [DebuggerNonUserCode]
      internal ThenSelectSingleAccount(FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs the account additions, then the single-account selection and window preparation.
    /// </summary>
    [Serializable]
    internal sealed class SequenceAccountList : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> part2;

      [DebuggerNonUserCode]
      internal SequenceAccountList(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Continuation that returns the stored PrepareWindow computation after the account selection.
    /// </summary>
    [Serializable]
    internal sealed class ThenPrepareWindow : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation2;

      [DebuggerNonUserCode]
      internal ThenPrepareWindow(FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        return this.computation2;
      }
    }

    /// <summary>
    /// Runs the optional account selection, then PrepareWindow.
    /// </summary>
    [Serializable]
    internal sealed class SequenceSingleAccount : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> part2;

      [DebuggerNonUserCode]
      internal SequenceSingleAccount(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncPrimitives.Bind<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>, Unit>(ctxt, this.computation1, this.part2);
      }
    }

    [Serializable]
    internal sealed class SelectSingleAccount : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      public FSharpList<IAccount> accounts;

      [DebuggerNonUserCode]
      internal SelectSingleAccount(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts, FSharpList<IAccount> accounts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
        this.accounts = accounts;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        FSharpAsync<Unit> selected;
        // Exactly one known account, a non-empty list with an empty tail, is preselected as
        // AccountId; with none or several, AccountId stays as the view model set it.
        if (!this.accounts.IsEmpty && this.accounts.Tail.IsEmpty)
        {
          IAccount account = this.accounts.Head;
          this.viewModel.contents.AccountId = account.HomeAccountId.Identifier;
          selected = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          selected = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> prepareWindow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new PrepareWindow(this.prism, this.window, this.viewModel, this.cts));
        FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>> thenPrepare = new ThenPrepareWindow(prepareWindow);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new SequenceSingleAccount(selected, thenPrepare));
      }
    }

    [Serializable]
    internal sealed class PrepareWindow : FSharpFunc<Unit, FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>>
    {
      public IPrismService prism;

      public System.Windows.Window window;

      public FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel;

      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal PrepareWindow(IPrismService prism, System.Windows.Window window, FSharpRef<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel> viewModel, CancellationTokenSource cts)
      {
        this.prism = prism;
        this.window = window;
        this.viewModel = viewModel;
        this.cts = cts;
      }

      public override FSharpAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> Invoke(Unit unit)
      {
        // Owner is the main window, and DataContext is the view model taken from the shared cell,
        // which has been filled by this point.
        this.window.Owner = this.prism.WindowService.GetWindow(PrismWindowKind.Main);
        this.window.DataContext = this.viewModel.contents;
        // Subscribes to the window's Closing event through an observable built from the add and
        // remove handlers; CancelOnClosing ignores the event arguments, so it cancels the token
        // without vetoing the close.
        CommonExtensions.AddToObservable<CancelEventArgs>(
          RuntimeHelpers.CreateEvent<CancelEventHandler, CancelEventArgs>(new AddClosingHandler(this.window), new RemoveClosingHandler(this.window), ClosingHandlerFactory.Instance),
          new CancelOnClosing(this.cts));
        Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel viewModelContents = this.viewModel.contents;
        Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> result = new Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>(viewModelContents, this.window);
        return AsyncPrimitives.MakeAsync<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>(new ReturnPreparedWindow(result));
      }
    }

    /// <summary>
    /// Adds the given handler to the window's Closing event; used as the add half of the event
    /// passed to CreateEvent.
    /// </summary>
    [Serializable]
    internal sealed class AddClosingHandler : FSharpFunc<CancelEventHandler, Unit>
    {
      public System.Windows.Window window;

      [DebuggerNonUserCode]
      internal AddClosingHandler(System.Windows.Window window)
      {
        this.window = window;
      }

      public override Unit Invoke(CancelEventHandler eventDelegate)
      {
        this.window.Closing += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Removes the given handler from the window's Closing event; the remove half of the same
    /// event.
    /// </summary>
    [Serializable]
    internal sealed class RemoveClosingHandler : FSharpFunc<CancelEventHandler, Unit>
    {
      public System.Windows.Window window;

      [DebuggerNonUserCode]
      internal RemoveClosingHandler(System.Windows.Window window)
      {
        this.window = window;
      }

      public override Unit Invoke(CancelEventHandler eventDelegate)
      {
        this.window.Closing -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Adapts a two-step function of sender and arguments to the sender-and-arguments shape that
    /// CancelEventHandler needs.
    /// </summary>
    [Serializable]
    internal sealed class ClosingInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;

      public ClosingInvoker(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, CancelEventArgs e)
      {
        FSharpFunc<object, CancelEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    /// <summary>
    /// Wraps each callback in a ClosingInvoker so it can be attached as a CancelEventHandler.
    /// </summary>
    [Serializable]
    internal sealed class ClosingHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>, CancelEventHandler>
    {
      [DebuggerNonUserCode]
      internal ClosingHandlerFactory()
      {
      }

      public override CancelEventHandler Invoke(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
      {
        return new CancelEventHandler(new ClosingInvoker(callback).Invoke);
      }

      /// <summary>
      /// Shared stateless instance used when the Closing event is built.
      /// </summary>
      internal static readonly ClosingHandlerFactory Instance = new ClosingHandlerFactory();
    }

    [Serializable]
    internal sealed class CancelOnClosing : FSharpFunc<CancelEventArgs, Unit>
    {
      public CancellationTokenSource cts;

      [DebuggerNonUserCode]
      internal CancelOnClosing(CancellationTokenSource cts)
      {
        this.cts = cts;
      }

      /// <summary>
      /// Cancels the window's token on Closing, which stops a download started under it.
      /// </summary>
      public override Unit Invoke(CancelEventArgs args)
      {
        this.cts.Cancel();
        return null;
      }
    }

    /// <summary>
    /// Completes the async immediately with the prepared view model and window.
    /// </summary>
    [Serializable]
    internal sealed class ReturnPreparedWindow : FSharpFunc<AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> value;

      [DebuggerNonUserCode]
      internal ReturnPreparedWindow(Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window> value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>> ctxt)
      {
        return AsyncActivation<Tuple<Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral.OpenFromServiceWindowViewModel, System.Windows.Window>>.Success(ctxt, this.value);
      }
    }
  }
}
