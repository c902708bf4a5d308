namespace Vallavan.Prism.Mvvm.ViewModels.Al.Object;

/// <summary>The text of a pill made from a property's value: lower case, its words joined by middle dots (PendingMove gives pending·move).</summary>
public static class PillLabel
{
    public static string formatPillLabel(string raw)
    {
        var trimmed = (raw ?? "").Trim();
        if (trimmed.Length == 0)
            return "";
        var words = new System.Text.StringBuilder();
        for (int i = 0; i < trimmed.Length; i++)
        {
            // A capital after a small letter starts a word of a compound name (ListPart, TestRunner).
            if (i > 0 && char.IsUpper(trimmed[i]) && char.IsLower(trimmed[i - 1]))
                words.Append(' ');
            words.Append(trimmed[i]);
        }
        return words.ToString().ToLowerInvariant().Replace(' ', '·');
    }
}
