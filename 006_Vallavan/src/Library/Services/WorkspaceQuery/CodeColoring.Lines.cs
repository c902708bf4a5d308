// The WPF app's code display: a procedure's body (or a report column's or an xmlport field's
// expression) as lines of colored tokens, each name resolved where it stands. Here beside the app because the syntax and the symbols are the language
// model's.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Services.WorkspaceQuery;

public static partial class CodeColoring
{
    /// <summary>
    /// What coloring needs to know: the symbols names are resolved against, the node path of the
    /// code (the procedure or trigger whose locals are in scope) and the preprocessor symbols that
    /// decide which #if branches count as code.
    /// </summary>
    [Serializable]
    public sealed class Options
    {
        public Options(WorkspaceSymbolIndex symbols, NodePath nodePath, PreprocessorState preprocessor)
        {
            this.Symbols = symbols;
            this.NodePath = nodePath;
            this.Preprocessor = preprocessor ?? PreprocessorState.Empty;
        }

        public WorkspaceSymbolIndex Symbols { get; }

        public NodePath NodePath { get; }

        public PreprocessorState Preprocessor { get; }
    }

    /// <summary>
    /// A token of a code line, at its position in the source (Item1): a piece colored by its kind
    /// alone (tag 0), a name with what it refers to when that is known (tag 1), or one of the record
    /// calls that carry a reference of their own (SetCurrentKey, TransferFields with the table the
    /// fields come from, Clear of a record, a table trigger).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class CodeToken
    {
        private CodeToken(Position item1) => this.Item1 = item1;

        public Position Item1 { get; }

        public abstract int Tag { get; }

        /// <summary>How the token is drawn.</summary>
        public abstract CodeKind Kind { get; }

        /// <summary>What the token refers to, when it refers to a declaration.</summary>
        public abstract FSharpValueOption<DeclarationReference> Reference { get; }

        public static class Tags
        {
            public const int Lexical = 0;
            public const int Identifier = 1;
            public const int SetCurrentKey = 2;
            public const int TransferFields = 3;
            public const int ClearRecord = 4;
            public const int TableTrigger = 5;
        }

        public bool IsLexical => this.Tag == Tags.Lexical;

        public bool IsIdentifier => this.Tag == Tags.Identifier;

        public static CodeToken NewLexical(Position item1, CodeKind item2) => new Lexical(item1, item2);

        public static CodeToken NewIdentifier(Position item1, Vallavan.Syntax.Identifier item2, FSharpValueOption<DeclarationReference> item3) => new Identifier(item1, item2, item3);

        public static CodeToken NewSetCurrentKey(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) => new SetCurrentKey(item1, item2, item3);

        public static CodeToken NewTransferFields(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3, FSharpOption<QualifiedObjectReference> item4) => new TransferFields(item1, item2, item3, item4);

        public static CodeToken NewClearRecord(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) => new ClearRecord(item1, item2, item3);

        public static CodeToken NewTableTrigger(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) => new TableTrigger(item1, item2, item3);

        public sealed class Lexical : CodeToken
        {
            internal Lexical(Position item1, CodeKind item2) : base(item1) => this.Item2 = item2;

            public CodeKind Item2 { get; }

            public override int Tag => Tags.Lexical;

            public override CodeKind Kind => this.Item2;

            public override FSharpValueOption<DeclarationReference> Reference => FSharpValueOption<DeclarationReference>.ValueNone;
        }

        public sealed class Identifier : CodeToken
        {
            internal Identifier(Position item1, Vallavan.Syntax.Identifier item2, FSharpValueOption<DeclarationReference> item3) : base(item1)
            {
                this.Item2 = item2;
                this.Item3 = item3;
            }

            public Vallavan.Syntax.Identifier Item2 { get; }

            public FSharpValueOption<DeclarationReference> Item3 { get; }

            public override int Tag => Tags.Identifier;

            public override CodeKind Kind => this.Item3.IsSome ? CodeKind.Identifier : CodeKind.Unresolved;

            public override FSharpValueOption<DeclarationReference> Reference => this.Item3;
        }

        /// <summary>The record calls with a reference of their own share these fields.</summary>
        public abstract class RecordCall : CodeToken
        {
            private protected RecordCall(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) : base(item1)
            {
                this.Item2 = item2;
                this.Item3 = item3;
            }

            public Vallavan.Syntax.Identifier Item2 { get; }

            public DeclarationReference Item3 { get; }

            public override CodeKind Kind => CodeKind.Member;

            public override FSharpValueOption<DeclarationReference> Reference => FSharpValueOption<DeclarationReference>.NewValueSome(this.Item3);
        }

        public sealed class SetCurrentKey : RecordCall
        {
            internal SetCurrentKey(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) : base(item1, item2, item3) { }

            public override int Tag => Tags.SetCurrentKey;
        }

        public sealed class TransferFields : RecordCall
        {
            internal TransferFields(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3, FSharpOption<QualifiedObjectReference> item4) : base(item1, item2, item3) =>
                this.Item4 = item4;

            /// <summary>The table the fields are taken from, when it is known.</summary>
            public FSharpOption<QualifiedObjectReference> Item4 { get; }

            public override int Tag => Tags.TransferFields;
        }

        public sealed class ClearRecord : RecordCall
        {
            internal ClearRecord(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) : base(item1, item2, item3) { }

            public override int Tag => Tags.ClearRecord;
        }

        public sealed class TableTrigger : RecordCall
        {
            internal TableTrigger(Position item1, Vallavan.Syntax.Identifier item2, DeclarationReference item3) : base(item1, item2, item3) { }

            public override int Tag => Tags.TableTrigger;
        }
    }

