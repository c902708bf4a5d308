using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax.Xliff;

/// <summary>
/// One piece of a label's text as the label formatter shows it: plain text, a %n placeholder, a
/// #n### dialog field, an @n@@@ progress indicator, or a backslash line break.
/// </summary>
[Serializable]
public abstract class LabelToken
{
    LabelToken() { }

    public sealed class Literal : LabelToken
    {
        public Literal(string item) => Item = item;
        public string Item { get; }
    }

    public sealed class Placeholder : LabelToken
    {
        public Placeholder(string text, int index) { this.text = text; this.index = index; }
        public string text { get; }
        public int index { get; }
    }

    public sealed class DialogField : LabelToken
    {
        public DialogField(string text, int index) { this.text = text; this.index = index; }
        public string text { get; }
        public int index { get; }
    }

    public sealed class ProgressIndicator : LabelToken
    {
        public ProgressIndicator(string text, int index) { this.text = text; this.index = index; }
        public string text { get; }
        public int index { get; }
    }

    public sealed class LineBreak : LabelToken
    {
        internal LineBreak() { }
    }

    public static LabelToken NewLineBreak { get; } = new LineBreak();
}

/// <summary>The parts of a label's text and comment that the label formatter reads.</summary>
public static class LabelText
{
    // %1, #1#### (the field is as wide as the whole run), @1@@@ (the same for a progress indicator),
    // or a single backslash (a line break in a dialog text).
    static readonly Regex token = new(@"%(?<p>\d+)|#(?<d>\d+)#*|@(?<g>\d+)@*|\\", RegexOptions.CultureInvariant);

    // "%1 = the customer's name" entries of a label's comment, separated by commas or semicolons.
    static readonly Regex description = new(@"%(?<i>\d+)\s*=\s*(?<d>.*?)\s*(?=[,;]\s*%\d+\s*=|$)", RegexOptions.CultureInvariant | RegexOptions.Singleline);

    static int Index(Group g) => int.Parse(g.Value, CultureInfo.InvariantCulture);

    /// <summary>Splits a label text into its literal runs and its placeholders, fields and line breaks.</summary>
    public static LabelToken[] tokenize(string text)
    {
        var tokens = new List<LabelToken>();
        int at = 0;
        foreach (Match m in token.Matches(text ?? ""))
        {
            if (m.Index > at) tokens.Add(new LabelToken.Literal(text.Substring(at, m.Index - at)));
            if (m.Groups["p"].Success) tokens.Add(new LabelToken.Placeholder(m.Value, Index(m.Groups["p"])));
            else if (m.Groups["d"].Success) tokens.Add(new LabelToken.DialogField(m.Value, Index(m.Groups["d"])));
            else if (m.Groups["g"].Success) tokens.Add(new LabelToken.ProgressIndicator(m.Value, Index(m.Groups["g"])));
            else tokens.Add(LabelToken.NewLineBreak);
            at = m.Index + m.Length;
        }
        if (at < (text ?? "").Length) tokens.Add(new LabelToken.Literal(text.Substring(at)));
        return tokens.ToArray();
    }

    /// <summary>
    /// What the label's comment says each placeholder is replaced by, e.g. "%1 = Customer No., %2 = Name"
    /// gives 1 → "Customer No." and 2 → "Name". A placeholder described twice keeps the first description.
    /// </summary>
    public static FSharpMap<int, string> placeholderDescriptions(string comment)
    {
        var map = MapModule.Empty<int, string>();
        foreach (Match m in description.Matches(comment ?? ""))
        {
            int i = Index(m.Groups["i"]);
            if (!map.ContainsKey(i)) map = map.Add(i, m.Groups["d"].Value);
        }
        return map;
    }
}
