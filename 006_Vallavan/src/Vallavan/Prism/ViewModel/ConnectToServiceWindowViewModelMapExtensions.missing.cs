using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using ConnectResult = global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpResult<global::Vallavan.Prism.BcService.BcServiceInfo.Credentials, global::Vallavan.Prism.ViewModel.ConnectToServiceWindowViewModelMapExtensions.ConnectToServiceError>>;
using CredentialIdentifier = global::Vallavan.Prism.BcService.BcServiceInfo.CredentialIdentifier;
using ServiceInfo = global::Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo;

namespace Vallavan.Prism.ViewModel
{
    // The error's message (the connect view model's record words it).
    public static partial class ConnectToServiceWindowViewModelMapExtensions
    {
        public sealed partial class ConnectToServiceError
        {
            /// <summary>
            /// Builds the view model namespace's ConnectToServiceError from the same service,
            /// endpoint and error, so both error types always produce the same message text.
            /// </summary>
            public string ErrorMessage() =>
                new global::Vallavan.Prism.ViewModel.ConnectToServiceError(this.service, this.endpoint, this.error).ErrorMessage();
        }
    }
}
