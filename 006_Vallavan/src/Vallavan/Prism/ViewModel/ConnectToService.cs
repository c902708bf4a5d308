/*
 * Shows a modal window while a connection attempt to a service runs on the thread pool, then
 * returns the outcome as an F# async value. TryConnectToServiceAsync creates the view model and
 * window and starts ConnectToServiceAsync with a token that the window's Closing event cancels. It
 * then blocks in ShowDialog until either the attempt or the user closes the window.
 * ConnectToServiceAsync loads any stored basic password, builds a device-code prompt for cloud
 * sign-in, and wraps the result of AuthenticateAsync together with the service info as it stands
 * afterwards. AuthenticateAsync shares its state with its caller through FSharpRef cells, which it
 * rewrites when a cloud sign-in succeeds or the user re-enters basic credentials.
 */
using System;
using System.Threading;
using System.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using CancellationToken = System.Threading.CancellationToken;
using CloudServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.CloudServiceInfo;
using OnPremServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.OnPremServiceInfo;
using ServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;
using ServiceEndPoint = Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint;
using Credentials = Vallavan.Prism.BcService.BcServiceInfo.Credentials;
using ServiceError = Vallavan.Prism.BcService.BcServiceClient.ServiceError;
using DeviceCodeResult = Microsoft.Identity.Client.DeviceCodeResult;
using CredentialIdentifier = Vallavan.Prism.BcService.BcServiceInfo.CredentialIdentifier;
using AuthResult = Microsoft.FSharp.Core.FSharpResult<Vallavan.Prism.BcService.BcServiceInfo.Credentials, System.Tuple<Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint, Vallavan.Prism.BcService.BcServiceClient.ServiceError>>;
using ConnectResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo, Vallavan.Prism.BcService.BcServiceInfo.Credentials>, Vallavan.Prism.ViewModel.ConnectToServiceError>;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

internal static class ConnectToService
{
    /// <summary>
    /// Delay, Bind and Return wrap the default F# async builder so this C# code can compose
    /// FSharpAsync workflows the way an F# async block would.
    /// </summary>
    private static FSharpAsyncBuilder AsyncBuilder => ExtraTopLevelOperators.DefaultAsyncBuilder;

