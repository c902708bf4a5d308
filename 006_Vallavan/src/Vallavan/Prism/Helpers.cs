using System.Windows.Media;

namespace Vallavan.Prism;

public static class Helpers
{
    /// <summary>A frozen brush of the colour packed as 0xAARRGGBB (4284111450 is 0xFF5A5A5A, an opaque grey).</summary>
    public static SolidColorBrush FromArgbPacked(uint argb)
    {
        var brush = new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
        brush.Freeze();
        return brush;
    }
}
