using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// How a search text matches: as a whole name with wildcards (tag 0), as a substring with wildcards
/// (tag 1), or as a sequence of characters in order (tag 2).
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.SumType)]
public sealed class TextSearchKind : IEquatable<TextSearchKind>
{
    internal readonly int _tag;

    internal TextSearchKind(int tag) => this._tag = tag;

    public int Tag => this._tag;

    public static class Tags
    {
        public const int StringWithWildcards = 0;
        public const int SubstringWithWildcards = 1;
        public const int CharacterSequence = 2;
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static TextSearchKind StringWithWildcards { get; } = new TextSearchKind(0);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static TextSearchKind SubstringWithWildcards { get; } = new TextSearchKind(1);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static TextSearchKind CharacterSequence { get; } = new TextSearchKind(2);

    public bool IsStringWithWildcards => this._tag == 0;

    public bool IsSubstringWithWildcards => this._tag == 1;

    public bool IsCharacterSequence => this._tag == 2;

    public bool Equals(TextSearchKind other) => other is not null && other._tag == this._tag;

    public override bool Equals(object obj) => obj is TextSearchKind other && this.Equals(other);

    public override int GetHashCode() => this._tag;

    public override string ToString() => this._tag switch { 0 => "StringWithWildcards", 1 => "SubstringWithWildcards", _ => "CharacterSequence" };
}

/// <summary>A language by its tag, such as en-US; tags compare without regard to case.</summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class LanguageTag : IEquatable<LanguageTag>
{
    public LanguageTag(string name) => this.Name = name;

    public string Name { get; }

    public bool Equals(LanguageTag other) => other is not null && string.Equals(other.Name, this.Name, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object obj) => obj is LanguageTag other && this.Equals(other);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name ?? "");

    public override string ToString() => this.Name;
}

/// <summary>Text helpers of the explorer and of the legacy object text files.</summary>
public static class Text
{
    /// <summary>The OEM code page of the current culture: the one legacy object text files are written in.</summary>
    public static int OemCodePage => System.Globalization.CultureInfo.CurrentCulture.TextInfo.OEMCodePage;

    /// <summary>The name of an explorer item as it is listed: indented two spaces for each level it is nested at.</summary>
    public static string NewExplorerItemName(string name, int level) => new string(' ', 2 * Math.Max(0, level)) + name;
}
