using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax.PrismPath
{
    /// <summary>One step of a path: the kind of element and its name (Table/Customer, Field/No.).</summary>
    [Serializable]
    public sealed record PrismPathStep(string Kind, string Name)
    {
        public override string ToString() => Kind + "/" + Uri.EscapeDataString(Name);
    }

    /// <summary>
    /// A path to an element of a workspace, from its object down, written as a URI:
    /// prism:Table/Customer/Field/No. (the scheme, then each step a kind and an escaped name).
    /// </summary>
    [Serializable]
    public sealed class PrismPath : IEquatable<PrismPath>, System.Collections.IStructuralEquatable
    {
        public const string Scheme = "prism";

        public PrismPath(FSharpList<PrismPathStep> steps) { Steps = steps ?? FSharpList<PrismPathStep>.Empty; }

        public FSharpList<PrismPathStep> Steps { get; }
        public bool IsEmpty => Steps.IsEmpty;
        public string UriString => Scheme + ":" + string.Join("/", Steps.Select(s => s.ToString()));

        public PrismPath Append(string kind, string name) => new PrismPath(ListModule.OfSeq(Steps.Append(new PrismPathStep(kind, name)).ToList()));

        public bool Equals(PrismPath other) =>
            other is not null && Steps.Count() == other.Steps.Count() &&
            Steps.Zip(other.Steps).All(p => string.Equals(p.First.Kind, p.Second.Kind, StringComparison.OrdinalIgnoreCase) && string.Equals(p.First.Name, p.Second.Name, StringComparison.OrdinalIgnoreCase));
        public override bool Equals(object obj) => Equals(obj as PrismPath);
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(UriString);
        // The palette's actions compare their paths structurally; a path's steps are plain strings, so the comparer adds nothing.
        public bool Equals(object other, System.Collections.IEqualityComparer comparer) => Equals(other as PrismPath);
        public int GetHashCode(System.Collections.IEqualityComparer comparer) => GetHashCode();
        public override string ToString() => UriString;
    }

    /// <summary>Reading paths from their text.</summary>
    public static class PrismPathModule
    {
        /// <summary>Reads a path; the scheme may be left out unless strict. Throws FormatException
        /// for text that is not a path.</summary>
        public static PrismPath parseUriString(string text, bool strict)
        {
            if (text == null) throw new FormatException("No path given.");
            var rest = text.Trim();
            if (rest.StartsWith(PrismPath.Scheme + ":", StringComparison.OrdinalIgnoreCase)) rest = rest.Substring(PrismPath.Scheme.Length + 1);
            else if (strict && rest.Contains(':')) throw new FormatException($"'{text}' is not a {PrismPath.Scheme}: path.");
            var parts = rest.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length % 2 != 0) throw new FormatException($"'{text}' does not pair each kind of element with a name.");
            var steps = new List<PrismPathStep>();
            for (int i = 0; i < parts.Length; i += 2)
                steps.Add(new PrismPathStep(parts[i], Uri.UnescapeDataString(parts[i + 1])));
            return new PrismPath(ListModule.OfSeq(steps));
        }
        public static PrismPath ParseUriString(string text, bool strict) => parseUriString(text, strict);

        public static FSharpOption<PrismPath> tryParse(string text)
        {
            try { return FSharpOption<PrismPath>.Some(parseUriString(text, false)); }
            catch (FormatException) { return null; }
        }
    }

    /// <summary>The requests an automation client sends: go to a path, or find an element.</summary>
    public static class Automation
    {
        [Serializable]
        public sealed record GotoRequest(string Workspace, string Path);
        [Serializable]
        public sealed record ElementRequest(string Workspace, string Path, string Element);
    }

    /// <summary>The kinds of symbols a path step names.</summary>
    public enum SymbolKind { Module, Object, Field, Key, Procedure, Trigger, Variable, Parameter, Property, Control, Action, EnumValue }
}
