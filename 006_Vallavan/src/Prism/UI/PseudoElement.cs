using System.Globalization;
using System.Text;

namespace Prism.UI;

/// <summary>
/// A generated pseudo element: runtime-owned text leaf. Its style is resolved from the owner's
/// <c>::before</c>/<c>::after</c> rules; its <c>content</c> value supplies the text. The element
/// name is <c>element</c>.
/// </summary>
public sealed class PseudoElement : Label
{
	internal PseudoElement(bool after)
	{
		IsAfter = after;
		ElementName = "element";
		PseudoClass = after ? UI.PseudoClass.After : UI.PseudoClass.Before;
	}

	public bool IsAfter { get; }

	/// <summary>Generated content is display furniture, not an interaction target.</summary>
	internal override bool IsAuxiliary => true;

	/// <summary>The owner panel the pseudo element furnishes.</summary>
	public Panel? Owner => Parent;

	internal PseudoClass Flag => IsAfter ? UI.PseudoClass.After : UI.PseudoClass.Before;

	protected override void OnComputedStyleChanged(bool layoutChanged)
	{
		// The text must be refreshed before the base handler so the Label's re-measure sees the
		// new content.
		RefreshContent();
		base.OnComputedStyleChanged(layoutChanged);
	}

	/// <summary>Recomputes the display text from the current <c>content</c> value.</summary>
	internal void RefreshContent()
		=> Text = EvaluateContent(ComputedStyle.GetString(StyleProperty.Content), Owner) ?? "";

	/// <summary>The interpretable subset: quoted strings, <c>attr()</c> values and
	/// open/close-quote renderings (as a straight double quote). Returns <c>null</c> for
	/// <c>none</c>/<c>normal</c> and for unsupported items (<c>counter()</c>, images) — the
	/// element then renders nothing rather than literal source text.</summary>
	internal static string? EvaluateContent(string? value, Panel? owner)
	{
		if (string.IsNullOrWhiteSpace(value)) return null;
		var v = value.Trim();
		if (v.Equals("none", StringComparison.OrdinalIgnoreCase)
			|| v.Equals("normal", StringComparison.OrdinalIgnoreCase)) return null;
		var sb = new StringBuilder();
		// Tokens are concatenated in order; any unsupported token discards the whole value, not
		// just itself.
		foreach (var tok in StyleParsing.SplitTopLevel(v, ' '))
		{
			// A quoted token must open and close with the same quote character.
			if (tok.Length >= 2 && (tok[0] == '"' || tok[0] == '\'') && tok[^1] == tok[0])
				sb.Append(Unescape(tok[1..^1]));
			else if (tok.StartsWith("attr(", StringComparison.OrdinalIgnoreCase) && tok.EndsWith(')'))
				sb.Append(owner?.GetAttribute(tok[5..^1].Trim()) ?? "");
			else if (tok == "open-quote" || tok == "close-quote")
				sb.Append('"');
			else if (tok == "no-open-quote" || tok == "no-close-quote")
				continue;
			else return null;   // counter() and anything else
		}
		return sb.ToString();
	}

	/// <summary>CSS escapes: backslash + hex (up to six digits, one optional terminating space
	/// consumed) and backslash + any other character as itself.</summary>
	private static string Unescape(string s)
	{
		if (!s.Contains('\\')) return s;
		var sb = new StringBuilder(s.Length);
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			// A trailing lone backslash is kept as a literal character.
			if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
			int j = i + 1;
			while (j < s.Length && j - i - 1 < 6 && Uri.IsHexDigit(s[j])) j++;
			if (j > i + 1)
			{
				// Hex escapes (\2764): the code point is clamped to the Unicode range and a
				// surrogate becomes U+FFFD instead of throwing.
				int code = int.Parse(s.AsSpan(i + 1, j - i - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				int clamped = Math.Clamp(code, 0, 0x10FFFF);
				sb.Append(char.ConvertFromUtf32(clamped is >= 0xD800 and <= 0xDFFF ? 0xFFFD : clamped));
				if (j < s.Length && s[j] == ' ') j++;   // the terminating space
				i = j - 1;
			}
			else { sb.Append(s[i + 1]); i++; }
		}
		return sb.ToString();
	}
}
