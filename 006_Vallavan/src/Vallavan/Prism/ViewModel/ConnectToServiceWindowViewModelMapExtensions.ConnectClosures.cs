/*
 * Runs the connect-to-service and API-check flows as chains of F# function objects that the async
 * primitives invoke one after another. ConnectToServiceBody turns the credential identifier into
 * starting credentials and opens a progress window. ShowConnectWindow then starts
 * ConnectOnThreadPool under that window's cancellation token and blocks in ShowDialog; meanwhile
 * the background chain authenticates, StoreConnectResult writes the outcome into a shared result
 * ref, and CloseOnUiThread closes the window so ShowDialog returns and the ref can be read. The
 * FSharpRef cells for credentials, store flags, account id and result are shared by every step and
 * are changed along the way, including on basic-credential retries. CheckApiBody follows the same
 * start, show and close pattern for an HTTP health query.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Windows;
using AuthResult = global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcServiceInfo.Credentials, global::System.Tuple<global::Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint, global::Vallavan.Prism.BcService.BcServiceClient.ServiceError>>;
using CloudAuthResult = global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcCredentialManager.EntraIdCredentials, global::System.Tuple<global::Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint, global::Vallavan.Prism.BcService.BcServiceClient.ServiceError>>;
using ConnectResult = global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcServiceInfo.Credentials, global::Vallavan.Prism.ViewModel.ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError>>;
using BcServiceContext = global::Vallavan.Prism.BcService.BcServiceClient.Context;
using CredentialIdentifier = global::Vallavan.Prism.BcService.BcServiceInfo.CredentialIdentifier;
using CredentialManager = global::Vallavan.Prism.BcService.BcCredentialManager.CredentialManager;
using BasicCredentials = global::Vallavan.Prism.BcService.BcCredentialManager.BasicCredentials;
using Credentials = global::Vallavan.Prism.BcService.BcServiceInfo.Credentials;
using ServiceInfo = global::Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;
using DeviceCodeResult = global::Microsoft.Identity.Client.DeviceCodeResult;

namespace Vallavan.Prism.ViewModel
{
    public static partial class ConnectToServiceWindowViewModelMapExtensions
    {
        /// <summary>
        /// Adds a handler to the captured window's Closing event; CreateProgressWindow uses it with
        /// RemoveClosingHandler and CreateClosingHandler to expose Closing as an F# event.
        /// </summary>
        [Serializable]
        internal sealed class AddClosingHandler : FSharpFunc<CancelEventHandler, Unit>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal AddClosingHandler(Window window)
            {
                this.window = window;
            }
            /// <summary>
            /// Returns null because that is how a Unit result is represented.
            /// </summary>
            public override Unit Invoke(CancelEventHandler eventDelegate) { window.Closing += eventDelegate; return null; }
        }

        /// <summary>
        /// Detaches a handler from the captured window's Closing event, so unsubscribing from the
        /// event built in CreateProgressWindow removes the same delegate that AddClosingHandler
        /// attached.
        /// </summary>
        [Serializable]
        internal sealed class RemoveClosingHandler : FSharpFunc<CancelEventHandler, Unit>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal RemoveClosingHandler(Window window)
            {
                this.window = window;
            }
            public override Unit Invoke(CancelEventHandler eventDelegate) { window.Closing -= eventDelegate; return null; }
        }

        /// <summary>
        /// Adapts a curried F# callback of shape sender -&gt; args -&gt; unit into an ordinary
        /// (sender, e) method, so its Invoke can be the target of a CancelEventHandler.
        /// </summary>
        [Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ClosingHandlerInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;

            public ClosingHandlerInvoker(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, CancelEventArgs e)
            {
                // InvokeFast applies both arguments in one call instead of first building a
                // partial application for the sender.
                FSharpFunc<object, CancelEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        /// <summary>
        /// Turns an F# callback into a CancelEventHandler; each call wraps the callback in a new
        /// ClosingHandlerInvoker, so every subscription gets its own delegate instance.
        /// </summary>
        [Serializable]
        internal sealed class CreateClosingHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>, CancelEventHandler>
        {
            [DebuggerNonUserCode]
            internal CreateClosingHandler() { }
            public override CancelEventHandler Invoke(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback) { return new CancelEventHandler(new ClosingHandlerInvoker(callback).Invoke); }
            /// <summary>
            /// Holds no state, so one shared instance serves every progress window.
            /// </summary>
            internal static readonly CreateClosingHandler Instance = new CreateClosingHandler();
        }

        /// <summary>
        /// Cancels the captured source whenever the progress window raises Closing, whether the
        /// close comes from the user or from the finished background work; the event args are
        /// ignored, so the close is never vetoed.
        /// </summary>
        [Serializable]
        internal sealed class CancelOnClosing : FSharpFunc<CancelEventArgs, Unit>
        {
            public CancellationTokenSource cancellationTokenSource;
            [DebuggerNonUserCode]
            internal CancelOnClosing(CancellationTokenSource cancellationTokenSource)
            {
                this.cancellationTokenSource = cancellationTokenSource;
            }
            /// <summary>
            /// Cancel reaches the token that ShowConnectWindow and CheckApiBody pass to
            /// FSharpAsync.Start, and the token that GetHealth passes to the HTTP request.
            /// </summary>
            public override Unit Invoke(CancelEventArgs _arg1) { cancellationTokenSource.Cancel(); return null; }
        }

        /// <summary>
        /// Body of ConnectToService, run only when the returned async is started; it fills the
        /// shared refs from the identifier and then defers to ShowConnectWindow.
        /// </summary>
        [Serializable]
        internal sealed class ConnectToServiceBody : FSharpFunc<Unit, FSharpAsync<ConnectResult>>
        {
            public IPrismService prismService;
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public CredentialIdentifier identifier;
            public FSharpOption<bool> storeEntraCredentials;
            [DebuggerNonUserCode]
            internal ConnectToServiceBody(IPrismService prismService, WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, CredentialIdentifier identifier, FSharpOption<bool> storeEntraCredentials)
            {
                this.prismService = prismService;
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.identifier = identifier;
                this.storeEntraCredentials = storeEntraCredentials;
            }
            public override FSharpAsync<ConnectResult> Invoke(Unit unitVar)
            {
                // Windows credentials are the default; only the Basic branch below replaces them,
                // and the EntraId path never reads them.
                var onPremCredentials = new FSharpRef<Credentials>(Credentials.WindowsCredentials);
                var storeBasicCredentials = new FSharpRef<bool>(false);
                // Stays empty unless the identifier is EntraId.
                var entraAccountId = new FSharpRef<string>("");
                // A missing optional argument (null, i.e. None) counts as false.
                var storeEntraCredentials = new FSharpRef<bool>((this.storeEntraCredentials == null) ? false : this.storeEntraCredentials.Value);
                var bcClientService = prismService.BcService;
                var credentialManager = bcClientService.CredentialManager;
                var ctSource = new CancellationTokenSource();
                // The progress window is built before any credential lookup; only the window
                // (Item2) is used here, and its view model is dropped.
                var tuple = CreateProgressWindow(prismService, ctSource);
                var window = tuple.Item2;
                // Three cases are told apart: EntraId goes to the else branch, Windows skips both
                // inner branches and keeps the defaults, and any other identifier is handled as
                // Basic.
                if (!((object)identifier is CredentialIdentifier.EntraId))
                {
                    if (!identifier.IsWindows)
                    {
                        // For a Basic identifier the carried Item is the user name.
                        var userName = ((CredentialIdentifier.Basic)(object)identifier).Item;
                        var basicCredentialsPromptResult = credentialManager.GetBasicCredentials(serviceInfo.ApplicationUrl, userName);
                        // On the tag-0 result the user name is kept with an empty password and the
                        // store flag stays false; otherwise the returned credentials are used and
                        // the store flag becomes true.
                        if (basicCredentialsPromptResult.Tag == 0)
                        {
                            onPremCredentials.contents = Credentials.NewBasicCredentials(new BasicCredentials(userName, ""));
                        }
                        else
                        {
                            var value = basicCredentialsPromptResult.Item;
                            onPremCredentials.contents = Credentials.NewBasicCredentials(value);
                            storeBasicCredentials.contents = true;
                        }
                    }
                }
                else
                {
                    var accountId = ((CredentialIdentifier.EntraId)(object)identifier).accountId;
                    entraAccountId.contents = accountId;
                    // A non-empty stored account id forces storing on; for example EntraId("abc")
                    // with the option unset gives true, while EntraId("") with the option unset
                    // stays false.
                    storeEntraCredentials.contents = storeEntraCredentials.contents || accountId.Length > 0;
                }
                // A no-op step that runs before the connect step.
                var prepare = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                // Delay means ShowConnectWindow, and so the dialog, runs only when the async built
                // here is run, not when this method returns.
                var connect = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ConnectResult>(new ShowConnectWindow(prismService, sourceRef, serviceInfo, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials, bcClientService, credentialManager, ctSource, window));
                // Runs the no-op step and then continues with the deferred connect computation
                // through ConnectResultThunk.
                return AsyncPrimitives.MakeAsync<ConnectResult>(new ConnectBind(prepare, new ConnectResultThunk(connect)));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and hands back the connect computation it was
        /// built with.
        /// </summary>
        [Serializable]
        internal sealed class ConnectResultThunk : FSharpFunc<Unit, FSharpAsync<ConnectResult>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<ConnectResult> computation2;
            [DebuggerNonUserCode]
            internal ConnectResultThunk(FSharpAsync<ConnectResult> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<ConnectResult> Invoke(Unit unitVar0) { return computation2; }
        }

        /// <summary>
        /// Runs computation1 and then the computation that part2 returns, in the same activation
        /// context; a failure in computation1 does not reach part2.
        /// </summary>
        [Serializable]
        internal sealed class ConnectBind : FSharpFunc<AsyncActivation<ConnectResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<ConnectResult>> part2;
            [DebuggerNonUserCode]
            internal ConnectBind(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ConnectResult>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<ConnectResult> ctxt) { return AsyncPrimitives.Bind<ConnectResult, Unit>(ctxt, computation1, part2); }
        }

        /// <summary>
        /// Starts the background connect, blocks on the progress dialog, and returns whatever the
        /// background work left in the result ref once the dialog closes.
        /// </summary>
        [Serializable]
        internal sealed class ShowConnectWindow : FSharpFunc<Unit, FSharpAsync<ConnectResult>>
        {
            public IPrismService prismService;
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public CancellationTokenSource ctSource;
            public Window window;
            [DebuggerNonUserCode]
            internal ShowConnectWindow(IPrismService prismService, WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, BcServiceContext bcClientService, CredentialManager credentialManager, CancellationTokenSource ctSource, Window window)
            {
                this.prismService = prismService;
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.ctSource = ctSource;
                this.window = window;
            }
            public override FSharpAsync<ConnectResult> Invoke(Unit unitVar)
            {
                // Built once here and passed to every authentication attempt, including retries
                // after a new basic-credential prompt.
                FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt = new DeviceCodePrompt(prismService);
                // Starts as null, which is None; it remains None if the background work never
                // reaches StoreConnectResult, for example when the user closes the progress window
                // first and the token is cancelled.
                var result = new FSharpRef<ConnectResult>(null);
                var beginWork = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ConnectOnThreadPool(sourceRef, serviceInfo, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials, bcClientService, credentialManager, window, deviceCodePrompt, result));
                // Start does not wait; the token from the window's source links the background
                // work to the window's Closing event.
                FSharpAsync.Start(beginWork, FSharpOption<CancellationToken>.Some(ctSource.Token));
                // ShowDialog blocks this thread until the window closes, either through
                // CloseOnUiThread after the result is stored or through the user.
                window.ShowDialog();
                // Read only after ShowDialog returns, so it holds what StoreConnectResult wrote,
                // or still None.
                var connectResult = result.contents;
                // Wraps the value that is already known; no more work is started.
                return AsyncPrimitives.MakeAsync<ConnectResult>(new ReturnConnectResult(connectResult));
            }
        }

        /// <summary>
        /// Callback that cloud authentication calls with the device code data; it passes a
        /// ShowDeviceCode step to UIThread.Safe and returns what that call returns.
        /// </summary>
        [Serializable]
        internal sealed class DeviceCodePrompt : FSharpFunc<DeviceCodeResult, Unit>
        {
            public IPrismService prismService;
            [DebuggerNonUserCode]
            internal DeviceCodePrompt(IPrismService prismService)
            {
                this.prismService = prismService;
            }

            public override Unit Invoke(DeviceCodeResult result) { return UIThread.Safe<Unit>(new ShowDeviceCode(prismService, result), null); }
        }

        /// <summary>
        /// Shows the device code message in a modal message window whose OK button is changed to
        /// copy the code and open the verification page.
        /// </summary>
        [Serializable]
        internal sealed class ShowDeviceCode : FSharpFunc<Unit, Unit>
        {
            public IPrismService prismService;
            public DeviceCodeResult result;
            [DebuggerNonUserCode]
            internal ShowDeviceCode(IPrismService prismService, DeviceCodeResult result)
            {
                this.prismService = prismService;
                this.result = result;
            }

            public override Unit Invoke(Unit _arg2)
            {
                // Title and body are both given as Some, with result.Message as the body text.
                var tuple = MessageWindowViewModelMapExtensions.createWindow(
                    prismService,
                    FSharpOption<string>.Some("Device code"),
                    FSharpOption<string>.Some(result.Message)
                );
                var viewModel = tuple.Item1;
                var window = tuple.Item2;
                // FuncConvert.FromAction wraps the handler so the view model can store it as an F#
                // function.
                viewModel.OnOkClicked = FuncConvert.FromAction(new Action(new CopyAndOpenDeviceCode(prismService, result).Invoke));
                viewModel.OkCaption = "Copy and open";
                // Owned by the start window, not by the progress window that may still be open.
                window.Owner = prismService.WindowService.GetWindow(PrismWindowKind.StartWindow);
                // ShowDialog blocks, so the device code callback returns only after the user
                // dismisses this window.
                window.ShowDialog();
                return null;
            }
        }

        /// <summary>
        /// Handler for the message window's OK button, holding the service and the device code data
        /// it needs.
        /// </summary>
        [Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class CopyAndOpenDeviceCode
        {
            public IPrismService prismService;
            public DeviceCodeResult result;
            public CopyAndOpenDeviceCode(IPrismService prismService, DeviceCodeResult result)
            {
                this.prismService = prismService;
                this.result = result;
            }

            internal void Invoke()
            {
                // Copies only the user code; the message text itself is not copied.
                Clipboard.SetText(result.UserCode);
                // new Uri throws UriFormatException if VerificationUrl is not a valid absolute
                // URI, and by then the code is already on the clipboard.
                prismService.DialogService.Browse(new Uri(result.VerificationUrl));
            }
        }

        /// <summary>
        /// Body of TryAuthenticate; it picks the cloud or the non-cloud call from the ServiceInfo
        /// case and reads the shared refs at the moment it runs.
        /// </summary>
        [Serializable]
        internal sealed class TryAuthenticateBody : FSharpFunc<Unit, FSharpAsync<AuthResult>>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            [DebuggerNonUserCode]
            internal TryAuthenticateBody(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, BcServiceContext bcClientService, CredentialManager credentialManager, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.deviceCodePrompt = deviceCodePrompt;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
            }
            public override FSharpAsync<AuthResult> Invoke(Unit unitVar)
            {
                var info = this.serviceInfo;
                // Any service info that is neither CosmoAlpaca nor OnPrem is treated as Cloud and
                // cast to it.
                if (!((object)info is ServiceInfo.CosmoAlpaca) && !((object)info is ServiceInfo.OnPrem))
                {
                    var cloudServiceInfo = ((ServiceInfo.Cloud)(object)this.serviceInfo).Item;
                    // The account id and store flag are read from the refs now, so their values at
                    // run time are what the cloud call receives.
                    var work = this.bcClientService.TryAuthenticateCloudAsync(cloudServiceInfo, this.entraAccountId.contents, this.storeEntraCredentials.contents, this.deviceCodePrompt);
                    var result = AsyncPrimitives.MakeAsync<AuthResult>(new BindCloudAuthentication(this.sourceRef, this.credentialManager, this.storeEntraCredentials, work));
                    return result;
                }
                else
                {
                    // Reads the current credentials, so a retry after a new prompt in
                    // OnAuthenticated uses the updated credentials.
                    var work = this.bcClientService.TryAuthenticateAsync(this.serviceInfo, this.onPremCredentials.contents);
                    var result = AsyncPrimitives.MakeAsync<AuthResult>(new BindAuthentication(this.sourceRef, this.serviceInfo, this.bcClientService, this.credentialManager, this.deviceCodePrompt, this.onPremCredentials, this.storeBasicCredentials, this.entraAccountId, this.storeEntraCredentials, work));
                    return result;
                }
            }
        }

        /// <summary>
        /// Turns the cloud result into the common AuthResult and, on success, stores an EntraId
        /// identifier for the source.
        /// </summary>
        [Serializable]
        internal sealed class OnCloudAuthenticated : FSharpFunc<CloudAuthResult, FSharpAsync<AuthResult>>
        {
            public WorkspaceSourceRef sourceRef;
            public CredentialManager credentialManager;
            public FSharpRef<bool> storeEntraCredentials;
            [DebuggerNonUserCode]
            internal OnCloudAuthenticated(WorkspaceSourceRef sourceRef, CredentialManager credentialManager, FSharpRef<bool> storeEntraCredentials)
            {
                this.sourceRef = sourceRef;
                this.credentialManager = credentialManager;
                this.storeEntraCredentials = storeEntraCredentials;
            }

            public override FSharpAsync<AuthResult> Invoke(CloudAuthResult result)
            {
                // Tag 1 is the error case; the endpoint and error tuple is passed on unchanged and
                // only the success type differs.
                if (result.Tag == 1)
                {
                    var value = result.ErrorValue;
                    var output = AuthResult.NewError(value);
                    return AsyncPrimitives.MakeAsync<AuthResult>(new ReturnCloudError(output));
                }
                else
                {
                    var entraIdCredentials = result.ResultValue;
                    // The account id is kept only when storing is on; otherwise EntraId("") is
                    // stored, so the next ConnectToServiceBody run finds an empty id and does not
                    // force storing.
                    var accountId = storeEntraCredentials.contents ? entraIdCredentials.AccountId : "";
                    var identifier = CredentialIdentifier.NewEntraId(accountId);
                    // Stored under the source's name before the result is returned.
                    credentialManager.StoreIdentifier(sourceRef.Name, identifier);
                    var output = AuthResult.NewOk(Credentials.NewEntraIdCredentials(entraIdCredentials));
                    return AsyncPrimitives.MakeAsync<AuthResult>(new ReturnCloudResult(output));
                }
            }
        }

        /// <summary>
        /// Runs the cloud authentication and continues with OnCloudAuthenticated on its result.
        /// </summary>
        [Serializable]
        internal sealed class BindCloudAuthentication : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            public WorkspaceSourceRef sourceRef;
            public CredentialManager credentialManager;
            public FSharpRef<bool> storeEntraCredentials;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CloudAuthResult> computation;
            [DebuggerNonUserCode]
            internal BindCloudAuthentication(WorkspaceSourceRef sourceRef, CredentialManager credentialManager, FSharpRef<bool> storeEntraCredentials, FSharpAsync<CloudAuthResult> computation)
            {
                this.sourceRef = sourceRef;
                this.credentialManager = credentialManager;
                this.storeEntraCredentials = storeEntraCredentials;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncPrimitives.Bind<AuthResult, CloudAuthResult>(ctxt, computation, new OnCloudAuthenticated(sourceRef, credentialManager, storeEntraCredentials)); }
        }

        /// <summary>
        /// Completes with the Ok value that OnCloudAuthenticated built.
        /// </summary>
        [Serializable]
        internal sealed class ReturnCloudResult : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AuthResult value;
            [DebuggerNonUserCode]
            internal ReturnCloudResult(AuthResult value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncActivation<AuthResult>.Success(ctxt, value); }
        }

        /// <summary>
        /// Completes normally with the Error value; the failure stays data and does not become an
        /// exception.
        /// </summary>
        [Serializable]
        internal sealed class ReturnCloudError : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AuthResult value;
            [DebuggerNonUserCode]
            internal ReturnCloudError(AuthResult value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncActivation<AuthResult>.Success(ctxt, value); }
        }

        /// <summary>
        /// Handles a non-cloud result: it re-prompts and retries on one basic-credential error,
        /// passes other errors through, and stores the identifier on success.
        /// </summary>
        [Serializable]
        internal sealed class OnAuthenticated : FSharpFunc<AuthResult, FSharpAsync<AuthResult>>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            [DebuggerNonUserCode]
            internal OnAuthenticated(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, BcServiceContext bcClientService, CredentialManager credentialManager, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.deviceCodePrompt = deviceCodePrompt;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
            }
            public override FSharpAsync<AuthResult> Invoke(AuthResult result)
            {
                // Read before branching, so the check below sees the credentials that were just
                // tried.
                var credentials = onPremCredentials.contents;

                if (result.Tag != 0)
                {
                    // A re-prompt happens only when the error's tag is 4 and the tried credentials
                    // are Basic; Windows credentials and every other error tag go straight to
                    // ReturnAuthenticationError.
                    if (result.ErrorValue.Item2.Tag == 4 && (object)credentials is Credentials.BasicCredentials)
                    {
                        var basicCredentials = ((Credentials.BasicCredentials)(object)credentials).Item;
                        // The prompt is filled with the tried user name and the current store
                        // flag; the third argument is passed as None.
                        var basicCredentialsPromptResult = this.credentialManager.PromptForBasicCredentials(this.serviceInfo.ApplicationUrl, FSharpOption<string>.Some(basicCredentials.UserName), null, FSharpOption<bool>.Some(this.storeBasicCredentials.contents));
                        // A non-zero tag means the user entered credentials: the refs are updated
                        // and TryAuthenticate starts again, so this loops until success, another
                        // error, or a cancelled prompt.
                        if (basicCredentialsPromptResult.Tag != 0)
                        {
                            var promptResult = basicCredentialsPromptResult.Item;
                            this.storeBasicCredentials.contents = promptResult.CredentialsSaved;
                            this.onPremCredentials.contents = Credentials.NewBasicCredentials(promptResult.BasicCredentials);
                            return TryAuthenticate(this.sourceRef, this.serviceInfo, this.bcClientService, this.credentialManager, this.deviceCodePrompt, this.onPremCredentials, this.storeBasicCredentials, this.entraAccountId, this.storeEntraCredentials, null);
                        }
                        // When the prompt is cancelled, the original error result is returned.
                        return AsyncPrimitives.MakeAsync<AuthResult>(new ReturnPromptCancelled(result));
                    }
                    return AsyncPrimitives.MakeAsync<AuthResult>(new ReturnAuthenticationError(result));
                }

                // Success path; the ref is unchanged since it was read above.
                var storedCredentials = onPremCredentials.contents;
                if (storedCredentials.IsWindowsCredentials)
                {
                    // Windows credentials store the Windows identifier.
                    this.credentialManager.StoreIdentifier(this.sourceRef.Name, CredentialIdentifier.Windows);
                }
                else if ((object)storedCredentials is Credentials.BasicCredentials)
                {
                    var basicCredentials = ((Credentials.BasicCredentials)(object)storedCredentials).Item;
                    // The user name is stored only when the store flag is true; otherwise
                    // Basic("") is stored, so the next ConnectToServiceBody run looks up basic
                    // credentials with an empty user name.
                    var userName = this.storeBasicCredentials.contents ? basicCredentials.UserName : "";
                    var identifier = CredentialIdentifier.NewBasic(userName);
                    this.credentialManager.StoreIdentifier(this.sourceRef.Name, identifier);
                }
                // The identifier has already been stored synchronously above; this no-op step only
                // comes before returning the result.
                var storeIdentifier = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                var work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AuthResult>(new ReturnAuthenticatedBody(result));
                // Runs the no-op step and then returns the successful result through
                // AuthenticatedResultThunk.
                return AsyncPrimitives.MakeAsync<AuthResult>(new BindStoreIdentifier(storeIdentifier, new AuthenticatedResultThunk(work)));
            }
        }

        /// <summary>
        /// Runs the non-cloud authentication and continues with OnAuthenticated on its result.
        /// </summary>
        [Serializable]
        internal sealed class BindAuthentication : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<AuthResult> computation;
            [DebuggerNonUserCode]
            internal BindAuthentication(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, BcServiceContext bcClientService, CredentialManager credentialManager, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, FSharpAsync<AuthResult> computation)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.deviceCodePrompt = deviceCodePrompt;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncPrimitives.Bind<AuthResult, AuthResult>(ctxt, computation, new OnAuthenticated(sourceRef, serviceInfo, bcClientService, credentialManager, deviceCodePrompt, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials)); }
        }

        /// <summary>
        /// Completes with the error that caused the prompt.
        /// </summary>
        [Serializable]
        internal sealed class ReturnPromptCancelled : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            public AuthResult result;
            [DebuggerNonUserCode]
            internal ReturnPromptCancelled(AuthResult result)
            {
                this.result = result;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncActivation<AuthResult>.Success(ctxt, result); }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns the deferred result computation.
        /// </summary>
        [Serializable]
        internal sealed class AuthenticatedResultThunk : FSharpFunc<Unit, FSharpAsync<AuthResult>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<AuthResult> computation2;
            [DebuggerNonUserCode]
            internal AuthenticatedResultThunk(FSharpAsync<AuthResult> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<AuthResult> Invoke(Unit unitVar0) { return computation2; }
        }

        /// <summary>
        /// Runs the no-op step and then the computation part2 returns.
        /// </summary>
        [Serializable]
        internal sealed class BindStoreIdentifier : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<AuthResult>> part2;
            [DebuggerNonUserCode]
            internal BindStoreIdentifier(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<AuthResult>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncPrimitives.Bind<AuthResult, Unit>(ctxt, computation1, part2); }
        }

        /// <summary>
        /// Deferred body that wraps the successful result once it is run.
        /// </summary>
        [Serializable]
        internal sealed class ReturnAuthenticatedBody : FSharpFunc<Unit, FSharpAsync<AuthResult>>
        {
            public AuthResult result;
            [DebuggerNonUserCode]
            internal ReturnAuthenticatedBody(AuthResult result)
            {
                this.result = result;
            }
            public override FSharpAsync<AuthResult> Invoke(Unit unitVar) { return AsyncPrimitives.MakeAsync<AuthResult>(new ReturnAuthenticated(result)); }
        }

        /// <summary>
        /// Completes with the successful result.
        /// </summary>
        [Serializable]
        internal sealed class ReturnAuthenticated : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            public AuthResult result;
            [DebuggerNonUserCode]
            internal ReturnAuthenticated(AuthResult result)
            {
                this.result = result;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncActivation<AuthResult>.Success(ctxt, result); }
        }

        /// <summary>
        /// Completes with a non-retryable error as a normal result.
        /// </summary>
        [Serializable]
        internal sealed class ReturnAuthenticationError : FSharpFunc<AsyncActivation<AuthResult>, AsyncReturn>
        {
            public AuthResult result;
            [DebuggerNonUserCode]
            internal ReturnAuthenticationError(AuthResult result)
            {
                this.result = result;
            }
            public override AsyncReturn Invoke(AsyncActivation<AuthResult> ctxt) { return AsyncActivation<AuthResult>.Success(ctxt, result); }
        }

        /// <summary>
        /// Converts the authentication outcome into a ConnectResult and writes it to the shared
        /// ref; it is the only step here that writes that ref.
        /// </summary>
        [Serializable]
        internal sealed class StoreConnectResult : FSharpFunc<AuthResult, FSharpAsync<Unit>>
        {
            public ServiceInfo serviceInfo;
            public FSharpRef<ConnectResult> result;
            [DebuggerNonUserCode]
            internal StoreConnectResult(ServiceInfo serviceInfo, FSharpRef<ConnectResult> result)
            {
                this.serviceInfo = serviceInfo;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(AuthResult authResult)
            {
                if (authResult.Tag == 1)
                {
                    var error = authResult.ErrorValue.Item2;
                    var endpoint = authResult.ErrorValue.Item1;
                    // The error keeps the service info that was used, together with the endpoint
                    // and error from the tuple.
                    var connectError = new ConnectToServiceError(serviceInfo, endpoint, error);
                    result.contents = ConnectResult.Some(FSharpResult<Credentials, ConnectToServiceError>.NewError(connectError));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    var credentials = authResult.ResultValue;
                    // Success is always Some(Ok credentials), so a None result can only mean this
                    // step never ran.
                    result.contents = ConnectResult.Some(FSharpResult<Credentials, ConnectToServiceError>.NewOk(credentials));
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Runs authentication and continues with StoreConnectResult, which records the outcome.
        /// </summary>
        [Serializable]
        internal sealed class BindConnectResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public ServiceInfo serviceInfo;
            public FSharpRef<ConnectResult> result;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<AuthResult> computation;
            [DebuggerNonUserCode]
            internal BindConnectResult(ServiceInfo serviceInfo, FSharpRef<ConnectResult> result, FSharpAsync<AuthResult> computation)
            {
                this.serviceInfo = serviceInfo;
                this.result = result;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, AuthResult>(ctxt, computation, new StoreConnectResult(serviceInfo, result)); }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns the deferred close step.
        /// </summary>
        [Serializable]
        internal sealed class CloseWindowThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal CloseWindowThunk(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0) { return computation2; }
        }

        /// <summary>
        /// Runs the connect step and then the close step.
        /// </summary>
        [Serializable]
        internal sealed class BindConnectThenClose : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal BindConnectThenClose(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2); }
        }

        /// <summary>
        /// Work that runs on the thread pool: it authenticates, stores the outcome, and then closes
        /// the progress window.
        /// </summary>
        [Serializable]
        internal sealed class ConnectAndClose : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public Window window;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<ConnectResult> result;
            [DebuggerNonUserCode]
            internal ConnectAndClose(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, BcServiceContext bcClientService, CredentialManager credentialManager, Window window, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<ConnectResult> result)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.window = window;
                this.deviceCodePrompt = deviceCodePrompt;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg3)
            {
                // The trailing null is the unit argument of TryAuthenticate.
                var work = TryAuthenticate(sourceRef, serviceInfo, bcClientService, credentialManager, deviceCodePrompt, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials, null);
                var connect = AsyncPrimitives.MakeAsync<Unit>(new BindConnectResult(serviceInfo, result, work));
                // Delay keeps the UI switch and the close from happening until the connect step is
                // done.
                var close = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CloseOnUiThread(window));
                return AsyncPrimitives.MakeAsync<Unit>(new BindConnectThenClose(connect, new CloseWindowThunk(close)));
            }
        }

        /// <summary>
        /// Runs the thread-pool switch and then continues with ConnectAndClose.
        /// </summary>
        [Serializable]
        internal sealed class BindThreadPoolConnect : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public Window window;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<ConnectResult> result;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal BindThreadPoolConnect(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, BcServiceContext bcClientService, CredentialManager credentialManager, Window window, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<ConnectResult> result, FSharpAsync<Unit> computation)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.window = window;
                this.deviceCodePrompt = deviceCodePrompt;
                this.result = result;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new ConnectAndClose(sourceRef, serviceInfo, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials, bcClientService, credentialManager, window, deviceCodePrompt, result)); }
        }

        /// <summary>
        /// First step of the background connect: it moves to a thread-pool thread and then runs
        /// ConnectAndClose.
        /// </summary>
        [Serializable]
        internal sealed class ConnectOnThreadPool : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceSourceRef sourceRef;
            public ServiceInfo serviceInfo;
            public FSharpRef<Credentials> onPremCredentials;
            public FSharpRef<bool> storeBasicCredentials;
            public FSharpRef<string> entraAccountId;
            public FSharpRef<bool> storeEntraCredentials;
            public BcServiceContext bcClientService;
            public CredentialManager credentialManager;
            public Window window;
            public FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt;
            public FSharpRef<ConnectResult> result;
            [DebuggerNonUserCode]
            internal ConnectOnThreadPool(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, BcServiceContext bcClientService, CredentialManager credentialManager, Window window, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<ConnectResult> result)
            {
                this.sourceRef = sourceRef;
                this.serviceInfo = serviceInfo;
                this.onPremCredentials = onPremCredentials;
                this.storeBasicCredentials = storeBasicCredentials;
                this.entraAccountId = entraAccountId;
                this.storeEntraCredentials = storeEntraCredentials;
                this.bcClientService = bcClientService;
                this.credentialManager = credentialManager;
                this.window = window;
                this.deviceCodePrompt = deviceCodePrompt;
                this.result = result;
            }
            /// <summary>
            /// SwitchToThreadPool is bound ahead of the connect work, so authentication does not
            /// run on the thread that is blocked in ShowDialog.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) { var switchToThreadPool = FSharpAsync.SwitchToThreadPool(); return AsyncPrimitives.MakeAsync<Unit>(new BindThreadPoolConnect(sourceRef, serviceInfo, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials, bcClientService, credentialManager, window, deviceCodePrompt, result, switchToThreadPool)); }
        }

        /// <summary>
        /// Last step of the connect flow; closing the window ends ShowDialog in ShowConnectWindow
        /// and, through CancelOnClosing, cancels the token.
        /// </summary>
        [Serializable]
        internal sealed class CloseOnUiThread : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal CloseOnUiThread(Window window)
            {
                this.window = window;
            }
            /// <summary>
            /// switchToUI switches to the UI context before the window is closed; the close runs only
            /// after that switch.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) { var switchToContext = UIThreadExtensions.switchToUI(); return AsyncPrimitives.MakeAsync<Unit>(new BindCloseOnUiThread(window, switchToContext)); }
        }

        /// <summary>
        /// Closes the progress window; it runs only as the continuation after the switch to the UI
        /// context.
        /// </summary>
        [Serializable]
        internal sealed class CloseWindow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal CloseWindow(Window window)
            {
                this.window = window;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg5) { window.Close(); return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(); }
        }

        /// <summary>
        /// Runs the UI switch and then continues with CloseWindow.
        /// </summary>
        [Serializable]
        internal sealed class BindCloseOnUiThread : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Window window;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal BindCloseOnUiThread(Window window, FSharpAsync<Unit> computation)
            {
                this.window = window;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new CloseWindow(window)); }
        }

        /// <summary>
        /// Completes with the ConnectResult read after the dialog closed.
        /// </summary>
        [Serializable]
        internal sealed class ReturnConnectResult : FSharpFunc<AsyncActivation<ConnectResult>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ConnectResult value;
            [DebuggerNonUserCode]
            internal ReturnConnectResult(ConnectResult value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<ConnectResult> ctxt) { return AsyncActivation<ConnectResult>.Success(ctxt, value); }
        }

        /// <summary>
        /// Body of CheckCosmoAlpacaApi; it runs the health check in the background behind a
        /// progress dialog and returns the result ref once the dialog closes.
        /// </summary>
        [Serializable]
        internal sealed class CheckApiBody : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public IPrismService prismService;
            public string connectionString;
            [DebuggerNonUserCode]
            internal CheckApiBody(IPrismService prismService, string connectionString)
            {
                this.prismService = prismService;
                this.connectionString = connectionString;
            }
            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                var ctSource = new CancellationTokenSource();
                var tuple = CreateProgressWindow(prismService, ctSource);
                var window = tuple.Item2;
                // Stays false unless OnHealthResponse sees status 200, so an invalid URI, a
                // skipped host, a missing health URI, a failed request or an early close all give
                // false.
                var result = new FSharpRef<bool>(false);
                var beginWork = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CheckOnThreadPool(prismService, connectionString, ctSource, window, result));
                // Start does not wait; the token links the check to the progress window's Closing
                // event.
                FSharpAsync.Start(beginWork, FSharpOption<CancellationToken>.Some(ctSource.Token));
                // Blocks until the check closes the window or the user does.
                window.ShowDialog();
                // Read after the dialog closes, so it holds what OnHealthResponse wrote, if it
                // ran.
                var apiFound = result.contents;
                return AsyncPrimitives.MakeAsync<bool>(new ReturnCheckResult(apiFound));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns the deferred close step.
        /// </summary>
        [Serializable]
        internal sealed class CheckCloseThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal CheckCloseThunk(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0) { return computation2; }
        }

        /// <summary>
        /// Runs the check step and then the close step.
        /// </summary>
        [Serializable]
        internal sealed class BindCheckThenClose : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal BindCheckThenClose(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2); }
        }

        /// <summary>
        /// Decides whether a health request is made, then closes the progress window after the
        /// check.
        /// </summary>
        [Serializable]
        internal sealed class CheckApiAndClose : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public IPrismService prismService;
            public string connectionString;
            public CancellationTokenSource ctSource;
            public Window window;
            public FSharpRef<bool> result;
            [DebuggerNonUserCode]
            internal CheckApiAndClose(IPrismService prismService, string connectionString, CancellationTokenSource ctSource, Window window, FSharpRef<bool> result)
            {
                this.prismService = prismService;
                this.connectionString = connectionString;
                this.ctSource = ctSource;
                this.window = window;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg6)
            {
                FSharpAsync<Unit> check;
                Uri uri = null;
                // A string that is not an absolute URI skips the request, and the window is still
                // closed.
                if (Uri.TryCreate(connectionString, UriKind.Absolute, out uri))
                {
                    // The request is made only when the host contains "alpaca" and does not end
                    // with the excluded suffix; for example, a host ending in that suffix is
                    // skipped even when it contains "alpaca".
                    if (uri.Host.Contains("alpaca") && !uri.Host.EndsWith("businesscentral.dynamics.com"))
                    {
                        var httpClientHandler = new HttpClientHandler();
                        // No default credentials are sent with the health request.
                        httpClientHandler.UseDefaultCredentials = false;
                        var client = new HttpClient(httpClientHandler);
                        // Using disposes the client when the QueryHealth computation ends, whether
                        // it ends normally or with an exception.
                        check = ExtraTopLevelOperators.DefaultAsyncBuilder.Using<HttpClient, Unit>(client, new QueryHealth(prismService, connectionString, ctSource, result));
                    }
                    else
                    {
                        check = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }
                else
                {
                    check = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Bound after the check for every case above, so the window is closed once the
                // check step finishes.
                var close = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CloseCheckWindowOnUiThread(window));
                return AsyncPrimitives.MakeAsync<Unit>(new BindCheckThenClose(check, new CheckCloseThunk(close)));
            }
        }

        /// <summary>
        /// Runs the thread-pool switch and then continues with CheckApiAndClose.
        /// </summary>
        [Serializable]
        internal sealed class BindThreadPoolCheck : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public IPrismService prismService;
            public string connectionString;
            public CancellationTokenSource ctSource;
            public Window window;
            public FSharpRef<bool> result;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal BindThreadPoolCheck(IPrismService prismService, string connectionString, CancellationTokenSource ctSource, Window window, FSharpRef<bool> result, FSharpAsync<Unit> computation)
            {
                this.prismService = prismService;
                this.connectionString = connectionString;
                this.ctSource = ctSource;
                this.window = window;
                this.result = result;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new CheckApiAndClose(prismService, connectionString, ctSource, window, result)); }
        }

        /// <summary>
        /// First step of the background check: it moves to a thread-pool thread and then runs
        /// CheckApiAndClose.
        /// </summary>
        [Serializable]
        internal sealed class CheckOnThreadPool : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public IPrismService prismService;
            public string connectionString;
            public CancellationTokenSource ctSource;
            public Window window;
            public FSharpRef<bool> result;
            [DebuggerNonUserCode]
            internal CheckOnThreadPool(IPrismService prismService, string connectionString, CancellationTokenSource ctSource, Window window, FSharpRef<bool> result)
            {
                this.prismService = prismService;
                this.connectionString = connectionString;
                this.ctSource = ctSource;
                this.window = window;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) { var switchToThreadPool = FSharpAsync.SwitchToThreadPool(); return AsyncPrimitives.MakeAsync<Unit>(new BindThreadPoolCheck(prismService, connectionString, ctSource, window, result, switchToThreadPool)); }
        }

        /// <summary>
        /// Derives the health URI from the connection string and queries it inside a try-with.
        /// </summary>
        [Serializable]
        internal sealed class QueryHealth : FSharpFunc<HttpClient, FSharpAsync<Unit>>
        {
            public IPrismService prismService;
            public string connectionString;
            public CancellationTokenSource ctSource;
            public FSharpRef<bool> result;
            [DebuggerNonUserCode]
            internal QueryHealth(IPrismService prismService, string connectionString, CancellationTokenSource ctSource, FSharpRef<bool> result)
            {
                this.prismService = prismService;
                this.connectionString = connectionString;
                this.ctSource = ctSource;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(HttpClient client)
            {
                var healthUri = global::Vallavan.Prism.BcService.BcServiceInfo.CosmoAlpacaHealthUri(connectionString);
                // Only the tag-1 result carries a URI; any other case does nothing and leaves the
                // result false.
                if (healthUri.Tag == 1)
                {
                    var uri = healthUri.Item;
                    var getHealth = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new GetHealth(prismService, ctSource, result, client, uri));
                    return AsyncPrimitives.MakeAsync<Unit>(new TryQueryHealth(prismService, uri, getHealth));
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Exception handler for the health query: it logs a warning with the URI and returns Some,
        /// which marks the exception as handled and lets the check finish with the result
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class LogHealthCheckFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public IPrismService prismService;
            public Uri uri;
            [DebuggerNonUserCode]
            internal LogHealthCheckFailure(IPrismService prismService, Uri uri)
            {
                this.prismService = prismService;
                this.uri = uri;
            }
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) { prismService.Logger.Warning<Uri>(ex, "API check failed '{uri}'", uri); return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()); }
        }

        /// <summary>
        /// Runs the health query under AsyncPrimitives.TryWith, so exceptions from the request or
        /// the response handling go to LogHealthCheckFailure.
        /// </summary>
        [Serializable]
        internal sealed class TryQueryHealth : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public IPrismService prismService;
            public Uri uri;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal TryQueryHealth(IPrismService prismService, Uri uri, FSharpAsync<Unit> computation)
            {
                this.prismService = prismService;
                this.uri = uri;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new LogHealthCheckFailure(prismService, uri)); }
        }

        /// <summary>
        /// Logs the outcome and sets the result; only status 200 counts as found, so 204 or a
        /// redirect status gives "not found" and false.
        /// </summary>
        [Serializable]
        internal sealed class OnHealthResponse : FSharpFunc<HttpResponseMessage, FSharpAsync<Unit>>
        {
            public IPrismService prismService;
            public FSharpRef<bool> result;
            [DebuggerNonUserCode]
            internal OnHealthResponse(IPrismService prismService, FSharpRef<bool> result)
            {
                this.prismService = prismService;
                this.result = result;
            }
            public override FSharpAsync<Unit> Invoke(HttpResponseMessage response)
            {
                // The status is compared as an int against 200; the same test sets the result two
                // lines below.
                var found = (((int)(response.StatusCode)) == 200) ? "found" : "not found";
                prismService.Logger.Information<string>("Cosmo Alpaca API {found}", found);
                result.contents = ((int)(response.StatusCode)) == 200;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Awaits the HTTP response and continues with OnHealthResponse.
        /// </summary>
        [Serializable]
        internal sealed class BindHealthResponse : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public IPrismService prismService;
            public FSharpRef<bool> result;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<HttpResponseMessage> computation;
            [DebuggerNonUserCode]
            internal BindHealthResponse(IPrismService prismService, FSharpRef<bool> result, FSharpAsync<HttpResponseMessage> computation)
            {
                this.prismService = prismService;
                this.result = result;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) { return AsyncPrimitives.Bind<Unit, HttpResponseMessage>(ctxt, computation, new OnHealthResponse(prismService, result)); }
        }

        /// <summary>
        /// Sends the GET request using the progress window's token, so closing the window cancels a
        /// request that is still pending.
        /// </summary>
        [Serializable]
        internal sealed class GetHealth : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public IPrismService prismService;
            public CancellationTokenSource ctSource;
            public FSharpRef<bool> result;
            public HttpClient client;
            public Uri uri;
            [DebuggerNonUserCode]
            internal GetHealth(IPrismService prismService, CancellationTokenSource ctSource, FSharpRef<bool> result, HttpClient client, Uri uri)
            {
                this.prismService = prismService;
                this.ctSource = ctSource;
                this.result = result;
                this.client = client;
                this.uri = uri;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // AwaitTask turns the Task into an F# async so it can be bound to the response
                // handler.
                var response = FSharpAsync.AwaitTask<HttpResponseMessage>(client.GetAsync(uri, ctSource.Token));
                return AsyncPrimitives.MakeAsync<Unit>(new BindHealthResponse(prismService, result, response));
            }
        }

        /// <summary>
        /// Last step of the API check; it switches to the UI context and then closes the progress
        /// window, which ends ShowDialog in CheckApiBody.
        /// </summary>
        [Serializable]
        internal sealed class CloseCheckWindowOnUiThread : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal CloseCheckWindowOnUiThread(Window window)
            {
                this.window = window;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar) { var switchToContext = UIThreadExtensions.switchToUI(); return AsyncPrimitives.MakeAsync<Unit>(new BindCloseCheckWindow(window, switchToContext)); }
        }

        /// <summary>
        /// Closes the check's progress window; it runs only after the switch to the UI context.
        /// </summary>
        [Serializable]
        internal sealed class CloseCheckWindow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal CloseCheckWindow(Window window)
            {
                this.window = window;
            }
            public override FSharpAsync<Unit> Invoke(Unit _arg10) { window.Close(); return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(); }
        }

        /// <summary>
        /// Runs the UI switch and then continues with CloseCheckWindow.
        /// </summary>
        [Serializable]
        internal sealed class BindCloseCheckWindow : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Window window;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal BindCloseCheckWindow(Window window, FSharpAsync<Unit> computation)
            {
                this.window = window;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new CloseCheckWindow(window));
            }
        }

        /// <summary>
        /// Completes with the flag read after the dialog closed.
        /// </summary>
        [Serializable]
        internal sealed class ReturnCheckResult : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool value;
            [DebuggerNonUserCode]
            internal ReturnCheckResult(bool value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt) { return AsyncActivation<bool>.Success(ctxt, value); }
        }

    }

}
