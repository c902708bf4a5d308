/*
 * Gives the activation view model an activate command that calls TryActivate and ignores its
 * parameter.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace h.ab
{
    static class LicenseActivation
    {
        public static void _(this ActivationViewModel @this)
        {
            @this.commandActivate = new RelayCommand(FuncConvert.FromAction<object>(_ => @this.TryActivate()));
        }
    }
}
