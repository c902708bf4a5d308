using System;

namespace Prism.UI;

//* wavy is the one style without a dash pattern: its sine primitive is the line's own shape. Colors
// live in TextSpan's style union (decoration-color rgba8 pack; CSS also allows the color per
// segment, which one line spanning several colors cannot do)
[Flags]
public enum TextDecorationLine : byte
{
  /// <summary>
  /// These are flags that combine. For example, Underline | LineThrough is 5 and draws both lines.
  /// </summary>
  None = 0,
  Underline = 1 << 0,
  Overline = 1 << 1,
  LineThrough = 1 << 2
}
