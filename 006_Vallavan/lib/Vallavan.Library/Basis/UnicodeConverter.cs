using System;
using System.Globalization;

namespace Vallavan.Basis;

/// <summary>
/// Turns an icon font's glyph code, written as an XML character reference ("&amp;#xF003;" or
/// "&amp;#61443;") or as bare hex digits ("F003"), into the one character it names.
/// </summary>
public static class UnicodeConverter
{
    /// <summary>
    /// The character the code names, or null when the code does not parse or names a character
    /// outside the basic plane (one char cannot hold it).
    /// </summary>
    public static char? GlyphCodeChar(ReadOnlySpan<char> glyphCode)
    {
        var code = glyphCode.Trim();
        var isHex = true;
        if (code.StartsWith("&#"))
        {
            code = code[2..];
            if (code.EndsWith(";"))
            {
                code = code[..^1];
            }
            isHex = code.StartsWith("x") || code.StartsWith("X");
            if (isHex)
            {
                code = code[1..];
            }
        }
        else if (code.StartsWith("0x") || code.StartsWith("0X") || code.StartsWith("U+") || code.StartsWith("u+"))
        {
            code = code[2..];
        }
        if (code.IsEmpty
            || !int.TryParse(code, isHex ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out var value)
            || value > char.MaxValue)
        {
            return null;
        }
        return (char)value;
    }
}
