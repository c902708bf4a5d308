using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Xliff;

namespace Vallavan.Prism;

/// <summary>The icons a label's line shows beside its text (locked, comment, maximum length, translations).</summary>
public static partial class LabelFormatter
{
    /// <summary>An icon glyph as a run in the icon font, centred on the text's baseline.</summary>
    internal static Run createIcon(string glyph) =>
        new Run(glyph) { FontFamily = fluentSystemIconsRegular, BaselineAlignment = BaselineAlignment.Center };

    /// <summary>
    /// The runs of a label text. A message's text is split into its placeholders, dialog fields and line
    /// breaks (each with its tooltip); a caption's text is one literal run.
    /// </summary>
    internal static Run[] format_text(Options options, System.Lazy<FSharpMap<int, string>> placeholderDescriptions, FSharpFunc<Run, Unit> styleLiteral, string text)
    {
        if (options.TextUse.Equals(TextUse.Message))
        {
            return tokenRuns(placeholderDescriptions, styleLiteral, text);
        }
        Run run = new Run(text);
        styleLiteral.Invoke(run);
        return new[] { run };
    }

    /// <summary>The label's attributes after its text, as they are written: ", Comment = '…', Locked = true, MaxLength = 30".</summary>
    internal static void format_label_text_attributes(TextBlock labelTextBlock, FSharpOption<bool> locked, FSharpOption<int> maxLength, FSharpOption<string> comment, Unit unitVar)
    {
        void add(string name, string value, bool quoted)
        {
            Run separator = new Run(", ");
            SkinExtensions.ApplySkin(separator, Skin.Type.TextElement.Punctuation);
            labelTextBlock.Inlines.Add(separator);
            Run attribute = new Run(name);
            SkinExtensions.ApplySkin(attribute, Skin.Type.TextElement.Attribute);
            labelTextBlock.Inlines.Add(attribute);
            Run equals = new Run(" = ");
            SkinExtensions.ApplySkin(equals, Skin.Type.TextElement.Punctuation);
            labelTextBlock.Inlines.Add(equals);
            Run literal = new Run(quoted ? "'" + value + "'" : value);
            SkinExtensions.ApplySkin(literal, quoted ? Vallavan.Services.WorkspaceQuery.CodeKind.LiteralStr : Vallavan.Services.WorkspaceQuery.CodeKind.Value);
            labelTextBlock.Inlines.Add(literal);
        }

        if (comment != null) add("Comment", comment.Value, true);
        if (locked != null) add("Locked", locked.Value ? "true" : "false", false);
        if (maxLength != null) add("MaxLength", maxLength.Value.ToString(CultureInfo.InvariantCulture), false);
    }

    /// <summary>The maximum length icon's tooltip: the limit and how long the shown text is.</summary>
    internal static object maxLengthTooltip(FSharpOption<int> maxLength, int maxLengthOrUnlimited, string textToShow, bool isTranslated)
    {
        string which = isTranslated ? "The translation" : "The text";
        string length = textToShow.Length.ToString(CultureInfo.InvariantCulture);
        string limit = maxLengthOrUnlimited.ToString(CultureInfo.InvariantCulture);
        return textToShow.Length > maxLengthOrUnlimited
            ? $"{which} is {length} characters long, longer than its maximum length of {limit}; the part beyond it is struck through."
            : $"{which} is {length} characters long, within its maximum length of {limit}.";
    }

    /// <summary>
    /// The translations icon's tooltip: a grid with one row per candidate translation unit (how it was
    /// found, its module, file, source and target); a unit whose source is not the label's text is struck through.
    /// </summary>
    internal static object translationsTooltip(Options options, FSharpFunc<string, Run[]> unstyledTextRuns)
    {
        Grid tooltip = new Grid();
        for (int i = 0; i < 5; i++)
        {
            tooltip.ColumnDefinitions.Add(new ColumnDefinition { Width = i < 3 ? GridLength.Auto : new GridLength(1, GridUnitType.Star) });
        }
        FSharpRef<int> row = new FSharpRef<int>(0);
        void addRow()
        {
            tooltip.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        addRow();
        string[] headers = { "Found by", "Module", "File", "Source (" + options.SourceLanguage + ")",
            "Target" + (options.TargetLanguage.IsValueSome ? " (" + options.TargetLanguage.Value + ")" : "") };
        for (int column = 0; column < headers.Length; column++)
        {
            tooltip_addCell(tooltip, new TextBlock(new Run(headers[column])) { FontWeight = FontWeights.SemiBold }, row.contents, column);
        }

        foreach (var (match, tu) in options.Translations.ToArray())
        {
            row.contents++;
            addRow();
            tooltip_addCell(tooltip, new TextBlock(new Run(match == TranslationUnitMatch.ById ? "Id" : "Source")), row.contents, 0);
            tooltip_addTranslationUnit(unstyledTextRuns, tooltip, row, tu, !string.Equals(tu.TranslationUnit.Source, options.SourceText, StringComparison.Ordinal));
        }

        if (row.contents == 0)
        {
            row.contents++;
            addRow();
            TextBlock none = new TextBlock(new Run("No translation unit was found for the label."));
            Grid.SetColumnSpan(none, 5);
            tooltip_addCell(tooltip, none, row.contents, 0);
        }

        return tooltip;
    }
}
