/*
 * Turns AL source into colored spans in one pass. spans starts a Lexer over the text, and Run
 * walks it character by character. At each line start Run tries a preprocessor directive, then
 * skips white space. It colors the rest of a line as a comment when the current #if branch is left
 * out, and otherwise reads one token. Directive keeps a stack of open #if states and evaluates
 * conditions against the PreprocessorState's symbols. Every span goes through Emit, which splits
 * it at line breaks, drops carriage returns, and advances position, line and column together.
 */
namespace Vallavan.Services.WorkspaceQuery;

/// <summary>A piece of code to draw in one style: where it is (line and column, from 0) and how long it is, on one line.</summary>
[Serializable]
public readonly record struct CodeSpan(int Line, int Column, int Length, CodeKind Kind);

/// <summary>
/// The preprocessor symbols a module defines (app.json's preprocessorSymbols): they decide which
/// branches of #if directives are compiled. Names compare without regard to case.
/// </summary>
[Serializable]
public sealed class PreprocessorState
{
    internal PreprocessorState(IEnumerable<string> symbols) =>
        this.Symbols = new HashSet<string>(symbols ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);

    public IReadOnlySet<string> Symbols { get; }

    public static PreprocessorState Empty { get; } = new PreprocessorState(null);

    public static PreprocessorState Of(IEnumerable<string> symbols) => new PreprocessorState(symbols);

    public bool IsDefined(string symbol) => this.Symbols.Contains(symbol);
}

