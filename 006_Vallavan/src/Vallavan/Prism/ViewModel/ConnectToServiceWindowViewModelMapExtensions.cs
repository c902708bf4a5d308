/*
 * Provides the public entry points for connecting to a service and for checking the API, the
 * shared progress window factory, and the ConnectToServiceError record. ConnectToService and
 * CheckCosmoAlpacaApi only wrap their bodies in Delay, so nothing happens, not even creating the
 * progress window, until the returned async runs. TryAuthenticate is the single entry used for the
 * first authentication attempt and for each retry after a basic-credential prompt.
 * CreateProgressWindow links the window's Closing event to a CancellationTokenSource that callers
 * pass to their background work, so closing the dialog cancels that work.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using AuthResult = global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcServiceInfo.Credentials, global::System.Tuple<global::Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint, global::Vallavan.Prism.BcService.BcServiceClient.ServiceError>>;
using ConnectResult = global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcServiceInfo.Credentials, global::Vallavan.Prism.ViewModel.ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError>>;
using BcServiceContext = global::Vallavan.Prism.BcService.BcServiceClient.Context;
using CredentialIdentifier = global::Vallavan.Prism.BcService.BcServiceInfo.CredentialIdentifier;
using CredentialManager = global::Vallavan.Prism.BcService.BcCredentialManager.CredentialManager;
using Credentials = global::Vallavan.Prism.BcService.BcServiceInfo.Credentials;
using ServiceInfo = global::Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;
using ServiceEndPoint = global::Vallavan.Prism.BcService.BcServiceInfo.ServiceEndPoint;
using ServiceError = global::Vallavan.Prism.BcService.BcServiceClient.ServiceError;
using DeviceCodeResult = global::Microsoft.Identity.Client.DeviceCodeResult;

namespace Vallavan.Prism.ViewModel
{
    [global::Microsoft.FSharp.Core.AutoOpenAttribute]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class ConnectToServiceWindowViewModelMapExtensions
    {

        /// <summary>
        /// Builds a progress window owned by the start window, with a new view model, and makes its
        /// Closing event cancel the given source; callers create one source per run and show the
        /// window themselves.
        /// </summary>
        public static Tuple<WindowViewModel, Window> CreateProgressWindow(IPrismService prism, CancellationTokenSource cancellationTokenSource)
        {
            // The environment window kind is the progress dialog (ConnectProgressWindow), which
            // shows the title of the plain window view model given to it below.
            var window = prism.WindowService.GetWindow(PrismWindowKind.EnvironmentWindow);

            // A new view model is made for each call; it is returned as Item1, but the callers in
            // this class use only the window.
            var windowViewModel = new WindowViewModel(PrismSettings.Instance, "Open from BC");
            // The owner is set before the window is returned, so it is already in place when
            // callers call ShowDialog.
            window.Owner = prism.WindowService.GetWindow(PrismWindowKind.StartWindow);
            window.DataContext = windowViewModel;

            // CreateEvent turns the add, remove and handler-factory functions into an F# event for
            // the window's Closing.
            var closing = global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<CancelEventHandler, CancelEventArgs>(new AddClosingHandler(window), new RemoveClosingHandler(window), CreateClosingHandler.Instance);

            // Hooks CancelOnClosing to that event, so any close of this window cancels the source.
            CommonExtensions.AddToObservable<CancelEventArgs>(closing, new CancelOnClosing(cancellationTokenSource));

            return new Tuple<WindowViewModel, Window>(windowViewModel, window);
        }


        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class ConnectToServiceError : IEquatable<ConnectToServiceError>, IStructuralEquatable, IComparable<ConnectToServiceError>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// These three fields make up the record's identity: equality, hashing and comparison
            /// all use exactly these, and comparison checks them in the order service, endpoint,
            /// error.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ServiceInfo service;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ServiceEndPoint endpoint;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ServiceError error;

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public ServiceInfo Service
            {
                [DebuggerNonUserCode]
                get { return this.service; }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public ServiceEndPoint Endpoint
            {
                [DebuggerNonUserCode]
                get { return this.endpoint; }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public ServiceError Error
            {
                [DebuggerNonUserCode]
                get { return this.error; }
            }

            /// <summary>
            /// The values are stored exactly as given, without any checks.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ConnectToServiceError))]
            public ConnectToServiceError(ServiceInfo service, ServiceEndPoint endpoint, ServiceError error)
            {
                this.service = service;
                this.endpoint = endpoint;
                this.error = error;
            }

            /// <summary>
            /// Compares field by field in order; for example, when the services differ their result
            /// decides, and only when service and endpoint both compare as 0 does the error decide;
            /// a null argument makes this record the greater one (1).
            /// </summary>
            public int CompareTo(ConnectToServiceError obj)
            {
                if ((object)this != null)
                {
                    if ((object)obj != null)
                    {
                        // LanguagePrimitives.GenericComparer gives structural comparison for the
                        // nested values.
                        int num = this.service.CompareTo((object)obj.service, LanguagePrimitives.GenericComparer);
                        if (num < 0)
                            return num;
                        else if (num > 0)
                            return num;
                        int num2 = this.endpoint.CompareTo((object)obj.endpoint, LanguagePrimitives.GenericComparer);
                        if (num2 < 0)
                            return num2;
                        else if (num2 > 0)
                            return num2;
                        return this.error.CompareTo((object)obj.error, LanguagePrimitives.GenericComparer);
                    }
                    else
                        return 1;
                }
                else if ((object)obj != null)
                    return -1;
                else
                    return 0;
            }

            /// <summary>
            /// Casts and defers to the typed overload; null becomes a null record and returns 1,
            /// and an object of another type fails the cast.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((ConnectToServiceError)obj);
            }

            /// <summary>
            /// Same order as the typed CompareTo, but the given comparer is passed down to each
            /// field instead of the generic one.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                ConnectToServiceError e = (ConnectToServiceError)((object)obj);
                if ((object)this != null)
                {
                    if ((ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError)((object)obj) != null)
                    {
                        int num = this.service.CompareTo((object)e.service, comp);
                        if (num < 0)
                            return num;
                        else if (num > 0)
                            return num;
                        int num2 = this.endpoint.CompareTo((object)e.endpoint, comp);
                        if (num2 < 0)
                            return num2;
                        else if (num2 > 0)
                            return num2;
                        return this.error.CompareTo((object)e.error, comp);
                    }
                    else
                        return 1;
                }
                else if ((ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError)((object)obj) != null)
                    return -1;
                else
                    return 0;
            }

            /// <summary>
            /// Folds the three field hashes into one in the order error, endpoint, service; each
            /// step sets num = constant + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)), so the
            /// first step from 0 gives constant + the error's hash.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                {
                    int num = 0;
                    // The same fields as Equals are used, so two equal records always get the same
                    // hash.
                    num = -1640531527 + (this.error.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.endpoint.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.service.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return num;
                }
                else
                    return 0;
            }

            /// <summary>
            /// Uses the generic equality comparer, the same one as the parameterless Equals path.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Field-by-field equality using the given comparer; it stops at the first field that
            /// differs.
            /// </summary>
            public bool Equals(ConnectToServiceError obj, global::System.Collections.IEqualityComparer comp)
            {
                if ((object)this != null)
                    if ((object)obj != null)
                        if (this.service.Equals((object)obj.service, comp))
                            if (this.endpoint.Equals((object)obj.endpoint, comp))
                                return this.error.Equals((object)obj.error, comp);
                            else
                                return false;
                        else
                            return false;
                    else
                        return false;
                else
                    return (object)obj == null;
            }

            /// <summary>
            /// Any object that is not a ConnectToServiceError, including null, is unequal.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                ConnectToServiceError thisObj = this;
                ConnectToServiceError thatObj = obj as ConnectToServiceError;

                if (((object)thatObj) != null)
                    return thisObj.Equals(thatObj, comp);
                else
                    return false;
            }

            /// <summary>
            /// Builds telemetry from the service's auth type, the error's Kind and the service
            /// type, in that argument order.
            /// </summary>
            public global::TelemetryEventArgs<string, string, string> TelemetryArgs
            {
                get
                {
                    var telemetryArgs = service.TelemetryArgs;
                    var serviceType = telemetryArgs.ServiceType;
                    return new global::TelemetryEventArgs<string, string, string>(telemetryArgs.AuthType, this.error.Kind, serviceType);
                }
            }


            /// <summary>
            /// Puts the record's type name and a colon before the text from ErrorMessage().
            /// </summary>
            public override string ToString()
            {
                ConnectToServiceError thisObj = this;
                return string.Concat("ConnectToServiceError", ": ", thisObj.ErrorMessage());
            }

            /// <summary>
            /// Same field order as the comparer overload, but it uses each field's own Equals.
            /// </summary>
            public bool Equals(ConnectToServiceError obj)
            {
                if ((object)this != null)
                    if ((object)obj != null)
                        if (this.service.Equals(obj.service))
                        {
                            if (this.endpoint.Equals(obj.endpoint))
                            {
                                return this.error.Equals(obj.error);
                            }
                            else
                                return false;
                        }
                        else
                            return false;
                    else
                        return false;
                else
                    return (object)obj == null;
            }

            /// <summary>
            /// Any object that is not a ConnectToServiceError, including null, is unequal.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ConnectToServiceError thatObj = obj as ConnectToServiceError;
                if (((object)thatObj) != null)
                    return this.Equals(thatObj);
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns Some(Ok credentials) when authentication succeeds, Some(Error) with service,
        /// endpoint and error when it fails, and None when the progress window closes before a
        /// result is stored; when storeEntraCredentials is left out it counts as false unless the
        /// Entra account id is non-empty.
        /// </summary>
        public static FSharpAsync<ConnectResult> ConnectToService(IPrismService prismService, WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, CredentialIdentifier identifier, [OptionalArgument] FSharpOption<bool> storeEntraCredentials)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ConnectResult>(new ConnectToServiceBody(prismService, sourceRef, serviceInfo, identifier, storeEntraCredentials));
        }

        /// <summary>
        /// The trailing unit parameter takes null; Delay makes each call read the current contents
        /// of the shared refs when it runs, which is what lets a retry pick up newly prompted
        /// credentials.
        /// </summary>
        internal static FSharpAsync<AuthResult> TryAuthenticate(WorkspaceSourceRef sourceRef, ServiceInfo serviceInfo, BcServiceContext bcClientService, CredentialManager credentialManager, FSharpFunc<DeviceCodeResult, Unit> deviceCodePrompt, FSharpRef<Credentials> onPremCredentials, FSharpRef<bool> storeBasicCredentials, FSharpRef<string> entraAccountId, FSharpRef<bool> storeEntraCredentials, Unit unitVar0)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<AuthResult>(new TryAuthenticateBody(sourceRef, serviceInfo, bcClientService, credentialManager, deviceCodePrompt, onPremCredentials, storeBasicCredentials, entraAccountId, storeEntraCredentials));
        }

        /// <summary>
        /// Gives true only when the health endpoint answers with status 200; every other outcome,
        /// including a cancelled dialog, gives false.
        /// </summary>
        public static FSharpAsync<bool> CheckCosmoAlpacaApi(IPrismService prismService, string connectionString)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new CheckApiBody(prismService, connectionString));
        }


    }
}
