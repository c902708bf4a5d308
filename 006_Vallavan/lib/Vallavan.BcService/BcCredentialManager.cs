using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using static Vallavan.Prism.BcService.BcServiceInfo;

namespace Vallavan.Prism.BcService;

/// <summary>
/// Where the credentials of ERP services are kept: the identifier each workspace connected with
/// (a small file in the app's data folder), the passwords of user-name sign-ins (the Windows
/// credential store, where the settings page's "Windows Credential Manager" shows them; none is kept
/// elsewhere) and the Entra ID accounts of online sign-ins (MSAL's token cache, persisted by
/// Microsoft.Identity.Client.Extensions.Msal).
/// </summary>
public static class BcCredentialManager
{
    /// <summary>A user name and its password.</summary>
    [Serializable]
    public sealed class BasicCredentials : BcValue<BasicCredentials>
    {
        public BasicCredentials(string userName, string password)
        {
            this.UserName = userName;
            this.Password = password;
        }

        public string UserName { get; }

        public string Password { get; }

        private protected override object[] Fields => [this.UserName, this.Password];

        public override string ToString() => "BasicCredentials " + this.UserName;
    }

    /// <summary>An Entra ID sign-in: the account (MSAL's home account id), its user name and the access token it gave.</summary>
    [Serializable]
    public sealed class EntraIdCredentials : BcValue<EntraIdCredentials>
    {
        public EntraIdCredentials(string accountId, string userName, string accessToken)
        {
            this.AccountId = accountId;
            this.UserName = userName;
            this.AccessToken = accessToken;
        }

        public string AccountId { get; }

        public string UserName { get; }

        public string AccessToken { get; }

        private protected override object[] Fields => [this.AccountId, this.UserName];

        public override string ToString() => "EntraIdCredentials " + this.AccountId;
    }

    /// <summary>What the password prompt gave: the credentials entered and whether the user ticked "remember".</summary>
    public sealed class PromptResult
    {
        public PromptResult(BasicCredentials basicCredentials, bool credentialsSaved)
        {
            this.BasicCredentials = basicCredentials;
            this.CredentialsSaved = credentialsSaved;
        }

        public BasicCredentials BasicCredentials { get; }

        public bool CredentialsSaved { get; }
    }

    /// <summary>
    /// The environment variable naming the Entra ID application (client id) online sign-ins are
    /// made with; without it online services cannot be signed in to.
    /// </summary>
    public const string EntraClientIdSetting = "VALLAVAN_ENTRA_CLIENT_ID";

    public sealed class CredentialManager : IDisposable
    {
        private const string TargetPrefix = "Vallavan Prism:";

        private readonly string folder;
        private readonly object gate = new object();
        private readonly Lazy<Task<IPublicClientApplication>> application;
        private HashSet<string> knownAccounts = new HashSet<string>();

        public CredentialManager()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Vallavan Prism"))
        {
        }

        internal CredentialManager(string folder)
        {
            this.folder = folder;
            this.application = new Lazy<Task<IPublicClientApplication>>(this.CreateApplicationAsync);
        }

        private string IdentifiersPath => Path.Combine(this.folder, "service-identifiers.json");

        private sealed record StoredIdentifier(string Type, string Id);

        private Dictionary<string, StoredIdentifier> ReadIdentifiers()
        {
            try
            {
                return File.Exists(this.IdentifiersPath)
                    ? JsonSerializer.Deserialize<Dictionary<string, StoredIdentifier>>(File.ReadAllText(this.IdentifiersPath)) ?? new()
                    : new();
            }
            catch (Exception e) when (e is IOException or JsonException or UnauthorizedAccessException)
            {
                return new();
            }
        }

        private void WriteIdentifiers(Dictionary<string, StoredIdentifier> identifiers)
        {
            Directory.CreateDirectory(this.folder);
            File.WriteAllText(this.IdentifiersPath, JsonSerializer.Serialize(identifiers));
        }

        /// <summary>Remembers the identity a workspace (by name) connected with.</summary>
        public void StoreIdentifier(string name, CredentialIdentifier identifier)
        {
            lock (this.gate)
            {
                var identifiers = this.ReadIdentifiers();
                identifiers[name] = identifier switch
                {
                    CredentialIdentifier.Basic basic => new StoredIdentifier("Basic", basic.Item),
                    CredentialIdentifier.EntraId entra => new StoredIdentifier("EntraId", entra.accountId),
                    _ => new StoredIdentifier("Windows", ""),
                };
                this.WriteIdentifiers(identifiers);
            }
        }

