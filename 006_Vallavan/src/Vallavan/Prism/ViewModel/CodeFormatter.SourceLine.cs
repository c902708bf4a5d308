/*
 * Defines the formatter's line data types and the pipeline stages that turn a code fragment's
 * containers into numbered display lines. PipeLine holds the formatting options, the input
 * containers and the fragment being formatted. Each stage method wraps its input sequence in an
 * enumerable object, along with the starting state that stage needs. Convert2CodeLinesDEBUG shows
 * the intended order: whitespace and comments, excess indentation, namespace names, optimization,
 * code lines, then line numbers. SourceLine and CodeFragment are immutable records that compare by
 * value.
 */
using System;
using System.Collections; // Needed for IStructuralEquatable, IStructuralComparable, and IComparer
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeFormatter
    {
        [Serializable]
        public partial class CodeLine
        {
            /// <summary>
            /// Full source text; a line is located by an offset into it rather than by holding its
            /// own copy.
            /// </summary>
            internal string source;
            internal QualifiedObjectReference owner;
            internal Options context;
            internal IEnumerable<Container> containers;
            /// <summary>
            /// Offset in source where this line starts; StopPos, Text and the identifier sequence
            /// all measure from here.
            /// </summary>
            internal int absoluteStartIndex;
            internal FSharpOption<UIElement> uiCache;
            /// <summary>
            /// Both line numbers start at zero unless a later step assigns them.
            /// </summary>
            internal int objectLineNo = 0;
            internal int procedureLineNo = 0;

            public int StopPos
            {
                get
                {
                    // Recomputed on every access by scanning forward from absoluteStartIndex with
                    // StringTokenization.endOfLine; the result is not cached.
                    int num = StringTokenization.endOfLine(
                        source, absoluteStartIndex);
                    return num;
                }
            }

            public string Text
            {
                get
                {
                    // The length is the end-of-line offset minus the start, so a line starting at
                    // 10 whose end is found at 25 yields 15 characters.
                    string result = source.Substring(absoluteStartIndex,
                        StringTokenization.endOfLine(source, absoluteStartIndex) -
                        absoluteStartIndex);
                    return result;
                }
            }

            public IEnumerable<Syntax.Identifier> Identifiers
            {
                get
                {
                    // Every access builds a fresh enumerable over this line, so separate
                    // enumerations do not share progress.
                    return new IdentifierEnumerable(this, null, 0, null);
                }
            }
        }

        [Serializable]
        public partial class PipeLine
        {
            internal Options context;
            internal IEnumerable<Container> containers;
            internal CodeFragment codeFragment;

            public IEnumerable<Container> WhitespaceAndComments(
                IEnumerable<Container> containers)
            {
                string source = this.codeFragment.Source;
                StringRange range = this.codeFragment.FragmentRange;
                // A mutable cell starting at the fragment's first character; it is handed to the
                // enumerable so the position can move forward as containers are consumed.
                FSharpRef<int> pos = new FSharpRef<int>(range.StartIndex);

                return new FragmentContainers(containers, source, range, pos, null, null, 0, null);
            }

            public IEnumerable<Container> ExcessiveIndentation(IEnumerable<Container> containers)
            {
                // The containers are cached because they are read twice: once here to find the
                // smallest indentation, and again by the returned sequence. Without the cache, the
                // source sequence would be evaluated twice.
                IEnumerable<Container> cachedList = SeqModule.Cache(containers);
                int leastIndentation = findLeastIndentation(this, cachedList);
                // A per-call flag that starts true, so each sequence returned here treats its own
                // first line separately.
                FSharpRef<bool> isFirstLine = new FSharpRef<bool>(true);

                return new ExcessiveIndentEnumerable(this, cachedList, leastIndentation, isFirstLine, null, 0, null);
            }

            public IEnumerable<Container> FormatNamespaceNames(IEnumerable<Container> containers)
            {
                // The default QualifiedName is passed as the enumerable's starting name value.
                QualifiedName emptyName = default(QualifiedName);
                return new NamespaceNameEnumerable(this, containers, null, null, null, null, emptyName, null, null, null, null, null, 0, null);
            }

            public IEnumerable<Container> Optimize(IEnumerable<Container> containers)
            {
                // Containers are buffered in candidates, and waitingBlanks starts with no pending
                // container. Both live only as long as the returned sequence.
                List<Container> candidates = new List<Container>();
                FSharpRef<FSharpOption<Container>> waitingBlanks = new FSharpRef<FSharpOption<Container>>(null);

                return new BufferedContainerSequence(this, containers, candidates, waitingBlanks, null, null, 0, null);
            }

            /// <summary>
            /// The attribute marks each parameter as a separate argument group, so F# callers can
            /// apply the arguments in curried form.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public IEnumerable<Container> Debug(StringBuilder sb, string step, IEnumerable<Container> containers)
            {
                return new DebugDumpSequence(this, sb, step, containers, null, 0, null);
            }

            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public IEnumerable<CodeLine> CodeLines(bool showComments, IEnumerable<Container> containers)
            {
                // The qualified reference of the node being formatted is captured once and
                // supplied to the line-building enumerable.
                QualifiedObjectReference objRef = this.context.nodeContext.QualifiedObjectRef;
                // codeLineParts gathers the containers of the line being built. lastPos starts at
                // the fragment's start index and tracks how far the source has been consumed.
                FSharpRef<List<Container>> codeLineParts = new FSharpRef<List<Container>>(new List<Container>());
                FSharpRef<int> lastPos = new FSharpRef<int>(this.codeFragment.FragmentRange.StartIndex);
                Position position = default(Position);

                return new CodeLineEnumerable(this, showComments, containers, objRef, codeLineParts, lastPos, position, null, null, null, 0, null);
            }

            [CompilationArgumentCounts(new int[] { 1, 1 })]
            public IEnumerable<CodeLine> LineNumbers(int procedureOffsetLineNo, IEnumerable<CodeLine> lines)
            {
                // MapIndexed passes each line's zero-based index together with the line, and the
                // mapper also receives procedureOffsetLineNo.
                return SeqModule.MapIndexed(
                    (FSharpFunc<int, FSharpFunc<CodeLine, CodeLine>>)new LineNumberMapper(this, procedureOffsetLineNo),
                    lines);
            }

            public FSharpList<CodeLine> Convert2CodeLinesDEBUG(int procedureOffsetLineNo)
            {
                var pipeLine = this;

                // Each stage is materialized with ToList so its intermediate result can be dumped
                // afterwards. The stages must run in this order, because each one consumes the
                // previous stage's output.
                var _1 = SeqModule.ToList(containers);
                var _2 = SeqModule.ToList(pipeLine.WhitespaceAndComments(_1));
                var _3 = SeqModule.ToList(pipeLine.ExcessiveIndentation(_2));
                var _4 = SeqModule.ToList(pipeLine.FormatNamespaceNames(_3));
                var _5 = SeqModule.ToList(pipeLine.Optimize(_4));
                // Whether comments are shown comes from the context's default setting, not from a
                // caller argument.
                FSharpList<CodeLine> _6 = SeqModule.ToList(pipeLine.CodeLines(context.showCommentsByDefault, _5));
                FSharpList<CodeLine> _7 = SeqModule.ToList(pipeLine.LineNumbers(procedureOffsetLineNo, _6));

                var src = this.codeFragment.Source;
                var sb = new StringBuilder();
                // Only stages one to five are dumped; the code lines and numbered lines are
                // returned but not printed.
                formatSB(src, sb, "1", _1);
                formatSB(src, sb, "2", _2);
                formatSB(src, sb, "3", _3);
                formatSB(src, sb, "4", _4);
                formatSB(src, sb, "5", _5);
                // MessageBox.Show is modal, so the method does not return its lines until the
                // dialog is dismissed.
                MessageBox.Show("DEBUG: " + sb.ToString());

                return _7;
            }
        }

        [Serializable]
        public sealed partial class SourceLine : IEquatable<SourceLine>, IStructuralEquatable, IComparable<SourceLine>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Both fields are readonly and set only by the constructor, which keeps the hash and
            /// equality results stable.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int lineStartIndex2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly string lineText;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int StartIndex
            {
                [DebuggerNonUserCode]
                get { return this.lineStartIndex2; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Text
            {
                [DebuggerNonUserCode]
                get { return this.lineText; }
            }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(SourceLine))]
            public SourceLine(int startIndex, string text)
            {
                this.lineStartIndex2 = startIndex;
                this.lineText = text;
            }

            public override string ToString()
            {
                return "SourceLine { StartIndex = " + StartIndex
                    + "; Text = " + Text + " }";
            }

            /// <summary>
            /// Orders by StartIndex first and then by ordinal Text. For example, (5,"b") against
            /// (5,"a") has equal starts, so the ordinal comparison decides and returns a positive
            /// value. A null argument sorts before this instance.
            /// </summary>
            public int CompareTo(SourceLine obj)
            {
                if (this is { } x)
                {
                    if (obj is { } y)
                    {
                        int num;
                        IComparer gen_comp = LanguagePrimitives.GenericComparer;
                        int num2 = this.lineStartIndex2;
                        // Builds -1, 0 or 1 from two comparisons instead of subtracting, so very
                        // large or very negative indexes cannot overflow the result.
                        num = ((num2 > y.lineStartIndex2) ? 1 : 0) - ((num2 < y.lineStartIndex2) ? 1 : 0);
                        if (num < 0) return num;
                        if (num > 0) return num;
                        gen_comp = LanguagePrimitives.GenericComparer;
                        return StringComparer.Ordinal.Compare(this.lineText, y.lineText);
                    }
                    return 1;
                }
                if (obj is null) return 0;
                return -1;
            }

            public int CompareTo(object obj)
            {
                // The cast throws InvalidCastException when obj is not a SourceLine. A null
                // argument becomes a null SourceLine and compares as 1.
                return this.CompareTo((SourceLine)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // This overload applies the same start-then-ordinal-text ordering as the typed
                // CompareTo.
                SourceLine other = (SourceLine)obj;
                if (this is { } x)
                {
                    if (obj is { } y)
                    {
                        int num;
                        int num2 = this.lineStartIndex2;
                        num = ((num2 > other.lineStartIndex2) ? 1 : 0) - ((num2 < other.lineStartIndex2) ? 1 : 0);
                        if (num < 0) return num;
                        if (num > 0) return num;
                        return StringComparer.Ordinal.Compare(this.lineText, other.lineText);
                    }
                    return 1;
                }
                if (obj is null) return 0;
                return -1;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this is { } x)
                {
                    int num = 0;
                    // The hash mixes the Text hash first and then StartIndex, using shifts and a
                    // fixed constant at each step; a null Text contributes 0. Equal lines
                    // therefore hash equally, as Equals requires.
                    num = -1640531527 + ((((num << 6) + (num >> 2)) + ((this.lineText == null) ? 0 : this.lineText.GetHashCode())));
                    num = -1640531527 + ((((num << 6) + (num >> 2)) + this.lineStartIndex2));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Delegates to the structural overload, so both hash paths give the same value.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(SourceLine obj, IEqualityComparer comp)
            {
                if (this is { } x)
                {
                    if (obj is { } y)
                    {
                        if (this.lineStartIndex2 == y.lineStartIndex2)
                        {
                            // Two lines are equal only when both the start index and the ordinal
                            // text match, which matches the cases where CompareTo returns zero.
                            return StringComparer.Ordinal.Equals(this.lineText, y.lineText);
                        }
                        return false;
                    }
                    return false;
                }
                return obj is null;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var source = this;

                // Any object that is not a SourceLine, including null, is unequal.
                if (obj is SourceLine other)
                {
                    return source.Equals(other, comp);
                }

                return false;
            }

            public bool Equals(SourceLine obj)
            {
                if (this is { } x)
                {
                    if (obj is { } y)
                    {
                        if (this.lineStartIndex2 == y.lineStartIndex2)
                        {
                            // Uses the same ordinal text comparison as the structural Equals, so
                            // the two overloads always agree.
                            return StringComparer.Ordinal.Equals(this.lineText, y.lineText);
                        }
                        return false;
                    }
                    return false;
                }
                return obj is null;
            }

            public sealed override bool Equals(object obj)
            {
                // Routes through the typed Equals, so overriding Equals and GetHashCode stay
                // consistent for dictionary and set use.
                if (obj is SourceLine other)
                {
                    return this.Equals(other);
                }

                return false;
            }
        }

        [Serializable]
        public sealed partial class CodeFragment : IEquatable<CodeFragment>, IStructuralEquatable, IComparable<CodeFragment>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Source2 holds the whole source text and Range selects the fragment within it.
            /// PipeLine starts reading from Range.StartIndex.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly string Source2;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly StringRange Range;
            /// <summary>
            /// The fragment's starting line number, exposed as FragmentStartLineNo.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly int LineNumber;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Source
            {
                [DebuggerNonUserCode]
                get { return this.Source2; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public StringRange FragmentRange
            {
                [DebuggerNonUserCode]
                get { return this.Range; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int FragmentStartLineNo
            {
                [DebuggerNonUserCode]
                get { return this.LineNumber; }
            }

            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CodeFragment))]
            public CodeFragment(string source, StringRange fragmentRange, int fragmentStartLineNo)
            {
                this.Source2 = source;
                this.Range = fragmentRange;
                this.LineNumber = fragmentStartLineNo;
            }
        }
    }
}