/// <summary>
/// Colors AL source by its tokens alone: comments, strings, numbers and date/time literals,
/// booleans, keywords, operators, brackets and punctuation, identifiers. Code in a branch of an
/// #if directive that the preprocessor symbols leave out is colored as a comment; the directive
/// lines themselves as keywords. A token that runs over several lines (a block comment) gives one
/// span a line.
/// </summary>
public static class LexicalColoring
{
    /// <summary>
    /// Besides flow keywords, this set holds the word operators not, and, or, xor, div and mod, so
    /// they are colored as control keywords.
    /// </summary>
    internal static readonly HashSet<string> controlKeywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "begin", "end", "if", "then", "else", "case", "of", "while", "do", "repeat", "until", "for", "to",
        "downto", "foreach", "in", "exit", "with", "break", "continue", "asserterror", "not", "and", "or",
        "xor", "div", "mod",
    };

    internal static readonly HashSet<string> keywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "procedure", "trigger", "var", "local", "internal", "protected", "event", "temporary", "namespace",
        "using", "extends", "implements", "field", "fields", "key", "keys", "fieldgroup", "fieldgroups",
        "value", "layout", "actions", "action", "area", "group", "part", "systempart", "usercontrol",
        "repeater", "cuegroup", "fixed", "grid", "label", "dataset", "dataitem", "column", "requestpage",
        "elements", "textelement", "fieldelement", "tableelement", "fieldattribute", "textattribute",
        "schema", "addfirst", "addlast", "addbefore", "addafter", "modify", "moveafter", "movebefore",
        "movefirst", "movelast", "separator", "views", "view", "filters", "labels", "rendering",
        "customaction", "systemaction", "fileuploadaction", "array", "record", "interface",
    };

    internal static readonly HashSet<string> objectTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        "table", "tableextension", "page", "pageextension", "pagecustomization", "report", "reportextension",
        "codeunit", "query", "xmlport", "enum", "enumextension", "controladdin", "profile",
        "profileextension", "permissionset", "permissionsetextension", "entitlement", "dotnet",
    };

    /// <summary>The spans of a whole source, with the preprocessor symbols given.</summary>
    public static CodeSpan[] spans(string source, PreprocessorState state) => new Lexer(source ?? "", state ?? PreprocessorState.Empty).Run();

    /// <summary>The spans of an object's text alone, where no module's preprocessor symbols are known.</summary>
    public static CodeSpan[] objectSpans(string source) => spans(source, PreprocessorState.Empty);

    /// <summary>Where each line starts in the text (the first line at 0).</summary>
    public static int[] lineStarts(string source)
    {
        // Example: "a\nb\n" gives 0, 2 and 4; a text ending in a newline gets a start equal to its
        // length, for the empty last line. Only '\n' counts, so with \r\n the '\r' stays at the
        // end of the line before.
        var starts = new List<int> { 0 };
        for (var i = 0; i < source.Length; i++)
        {
            if (source[i] == '\n')
                starts.Add(i + 1);
        }
        return starts.ToArray();
    }

    private sealed class Lexer
    {
        private readonly string text;
        private readonly PreprocessorState state;
        private readonly List<CodeSpan> result = new();
        // The open #if directives: whether the enclosing code is active, whether a branch of this
        // directive was taken already, and whether the current branch is active.
        private readonly Stack<(bool outer, bool taken, bool active)> conditions = new();
        /// <summary>
        /// Advance is the only place these three change, which keeps line and column in step with
        /// pos.
        /// </summary>
        private int pos, line, column;

        internal Lexer(string text, PreprocessorState state)
        {
            this.text = text;
            this.state = state;
        }

        /// <summary>
        /// Outside any #if every line is active; inside, only the innermost directive's current
        /// branch decides, and that branch already folds in the enclosing one.
        /// </summary>
        private bool Active => this.conditions.Count == 0 || this.conditions.Peek().active;

        /// <summary>
        /// Past the end reads as '\0', so lookahead needs no bounds checks; '\0' passes none of the
        /// tests that extend a token.
        /// </summary>
        private char At(int i) => i < this.text.Length ? this.text[i] : '\0';

        internal CodeSpan[] Run()
        {
            while (this.pos < this.text.Length)
            {
                // Tried only at column 0, at the start of the text or right after a newline;
                // Directive skips leading spaces and tabs itself, so an indented # line still
                // counts. A # after a block comment that ends mid-line is read as a token.
                if (this.column == 0 && this.Directive())
                    continue;
                var c = this.text[this.pos];
                if (c == '\n')
                {
                    this.Advance(1);
                    continue;
                }
                if (char.IsWhiteSpace(c))
                {
                    this.Advance(1);
                    continue;
                }
                if (!this.Active)
                {
                    this.Emit(this.LineEnd() - this.pos, CodeKind.Comment);
                    continue;
                }
                this.Token(c);
            }
            return this.result.ToArray();
        }

        private int LineEnd()
        {
            var end = this.text.IndexOf('\n', this.pos);
            end = end < 0 ? this.text.Length : end;
            // Stops before a '\r' that precedes the newline, so spans never include it; the end >
            // pos test keeps an empty line from stepping back past pos.
            return end > this.pos && this.text[end - 1] == '\r' ? end - 1 : end;
        }

        /// <summary>A preprocessor directive line (#if, #elif, #else, #endif, #region, #endregion, #pragma...).</summary>
        private bool Directive()
        {
            var start = this.pos;
            while (start < this.text.Length && (this.text[start] == ' ' || this.text[start] == '\t'))
                start++;
            if (this.At(start) != '#')
                return false;
            // From here on the directive is consumed: the method returns true for any '#' line,
            // known word or not.
            this.Advance(start - this.pos);
            var end = this.LineEnd();
            var line = this.text.Substring(this.pos + 1, end - this.pos - 1);
            var word = new string(line.TakeWhile(char.IsLetter).ToArray()).ToLowerInvariant();
            var rest = line.Substring(word.Length);
            // A directive is drawn as a keyword unless the code around its #if is left out.
            var shown = this.Active;
            switch (word)
            {
                case "if":
                {
                    // A nested #if inside a left-out branch gets outer false, so none of its
                    // branches can become active and its own lines are drawn as comments.
                    var outer = this.Active;
                    var value = outer && this.Evaluate(rest);
                    this.conditions.Push((outer, value, value));
                    shown = outer;
                    break;
                }
                // A stray #elif, #else or #endif with no open #if matches no case and leaves the
                // stack unchanged; it is drawn like any other directive.
                case "elif" when this.conditions.Count > 0:
                {
                    // Example with symbol B defined: #if A pushes (true, false, false); #elif B
                    // pops it and pushes (true, true, true); a following #else pushes (true, true,
                    // false); #endif pops it and is drawn as a keyword because outer is true.
                    var (outer, taken, _) = this.conditions.Pop();
                    var value = outer && !taken && this.Evaluate(rest);
                    this.conditions.Push((outer, taken || value, value));
                    shown = outer;
                    break;
                }
                case "else" when this.conditions.Count > 0:
                {
                    var (outer, taken, _) = this.conditions.Pop();
                    this.conditions.Push((outer, true, outer && !taken));
                    shown = outer;
                    break;
                }
                case "endif" when this.conditions.Count > 0:
                    shown = this.conditions.Pop().outer;
                    break;
            }
            this.Emit(end - this.pos, shown ? CodeKind.Keyword : CodeKind.Comment);
            return true;
        }

        /// <summary>A directive's condition: symbols, not, and, or, and parentheses.</summary>
        private bool Evaluate(string condition)
        {
            // Tokens are parentheses and runs of letters, digits and underscores; any other
            // character is a one-character token of its own, and // ends the condition.
            var tokens = new List<string>();
            for (var i = 0; i < condition.Length;)
            {
                if (char.IsWhiteSpace(condition[i]))
                {
                    i++;
                }
                else if (condition[i] == '(' || condition[i] == ')')
                {
                    tokens.Add(condition[i].ToString());
                    i++;
                }
                else if (condition[i] == '/' && i + 1 < condition.Length && condition[i + 1] == '/')
                {
                    break;
                }
                else
                {
                    var j = i;
                    while (j < condition.Length && (char.IsLetterOrDigit(condition[j]) || condition[j] == '_'))
                        j++;
                    if (j == i)
                        j++;
                    tokens.Add(condition.Substring(i, j - i));
                    i = j;
                }
            }
            // A recursive descent over the tokens, with or binding loosest, then and, then not;
            // the local functions share index.
            var index = 0;
            bool Or()
            {
                var value = And();
                while (index < tokens.Count && tokens[index].Equals("or", StringComparison.OrdinalIgnoreCase))
                {
                    index++;
                    // The non-short-circuit | and & are needed: And() must run even when value is
                    // already true. Otherwise the right operand's tokens would be left unread, and
                    // the rest of the condition would be skipped, such as an 'and' after a closing
                    // parenthesis.
                    value = And() | value;
                }
                return value;
            }
            bool And()
            {
                var value = Not();
                while (index < tokens.Count && tokens[index].Equals("and", StringComparison.OrdinalIgnoreCase))
                {
                    index++;
                    value = Not() & value;
                }
                return value;
            }
            bool Not()
            {
                if (index < tokens.Count && tokens[index].Equals("not", StringComparison.OrdinalIgnoreCase))
                {
                    index++;
                    return !Not();
                }
                if (index < tokens.Count && tokens[index] == "(")
                {
                    index++;
                    var value = Or();
                    // A missing ')' is tolerated: the group simply ends at the end of the tokens.
                    if (index < tokens.Count && tokens[index] == ")")
                        index++;
                    return value;
                }
                // A symbol is true only when defined; running out of tokens, as in an empty #if,
                // gives false.
                return index < tokens.Count && this.state.IsDefined(tokens[index++]);
            }
            return Or();
        }

        private void Token(char c)
        {
            var next = this.At(this.pos + 1);
            if (c == '/' && next == '/')
            {
                this.Emit(this.LineEnd() - this.pos, CodeKind.Comment);
            }
            else if (c == '/' && next == '*')
            {
                var end = this.text.IndexOf("*/", this.pos + 2, StringComparison.Ordinal);
                this.Emit((end < 0 ? this.text.Length : end + 2) - this.pos, CodeKind.Comment);
            }
            else if (c == '\'')
            {
                this.Emit(this.Quoted('\'') - this.pos, CodeKind.StringLiteral);
            }
            else if (c == '"')
            {
                // Double quotes delimit a quoted name in AL, so the whole token is colored as an
                // identifier rather than as a string.
                this.Emit(this.Quoted('"') - this.pos, CodeKind.Identifier);
            }
            else if (char.IsDigit(c))
            {
                var end = this.pos;
                // A dot joins digits only when a digit follows: 1.5 is one number, while 1..5
                // splits into 1, the range operator .. and 5.
                while (char.IsDigit(this.At(end)) || (this.At(end) == '.' && char.IsDigit(this.At(end + 1))))
                    end++;
                var suffix = end;
                while (char.IsLetter(this.At(suffix)))
                    suffix++;
                var letters = this.text.Substring(end, suffix - end).ToUpperInvariant();
                // Only a letter suffix of exactly D, T or DT, in any case, makes a date/time
                // literal that includes the suffix: 0DT gives a span of length 3, while 12X gives
                // a number of length 2 and leaves X to be read as an identifier.
                var isDateTime = letters is "D" or "T" or "DT";
                this.Emit((isDateTime ? suffix : end) - this.pos, isDateTime ? CodeKind.DateTimeLiteral : CodeKind.Number);
            }
            else if (char.IsLetter(c) || c == '_')
            {
                var end = this.pos;
                while (char.IsLetterOrDigit(this.At(end)) || this.At(end) == '_')
                    end++;
                var word = this.text.Substring(this.pos, end - this.pos);
                this.Emit(end - this.pos, this.KindOf(word));
            }
            else
            {
                // Two-character operators are checked before single characters, so := is one span
                // rather than punctuation ':' followed by operator '='.
                var two = this.pos + 1 < this.text.Length ? this.text.Substring(this.pos, 2) : "";
                if (two is ":=" or "+=" or "-=" or "*=" or "/=" or "<>" or "<=" or ">=" or ".." or "::")
                    this.Emit(2, CodeKind.Operator);
                else if (c is '(' or ')' or '[' or ']' or '{' or '}')
                    this.Emit(1, CodeKind.Bracket);
                else if (c is '+' or '-' or '*' or '/' or '=' or '<' or '>' or '.')
                    this.Emit(1, CodeKind.Operator);
                else
                    this.Emit(1, CodeKind.Punctuation);
            }
        }

        /// <summary>
        /// The first match wins, in this order: booleans, control keywords, object types, other
        /// keywords; a word found in none is an identifier.
        /// </summary>
        private CodeKind KindOf(string word)
        {
            if (word.Equals("true", StringComparison.OrdinalIgnoreCase) || word.Equals("false", StringComparison.OrdinalIgnoreCase))
                return CodeKind.Boolean;
            if (controlKeywords.Contains(word))
                return CodeKind.ControlKeyword;
            if (objectTypes.Contains(word))
                return CodeKind.ObjectType;
            if (keywords.Contains(word))
                return CodeKind.Keyword;
            return CodeKind.Identifier;
        }

        /// <summary>Where a quoted token ends: after its closing quote (a doubled quote stays inside), or at the end of the line.</summary>
        private int Quoted(char quote)
        {
            var end = this.pos + 1;
            while (end < this.text.Length && this.text[end] != '\n')
            {
                if (this.text[end] == quote)
                {
                    // Example: 'it''s' is one string literal; the doubled quote is stepped over as
                    // content.
                    if (this.At(end + 1) == quote)
                    {
                        end += 2;
                        continue;
                    }
                    return end + 1;
                }
                end++;
            }
            // An unclosed quote ends at the line end, before any '\r', so it never takes in the
            // next line.
            return end > this.pos + 1 && this.text[end - 1] == '\r' ? end - 1 : end;
        }

        /// <summary>Adds the span of the next length characters (one a line) and moves past them.</summary>
        private void Emit(int length, CodeKind kind)
        {
            var end = this.pos + length;
            while (this.pos < end)
            {
                var lineEnd = this.text.IndexOf('\n', this.pos, end - this.pos);
                var stop = lineEnd < 0 ? end : lineEnd;
                // A '\r' before the newline is left out of the span, and a piece left empty by
                // that adds no span.
                var visible = stop > this.pos && this.text[stop - 1] == '\r' ? stop - 1 : stop;
                if (visible > this.pos)
                    this.result.Add(new CodeSpan(this.line, this.column, visible - this.pos, kind));
                this.Advance(stop - this.pos);
                if (lineEnd >= 0)
                    this.Advance(1);
            }
        }

        private void Advance(int count)
        {
            for (var i = 0; i < count; i++)
            {
                if (this.text[this.pos] == '\n')
                {
                    this.line++;
                    this.column = 0;
                }
                else
                {
                    this.column++;
                }
                this.pos++;
            }
        }
    }
}