    /// <summary>
    /// The generator runs only when the workflow starts, not when it is built, so the side effects
    /// inside each lambda happen once per run.
    /// </summary>
    private static FSharpAsync<T> Delay<T>(Func<FSharpAsync<T>> generator) =>
        AsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(unit => generator()));

    private static FSharpAsync<TResult> Bind<T, TResult>(FSharpAsync<T> computation, Func<T, FSharpAsync<TResult>> binder) =>
        AsyncBuilder.Bind(computation, FSharpFunc<T, FSharpAsync<TResult>>.FromConverter(x => binder(x)));

    private static FSharpAsync<T> Return<T>(T value) => AsyncBuilder.Return(value);

    public static FSharpAsync<FSharpOption<ConnectResult>> TryConnectToServiceAsync(
        IPrismService prismService,
        ServiceInfo serviceInfo,
        bool storeEntraCredentials) =>
        Delay(() =>
        {
            // The window's Closing handler and the background workflow share this token source, so
            // closing the dialog cancels the attempt.
            var cancellationTokenSource = new CancellationTokenSource();
            var (vm, window) = ConnectToServiceViewModel.Create(prismService, cancellationTokenSource);
            // The background workflow fills this cell; it stays None if the dialog is closed
            // before the attempt completes, and that None is what the caller receives.
            var result = new FSharpRef<FSharpOption<ConnectResult>>(null);

            // Any close, including the workflow's own Close call below, cancels the token; in that
            // case result has already been set before Close runs.
            window.Closing += (_, _) => cancellationTokenSource.Cancel();

            // The attempt first leaves the UI thread so the modal loop keeps running, then stores
            // its result, then switches back because Close must run on the window's thread.
            var connect = Delay(() =>
                Bind(FSharpAsync.SwitchToThreadPool(), switched =>
                    Bind(vm.ConnectToServiceAsync(serviceInfo, storeEntraCredentials), x =>
                    {
                        result.Value = FSharpOption<ConnectResult>.Some(x);
                        return Bind(ThreadingExtensions.SwitchToUIThread(), onUiThread =>
                        {
                            window.Close();
                            return AsyncBuilder.Zero();
                        });
                    })));

            // Start does not wait; the ShowDialog call that follows blocks in a modal loop until
            // Close, so the workflow has to be started first.
            FSharpAsync.Start(connect, FSharpOption<CancellationToken>.Some(cancellationTokenSource.Token));
            window.ShowDialog();
            return Return(result.Value);
        });

    internal static FSharpAsync<ConnectResult> ConnectToServiceAsync(
        this ConnectToServiceViewModel @this,
        ServiceInfo serviceInfo,
        bool storeEntraCredentials) =>
        Delay(() =>
        {
            // The refs let AuthenticateAsync change these values, so the final result reports the
            // service info after authentication, for example with a newly entered user name.
            var storeEntraCredentialsRef = new FSharpRef<bool>(storeEntraCredentials);
            var storeBasicCredentialsRef = new FSharpRef<bool>(false);
            var passwordRef = new FSharpRef<string>("");
            var serviceInfoRef = new FSharpRef<ServiceInfo>(serviceInfo);

            // Only an on-prem Basic identifier looks up a stored password; other identifiers keep
            // the empty password. A hit also sets storeBasicCredentials, so any later prompt
            // defaults to keeping the credentials stored.
            if (serviceInfoRef.Value is ServiceInfo.OnPrem { Item: var onPrem }
                && onPrem.Identifier is var ident
                && !ident.IsWindows
                && ident is not CredentialIdentifier.EntraId
                && ident is CredentialIdentifier.Basic user)
            {
                var credentials = @this.credentialManager.GetBasicCredentials(serviceInfoRef.Value.ApplicationUrl, user.Item);
                if (credentials.IsSome)
                {
                    passwordRef.Value = credentials.Item.Password;
                    storeBasicCredentialsRef.Value = true;
                }
            }

            return Delay(() =>
            {
                // Cloud sign-in calls this prompt; it marshals to the UI thread, copies the user
                // code, and shows a modal message owned by the main window.
                var deviceCodePrompt = FSharpFunc<DeviceCodeResult, Unit>.FromConverter(result =>
                    UIThread.Safe(FSharpFunc<Unit, Unit>.FromConverter(unit =>
                    {
                        Clipboard.SetText(result.UserCode);
                        var (messageVm, messageWindow) = MessageWindowViewModel.Create(
                            @this.prismService,
                            FSharpOption<string>.Some("Device code"),
                            FSharpOption<string>.Some(result.Message));
                        // The OK button copies the code again and opens the verification URL in
                        // the browser.
                        messageVm.onOkClicked = FSharpFunc<Unit, Unit>.FromConverter(clicked =>
                        {
                            Clipboard.SetText(result.UserCode);
                            @this.dialogService.Browse(new Uri(result.VerificationUrl));
                            return null;
                        });
                        messageVm.OkCaption = "Copy and open";
                        messageWindow.Owner = @this.prismService.WindowService.GetWindow(WindowKind.MainWindow);
                        messageWindow.ShowDialog();
                        return null;
                    }), null));

                // An error becomes a ConnectToServiceError that carries the endpoint and the
                // service error; on success the credentials are paired with the current
                // serviceInfoRef value, not the original argument.
                return Bind(
                    AuthenticateAsync(
                        @this,
                        deviceCodePrompt,
                        storeEntraCredentialsRef,
                        storeBasicCredentialsRef,
                        passwordRef,
                        serviceInfoRef),
                    result => result.IsError
                        ? Return(ConnectResult.NewError(new ConnectToServiceError(
                            serviceInfoRef.Value, result.ErrorValue.Item1, result.ErrorValue.Item2)))
                        : Return(ConnectResult.NewOk(Tuple.Create(serviceInfoRef.Value, result.ResultValue))));
            });
        });

    private static FSharpAsync<AuthResult> AuthenticateAsync(
        ConnectToServiceViewModel @this,
        FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt,
        FSharpRef<bool> storeEntraCredentials,
        FSharpRef<bool> storeBasicCredentials,
        FSharpRef<string> password,
        FSharpRef<ServiceInfo> serviceInfo) =>
        Delay(() =>
        {
            if (serviceInfo.Value is ServiceInfo.Cloud { Item: var cloud })
            {
                return Bind(
                    @this.bcClientService.TryAuthenticateCloudAsync(cloud, deviceCodePrompt, storeEntraCredentials.Value),
                    result =>
                    {
                        if (result.IsError)
                            return Return(AuthResult.NewError(result.ErrorValue));

                        var credentials = result.ResultValue;
                        // The rebuilt cloud info keeps the account id only when Entra credentials
                        // are to be stored; otherwise the account id is an empty string.
                        serviceInfo.Value = ServiceInfo.NewCloud(new CloudServiceInfo(cloud.Environment, cloud.Tenant,
                            storeEntraCredentials.Value ? credentials.AccountId : ""));
                        return Return(AuthResult.NewOk(Credentials.NewEntraIdCredentials(credentials)));
                    });
            }

            // Every non-cloud value takes this path, and the cast assumes it is OnPrem.
            var onPrem = ((ServiceInfo.OnPrem)serviceInfo.Value).Item;
            return Bind(
                @this.bcClientService.TryAuthenticateOnPremAsync(onPrem, password.Value),
                result =>
                {
                    // Only a canceled authentication with a Basic identifier leads to a credential
                    // prompt; any other error or identifier returns the result unchanged.
                    if (result.IsError
                        && result.ErrorValue.Item2.IsAuthenticationCanceled
                        && onPrem.Identifier is CredentialIdentifier.Basic user)
                    {
                        var prompt = @this.credentialManager.PromptForBasicCredentials(
                            serviceInfo.Value.ApplicationUrl,
                            FSharpOption<string>.Some(user.Item),
                            null,
                            FSharpOption<bool>.Some(storeBasicCredentials.Value));
                        // If the prompt is dismissed (None), the original canceled result falls
                        // through to the Return below.
                        if (prompt.IsSome)
                        {
                            var credentials = prompt.Item.BasicCredentials;
                            // Only the identifier changes, to the newly entered user name; the
                            // host, instance, tenant and service fields are copied over.
                            serviceInfo.Value = ServiceInfo.NewOnPrem(new OnPremServiceInfo(
                                onPrem.HostName, onPrem.Instance, onPrem.Tenant,
                                CredentialIdentifier.NewBasic(credentials.UserName),
                                onPrem.ApplicationService,
                                onPrem.ODataServices,
                                onPrem.DeveloperServices));
                            password.Value = credentials.Password;
                            // This retries with the new user name and password, and it repeats for
                            // as long as each attempt reports cancellation and the user confirms
                            // the prompt.
                            return AuthenticateAsync(
                                @this,
                                deviceCodePrompt,
                                storeEntraCredentials,
                                storeBasicCredentials,
                                password,
                                serviceInfo);
                        }
                    }

                    return Return(result);
                });
        });
}
