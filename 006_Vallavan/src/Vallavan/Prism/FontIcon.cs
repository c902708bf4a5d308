/*
 * A TextBlock subclass that shows one icon glyph. The factory converts a glyph code into a
 * character and stores it, together with the icon font, in two dependency properties that the
 * Glyph and IconFont accessors read and write.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;
using ST = Vallavan.Basis;

namespace Vallavan.Prism
{
    [Serializable]
    public sealed class FontIcon : TextBlock
    {
        public static FontIcon OfGlyphCode(IconFont font, string glyphCode)
        {
            var fi = new FontIcon();
            fi.IconFont = font;
            // If the code does not convert, Glyph is never set, so the icon keeps whatever default
            // the property was registered with.
            var gc = ST.UnicodeConverter.GlyphCodeChar(glyphCode.AsSpan());
            if (gc.HasValue)
            {
                fi.Glyph = $"{gc.Value}";
            }
            return fi;
        }

        [Category("FontIcon")]
        public string? Glyph
        {
            get
            {
                return (string?)this.GetValue(FontIcon.GlyphProperty);
            }
            set
            {
                this.SetValue(FontIcon.GlyphProperty, value);
            }
        }

        /// <summary>
        /// The initializer leaves this null, so a registered property must be assigned here before
        /// any instance reads or writes Glyph.
        /// </summary>
        public static DependencyProperty GlyphProperty { get; set; } = null!;
        [Category("FontIcon")]
        public IconFont IconFont
        {
            get
            {
                return (IconFont)this.GetValue(FontIcon.IconFontProperty);
            }
            set
            {
                this.SetValue(FontIcon.IconFontProperty, value);
            }
        }

        public static DependencyProperty IconFontProperty { get; set; } = null!;
    }
}
