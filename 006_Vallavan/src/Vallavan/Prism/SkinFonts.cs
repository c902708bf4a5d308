/*
 * Builds icon text from the icon fonts in the skin. An IconFont value picks the static resource
 * key of its font family, and toIconTextBlock pairs that family with the character converted from
 * a glyph code.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Vallavan.Basis;

namespace Vallavan.Prism
{
    public static class SkinFonts
    {
        public static string toStaticResourceName(IconFont font)
        {
            switch (font)
            {
                case IconFont.SegoeFluent: return "SegoeFluentIcons";
                case IconFont.FluentSystemRegular: return "FluentSystemIcons-Regular";
                case IconFont.FluentSystemFilled: return "FluentSystemIcons-Filled";
                // An IconFont value without a case throws rather than giving an unknown resource
                // name.
                default: throw new ArgumentOutOfRangeException(nameof(font));
            }
        }

        public static TextBlock toIconTextBlock(IconFont font, string glyphCode)
        {
            var txt = new TextBlock();
            txt.FontFamily = SkinResources.lookupAs<FontFamily>(toStaticResourceName(font));
            // If the glyph code gives no character, Text is left unset, and the TextBlock is still
            // returned with only its font family set.
            char? ch = UnicodeConverter.GlyphCodeChar(glyphCode.AsSpan());
            if (ch.HasValue)
            {
                txt.Text = ch.Value.ToString();
            }
            return txt;
        }
    }
}
