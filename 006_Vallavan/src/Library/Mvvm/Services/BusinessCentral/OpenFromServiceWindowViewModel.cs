// The open-from-service window's view model ("Open from BC"): the form for a service's address,
// sign-in and download folder, in two steps (the connection string, then the details). What it
// does with the form (the application address shown, the folder picker, the Next step and whether
// it may be taken) is the service handed in (OpenFromServiceWindowViewModelMapExtensions.OpenFromService).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Credentials = Vallavan.Prism.BcService.BcServiceInfo.Credentials;
using ServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;

namespace Vallavan.Prism.Mvvm.ViewModels.Services.BusinessCentral
{
    /// <summary>
    /// Chooses the service's kind. FolderName reads and writes a different folder field for each
    /// value, and changing it refreshes the application address and the page.
    /// </summary>
    public enum BcServiceType
    {
        OnPrem,
        Cloud,
        CosmoAlpaca,
    }

    /// <summary>
    /// The sign-in kind is only stored here through AuthType; this view model gives its values no
    /// meaning of its own.
    /// </summary>
    public enum BcAuthType
    {
        Windows,
        Basic,
        EntraId,
    }

    /// <summary>The window's steps: the connection string first, then the service's details.</summary>
    public enum OpenFromBcStep
    {
        Connect,
        Details,
    }

    /// <summary>What the window's view model asks of the code that opens it.</summary>
    public interface IOpenFromService
    {
        /// <summary>
        /// Read anew on each get of the ApplicationUri property, so raising that property's change
        /// makes the view ask the service again.
        /// </summary>
        string ApplicationUri();

        Task PickDownloadPath();

        /// <summary>
        /// Backs NextCommand's can-execute check; the setters below call
        /// CommandManager.InvalidateRequerySuggested so WPF asks it again after a field changes.
        /// </summary>
        bool NextEnabled();

        Task NextAsync();
    }

    /// <summary>
    /// Every string setter turns null into "", and every string field starts as "", so the
    /// folder-following checks can read Length without meeting null.
    /// </summary>
    [Serializable]
    public sealed class OpenFromServiceWindowViewModel : WindowViewModel
    {
        private readonly IOpenFromService service;
        /// <summary>
        /// Starts on the Connect step; moving to Details happens only through CurrentStep.
        /// </summary>
        private OpenFromBcStep currentStep = OpenFromBcStep.Connect;
        private string connectionString = "";
        private BcServiceType serviceType = BcServiceType.OnPrem;
        private string hostName = "";
        private bool useHttps;
        private string instance = "";
        private string onPremTenant = "";
        private BcAuthType authType = BcAuthType.Windows;
        private string userName = "";
        /// <summary>
        /// For the three ports, 0 stands for the default port, and the view shows it as an empty
        /// box.
        /// </summary>
        private ushort port;
        private ushort oDataPort;
        private bool oDataPortUseSslInput;
        private ushort devPort;
        private bool devPortUseSslInput;
        private string cloudTenant = "";
        private string environment = "";
        private string accountId = "";
        private bool storeEntraCredentials;
        private string cosmoAlpacaHostName = "";
        private string cosmoAlpacaContainer = "";
        private string cosmoAlpacaTenant = "";
        private string cosmoAlpacaUserName = "";
        private string downloadPath = "";
        private string onPremFolderName = "";
        private string cloudFolderName = "";
        private string cosmoAlpacaFolderName = "";

        /// <summary>
        /// The notification collection is made here, so each window has notices of its own.
        /// </summary>
        public OpenFromServiceWindowViewModel(IOpenFromService service, PrismSettings settings, string title)
            : base(settings, title)
        {
            this.service = service;
            // The window's own notices: an invalid folder, a failed sign-in or download.
            this.notifications = new Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel();
        }

        /// <summary>
        /// Setting the step raises only CurrentStep. IsConnectStep, IsDetailsStep and
        /// NextButtonLabel are derived from it, so a caller must call UpdatePage afterwards or the
        /// view keeps showing the old step.
        /// </summary>
        public OpenFromBcStep CurrentStep { get => this.currentStep; set => this.Set(ref this.currentStep, value); }

        public bool IsConnectStep => this.currentStep == OpenFromBcStep.Connect;

        public bool IsDetailsStep => this.currentStep == OpenFromBcStep.Details;

        /// <summary>
        /// "Continue" leads from the connection string to the details; "Connect" starts the
        /// download from the Details step.
        /// </summary>
        public string NextButtonLabel => this.IsConnectStep ? "Continue" : "Connect";

        /// <summary>Raised after the step or the service type changes: what the window shows depends on both.</summary>
        public void UpdatePage()
        {
            // FolderName is in this list because its getter picks its field by service type, which
            // also calls UpdatePage.
            this.OnPropertiesChanged(nameof(this.IsConnectStep), nameof(this.IsDetailsStep), nameof(this.NextButtonLabel), nameof(this.FolderName));
            CommandManager.InvalidateRequerySuggested();
        }

        public string ConnectionString { get => this.connectionString; set => this.Set(ref this.connectionString, value ?? ""); }

