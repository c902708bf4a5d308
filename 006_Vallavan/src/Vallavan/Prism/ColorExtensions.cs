/*
 * Converts a WPF color to an MSAGL color by copying its four channels.
 */
using System.Runtime.CompilerServices;

namespace Vallavan.Prism;

public static class ColorExtensions
{
  public static Microsoft.Msagl.Drawing.Color ToMsaglColor(System.Windows.Media.Color color) =>
    new (color.A,
         color.R,
         color.G,
         color.B);
}
