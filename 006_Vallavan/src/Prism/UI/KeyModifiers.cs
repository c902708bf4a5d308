using System;

namespace Prism.UI;

//* A bitmask so the runner can check several held modifiers in one test; numbering reserves the
// unused bits for later ones (alt is bit 2)
[Flags]
public enum KeyModifiers : byte
{
  /// <summary>
  /// Combine modifiers with |. For example, Ctrl | Shift is 3, and one mask test checks both keys.
  /// </summary>
  None = 0,
  Shift = 1 << 0,
  Ctrl = 1 << 1,
  Alt = 1 << 2
}
