using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Prism.Diagnostics;

namespace Prism.UI;

public static class StyleSheetParser
{
	public static string GetPropertyFromAlias( string name )
	{
		return name switch
		{
			"background-image-tint" => "background-tint",  // for now this is the same
			"color" => "font-color",
				
			"inset-block-start" => "top",
			"inset-block-end" => "bottom",
				
			"inset-inline-start" => "left",
			"inset-inline-end" => "right",
				
			"margin-block-start" => "margin-top",
			"margin-block-end" => "margin-bottom",
				
			"margin-inline-start" => "margin-left",
			"margin-inline-end" => "margin-right",
				
			"padding-block-start" => "padding-top",
			"padding-block-end" => "padding-bottom",
				
			"padding-inline-start" => "padding-left",
			"padding-inline-end" => "padding-right",
				
			_ => name
		};
	}
	
	// nesting depth limit - rule bodies recurse, so a deeply nested sheet fails with a FormatException instead of overflowing the stack
	internal const int MaxNesting = 64;
	[ThreadStatic] static int t_nesting;
	// set once a rule uses an [attribute=value] selector part
	internal static volatile bool AttributeSelectorsSeen;
	// set once a ~ / + combinator is used
	internal static volatile bool SiblingSelectorsSeen;
	// set once a rule uses a position-based pseudo class (:nth-child, :nth-of-type, :first-of-type, ...)
	internal static volatile bool PositionalSelectorsSeen;

	internal const int MaxExpansions = 1000;     // mixin expansions per ParseSheet
	[ThreadStatic] static int t_expansions;
	internal const int MaxImports = 64;         // @import file count per ParseSheet
	[ThreadStatic] static int t_imports;
	internal const int MaxSelectorsPerSheet = 20000;
	[ThreadStatic] static int t_selectors;
	internal const int MaxSelectorNesting = 16;
	[ThreadStatic] static int t_selectorNesting;
	internal const int MaxCompounds = 32;               // simple-selector parts in one complex selector
	internal const int MaxSelectorText = 8192;         // characters in one nested selector's parent text
	internal const long MaxExpandedChars = 16L * 1024 * 1024;   // chars across @import files and @include expansions per ParseSheet
	[ThreadStatic] static long t_chars;
	
	public static StyleSheet ParseSheet( string content, string fileName = "none", Func<string, string> import = null, bool recover = true )
	{
		// Import depth starts fresh on every call, so a sheet parsed after an earlier failure
		// never inherits a stale depth from it.
		t_includeDepth = 0;
		// Every per-thread counter is saved and restored, so ParseSheet can be entered again on
		// the same thread (ex: from an import callback) without resetting the caps of the outer
		// parse.
		var previousRecover = t_recover;
		t_recover = recover;
		var nesting = t_nesting;
		var expansions = t_expansions;
		var imports = t_imports;
		var selectors = t_selectors;
		var chars = t_chars;
		t_nesting = 0;
		t_expansions = 0;
		t_imports = 0;
		t_selectors = 0;
		t_chars = 0;
		try
		{
			var sheet = new StyleSheet { FileName = fileName };
			ParseToSheet( content, fileName, sheet, import, recover );

			// @extend is resolved only after every import and nested rule has been read, so a rule
			// can extend one defined later in the sheet.
			ResolveExtends( sheet );

			return sheet;
		}
		finally
		{
			t_recover = previousRecover;
			t_nesting = nesting;
			t_expansions = expansions;
			t_imports = imports;
			t_selectors = selectors;
			t_chars = chars;
		}
	}

	static void EnterNesting( string where )
	{
		// Throws InsufficientExecutionStackException before the recursion gets near the stack's
		// end, even while t_nesting is still under the cap.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		if ( ++t_nesting > MaxNesting )
		{
			// The counter is undone before throwing because the caller's finally block only runs
			// once the increment has succeeded.
			t_nesting--;
			throw new FormatException( $"Nested deeper than {MaxNesting} levels {where}" );
		}
	}

	static void CountChars( long chars, string where )
	{
		// The count is kept per ParseSheet call, so many small imports or expansions add up toward
		// the same 16 MB cap.
		t_chars += chars;
		if ( t_chars > MaxExpandedChars )
			throw new FormatException(
				$"Style sheet expands to more than {MaxExpandedChars / (1024 * 1024)} MB of text {where}" );
	}
	
	// recover = false makes every recoverable error throw
	[ThreadStatic] static bool t_recover;
	// "media" rule in effect - StyleBlocks created under one are conditional
	[ThreadStatic] static MediaQuery t_media;

	static void Recoverable( StyleSheet sheet, string message )
	{
		// With recover = false the first recoverable error stops the whole parse with a
		// FormatException; otherwise it becomes a warning and parsing goes on.
		if ( !t_recover )
			throw new FormatException( message );
		sheet.Warnings.Add( message );
		Log.Warning( $"UI: {message}\n" );
	}

	static void ParseToSheet( string content, string fileName, StyleSheet sheet, Func<string, string> import, bool recover )
	{
		// Counts how many ParseToSheet calls are active, ParseSheet's own one included;
		// ParseImport refuses to go more than 10 deep.
		t_includeDepth += 1;
		// The raw text is counted before comments are removed, so comment-heavy imports count
		// toward the cap as well.
		CountChars( content.Length, fileName );
		
		sheet.FileNames.Add( fileName );
		
		// prepare content remove comments
		content = StripComments( content );

		// start parsing content - at top level, errors lose only the bad rule
		var p = new Parse( content, fileName );
		ParseRuleList( ref p, sheet, fileName, import, recover, false );
		
		// Not decremented on exception; ParseSheet sets it back to 0 on the next call.
		t_includeDepth -= 1;
	}
	
	static void ParseRuleList( ref Parse p, StyleSheet sheet, string fileName, Func<string, string> import, bool recover, bool untilBrace )
	{
		EnterNesting( p.FileAndLine );
		try
		{
			ParseRuleListBody( ref p, sheet, fileName, import, recover, untilBrace );
		}
		finally
		{
			t_nesting--;
		}
	}

	static void ParseRuleListBody( ref Parse p, StyleSheet sheet, string fileName, Func<string, string> import, bool recover, bool untilBrace )
	{
		while ( true )
		{
			p = p.SkipWhitespaceAndNewlines();

			if ( p.IsEnd )
			{
				// only a nested block runs out - the file ending inside it is an error, not a truncated sheet
				if ( untilBrace )
					throw new FormatException( "Unexpected end of block " + p.FileAndLine );
				return;
			}

			if ( untilBrace && p.Current == '}' )
			{
				p.Pointer++;
				return;
			}

			var statementStart = p.Pointer;
			// Remembers how many nodes existed so that a failed statement can drop everything it
			// added, nested blocks included.
			int nodesBefore = sheet.Nodes.Count;

			try
			{
				// The order matters: the specific at-rules are tried before the generic '@'
				// branch, which throws on any at-rule it does not know.
				if ( ParseVariable( ref p, sheet ) )
					continue;

				if ( ParseKeyframes( ref p, sheet ) )
					continue;

				if ( ParseMixinDefinition( ref p, sheet ) )
					continue;

				if ( ParseImport( ref p, sheet, fileName, import, recover ) )
					continue;

				if ( p.Is( "@include", 0, true ) )
				{
					// a whole-statement include at top level - same declaration as @include name;
					var include = p.ReadUntilOrEnd( ";", true );
					if ( p.Current == ';' )
						p.Pointer++;

					var content = ExpandInclude( include, null, sheet, p.FileAndLine );
					var body = new Parse( content, p.FileName );
					// The expanded body is read with no rule and no styles, so only nested rules
					// and variables in the mixin take effect; plain declarations become
					// "Declaration outside a rule" warnings.
					ParseBlockBody( ref body, sheet, null, null, false );
					continue;
				}

				// @media blocks anywhere in the sheet - selectors inside carry the query
				if ( p.Current == '@' )
				{
					ParseTopLevelAtRule( ref p, sheet, fileName, import, recover );
					continue;
				}

				// a rule at the sheet top level
				var selectors = p.ReadUntilOrEnd( "{;", false );
				// A ; before any { means a bare declaration at sheet level, which is an error
				// here.
				if ( p.IsEnd || p.Current != '{' )
					throw new FormatException( "Parse error, expected { after \"" + selectors.Trim() + "\" " + p.FileAndLine );

				ReadStyleBlock( ref p, selectors, sheet, null );
			}
			catch ( FormatException e ) when ( recover )
			{
				// one unterminated or bad rule loses its own block, not the rest of the sheet
				if ( sheet.Nodes.Count > nodesBefore )
					sheet.Nodes.RemoveRange( nodesBefore, sheet.Nodes.Count - nodesBefore );

				// Recovery scans again from the start of the statement rather than from where the
				// error happened, because the pointer may have stopped anywhere inside the broken
				// block.
				p.Pointer = SkipMalformedBlock( p.Text, statementStart );
				sheet.Warnings.Add( "skipping malformed rule: " + e.Message );
				Log.Warning( $"UI: skipping malformed rule in {fileName}: {e.Message}\n" );
			}
		}
	}

