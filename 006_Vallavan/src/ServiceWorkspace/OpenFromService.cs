/*
 * Builds the steps behind a dialog that opens a workspace from a service. The steps ensure the
 * download folder exists, confirm writing into a non-empty destination, let the user browse for a
 * download path, and advance from the connection-string page to the connect page before starting a
 * connection. They also load signed-in Entra accounts, wire window closing to cancellation, and
 * decide whether to re-download symbols when reopening. Most types are F# function objects that
 * hold a view model, a context or a prior computation. Async work is delayed and chained through
 * Bind objects, so each step runs only when the composed workflow is started, and in the order the
 * binds give. Shared state lives on the view model: DownloadPath, lastOverWriteConfirmPath,
 * entraAccounts, accountId and the page fields.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq;
using System.Linq;
using Vallavan.FileSystem;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using BcServiceInfo = Vallavan.Prism.BcService.BcServiceInfo;
using ServiceInfo = Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;
using CredentialManager = Vallavan.Prism.BcService.BcCredentialManager.CredentialManager;

namespace ServiceWorkspace
{
    internal static partial class OpenFromService
    {
        /// <summary>
        /// Returns Ok once the folder exists and Error after any exception. The Error carries no
        /// payload, so callers learn only that it failed, while the user sees the exception text in
        /// an error notification.
        /// </summary>
        internal static FSharpResult<Unit, Unit> CreateDownloadFolder( OpenFromServiceViewModel @this, string path) {
            FSharpResult<Unit, Unit> result;
            try
            {
                // CreateDirectory also creates missing parent folders and does nothing if the
                // folder already exists. A path that is already present therefore gives Ok without
                // touching the disk.
                System.IO.Directory.CreateDirectory(path);
                result = FSharpResult<Unit, Unit>.NewOk((Unit)null);
            }
            catch (Exception ex)
            {
                // The exception message goes in as the optional detail text; the trailing
                // arguments are left null.
                @this.notifications.NotifyError("Unable to create folder", FSharpOption<string>.Some(ex.Message), null, null, null, null, null);
                result = FSharpResult<Unit, Unit>.NewError((Unit)null);
            }
            return result;
        }

        /// <summary>
        /// The unit argument is ignored. Nothing is created unless the user agrees; declining
        /// returns Error, just as a failed creation does.
        /// </summary>
        internal static FSharpResult<Unit, Unit> ConfirmCreateDownloadFolder( OpenFromServiceViewModel @this, Unit unitVar0) {
            if (@this.context.DialogService.ConfirmDialog("Path not found", "Download folder '" + @this.DownloadPath + "' does not exist, would you like to create it?"))
            {
                // DownloadPath is read again here, so the folder created is the one named in the
                // prompt just shown.
                return CreateDownloadFolder(@this, @this.DownloadPath);
            }

            return FSharpResult<Unit, Unit>.NewError((Unit)null);
        }

        /// <summary>
        /// lastOverWriteConfirmPath holds the one destination the user last approved, so pressing
        /// Next again on the same folder does not ask twice. The comparison is ordinal and
        /// case-sensitive: after approving "C:\A", a destination of "c:\a" is asked about again. If
        /// both values are null, string.Equals counts them as equal and Ok is returned without a
        /// prompt.
        /// </summary>
        internal static FSharpResult<Unit, Unit> ConfirmOverwriteDestination( OpenFromServiceViewModel @this, Unit unitVar0) {
            if (string.Equals(@this.DestinationPath, @this.lastOverWriteConfirmPath))
            {
                return FSharpResult<Unit, Unit>.NewOk((Unit)null);
            }

            if (@this.context.DialogService.ConfirmDialog("Folder not empty", "The folder '" + @this.DestinationPath + "' already exists and is not empty, continue anyway?"))
            {
                // The path is remembered only on approval. A decline leaves the earlier value in
                // place, so the next attempt on this path prompts again.
                @this.lastOverWriteConfirmPath = @this.DestinationPath;
                return FSharpResult<Unit, Unit>.NewOk((Unit)null);
            }

            return FSharpResult<Unit, Unit>.NewError((Unit)null);
        }

        /// <summary>
        /// The generic argument is ignored, so this works as a command handler for any parameter
        /// type. Each call of the returned function builds a new delayed workflow, so the dialog
        /// opens only when that workflow runs.
        /// </summary>
        internal static FSharpFunc<T, FSharpAsync<Unit>> BrowseDownloadPath<T>( OpenFromServiceViewModel @this) {
            return new OpenFromService.BrowseDownloadPathHandler<T>(@this);
        }

        /// <summary>
        /// Same shape as BrowseDownloadPath: applying the function only wraps NextBody in Delay,
        /// and the page logic runs when the resulting async is started.
        /// </summary>
        internal static FSharpFunc<T, FSharpAsync<Unit>> Next<T>( OpenFromServiceViewModel @this) {
            return new OpenFromService.NextHandler<T>(@this);
        }

        /// <summary>
        /// Records one account in the view model's entraAccounts, using the home account identifier
        /// as key and the user name as value.
        /// </summary>
        [Serializable]
        internal sealed class AddEntraAccount : FSharpFunc<Microsoft.Identity.Client.IAccount, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OpenFromServiceViewModel @this;
            public override Unit Invoke( Microsoft.Identity.Client.IAccount account) {
                // TryAdd is used instead of an indexer assignment, so the result of adding an
                // identifier that is already present depends on the collection's TryAdd. The
                // return value is discarded.
                this.@this.entraAccounts.TryAdd(account.HomeAccountId.Identifier, account.Username);
                return null;
            }
        }

        /// <summary>
        /// Raises PropertyChanged for "AccountList" so bindings re-read the account list after it
        /// was filled. The view model is reached through a reference cell, and CheckThis fails if
        /// that cell has not been filled yet.
        /// </summary>
        [Serializable]
        internal sealed class NotifyAccountListChanged : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpRef<OpenFromServiceViewModel> @this;
            public override FSharpAsync<Unit> Invoke( Unit unitVar) {
                ViewModel viewModel =
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<
                        OpenFromServiceViewModel>(
                        this.@this.contents);
                viewModel.propertyChanged.Trigger((object)viewModel,
                    new PropertyChangedEventArgs("AccountList"));
                // Zero completes at once with unit; all the work of this step happens when Invoke
                // runs.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores its unit argument and hands back the stored computation. Used as the second half
        /// of a bind, it makes that computation run after the first one finishes.
        /// </summary>
        [Serializable]
        internal sealed class AccountListContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal AccountListContinuation( FSharpAsync<Unit> computation2) {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke( Unit unitVar0) {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1 inside the caller's activation context, then passes its unit result to
        /// part2, which yields the next async to run.
        /// </summary>
        [Serializable]
        internal sealed class BindAccountList :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal BindAccountList( FSharpAsync<Unit> computation1,
                FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<Unit> ctxt) {
                // Bind keeps the caller's cancellation and continuations, so a failure in either
                // part goes to the same exception continuation.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1,
                    this.part2);
            }
        }

        /// <summary>
        /// Consumes the enumerated accounts. It copies them into entraAccounts, selects the only
        /// account when exactly one exists, and then notifies that the account list changed.
        /// </summary>
        [Serializable]
        internal sealed class OnAccountsEnumerated :
            FSharpFunc<
            System.Collections.Generic.IEnumerable<
            Microsoft.Identity.Client.IAccount>,
            FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OpenFromServiceViewModel @this;
            public FSharpRef<OpenFromServiceViewModel> this0;
            public override FSharpAsync<Unit> Invoke(
                System.Collections.Generic.IEnumerable<
                    Microsoft.Identity.Client.IAccount> accounts) {
                // The sequence is walked here, again by Count and once more by Head, so it must
                // yield the same items each time it is enumerated.
                SeqModule.Iterate<Microsoft.Identity.Client.IAccount>(
                    new OpenFromService.AddEntraAccount(this.@this), accounts);
                FSharpAsync<Unit> selectSingle;
                // Only an exact count of one selects automatically. With zero or two accounts,
                // accountId keeps its previous value and the user must choose; with one account,
                // accountId becomes that account's identifier.
                if (accounts.Count<Microsoft.Identity.Client.IAccount>() == 1)
                {
                    // The field is written directly, so the change is announced by hand on the
                    // next statement.
                    this.@this.accountId = SeqModule
                        .Head<Microsoft.Identity.Client.IAccount>(accounts)
                        .HomeAccountId.Identifier;
                    LanguagePrimitives.IntrinsicFunctions.CheckThis<
                                OpenFromServiceViewModel>(
                                this0.contents).OnPropertiesChanged(
                        new string[] { "AccountId" });
                    // Both branches yield an empty async because the selection already happened
                    // while Invoke ran, not inside the workflow.
                    selectSingle = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    selectSingle = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // Delay defers the AccountList notification until the workflow reaches it, which
                // is after selectSingle has completed.
                FSharpAsync<Unit> notify = ExtraTopLevelOperators.DefaultAsyncBuilder
                    .Delay<Unit>(new OpenFromService.NotifyAccountListChanged(this0));
                FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new OpenFromService.AccountListContinuation(notify);
                return AsyncPrimitives.MakeAsync<Unit>(
                    new OpenFromService.BindAccountList(selectSingle, continuation));
            }
        }

        /// <summary>
        /// Binds the account enumeration to its handler: the accounts produced by the first
        /// computation are passed to binder, whose async then runs in the same context.
        /// </summary>
        [Serializable]
        internal sealed class BindEnumerateAccounts :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<
                System.Collections.Generic.IEnumerable<
                    Microsoft.Identity.Client.IAccount>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<
                System.Collections.Generic.IEnumerable<
                    Microsoft.Identity.Client.IAccount>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindEnumerateAccounts(
                 FSharpAsync<
                     System.Collections.Generic.IEnumerable<
                         Microsoft.Identity.Client.IAccount>> computation,
                FSharpFunc<
                    System.Collections.Generic.IEnumerable<
                        Microsoft.Identity.Client.IAccount>,
                    FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives
                    .Bind<Unit,
                    System.Collections.Generic.IEnumerable<
                        Microsoft.Identity.Client.IAccount>>(ctxt,
                        this.computation, this.binder);
            }
        }

        /// <summary>
        /// Entry step for loading accounts. It starts the credential manager's enumeration and
        /// routes the result to OnAccountsEnumerated, which holds both the view model and its
        /// reference cell.
        /// </summary>
        [Serializable]
        internal sealed class LoadAccounts :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public OpenFromServiceViewModel @this;
            public FSharpRef<OpenFromServiceViewModel> this0;
            public CredentialManager credentialManager;
            public override FSharpAsync<Unit> Invoke( Unit unitVar) {
                // A null FSharpOption is None, so no filter argument is given to the enumeration.
                FSharpAsync<
                    System.Collections.Generic.IEnumerable<
                        Microsoft.Identity.Client.IAccount>> enumerate =
                    this.credentialManager.EnumerateAccountsAsync(
                        (FSharpOption<string>)null);
                FSharpFunc<
                    System.Collections.Generic.IEnumerable<
                        Microsoft.Identity.Client.IAccount>, FSharpAsync<Unit>> onAccounts =
                    new OpenFromService.OnAccountsEnumerated(this.@this, this0);
                // MakeAsync wraps the bind without running it; enumeration starts only when the
                // returned async is run.
                return AsyncPrimitives.MakeAsync<Unit>(
                    new OpenFromService.BindEnumerateAccounts(enumerate, onAccounts));
            }
        }

        /// <summary>
        /// Subscribes a given handler to the window's Closing event. It is paired with
        /// RemoveClosingHandler, which takes the same delegate back off.
        /// </summary>
        [Serializable]
        internal sealed class AddClosingHandler :
            FSharpFunc<CancelEventHandler, Unit>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal AddClosingHandler( Window window) {
                this.window = window;
            }

            public override Unit Invoke(
                CancelEventHandler eventDelegate) {
                // Each call adds one more subscription; adding the same delegate twice makes it
                // run twice per close.
                window.Closing += eventDelegate; return null;
            }
        }

        /// <summary>
        /// Removes a handler from Closing. Removal matches by delegate, so it needs the same
        /// delegate instance that was added, not a newly created equal wrapper.
        /// </summary>
        [Serializable]
        internal sealed class RemoveClosingHandler :
            FSharpFunc<CancelEventHandler, Unit>
        {
            public Window window;
            [DebuggerNonUserCode]
            internal RemoveClosingHandler( Window window) {
                this.window = window;
            }

            public override Unit Invoke(
                CancelEventHandler eventDelegate) {
                window.Closing -= eventDelegate; return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback taking sender and event args to the two-argument
        /// CancelEventHandler shape.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class ClosingHandlerInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;
            public ClosingHandlerInvoker( FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback) {
                this.callback = callback;
            }

            internal void Invoke( object delegateArg0, CancelEventArgs delegateArg1) {
                // InvokeFast applies both arguments in one call rather than applying the sender
                // and then the returned function.
                FSharpFunc<object, CancelEventArgs>
                    .InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Turns an F# callback into a CancelEventHandler by wrapping it in a fresh
        /// ClosingHandlerInvoker. Every call yields a new delegate, so the returned instance is the
        /// one to keep for later removal.
        /// </summary>
        [Serializable]
        internal sealed class CreateClosingHandler :
            FSharpFunc<FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>>,
            CancelEventHandler>
        {
            [DebuggerNonUserCode]
            internal CreateClosingHandler() {
            }

            public override CancelEventHandler Invoke(
                FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback) {
                return new CancelEventHandler(new OpenFromService.ClosingHandlerInvoker(callback).Invoke);
            }

            /// <summary>
            /// The type holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly OpenFromService.CreateClosingHandler Instance =
                new OpenFromService.CreateClosingHandler();
        }

        /// <summary>
        /// On a Closing event, signals the held CancellationTokenSource so running work tied to its
        /// token can stop.
        /// </summary>
        [Serializable]
        internal sealed class CancelOnClosing :
            FSharpFunc<CancelEventArgs, Unit>
        {
            public CancellationTokenSource cts;
            [DebuggerNonUserCode]
            internal CancelOnClosing( CancellationTokenSource cts) {
                this.cts = cts;
            }

            public override Unit Invoke( CancelEventArgs _arg1) {
                // The event's Cancel flag is not touched, so the window still closes. Calling
                // Cancel on a source that has already been disposed throws
                // ObjectDisposedException.
                this.cts.Cancel(); return null;
            }
        }

        /// <summary>
        /// A predicate over strings. A null input throws on Length, and whitespace counts as
        /// content: " " gives true, "" gives false.
        /// </summary>
        [Serializable]
        internal sealed class IsNotEmpty : FSharpFunc<string, bool>
        {
            [DebuggerNonUserCode]
            internal IsNotEmpty() {
            }

            public override bool Invoke( string s) {
                return s.Length > 0;
            }

            internal static readonly OpenFromService.IsNotEmpty Instance =
                new OpenFromService.IsNotEmpty();
        }

        /// <summary>
        /// Opens a folder picker that starts at the current DownloadPath and stores the chosen
        /// folder. Cancelling the picker leaves DownloadPath unchanged.
        /// </summary>
        [Serializable]
        internal sealed class BrowseDownloadPathBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                Unit unitVar) {
                FSharpOption<string> selected =
                    this.@this.context.DialogService
                        .OpenDirectoryDialog(
                            "Where should Prism store the folder with downloaded symbol files",
                            (string)null,
                            FSharpOption<string>.Some(this.@this.DownloadPath));
                // A null option is None, which is what the dialog returns when the user picks
                // nothing.
                if (selected == null)
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // The assignment goes through the DownloadPath property rather than a backing
                // field.
                this.@this.DownloadPath = selected.Value;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Command-shaped wrapper that ignores its parameter and returns a delayed
        /// BrowseDownloadPathBody, so the picker is shown only when the async is started.
        /// </summary>
        [Serializable]
        internal sealed class BrowseDownloadPathHandler<T> :
            FSharpFunc<T, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                T _arg2) {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    new OpenFromService.BrowseDownloadPathBody(
                        this.@this));
            }
        }

        /// <summary>
        /// Closes the dialog window through the view model and then completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class CloseWindowBody : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                Unit unitVar) {
                this.@this.CloseWindow();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Like AccountListContinuation: ignores unit and returns the held computation, so binding
        /// to it sequences two unit computations.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;
            [DebuggerNonUserCode]
            internal ReturnComputation( FSharpAsync<Unit> computation2) {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(
                Unit unitVar0) {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1 and then part2 in the given context; either step failing ends the
        /// chain.
        /// </summary>
        [Serializable]
        internal sealed class SequenceComputations :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            [DebuggerNonUserCode]
            internal SequenceComputations( FSharpAsync<Unit> computation1,
                FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1,
                    this.part2);
            }
        }

        /// <summary>
        /// Binds the result of connecting to a service to a handler. The optional result is None or
        /// a Result holding the service info and credentials on success, or a ConnectToServiceError
        /// on failure.
        /// </summary>
        [Serializable]
        internal sealed class BindConnectToService :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<
                FSharpOption<
                    FSharpResult<
                        Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                        ConnectToServiceError>>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<
                FSharpOption<
                    FSharpResult<
                        Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                        ConnectToServiceError>>, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindConnectToService(
                 FSharpAsync<
                     FSharpOption<
                         FSharpResult<
                             Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                             ConnectToServiceError>>> computation,
                FSharpFunc<
                    FSharpOption<
                        FSharpResult<
                            Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                            ConnectToServiceError>>, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives
                    .Bind<Unit,
                    FSharpOption<
                        FSharpResult<
                            Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                            ConnectToServiceError>>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Connects using the view model's ServiceInfo and its StoreEntraCredentials flag, then
        /// passes the optional outcome to fcn, which receives the view model.
        /// </summary>
        [Serializable]
        internal sealed class ConnectToServiceBody :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                Unit unitVar) {
                FSharpAsync<
                    FSharpOption<
                        FSharpResult<
                            Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                            ConnectToServiceError>>> connect =
                    ConnectToServiceViewModel
                        .ConnectToServiceAsync(this.@this.context,
                            this.@this.ServiceInfo,
                            this.@this.StoreEntraCredentials);
                // The handler is given the whole option, so None, Ok and Error outcomes all reach
                // it.
                FSharpFunc<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>, FSharpAsync<Unit>>
                    onConnected = new OpenFromService.fcn(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(
                    new OpenFromService.BindConnectToService(connect, onConnected));
            }
        }

        /// <summary>
        /// Completes an async at once with the stored Result, through the activation's success
        /// continuation.
        /// </summary>
        [Serializable]
        internal sealed class ReturnOk :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Unit> value;
            [DebuggerNonUserCode]
            internal ReturnOk( FSharpResult<Unit, Unit> value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncActivation<FSharpResult<Unit, Unit>>
                    .Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Same behaviour as ReturnOk. Which one is used depends on the case of the stored value,
        /// not on anything in the type itself.
        /// </summary>
        [Serializable]
        internal sealed class ReturnError :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Unit> value;
            [DebuggerNonUserCode]
            internal ReturnError( FSharpResult<Unit, Unit> value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncActivation<FSharpResult<Unit, Unit>>
                    .Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Maps a Result to an async that returns a new Result of the same case. Since both
        /// payloads are unit, Error(()) becomes an async that yields Error(()), and Ok(())
        /// likewise.
        /// </summary>
        [Serializable]
        internal sealed class PassResult :
            FSharpFunc<FSharpResult<Unit, Unit>,
            FSharpAsync<FSharpResult<Unit, Unit>>>
        {
            [DebuggerNonUserCode]
            internal PassResult() {
            }

            public override FSharpAsync<FSharpResult<Unit, Unit>> Invoke(
                FSharpResult<Unit, Unit> _arg5) {
                FSharpResult<Unit, Unit> result;
                // The check is on IsError, so any value that is not an Error goes down the Ok
                // branch.
                if (!_arg5.IsError)
                {
                    result = FSharpResult<Unit, Unit>.NewOk((Unit)null);
                    return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(
                        new OpenFromService.ReturnOk(result));
                }

                result = FSharpResult<Unit, Unit>.NewError((Unit)null);
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(
                    new OpenFromService.ReturnError(result));
            }

            /// <summary>
            /// Stateless, so one shared instance is reused.
            /// </summary>
            internal static readonly OpenFromService.PassResult Instance =
                new OpenFromService.PassResult();
        }

        /// <summary>
        /// Binds a Result-returning computation to a binder that yields another Result-returning
        /// async, within one activation context.
        /// </summary>
        [Serializable]
        internal sealed class BindResult :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<Unit, Unit>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<Unit, Unit>,
                FSharpAsync<FSharpResult<Unit, Unit>>> binder;
            [DebuggerNonUserCode]
            internal BindResult( FSharpAsync<FSharpResult<Unit, Unit>> computation,
                FSharpFunc<FSharpResult<Unit, Unit>,
                    FSharpAsync<FSharpResult<Unit, Unit>>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncPrimitives
                    .Bind<FSharpResult<Unit, Unit>, FSharpResult<Unit, Unit>>(
                        ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Completes immediately with the stored Result, the same way as ReturnOk.
        /// </summary>
        [Serializable]
        internal sealed class ReturnResult :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Unit> value;
            [DebuggerNonUserCode]
            internal ReturnResult( FSharpResult<Unit, Unit> value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncActivation<FSharpResult<Unit, Unit>>
                    .Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Another immediate-success wrapper: it returns its stored Result without inspecting it.
        /// </summary>
        [Serializable]
        internal sealed class ReturnResultValue :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Unit> value;
            [DebuggerNonUserCode]
            internal ReturnResultValue( FSharpResult<Unit, Unit> value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncActivation<FSharpResult<Unit, Unit>>
                    .Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Holds the service context and the workspace file path for the step that follows a
        /// reconnect attempt.
        /// </summary>
        [Serializable]
        internal sealed class OnReconnected :
            FSharpFunc<FSharpOption<
                FSharpResult<Tuple<ServiceInfo, BcServiceInfo
                    .Credentials>, ConnectToServiceError>>,
            FSharpAsync<FSharpResult<Unit, Unit>>>
        {
            public IPrismService context;
            public FilePath path;
            [DebuggerNonUserCode]
            internal OnReconnected( IPrismService context, FilePath path) {
                this.context = context;
                this.path = path;
            }
        }

        /// <summary>
        /// Runs the reconnect computation and passes its optional connection outcome to binder,
        /// which produces the final Ok or Error.
        /// </summary>
        [Serializable]
        internal sealed class BindReconnect :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<
                FSharpOption<
                    FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>,
                    ConnectToServiceError>>> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>, FSharpAsync<FSharpResult<Unit, Unit>>> binder;
            [DebuggerNonUserCode]
            internal BindReconnect(
                 FSharpAsync<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>> computation,
                FSharpFunc<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>, FSharpAsync<FSharpResult<Unit, Unit>>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncPrimitives
                    .Bind<FSharpResult<Unit, Unit>,
                    FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Completes at once with the stored Result; this is the path taken when the re-download is
        /// skipped.
        /// </summary>
        [Serializable]
        internal sealed class ReturnReconnectSkipped :
            FSharpFunc<AsyncActivation<FSharpResult<Unit, Unit>>,
            AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Unit> value;
            [DebuggerNonUserCode]
            internal ReturnReconnectSkipped( FSharpResult<Unit, Unit> value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<FSharpResult<Unit, Unit>> ctxt) {
                return AsyncActivation<FSharpResult<Unit, Unit>>
                    .Success(ctxt, this.value);
            }
        }

        /// <summary>
        /// Reopens a saved service workspace. It first decides whether symbol files must be
        /// re-downloaded; if so it connects again and hands the outcome to OnReconnected, otherwise
        /// it returns Ok without contacting the service.
        /// </summary>
        [Serializable]
        internal sealed class Reconnect :
            FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Unit>>>
        {
            public IPrismService context;
            public FilePath path;
            public ServiceInfo si;
            public FSharpOption<bool> redownload;
            [DebuggerNonUserCode]
            internal Reconnect( IPrismService context, FilePath path,
                ServiceInfo si, FSharpOption<bool> redownload) {
                this.context = context;
                this.path = path;
                this.si = si;
                this.redownload = redownload;
            }

            public override FSharpAsync<FSharpResult<Unit, Unit>> Invoke(
                Unit unitVar) {
                // True only for a Cloud service whose AccountId is non-empty. A Cloud entry with
                // AccountId "" gives false, as does any service that is not Cloud. The value is
                // passed as the third argument of ConnectToServiceAsync, the same slot that
                // receives StoreEntraCredentials in ConnectToServiceBody.
                bool hasAccount =
                    (object)this.si is ServiceInfo.Cloud cloud
                    && cloud.Item.AccountId.Length > 0;

                bool redownloadSymbols;
                // An explicit choice overrides the setting. Some(false) uses local files even when
                // the setting says always re-download.
                if (this.redownload != null)
                {
                    redownloadSymbols = this.redownload.Value;
                }
                else
                {
                    // With no explicit choice, the user setting decides. Only when the setting is
                    // neither always-re-download nor always-use-local is the user asked.
                    var action = PrismSettings.Instance.ReOpenServiceWorkspaceAction;
                    if (action.IsAlwaysReDownload)
                    {
                        redownloadSymbols = true;
                    }
                    else if (action.IsAlwaysUseLocal)
                    {
                        redownloadSymbols = false;
                    }
                    else
                    {
                        // Declining the dialog means local files are used, which gives the same Ok
                        // result as the AlwaysUseLocal setting.
                        redownloadSymbols = this.context.DialogService.ConfirmDialog("Open from BC", "Would you like to re-download symbol files from the server before opening the workspace?");
                    }
                }

                if (redownloadSymbols)
                {
                    // The connection is built but not started; it runs when the returned async is
                    // run.
                    FSharpAsync<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>> connect =
                        ConnectToServiceViewModel.ConnectToServiceAsync(this.context, this.si, hasAccount);
                    FSharpFunc<FSharpOption<FSharpResult<Tuple<ServiceInfo, BcServiceInfo.Credentials>, ConnectToServiceError>>, FSharpAsync<FSharpResult<Unit, Unit>>> onConnected =
                        new OpenFromService.OnReconnected(this.context, this.path);
                    return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(
                        new OpenFromService.BindReconnect(connect, onConnected));
                }

                // Skipping the download counts as success, so the caller goes on to open the
                // workspace from local files.
                FSharpResult<Unit, Unit> ok = FSharpResult<Unit, Unit>.NewOk((Unit)null);
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Unit>>(
                    new OpenFromService.ReturnReconnectSkipped(ok));
            }
        }

        /// <summary>
        /// Starts the view model's connection with its cancellation token and returns straight
        /// away, so the caller's async can finish while the connection keeps running.
        /// </summary>
        [Serializable]
        internal sealed class StartConnect :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                Unit _arg7) {
                // StartImmediate runs ConnectAsync on the current thread until its first
                // asynchronous wait. Exceptions thrown after that point do not flow back through
                // this workflow.
                FSharpAsync.StartImmediate(this.@this.ConnectAsync(),
                    FSharpOption<System.Threading.CancellationToken>.Some(
                        this.@this.cancellationToken));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Waits for the first computation, here a dispatcher cycle, and then runs binder with its
        /// unit result.
        /// </summary>
        [Serializable]
        internal sealed class BindCycle :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [DebuggerNonUserCode]
            internal BindCycle( FSharpAsync<Unit> computation,
                FSharpFunc<Unit, FSharpAsync<Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(
                AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation,
                    this.binder);
            }
        }

        /// <summary>
        /// Handles Next. On the connection-string page it moves to the connect page; on the connect
        /// page it checks the paths and, if they pass, starts connecting.
        /// </summary>
        [Serializable]
        internal sealed class NextBody :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                Unit unitVar) {
                double previousHeight;
                if (this.@this.IsInputStringPage)
                {
                    // Fills the connection details from the typed string before the page changes,
                    // so the connect page shows them.
                    this.@this.PreFillInfo(this.@this.connectionString);
                    this.@this.currentPage = CurrentPage.ConnectPage;
                    // The height is captured before UpdatePage, because the new page can change
                    // the window's height.
                    previousHeight = this.@this.window.Height;
                    this.@this.UpdatePage();
                    // UpdateLayout forces a layout pass so that Height reflects the new page
                    // before it is read on the next line.
                    this.@this.window.UpdateLayout();
                    // Recentres the window vertically by moving Top up by half the growth. For
                    // example, a height of 300 growing to 500 with Top at 200 gives 200 - (500 -
                    // 300) / 2 = 100; a window that shrinks moves down instead.
                    this.@this.window.Top = this.@this.window.Top - (this.@this.window.Height - previousHeight) / 2d;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // On Error nothing else happens here: the page stays as it is and no connection
                // starts.
                FSharpResult<Unit, Unit> paths = this.@this.VerifyPaths;
                if (paths.IsOk)
                {
                    // The page is updated before the connection starts, so the user sees it in its
                    // connecting state.
                    this.@this.UpdatePage();
                    // Waits at ApplicationIdle priority, which WPF ranks below rendering and
                    // input, so the updated page can be drawn before the connection begins.
                    FSharpAsync<Unit> cycle = UIThread.CycleAsync(DispatcherPriority.ApplicationIdle);
                    FSharpFunc<Unit, FSharpAsync<Unit>> connect = new OpenFromService.StartConnect(this.@this);
                    return AsyncPrimitives.MakeAsync<Unit>(
                        new OpenFromService.BindCycle(cycle, connect));
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Command-shaped wrapper around NextBody that ignores its parameter and defers the work
        /// with Delay.
        /// </summary>
        [Serializable]
        internal sealed class NextHandler<T> :
            FSharpFunc<T, FSharpAsync<Unit>>
        {
            public OpenFromServiceViewModel @this;
            public override FSharpAsync<Unit> Invoke(
                T _arg6) {
                // A new NextBody is built on every invocation, but each one shares the same view
                // model.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                    new OpenFromService.NextBody(
                        this.@this));
            }
        }

        /// <summary>
        /// Can-execute style predicate that ignores its argument and reads NextEnabled on each
        /// call, so it always reflects the view model's current state.
        /// </summary>
        [Serializable]
        internal sealed class IsNextEnabled : FSharpFunc<object, bool>
        {
            public OpenFromServiceViewModel @this;
            public override bool Invoke( object _arg2) {
                return this.@this.NextEnabled;
            }
        }
    }
}
