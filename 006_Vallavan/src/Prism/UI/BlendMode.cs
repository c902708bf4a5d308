/*
 * Declares the blend modes as byte enum values with explicit numbers, from Normal at zero to
 * Luminosity at fifteen.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

namespace Prism.UI;

public enum BlendMode : byte
{
    Normal = 0,
    Multiply = 1, Screen = 2, Overlay = 3,
    Darken = 4, Lighten = 5, ColorDodge = 6, ColorBurn = 7,
    HardLight = 8, SoftLight = 9, Difference = 10, Exclusion = 11,
    Hue = 12, Saturation = 13, Color = 14, Luminosity = 15,
}