	// @media/@supports/@layer at the sheet top level - the {...} holds ordinary rules; unknown at-rules throw so the outer loop drops them
	static void ParseTopLevelAtRule( ref Parse p, StyleSheet sheet, string fileName, Func<string, string> import, bool recover )
	{
		var start = p.Pointer;
		p.Pointer++;  // @

		var name = p.ReadWord( " {;(" ).ToLowerInvariant();
		// true allows the prelude to span lines, ex: a long @media query written across lines.
		var prelude = p.ReadUntilOrEnd( "{;", true ).Trim();   // leaves the cursor on ; or {

		// statements without effect here
		if ( name is "charset" or "namespace" or "layer" && p.Current == ';' )
		{
			p.Pointer++;
			return;
		}

		if ( name == "media" && p.Current == '{' )
		{
			var query = MediaQuery.Parse( prelude ) ?? throw new FormatException( "Invalid @media \"" + prelude + "\" " + p.FileAndLine );

			p.Pointer++;
			var previous = t_media;
			// Nested @media blocks combine with the query already in effect; the outer one is
			// restored even if the inner block throws.
			t_media = MediaQuery.And( previous, query );
			try { ParseRuleList( ref p, sheet, fileName, import, recover, true ); }
			finally { t_media = previous; }
			return;
		}

		if ( name is "supports" or "layer" && p.Current == '{' )
		{
			// @supports advertises what this engine implements; an @layer block is read as plain rules
			if ( name == "layer" || Supports( prelude ) )
			{
				p.Pointer++;
				ParseRuleList( ref p, sheet, fileName, import, recover, true );
			}
			else
			{
				// skip the block - its content is CSS for some other implementation
				if ( p.ReadInnerBrackets( '{', '}' ) == null )
					throw new FormatException( "Unterminated @supports " + p.FileAndLine );
			}
			return;
		}

		// Rewinding to the @ makes SkipMalformedBlock skip the whole unknown at-rule, block
		// included.
		p.Pointer = start;
		throw new FormatException( $"Unsupported rule @{name} " + p.FileAndLine );
	}
	
	// CSS feature queries: (<declaration>), selector(...), not/and/or, (<condition>)
	internal static bool Supports( string condition ) => Supports( condition, 0 );
	
	static bool Supports( string condition, int depth )
	{
		RuntimeHelpers.EnsureSufficientExecutionStack();
		// nesting is native recursion - a query nested too deeply is simply not supported
		if ( depth > MaxNesting )
			return false;

		condition = condition.Trim();
		// "not " needs the trailing space; "not(" is not recognised here and ends up as
		// unsupported.
		if ( condition.StartsWith( "not ", StringComparison.OrdinalIgnoreCase ) )
			return !Supports( condition[4..], depth + 1 );

		// a top-level and/or list: all parts for `and`, any part for `or`
		if ( SplitCondition( condition, out var joiner ) is { Count: > 1 } parts )
		{
			return joiner == "and"
				? parts.All( c => Supports( c, depth + 1 ) )
				: parts.Any( c => Supports( c, depth + 1 ) );
		}

		// selector(<complex-selector-list>)
		if ( condition.StartsWith( "selector(", StringComparison.OrdinalIgnoreCase ) && condition.EndsWith( ')' ) )
		{
			try
			{
				var inner = condition[9..^1];
				// The check runs through the real selector parser, so it also counts as a selector
				// in the t_selectorNesting cap.
				return ParseSelectors( inner ) != null;
			}
			// not a valid selector list - the query is false, not an @supports parse error
			catch ( FormatException ) { return false; }
		}

		if ( condition.StartsWith( '(' ) && condition.EndsWith( ')' ) )
		{
			var inner = condition[1..^1].Trim();

			// <declaration> - supported when the property is known and the value parses
			var colon = inner.IndexOf( ':' );
			// A colon inside a nested "(...)" is not a declaration, so "((a: b))" recurses
			// instead.
			if ( colon > 0 && !inner.StartsWith( '(' ) )
				return new Styles().Set( inner[..colon].Trim(), inner[(colon + 1)..].Trim() );

			// a bare condition in parentheses
			return Supports( inner, depth + 1 );
		}

		return false;
	}

	// top-level `and` / `or` tokens, ignoring their case - ( ) are counted so one inside a declaration's value isn't treated as an operator
	static List<string> SplitCondition( string s, out string op )
	{
		var parts = new List<string>();
		op = null;
		int depth = 0, start = 0;

		for ( int i = 0; i < s.Length; i++ )
		{
			if ( s[i] == '(' ) depth++;
			else if ( s[i] == ')' ) depth--;
			else if ( depth == 0 && char.IsWhiteSpace( s[i] ) )
			{
				foreach ( var candidate in new[] { "and", "or" } )
				{
					if ( string.Compare( s, i + 1, candidate, 0, candidate.Length, StringComparison.OrdinalIgnoreCase ) == 0
						&& i + 1 + candidate.Length < s.Length && char.IsWhiteSpace( s[i + 1 + candidate.Length] ) )
					{
						parts.Add( s[start..i].Trim() );
						op = candidate;
						// Skips past the keyword; the for loop's i++ then moves past the space
						// that follows it.
						i += candidate.Length;
						start = i + 1;
						break;
					}
				}
			}
		}

		parts.Add( s[start..].Trim() );
		return parts;
	}

	// skip past where the broken statement started - balanced braces or a ; before any brace end it; quoted text is skipped
	static int SkipMalformedBlock( string text, int start )
	{
		var i = start;
		// first the statement's own end - ; or the block brace, whichever comes first
		char q = '\0';
		// Quotes are tracked so that a ; or { inside a string does not end the skip early; a quote
		// left open runs to the end of the text.
		while ( i < text.Length )
		{
			var c = text[i];
			if ( q != 0 )
			{
				if ( c == q )
					q = '\0';
			}
			else if ( c is '"' or '\'' )
				q = c;
			else if ( c == ';' )
				return i + 1;
			else if ( c == '{' )
				break;
			i++;
		}
		// No ; and no { before the end - the rest of the text is dropped.
		if ( i >= text.Length )
			return text.Length;

		var depth = 0;
		q = '\0';
		for ( ; i < text.Length; i++ )
		{
			var c = text[i];
			if ( q != 0 )
			{
				if ( c == q )
					q = '\0';
			}
			else if ( c is '"' or '\'' )
				q = c;
			else if ( c == '{' )
				depth++;
			else if ( c == '}' && --depth == 0 )
				return i + 1;
		}
		return text.Length;
	}
	
