/*
 * Holds the in-memory form of a style sheet: blocks of selectors with their styles, plus
 * variables, keyframe animations and mixins. Parse delegates to StyleSheetParser, and
 * StyleBlock.SetSelector parses a selector list, recording whether any selector carries the Before
 * or After pseudo-class flag. At match time StyleBlock.Test picks the highest-scoring selector
 * that accepts a panel, and AttributeSelector checks one attribute condition. ReplaceWith swaps a
 * sheet's contents in place and bumps Version, while KeyFrames finds the two blocks around an
 * animation time and interpolates their styles.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Prism.UI;

public sealed record AttributeSelector(string Name, AttributeMatch Match, string Value, bool IgnoreCase)
{
    public bool Test(Panel p)
    {
        var v = p.GetAttribute(Name);
        // A missing attribute fails every match kind, including Exists.
        if (v is null) return false;
        var cmp = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return Match switch
        {
            AttributeMatch.Exists      => true,
            AttributeMatch.Equals      => string.Equals(v, Value, cmp),
            AttributeMatch.Word        => v.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                                           .Any(w => string.Equals(w, Value, cmp)),
            AttributeMatch.DashPrefix  => string.Equals(v, Value, cmp) || v.StartsWith(Value + "-", cmp),
            AttributeMatch.Prefix      => Value.Length > 0 && v.StartsWith(Value, cmp),
            AttributeMatch.Suffix      => Value.Length > 0 && v.EndsWith(Value, cmp),
            _                          => Value.Length > 0 && v.Contains(Value, cmp),
        };
    }
}
public sealed class StyleBlock
{
    public int FileLine;

    // Position in load-precedence: imports take lower positions than the
    // declaring file's own rules.
    public int LoadOrder;

    public bool HasBefore, HasAfter;

    // @media condition; null means unconditional.
    public MediaQuery? Media;

    /// <summary>
    /// True only when the block has no styles, custom properties, deferred entries or extends.
    /// </summary>
    public bool IsEmpty => Styles.IsEmpty && Styles.CustomProperties == null
                        && (Styles.Deferred == null || Styles.Deferred.Count <= 0)
                        && Extends.Count == 0;

    // List syntax: "#a.b, #c.d".
    public void SetSelector(string selectors, StyleBlock? parent)
    {
        var parsed = StyleSheetParser.ParseSelectors(selectors, parent)
            ?? throw new FormatException($"Couldn't parse selector \"{selectors}\"");

        Selectors = parsed.ToArray();
        foreach (var sel in Selectors) {
            sel.Finalize(this);
            // The flags are combined with |=, so a later SetSelector call on the same block never
            // clears HasBefore or HasAfter.
            HasBefore |= (sel.Flags & PseudoClass.Before) != 0;
            HasAfter  |= (sel.Flags & PseudoClass.After)  != 0;
        }
    }

    // Best-scoring matching selector wins; ties keep the earlier one in the block.
    // forceFlag is passed to each selector's own test.
    public StyleSelector? Test(Panel target, PseudoClass forceFlag = PseudoClass.None)
    {
        StyleSelector? result = null;
        foreach (var sel in Selectors) {
            if (!sel.Test(target, forceFlag)) continue;
            if (result is null || sel.Score > result.Score) result = sel;
        }
        return result;
    }

    public StyleSelector[] Selectors = Array.Empty<StyleSelector>();
    public Styles Styles = new();
    public string FileName = "";
    public List<string> Extends { get; } = new();
}
public sealed partial class StyleSheet
{
    public List<StyleBlock> Nodes { get; } = new();
	public Dictionary<string, string> Variables { get; } = new(StringComparer.Ordinal);
	public Dictionary<string, KeyFrames> KeyFrames { get; } = new(StringComparer.OrdinalIgnoreCase);

	// Case-insensitive, like KeyFrames.
	internal Dictionary<string, MixinDefinition> Mixins { get; } = new(StringComparer.OrdinalIgnoreCase);
	public List<string> Warnings { get; } = new();
	public List<string> FileNames { get; } = new();
	public string FileName { get; set; } = "";

    public Func<string, string?>? ImportResolver { get; set; }
    internal int NextLoadOrder;

	public int Version { get; internal set; }

    public void SetVariable(string key, string value, bool isDefault = false)
    {
		// With isDefault an existing value is kept. Otherwise the value is expanded now, so a
		// later change to a referenced variable does not reach this one.
		if (isDefault && Variables.ContainsKey(key)) return;
        Variables[key] = ReplaceVariables(value);
    }

    // One pass only: a value that's itself a variable expands, one it expands
    // to doesn't.
	// Unknown names throw rather than pass through.
    internal const int MaxValueLength = 65536;

    public string ReplaceVariables(string str)
    {
		if (!str.Contains('$')) return str;
		// m.Value includes the leading "$", so keys are stored with it. In "1px $gap-x", the name
		// "$gap-x" is looked up as one key because hyphens belong to names.
		var subbed = VariableRegex().Replace(str, m => Variables.TryGetValue(m.Value, out var val)
			? val : throw new FormatException($"Unknown variable '{m.Value}'"));
		// The limit is checked after every substitution, so a single short reference to a long
		// value can still exceed it.
		if (subbed.Length > MaxValueLength) throw new FormatException(
			$"Variable expansion longer than {MaxValueLength} characters");
		return subbed;
	}
	[GeneratedRegex(@"\$[A-Za-z_][A-Za-z0-9_-]*")] internal static partial Regex VariableRegex();

    public static StyleSheet Parse(string text, string fileName = "none", Func<string, string?>? import = null, bool recover = true) =>
        StyleSheetParser.ParseSheet(text, fileName, import, recover);

    // Swap contents wholesale and bump Version.
    public void ReplaceWith(StyleSheet other) {
        Nodes.Clear();
        // Only block references are copied, so both sheets share the same StyleBlock objects.
        // Warnings, FileName and ImportResolver are left as they were.
        Nodes.AddRange(other.Nodes);

        Variables.Clear();
        foreach (var kv in other.Variables) Variables[kv.Key] = kv.Value;

        KeyFrames.Clear();
        foreach (var kv in other.KeyFrames) KeyFrames[kv.Key] = kv.Value;

        Mixins.Clear();
        foreach (var kv in other.Mixins) Mixins[kv.Key] = kv.Value;

        FileNames.Clear();
        FileNames.AddRange(other.FileNames);

        Version++;
    }

    public override string ToString() => $"StyleSheet {FileName} ({Nodes.Count} rules)";
}
public sealed class KeyFrames
{
    public string Name { get; set; } = "";
    public List<Block> Blocks { get; set; } = new();

    public void Apply(float delta, Styles target, Easing easing)
    {
		if (!FindSegment(delta, easing, out var start, out var end, out float t)) return;
        StyleInterpolation.LerpSet(target, start.Styles, end.Styles, t);
    }

    // Segment containing delta (clamped outside the range) and the eased
    // progress within it.
    public bool FindSegment(float delta, Easing easing,
        [NotNullWhen(true)] out Block? start, [NotNullWhen(true)] out Block? end, out float t)
    {
        t = 0;
        if (Blocks.Count == 0) { start = end = null; return false; }

        start = Blocks[0];
        end = start;
        // Assumes Blocks are sorted by Interval. With intervals 0, 0.5 and 1 and delta 0.75, start
        // ends at 0.5 and end at 1. Past the last block, start and end are both that block. Before
        // the first block, both are the first block.
        foreach (var b in Blocks) {
            end = b;
            if (b.Interval > delta) break;
            start = b;
        }

        // Equal intervals give t = 0 and avoid dividing by zero. For the 0.5 to 1 segment with
        // delta 0.75, t is 0.25 / 0.5 = 0.5 before easing.
        t = start.Interval == end.Interval ? 0 : Math.Clamp((delta - start.Interval) / (end.Interval - start.Interval), 0, 1);
        t = easing.Evaluate(t);
        return true;
    }

    public sealed class Block
    {
        public float Interval;
        public Styles Styles = new();
    }
}

internal sealed class MixinDefinition
{
    public string Name = "";
    public List<(string, string)> Parameters = new();
    public string Body = "";
}
