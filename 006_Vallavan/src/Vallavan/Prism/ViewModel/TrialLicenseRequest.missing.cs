using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace DialogActions.Helpers
{
    // The constructors of the trial licence request's closures (CodeLensViewModel.cs): each holds
    // the request view model it acts on.
    internal static partial class TrialLicenseRequest
    {
        internal sealed partial class FormValidator<T>
        {
            internal FormValidator(TrialLicenseRequestViewModel @this) => this.@this = @this;
        }

        internal sealed partial class SendRequestStep
        {
            internal SendRequestStep(TrialLicenseRequestViewModel @this) => this.@this = @this;
        }

        internal sealed partial class BusyCursorStep
        {
            internal BusyCursorStep(TrialLicenseRequestViewModel @this) => this.@this = @this;
        }

        internal sealed partial class DelayedRequest<T>
        {
            internal DelayedRequest(TrialLicenseRequestViewModel @this) => this.@this = @this;
        }
    }
}