    /// <summary>A piece of a line drawn in one style: its text, its kind and the token it belongs to.</summary>
    [Serializable]
    public sealed class CodeRun
    {
        public CodeRun(string text, CodeKind kind, CodeToken token)
        {
            this.Text = text;
            this.Kind = kind;
            this.Token = token;
        }

        public string Text { get; }

        public CodeKind Kind { get; }

        public CodeToken Token { get; }

        public override string ToString() => $"{this.Kind} \"{this.Text}\"";
    }

    /// <summary>
    /// One line of code: where it starts in the source, its tokens in order, and its line number in
    /// the object and in the procedure.
    /// </summary>
    [Serializable]
    public sealed class CodeLineTokens
    {
        public CodeLineTokens(int startPos, CodeToken[] tokens, int objectLineNo, int procedureLineNo)
        {
            this.StartPos = startPos;
            this.Tokens = tokens;
            this.ObjectLineNo = objectLineNo;
            this.ProcedureLineNo = procedureLineNo;
        }

        public int StartPos { get; }

        public CodeToken[] Tokens { get; }

        public int ObjectLineNo { get; }

        public int ProcedureLineNo { get; }
    }

    /// <summary>
    /// The lines of a procedure's (or trigger's) body, between the line of its begin and the line
    /// of its end, as tokens: comments, literals, keywords and operators by their kind, each name
    /// resolved against the body's own variables (vars) and a trigger's parameters (which its
    /// property holds, not the node path) first, then the code's node path (a procedure's
    /// parameters and locals, the object's globals, procedures and fields); a name after a dot is a
    /// member and stays unresolved here. The body is
    /// given by the begin and end positions, or by the one position of the whole block. Line numbers
    /// count from the object's first line; procedure line numbers from procOffsetLineNo.
    /// </summary>
    public static IEnumerable<CodeLineTokens> procedureBodyLines(
        Options options, string source, FSharpOption<VariableDeclarations> vars, Statement body,
        ImmutableArray<Position> bodyPositions, int procOffsetLineNo, ParameterDeclaration parameters = null)
    {
        if (source == null || bodyPositions.IsDefaultOrEmpty)
            yield break;
        int afterBegin, endStart;
        if (bodyPositions.Length >= 2)
        {
            afterBegin = bodyPositions[0].StopIndex + 1;
            endStart = bodyPositions[bodyPositions.Length - 1].StartIndex;
        }
        else
        {
            var block = bodyPositions[0];
            afterBegin = block.StartIndex + (StartsWithWord(source, block.StartIndex, "begin") ? "begin".Length : 0);
            // The block ends with its "end" (a semicolon after it may be part of the block).
            int last = Math.Min(block.StopIndex, source.Length - 1);
            while (last > block.StartIndex && (source[last] == ';' || char.IsWhiteSpace(source[last])))
                last--;
            endStart = StartsWithWord(source, last - 2, "end") ? last - 2 : last + 1;
        }
        afterBegin = Math.Min(afterBegin, source.Length);
        endStart = Math.Min(endStart, source.Length);
        int start = StringTokenization.trimForwardOverNewline(source.AsSpan(), afterBegin);
        if (start < 0 || endStart <= start)
            yield break;
        int stop = StringTokenization.trimBackToNewline(source.AsSpan(), endStart - 1);
        if (stop <= start)
            yield break;
        foreach (var line in Lines(options, source, start, stop, vars, procOffsetLineNo, parameters))
            yield return line;
    }

