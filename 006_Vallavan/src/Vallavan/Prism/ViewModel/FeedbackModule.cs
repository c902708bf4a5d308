namespace Vallavan.Prism.ViewModel {
  using System;
  using Microsoft.FSharp.Core;

  /// <summary>
  /// The feedback dialog's command that the closures in Closures.Feedback do not hold: pasting a
  /// screenshot from the clipboard.
  /// </summary>
  internal static class FeedbackModule {
    [Serializable]
    internal sealed class PasteScreenshot : FSharpFunc<object, Unit> {
      public FeedbackViewModel @this;

      internal PasteScreenshot(FeedbackViewModel @this) {
        this.@this = @this;
      }

      /// <summary>The clipboard's image becomes the screenshot; without one, the dialog says so.</summary>
      public override Unit Invoke(object _) {
        FSharpOption<byte[]> png = this.@this.services.ClipboardPng.Invoke(null);
        if (png == null)
          this.@this.SetClipboardNote(this.@this.noClipboardImage);
        else
          this.@this.SetScreenshot(png.Value);
        return null;
      }
    }
  }
}
