/*
 * Turns skin colors into MSAGL drawing colors. A WPF color's alpha, red, green and blue bytes are
 * copied across in that order, and a color named by a resource key is first looked up as a
 * SolidColorBrush.
 */
using System;
using System.Windows.Media;

namespace Vallavan.Prism
{
    public static class SkinColors
    {
        public static Microsoft.Msagl.Drawing.Color skinColorToMsaglColor(System.Windows.Media.Color color)
        {
            return new Microsoft.Msagl.Drawing.Color(color.A, color.R, color.G, color.B);
        }

        public static Microsoft.Msagl.Drawing.Color lookupMsaglColor(string key)
        {
            SolidColorBrush brush = SkinResources.lookupAs<SolidColorBrush>(key);
            // If the brush lookup gives null, this throws with the key in the message.
            if (brush == null)
            {
                string msg = "Could not look up color with key: " + key;
                throw new Exception(msg);
            }
            return skinColorToMsaglColor(brush.Color);
        }
    }
}
