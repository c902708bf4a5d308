using Microsoft.FSharp.Collections;

namespace Vallavan.ALParser.Common;

/// <summary>What a parser expected where it failed: a kind of element (0, described) or a token (1, spelled).</summary>
[Serializable]
public abstract class ExpectedItem
{
    private protected ExpectedItem(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static ExpectedItem NewKind(string description) => new Kind(description);

    public static ExpectedItem NewToken(string spelling) => new Token(spelling);

    public bool IsKind => this.Tag == 0;

    public bool IsToken => this.Tag == 1;

    [Serializable]
    public sealed class Kind : ExpectedItem
    {
        internal Kind(string description) : base(0) => this.description = description;

        public string description { get; }

        public override string ToString() => this.description;
    }

    [Serializable]
    public sealed class Token : ExpectedItem
    {
        internal Token(string spelling) : base(1) => this.spelling = spelling;

        public string spelling { get; }

        public override string ToString() => "'" + this.spelling + "'";
    }
}

/// <summary>Where and why a parse failed: the offset, the text found there, what was expected and a one-line summary.</summary>
public sealed class ParseDiagnostic
{
    public ParseDiagnostic(int offset, string token, Lazy<FSharpList<ExpectedItem>> expected, string summary)
    {
        this.Offset = offset;
        this.Token = token;
        this.Expected = expected;
        this.Summary = summary;
    }

    public int Offset { get; }

    public string Token { get; }

    public Lazy<FSharpList<ExpectedItem>> Expected { get; }

    public string Summary { get; }
}

/// <summary>One error of a failed parse.</summary>
public interface IParseError
{
    string Message();

    /// <summary>The offset in the text where the error is.</summary>
    int Position();

    ParseDiagnostic Diagnostic();
}

/// <summary>A parse error as the AL compiler reports it (Vallavan.Syntax.ParseDiagnostic): its message at its start offset.</summary>
public sealed class ParseError : IParseError
{
    private readonly Syntax.ParseDiagnostic diagnostic;
    private readonly string text;

    /// <param name="text">The parsed text, from which the token at the error is read (may be null).</param>
    public ParseError(Syntax.ParseDiagnostic diagnostic, string text)
    {
        this.diagnostic = diagnostic;
        this.text = text;
    }

    public string Message() => this.diagnostic.Id + ": " + this.diagnostic.Message;

    public int Position() => this.diagnostic.Position.StartIndex;

    public ParseDiagnostic Diagnostic()
    {
        var start = Math.Clamp(this.Position(), 0, this.text?.Length ?? 0);
        var end = this.text == null ? start : Math.Clamp(this.diagnostic.Position.StopIndex + 1, start, this.text.Length);
        var token = this.text == null ? "" : this.text[start..end];
        return new ParseDiagnostic(this.Position(), token, new Lazy<FSharpList<ExpectedItem>>(FSharpList<ExpectedItem>.Empty), this.Message());
    }
}

/// <summary>A parse that failed, with its errors (at least one).</summary>
[Serializable]
public sealed class AlParseException : Exception
{
    public AlParseException(FSharpList<IParseError> parseErrors)
        : base(string.Join("; ", parseErrors.Select(e => e.Message())))
    {
        this.ParseErrors = parseErrors;
    }

    public FSharpList<IParseError> ParseErrors { get; }
}