    /// <summary>
    /// The lines of an expression (a report column's or an xmlport field's source), from where it
    /// starts to where it stops, as tokens: each name resolved at the code's node path (the
    /// element's). Line numbers count from the object's first line; procedure line numbers from
    /// procOffsetLineNo.
    /// </summary>
    public static IEnumerable<CodeLineTokens> expressionLines(Options options, string source, Position expression, int procOffsetLineNo) =>
        Lines(options, source, expression.StartIndex, Math.Min(expression.StopIndex + 1, source.Length), null, procOffsetLineNo, null);

    /// <summary>The lines of the source's text from start to stop, as tokens.</summary>
    private static IEnumerable<CodeLineTokens> Lines(
        Options options, string source, int start, int stop, FSharpOption<VariableDeclarations> vars, int procOffsetLineNo, ParameterDeclaration parameters)
    {
        string text = source.Substring(start, stop - start);
        // The source is the file's text; the object's own position gives the line it starts at.
        int objectLine = options.Symbols != null && options.NodePath != null && options.NodePath.ObjectSymbol >= 0
            ? options.Symbols.Object(options.NodePath.ObjectSymbol).Object.Position.Line : 0;
        int firstLine = (StringTokenization.getLineAtPosition(source, start) ?? 0) - objectLine;
        int[] lineStarts = LexicalColoring.lineStarts(text);
        ILookup<int, CodeSpan> spansByLine = LexicalColoring.spans(text, options.Preprocessor).ToLookup(s => s.Line);
        for (int i = 0; i < lineStarts.Length; i++)
        {
            var tokens = new List<CodeToken>();
            foreach (var span in spansByLine[i])
            {
                int from = start + lineStarts[i] + span.Column;
                var position = new Position(firstLine + i, span.Column, from, from + span.Length - 1);
                tokens.Add(span.Kind == CodeKind.Identifier ? IdentifierToken(options, source, position, vars, parameters) : CodeToken.NewLexical(position, span.Kind));
            }
            int objectLineNo = firstLine + i;
            TransferFieldsCalls(options, source, tokens);
            yield return new CodeLineTokens(start + lineStarts[i], tokens.ToArray(), objectLineNo, objectLineNo - procOffsetLineNo);
        }
    }

    private static bool StartsWithWord(string source, int index, string word) =>
        index >= 0 && index + word.Length <= source.Length && string.Compare(source, index, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) == 0;

