using System.Collections.Generic;
using System.Text;

namespace Prism.UI {
	/// <summary>Resolves <c>var()</c> references to --* custom properties in a
	/// declaration value.</summary>
	internal static class VarSubstitution {
		/// <summary>Bound on nested var() resolution depth.</summary>
		const int MaxDepth = 32;

		/// <summary>Substitutes the var() references in <paramref name="text"/>; <paramref name="self"/> names the
		/// custom property being resolved, if any, so that it cannot reference itself. Returns null when the value is invalid.</summary>
		public static string? Substitute(string text, IReadOnlyDictionary<string, string>? custom, string? self)
			=> Substitute(text, custom, self is null ? null : new List<string> { self }, 0);

		/// <summary>Resolves one value's var() references. Returns null on a reference cycle,
		/// unbalanced parentheses, an unresolved reference without a fallback, or past the
		/// depth bound.</summary>
		static string? Substitute(string text, IReadOnlyDictionary<string, string>? custom, List<string>? visiting, int depth, Dictionary<string, string>? memo = null) {
			// A chain deeper than the bound invalidates the value even when it has no cycle.
			if (depth > MaxDepth) {
				return null;
			}
			// Fast path: no "var(" anywhere, so every value stays as authored.
			if (text.IndexOf("var(", System.StringComparison.OrdinalIgnoreCase) < 0) {
				return text;
			}
			var sb = new StringBuilder(text.Length + 16);
			int i = 0;
			int h = text.IndexOf("var(", System.StringComparison.OrdinalIgnoreCase);
			while (h >= 0) {
				sb.Append(text, i, h - i);
				int open = h + 4;
				// MatchingParen starts at the "(" of "var(", so parens nested inside the body are
				// balanced too.
				int close = MatchingParen(text, open - 1);
				if (close < 0) {
					return null;
				}
				string args = text.Substring(open, close - open);
				int comma = TopLevelComma(args);
				// In "var(--a, red, blue)" only the first comma splits, so the fallback is "red,
				// blue".
				string refName = (comma >= 0 ? args.Substring(0, comma) : args).Trim();
				string? fallback = comma >= 0 ? args.Substring(comma + 1).Trim() : null;
				if (!refName.StartsWith("--", System.StringComparison.Ordinal)) {
					// var() must name a custom property; anything else invalidates the value.
					return null;
				}
				string? resolved = null;
				// Memoised results are shared across sibling references once the first nested
				// resolution creates the table, so each custom property is expanded once.
				if (memo != null && memo.TryGetValue(refName, out var memoised)) {
					resolved = memoised;
				}
				else {
					// The name is only expanded when it is not already on the resolution stack;
					// otherwise it counts as a cycle below.
					if (custom != null && custom.TryGetValue(refName, out var referenced) && (visiting is null || !visiting.Contains(refName))) {
						(visiting ??= new List<string>()).Add(refName);
						var substituted = Substitute(referenced, custom, visiting, depth + 1, memo ??= new Dictionary<string, string>(System.StringComparer.Ordinal));
						// Popping after the call keeps visiting equal to the current chain, so a
						// name used twice in one value is not mistaken for a cycle.
						visiting.RemoveAt(visiting.Count - 1);
						if (substituted != null) {
							resolved = substituted;
							memo[refName] = substituted;
						}
					}
					else if (visiting != null && visiting.Contains(refName)) {
						// Reference cycle.
						return null;
					}
				}
				// An empty resolved value counts as unset, so the fallback is used in that case as
				// well.
				if (resolved is not { Length: > 0 }) {
					// Unset or invalid at computed value time: the second
					// argument stands in, and without one the whole value
					// is invalid.
					if (fallback is null) {
						return null;
					}
					// The fallback resolves under the same visiting chain and memo, so a cycle
					// inside it still invalidates the value.
					resolved = Substitute(fallback, custom, visiting, depth + 1, memo);
					if (resolved is null) {
						return null;
					}
				}
				sb.Append(resolved);
				// Capping the output at 65536 characters stops references that fan out, such as
				// --b: var(--a) var(--a), from growing without bound within the depth limit.
				if (sb.Length > 1 << 16) {
					return null; // runaway expansion guard
				}
				i = close + 1;
				h = text.IndexOf("var(", i, System.StringComparison.OrdinalIgnoreCase);
			}
			sb.Append(text, i, text.Length - i);
			return sb.ToString();
		}

		/// <summary>String-typed helper (parallel to <see cref="TopLevelComma"/>): returns the index of the
		/// paren closing the one at <paramref name="open"/>, or -1 when unbalanced.</summary>
		static int MatchingParen(string s, int open) {
			int depth = 0;
			for (int i = open; i < s.Length; i++) {
				if (s[i] == '(') {
					depth++;
				}
				else if (s[i] == ')') {
					if (--depth == 0) {
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>String-typed helper: index of the first comma at paren depth 0 inside
		/// a var() body, or -1.</summary>
		static int TopLevelComma(string s) {
			int depth = 0;
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '(') {
					depth++;
				}
				else if (s[i] == ')') {
					depth--;
				}
				else if (s[i] == ',' && depth == 0) {
					return i;
				}
			}
			return -1;
		}
	}
}