	static bool ParseVariable( ref Parse p, StyleSheet sheet )
	{
		if ( p.Current != '$' )
			return false;

		var name = p.ReadUntilOrEnd( ":" ).Trim();
		// Without a colon the whole rest of the text was consumed as the name.
		if (p.IsEnd ) throw new FormatException( "Expected : after " + name + " " + p.FileAndLine);

		p.Pointer++;
		
		// variables can span newlines
		var value = p.ReadUntilOrEnd( ";", true ).Trim();
		if ( p.Current == ';' )
			p.Pointer++;

		// `!default` - only sets the variable when it has no value yet
		var tentative = value.EndsWith( "!default", StringComparison.OrdinalIgnoreCase );
		// The flag is matched case-insensitively and cut by its length (8 characters) before the
		// value is stored.
		if ( tentative )
			value = value[..^8].Trim();

		sheet.SetVariable( name, value, tentative );
		return true;
	}

	// @import "a.css", "b.scss";
	static bool ParseImport( ref Parse p, StyleSheet sheet, string fileName, Func<string, string> import, bool recover )
	{
		if ( !p.Is( "@import", 0, true ) )
			return false;

		p.Pointer += "@import".Length;
		var names = p.ReadUntilOrEnd( ";" );
		if ( p.Current == ';' )
			p.Pointer++;

		if ( t_includeDepth > 10 )
			throw new FormatException( "Possible infinite @import loop " + p.FileAndLine );

		// one @import naming many files counts as that many imports
		if ( (t_imports += names.Split( ',' ).Length) > MaxImports )
			throw new FormatException( $"More than {MaxImports} @imports {p.FileAndLine}" );
		
		// Backslashes are turned into '/' so that the joined paths below always use forward
		// slashes.
		var directory = Path.GetDirectoryName( fileName )?.Replace( '\\', '/' ) ?? "";
		foreach ( var file in names.Split( ',', StringSplitOptions.RemoveEmptyEntries ) )
		{
			var name = file.Trim( ' ', '"', '\'', '\t', '\r', '\n' );
			if ( name.StartsWith( "./", StringComparison.Ordinal ) )
				name = name[2..];

			// a ../ import resolves against the directory above
			var imported = directory;
			// Each leading ../ climbs one directory; climbing above the root leaves an empty
			// directory.
			while ( name.StartsWith( "../", StringComparison.Ordinal ) )
			{
				imported = Path.GetDirectoryName( imported )?.Replace( '\\', '/' ) ?? "";
				name = name[3..];
			}

			// a Sass partial by name alone, as Sass writes imports: @import "engine" -> _engine.scss
			if ( !Path.HasExtension( name ) )
			{
				var leaf = Path.GetFileName( name );
				var folder = Path.GetDirectoryName( name )?.Replace( '\\', '/' ) ?? "";
				name = (folder.Length > 0 ? folder + "/" : "") + "_" + leaf + ".scss";
			}

			var fileAndName = imported.Length > 0 ? imported + "/" + name : name;
			// The path relative to the importing file is tried first, then the name as written;
			// the name that resolved becomes the file name for errors and nested imports.
			var result = import?.Invoke( fileAndName );
			if ( result == null )
			{
				// fall back to the name as written
				var relative = import?.Invoke( name );
				if ( relative != null )
				{
					result = relative;
					fileAndName = name;
				}
			}

			if ( result == null )
				throw new FormatException( "Missing import " + name + " " + p.FileAndLine );

			// Imported rules go into the same sheet and share its variables, mixins and load
			// order.
			ParseToSheet( result, fileAndName, sheet, import, recover );
		}

		return true;
	}
	
	static bool ParseKeyframes( ref Parse p,  StyleSheet sheet )
	{
		if ( !p.TrySkip( "@keyframes", true ) )
			return false;

			
		p = p.SkipWhitespaceAndNewlines();
		var keyFrames = new KeyFrames();
		keyFrames.Name = p.ReadWord( " {" ).Trim();
		if ( string.IsNullOrWhiteSpace( keyFrames.Name ) )
			throw new FormatException( "Expected name after @keyframes " + p.FileAndLine );

		p = p.SkipWhitespaceAndNewlines();
		if ( !p.TrySkip( "{", false ) ) 
			throw new FormatException( "Expected { " + p.FileAndLine );
				
		while ( true )
		{
			p = p.SkipWhitespaceAndNewlines();
			if ( p.IsEnd )
				throw new FormatException( "Expected } " + p.FileAndLine );
			
			if ( p.Current == '}' )
			{
				// end of animation
				p.Pointer++;
				break;
			}
			
			// all the steps - "from" and "to" are accepted keywords (https://www.w3.org/TR/css-animations-1/#keyframes-rule-syntax)
			// from = 0%, to = 100%, and comma groups share one block
			var intervals = new List<float>();
			// Each selector in a list such as "0%, 50%" gets its own block, and all of them share
			// one Styles instance.
			foreach ( var part in p.ReadUntilOrEnd( "{" ).Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries ) )
			{
				var keyword = part.ToLowerInvariant();
				if ( keyword == "from" )
					intervals.Add( 0 );
				else if ( keyword == "to" )
					intervals.Add( 1 );
				else
				{
					var stop = Length.Parse( keyword );
					if ( stop == null || stop.Value.Unit != LengthUnit.Percentage )
						throw new FormatException( "Expected % in @keyframes " + keyFrames.Name + " " + p.FileAndLine );

					// The percentage is stored as a fraction, ex: 25% -> 0.25, matching from = 0
					// and to = 1.
					intervals.Add( stop.Value.Value / 100f );
				}
			}

			var content = p.ReadInnerBrackets( '{', '}' );
			if ( content == null )
				throw new FormatException( "Unterminated keyframe block " + p.FileAndLine );

			var styles = new Styles();
					
			// read all the animations and convert to styles
			foreach ( var decl in StyleParsing.SplitTopLevel( content , [';']) )
			{
				// Text without a colon, or starting with one, is skipped silently here; it is not
				// reported as a warning.
				if ( decl.IndexOf( ':' ) <= 0 )
					continue;

				ParseDeclaration( sheet, styles, decl.Trim(), p.FileAndLine );
			}

			foreach ( var interval in intervals )
				keyFrames.Blocks.Add( new KeyFrames.Block { Interval = interval, Styles = styles } );
		}

		// Blocks are ordered by their position in time, whatever order they were written in; a
		// name defined twice keeps only the later one.
		keyFrames.Blocks.Sort( (a, b ) => a.Interval.CompareTo( b.Interval ) );
		sheet.KeyFrames[keyFrames.Name] = keyFrames;
		
