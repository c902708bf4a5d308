using System;

namespace Prism.UI;

//* pseudoclass bits a panel is in: hover and active (an element runner input can set) and focus (the
// browser seam can). Intro/Outro flip during a reveal's transition, the trigger that lets :intro/:outro rules override the reveal list's fill modes
[Flags]
public enum PseudoClass : uint
{
  /// <summary>
  /// The bits are declared out of numeric order: FirstChild is 6, LastChild 7, OnlyChild 8 and
  /// Before 9. Bits 0 to 13 are all used, so a new class starts at 1 &lt;&lt; 14.
  /// </summary>
  None = 0,

  Hover = 1 << 0,
  Active = 1 << 1,
  Focus = 1 << 2,
  Intro = 1 << 3,
  Outro = 1 << 4,
  Empty = 1 << 5,
  Before = 1 << 9,
  After = 1 << 10,
  Disabled = 1 << 11,
  Checked = 1 << 12,
  OnlyChild = 1 << 8,
  FirstChild = 1 << 6,
  LastChild = 1 << 7,
  FocusWithin = 1 << 13
}
