using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax.Xliff;

namespace Vallavan.Index.Xliff;

/// <summary>
/// Which translation a label shows, out of the candidate translation units found for it: a Match
/// (one target text, by id before by source), Invalid (the candidates give different target texts),
/// or NotFound (no candidate carries a target).
/// </summary>
[Serializable]
public abstract class TranslationUnitResult
{
    TranslationUnitResult() { }

    public sealed class Match : TranslationUnitResult
    {
        public Match(ContextualizedXliffTranslationUnit item) => Item = item;
        /// <summary>The unit whose target the label shows; its Target is always Some.</summary>
        public ContextualizedXliffTranslationUnit Item { get; }
    }

    public sealed class Invalid : TranslationUnitResult
    {
        public Invalid(ContextualizedXliffTranslationUnit[] item) => Item = item;
        /// <summary>The candidates whose target texts disagree.</summary>
        public ContextualizedXliffTranslationUnit[] Item { get; }
    }

    public sealed class NotFound : TranslationUnitResult
    {
        internal NotFound() { }
    }

    public static TranslationUnitResult NewNotFound { get; } = new NotFound();

    public bool IsMatch => this is Match;
    public bool IsInvalid => this is Invalid;
    public bool IsNotFound => this is NotFound;
}

/// <summary>Resolving and printing the translations found for a label.</summary>
public static class LanguageTranslation
{
    static bool HasTarget(Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit> t) =>
        t.Item2.TranslationUnit.Target != null;

    /// <summary>
    /// The translation a label shows. Units found by id win over units found by source text; among the
    /// winners all must give the same target text, else the result is Invalid.
    /// </summary>
    public static TranslationUnitResult resolveTranslation(ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>> translations)
    {
        var withTarget = translations.ToArray().Where(HasTarget).ToArray();
        var byId = withTarget.Where(t => t.Item1 == TranslationUnitMatch.ById).ToArray();
        var chosen = byId.Length > 0 ? byId : withTarget;
        if (chosen.Length == 0) return TranslationUnitResult.NewNotFound;
        var first = chosen[0].Item2;
        return chosen.All(t => t.Item2.TranslationUnit.Target.Value.Text == first.TranslationUnit.Target.Value.Text)
            ? new TranslationUnitResult.Match(first)
            : new TranslationUnitResult.Invalid(chosen.Select(t => t.Item2).ToArray());
    }

    /// <summary>
    /// A plain text report of a label's translations (what the label's double click opens): its
    /// translation id, source text and shown text, then each candidate unit with where it was found,
    /// its source, target and state, and (with notes) its notes.
    /// </summary>
    public static string printTranslations(WorkspaceSymbolIndex symbols, TranslationId translationId, string sourceText,
        FSharpOption<string> shownText, ReadOnlyMemory<Tuple<TranslationUnitMatch, ContextualizedXliffTranslationUnit>> translations, bool withNotes)
    {
        var text = new StringBuilder();
        text.AppendLine("Translation id: " + translationId.Named);
        text.AppendLine("Hashed id:      " + translationId.Hashed);
        text.AppendLine("Source text:    " + sourceText);
        if (shownText != null) text.AppendLine("Shown text:     " + shownText.Value);
        var result = resolveTranslation(translations);
        text.AppendLine("Translation:    " + (result is TranslationUnitResult.Match ? "found" : result.IsInvalid ? "the candidates disagree" : "not found"));
        var candidates = translations.ToArray();
        text.AppendLine();
        text.AppendLine(candidates.Length == 1 ? "1 candidate" : candidates.Length + " candidates");
        foreach (var (match, unit) in candidates)
        {
            var tu = unit.TranslationUnit;
            var root = symbols?.WorkspacePath;
            var file = unit.FilePath.Value;
            if (!string.IsNullOrEmpty(root) && file.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                file = Path.GetRelativePath(root, file);
            text.AppendLine();
            text.AppendLine($"- by {(match == TranslationUnitMatch.ById ? "id" : "source")} in {unit.ContainerModuleName}, {file}");
            text.AppendLine("  id:     " + tu.Id);
            text.AppendLine("  source: " + tu.Source);
            text.AppendLine("  target: " + (tu.Target != null ? tu.Target.Value.Text : "(none)"));
            if (tu.Target?.Value.State is { } state) text.AppendLine("  state:  " + state.Value);
            if (withNotes)
                foreach (var note in tu.Notes)
                    text.AppendLine("  note" + (note.From.IsSome ? " from " + note.From.Value : "") + ": " + note.Text);
        }
        return text.ToString();
    }
}
