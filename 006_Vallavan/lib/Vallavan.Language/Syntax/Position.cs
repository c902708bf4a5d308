using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>
    /// A place in AL source: the zero-based line and column of its first character and the
    /// character offsets of its first and last character in the text (StopIndex is inclusive).
    /// The parser counts the lines of the places within an object from the object's first line
    /// (an object's own position and a file's diagnostics from the file's first line); the offsets
    /// are the file's.
    /// Positions of declarations that have no source text (virtual declarations) start at
    /// 0x800000 or above.
    /// </summary>
    [Serializable]
    public sealed class Position : IEquatable<Position>, IComparable<Position>, IComparable
    {
        public int Line { get; }
        public int Column { get; }
        public int StartIndex { get; }
        public int StopIndex { get; }
        /// <summary>The text the position was taken from when it is not the object's own file.</summary>
        public string Source { get; }

        public Position(int line, int column, int startIndex, int stopIndex)
        {
            Line = line;
            Column = column;
            StartIndex = startIndex;
            StopIndex = stopIndex;
        }

        public Position(string source, int line, int column, int startIndex, int stopIndex)
            : this(line, column, startIndex, stopIndex)
        {
            Source = source;
        }

        public static Position Zero { get; } = new Position(0, 0, 0, 0);

        /// <summary>Number of characters covered, both ends included.</summary>
        public int Length => StopIndex - StartIndex + 1;

        public bool Contains(int index) => index >= StartIndex && index <= StopIndex;

        public bool Equals(Position other) =>
            other is not null && Line == other.Line && Column == other.Column &&
            StartIndex == other.StartIndex && StopIndex == other.StopIndex;
        public override bool Equals(object obj) => Equals(obj as Position);
        public override int GetHashCode() => HashCode.Combine(Line, Column, StartIndex, StopIndex);

        /// <summary>Positions order by their place in the text.</summary>
        public int CompareTo(Position other)
        {
            if (other is null) return 1;
            int r = StartIndex.CompareTo(other.StartIndex);
            if (r != 0) return r;
            r = StopIndex.CompareTo(other.StopIndex);
            if (r != 0) return r;
            r = Line.CompareTo(other.Line);
            return r != 0 ? r : Column.CompareTo(other.Column);
        }
        int IComparable.CompareTo(object obj) => CompareTo(obj as Position);
        public static int CompareTo(Position a, Position b) => a is null ? (b is null ? 0 : -1) : a.CompareTo(b);

        public override string ToString() => $"({Line + 1},{Column + 1}) [{StartIndex}..{StopIndex}]";
    }

    /// <summary>An AL name as written in the source, with where it was written.</summary>
    [Serializable]
    public sealed class Identifier : IEquatable<Identifier>, IComparable<Identifier>, IComparable
    {
        public string Name { get; }
        public Position Position { get; }

        public Identifier(string name, Position position)
        {
            Name = name ?? "";
            Position = position ?? Position.Zero;
        }

        /// <summary>Makes an identifier from a name and the positions it was read at; the first
        /// position is kept.</summary>
        public static Identifier NewId(string name, FSharpList<Position> positions) =>
            new Identifier(name, positions.IsEmpty ? Position.Zero : positions.Head);

        public static Identifier Of(string name) => new Identifier(name, Position.Zero);

        /// <summary>The name as text (the same as <see cref="Name"/>).</summary>
        public string StringText => Name;
        public string Value() => Name;

        /// <summary>The name without the quotes AL puts around names with special characters.</summary>
        public string WithoutSpecialCharacters() => Unquote(Name);

        /// <summary>The name as a comparison key: unquoted and upper case (AL names are case-insensitive).</summary>
        public string NormalizedName() => Unquote(Name).ToUpperInvariant();

        internal static string Unquote(string name) =>
            name.Length >= 2 && name[0] == '"' && name[^1] == '"' ? name.Substring(1, name.Length - 2).Replace("\"\"", "\"") : name;

        /// <summary>Two identifiers are equal when they name the same thing (case-insensitive) at the same place.</summary>
        public bool Equals(Identifier other) =>
            other is not null && StringComparer.OrdinalIgnoreCase.Equals(Name, other.Name) && Equals(Position, other.Position);
        public override bool Equals(object obj) => Equals(obj as Identifier);
        public override int GetHashCode() => HashCode.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(Name), Position);

        public int CompareTo(Identifier other)
        {
            if (other is null) return 1;
            int r = StringComparer.OrdinalIgnoreCase.Compare(Name, other.Name);
            return r != 0 ? r : Position.CompareTo(other.Position);
        }
        int IComparable.CompareTo(object obj) => CompareTo(obj as Identifier);

        public override string ToString() => Name;
    }

    /// <summary>A dotted name (namespace names, qualified object names, Table.Field).</summary>
    [Serializable]
    public class QualifiedName : IEquatable<QualifiedName>, IComparable<QualifiedName>, IComparable
    {
        public ImmutableArray<Identifier> Identifiers { get; }

        public QualifiedName(ImmutableArray<Identifier> identifiers)
        {
            Identifiers = identifiers.IsDefault ? ImmutableArray<Identifier>.Empty : identifiers;
        }

        public QualifiedName(params Identifier[] identifiers) : this(ImmutableArray.Create(identifiers)) { }

        public static QualifiedName Of(string dotted) =>
            new QualifiedName(ImmutableArray.CreateRange(SplitDotted(dotted).Select(Identifier.Of)));

        public int Length => Identifiers.Length;

        /// <summary>The last part: the name itself without its namespace or owner.</summary>
        public Identifier Last => Identifiers.Length == 0 ? null : Identifiers[Identifiers.Length - 1];

        public Position Position =>
            Identifiers.Length == 0 ? Position.Zero
            : new Position(Identifiers[0].Position.Line, Identifiers[0].Position.Column, Identifiers[0].Position.StartIndex, Last.Position.StopIndex);

        /// <summary>The name as AL text; parts with special characters are put in the given quote.</summary>
        public string ToAlString(FSharpOption<char> quote)
        {
            var parts = Identifiers.Select(i => Identifier.Unquote(i.Name));
            if (quote != null)
                parts = parts.Select(p => NeedsQuotes(p) ? quote.Value + p + quote.Value : p);
            return string.Join(".", parts);
        }

        internal static bool NeedsQuotes(string name) =>
            name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_') || name.Any(c => !(char.IsLetterOrDigit(c) || c == '_'));

        internal static IEnumerable<string> SplitDotted(string dotted)
        {
            if (string.IsNullOrEmpty(dotted)) yield break;
            var current = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char c in dotted)
            {
                if (c == '"') { quoted = !quoted; current.Append(c); }
                else if (c == '.' && !quoted) { yield return current.ToString(); current.Clear(); }
                else current.Append(c);
            }
            yield return current.ToString();
        }

        public bool Equals(QualifiedName other) =>
            other is not null && Identifiers.Length == other.Identifiers.Length &&
            Identifiers.Zip(other.Identifiers).All(p => StringComparer.OrdinalIgnoreCase.Equals(
                Identifier.Unquote(p.First.Name), Identifier.Unquote(p.Second.Name)));
        public override bool Equals(object obj) => Equals(obj as QualifiedName);
        public override int GetHashCode()
        {
            var h = new HashCode();
            foreach (var i in Identifiers) h.Add(Identifier.Unquote(i.Name), StringComparer.OrdinalIgnoreCase);
            return h.ToHashCode();
        }
        public int CompareTo(QualifiedName other) =>
            other is null ? 1 : StringComparer.OrdinalIgnoreCase.Compare(ToString(), other.ToString());
        int IComparable.CompareTo(object obj) => CompareTo(obj as QualifiedName);

        public override string ToString() => string.Join(".", Identifiers.Select(i => Identifier.Unquote(i.Name)));
    }

    /// <summary>A namespace's name; the empty name is the global namespace.</summary>
    [Serializable]
    public sealed class NamespaceName : QualifiedName
    {
        public NamespaceName(ImmutableArray<Identifier> identifiers) : base(identifiers) { }

        public static NamespaceName Global { get; } = new NamespaceName(ImmutableArray<Identifier>.Empty);
        public static NamespaceName Of(QualifiedName qname) =>
            qname is NamespaceName ns ? ns : new NamespaceName(qname?.Identifiers ?? ImmutableArray<Identifier>.Empty);
        public static NamespaceName Named(ImmutableArray<Identifier> identifiers) => new NamespaceName(identifiers);
        public static NamespaceName Parse(string dotted) => Of(QualifiedName.Of(dotted));

        public bool IsGlobal => Identifiers.Length == 0;
        /// <summary>The namespace's names, unquoted, outermost first.</summary>
        public IEnumerable<string> RawNames => Identifiers.Select(i => Identifier.Unquote(i.Name));
        /// <summary>The last part of the name ("" for the global namespace).</summary>
        public string LocalName => IsGlobal ? "" : Identifier.Unquote(Last.Name);
    }

    /// <summary>An object's id and name.</summary>
    [Serializable]
    public sealed record IdAndName(int Id, string Name);

    /// <summary>A declared name with its type (a variable, parameter or return value).</summary>
    [Serializable]
    public sealed class TypedIdentifier : IEquatable<TypedIdentifier>
    {
        public Identifier Identifier { get; }
        public TypeDefinition Type { get; }
        public TypedIdentifier(Identifier identifier, TypeDefinition type)
        {
            Identifier = identifier;
            Type = type;
        }
        public bool Equals(TypedIdentifier other) =>
            other is not null && Equals(Identifier, other.Identifier) && Equals(Type, other.Type);
        public override bool Equals(object obj) => Equals(obj as TypedIdentifier);
        public override int GetHashCode() => HashCode.Combine(Identifier, Type);
        public override string ToString() => $"{Identifier}: {Type}";
    }
}
