using System.Net;
using System.Web;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.BcService;

/// <summary>
/// The description of an ERP (Business Central) server that symbols are downloaded from: on
/// premises (host, instance, tenant, the application, OData and developer endpoints), online (an
/// environment of a tenant, signed in with Entra ID) or a COSMO Alpaca container; the credentials
/// used and the identifier under which they are remembered. Written as the F# module the app's
/// files name (BcServiceInfo.ServiceInfo.NewOnPrem, .Tag, nested case classes).
/// </summary>
public static class BcServiceInfo
{
    /// <summary>
    /// The online service's base address. The VALLAVAN_BC_CLOUD_URL environment variable points
    /// the app at another server (a stand-in on this machine, stubs/ErpServer); its web client is
    /// at {base}{tenant}/{environment}/ and its API at {base}v2.0/{tenant}/{environment}/.
    /// </summary>
    public const string CloudUrlSetting = "VALLAVAN_BC_CLOUD_URL";

    internal static Uri ConfiguredCloudBase =>
        Uri.TryCreate(Environment.GetEnvironmentVariable(CloudUrlSetting), UriKind.Absolute, out var uri)
            ? new Uri(uri.AbsoluteUri.TrimEnd('/') + "/")
            : null;

    internal static Uri CloudWebBase => ConfiguredCloudBase ?? new Uri("https://businesscentral.dynamics.com/");

    internal static Uri CloudApiBase => ConfiguredCloudBase ?? new Uri("https://api.businesscentral.dynamics.com/");

