/*
 * Backs a two-page dialog that collects connection details for an on-premises or cloud service and
 * a local destination folder, then connects and records the result. Create builds the view model,
 * attaches it to its window and ties a cancellation token to the window closing. PreFillInfo seeds
 * the fields from a parsed connection string. Property setters validate input, keep dependent
 * values such as the suggested folder name and ports in step, and raise change notifications for
 * derived properties. ServiceInfo turns the current fields into a service description, which
 * connectAndSaveAsync uses to connect and, on success, save settings and set ConnectResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
[Serializable]
public sealed partial class OpenFromServiceViewModel : WindowViewModel, IDataErrorInfo
{
  internal Window window;
  internal IPrismService context;
  internal System.Threading.CancellationToken cancellationToken;
  internal string connectionString;
  /// <summary>
  /// Selects which page is shown; the Is…Page properties, the visibilities and the Next button's
  /// label and enablement all read it.
  /// </summary>
  internal CurrentPage currentPage;
  internal BcServiceType serviceType;
  /// <summary>
  /// Stays at its initial value until a connection succeeds, when connectAndSaveAsync stores the
  /// service info, credentials and destination path here.
  /// </summary>
  internal FSharpResult<Tuple<BcService.BcServiceInfo.ServiceInfo, BcService.BcServiceInfo.Credentials, FileSystem.FilePath>, Unit> connectResult;
  internal string hostName;
  internal bool useHttps;
  internal string instance;
  internal string onPremTenant;
  internal OnPremAuthType authType;
  internal string userName;
  internal bool storeCredentials;
  internal bool userPassAttention;
  /// <summary>
  /// Zero means no explicit port; the Port getter shows it as an empty string, and UpdatePorts
  /// resets a port equal to the scheme default to zero.
  /// </summary>
  internal ushort port;
  internal ushort oDataPort;
  /// <summary>
  /// ValueNone means the endpoint follows useHttps; once set through the property it holds its own
  /// value.
  /// </summary>
  internal FSharpValueOption<bool> oDataPortUseSsl;
  internal ushort devPort;
  internal FSharpValueOption<bool> devPortUseSsl;
  internal bool moreOptionsExpanded;
  internal string tenant;
  internal string environment;
  internal Dictionary<string, string> entraAccounts;
  internal string accountId;
  internal bool storeEntraCredentials;
  internal string downloadPath;
  internal string onPremFolderName;
  internal string cloudFolderName;
  internal string lastOverWriteConfirmPath;
  internal IEqualityComparer<FileSystem.FilePath> pathComparer;

  /// <summary>
  /// The token source is cancelled when the window starts closing, so a connection still running
  /// under this view model's token is cancelled with it. The window is owned by the main window and
  /// uses the new view model as its DataContext.
  /// </summary>
  public static Tuple<OpenFromServiceViewModel, Window> Create(
    IPrismService prismService)
  {
    var window = prismService.WindowService.GetWindow(WindowKind.OpenFromServiceWindow);
    var source = new System.Threading.CancellationTokenSource();
    var viewModel = new OpenFromServiceViewModel(prismService, window, source.Token);
    window.Owner = prismService.WindowService.GetWindow(WindowKind.MainWindow);
    window.DataContext = viewModel;
    window.Closing += (sender, args) => source.Cancel();
    return new Tuple<OpenFromServiceViewModel, Window>(viewModel, window);
  }

  /// <summary>
  /// Raises change events for all three Next properties so bindings re-read them; NextCommand is
  /// rebuilt on each read, so its bound command is replaced too.
  /// </summary>
  public void UpdateNext()
  {
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("NextEnabled"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("NextCommand"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("NextButtonLabel"));
  }

  public FSharpList<BcServiceType> BcServiceTypes
  {
    // A new list is built on each read, always OnPrem followed by Cloud, which sets the order of
    // the choices shown.
    get => FSharpList<BcServiceType>.Cons(BcServiceType.OnPrem, FSharpList<BcServiceType>.Cons(BcServiceType.Cloud, FSharpList<BcServiceType>.Empty));
  }

  public FSharpList<OnPremAuthType> OnPremAuthTypes
  {
    get => FSharpList<OnPremAuthType>.Cons(OnPremAuthType.Windows, FSharpList<OnPremAuthType>.Cons(OnPremAuthType.UserPassword, FSharpList<OnPremAuthType>.Empty));
  }

  public bool IsInputStringPage
  {
    get => this.currentPage.Equals(CurrentPage.InputStringPage, LanguagePrimitives.GenericEqualityComparer);
  }

  public bool IsConnectPage
  {
    get => this.currentPage.Equals(CurrentPage.ConnectPage, LanguagePrimitives.GenericEqualityComparer);
  }

  public string NextButtonLabel
  {
    get
    {
      if (this.IsInputStringPage)
        return "Continue";
      return "Connect";
    }
  }

  /// <summary>
  /// Cloud fields show only on the connect page with the Cloud type; OnPremVisibility mirrors this
  /// for OnPrem.
  /// </summary>
  public Visibility CloudVisibility
  {
    get
    {
      if (this.currentPage.IsConnectPage && this.serviceType.IsCloud)
        return Visibility.Visible;
      return Visibility.Collapsed;
    }
  }

  public Visibility OnPremVisibility
  {
    get
    {
      if (this.currentPage.IsConnectPage && this.serviceType.IsOnPrem)
        return Visibility.Visible;
      return Visibility.Collapsed;
    }
  }

  public Visibility UserPassVisibility
  {
    get
    {
      // Returning OnPremVisibility adds its conditions, so the user/password fields show only for
      // OnPrem with UserPassword on the connect page.
      if (this.currentPage.IsConnectPage && this.authType.IsUserPassword)
        return this.OnPremVisibility;
      return Visibility.Collapsed;
    }
  }

  /// <summary>
  /// Called when the page, the service type or the auth type changes, since each affects the page
  /// flags, the three visibilities and the Next state.
  /// </summary>
  internal void UpdatePage()
  {
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsInputStringPage"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("IsConnectPage"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("CloudVisibility"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("OnPremVisibility"));
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("UserPassVisibility"));
    this.UpdateNext();
  }

  public bool StoreEntraCredentialsEnabled
  {
    // True only when accountId is exactly the empty string; a null accountId gives false.
    get => string.Equals(this.accountId, "");
  }

  public bool MoreOptionsExpanded
  {
    get
    {
      return this.moreOptionsExpanded;
    }
    set
    {
      this.Set<bool>(ref this.moreOptionsExpanded, value, "MoreOptionsExpanded");
    }
  }


  public string ConnectionString
  {
    get
    {
      return this.connectionString;
    }
    set
    {
      this.Set<string>(ref this.connectionString, value, "ConnectionString");
    }
  }

  public BcServiceType BcServiceType
  {
    get
    {
      return this.serviceType;
    }
    set
    {
      // SetAndThen returns false when the value is not stored, and no extra events are raised
      // then. FolderName is raised because it reads a different field for each service type.
      if (!this.SetAndThen<BcServiceType>(ref this.serviceType, value, "BcServiceType"))
        return;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("FolderName"));
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
      this.UpdatePage();
    }
  }

  public string HostName
  {
    get
    {
      return this.hostName;
    }
    set
    {
      if (string.Equals(value, this.hostName))
        return;
      // Accepts a value that Uri.CheckHostName recognises, or an empty string to clear the field;
      // any other input is dropped with no notification, so the field keeps its old value.
      if (Uri.CheckHostName(value) != UriHostNameType.Unknown || value.Length == 0)
      {
        // The old host name is kept so UpdateOnPremFolderName can tell whether the folder name was
        // still the one derived from it.
        string str = this.hostName;
        this.Set<string>(ref this.hostName, value, "HostName");
        this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
        this.UpdateOnPremFolderName(str, this.Instance);
        this.UpdateNext();
      }
    }
  }

  public bool UseHttps
  {
    get
    {
      return this.useHttps;
    }
    set
    {
      if (!this.SetAndThen<bool>(ref this.useHttps, value, "UseHttps"))
        return;
      // Endpoints without their own SSL setting follow UseHttps, so their properties change too.
      // UpdatePorts then clears a port that now equals the new scheme's default.
      this.OnPropertiesChanged(new string[2]
      {
        "ODataPortUseSsl",
        "DevPortUseSsl"
      });
      this.UpdatePorts();
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public string CloudTenant
  {
    get
    {
      return this.tenant;
    }
    set
    {
      if (!this.SetAndThen<string>(ref this.tenant, value, "CloudTenant"))
        return;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public string Environment
  {
    get
    {
      return this.environment;
    }
    set
    {
      // The old environment is read before the set so UpdateCloudFolderName can compare the folder
      // name with it.
      string str = this.environment;
      if (!this.SetAndThen<string>(ref this.environment, value, "Environment"))
        return;
      this.UpdateCloudFolderName(str);
      this.UpdateNext();
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public string OnPremTenant
  {
    get
    {
      return this.onPremTenant;
    }
    set
    {
      if (!this.SetAndThen<string>(ref this.onPremTenant, value, "OnPremTenant"))
        return;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public string Instance
  {
    get
    {
      return this.instance;
    }
    set
    {
      if (string.Equals(value, this.instance))
        return;
      string str = this.instance;
      this.Set<string>(ref this.instance, value, "Instance");
      // Passes the current host and the old instance, the mirror of the HostName setter, which
      // passes the old host and the current instance.
      this.UpdateOnPremFolderName(this.HostName, str);
      this.UpdateNext();
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public string Port
  {
    get
    {
      ushort num = this.port;
      if (num == 0)
        return "";
      return num.ToString();
    }
    set
    {
      // Text that does not parse as a port leaves the stored value unchanged; an empty string
      // parses to zero and clears the port.
      FSharpValueOption<ushort> option = this.parsePort(value);
      if (!option.IsSome || option.Value == this.port)
        return;
      ushort newValue = option.Value;
      if (!this.SetAndThen<ushort>(ref this.port, newValue, "Port"))
        return;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ApplicationUri"));
    }
  }

  public void UpdatePorts()
  {
    // Ports equal to their defaults are stored as zero. For example, with useHttps true a port of
    // 443 becomes 0, while 80 is kept; 7048 and 7049 are the fixed defaults checked for the OData
    // and development ports.
    if (this.port == (this.useHttps ? 443 : 80))
    {
      // The fields are written directly, without the Set helpers, so each change event is raised
      // by hand.
      this.port = 0;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("Port"));
    }
    if (this.oDataPort == 7048)
    {
      this.oDataPort = 0;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("ODataPort"));
    }
    if (this.devPort != 7049)
      return;
    this.devPort = 0;
    this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("DevPort"));
  }

  public string ODataPort
  {
    get
    {
      ushort num = this.oDataPort;
      if (num == 0)
        return "";
      return num.ToString();
    }
    set
    {
      FSharpValueOption<ushort> option = this.parsePort(value);
      if (!option.IsSome || option.Value == this.oDataPort)
        return;
      ushort newValue = option.Value;
      this.Set<ushort>(ref this.oDataPort, newValue, "ODataPort");
    }
  }

  public bool ODataPortUseSsl
  {
    // With no explicit value the getter returns the current useHttps.
    get => this.oDataPortUseSsl.IsSome ? this.oDataPortUseSsl.Value : this.useHttps;
    set
    {
      // Compares with the effective value, so choosing the value already inherited from useHttps
      // does not pin the setting.
      if (value == this.ODataPortUseSsl)
        return;
      this.Set<FSharpValueOption<bool>>(ref this.oDataPortUseSsl, FSharpValueOption<bool>.NewValueSome(value), "ODataPortUseSsl");
    }
  }

  public string DevPort
  {
    get
    {
      ushort num = this.devPort;
      if (num == 0)
        return "";
      return num.ToString();
    }
    set
    {
      FSharpValueOption<ushort> option = this.parsePort(value);
      if (!option.IsSome || option.Value == this.devPort)
        return;
      ushort newValue = option.Value;
      this.Set<ushort>(ref this.devPort, newValue, "DevPort");
    }
  }

  public bool DevPortUseSsl
  {
    get => this.devPortUseSsl.IsSome ? this.devPortUseSsl.Value : this.useHttps;
    set
    {
      if (value == this.DevPortUseSsl)
        return;
      this.Set<FSharpValueOption<bool>>(ref this.devPortUseSsl, FSharpValueOption<bool>.NewValueSome(value), "DevPortUseSsl");
    }
  }

  public OnPremAuthType AuthType
  {
    get
    {
      return this.authType;
    }
    set
    {
      if (!this.SetAndThen<OnPremAuthType>(ref this.authType, value, "AuthType"))
        return;
      this.UpdatePage();
    }
  }

  public string UserName
  {
    get
    {
      return this.userName;
    }
    set
    {
      if (string.Equals(value, this.userName))
        return;
      // Clearing UserPassAttention on each new user name removes the attention flag once the user
      // edits the name.
      this.userName = value;
      this.UserPassAttention = false;
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("UserName"));
    }
  }

  public bool UserPassAttention
  {
    get
    {
      return this.userPassAttention;
    }
    set
    {
      this.Set<bool>(ref this.userPassAttention, value, "UserPassAttention");
    }
  }

  public bool StoreCredentials
  {
    get
    {
      return this.storeCredentials;
    }
    set
    {
      this.Set<bool>(ref this.storeCredentials, value, "StoreCredentials");
    }
  }

  public bool StoreEntraCredentials
  {
    get
    {
      // Reads as true whenever a stored account is chosen, that is whenever the checkbox is
      // disabled, whatever the stored field holds.
      if (this.storeEntraCredentials)
        return true;
      return !this.StoreEntraCredentialsEnabled;
    }
    set
    {
      this.Set<bool>(ref this.storeEntraCredentials, value, "StoreEntraCredentials");
    }
  }

  public Dictionary<string, string> AccountList
  {
    get
    {
      return this.entraAccounts;
    }
    set
    {
      this.Set<Dictionary<string, string>>(ref this.entraAccounts, value, "AccountList");
    }
  }

  public string AccountId
  {
    get
    {
      return this.accountId;
    }
    set
    {
      this.Set<string>(ref this.accountId, value, "AccountId");
      // Both Entra credential properties depend on accountId, so they are raised after every set.
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("StoreEntraCredentialsEnabled"));
      this.propertyChanged.Trigger(this, new PropertyChangedEventArgs("StoreEntraCredentials"));
    }
  }

  public string DownloadPath
  {
    get
    {
      return this.downloadPath;
    }
    set
    {
      // A non-empty path that PathSyntax rejects is ignored, but UpdateNext still runs so the Next
      // state is refreshed.
      if (FileSystem.PathSyntax.IsValidPath(value) || value.Length == 0)
        this.Set<string>(ref this.downloadPath, value, "DownloadPath");
      this.UpdateNext();
    }
  }

  public string FolderName
  {
    get
    {
      OpenFromServiceViewModel serviceViewModel = this;
      // Each service type keeps its own folder name, so switching type shows that type's name and
      // keeps the other.
      return serviceViewModel.serviceType.IsCloud ? serviceViewModel.cloudFolderName : serviceViewModel.onPremFolderName;
    }
    set
    {
      OpenFromServiceViewModel serviceViewModel = this;
      // A name that is not a valid single path segment is dropped unless it is empty; the value
      // goes to the field for the current service type.
      if (FileSystem.PathSyntax.IsValidPathSegment(value) || value.Length == 0)
      {
        if (serviceViewModel.serviceType.IsCloud)
          serviceViewModel.Set<string>(ref serviceViewModel.cloudFolderName, value, "FolderName");
        else
          serviceViewModel.Set<string>(ref serviceViewModel.onPremFolderName, value, "FolderName");
      }
      serviceViewModel.UpdateNext();
    }
  }

  /// <summary>
  /// Replaces the folder name only if it still equals the name derived from the previous host and
  /// instance, so a name the user typed is kept. Example: host "srv" and instance "" give folder
  /// "srv"; setting instance to "BC" matches makeFolderName("srv", "") and changes the folder to
  /// "srv_BC".
  /// </summary>
  internal void UpdateOnPremFolderName(string prevHostName, string prevInstance)
  {
    if (!string.Equals(this.FolderName, this.makeFolderName(prevHostName, prevInstance)))
      return;
    this.FolderName = this.makeFolderName(this.HostName, this.Instance);
  }

  /// <summary>
  /// Same rule for cloud: the folder follows the environment only while it still equals the
  /// previous environment name.
  /// </summary>
  internal void UpdateCloudFolderName(string prevEnv)
  {
    if (!string.Equals(this.FolderName, prevEnv))
      return;
    this.FolderName = this.Environment;
  }

  public bool IsValidDestination
  {
    // The length checks come first, so an empty path or folder fails before any syntax check. The
    // path must also be rooted, and the combined destination must itself be a valid path.
    get => this.DownloadPath.Length > 0 && this.FolderName.Length > 0 && FileSystem.PathSyntax.IsValidPath(this.DownloadPath) && System.IO.Path.IsPathRooted(this.DownloadPath) && FileSystem.PathSyntax.IsValidPathSegment(this.FolderName) && FileSystem.PathSyntax.IsValidPath(this.DestinationPath);
  }

  /// <summary>
  /// Example: download path "C:\Dl" and folder "srv_BC" give "C:\Dl\srv_BC".
  /// </summary>
  internal string DestinationPath => Path.Combine(this.downloadPath, this.FolderName);

  internal void PreFillInfo(string connectionString)
  {
    BcService.BcServiceInfo.ServiceInfo serviceInfo;
    BcService.BcServiceInfo.Credentials credentials;
    // A string that does not parse falls back to default on-prem info with empty basic
    // credentials.
    FSharpValueOption<Tuple<BcService.BcServiceInfo.ServiceInfo, BcService.BcServiceInfo.Credentials>> parsed = BcService.BcServiceInfo.ServiceInfo.TryParse(connectionString);
    if (parsed.IsSome)
    {
      BcService.BcServiceInfo.ServiceInfo item1 = parsed.Value.Item1;
      BcService.BcServiceInfo.Credentials item2 = parsed.Value.Item2;
      serviceInfo = item1;
      credentials = item2;
    }
    else
    {
      serviceInfo = BcService.BcServiceInfo.ServiceInfo.NewOnPrem(BcService.BcServiceInfo.OnPremServiceInfo.Default);
      credentials = BcService.BcServiceInfo.Credentials.NewBasicCredentials(new BcService.BcCredentialManager.BasicCredentials("", ""));
    }

    switch (serviceInfo)
    {
      case BcService.BcServiceInfo.ServiceInfo.OnPrem onPrem:
        BcService.BcServiceInfo.OnPremServiceInfo serviceInfo1 = onPrem.Item;
        // The service type is set before host and instance so that their folder-name updates go to
        // the on-prem folder field.
        this.BcServiceType = BcServiceType.OnPrem;
        this.HostName = serviceInfo1.HostName;
        // UseHttps runs UpdatePorts before the parsed port is stored below, so the parsed port is
        // not cleared even if it equals the scheme default.
        this.UseHttps = serviceInfo1.ApplicationService.UseSsl;
        this.Instance = serviceInfo1.Instance;
        if (credentials is BcService.BcServiceInfo.Credentials.BasicCredentials basicCredentials)
        {
          BcService.BcCredentialManager.BasicCredentials basicCredentialsItem = basicCredentials.Item;
          this.UserName = basicCredentialsItem.UserName;
          this.AuthType = OnPremAuthType.UserPassword;
        }
        else
          this.AuthType = OnPremAuthType.Windows;
        // The options section opens when the parsed info has a tenant, so the tenant is not
        // hidden.
        this.MoreOptionsExpanded = serviceInfo1.Tenant != null;
        this.OnPremTenant = serviceInfo1.Tenant == null ? "" : serviceInfo1.Tenant.Value;
        if (serviceInfo1.ApplicationService.Port.IsSome)
        {
          ushort num = serviceInfo1.ApplicationService.Port.Value;
          // Written straight to the field, bypassing the Port setter and its parsing; the events
          // are raised by hand.
          this.port = num;
          this.OnPropertiesChanged(new string[1] { "Port" });
        }
        this.OnPropertiesChanged(new string[1] { "ApplicationUri" });
        break;
      case BcService.BcServiceInfo.ServiceInfo.Cloud cloud:
        BcService.BcServiceInfo.CloudServiceInfo serviceInfo2 = cloud.Item;
        this.BcServiceType = BcServiceType.Cloud;
        this.CloudTenant = serviceInfo2.Tenant;
        if (serviceInfo2.Environment.Length > 0)
        {
          this.Environment = serviceInfo2.Environment;
          break;
        }
        break;
    }
    // Uses the first of the default and last download paths that exists as a directory, or an
    // empty string if neither does.
    this.DownloadPath = SeqModule.TryFind<string>(FSharpFunc<string, bool>.FromConverter(path => Directory.Exists(path)), FSharpList<string>.Cons(PrismSettings.Instance.DefaultDownloadPath, FSharpList<string>.Cons(PrismSettings.Instance.LastDownloadPath, FSharpList<string>.Empty))) is FSharpOption<string> fsharpOption ? fsharpOption.Value : "";
  }

  internal FSharpResult<Unit, Unit> VerifyPaths
  {
    get
    {
      // Callers must check IsValidDestination first; an invalid destination throws instead of
      // returning Error.
      if (!this.IsValidDestination)
        throw new Exception($"Invalid path '{this.DownloadPath}' '{this.FolderName}'");
      // An existing destination that is a file is rejected; an existing folder goes to
      // confirmOverwrite, whose result is returned.
      if (this.pathExists(this.DestinationPath))
      {
        if (System.IO.File.Exists(this.DestinationPath))
        {
          this.notifications.NotifyError("Invalid path", FSharpOption<string>.Some("The target folder is a file"), null, null, null, null, null);
          return FSharpResult<Unit, Unit>.NewError(null);
        }
        return this.confirmOverwrite();
      }
      if (this.pathExists(this.DownloadPath))
      {
        if (System.IO.File.Exists(this.DownloadPath))
        {
          this.notifications.NotifyError("Invalid path", FSharpOption<string>.Some("The download folder is a file"), null, null, null, null, null);
          return FSharpResult<Unit, Unit>.NewError(null);
        }
        // When only the parent exists, creating the destination checks that it can be made. The
        // probe folder is then deleted, and a failed delete is ignored, so the result is the
        // result of creating it.
        FSharpResult<Unit, Unit> ok = this.tryCreateFolder(this.DestinationPath);
        if (ok.IsOk)
        {
          try
          {
            Directory.Delete(this.DestinationPath);
          }
          catch (Exception)
          {
          }
        }
        return ok;
      }
      // Neither the destination nor its parent exists, so there is nowhere to create the folder.
      this.notifications.NotifyError("Invalid path", FSharpOption<string>.Some("The download folder does not exist"), null, null, null, null, null);
      return FSharpResult<Unit, Unit>.NewError(null);
    }
  }

  public ICommand PickDownloadPath
  {
    get => FuncCommand.New(this.pickFolder<object>());
  }

  public BcService.BcServiceInfo.ServiceInfo ServiceInfo
  {
    get
    {
      OpenFromServiceViewModel serviceViewModel = this;
      // Cloud info uses the environment, tenant and chosen account id; the on-prem fields are not
      // used.
      if (serviceViewModel.serviceType.IsCloud)
        return BcService.BcServiceInfo.ServiceInfo.NewCloud(new BcService.BcServiceInfo.CloudServiceInfo(serviceViewModel.Environment, serviceViewModel.CloudTenant, serviceViewModel.accountId));
      string hostName = serviceViewModel.hostName;
      string instance = serviceViewModel.instance;
      // An empty tenant becomes None rather than an empty string.
      FSharpOption<string> tenant = serviceViewModel.onPremTenant.Length > 0 ? FSharpOption<string>.Some(serviceViewModel.onPremTenant) : null;
      BcService.BcServiceInfo.CredentialIdentifier authentication;
      // Only the user name goes into the description; no password is stored here.
      if (serviceViewModel.authType.IsUserPassword)
        authentication = BcService.BcServiceInfo.CredentialIdentifier.NewBasic(serviceViewModel.userName);
      else
        authentication = BcService.BcServiceInfo.CredentialIdentifier.Windows;
      bool serviceUseHttps = serviceViewModel.useHttps;
      ushort port = serviceViewModel.port;
      // Each endpoint gets its stored port together with its default, 443 or 80 by scheme, 7048
      // for OData and 7049 for development, while SSL comes from the effective per-endpoint
      // settings.
      ushort num = serviceViewModel.useHttps ? (ushort) 443 : (ushort) 80;
      return BcService.BcServiceInfo.ServiceInfo.NewOnPrem(new BcService.BcServiceInfo.OnPremServiceInfo(hostName, instance, tenant, authentication, new BcService.BcServiceInfo.EndPointInfo(serviceUseHttps, BcService.BcServiceInfo.EndPointInfo.NonDefaultPortVOption(port, num)), new BcService.BcServiceInfo.EndPointInfo(serviceViewModel.ODataPortUseSsl, BcService.BcServiceInfo.EndPointInfo.NonDefaultPortVOption(serviceViewModel.oDataPort, (ushort) 7048)), new BcService.BcServiceInfo.EndPointInfo(serviceViewModel.DevPortUseSsl, BcService.BcServiceInfo.EndPointInfo.NonDefaultPortVOption(serviceViewModel.devPort, (ushort) 7049))));
    }
  }

  public string ApplicationUri
  {
    get
    {
      OpenFromServiceViewModel serviceViewModel = this;
      string applicationUrl;
      try
      {
        applicationUrl = serviceViewModel.ServiceInfo.ApplicationUrl.AbsoluteUri.TrimEnd('/');
      }
      catch (Exception)
      {
        applicationUrl = !serviceViewModel.useHttps ? "http://" : "https://";
      }
      return applicationUrl;
    }
  }

  public FSharpAsync<Unit> ConnectAsync()
  {
    // Delay defers the work, so connectAndSaveAsync starts only when the returned async is run,
    // not when ConnectAsync is called.
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => FSharpAsync.AwaitTask<Unit>(this.connectAndSaveAsync())));
  }

  internal async Task<Unit> connectAndSaveAsync()
  {
    BcService.BcServiceInfo.ServiceInfo serviceInfo = this.ServiceInfo;
    FileSystem.FilePath path = FileSystem.FilePath.NewFilePath(this.DestinationPath);
    // The default Windows credentials are taken here, and these are what get saved and returned in
    // ConnectResult.
    BcService.BcServiceInfo.Credentials credentials = BcService.BcServiceInfo.Credentials.NewWindowsCredentials(this.context.SettingsModel.GetDefaultCredentials());
    // Runs under the window's cancellation token, so closing the window cancels a connection still
    // in progress.
    FSharpResult<Unit, Unit> result = await FSharpAsync.StartAsTask<FSharpResult<Unit, Unit>>(OpenFromServiceViewModel.ReDownloadAsync(this.context, path, serviceInfo, null), null, FSharpOption<CancellationToken>.Some(this.cancellationToken));
    if (result.IsOk)
    {
      // Settings, history and connectResult are updated through the window dispatcher, on the
      // window's thread. On failure none of them change, so ConnectResult keeps its initial value.
      this.window.Dispatcher.Invoke(() =>
      {
        PrismSettings.Instance.LastServer = this.ConnectionString;
        this.context.SettingsModel.Save();
        this.context.HistoryModel.LogServerAccess(serviceInfo);
        this.context.SettingsModel.UpsertServerCredentials(serviceInfo, InputConnectionStringViewModel.getCredentials(credentials));
        this.context.SettingsModel.Save();
        this.connectResult = FSharpResult<Tuple<BcService.BcServiceInfo.ServiceInfo, BcService.BcServiceInfo.Credentials, FileSystem.FilePath>, Unit>.NewOk(Tuple.Create<BcService.BcServiceInfo.ServiceInfo, BcService.BcServiceInfo.Credentials, FileSystem.FilePath>(serviceInfo, credentials, path));
      });
    }
    // F# unit is represented as null in .NET, so null is the Unit result.
    return null;
  }

  public static FSharpAsync<FSharpResult<Unit, Unit>> ReDownloadAsync(
    IPrismService context,
    FileSystem.FilePath path,
    BcService.BcServiceInfo.ServiceInfo si,
    [OptionalArgument] FSharpOption<bool> redownload)
  {
    // The redownload argument is passed through Delay and not read; the work is
    // loadConnectionAsync.
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<Unit, Unit>>(FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Unit>>>.FromConverter(_ => FSharpAsync.AwaitTask<FSharpResult<Unit, Unit>>(OpenFromServiceViewModel.loadConnectionAsync(context, path, si))));
  }

  internal static async Task<FSharpResult<Unit, Unit>> loadConnectionAsync(
    IPrismService context,
    FileSystem.FilePath path,
    BcService.BcServiceInfo.ServiceInfo si)
  {
    BcService.BcServiceInfo.CredentialSource credentialSource;
    // On-prem connections get the default Windows credentials as a fallback source, while cloud
    // connections use the fixed source.
    if (si is BcService.BcServiceInfo.ServiceInfo.OnPrem)
      credentialSource = BcService.BcServiceInfo.CredentialSource.NewFallBack(BcService.BcServiceInfo.Credentials.NewWindowsCredentials(context.SettingsModel.GetDefaultCredentials()));
    else
      credentialSource = BcService.BcServiceInfo.CredentialSource.Fixed;
    try
    {
      var loaded = await FSharpAsync.StartAsTask(PrismServer.ConnectionString.LoadConnection(credentialSource, path, new BcService.BcCredentialManager.CredentialManager(), si, FSharpValueOption<bool>.Some(false), FSharpValueOption<bool>.Some(false)), null, null);
      // The loaded value is reduced to Ok or Error, so a caller learns only whether loading
      // succeeded.
      return loaded.IsOk ? FSharpResult<Unit, Unit>.NewOk(null) : FSharpResult<Unit, Unit>.NewError(null);
    }
    catch (Exception)
    {
      // Any exception during loading also becomes Error, so callers never see it thrown.
      return FSharpResult<Unit, Unit>.NewError(null);
    }
  }

  public FSharpResult<Tuple<BcService.BcServiceInfo.ServiceInfo, BcService.BcServiceInfo.Credentials, FileSystem.FilePath>, Unit> ConnectResult => this.connectResult;

  public bool NextEnabled
  {
    get
    {
      OpenFromServiceViewModel serviceViewModel = this;
      if (serviceViewModel.IsInputStringPage)
        return true;
      // The input page always allows Next. The connect page needs an environment for cloud, or a
      // host and an instance for on-prem, and in both cases a valid destination.
      return serviceViewModel.serviceType.IsCloud ? serviceViewModel.Environment.Length > 0 && serviceViewModel.IsValidDestination : serviceViewModel.HostName.Length > 0 && serviceViewModel.Instance.Length > 0 && serviceViewModel.IsValidDestination;
    }
  }

  public ICommand NextCommand
  {
    get
    {
      // A new command is built on each read; its can-execute check reads NextEnabled, and the
      // action comes from goNext.
      return FuncCommand.New(FSharpFunc<object, bool>.FromConverter(_param1 => this.NextEnabled), this.goNext<object>());
    }
  }

  string IDataErrorInfo.Error => "";

  /// <summary>
  /// An empty string means no error. Only HostName, Instance, DownloadPath, FolderName and
  /// Environment are checked, for emptiness, and DownloadPath also for being absolute.
  /// </summary>
  string IDataErrorInfo.this[string x]
  {
    get
    {
      OpenFromServiceViewModel serviceViewModel = this;
      if (!string.Equals(x, "HostName"))
      {
        if (string.Equals(x, "Instance"))
        {
          if (serviceViewModel.Instance.Length == 0)
            return "Enter an instance name";
        }
        else if (string.Equals(x, "DownloadPath"))
        {
          if (serviceViewModel.DownloadPath.Length == 0)
            return "Enter a download path";
          if (!System.IO.Path.IsPathRooted(serviceViewModel.DownloadPath))
            return "Download path must be an absolute path";
        }
        else if (string.Equals(x, "FolderName"))
        {
          if (serviceViewModel.FolderName.Length == 0)
            return "Enter a folder name";
        }
        else if (string.Equals(x, "Environment") && serviceViewModel.Environment.Length == 0)
          return "Enter environment name";
      }
      else if (serviceViewModel.HostName.Length == 0)
        return "Enter a hostname";
      return "";
    }
  }

  internal string getFileName(string path)
  {
    return System.IO.Path.GetFileName(path);
  }

  internal string getDirName(string path)
  {
    return System.IO.Path.GetDirectoryName(path);
  }

  internal bool pathExists(string path)
  {
    return Path.Exists(path);
  }

  internal FSharpValueOption<ushort> parsePort(string value)
  {
    // Empty input gives Some 0, which clears the port. "8080" gives Some 8080, while "abc" or
    // "70000", beyond the ushort range, give ValueNone.
    if (value.Length == 0)
      return FSharpValueOption<ushort>.NewValueSome((ushort) 0);
    ushort result;
    return !ushort.TryParse(value, out result) ? FSharpValueOption<ushort>.ValueNone : FSharpValueOption<ushort>.NewValueSome(result);
  }

  internal string makeFolderName(string str1, string str2)
  {
    // The underscore appears only when both parts are non-empty: ("srv", "BC") gives "srv_BC",
    // ("srv", "") gives "srv" and ("", "BC") gives "BC".
    return str1 + (str1.Length > 0 && str2.Length > 0 ? "_" : "") + str2;
  }
}
