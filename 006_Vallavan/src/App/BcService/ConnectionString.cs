using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Prism.BcService;
using static Vallavan.Prism.BcService.BcServiceInfo;

namespace Vallavan.Prism.PrismServer;

/// <summary>Loading a service's symbols into a workspace folder (the recent items' re-download, Open from BC).</summary>
public static class ConnectionString
{
    /// <summary>
    /// Signs in to the service with the credentials remembered for its identifier (a Basic user's
    /// stored password, an Entra ID account still in the token cache, the Windows login); when none
    /// is remembered, a Basic user is asked for a password if prompt is set, else the credential
    /// source's fallback is used (CredentialSource.Fixed has none: the load fails as refused). Then
    /// downloads the service's symbol packages into the folder, keeping those already there unless
    /// redownload is set. Gives the number of packages written.
    /// </summary>
    public static FSharpAsync<FSharpResult<int, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>> LoadConnection(
        CredentialSource credentialSource,
        FilePath path,
        BcCredentialManager.CredentialManager credentialManager,
        ServiceInfo serviceInfo,
        FSharpValueOption<bool> redownload,
        FSharpValueOption<bool> prompt) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            FSharpAsync.CancellationToken,
            FSharpFunc<CancellationToken, FSharpAsync<FSharpResult<int, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>>>.FromConverter(token =>
                FSharpAsync.AwaitTask(LoadAsync(credentialSource, path, credentialManager, serviceInfo,
                    redownload.IsValueSome && redownload.Value, prompt.IsValueSome && prompt.Value, token))));

    private static async Task<FSharpResult<int, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>> LoadAsync(
        CredentialSource credentialSource, FilePath path, BcCredentialManager.CredentialManager credentialManager, ServiceInfo serviceInfo,
        bool redownload, bool prompt, CancellationToken cancellationToken)
    {
        var credentials = await CredentialsAsync(credentialSource, credentialManager, serviceInfo, prompt).ConfigureAwait(false);
        if (credentials == null)
            return FSharpResult<int, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>.NewError(
                Tuple.Create(ServiceEndPoint.DevServices, BcServiceClient.ServiceError.AuthenticationCanceled));
        using var context = new BcServiceClient.Context(null, credentialManager);
        return await context.DownloadSymbolsAsync(serviceInfo, credentials, path.Value, redownload, null, cancellationToken).ConfigureAwait(false);
    }

    private static async Task<Credentials> CredentialsAsync(
        CredentialSource credentialSource, BcCredentialManager.CredentialManager credentialManager, ServiceInfo serviceInfo, bool prompt)
    {
        var fallBack = credentialSource is CredentialSource.FallBack f ? f.Item : null;
        switch (serviceInfo.Identifier)
        {
            case CredentialIdentifier.Basic user:
                var stored = credentialManager.GetBasicCredentials(serviceInfo.ApplicationUrl, user.Item);
                if (stored.IsValueSome)
                    return Credentials.NewBasicCredentials(stored.Value);
                if (prompt)
                {
                    var entered = credentialManager.PromptForBasicCredentials(serviceInfo.ApplicationUrl, FSharpOption<string>.Some(user.Item), null, FSharpOption<bool>.Some(false));
                    if (entered.IsValueSome)
                        return Credentials.NewBasicCredentials(entered.Value.BasicCredentials);
                }
                return fallBack;
            case CredentialIdentifier.EntraId entra:
                var app = await credentialManager.EntraApplicationAsync().ConfigureAwait(false);
                var account = app == null || entra.accountId.Length == 0 ? null : await app.GetAccountAsync(entra.accountId).ConfigureAwait(false);
                if (account == null)
                    return fallBack;
                try
                {
                    var result = await app.AcquireTokenSilent([new Uri(CloudApiBase, ".default").AbsoluteUri], account).ExecuteAsync().ConfigureAwait(false);
                    return Credentials.NewEntraIdCredentials(new BcCredentialManager.EntraIdCredentials(entra.accountId, account.Username, result.AccessToken));
                }
                catch (Microsoft.Identity.Client.MsalException)
                {
                    return fallBack;
                }
            default:
                return fallBack ?? Credentials.WindowsCredentials;
        }
    }
}
