using System;

namespace Prism.UI;

//* Which axes repeat; Stretch/Round/Space all fold into "repeat" (no tile-fitting)
[Flags]
public enum UiImageRepeat : byte
{
  /// <summary>
  /// Both is 3, so testing (r &amp; X) != 0 checks the horizontal axis alone.
  /// </summary>
  None = 0,
  X = 1,
  Y = 2,
  Both = X | Y
}