    /// <summary>
    /// The path of the online service's base address that the address is under, else null: an
    /// address counts as online when its scheme, host and port are those VALLAVAN_BC_CLOUD_URL gives
    /// and its path starts with that setting's path, or when its host is the online service's.
    /// </summary>
    internal static string CloudBasePath(Uri uri) =>
        ConfiguredCloudBase is { } configured
        && Uri.Compare(configured, uri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0
        && uri.AbsolutePath.StartsWith(configured.AbsolutePath, StringComparison.OrdinalIgnoreCase)
            ? configured.AbsolutePath
            : uri.Host.EndsWith("businesscentral.dynamics.com", StringComparison.OrdinalIgnoreCase) ? "/" : null;

    /// <summary>How a user signs in to an on-premises service: Windows (0), user name and password (1), Entra ID (2).</summary>
    [Serializable]
    public sealed class AuthType : BcValue<AuthType>
    {
        private AuthType(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static AuthType Windows { get; } = new AuthType(0);

        public static AuthType Basic { get; } = new AuthType(1);

        public static AuthType EntraId { get; } = new AuthType(2);

        public bool IsWindows => this.Tag == 0;

        public bool IsBasic => this.Tag == 1;

        public bool IsEntraId => this.Tag == 2;

        private protected override object[] Fields => [this.Tag];

        public override string ToString() => this.Tag switch { 1 => "Basic", 2 => "EntraId", _ => "Windows" };

        internal static AuthType Of(CredentialIdentifier identifier) => identifier.Tag switch { 1 => Basic, 2 => EntraId, _ => Windows };
    }

    /// <summary>
    /// Under which identity the credentials of a service are remembered: the Windows login (0), a
    /// user name whose password is in the credential store (1), an Entra ID account (2).
    /// </summary>
    [Serializable]
    public class CredentialIdentifier : BcValue<CredentialIdentifier>
    {
        private protected CredentialIdentifier(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static CredentialIdentifier Windows { get; } = new CredentialIdentifier(0);

        public static CredentialIdentifier NewBasic(string item) => new Basic(item);

        public static CredentialIdentifier NewEntraId(string accountId) => new EntraId(accountId);

        public bool IsWindows => this.Tag == 0;

        public bool IsBasic => this.Tag == 1;

        public bool IsEntraId => this.Tag == 2;

        private protected override object[] Fields => [this.Tag];

        public override string ToString() => "Windows";

        [Serializable]
        public sealed class Basic : CredentialIdentifier
        {
            internal Basic(string item) : base(1) => this.Item = item;

            public string Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];

            public override string ToString() => "Basic \"" + this.Item + "\"";
        }

        [Serializable]
        public sealed class EntraId : CredentialIdentifier
        {
            internal EntraId(string accountId) : base(2) => this.accountId = accountId;

            public string accountId { get; }

            private protected override object[] Fields => [this.Tag, this.accountId];

            public override string ToString() => "EntraId \"" + this.accountId + "\"";
        }
    }

    /// <summary>The three endpoints of an on-premises service: the application (web client), OData services and developer services.</summary>
    [Serializable]
    public sealed class ServiceEndPoint : BcValue<ServiceEndPoint>
    {
        private ServiceEndPoint(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static ServiceEndPoint Application { get; } = new ServiceEndPoint(0);

        public static ServiceEndPoint ODataServices { get; } = new ServiceEndPoint(1);

        public static ServiceEndPoint DevServices { get; } = new ServiceEndPoint(2);

        public bool IsApplication => this.Tag == 0;

        public bool IsODataServices => this.Tag == 1;

        public bool IsDevServices => this.Tag == 2;

        public bool IsOData => this.IsODataServices;

        public bool IsDev => this.IsDevServices;

        /// <summary>The port the endpoint answers on when none is given: 443 or 80 for the application, 7048 for OData, 7049 for developer services.</summary>
        public ushort DefaultPort(bool useSsl) => this.Tag switch { 1 => (ushort)7048, 2 => (ushort)7049, _ => useSsl ? (ushort)443 : (ushort)80 };

        private protected override object[] Fields => [this.Tag];

        public override string ToString() => this.Tag switch { 1 => "ODataServices", 2 => "DevServices", _ => "Application" };
    }

    /// <summary>Whether an endpoint uses https and its port when that is not the endpoint's default (ValueNone).</summary>
    [Serializable]
    public sealed class EndPointInfo : BcValue<EndPointInfo>
    {
        public EndPointInfo(bool useSsl, FSharpValueOption<ushort> port)
        {
            this.UseSsl = useSsl;
            this.Port = port;
        }

        public bool UseSsl { get; }

        public FSharpValueOption<ushort> Port { get; }

        /// <summary>A port of 0 or equal to the default is no port; any other is kept.</summary>
        public static FSharpValueOption<ushort> NonDefaultPortVOption(ushort port, ushort defaultPort) =>
            port == 0 || port == defaultPort ? FSharpValueOption<ushort>.ValueNone : FSharpValueOption<ushort>.NewValueSome(port);

        /// <summary>The endpoint's information from optional form values: no https unless given, and a given port that is the endpoint's default is dropped.</summary>
        public static EndPointInfo DefaultOf(ServiceEndPoint endPoint, FSharpOption<ushort> port, FSharpOption<bool> useSsl)
        {
            var ssl = useSsl != null && useSsl.Value;
            var givenPort = port == null ? (ushort)0 : port.Value;
            return new EndPointInfo(ssl, NonDefaultPortVOption(givenPort, endPoint.DefaultPort(ssl)));
        }

        /// <summary>The port in use: the given one or the endpoint's default.</summary>
        public ushort PortOf(ServiceEndPoint endPoint) => this.Port.IsValueSome ? this.Port.Value : endPoint.DefaultPort(this.UseSsl);

        internal Uri BaseUrl(string host, ServiceEndPoint endPoint) =>
            new UriBuilder(this.UseSsl ? "https" : "http", host, this.PortOf(endPoint)).Uri;

        private protected override object[] Fields => [this.UseSsl, this.Port.IsValueSome ? (int)this.Port.Value : -1];
    }

    /// <summary>An on-premises service: the host, the server instance, an optional tenant, the identity used and its three endpoints.</summary>
    [Serializable]
    public sealed class OnPremServiceInfo : BcValue<OnPremServiceInfo>
    {
        public OnPremServiceInfo(string hostName, string instance, FSharpOption<string> tenant, CredentialIdentifier identifier, AuthType authType,
            EndPointInfo applicationService, EndPointInfo oDataServices, EndPointInfo developerServices)
        {
            this.HostName = hostName;
            this.Instance = instance;
            this.Tenant = tenant;
            this.Identifier = identifier;
            this.AuthType = authType;
            this.ApplicationService = applicationService;
            this.ODataServices = oDataServices;
            this.DeveloperServices = developerServices;
        }

        /// <summary>The sign-in follows the identifier: a Basic one signs in with user and password, an Entra ID one with Entra ID, any other with Windows.</summary>
        public OnPremServiceInfo(string hostName, string instance, FSharpOption<string> tenant, CredentialIdentifier identifier,
            EndPointInfo applicationService, EndPointInfo oDataServices, EndPointInfo developerServices)
            : this(hostName, instance, tenant, identifier, AuthType.Of(identifier), applicationService, oDataServices, developerServices)
        {
        }

        public string HostName { get; }

        public string Instance { get; }

        public FSharpOption<string> Tenant { get; }

        public CredentialIdentifier Identifier { get; }

        public AuthType AuthType { get; }

        public EndPointInfo ApplicationService { get; }

        public EndPointInfo ODataServices { get; }

        public EndPointInfo DeveloperServices { get; }

        /// <summary>The service an unreadable address falls back to: this machine's BC instance over http, Windows sign-in, default ports.</summary>
        public static OnPremServiceInfo Default { get; } = new OnPremServiceInfo(
            "localhost", "BC", null, CredentialIdentifier.Windows, AuthType.Windows,
            new EndPointInfo(false, FSharpValueOption<ushort>.ValueNone),
            new EndPointInfo(false, FSharpValueOption<ushort>.ValueNone),
            new EndPointInfo(false, FSharpValueOption<ushort>.ValueNone));

        private protected override object[] Fields =>
            [this.HostName, this.Instance, this.Tenant, this.Identifier, this.AuthType, this.ApplicationService, this.ODataServices, this.DeveloperServices];
    }

    /// <summary>An online environment of a tenant, and the Entra ID account signed in to it ("" for none).</summary>
    [Serializable]
    public sealed class CloudServiceInfo : BcValue<CloudServiceInfo>
    {
        public CloudServiceInfo(string environment, string tenant, string accountId)
        {
            this.Environment = environment;
            this.Tenant = tenant;
            this.AccountId = accountId;
        }

        public string Environment { get; }

        public string Tenant { get; }

        public string AccountId { get; }

        private protected override object[] Fields => [this.Environment, this.Tenant, this.AccountId];
    }

    /// <summary>A BC container hosted by COSMO Alpaca: the host, the container, its tenant and the identity used.</summary>
    [Serializable]
    public sealed class CosmoAlpacaServiceInfo : BcValue<CosmoAlpacaServiceInfo>
    {
        public CosmoAlpacaServiceInfo(string hostName, string container, string tenant, CredentialIdentifier identifier)
        {
            this.HostName = hostName;
            this.Container = container;
            this.Tenant = tenant;
            this.Identifier = identifier;
        }

        public string HostName { get; }

        public string Container { get; }

        public string Tenant { get; }

        public CredentialIdentifier Identifier { get; }

        private protected override object[] Fields => [this.HostName, this.Container, this.Tenant, this.Identifier];
    }

    /// <summary>A service: on premises (0), online (1) or a COSMO Alpaca container (2).</summary>
    [Serializable]
    public abstract class ServiceInfo : BcValue<ServiceInfo>
    {
        private protected ServiceInfo(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static ServiceInfo NewOnPrem(OnPremServiceInfo item) => new OnPrem(item);

        public static ServiceInfo NewCloud(CloudServiceInfo item) => new Cloud(item);

        public static ServiceInfo NewCosmoAlpaca(CosmoAlpacaServiceInfo item) => new CosmoAlpaca(item);

        public bool IsOnPrem => this.Tag == 0;

        public bool IsCloud => this.Tag == 1;

        public bool IsCosmoAlpaca => this.Tag == 2;

        [Serializable]
        public sealed class OnPrem : ServiceInfo
        {
            internal OnPrem(OnPremServiceInfo item) : base(0) => this.Item = item;

            public OnPremServiceInfo Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];
        }

        [Serializable]
        public sealed class Cloud : ServiceInfo
        {
            internal Cloud(CloudServiceInfo item) : base(1) => this.Item = item;

            public CloudServiceInfo Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];
        }

        [Serializable]
        public sealed class CosmoAlpaca : ServiceInfo
        {
            internal CosmoAlpaca(CosmoAlpacaServiceInfo item) : base(2) => this.Item = item;

            public CosmoAlpacaServiceInfo Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];
        }

        /// <summary>
        /// The service's web address, which is also the key its passwords are stored under: on
        /// premises http(s)://host[:port]/instance/[?tenant=...], online {base}{tenant}/{environment}/,
        /// a container https://host/container/[?tenant=...]. Throws while fields are missing (an
        /// empty host).
        /// </summary>
        public Uri ApplicationUrl
        {
            get
            {
                switch (this)
                {
                    case OnPrem { Item: var onPrem }:
                        var builder = new UriBuilder(onPrem.ApplicationService.BaseUrl(onPrem.HostName, ServiceEndPoint.Application))
                        {
                            Path = onPrem.Instance + "/",
                            Query = onPrem.Tenant == null ? "" : "tenant=" + Uri.EscapeDataString(onPrem.Tenant.Value),
                        };
                        return builder.Uri;
                    case Cloud { Item: var cloud }:
                        var path = string.IsNullOrEmpty(cloud.Tenant) ? cloud.Environment : cloud.Tenant + "/" + cloud.Environment;
                        return new Uri(CloudWebBase, path + "/");
                    default:
                        var cosmo = ((CosmoAlpaca)this).Item;
                        return new UriBuilder("https", cosmo.HostName)
                        {
                            Path = cosmo.Container + "/",
                            Query = string.IsNullOrEmpty(cosmo.Tenant) ? "" : "tenant=" + Uri.EscapeDataString(cosmo.Tenant),
                        }.Uri;
                }
            }
        }

        /// <summary>The developer services' address, under which symbols are listed and downloaded (…/dev/).</summary>
        public Uri DevServicesUrl
        {
            get
            {
                switch (this)
                {
                    case OnPrem { Item: var onPrem }:
                        return new Uri(onPrem.DeveloperServices.BaseUrl(onPrem.HostName, ServiceEndPoint.DevServices), onPrem.Instance + "/dev/");
                    case Cloud { Item: var cloud }:
                        var path = string.IsNullOrEmpty(cloud.Tenant) ? "common/" + cloud.Environment : cloud.Tenant + "/" + cloud.Environment;
                        return new Uri(CloudApiBase, "v2.0/" + path + "/dev/");
                    default:
                        var cosmo = ((CosmoAlpaca)this).Item;
                        return new Uri(new UriBuilder("https", cosmo.HostName).Uri, cosmo.Container + "/dev/");
                }
            }
        }

        /// <summary>The tenant the service's requests name, if any.</summary>
        public FSharpOption<string> TenantOption => this switch
        {
            OnPrem { Item: var onPrem } => onPrem.Tenant,
            CosmoAlpaca { Item: var cosmo } when !string.IsNullOrEmpty(cosmo.Tenant) => FSharpOption<string>.Some(cosmo.Tenant),
            _ => null,
        };

        public AuthType AuthType => this switch
        {
            OnPrem { Item: var onPrem } => onPrem.AuthType,
            Cloud => AuthType.EntraId,
            _ => AuthType.Of(((CosmoAlpaca)this).Item.Identifier),
        };

        public CredentialIdentifier Identifier => this switch
        {
            OnPrem { Item: var onPrem } => onPrem.Identifier,
            Cloud { Item: var cloud } => CredentialIdentifier.NewEntraId(cloud.AccountId),
            _ => ((CosmoAlpaca)this).Item.Identifier,
        };

        /// <summary>The host an error message names: the host name, or an online service's environment.</summary>
        public string Host => this switch
        {
            OnPrem { Item: var onPrem } => onPrem.HostName,
            Cloud { Item: var cloud } => cloud.Environment,
            _ => ((CosmoAlpaca)this).Item.HostName,
        };

        public ushort ODataPort => this is OnPrem { Item: var onPrem } ? onPrem.ODataServices.PortOf(ServiceEndPoint.ODataServices) : (ushort)0;

        public ushort DevPort => this is OnPrem { Item: var onPrem } ? onPrem.DeveloperServices.PortOf(ServiceEndPoint.DevServices) : (ushort)0;

        /// <summary>What telemetry is told of a service: its kind and sign-in, never its address.</summary>
        public ServiceTelemetryArgs TelemetryArgs => new ServiceTelemetryArgs(this.Tag switch { 1 => "Cloud", 2 => "CosmoAlpaca", _ => "OnPrem" }, this.AuthType.ToString());

        public override string ToString() => this.Tag switch { 1 => "Cloud", 2 => "CosmoAlpaca", _ => "OnPrem" } + " " + this.SafeUrl();

        private string SafeUrl()
        {
            try
            {
                return this.ApplicationUrl.AbsoluteUri;
            }
            catch (UriFormatException)
            {
                return "";
            }
        }

        public static FSharpValueOption<Tuple<ServiceInfo, Credentials>> TryParse(string connectionString) => TryParse(connectionString, false);

        /// <summary>
        /// Reads a server address as a user pastes it. An address under the online service's base
        /// address (CloudBasePath) is an online environment ({base}[tenant/]environment); one whose host names "alpaca" (or any,
        /// when cosmoAlpaca is set) a container (https://host/container/?tenant=...); any other an
        /// on-premises instance (http(s)://[user[:password]@]host[:port]/instance/?tenant=...). The
        /// credentials are the user and password the address carries, else Windows (online: Entra
        /// ID). An address that is empty or not http(s) gives ValueNone.
        /// </summary>
        public static FSharpValueOption<Tuple<ServiceInfo, Credentials>> TryParse(string connectionString, bool cosmoAlpaca)
        {
            var text = (connectionString ?? "").Trim();
            if (text.Length == 0)
                return FSharpValueOption<Tuple<ServiceInfo, Credentials>>.ValueNone;
            if (!text.Contains("://"))
                text = "http://" + text;
            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || uri.Host.Length == 0)
                return FSharpValueOption<Tuple<ServiceInfo, Credentials>>.ValueNone;

            var segments = uri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            var query = HttpUtility.ParseQueryString(uri.Query);
            var tenant = query["tenant"];
            var userInfo = uri.UserInfo.Split(':', 2);
            var user = userInfo[0].Length > 0 ? Uri.UnescapeDataString(userInfo[0]) : null;
            var password = userInfo.Length > 1 ? Uri.UnescapeDataString(userInfo[1]) : "";

            if (CloudBasePath(uri) is { } basePath)
            {
                // The segments after the base address; on the web client's address the tenant comes
                // first when two segments are given.
                segments = segments.Skip(basePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Length).ToArray();
                var offset = segments.Length > 0 && segments[0] == "v2.0" ? 1 : 0;
                var rest = segments.Skip(offset).TakeWhile(s => s != "dev").ToArray();
                string cloudTenant = "", environment = "";
                if (rest.Length >= 2)
                {
                    cloudTenant = rest[0];
                    environment = rest[1];
                }
                else if (rest.Length == 1)
                {
                    if (Guid.TryParse(rest[0], out _) || rest[0].Contains('.'))
                        cloudTenant = rest[0];
                    else
                        environment = rest[0];
                }
                var cloud = new CloudServiceInfo(environment, tenant ?? cloudTenant, "");
                return Some(ServiceInfo.NewCloud(cloud), Credentials.NewEntraIdCredentials(new BcCredentialManager.EntraIdCredentials("", "", "")));
            }

            var credentials = user == null
                ? Credentials.WindowsCredentials
                : Credentials.NewBasicCredentials(new BcCredentialManager.BasicCredentials(user, password));
            var identifier = user == null ? CredentialIdentifier.Windows : CredentialIdentifier.NewBasic(user);

            if (cosmoAlpaca || uri.Host.Contains("alpaca", StringComparison.OrdinalIgnoreCase))
            {
                var container = segments.Length > 0 ? segments[0] : "";
                return Some(ServiceInfo.NewCosmoAlpaca(new CosmoAlpacaServiceInfo(uri.Host, container, tenant ?? "default", identifier)), credentials);
            }

            var useSsl = uri.Scheme == Uri.UriSchemeHttps;
            var applicationService = new EndPointInfo(useSsl, EndPointInfo.NonDefaultPortVOption((ushort)uri.Port, ServiceEndPoint.Application.DefaultPort(useSsl)));
            var onPrem = new OnPremServiceInfo(
                uri.Host,
                segments.Length > 0 ? segments[0] : OnPremServiceInfo.Default.Instance,
                string.IsNullOrEmpty(tenant) ? null : FSharpOption<string>.Some(tenant),
                identifier,
                applicationService,
                new EndPointInfo(useSsl, FSharpValueOption<ushort>.ValueNone),
                new EndPointInfo(useSsl, FSharpValueOption<ushort>.ValueNone));
            return Some(ServiceInfo.NewOnPrem(onPrem), credentials);
        }

        private static FSharpValueOption<Tuple<ServiceInfo, Credentials>> Some(ServiceInfo serviceInfo, Credentials credentials) =>
            FSharpValueOption<Tuple<ServiceInfo, Credentials>>.NewValueSome(Tuple.Create(serviceInfo, credentials));
    }

