/*
 * Declares byte-backed enums for border style and for animation direction and fill mode.
 */
using System.Buffers;
using Prism.Layout;

namespace Prism.UI;

public enum BorderStyle : byte { Solid, None, Hidden, Dotted, Dashed, Double, Groove, Ridge, Inset, Outset }

public enum AnimationDirection : byte { Normal, Reverse, Alternate, AlternateReverse }

public enum AnimationFillMode : byte { None, Forwards, Backwards, Both }
