using System.Globalization;

namespace Prism.UI;

/// <summary>
/// A cursor over stylesheet text: the position, the character under it and reads that move it on.
/// A copy is a saved position, so a caller can probe on a copy and keep the original.
/// </summary>
public struct Parse
{
	public Parse( string text, string fileName = "nofile", int pointer = 0 )
	{
		Text = text ?? "";
		FileName = fileName;
		Pointer = pointer;
	}

	public string Text { get; }
	public string FileName { get; }
	public int Pointer { get; set; }

	public readonly bool IsEnd => Pointer >= Text.Length;

	// '\0' at the end, so a caller may look at it without checking IsEnd first.
	public readonly char Current => IsEnd ? '\0' : Text[Pointer];

	// 1-based line of the pointer.
	public readonly int CurrentLine
	{
		get
		{
			var line = 1;
			var end = Math.Min( Pointer, Text.Length );
			for ( var i = 0; i < end; i++ )
			{
				if ( Text[i] == '\n' ) line++;
			}
			return line;
		}
	}

	public readonly string FileAndLine => $"[{FileName}:{CurrentLine}]";

	// A copy moved past whitespace, newlines and any of the extra characters.
	public readonly Parse SkipWhitespaceAndNewlines( string extra = null )
	{
		var p = this;
		while ( !p.IsEnd && (char.IsWhiteSpace( p.Current ) || (extra != null && extra.Contains( p.Current ))) )
		{
			p.Pointer++;
		}
		return p;
	}

	public readonly bool Is( string text, int offset = 0, bool ignoreCase = false )
	{
		var at = Pointer + offset;
		if ( at < 0 || at + text.Length > Text.Length ) return false;
		return string.Compare( Text, at, text, 0, text.Length,
			ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal ) == 0;
	}

	public readonly bool IsOneOf( string chars ) => !IsEnd && chars.Contains( Current );

	// Moves past the text when it is next.
	public bool TrySkip( string text, bool ignoreCase = false )
	{
		if ( !Is( text, 0, ignoreCase ) ) return false;
		Pointer += text.Length;
		return true;
	}

	// Reads up to (not over) the first of the characters, or to the end. With skipNested, a
	// character inside quotes or brackets doesn't stop the read.
	public string ReadUntilOrEnd( string chars, bool skipNested = false )
	{
		var start = Pointer;
		var depth = 0;
		var quote = '\0';
		while ( !IsEnd )
		{
			var c = Current;
			if ( skipNested )
			{
				if ( quote != 0 )
				{
					if ( c == quote ) quote = '\0';
					Pointer++;
					continue;
				}
				if ( c is '"' or '\'' ) { quote = c; Pointer++; continue; }
				if ( depth == 0 && chars.Contains( c ) ) break;
				if ( c is '(' or '[' ) depth++;
				else if ( c is ')' or ']' && depth > 0 ) depth--;
			}
			else if ( chars.Contains( c ) )
			{
				break;
			}
			Pointer++;
		}
		return Text[start..Pointer];
	}

	// Reads a word: up to whitespace or one of the stop characters. Brackets inside it are read
	// whole, so "cubic-bezier(0, 0, 1, 1)" is one word.
	public string ReadWord( string stop = null )
	{
		var start = Pointer;
		var depth = 0;
		while ( !IsEnd )
		{
			var c = Current;
			if ( depth == 0 && (char.IsWhiteSpace( c ) || (stop != null && stop.Contains( c ))) ) break;
			if ( c == '(' ) depth++;
			else if ( c == ')' && depth > 0 ) depth--;
			Pointer++;
		}
		return Text[start..Pointer];
	}

	// From an opening bracket (after any whitespace) to its matching close: returns what lies
	// between and moves past the close. Nested pairs and quoted text are read whole. Null, with
	// the pointer left where it was, when there is no opening bracket or it never closes.
	public string ReadInnerBrackets( char open, char close )
	{
		var p = SkipWhitespaceAndNewlines();
		if ( p.Current != open ) return null;
		var start = p.Pointer + 1;
		var depth = 0;
		var quote = '\0';
		for ( var i = p.Pointer; i < Text.Length; i++ )
		{
			var c = Text[i];
			if ( quote != 0 )
			{
				if ( c == quote ) quote = '\0';
			}
			else if ( c is '"' or '\'' && open != c )
			{
				quote = c;
			}
			else if ( c == open )
			{
				depth++;
			}
			else if ( c == close && --depth == 0 )
			{
				Pointer = i + 1;
				return Text[start..i];
			}
		}
		return null;
	}

	// A CSS time: a number with "s" or "ms", read as milliseconds, the unit transitions and
	// animations keep. Moves past it only when it reads one.
	public bool TryReadTime( out float milliseconds )
	{
		milliseconds = 0;
		var i = Pointer;
		if ( i < Text.Length && Text[i] is '+' or '-' ) i++;
		var digits = i;
		while ( i < Text.Length && (char.IsDigit( Text[i] ) || Text[i] == '.') ) i++;
		if ( i == digits ) return false;
		if ( !float.TryParse( Text.AsSpan( Pointer, i - Pointer ), NumberStyles.Float, CultureInfo.InvariantCulture, out var value ) )
			return false;
		float scale;
		if ( string.Compare( Text, i, "ms", 0, 2, StringComparison.OrdinalIgnoreCase ) == 0 )
		{
			scale = 1f;
			i += 2;
		}
		else if ( i < Text.Length && Text[i] is 's' or 'S' )
		{
			scale = 1000f;
			i++;
		}
		else
		{
			return false;
		}
		// "1sec" or "2ms3" are no times.
		if ( i < Text.Length && char.IsLetterOrDigit( Text[i] ) ) return false;
		milliseconds = value * scale;
		Pointer = i;
		return true;
	}
}