    /// <summary>A name, resolved where it stands unless it follows a dot (a member of what precedes it):
    /// a variable of the body's own (a procedure's or trigger's locals) or a trigger's parameter first,
    /// else at the node path.</summary>
    private static CodeToken IdentifierToken(Options options, string source, Position position, FSharpOption<VariableDeclarations> vars, ParameterDeclaration parameters)
    {
        var written = source.Substring(position.StartIndex, position.StopIndex - position.StartIndex + 1);
        var identifier = new Vallavan.Syntax.Identifier(Vallavan.Syntax.Identifier.Unquote(written), position);
        int before = position.StartIndex - 1;
        while (before >= 0 && (source[before] == ' ' || source[before] == '\t'))
            before--;
        if (before >= 0 && source[before] == '.' || options.Symbols == null || options.NodePath == null)
            return CodeToken.NewIdentifier(position, identifier, FSharpValueOption<DeclarationReference>.ValueNone);
        var local = vars?.Value.Flatten().FirstOrDefault(v => string.Equals(v.Identifier.Name, identifier.Name, StringComparison.OrdinalIgnoreCase));
        var parameter = parameters?.Flatten().FirstOrDefault(p => string.Equals(p.Item2.Name, identifier.Name, StringComparison.OrdinalIgnoreCase));
        var reference = local != null
            ? DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(local.Identifier, local.TypeDefinition), VariableScope.Local)
            : parameter != null
            ? DeclarationReference.NewParameterDeclarationReference(new TypedIdentifier(parameter.Item2, parameter.Item3), parameter.Item1)
            : SemanticAnalysis.resolveIdentifier(options.NodePath, identifier, options.Symbols);
        return CodeToken.NewIdentifier(position, identifier,
            reference != null && reference.IsResolvable
                ? FSharpValueOption<DeclarationReference>.NewValueSome(reference)
                : FSharpValueOption<DeclarationReference>.ValueNone);
    }

    /// <summary>
    /// A record's TransferFields call on the line (Rec.TransferFields(From), or TransferFields(From) in a table's or
    /// page's own code): the built-in function with the record's scope (its table), and the table of the
    /// record the fields come from when the argument names one (Rec or xRec: the code's own table).
    /// </summary>
    private static void TransferFieldsCalls(Options options, string source, List<CodeToken> tokens)
    {
        if (options.Symbols == null || options.NodePath == null)
            return;
        for (int k = 0; k < tokens.Count; k++)
        {
            if (tokens[k] is not CodeToken.Identifier call || !string.Equals(call.Item2.Name, "TransferFields", StringComparison.OrdinalIgnoreCase))
                continue;
            int before = call.Item1.StartIndex - 1;
            while (before >= 0 && (source[before] == ' ' || source[before] == '\t'))
                before--;
            var receiver = before >= 0 && source[before] == '.' ? tokens.Take(k).OfType<CodeToken.Identifier>().LastOrDefault() : null;
            var argument = tokens.Skip(k + 1).OfType<CodeToken.Identifier>().FirstOrDefault();
            FSharpOption<TypeDefinition> typeOf(CodeToken.Identifier token) => token?.Item3 is { IsSome: true } r ? r.Item.TryGetTypeDefinition : null;
            int objectSymbol = options.NodePath.ObjectSymbol;
            var scope = new ScopeModule.Scope(objectSymbol, FSharpOption<NodePath>.Some(options.NodePath)) { TypeDefinition = typeOf(receiver) };
            var from = new ScopeModule.Scope(objectSymbol, FSharpOption<NodePath>.Some(options.NodePath)) { TypeDefinition = typeOf(argument) };
            // Rec and xRec, unless declared, are the code's own record: the scope's table.
            bool ownRecord = from.TypeDefinition == null && argument?.Item2.Name is { } n
                && (string.Equals(n, "Rec", StringComparison.OrdinalIgnoreCase) || string.Equals(n, "xRec", StringComparison.OrdinalIgnoreCase));
            var fromTable = from.TypeDefinition == null && !ownRecord ? FSharpValueOption<int>.ValueNone : from.TryTableSymbol(options.Symbols);
            tokens[k] = CodeToken.NewTransferFields(call.Item1, call.Item2,
                DeclarationReference.NewBuiltInFunctionDeclarationReference(BuiltInFunctionDefinition.Of(call.Item2.Name, TypeId.Object), FSharpOption<ScopeModule.Scope>.Some(scope)),
                fromTable.IsSome ? FSharpOption<QualifiedObjectReference>.Some(options.Symbols.Object(fromTable.Item).QualifiedNameReference) : null);
        }
    }

    /// <summary>A line's tokens as the runs it is drawn with.</summary>
    public static class CodeLineTokensExtensions
    {
        /// <summary>
        /// The runs of a line: each token's text with its kind, and the blanks between tokens (and
        /// before the first) as runs of their own, so the runs together give the line as written.
        /// </summary>
        public static CodeRun[] Colored(Options options, string source, CodeLineTokens line)
        {
            var runs = new List<CodeRun>();
            int lineEnd = StringTokenization.endOfLine(source, line.StartPos);
            int at = line.StartPos;
            int lineNo = line.ObjectLineNo;
            foreach (var token in line.Tokens)
            {
                var position = token.Item1;
                if (position.StartIndex > at)
                    runs.Add(Blank(source, lineNo, line.StartPos, at, position.StartIndex));
                int stop = Math.Min(position.StopIndex + 1, source.Length);
                if (stop > position.StartIndex)
                    runs.Add(new CodeRun(source.Substring(position.StartIndex, stop - position.StartIndex), token.Kind, token));
                at = Math.Max(at, stop);
            }
            if (lineEnd > at)
                runs.Add(Blank(source, lineNo, line.StartPos, at, lineEnd));
            return runs.ToArray();
        }

        private static CodeRun Blank(string source, int lineNo, int lineStart, int from, int to) =>
            new CodeRun(source.Substring(from, to - from), CodeKind.Default,
                CodeToken.NewLexical(new Position(lineNo, from - lineStart, from, to - 1), CodeKind.Default));
    }
}
