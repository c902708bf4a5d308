/*
 * Two F# function objects each hold a telemetry consent view model in a public field and ignore
 * their argument. One saves the user's choice as true and the other as false, and both then close
 * the window.
 */
using System;
using Microsoft.FSharp.Core;

namespace h.ab
{
  internal static class TelemetryConsent
  {
    [Serializable]
    internal sealed class AcceptConsent : FSharpFunc<object, Unit>
    {
      public Vallavan.Prism.ViewModel.TelemetryConsentViewModel @this;

      public override Unit Invoke(object _arg1)
      {
        // The choice is saved before the window closes, so it is stored even though the dialog
        // then goes away.
        this.@this.SaveConsentChoice(true);
        this.@this.CloseWindow();
        return null;
      }
    }

    [Serializable]
    internal sealed class DeclineConsent : FSharpFunc<object, Unit>
    {
      public Vallavan.Prism.ViewModel.TelemetryConsentViewModel @this;

      public override Unit Invoke(object _arg2)
      {
        this.@this.SaveConsentChoice(false);
        this.@this.CloseWindow();
        return null;
      }
    }
  }
}
