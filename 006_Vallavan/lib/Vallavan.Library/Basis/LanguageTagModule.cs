using System.Text.RegularExpressions;

namespace Vallavan.Basis;

/// <summary>Checks on language tags as the settings take them (en-US, da, sr-Latn-RS).</summary>
public static class LanguageTagModule
{
    /// <summary>A primary language of two to eight letters, then subtags of one to eight letters or digits, each after a dash.</summary>
    static readonly Regex wellFormed = new("^[A-Za-z]{2,8}(-[A-Za-z0-9]{1,8})*$", RegexOptions.CultureInvariant);

    /// <summary>True when the tag is well formed.</summary>
    public static bool isValid(string tag) => tag is not null && wellFormed.IsMatch(tag);
}
