using System;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
  public sealed partial class WindowCaptureOptions
  {
    /// <summary>
    /// The plain capture: the whole window with its popups, as on screen, to a new PNG file in the
    /// temporary folder.
    /// </summary>
    public static WindowCaptureOptions standard =>
      new WindowCaptureOptions(Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid().ToString("N") + ".png"), 1.0, true,
        null, 0.0, null, 0.0, null, 0.0, null, false, false, false,
        FSharpList<string>.Empty, FSharpList<string>.Empty, FSharpList<Tuple<string, string>>.Empty, FSharpList<string>.Empty);

    /// <summary>The ids of the elements left out of the picture: those hidden and those collapsed.</summary>
    public FSharpList<string> HideElements => ListModule.Append(this.hide, this.collapse);

    /// <summary>The texts put into elements for the picture: (id, text).</summary>
    public FSharpList<Tuple<string, string>> SetterBindings => this.replaceText;
  }

  public sealed partial class WindowCaptureResult
  {
    /// <summary>The scale the picture was saved at.</summary>
    internal double windowScale => this.scale;
  }
}