        public BcServiceType ServiceType
        {
            get => this.serviceType;
            set
            {
                // Set returns false when the value is unchanged, so picking the same type again
                // raises nothing.
                if (this.Set(ref this.serviceType, value))
                {
                    this.OnPropertiesChanged(nameof(this.ApplicationUri));
                    this.UpdatePage();
                }
            }
        }

        public string HostName
        {
            get => this.hostName;
            set
            {
                // The old host must be captured before Set overwrites the field, since
                // OnPremChanged compares the folder name with the old host-and-instance pair.
                string previous = this.hostName;
                if (this.Set(ref this.hostName, value ?? ""))
                    this.OnPremChanged(previous, this.instance);
            }
        }

        public string Instance
        {
            get => this.instance;
            set
            {
                string previous = this.instance;
                if (this.Set(ref this.instance, value ?? ""))
                    this.OnPremChanged(this.hostName, previous);
            }
        }

        public bool UseHttps
        {
            get => this.useHttps;
            set
            {
                // Switching the scheme resets a port that equals the new scheme's default. For
                // example, a port of 443 becomes 0 when https is turned on, but 80 stays 80.
                if (this.Set(ref this.useHttps, value))
                {
                    this.UpdatePorts();
                    this.OnPropertiesChanged(nameof(this.ApplicationUri));
                }
            }
        }

        public string OnPremTenant { get => this.onPremTenant; set => this.SetAddress(ref this.onPremTenant, value ?? "", nameof(this.OnPremTenant)); }

        public BcAuthType AuthType { get => this.authType; set => this.Set(ref this.authType, value); }

        public string UserName { get => this.userName; set => this.Set(ref this.userName, value ?? ""); }

        /// <summary>The application port; 0 is the scheme's default.</summary>
        public ushort Port { get => this.port; set => this.SetAddress(ref this.port, value, nameof(this.Port)); }

        public ushort ODataPort { get => this.oDataPort; set => this.Set(ref this.oDataPort, value); }

        public bool ODataPortUseSslInput { get => this.oDataPortUseSslInput; set => this.Set(ref this.oDataPortUseSslInput, value); }

        public ushort DevPort { get => this.devPort; set => this.Set(ref this.devPort, value); }

        public bool DevPortUseSslInput { get => this.devPortUseSslInput; set => this.Set(ref this.devPortUseSslInput, value); }

        /// <summary>
        /// A port equal to its default (80 or 443 by the scheme, 7048, 7049) becomes 0, shown as an
        /// empty box.
        /// </summary>
        public void UpdatePorts()
        {
            // With useHttps on and port 443, Port is set to 0, which raises its change and
            // refreshes the address through SetAddress.
            if (this.port == (this.useHttps ? 443 : 80))
                this.Port = 0;
            if (this.oDataPort == 7048)
                this.ODataPort = 0;
            if (this.devPort == 7049)
                this.DevPort = 0;
        }

        public string CloudTenant { get => this.cloudTenant; set => this.SetAddress(ref this.cloudTenant, value ?? "", nameof(this.CloudTenant)); }