    /// <summary>A service's telemetry values by name (ServiceType, AuthType), to which a caller may add its own.</summary>
    public sealed class ServiceTelemetryArgs : Dictionary<string, string>
    {
        public ServiceTelemetryArgs(string serviceType, string authType)
        {
            this["ServiceType"] = serviceType;
            this["AuthType"] = authType;
        }

        public string ServiceType => this["ServiceType"];

        public string AuthType => this["AuthType"];
    }

    /// <summary>
    /// The credentials a request is made with: the Windows login (0, the current user's unless
    /// other Windows credentials are given), a user name and password (1), an Entra ID sign-in (2).
    /// </summary>
    [Serializable]
    public abstract class Credentials : BcValue<Credentials>
    {
        private protected Credentials(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static Credentials WindowsCredentials { get; } = new Windows(CredentialCache.DefaultCredentials);

        public static Credentials NewWindowsCredentials(ICredentials item) => new Windows(item ?? CredentialCache.DefaultCredentials);

        public static Credentials NewBasicCredentials(BcCredentialManager.BasicCredentials item) => new BasicCredentials(item);

        public static Credentials NewEntraIdCredentials(BcCredentialManager.EntraIdCredentials item) => new EntraIdCredentials(item);

        public bool IsWindowsCredentials => this.Tag == 0;

        public bool IsBasicCredentials => this.Tag == 1;

        public bool IsEntraIdCredentials => this.Tag == 2;

        /// <summary>The Windows credentials of case 0 (null for the other cases).</summary>
        public ICredentials WindowsItem => (this as Windows)?.Item;

        [Serializable]
        private sealed class Windows : Credentials
        {
            internal Windows(ICredentials item) : base(0) => this.Item = item;

            internal ICredentials Item { get; }

            private protected override object[] Fields => [this.Tag];

            public override string ToString() => "WindowsCredentials";
        }

        [Serializable]
        public sealed class BasicCredentials : Credentials
        {
            internal BasicCredentials(BcCredentialManager.BasicCredentials item) : base(1) => this.Item = item;

            public BcCredentialManager.BasicCredentials Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];

            public override string ToString() => "BasicCredentials " + this.Item.UserName;
        }