		return true;
	}
	
	static bool ParseMixinDefinition( ref Parse p,  StyleSheet  sheet )
	{
		if ( !p.TrySkip( "@mixin", true ) )
			return false;

		p = p.SkipWhitespaceAndNewlines();
		var definition = new MixinDefinition
		{
			// @mixin modal($background-color) { }
			Name = p.ReadUntilOrEnd( "({ \t\r\n" ).Trim()
		};
				
		p = p.SkipWhitespaceAndNewlines();
		if ( p.Current == '(' )
		{
			// A parameter written "$name: value" gets that value as its default; one without a
			// default stays null, and an include that leaves it out throws.
			foreach ( var param in StyleParsing.SplitTopLevel( p.ReadInnerBrackets( '(', ')' ) ?? "", [','] ) )
			{
				var colon = param.IndexOf( ':' );
				definition.Parameters.Add( colon > 0
					? (param[..colon].Trim(), param[(colon + 1)..].Trim())
					: (param.Trim(), null) );
			}

			p = p.SkipWhitespaceAndNewlines();
		}
				
		if ( p.Current != '{' )
			throw new FormatException( "Expected { after @mixin " + definition.Name + " " + p.FileAndLine );

		// The body is stored as raw text and only parsed when it is included, so an error inside
		// it shows up at the include.
		definition.Body = p.ReadInnerBrackets( '{', '}' ) ?? throw new FormatException( "Unterminated @mixin " + p.FileAndLine );
		sheet.Mixins[definition.Name] = definition;
		
		return true;
	}

	[ThreadStatic] static int t_includeDepth;

	// @include name(arguments) - the mixin's body with its parameters replaced and @content filled in
	static string ExpandInclude( string statement, string contentBlock, StyleSheet sheet, string fileAndLine )
	{
		var inner = statement.Trim();
		// the leading @include keyword is not part of the name
		if ( inner.StartsWith( "@include", StringComparison.OrdinalIgnoreCase ) )
			inner = inner[8..].Trim();

		var parenthesis = inner.IndexOf( '(' );
		// "@include name" with no parentheses takes the whole rest as the name, trailing text
		// included.
		var name = parenthesis >= 0 ? inner[..parenthesis].Trim() : inner;

		var arguments = new List<string>();
		if ( parenthesis >= 0 )
		{
			// The last ) closes the argument list, so nested parentheses inside arguments stay in
			// one piece.
			var close = inner.LastIndexOf( ')' );
			if ( close > parenthesis )
				arguments = StyleParsing.SplitTopLevel( inner[(parenthesis + 1)..close], [','] );
		}

		if ( !sheet.Mixins.TryGetValue( name, out var mixin ) )
			throw new FormatException( "Unknown mixin '" + name + "' " + fileAndLine );

		// a mixin can include itself - cap the expansions
		if ( ++t_expansions > MaxExpansions )
			throw new FormatException( $"More than {MaxExpansions} @include expansions {fileAndLine}" );
		
		var result = mixin.Body;
		var replacements = new Dictionary<string, string>();
		for ( var index = 0; index < mixin.Parameters.Count; index++ )
		{
			var (parameter, optionalDefault) = mixin.Parameters[index];
			// Arguments are matched by position; extra arguments beyond the parameters are
			// ignored.
			var value = index < arguments.Count ? arguments[index] : optionalDefault;
			if ( value == null )
				throw new FormatException( $"Missing argument {parameter} for mixin '{name}' {fileAndLine}" );

			// Argument values have their variables replaced at the include site, before they go
			// into the body.
			replacements.TryAdd( parameter, sheet.ReplaceVariables( value ) );
		}

		// whole variable names only, read as the sheet reads them, so a parameter that is a prefix
		// of another name ($modal-background in $modal-background-color) leaves that name alone
		result = StyleSheet.VariableRegex().Replace( result, m => replacements.TryGetValue( m.Value, out var value ) ? value : m.Value );

		if ( contentBlock != null )
			result = result.Replace( "@content;", contentBlock, StringComparison.Ordinal ).Replace( "@content", contentBlock, StringComparison.Ordinal );

		// Each expansion counts its full size, so a mixin repeating another mixin's output runs
		// into the 16 MB cap.
		CountChars( result.Length, fileAndLine );
		return result;
	}
	
	static void ReadStyleBlock( ref Parse p, string selectors, StyleSheet sheet, StyleBlock parent )
	{
		EnterNesting( p.FileAndLine );
		try
		{
			ReadStyleBlockBody( ref p, selectors, sheet, parent );
		}
		finally
		{
			t_nesting--;
		}
	}

	static void ReadStyleBlockBody( ref Parse p, string selectors, StyleSheet sheet, StyleBlock parent )
	{
		// this is only called if we've already found the starting bracket, so this becomes cheaper
		if ( p.Current != '{' )
			throw new FormatException( "Block doesn't start with { " + p.FileAndLine );
		p.Pointer++;

		var sheetSelectorsBefore = t_selectors;
		// a nested ruleset fans out into (this group) x (parent's group) - estimate that product so the per-sheet cap
		// is checked before the selectors are parsed
		long fanOut = (long)StyleParsing.SplitTopLevel( selectors, [','] ).Count * Math.Max( 1, parent?.Selectors.Length ?? 1 );
		if ( sheetSelectorsBefore + fanOut > MaxSelectorsPerSheet )
			throw new FormatException( $"More than {MaxSelectorsPerSheet} selectors in one sheet {p.FileAndLine}" );

		// The block keeps the @media query in effect at this moment, including queries from
		// enclosing blocks.
		var node = new StyleBlock { FileName = p.FileName, FileLine = p.CurrentLine, Media = t_media };
		node.SetSelector( selectors.Trim(), parent );
		if ( (t_selectors += node.Selectors.Length) > MaxSelectorsPerSheet )
			throw new FormatException( $"More than {MaxSelectorsPerSheet} selectors in one sheet {p.FileAndLine}" );
		// Load order is taken before the body is parsed, so a parent rule sorts before the rules
		// nested in it.
		node.LoadOrder = sheet.NextLoadOrder++;

		ParseBlockBody( ref p, sheet, node, node.Styles, true );

		// empty blocks are not added to the sheet
		if ( !node.IsEmpty )
			sheet.Nodes.Add( node );
	}

	static void ParseBlockBody( ref Parse p, StyleSheet sheet, StyleBlock node, Styles styles, bool untilBrace )
	{
		while ( true )
		{
			// The extra ";" skips empty statements, ex: ";;" between declarations.
			p = p.SkipWhitespaceAndNewlines( ";" );

			if ( p.IsEnd )
			{
				if ( untilBrace )
					throw new FormatException( "Unexpected end of block " + p.FileAndLine );

				return;
			}

			if ( p.Current == '}' )
			{
				if ( !untilBrace )
					throw new FormatException( "Unexpected } " + p.FileAndLine );

				p.Pointer++;
				return;
			}

			// ex:
			// $background-color: blue;
			if ( p.Current == '$' )
			{
				ParseVariable( ref p, sheet );
				continue;
			}

			var statementStart = p.Pointer;
			var statement = ReadStatement( ref p );
			if ( p.Current == '{' )
			{
				// a nested rule: .a { .b { } }, an @include with a content block, or a nested at-rule
				var prelude0 = statement.Trim();
				// Saved so that a failure inside a nested block can restore the nodes and skip
				// forward from its opening brace.
				int nodesBefore = sheet.Nodes.Count, pointerBefore = p.Pointer;
				try
				{
					if ( prelude0.StartsWith( "@include", StringComparison.OrdinalIgnoreCase ) )
					{
						var content = p.ReadInnerBrackets( '{', '}') ?? throw new FormatException( "Unterminated @include block " + p.FileAndLine );
						var expanded = ExpandInclude( prelude0, content, sheet, p.FileAndLine );
						var body = new Parse( expanded, p.FileName );
						// An expanded mixin counts as one nesting level, so a mixin that keeps
						// including itself also hits MaxNesting.
						EnterNesting( p.FileAndLine );
						try { ParseBlockBody( ref body, sheet, node, styles, false ); }
						finally { t_nesting--; }
						continue;
					}

					// @rules are not selectors here
					if ( prelude0.StartsWith( '@' ) )
					{
						ReadNestedAtRule( ref p, prelude0, sheet, node, styles );
						continue;
					}

					ReadStyleBlock( ref p, statement, sheet, node );
				}
				catch ( FormatException e ) when ( t_recover )
				{
					// one malformed nested rule loses its own block only
					if ( sheet.Nodes.Count > nodesBefore )
						sheet.Nodes.RemoveRange( nodesBefore, sheet.Nodes.Count - nodesBefore );

					// skip past the nested braces from where the block started
					var scan = p; scan.Pointer = pointerBefore;
					if ( scan.ReadInnerBrackets( '{', '}' ) == null )
						throw;   // scanning ran off the end - the enclosing loop's own recovery
					p.Pointer = scan.Pointer;

					sheet.Warnings.Add( "skipping nested rule \"" + prelude0 + "\": " + e.Message );
					Log.Warning( $"UI: skipping nested rule \"{prelude0}\" in {p.FileName}: {e.Message}\n" );
				}

				continue;
			}

			if ( p.Current == ';' || p.IsEnd || p.Current == '}' )
			{
				if ( p.Current == ';' )
					p.Pointer+= 1;

				var prop = statement.Trim();
				if ( prop.Length == 0 )
					continue;

				if ( prop.StartsWith( "@include", StringComparison.OrdinalIgnoreCase ) )
				{
					// @include name; - the mixin's body is read as declarations of this block
					string content;
					Parse body;
					try { content = ExpandInclude( prop, null, sheet, p.FileAndLine ); }
					catch ( FormatException e ) when ( t_recover ) { Recoverable( sheet, e.Message ); continue; }
					body = new Parse( content, p.FileName );
					
					// Failing here counts as a warning, but the nesting is only undone when
					// EnterNesting has actually succeeded.
					try { EnterNesting( p.FileAndLine ); }
					catch ( FormatException e ) when ( t_recover ) { Recoverable( sheet, e.Message ); continue; }
					try { ParseBlockBody( ref body, sheet, node, styles, false ); }
					finally { t_nesting--; }
					
					continue;
				}

				// @extend selector - this block's selectors are added to the rules with that selector once the whole sheet is parsed
				if ( prop.StartsWith( "@extend", StringComparison.OrdinalIgnoreCase ) )
				{
					if ( node == null )
						Recoverable( sheet, "@extend outside a rule " + p.FileAndLine );
					else
						node.Extends.Add( prop[7..].Trim().TrimEnd( ';' ).Replace( "!optional", "", StringComparison.OrdinalIgnoreCase ).Trim() );
				}
				else if ( styles == null )
					Recoverable( sheet, "Declaration outside a rule: " + prop + " " + p.FileAndLine );
				else
					ParseDeclaration( sheet, styles, prop, p.FileAndLine );
			}
			else
			{
				// guards a loop that makes no progress
				if ( p.Pointer == statementStart )
					p.Pointer+= 1;
			}
		}
	}

	// one declaration, applied to the rule or reported (recoverable)
	static void ParseDeclaration( StyleSheet sheet, Styles styles, string decl, string fileAndLine )
	{
		var colon = decl.IndexOf( ':' );
		if ( colon <= 0 )
		{
			Recoverable( sheet, "Expected property: value, got \"" + decl + "\" " + fileAndLine );
			return;
		}

		var property = decl[..colon].Trim();
		string value;
		try
		{
			// A variable that cannot be replaced loses only this declaration.
			value = sheet.ReplaceVariables( decl[(colon + 1)..].Trim() );
		}
		catch ( FormatException e )
		{
			Recoverable( sheet, $"{e.Message} in \"{decl}\" {fileAndLine}" );
			return;
		}

		if ( styles.Set( property, value ) )
			return;

		// unknown properties and invalid values are both reported
		Recoverable( sheet,
			Styles.IsKnownProperty( property )
				? $"Invalid value for {property}: {value} {fileAndLine}"
				: $"Unknown property {property}: {value} {fileAndLine}" );
	}

	// @media / @supports / @layer nested in a rule - its block applies to the enclosing rule's selectors (&)
	static void ReadNestedAtRule( ref Parse p, string prelude, StyleSheet sheet, StyleBlock node, Styles styles )
	{
		var name = prelude.Split( [' ', '\t', '('] )[0].ToLowerInvariant();
		// The name keeps its @, and rest is whatever follows it, ex: "@media (min-width: 600px)"
		// gives "(min-width: 600px)".
		var rest = prelude[name.Length..].Trim();

		if ( node == null || name is not ("@media" or "@supports" or "@layer") )
			throw new FormatException( "Unsupported rule " + name + " " + p.FileAndLine );

		if ( name == "@supports" && !Supports( rest ) )
		{
			if ( p.ReadInnerBrackets( '{', '}' ) == null )
				throw new FormatException( "Unterminated " + name + " " + p.FileAndLine );

			return;
		}

		var previous = t_media;
		if ( name == "@media" )
			t_media = MediaQuery.And( previous, MediaQuery.Parse( rest ) ?? throw new FormatException( "Invalid @media \"" + rest + "\" " + p.FileAndLine ) );
		try
		{
			// The block is read as a rule with selector "&", so its declarations apply to the
			// enclosing rule's selectors under the query.
			ReadStyleBlock( ref p, "&", sheet, node );
		}
		finally
		{
			t_media = previous;
		}
	}

	// read either a statement or a block
	static string ReadStatement( ref Parse p )
	{
		var start = p.Pointer;
		int depth = 0;
		char quote = '\0';
		while ( !p.IsEnd )
		{
			var c = p.Current;
			if ( quote != 0 )
			{
				if ( c == quote )
					quote = '\0';
			}
			else if ( c is '"' or '\'' )
				quote = c;
			else if ( c == '(' )
				depth++;
			else if ( c == ')' )
				depth--;
			else if ( depth == 0 && c is ';' or '{' or '}' )
				break;

			p.Pointer++;
		}

		return p.Text[start..p.Pointer];
	}

	// removes /* */ and // comments outside quotes - a // right after a ':' in a value (url(http://...)) is kept
	public static string StripComments( string v )
	{
		if ( string.IsNullOrEmpty( v ) ) return v;
		var sb = new StringBuilder( v.Length );
		int i = 0;
		char q = '\0';
		bool colon = false;
		while ( i < v.Length )
		{
			char ch = v[i];
			if ( q != 0 )
			{
				sb.Append( ch );
				if ( ch == q ) q = '\0';
				i++;
				continue;
			}
			if ( ch == '"' || ch == '\'' ) { q = ch; sb.Append( ch ); i++; continue; }
			if ( ch == '/' && i + 1 < v.Length && v[i + 1] == '*' )
			{
				int end = v.IndexOf( "*/", i + 2, StringComparison.Ordinal );
				if ( end < 0 ) throw new FormatException( "Unterminated multiline comment" );
				i = end + 2;
				continue;
			}
			if ( ch == '/' && i + 1 < v.Length && v[i + 1] == '/' && !(colon && i > 0 && v[i - 1] == ':') )
			{
				while ( i < v.Length && v[i] != '\n' ) i++;
				continue;
			}
			if ( ch == ':' ) colon = true;
			else if ( ch is '\n' or ';' or '{' or '}' ) colon = false;
			sb.Append( ch );
			i++;
		}
		return sb.ToString();
	}
	
	public static List<StyleSelector> ParseSelectors( string ruleString, StyleBlock parent = null )
	{
		// :is() / :not() / :where() recurse through here - cap the depth
		RuntimeHelpers.EnsureSufficientExecutionStack();
		// Depth is per thread and covers :is(), :not(), :where() and selector() inside @supports.
		if ( ++t_selectorNesting > MaxSelectorNesting )
		{
			t_selectorNesting--;
			throw new FormatException( $"Selector nested deeper than {MaxSelectorNesting} levels \"{( ruleString.Length > 60 ? ruleString[..60] + "..." : ruleString )}\"" );
		}
		try
		{
			return ParseSelectorList( ruleString, parent );
		}
		finally
		{
			t_selectorNesting--;
		}
	}

	static List<StyleSelector> ParseSelectorList( string ruleString, StyleBlock parent )
	{
		var rules = new List<StyleSelector>();
		// selector lists separated by comma ","
		foreach ( var it in StyleParsing.SplitTopLevel( ruleString, new[] { ',' } ) )
		{
			var trimmed = it.Trim();

			// & glued to a name (&-suffix, &name) or & after the start is replaced by each parent selector's text
			var containsParentFirst = trimmed.Length > 1 && trimmed[0] == '&' && ( char.IsLetterOrDigit( trimmed[1] ) || trimmed[1] is '-' or '_');

			// A leading & followed by punctuation, ex: "&:hover", is handled in
			// ParseSingleSelector through AnyOf; only & glued to a name or appearing later is
			// replaced by text, once per parent selector.
			if ( parent != null && ( containsParentFirst || trimmed.IndexOf( '&', 1 ) > 0 ) )
			{
				foreach ( var parentSelector in parent.Selectors )
				{
					var sel = ParseSelector( trimmed.Replace( "&", parentSelector.AsString, StringComparison.Ordinal ) );
					// One invalid part makes the whole list invalid, and the list returns null.
					if ( sel == null )
						return null;
					rules.Add( sel );
				}
				continue;
			}

			// single ruleset selector, may be root selector
			var rule = ParseSelector( trimmed, parent );
			if ( rule == null )
				return null;
			rules.Add( rule );
		}

		return rules;
	}
	
	static void ResolveExtends( StyleSheet sheet )
	{
		// Iterates over a copy of the nodes; only Selectors is replaced, so extends added to one
		// node are seen when later nodes are checked.
		foreach ( var node in sheet.Nodes.ToArray() )
		{
			foreach ( var target in node.Extends )
			{
				var matched = false;
				foreach ( var other in sheet.Nodes )
				{
					if ( other == node )
						continue;

					// The target must match the whole text of one selector, ignoring case; a
					// selector that merely contains it does not count.
					if ( other.Selectors.Any( s => s.AsString.Equals( target, StringComparison.OrdinalIgnoreCase ) ) )
					{
						matched = true;
						var selectors = new List<StyleSelector>( other.Selectors );
						foreach ( var extension in node.Selectors )
						{
							var rule = ParseSelector( extension.AsString );
							if ( rule != null )
							{
								// The copy is finalized against the extended rule, so it picks up
								// that rule's styles and position.
								rule.Finalize( other );
								selectors.Add( rule );
							}
						}

						other.Selectors = selectors.ToArray();
					}
				}

				if ( !matched )
					// a referenced-but-absent selector is a recoverable error
					Recoverable( sheet, $"@extend: no rule \"{target}\" to extend [{node.FileName}:{node.FileLine}]" );
			}
		}
	}
	
	// ex: root > .header.bg:hover #idd [contains=false] [contains=''] [ ends-with|='en-us' ] .label:disable
	public static StyleSelector ParseSelector( string ruleString, StyleBlock parent = null )
	{
		var p = new Parse( ruleString, "nofile" );
		StyleSelector parentSelector = null;
		var complete = 0;
		
		// each part of the selector - . # >
		while ( true )
		{
			p = p.SkipWhitespaceAndNewlines();
			if ( p.IsEnd )
				break;

			// Caps the number of compound parts, so a long chain of descendants fails early.
			if ( ++complete > MaxCompounds )
				throw new FormatException( $"Selector with more than {MaxCompounds} compound parts" );

			// Combinators: > child, + immediately-next sibling, ~ later sibling - the part on the left becomes the parent
			var isImmediate = false;
			var isAdjacent = false;
			var isSibling = false;
			if ( p.Current == '>' )
			{
				p.Pointer++;
				p = p.SkipWhitespaceAndNewlines();
				isImmediate = true;
			}
			else if ( p.Current == '+' )
			{
				p.Pointer++;
				p = p.SkipWhitespaceAndNewlines();
				isAdjacent = true;
				SiblingSelectorsSeen = true;
			}
			else if ( p.Current == '~' )
			{
				p.Pointer++;
				p = p.SkipWhitespaceAndNewlines();
				isSibling = true;
				SiblingSelectorsSeen = true;
			}

			// one compound: element.class#id:pseudo[attr] - whitespace or a combinator outside brackets and quotes ends it
			var current = ReadCompound( ref p );
			if ( current.Length == 0 )
				throw new FormatException( "Expected a selector after a combinator in \"" + ruleString + "\"" );

			var result2 = ParseSingleSelector( current, parent );
			if ( result2 == null )
				return null;

			// each part becomes descendant of the part before it, ex: root > .header.bg:hover
			result2.Parent = parentSelector;
			if ( parentSelector != null )
				result2.DescendantOf = null;

			// child > / adjacent + / general sibling ~ of the part before
			result2.ImmediateParent = isImmediate || result2.ImmediateParent; 
			result2.AdjacentSibling = isAdjacent;
			result2.GeneralSibling = isSibling;
			parentSelector = result2;
		}

		// the last part becomes the final selector for this group
		if ( parentSelector != null )
		{
			parentSelector.AsString = ruleString.Trim();
			if ( parent != null )
			{
				// the selector text is prefixed with the parent's selectors - several of them are grouped in :is()
				var group = parent.Selectors.Length == 1 ? parent.Selectors[0].AsString : ":is(" + string.Join( ", ", parent.Selectors.Select( x => x.AsString ) ) +")";
				
				// Checking the length stops text from growing without bound when rules are nested
				// deeply.
				if ( group.Length > MaxSelectorText )
					throw new FormatException( $"Nested selector text longer than {MaxSelectorText} characters" );
				
				// "&-x" is glued to the parent text with no space; any other nested selector gets
				// a space, the descendant form.
				parentSelector.AsString = parentSelector.AsString.StartsWith( '&')
					? group + parentSelector.AsString[1..]
					: group + " " + parentSelector.AsString;
			}
		}

		return parentSelector;
	}

	// reads one chain part: everything up to whitespace or one of the combinator characters, with quotes and brackets protecting their content
	static string ReadCompound( ref Parse p )
	{
		var start = p.Pointer;
		int depth = 0;
		char quote = '\0';
		while ( !p.IsEnd )
		{
			var c = p.Current;
			if ( quote != 0 )
			{
				if ( c == quote ) quote = '\0';
			}
			else if ( c is '"' or '\'' )
				quote = c;
			else if ( c is '(' or '[' )
				depth++;
			else if ( c is ')' or ']' )
				depth--;
			else if ( depth == 0 && ( char.IsWhiteSpace( c ) || c is '+' or '>' or '~' ) )
				break;

			p.Pointer++;
		}

		return p.Text[start..p.Pointer];
	}

	// an attribute selector's inner text without the brackets
	static AttributeSelector ParseAttribute( string inner, string ruleString )
	{
		inner = inner.Trim();
		// The first operator character marks the end of the name, so a name holding any of these
		// characters cannot be written.
		var operatorAt = inner.IndexOfAny( ['=', '~', '|', '^', '$', '*'] );
		if ( operatorAt < 0 )
			return new AttributeSelector( inner.ToLowerInvariant(), AttributeMatch.Exists, "", false );
		else
		{
			var name = inner[..operatorAt].Trim().ToLowerInvariant();
			var match = inner[operatorAt] switch
			{
				'=' => AttributeMatch.Equals,
				'~' => AttributeMatch.Word,
				'|' => AttributeMatch.DashPrefix,
				'^' => AttributeMatch.Prefix,
				'$' => AttributeMatch.Suffix,
				_ => AttributeMatch.Contains
			};
			// Every operator except = is two characters long (~=, |=, ^=, $=, *=), so the value
			// starts one character later, ex: "lang|=en" starts the value after "|=".
			var inequality = match == AttributeMatch.Equals ? operatorAt + 1 : operatorAt + 2;
			// A lone ~ | ^ $ or * without a following = is not an operator, and an empty attribute
			// name is rejected as well.
			if ( name.Length == 0 || match != AttributeMatch.Equals && ( operatorAt + 1 >= inner.Length || inner[operatorAt + 1] != '=' ) )
				throw new FormatException( "Invalid attribute selector \"" + ruleString + "\"" );

			var value = inner[inequality..].Trim();
			// the case modifier from attribute selectors level 4 - i makes the comparison case-insensitive (https://www.w3.org/TR/selectors-4/#attribute-case)
			var ignoreCase = false;
			// Only a trailing space followed by i or s counts as the case flag; s keeps the match
			// case-sensitive, and both letters are removed from the value.
			if ( value.EndsWith( " i", StringComparison.OrdinalIgnoreCase ) || value.EndsWith( " s", StringComparison.OrdinalIgnoreCase ) )
			{
				ignoreCase = char.ToLowerInvariant( value[^1] ) == 'i';
				value = value[..^2].Trim();
			}
			return new AttributeSelector( name, match, StyleParsing.Unquote( value ), ignoreCase );
		}
	}

	static StyleSelector ParseSingleSelector( string ruleString, StyleBlock parent )
	{
		var rule = new StyleSelector { AsString = ruleString.Trim() };
		var p = new Parse( ruleString, "nofile" );
		
		p = p.SkipWhitespaceAndNewlines();
		List<string> classes = null;
		if ( p.Current == '&' )
		{
			// BackgroundColor{ &:hover { border-color: red; } }
			// & stands for any of the parent's selectors
			p.Pointer++;
			if ( parent == null )
				throw new FormatException( "Starts with & but has no parent block \"" + ruleString + "\"" );

			rule.AnyOf = parent.Selectors;
		}
		else if ( parent != null )
		{
			// a nested selector without & matches descendants of the parent's selectors
			rule.DescendantOf = parent.Selectors;
		}

		// reads one part at a time within the same compound - . # [ : * or an element name
		// ex: .header.bg:hover
		while ( !p.IsEnd )
			if ( p.Current == '.' )
			{
				// classes are lower-case: they match case-insensitively
				p.Pointer++;
				// A . must be followed by a name; ".." or ".:" is rejected.
				if ( p.IsEnd || p.IsOneOf( ".:#[" ) ) throw new FormatException( $"Invalid rule \"{ruleString}\"" );
				(classes ??= new List<string>()).Add( p.ReadUntilOrEnd( ".:#[" ).ToLowerInvariant() );
			}
			else if ( p.Current == '[' )
			{
				var attribute = p.ReadInnerBrackets( '[', ']' );
				if ( string.IsNullOrWhiteSpace( attribute ) )
					throw new FormatException( "Invalid attribute selector \"" + ruleString + "\"" );

				rule.Attributes = [ ..rule.Attributes ?? Array.Empty<AttributeSelector>(),
					ParseAttribute( attribute, ruleString ) ];
				AttributeSelectorsSeen = true;
			}
			else if ( p.Current == '#' )
			{
				p.Pointer++;
				if ( p.IsEnd || p.IsOneOf( ".:#[" ) ) throw new FormatException( $"Invalid rule \"{ruleString}\"" );
				rule.Id = p.ReadUntilOrEnd( ".:#[" ).ToLowerInvariant();
			}
			else if ( p.Current == ':' )
			{
				// Both :hover and ::before are accepted; the number of colons makes no difference.
				while ( p.Current == ':' )
					p.Pointer++;
				
				if ( p.IsEnd || p.IsOneOf( ".:#[" ) ) throw new FormatException( $"Invalid rule \"{ruleString}\"" );
				ReadPseudoClass( rule, ref p );
			}
			else if ( p.Current == '*' )
			{
				// the universal selector: matches any element (https://developer.mozilla.org/docs/Web/CSS/Reference/Selectors/Universal_selectors)
				p.Pointer++;
				rule.UniversalSelector = true;
			}
			else // an element name
			{
				rule.Element = p.ReadUntilOrEnd( ".:#[" ).ToLowerInvariant();
			}

		if ( classes != null )
			rule.Classes = classes.ToArray();

		return rule;
	}

	static void ReadPseudoClass( StyleSelector rule, ref Parse p )
	{
		// not(...) can hold commas, so it is read as a whole selector list
		if ( p.Is( "not(", 0, true ) )
		{
			// The pointer stops on the "(", which ReadInnerBrackets expects to find.
			p.Pointer += 3;
			var items = p.ReadInnerBrackets( '(', ')' );
			if ( !string.IsNullOrWhiteSpace( items ) )
			{
				// not(.a) stays a single simple selector; not(.a, .b) is a :not() over the whole list
				var inner = ParseSelectors( items );
				// "not()" with nothing inside is ignored, but a list that parses to nothing
				// throws.
				if ( inner is not { Count: > 0 } )
					throw new FormatException( "Invalid :not(" + items + ")" );
				
				rule.Not = inner.Count == 1 ? inner[0] : new StyleSelector { Is = inner.ToArray(), AsString = items };
			}
			return;
		}

		if ( p.Is( "is(", 0, true ) || p.Is( "where(", 0, true ) || p.Is( "matches(", 0, true ) )
		{
			// :where() matches the same elements as :is() with no specificity
			var isWhere = p.Is( "where(", 0, true );
			// Skips the name so the pointer stops on "(": 5 for where, 2 for is, 7 for matches.
			p.Pointer += isWhere ? 5 : p.Is( "is(", 0, true ) ? 2 : 7;
			var items = p.ReadInnerBrackets( '(', ')' );
			var inner = string.IsNullOrWhiteSpace( items ) ? null : ParseSelectors( items );
			if ( inner is not { Count: > 0 } )
				throw new FormatException( "Invalid :is() / :where() \"" + items + "\"" );

			rule.Is = inner.ToArray();
			rule.IsWhere = isWhere;
			return;
		}

		// nth-of-type/nth-last-of-type: index among same-tag siblings (https://developer.mozilla.org/docs/Web/CSS/Reference/Selectors/:nth-of-type)
		if ( p.Is( "nth-of-type(", 0, true ) || p.Is( "nth-last-of-type(", 0, true ) )
		{
			PositionalSelectorsSeen = true;
			bool fromEnd = p.Is( "nth-last-of-type(", 0, true );
			p.Pointer += fromEnd ? "nth-last-of-type".Length : "nth-of-type".Length;
			var inner = p.ReadInnerBrackets( '(', ')')?.Trim();
			if ( string.IsNullOrEmpty( inner ) )
				throw new FormatException( "Empty :nth-of-type()" );

			var nth = ParseNthIndex( inner );
			// The type index is computed each time the test runs, scanning the siblings before or
			// after the panel.
			rule.AddTest( panel => nth( TypeIndex( panel, fromEnd ) ), 10 );
			return;
		}

		// ex: has(header .title)
		// :has() - https://www.w3.org/TR/selectors-4/#has-pseudo, partially implemented
		if ( p.Is( "has(", 0, true )  )
		{
			p.Pointer += 3;
			var inner = p.ReadInnerBrackets('(',')');
			if ( !string.IsNullOrWhiteSpace( inner ) )
			{
				// each relative selector may start with a combinator
				var list = new List<StyleSelector>();
				// A plain comma split, so a :has() argument containing a comma inside :is() is
				// split in the wrong place.
				foreach ( var item in inner.Split( ',' ) )
				{
					var selector = item.Trim();
					bool immediate = false, adjacent = false, sibling = false;
					if ( selector.StartsWith( '>' ) )
					{
						// :has(> a) - a direct child
						immediate = true;
						selector = selector[1..].Trim();
					}
					else if ( selector.StartsWith( '+' ) )
					{
						adjacent = true;
						SiblingSelectorsSeen = true;
						selector = selector[1..].Trim();
					}
					else if ( selector.StartsWith( '~' ) )
					{
						sibling = true;
						SiblingSelectorsSeen = true;
						selector = selector[1..].Trim();
					}

					var s = ParseSelector( selector );
					// Parts that fail to parse are left out rather than making the whole :has()
					// invalid.
					if ( s == null )
						continue;

					s.ImmediateParent |= immediate;
					s.AdjacentSibling = adjacent;
					s.GeneralSibling = sibling;
					list.Add( s );
				}

				rule.Has = list.ToArray();
			}
			return;
		}

		// ex: Panel:nth-child(3)  - or  nth-child(5n+2)
		if ( p.Is( "nth-child(", 0, true ) )
		{
			PositionalSelectorsSeen = true;
			p.Pointer += "nth-child".Length;
			var inner = p.ReadInnerBrackets('(',')')?.Trim();
			if ( !string.IsNullOrEmpty( inner ) )
				rule.NthChild = ParseNth( inner, false );
			return;
		}

		if ( p.Is( "nth-last-child(", 0, true ) )
		{
			PositionalSelectorsSeen = true;
			p.Pointer += "nth-last-child".Length;
			var inner = p.ReadInnerBrackets('(',')')?.Trim();
			if ( !string.IsNullOrEmpty( inner ) )
				rule.NthChild = ParseNth( inner, true );
			return;
		}

		var pseudo = p.ReadUntilOrEnd( ".:#[" ).ToLowerInvariant();
		switch ( pseudo )
		{
			// :root - https://www.w3.org/TR/selectors-3/#root-pseudo
			case "root":
				rule.AddTest( panel => panel is RootPanel, 10 );
				break;
			
			// https://developer.mozilla.org/docs/Web/CSS/Reference/Selectors/:first-of-type
			case "first-of-type":
				PositionalSelectorsSeen = true;
				rule.AddTest( panel => TypeIndex( panel, false ) == 1, 10 );
				break;
			
			case "last-of-type":
				PositionalSelectorsSeen = true;
				rule.AddTest( panel => TypeIndex( panel, true ) == 1, 10 );
				break;
			
			// only of its kind - :first-of-type:last-of-type (https://drafts.csswg.org/selectors-4/#only-of-type-pseudo)
			case "only-of-type":
				PositionalSelectorsSeen = true;
				rule.AddTest( panel => TypeIndex( panel, false ) == 1 && TypeIndex( panel, true ) == 1, 10 );
				break;

			// not disabled
			case "enabled":
				rule.AddTest( panel => !panel.HasPseudoClass( PseudoClass.Disabled ), 10 );
				break;

			// empty input with placeholder text - what the CSS spec defines as :placeholder-shown
			case "placeholder-shown":
				rule.AddTest( panel => panel is TextEntry te && te.Text is { Length: 0 } && te.Placeholder is { Length: > 0 }, 10 );
				break;

			default:
			{
				// maps the pseudo class (combines flags if several are selected, such as both hover and disabled) or throws an error for unsupported ones
				rule.Flags |= pseudo switch
				{
					"hover" => PseudoClass.Hover,
					"active" => PseudoClass.Active,
					"focus" or "focus-visible" => PseudoClass.Focus,
					"focus-within" => PseudoClass.FocusWithin,
					"intro" => PseudoClass.Intro,
					"outro" => PseudoClass.Outro,
					"empty" => PseudoClass.Empty,
					"first-child" => PseudoClass.FirstChild,
					"last-child" => PseudoClass.LastChild,
					"only-child" => PseudoClass.OnlyChild,
					"before" => PseudoClass.Before,
					"after" => PseudoClass.After,
					"disabled" => PseudoClass.Disabled,
					"checked" => PseudoClass.Checked,
					_ => throw new FormatException( "Unsupported pseudo class \"" + pseudo + "\"" ),
				};
				break;
			}
		}
	}

	// :nth-child(n) / (2n+1) / (-n+3) / (even) / (3) 
	static Func<Panel, bool> ParseNth( string inner, bool fromEnd )
	{
		var nth = ParseNthIndex( inner );
		// From the end the position counts down from the parent's child count, ex: with 5 children
		// the last one (index 4) is position 1; a panel without a parent is treated as a single
		// child.
		return p => nth( fromEnd ? ( p.Parent?.ContentChildCount ?? 1 ) - p.ContentIndex : p.ContentIndex + 1 );
	}

	// an+b against a 1-based position: even, odd, 3, 2n, 2n+1, -n+3, n-1
	static Func<int, bool> ParseNthIndex( string inner )
	{
		var text = inner.Replace( " ", "" ).ToLowerInvariant();
		try
		{
			// A plain number is an exact 1-based position, ex: 3 matches only the third child.
			if ( int.TryParse( text, out int k ) )
				return i => i == k;

			if ( text == "odd" )
				return i => i % 2 == 1;
			if ( text == "even" )
				return i => i % 2 == 0;

			var an = text.IndexOf( 'n' );
			if ( an >= 0 )
			{
				// The text before n is the coefficient: empty or + means 1, - means -1, ex: "-n+3"
				// gives a = -1 and b = 3, "2n" gives a = 2 and b = 0.
				int a = text[..an] switch { "" or "+" => 1, "-" => -1, var m => int.Parse( m, CultureInfo.InvariantCulture ) };
				// int.Parse accepts the leading sign, so "+1" and "-1" both read as b.
				int b = an + 1 < text.Length ? int.Parse( text[(an + 1)..], CultureInfo.InvariantCulture ) : 0;
				return i =>
				{
					int d = i - b;
					// For a == 0 only b itself matches; otherwise i must be b plus a non-negative
					// multiple of a, ex: 2n+1 matches 1, 3, 5 and -n+3 matches 3, 2, 1 since d / a
					// stays >= 0 only up to i = 3.
					return a == 0 ? d == 0 : d % a == 0 && d / a >= 0;
				};
			}
		}
		// a number too large for int is unsupported
		catch ( OverflowException ) { }
		throw new FormatException( "Unsupported nth-child \"" + inner + "\"" );
	}

	// 1-based position among the siblings with the same tag
	static int TypeIndex( Panel p, bool fromEnd )
	{
		var parent = p.Parent;
		if ( parent == null )
			return 1;

		int index = 1;
		var children = parent.Children;
		if ( fromEnd )
		{
			// Auxiliary children are skipped, so they do not count toward the of-type position.
			for ( int i = p.SiblingIndex + 1; i < children.Count; i++ )
				if ( !children[i].IsAuxiliary && children[i].ElementName == p.ElementName )
					index++;
		}
		else
		{
			for ( int i = 0; i < p.SiblingIndex; i++ )
				if ( !children[i].IsAuxiliary && children[i].ElementName == p.ElementName )
					index++;
		}
		return index;
	}
}