        public string Environment
        {
            get => this.environment;
            set
            {
                string previous = this.environment;
                // SetAddress returns false for an unchanged value, so the folder is left as it is
                // and no requery runs.
                if (this.SetAddress(ref this.environment, value ?? "", nameof(this.Environment)))
                {
                    // The folder follows the environment while the user has not named it otherwise.
                    if (this.cloudFolderName.Length == 0 || string.Equals(this.cloudFolderName, previous))
                        this.CloudFolderName = this.environment;
                    // The environment can decide whether Next may be taken, so WPF re-runs the
                    // commands' can-execute checks.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>The Entra ID accounts signed in before, by account id, with their user names.</summary>
        public Dictionary<string, string> EntraAccountList { get; } = new Dictionary<string, string>();

        public string AccountId { get => this.accountId; set => this.SetAddress(ref this.accountId, value ?? "", nameof(this.AccountId)); }

        public bool StoreEntraCredentials { get => this.storeEntraCredentials; set => this.Set(ref this.storeEntraCredentials, value); }

        public string CosmoAlpacaHostName { get => this.cosmoAlpacaHostName; set => this.SetAddress(ref this.cosmoAlpacaHostName, value ?? "", nameof(this.CosmoAlpacaHostName)); }

        public string CosmoAlpacaContainer
        {
            get => this.cosmoAlpacaContainer;
            set
            {
                string previous = this.cosmoAlpacaContainer;
                // Follows the container the same way Environment does. If the folder name was
                // empty or equal to the old container, it takes the new container; a name the user
                // typed differs from both and stays.
                if (this.SetAddress(ref this.cosmoAlpacaContainer, value ?? "", nameof(this.CosmoAlpacaContainer))
                    && (this.cosmoAlpacaFolderName.Length == 0 || string.Equals(this.cosmoAlpacaFolderName, previous)))
                    this.CosmoAlpacaFolderName = this.cosmoAlpacaContainer;
            }
        }

        public string CosmoAlpacaTenant { get => this.cosmoAlpacaTenant; set => this.SetAddress(ref this.cosmoAlpacaTenant, value ?? "", nameof(this.CosmoAlpacaTenant)); }

        public string CosmoAlpacaUserName { get => this.cosmoAlpacaUserName; set => this.Set(ref this.cosmoAlpacaUserName, value ?? ""); }

        /// <summary>The folder the workspace's folder is made in.</summary>
        public string DownloadPath { get => this.downloadPath; set => this.SetFolder(ref this.downloadPath, value ?? "", nameof(this.DownloadPath)); }

        public string OnPremFolderName { get => this.onPremFolderName; set => this.SetFolder(ref this.onPremFolderName, value ?? "", nameof(this.OnPremFolderName)); }

        public string CloudFolderName { get => this.cloudFolderName; set => this.SetFolder(ref this.cloudFolderName, value ?? "", nameof(this.CloudFolderName)); }

        public string CosmoAlpacaFolderName { get => this.cosmoAlpacaFolderName; set => this.SetFolder(ref this.cosmoAlpacaFolderName, value ?? "", nameof(this.CosmoAlpacaFolderName)); }

        /// <summary>The workspace's folder under the download path: each service type keeps its own.</summary>
        public string FolderName
        {
            // OnPrem, and any value the switch does not name, use the on-premises folder.
            get => this.serviceType switch
            {
                BcServiceType.Cloud => this.cloudFolderName,
                BcServiceType.CosmoAlpaca => this.cosmoAlpacaFolderName,
                _ => this.onPremFolderName,
            };
            // Writes through the typed property, not the field, so SetFolder's notifications and
            // null handling run.
            set
            {
                switch (this.serviceType)
                {
                    case BcServiceType.Cloud:
                        this.CloudFolderName = value;
                        break;
                    case BcServiceType.CosmoAlpaca:
                        this.CosmoAlpacaFolderName = value;
                        break;
                    default:
                        this.OnPremFolderName = value;
                        break;
                }
            }
        }

        /// <summary>The folder the user last agreed to download into although it was not empty.</summary>
        public string LastOverWriteConfirmPath { get; set; } = "";

        /// <summary>The service, the credentials that signed in and the workspace folder, once Next has downloaded; Error until then.</summary>
        public FSharpResult<Tuple<ServiceInfo, Credentials, FilePath>, Unit> ConnectResult { get; set; } =
            FSharpResult<Tuple<ServiceInfo, Credentials, FilePath>, Unit>.NewError(null);

        /// <summary>
        /// Not cached: every read asks the service, so the setters only need to raise this name.
        /// </summary>
        public string ApplicationUri => this.service.ApplicationUri();

        /// <summary>
        /// Each read of this property builds a new command object; picking the folder is always
        /// allowed.
        /// </summary>
        public ICommand PickDownloadPathCommand => new Vallavan.Prism.ViewModel.FuncCommand(() => true, () => this.service.PickDownloadPath());

        /// <summary>
        /// The command's can-execute asks service.NextEnabled, and running it awaits
        /// service.NextAsync.
        /// </summary>
        public ICommand NextCommand => new Vallavan.Prism.ViewModel.FuncCommand(() => this.service.NextEnabled(), () => this.service.NextAsync());

        private void OnPremChanged(string previousHostName, string previousInstance)
        {
            // The folder follows host and instance while the user has not named it otherwise.
            string previous = Combine(previousHostName, previousInstance);
            // Host "srv" and instance "BC" with folder "srv_BC": changing the host to "web" gives
            // "web_BC". A folder the user named "mine" stays, because it matches neither "" nor
            // "srv_BC".
            if (this.onPremFolderName.Length == 0 || string.Equals(this.onPremFolderName, previous))
                this.OnPremFolderName = Combine(this.hostName, this.instance);
            // Host and instance are not set through SetAddress, so the address change is raised
            // here.
            this.OnPropertiesChanged(nameof(this.ApplicationUri));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Inserts "_" only when both parts are non-empty. ("srv","BC") gives "srv_BC", ("srv","")
        /// gives "srv", and ("","BC") gives "BC".
        /// </summary>
        private static string Combine(string first, string second) =>
            first + (first.Length > 0 && second.Length > 0 ? "_" : "") + second;

        /// <summary>
        /// Used for fields that affect the application address. It returns whether the value
        /// changed, so callers such as Environment and CosmoAlpacaContainer run their follow-up
        /// only on a real change.
        /// </summary>
        private bool SetAddress<T>(ref T field, T value, string propertyName)
        {
            if (!this.Set(ref field, value, propertyName))
                return false;
            this.OnPropertiesChanged(nameof(this.ApplicationUri));
            return true;
        }

        private void SetFolder(ref string field, string value, string propertyName)
        {
            // Any folder field may be the one FolderName shows, so its change is raised, and WPF
            // re-runs can-execute in case the folder affects whether Next is allowed.
            if (this.Set(ref field, value, propertyName))
            {
                this.OnPropertiesChanged(nameof(this.FolderName));
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