        [Serializable]
        public sealed class EntraIdCredentials : Credentials
        {
            internal EntraIdCredentials(BcCredentialManager.EntraIdCredentials item) : base(2) => this.Item = item;

            public BcCredentialManager.EntraIdCredentials Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];

            public override string ToString() => "EntraIdCredentials " + this.Item.AccountId;
        }
    }

    /// <summary>Where a download takes its credentials from: only those stored for the service (0), or those, else the given ones (1).</summary>
    [Serializable]
    public class CredentialSource : BcValue<CredentialSource>
    {
        private protected CredentialSource(int tag) => this.Tag = tag;

        public int Tag { get; }

        public static CredentialSource Fixed { get; } = new CredentialSource(0);

        public static CredentialSource NewFallBack(Credentials item) => new FallBack(item);

        public bool IsFixed => this.Tag == 0;

        public bool IsFallBack => this.Tag == 1;

        private protected override object[] Fields => [this.Tag];

        [Serializable]
        public sealed class FallBack : CredentialSource
        {
            internal FallBack(Credentials item) : base(1) => this.Item = item;

            public Credentials Item { get; }

            private protected override object[] Fields => [this.Tag, this.Item];
        }
    }

    /// <summary>The health address of a COSMO Alpaca container (https://host/container/health), when the address is one.</summary>
    public static FSharpValueOption<Uri> CosmoAlpacaHealthUri(string connectionString)
    {
        var parsed = ServiceInfo.TryParse(connectionString, true);
        if (parsed.IsValueNone || parsed.Value.Item1 is not ServiceInfo.CosmoAlpaca { Item: var cosmo } || cosmo.Container.Length == 0)
            return FSharpValueOption<Uri>.ValueNone;
        return FSharpValueOption<Uri>.NewValueSome(new Uri(new UriBuilder("https", cosmo.HostName).Uri, cosmo.Container + "/health"));
    }
}