        /// <summary>The identity a workspace (by name) last connected with, if it was remembered.</summary>
        public FSharpOption<CredentialIdentifier> TryGetIdentifier(string name)
        {
            lock (this.gate)
            {
                if (!this.ReadIdentifiers().TryGetValue(name, out var stored))
                    return null;
                return FSharpOption<CredentialIdentifier>.Some(stored.Type switch
                {
                    "Basic" => CredentialIdentifier.NewBasic(stored.Id ?? ""),
                    "EntraId" => CredentialIdentifier.NewEntraId(stored.Id ?? ""),
                    _ => CredentialIdentifier.Windows,
                });
            }
        }

        /// <summary>Forgets the Entra ID accounts of remembered identifiers that the token cache no longer holds (after clearing it: all).</summary>
        public void PruneEntraIdentifiers()
        {
            lock (this.gate)
            {
                var identifiers = this.ReadIdentifiers();
                var stale = identifiers.Where(p => p.Value.Type == "EntraId" && !this.knownAccounts.Contains(p.Value.Id ?? "")).Select(p => p.Key).ToList();
                if (stale.Count == 0)
                    return;
                foreach (var name in stale)
                    identifiers.Remove(name);
                this.WriteIdentifiers(identifiers);
            }
        }

        private static string Target(Uri url, string userName) => TargetPrefix + url.AbsoluteUri + ":" + userName;

