/*
 * Reads and writes a tree of key/value text in which each node holds either one string value or a
 * braced list of child nodes. Parse runs a Tokenizer over the whole text, takes the first token as
 * the root key and hands it to ReadNode, which recursively reads either a value token or a
 * brace-delimited child list; text after the root node is not read. Serialize writes the same tree
 * back out with tab indentation and CRLF line endings. The escapes flag should match between
 * reading and writing, because it decides whether backslash sequences are decoded and encoded.
 */
using System.Text;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// Valve's text format for configuration files.
/// Example file appmanifest_233610.acf:
/// "AppState"
/// {
/// "appid"      "233610"
/// "name"       "Little Witch in the Woods"
/// "StateFlags" "4"
/// "UserConfig"
/// {
/// "language"   "english"
/// "BetaKey"    ""
/// }
/// }
/// </summary>
public sealed class KeyValues
{
	public KeyValues(string key, string? value = null)
	{
		Key = key;
		Value = value;
	}

	public string Key { get; }

	/// <summary>
	/// null means that this is a section rather than a value
	/// </summary>
	public string? Value { get; set; }

	/// <summary>
	/// Write emits children only when Value is null, so children added to a node that holds a value
	/// are not serialized.
	/// </summary>
	public List<KeyValues> Children { get; } = [];

	/// <summary>
	/// Not case sensitive.
	/// </summary>
	public KeyValues? this[string key]
		=> Children.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));

	public void Set(string key, string value)
	{
		// Only the first case-insensitive match is updated; later duplicates keep their old
		// values.
		if (this[key] is { } existing)
		{
			existing.Value = value;
			// Turning a section into a value drops its children, so the node stays a plain leaf.
			existing.Children.Clear();
		}
		else
		{
			Children.Add(new(key, value));
		}
	}

	public static KeyValues Load(string path, bool escapes)
		=> Parse(File.ReadAllText(path), escapes);

	public static KeyValues Parse(string text, bool escapes)
	{
		Tokenizer tokens = new(text, escapes);
		// Empty text, or text holding only whitespace, comments and conditionals, yields null
		// here.
		string key = tokens.Next() ?? throw new FormatException("The file is empty.");
		return ReadNode(key, tokens);
	}

	static KeyValues ReadNode(string key, Tokenizer tokens)
	{
		string? next = tokens.Next();
		if (next is null)
		{
			throw new FormatException($"\"{key}\" has no value.");
		}
		// Any token other than an opening brace, quoted or bare, becomes the node's value; for
		// example "appid" "233610" yields a leaf with Value 233610.
		if (!tokens.LastWasOpenBrace)
		{
			return new(key, next);
		}

		KeyValues section = new(key);
		while (true)
		{
			string? childKey = tokens.Next();
			if (childKey is null)
			{
				throw new FormatException($"\"{key}\" isn't closed.");
			}
			// The flag is checked rather than the token text, so a quoted "}" is still read as a
			// key.
			if (tokens.LastWasCloseBrace)
			{
				break;
			}
			section.Children.Add(ReadNode(childKey, tokens));
		}
		return section;
	}

	public string Serialize(bool escapes, string? header = null)
	{
		StringBuilder sb = new();
		if (header is not null)
		{
			sb.Append(header).Append("\r\n");
		}
		Write(sb, this, 0, escapes);
		return sb.ToString();
	}

	public void Save(string path, bool escapes, string? header = null)
		=> File.WriteAllText(path, Serialize(escapes, header));

	static void Write(StringBuilder sb, KeyValues node, int depth, bool escapes)
	{
		// At depth 1, the leaf appid 233610 is written as a tab, "appid", two tabs, "233610" and
		// CRLF.
		string indent = new('\t', depth);
		if (node.Value is not null)
		{
			sb.Append(indent).Append(Quote(node.Key, escapes))
				.Append("\t\t").Append(Quote(node.Value, escapes)).Append("\r\n");
		}
		else
		{
			sb.Append(indent).Append(Quote(node.Key, escapes)).Append("\r\n");
			sb.Append(indent).Append("{\r\n");
			foreach (KeyValues child in node.Children)
			{
				Write(sb, child, depth + 1, escapes);
			}
			sb.Append(indent).Append("}\r\n");
		}
	}

	/// <summary>
	/// With escapes, backslashes and quotes are escaped; without, quotes are dropped.
	/// </summary>
	static string Quote(string s, bool escapes)
		=> escapes ? "\"" + s.Replace(@"\", @"\\").Replace("\"", @"\""") + "\""
				   : "\"" + s.Replace("\"", "") + "\"";

	/// <summary>
	/// Both escaping behaviours in one.
	/// </summary>
	sealed class Tokenizer
	{
		readonly string _text;
		readonly bool _escapes;
		int _pos;

		public Tokenizer(string text, bool escapes)
		{
			_text = text;
			_escapes = escapes;
		}

		public bool LastWasOpenBrace { get; private set; }
		public bool LastWasCloseBrace { get; private set; }

		public string? Next()
		{
			// Both flags are reset on each call, so they describe only the token just returned.
			LastWasOpenBrace = LastWasCloseBrace = false;
			while (true)
			{
				SkipWhitespaceAndComments();
				if (_pos >= _text.Length)
				{
					return null;
				}
				char c = _text[_pos];
				if (c == '{')
				{
					_pos++;
					LastWasOpenBrace = true;
					return "{";
				}
				if (c == '}')
				{
					_pos++;
					LastWasCloseBrace = true;
					return "}";
				}
				if (c == '[')
				{
					// Conditional: [$WIN32] and the like, always skipped.
					int close = _text.IndexOf(']', _pos);
					// An unclosed '[' skips the rest of the text.
					_pos = close < 0 ? _text.Length : close + 1;
					continue;
				}
				return c == '"' ? ReadQuoted() : ReadBare();
			}
		}

		void SkipWhitespaceAndComments()
		{
			while (_pos < _text.Length)
			{
				if (char.IsWhiteSpace(_text[_pos]))
				{
					_pos++;
				}
				else if (_text[_pos] == '/' && _pos + 1 < _text.Length && _text[_pos + 1] == '/')
				{
					// The newline is left in place and is consumed as whitespace on the next pass.
					while (_pos < _text.Length && _text[_pos] != '\n')
					{
						_pos++;
					}
				}
				else
				{
					break;
				}
			}
		}

		string ReadQuoted()
		{
			StringBuilder sb = new();
			_pos++;
			while (_pos < _text.Length && _text[_pos] != '"')
			{
				char c = _text[_pos++];
				// \n and \t become a newline and a tab, and any other escaped character is kept as
				// itself, so \" gives a quote and \\ a backslash; a backslash at the very end is
				// appended as is.
				if (_escapes && c == '\\' && _pos < _text.Length)
				{
					char escaped = _text[_pos++];
					sb.Append(escaped switch
					{
						'n' => '\n',
						't' => '\t',
						_ => escaped,
					});
				}
				else
				{
					sb.Append(c);
				}
			}
			// Steps over the closing quote; in an unterminated string this moves _pos past the
			// end, which the later length checks treat as end of text.
			_pos++;
			return sb.ToString();
		}

		string ReadBare()
		{
			int start = _pos;
			// A bare token ends only at whitespace, a quote or a brace, so '[' and "//" inside it
			// are kept as part of the token.
			while (_pos < _text.Length && !char.IsWhiteSpace(_text[_pos]) && _text[_pos] is not ('"' or '{' or '}'))
			{
				_pos++;
			}
			return _text[start.._pos];
		}
	}
}
