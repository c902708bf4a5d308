using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

// The members of the formatter's pipeline (containers to code lines) that its other pieces call
// and leave out: constructors, the tag numbers, tab widths and the sequences over the F#-style
// functions of CodeFormatter.LineSplitting.cs.
public static partial class CodeFormatter
{
    public abstract partial class Container
    {
        /// <summary>The tag of each kind of piece, as Position and Debug number them.</summary>
        public static class Tags
        {
            public const int KeywordContainer = 0;
            public const int IdentifierContainer = 1;
            public const int SetCurrentKeyContainer = 2;
            public const int TransferFieldsContainer = 3;
            public const int ClearRecordContainer = 4;
            public const int TableTriggerContainer = 5;
            public const int ObjectReferenceContainer = 6;
            public const int AssignOperatorContainer = 7;
            public const int DotOperatorContainer = 8;
            public const int SymbolOperatorContainer = 9;
            public const int TextOperatorContainer = 10;
            public const int SemicolonContainer = 11;
            public const int ColonContainer = 12;
            public const int CommaContainer = 13;
            public const int BracketContainer = 14;
            public const int NumericLiteralContainer = 15;
            public const int DateTimeLiteralContainer = 16;
            public const int BooleanLiteralContainer = 17;
            public const int TextLiteralContainer = 18;
            public const int TextLiteralSubsequentLineContainer = 19;
            public const int BlanksContainer = 20;
            public const int CommentContainer = 21;
            public const int NewlineContainer = 22;
        }
    }

    /// <summary>
    /// The width of a text with its tabs expanded, starting at a column: a tab runs to the next
    /// multiple of INDENTATION_SPACES, every other character takes one column.
    /// </summary>
    internal static int UntabbedLength(ReadOnlySpan<char> text, int column)
    {
        int col = column;
        foreach (char c in text)
            col = c == '\t' ? col + INDENTATION_SPACES - col % INDENTATION_SPACES : col + 1;
        return col - column;
    }

    public partial class CodeLine
    {
        public CodeLine(Options context, IEnumerable<Container> containers, QualifiedObjectReference owner, string source, int absoluteStartIndex)
        {
            this.context = context;
            this.containers = containers;
            this.owner = owner;
            this.source = source;
            this.absoluteStartIndex = absoluteStartIndex;
            this.uiCache = null;
        }
    }

    public partial class PipeLine
    {
        public PipeLine(Options context, CodeFragment codeFragment, IEnumerable<Container> containers)
        {
            this.context = context;
            this.codeFragment = codeFragment;
            this.containers = containers;
        }

        /// <summary>
        /// An expression's code lines: its pieces with the blanks and comments between them, less
        /// the indentation its lines share, namespaces resolved, blanks merged, cut into lines and
        /// numbered from the fragment's first line (Convert2CodeLinesDEBUG's steps, without the dump).
        /// </summary>
        public IEnumerable<CodeLine> ConvertExpresion2CodeLinesRegular() =>
            LineNumbers(0, CodeLines(context.showCommentsByDefault, Optimize(FormatNamespaceNames(ExcessiveIndentation(WhitespaceAndComments(containers))))));
    }

    /// <summary>
    /// An expression's pieces: the expression folded with the formatter's combiners, its names
    /// resolved from the node path it stands in.
    /// </summary>
    internal static IEnumerable<Container> ExpressionContainers(Expression exp, string source, NodePath nodePath, WorkspaceSymbolIndex index) =>
        Folder.Folder.cataExpression(exp, nodePath, NodePathContextBuilderModule.NodePathContextBuilder(index), RecursionControlModule.FullyRecursive,
            Enumerable.Empty<Container>(), Combiners(source, nodePath, index).ExpCombiners);

    public sealed partial class SourceLine
    {
        /// <summary>A non-blank line of a fragment: its text and where it starts in the fragment.</summary>
        public SourceLine(CodeFragment fragment, string text, StringRange range, int startIndex) : this(startIndex, text)
        {
        }
    }

    internal sealed partial class IndentMarkerSequence
    {
        public IndentMarkerSequence(Container @this, string source, int indent, int pc, Inline current)
        {
            this.@this = @this;
            this.source = source;
            this.indent = indent;
            this.pc = pc;
            this.current = current;
        }
    }

    /// <summary>The fragment's lines as source lines (sourceLines).</summary>
    internal sealed partial class SourceLineSequence
    {
        public CodeFragment @this;
        public IEnumerable<LineToken> lines;
        public IEnumerator<SourceLine> @enum;
        public int State;
        public SourceLine current;

