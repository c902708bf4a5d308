namespace Prism.UI;

//* Renderer-side. Browsers hard-rectangular clip every replaced element (overflow:clip is not negotiable) - this renderer leaves that to overflow: applying it here would double-clip the common overflow: hidden case
public enum ObjectFit : byte
{
  /// <summary>
  /// Contain is 0 and so is the default here, while CSS's initial value is fill.
  /// </summary>
  Contain,
  Fill,
  Cover,
  None,
  ScaleDown
}
