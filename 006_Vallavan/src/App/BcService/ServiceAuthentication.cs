/*
 * The two public overloads differ only in how a device code is shown: each wraps its display as an
 * action and hands it to the private overload. The private overload builds one deferred F# async.
 * A cloud service goes through TryAuthenticateCloudAsync; for any other service, credentials are
 * chosen first and then sent through TryAuthenticateAsync. Every client failure becomes a
 * ConnectToServiceError that names the service being signed in to.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.BcService;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using static Vallavan.Prism.BcService.BcServiceInfo;

namespace Vallavan.Prism;

/// <summary>The connect window's sign-in to a service (ConnectToServiceViewModel.ConnectToServiceAsync).</summary>
public static class ServiceAuthentication
{
    /// <summary>
    /// Signs in to the service and gives it with the credentials that worked. Online: Entra ID,
    /// its device code shown in the dialog's account control; the account is kept in the service
    /// only when storeEntraCredentials is set. Otherwise a Basic identifier signs in with the
    /// password stored for its user, else the one the user is asked for (a cancelled prompt is
    /// AuthenticationCanceled); any other identifier with the Windows login.
    /// </summary>
    public static FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>> AuthenticateAsync(
        this ServiceInfo serviceInfo,
        BcServiceClient.Context bcClientService,
        BcCredentialManager.CredentialManager credentialManager,
        DevelopmentService.DialogService dialogService,
        bool storeEntraCredentials) =>
        serviceInfo.AuthenticateAsync(bcClientService, credentialManager, dialogService.ShowDeviceCode, storeEntraCredentials);

    /// <summary>As above; the device code is shown in an information dialog, and the verification page opened.</summary>
    public static FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>> AuthenticateAsync(
        this ServiceInfo serviceInfo,
        BcServiceClient.Context bcClientService,
        BcCredentialManager.CredentialManager credentialManager,
        Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService dialogService,
        bool storeEntraCredentials) =>
        serviceInfo.AuthenticateAsync(bcClientService, credentialManager, code =>
        {
            // The message and user code are shown first, and then the verification address is
            // opened as a Uri.
            dialogService.InformationDialog("Device code", code.Message, code.UserCode);
            dialogService.Browse(new Uri(code.VerificationUrl));
        }, storeEntraCredentials);

    /// <summary>
    /// Both public overloads end here, so the cloud, Basic and Windows paths are written only once.
    /// </summary>
    private static FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>> AuthenticateAsync(
        this ServiceInfo serviceInfo,
        BcServiceClient.Context bcClientService,
        BcCredentialManager.CredentialManager credentialManager,
        Action<Microsoft.Identity.Client.DeviceCodeResult> showDeviceCode,
        bool storeEntraCredentials)
    {
        // This is F#'s default async builder, which supplies the Return, Bind and Delay that an F#
        // async expression is made of.
        var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Done lifts a result that is already known into an async that completes with it, so every
        // branch returns the same type.
        FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>> Done(
            FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError> result) => builder.Return(result);
        // Failed adds the service being signed in to the endpoint and error the client reported.
        FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError> Failed(Tuple<ServiceEndPoint, BcServiceClient.ServiceError> error) =>
            FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>.NewError(new ConnectToServiceError(serviceInfo, error.Item1, error.Item2));

        // Delay runs the body only when the async is started, and again on each start. So the
        // stored-password lookup and the password prompt happen at run time, not when this method
        // is called.
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>>>.FromConverter(_ =>
        {
            if (serviceInfo is ServiceInfo.Cloud { Item: var cloud })
            {
                // The action becomes an F# function to unit; returning null is how F#'s unit value
                // looks from C#.
                var prompt = FSharpFunc<Microsoft.Identity.Client.DeviceCodeResult, Unit>.FromConverter(code =>
                {
                    showDeviceCode(code);
                    return null;
                });
                // Bind waits for the Entra ID sign-in and passes its result to the continuation
                // below.
                return builder.Bind(
                    bcClientService.TryAuthenticateCloudAsync(cloud, cloud.AccountId, storeEntraCredentials, prompt),
                    FSharpFunc<FSharpResult<BcCredentialManager.EntraIdCredentials, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>, FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>>>.FromConverter(result =>
                    {
                        if (result.IsError)
                            return Done(Failed(result.ErrorValue));
                        var credentials = result.ResultValue;
                        // The returned service keeps the environment and tenant. It takes the
                        // signed-in account id only when storeEntraCredentials is set; otherwise
                        // the account id is cleared.
                        var signedIn = ServiceInfo.NewCloud(new CloudServiceInfo(cloud.Environment, cloud.Tenant, storeEntraCredentials ? credentials.AccountId : ""));
                        return Done(FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>.NewOk(
                            Tuple.Create(signedIn, Credentials.NewEntraIdCredentials(credentials))));
                    }));
            }

            // The Windows login is used for every identifier that is not Basic.
            Credentials credentialsToUse = Credentials.WindowsCredentials;
            if (serviceInfo.Identifier is CredentialIdentifier.Basic user)
            {
                // A stored password is looked up by the service's application URL and the user
                // name.
                var stored = credentialManager.GetBasicCredentials(serviceInfo.ApplicationUrl, user.Item);
                if (stored.IsValueNone)
                {
                    var entered = credentialManager.PromptForBasicCredentials(serviceInfo.ApplicationUrl, FSharpOption<string>.Some(user.Item), null, FSharpOption<bool>.Some(false));
                    // A cancelled prompt fails at once with the DevServices endpoint, and the
                    // service is never called.
                    if (entered.IsValueNone)
                        return Done(Failed(Tuple.Create(ServiceEndPoint.DevServices, BcServiceClient.ServiceError.AuthenticationCanceled)));
                    // The entered credentials take the place of the stored ones, so the next step
                    // handles both cases alike.
                    stored = FSharpValueOption<BcCredentialManager.BasicCredentials>.NewValueSome(entered.Value.BasicCredentials);
                }
                credentialsToUse = Credentials.NewBasicCredentials(stored.Value);
            }
            // Unlike the cloud path, the service info is returned unchanged, paired with the
            // credentials the client gives back.
            return builder.Bind(
                bcClientService.TryAuthenticateAsync(serviceInfo, credentialsToUse),
                FSharpFunc<FSharpResult<Credentials, Tuple<ServiceEndPoint, BcServiceClient.ServiceError>>, FSharpAsync<FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>>>.FromConverter(result =>
                    Done(result.IsError
                        ? Failed(result.ErrorValue)
                        : FSharpResult<Tuple<ServiceInfo, Credentials>, ConnectToServiceError>.NewOk(Tuple.Create(serviceInfo, result.ResultValue)))));
        }));
    }
}
