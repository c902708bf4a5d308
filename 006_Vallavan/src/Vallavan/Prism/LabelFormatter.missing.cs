using System.Windows;
using System.Windows.Documents;

namespace Vallavan.Prism;

/// <summary>The icons a label's line shows beside its text (locked, comment, maximum length, translations).</summary>
public static partial class LabelFormatter
{
    /// <summary>An icon glyph as a run in the icon font, centred on the text's baseline.</summary>
    internal static Run createIcon(string glyph) =>
        new Run(glyph) { FontFamily = fluentSystemIconsRegular, BaselineAlignment = BaselineAlignment.Center };
}