        public SourceLineSequence(CodeFragment @this, IEnumerable<LineToken> lines, IEnumerator<SourceLine> @enum, int state, SourceLine current)
        {
            this.@this = @this;
            this.lines = lines;
            this.@enum = @enum;
            this.State = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<SourceLine> next)
        {
            if (State == 0)
            {
                @enum = sourceLines(@this, lines).GetEnumerator();
                State = 1;
            }
            if (State == 1 && @enum.MoveNext())
            {
                current = @enum.Current;
                return 1;
            }
            Close();
            return 0;
        }

        public override void Close()
        {
            if (State == 1)
                @enum.Dispose();
            State = 3;
            current = null;
        }
    }

    /// <summary>The containers cut into code lines at each newline piece (createLines).</summary>
    internal sealed class CodeLineEnumerable : IEnumerable<CodeLine>
    {
        readonly PipeLine pipeLine;
        readonly bool showComments;
        readonly IEnumerable<Container> containers;
        readonly QualifiedObjectReference owner;
        readonly FSharpRef<List<Container>> codeLineParts;
        readonly FSharpRef<int> lastPos;

        public CodeLineEnumerable(PipeLine pipeLine, bool showComments, IEnumerable<Container> containers, QualifiedObjectReference owner,
            FSharpRef<List<Container>> codeLineParts, FSharpRef<int> lastPos, Position position,
            IEnumerator<Container> @enum, Container container, IEnumerator<CodeLine> enum0, int pc, CodeLine current)
        {
            this.pipeLine = pipeLine;
            this.showComments = showComments;
            this.containers = containers;
            this.owner = owner;
            this.codeLineParts = codeLineParts;
            this.lastPos = lastPos;
        }

        public IEnumerator<CodeLine> GetEnumerator() =>
            createLines(pipeLine, showComments, owner, containers, new List<Container>(codeLineParts.Value), lastPos.Value).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The containers passed through, each one written to the trace of a pipeline step (debugContainers).</summary>
    internal sealed class DebugDumpSequence : IEnumerable<Container>
    {
        readonly PipeLine pipeLine;
        readonly StringBuilder sb;
        readonly string step;
        readonly IEnumerable<Container> containers;

        public DebugDumpSequence(PipeLine pipeLine, StringBuilder sb, string step, IEnumerable<Container> containers, IEnumerator<Container> @enum, int pc, Container current)
        {
            this.pipeLine = pipeLine;
            this.sb = sb;
            this.step = step;
            this.containers = containers;
        }

        public IEnumerator<Container> GetEnumerator() => debugContainers(pipeLine, sb, step, containers).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Numbers the i-th line: its line in the object is the fragment's first line plus i, its line
    /// in the procedure that minus the procedure's first line (as numberLines does).
    /// </summary>
    [Serializable]
    internal sealed class LineNumberMapper : OptimizedClosures.FSharpFunc<int, CodeLine, CodeLine>
    {
        public PipeLine pipeLine;
        public int procedureOffsetLineNo;

        internal LineNumberMapper(PipeLine pipeLine, int procedureOffsetLineNo)
        {
            this.pipeLine = pipeLine;
            this.procedureOffsetLineNo = procedureOffsetLineNo;
        }

        public override CodeLine Invoke(int i, CodeLine line)
        {
            line.objectLineNo = pipeLine.codeFragment.LineNumber + i;
            line.procedureLineNo = line.objectLineNo - procedureOffsetLineNo;
            return line;
        }
    }

    /// <summary>
    /// The least indentation of the lines: the width of the blanks each line starts with, a line
    /// that starts with other text counting 0. Blank lines are left out, and so is the first line
    /// when it starts with text (a fragment may start in the middle of its first line).
    /// </summary>
    internal static int findLeastIndentation(PipeLine pipeLine, IEnumerable<Container> containers)
    {
        int? least = null;
        bool atLineStart = true;
        bool firstLine = true;
        int? pending = null;
        foreach (var container in containers)
        {
            if (container.Tag == Container.Tags.NewlineContainer)
            {
                atLineStart = true;
                firstLine = false;
                pending = null;
                continue;
            }
            if (!atLineStart)
                continue;
            if (container is Container.BlanksContainer blanks && pending == null)
            {
                pending = blanks.item1.StopIndex - blanks.item1.StartIndex;
                continue;
            }
            int width = pending ?? 0;
            if (pending != null || !firstLine)
                least = least == null ? width : Math.Min(least.Value, width);
            atLineStart = false;
            pending = null;
        }
        return least ?? 0;
    }

    /// <summary>Writes the containers of a pipeline step to the trace, one a line.</summary>
    internal static void formatSB(string source, StringBuilder sb, string step, IEnumerable<Container> containers)
    {
        foreach (var container in containers)
            sb.AppendLine().Append(step).Append(" :").Append(container.Debug(source));
    }
}