        /// <summary>The password stored for a user of a service, if the user chose to remember it.</summary>
        public FSharpValueOption<BasicCredentials> GetBasicCredentials(Uri url, string userName)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(userName))
                return FSharpValueOption<BasicCredentials>.ValueNone;
            var password = WindowsCredentialStore.Read(Target(url, userName));
            return password == null
                ? FSharpValueOption<BasicCredentials>.ValueNone
                : FSharpValueOption<BasicCredentials>.NewValueSome(new BasicCredentials(userName, password));
        }

        /// <summary>Stores the password of a user of a service in the Windows credential store.</summary>
        public void StoreBasicCredentials(Uri url, BasicCredentials credentials)
        {
            if (OperatingSystem.IsWindows())
                WindowsCredentialStore.Write(Target(url, credentials.UserName), credentials.UserName, credentials.Password);
        }

        /// <summary>
        /// Asks the user for a user name and password for the service (Windows' credential dialog,
        /// with a "remember" box ticked as save says). A remembered password is stored. None when
        /// the user cancels, and where no such dialog exists (outside Windows).
        /// </summary>
        public FSharpValueOption<PromptResult> PromptForBasicCredentials(Uri url, FSharpOption<string> userName, FSharpOption<string> message, FSharpOption<bool> save)
        {
            if (!OperatingSystem.IsWindows())
                return FSharpValueOption<PromptResult>.ValueNone;
            var saved = save != null && save.Value;
            var entered = WindowsCredentialStore.Prompt(
                "Sign in to " + url.Host,
                message == null ? url.AbsoluteUri : message.Value,
                url.Host,
                userName == null ? "" : userName.Value,
                ref saved);
            if (entered == null)
                return FSharpValueOption<PromptResult>.ValueNone;
            var credentials = new BasicCredentials(entered.Item1, entered.Item2);
            if (saved)
                this.StoreBasicCredentials(url, credentials);
            return FSharpValueOption<PromptResult>.NewValueSome(new PromptResult(credentials, saved));
        }

        /// <summary>The Entra ID application online sign-ins go through, or null when no client id is set.</summary>
        internal Task<IPublicClientApplication> EntraApplicationAsync() => this.application.Value;

        private async Task<IPublicClientApplication> CreateApplicationAsync()
        {
            var clientId = Environment.GetEnvironmentVariable(EntraClientIdSetting);
            if (string.IsNullOrWhiteSpace(clientId))
                return null;
            var app = PublicClientApplicationBuilder.Create(clientId.Trim())
                .WithAuthority(AzureCloudInstance.AzurePublic, AadAuthorityAudience.AzureAdMultipleOrgs)
                .WithDefaultRedirectUri()
                .Build();
            try
            {
                var properties = new StorageCreationPropertiesBuilder("msal.cache", this.folder).Build();
                var helper = await MsalCacheHelper.CreateAsync(properties).ConfigureAwait(false);
                helper.RegisterCache(app.UserTokenCache);
            }
            catch (Exception e) when (e is MsalCachePersistenceException or PlatformNotSupportedException or DllNotFoundException or IOException)
            {
                // No protected store here: the cache lives for this run only.
            }
            return app;
        }

        /// <summary>The Entra ID accounts the token cache holds.</summary>
        public FSharpAsync<IEnumerable<IAccount>> EnumerateAccountsAsync(FSharpOption<CancellationToken> cancellationToken) =>
            FSharpAsync.AwaitTask(this.AccountsAsync());

        private async Task<IEnumerable<IAccount>> AccountsAsync()
        {
            var app = await this.EntraApplicationAsync().ConfigureAwait(false);
            var accounts = app == null ? new List<IAccount>() : (await app.GetAccountsAsync().ConfigureAwait(false)).ToList();
            lock (this.gate)
                this.knownAccounts = accounts.Select(a => a.HomeAccountId?.Identifier ?? "").ToHashSet();
            return accounts;
        }

        /// <summary>Signs every account out of the token cache.</summary>
        public FSharpAsync<Unit> ClearEntraIdCredentialsAsync() =>
            FSharpAsync.AwaitTask(this.ClearAsync());

        private async Task<Unit> ClearAsync()
        {
            var app = await this.EntraApplicationAsync().ConfigureAwait(false);
            if (app != null)
            {
                foreach (var account in await app.GetAccountsAsync().ConfigureAwait(false))
                    await app.RemoveAsync(account).ConfigureAwait(false);
            }
            lock (this.gate)
                this.knownAccounts = new HashSet<string>();
            return null;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The Windows credential store and credential dialog (advapi32, credui).</summary>
    private static class WindowsCredentialStore
    {
        private const int CredTypeGeneric = 1;
        private const int CredPersistLocalMachine = 2;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct Credential
        {
            public int Flags;
            public int Type;
            public string TargetName;
            public string Comment;
            public long LastWritten;
            public int CredentialBlobSize;
            public IntPtr CredentialBlob;
            public int Persist;
            public int AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CredUiInfo
        {
            public int Size;
            public IntPtr Parent;
            public string MessageText;
            public string CaptionText;
            public IntPtr Banner;
        }

        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, int type, int flags, out IntPtr credential);

        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite(ref Credential credential, int flags);

        [DllImport("advapi32.dll")]
        private static extern void CredFree(IntPtr buffer);

        [DllImport("credui.dll", EntryPoint = "CredUIPromptForCredentialsW", CharSet = CharSet.Unicode)]
        private static extern int CredUIPromptForCredentials(ref CredUiInfo info, string targetName, IntPtr reserved, int authError,
            StringBuilder userName, int userNameMaxChars, StringBuilder password, int passwordMaxChars, ref bool save, int flags);

        internal static string Read(string target)
        {
            if (!CredRead(target, CredTypeGeneric, 0, out var pointer))
                return null;
            try
            {
                var credential = Marshal.PtrToStructure<Credential>(pointer);
                return credential.CredentialBlobSize == 0 ? "" : Marshal.PtrToStringUni(credential.CredentialBlob, credential.CredentialBlobSize / 2);
            }
            finally
            {
                CredFree(pointer);
            }
        }

        internal static void Write(string target, string userName, string password)
        {
            var blob = Marshal.StringToCoTaskMemUni(password);
            try
            {
                var credential = new Credential
                {
                    Type = CredTypeGeneric,
                    TargetName = target,
                    UserName = userName,
                    CredentialBlob = blob,
                    CredentialBlobSize = password.Length * 2,
                    Persist = CredPersistLocalMachine,
                };
                CredWrite(ref credential, 0);
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(blob);
            }
        }

        internal static Tuple<string, string> Prompt(string caption, string message, string target, string userName, ref bool save)
        {
            const int GenericCredentials = 0x40000, ShowSaveCheckBox = 0x40, DoNotPersist = 0x2, AlwaysShowUi = 0x80, ExcludeCertificates = 0x8;
            var info = new CredUiInfo { Size = Marshal.SizeOf<CredUiInfo>(), CaptionText = caption, MessageText = message };
            var user = new StringBuilder(userName, 514);
            var password = new StringBuilder(256);
            var result = CredUIPromptForCredentials(ref info, target, IntPtr.Zero, 0, user, 514, password, 256, ref save,
                GenericCredentials | ShowSaveCheckBox | DoNotPersist | AlwaysShowUi | ExcludeCertificates);
            return result == 0 ? Tuple.Create(user.ToString(), password.ToString()) : null;
        }
    }
}
