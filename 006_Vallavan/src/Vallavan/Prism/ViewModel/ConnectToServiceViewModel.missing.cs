using BcCredentialManager = Vallavan.Prism.BcService.BcCredentialManager;
using BcServiceClient = Vallavan.Prism.BcService.BcServiceClient;

namespace Vallavan.Prism.ViewModel
{
    // The connect view model's constructor: the instance signs in with its own client context (logging
    // where the app logs) and credential manager, and shows a device code through the app's dialogs.
    public sealed partial class ConnectToServiceViewModel
    {
        public ConnectToServiceViewModel(IPrismService context)
        {
            this.prismService = context;
            this.bcClientService = new BcServiceClient.Context(context.LogService.Location);
            this.credentialManager = new BcCredentialManager.CredentialManager();
            this.dialogService = context.DialogService;
        }
    }
}
