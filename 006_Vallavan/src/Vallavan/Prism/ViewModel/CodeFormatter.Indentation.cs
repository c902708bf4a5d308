/*
 * Breaks source text into a flat, lazily produced stream of Container values using hand-driven
 * GeneratedSequenceBase state machines. In each, GenerateNext returns 1 to yield LastGenerated, 0
 * to finish, or 2 to hand over to the sequence placed in next. LineTokenEnumerator splits one text
 * span into newline, blank and comment containers. SourceContainerEnumerator feeds it the gap of
 * source between a shared offset and a stop index, ContainerChildren emits such a gap and then a
 * given container, and FragmentContainers runs SplitContainerText per container before tokenizing
 * what is left of the fragment. These four share one FSharpRef<int> offset marking the first
 * unconsumed absolute index, so they must be consumed in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    internal sealed partial class LineTokenEnumerator : GeneratedSequenceBase<Container>
    {
        /// <summary>
        /// Resumes from StateCode: 0 starts, 2 follows a newline container, 3 and 4 follow a
        /// whole-line container, 5 follows leading blanks, 6 follows the trimmed part, 7 follows
        /// trailing blanks, and 8 is finished. For example, with offset 100 and a token "  ab " at
        /// 10..15, successive calls yield blanks 110..112, a comment container 112..114 and blanks
        /// 114..115.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            bool advance = true;
            switch (StateCode)
            {
                case 1:
                    advance = false;
                    break;
                case 2:
                    break;
                case 3:
                case 4:
                case 7:
                    ResetTokenState();
                    break;
                case 5:
                    return YieldCommentPart();
                case 6:
                    // The whitespace after the trimmed part becomes a separate blanks container
                    // that ends at the token's own stop index.
                    string trailing = str.Substring(trimRange.StopIndex);
                    if (trailing.Length != 0)
                    {
                        int trailingStart = offset.contents + token.Range.StartIndex + trimRange.StopIndex;
                        int trailingStop = offset.contents + token.Range.StopIndex;
                        StateCode = 7;
                        current = Container.NewBlanksContainer(new Position(token.LineNo, 0, trailingStart, trailingStop), FSharpValueOption<int>.ValueNone);
                        return 1;
                    }

                    // With no trailing whitespace, the token is done, so its fields are cleared
                    // and the next token is read at once.
                    ResetTokenState();
                    break;
                case 8:
                    current = null;
                    return 0;
                default:
                    // The trimmed extent of the whole text is kept so that a blank line inside it
                    // counts as part of the comment, while blank lines before or after it stay
                    // blanks.
                    StringRange stringRange = StringTypeExtensionsForStringRange.TrimRange(text);
                    commentStart = stringRange.StartIndex;
                    commentStop = stringRange.StopIndex;
                    // This tokenizer enumerator stays open across calls and is disposed at
                    // exhaustion or in Close.
                    @enum = StringTokenization.tokenizeLines(text).GetEnumerator();
                    StateCode = 1;
                    break;
            }

            if (advance && @enum.MoveNext())
            {
                LineToken lineToken = @enum.Current;
                // Any token that is not a TextToken is handled as a NewlineToken.
                if (!(lineToken is LineToken.TextToken textToken))
                {
                    LineTokenInfo item = ((LineToken.NewlineToken)(object)lineToken).Item;
                    StateCode = 2;
                    // Token ranges are relative to text, so offset.contents is added to make them
                    // absolute; it is read on every yield and must stay fixed while this sequence
                    // runs.
                    int newlineStart = offset.contents + item.Range.StartIndex;
                    int newlineStop = offset.contents + item.Range.StopIndex;
                    current = Container.NewNewlineContainer(new Position(item.LineNo, 0, newlineStart, newlineStop));
                    return 1;
                }

                token = textToken.Item;
                str = text.Substring(token.Range.StartIndex, token.Range.Length);
                trimRange = StringTypeExtensionsForStringRange.TrimRange(str);
                // The line is empty or whitespace only, so it yields one container covering the
                // whole token.
                if (trimRange.Length == 0)
                {
                    // The token must lie entirely within the trimmed extent of text to be classed
                    // as a comment line.
                    if (commentStart <= token.Range.StartIndex && token.Range.StopIndex <= commentStop)
                    {
                        StateCode = 3;
                        int commentTokenStart = offset.contents + token.Range.StartIndex;
                        int commentTokenStop = offset.contents + token.Range.StopIndex;
                        current = Container.NewCommentContainer(new Position(token.LineNo, 0, commentTokenStart, commentTokenStop));
                        return 1;
                    }

                    int blankStart = offset.contents + token.Range.StartIndex;
                    int blankStop = offset.contents + token.Range.StopIndex;
                    StateCode = 4;
                    current = Container.NewBlanksContainer(new Position(token.LineNo, 0, blankStart, blankStop), FSharpValueOption<int>.ValueNone);
                    return 1;
                }

                string leading = str.Substring(0, trimRange.StartIndex);
                // Leading whitespace is emitted first, and state 5 makes the next call yield the
                // trimmed part.
                if (leading.Length != 0)
                {
                    int leadingStart = offset.contents + token.Range.StartIndex;
                    int leadingStop = offset.contents + token.Range.StartIndex + trimRange.StartIndex;
                    StateCode = 5;
                    current = Container.NewBlanksContainer(new Position(token.LineNo, 0, leadingStart, leadingStop), FSharpValueOption<int>.ValueNone);
                    return 1;
                }

                // Without leading whitespace, the trimmed part is yielded straight away.
                return YieldCommentPart();
            }

            // The tokenizer is exhausted, so its enumerator is released and the per-run fields are
            // cleared before ending.
            StateCode = 8;
            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            @enum = null;
            commentStop = 0;
            commentStart = 0;
            current = null;
            return 0;
        }

        /// <summary>
        /// Yields the non-blank middle of the current token as a comment container. State 6 makes
        /// the next call look for trailing whitespace. Both the path without leading blanks and
        /// state 5 reach this method.
        /// </summary>
        private int YieldCommentPart()
        {
            StateCode = 6;
            int startIndex = offset.contents + token.Range.StartIndex + trimRange.StartIndex;
            int stopIndex = offset.contents + token.Range.StartIndex + trimRange.StopIndex;
            current = Container.NewCommentContainer(new Position(token.LineNo, 0, startIndex, stopIndex));
            return 1;
        }

        /// <summary>
        /// Clears the fields that describe a single token, so nothing from one line leaks into the
        /// next.
        /// </summary>
        private void ResetTokenState()
        {
            trimRange = default(StringRange);
            str = null;
            token = default(LineTokenInfo);
        }

        /// <summary>
        /// Each pass sets the terminal state before disposing, so a throwing Dispose cannot loop
        /// forever. The exception is kept and rethrown after the loop. In state 0 no tokenizer
        /// enumerator has been created yet, so nothing is disposed.
        /// </summary>
        public override void Close()
        {
            Exception error = null;
            while (StateCode != 8)
            {
                try
                {
                    if (StateCode != 0)
                    {
                        StateCode = 8;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                    }

                    StateCode = 8;
                    current = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Reports that Close has work to do while the tokenizer enumerator may still be open.
        /// </summary>
        public override bool CheckClose => StateCode != 0 && StateCode != 8;

        [DebuggerNonUserCode]
        public override Container LastGenerated => current;

        [DebuggerNonUserCode]
        public override IEnumerator<Container> GetFreshEnumerator()
        {
            // A fresh run reuses the same offset reference and text with all other state cleared,
            // so its positions depend on offset's value when it is enumerated.
            return new LineTokenEnumerator(offset, text, 0, 0, default(LineTokenInfo), null, default(StringRange), null, 0, null);
        }
    }

    /// <summary>
    /// Yields the containers for the source between offset.contents and nextPos, and afterwards
    /// moves offset to nextPos.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SourceContainerEnumerator : GeneratedSequenceBase<Container>
    {
        public string source;

        /// <summary>
        /// Shared with the other enumerators; it holds the absolute start of the gap while this
        /// sequence runs.
        /// </summary>
        public FSharpRef<int> offset;

        /// <summary>
        /// Absolute, exclusive end of the gap to tokenize.
        /// </summary>
        public int nextPos;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Container> @enum;

        /// <summary>
        /// 0 means not started, 1 means the inner enumerator was just created, 2 means a container
        /// was yielded, and 3 means finished.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Container current;

        public SourceContainerEnumerator(string source, FSharpRef<int> offset, int nextPos, IEnumerator<Container> @enum, int state, Container current)
        {
            this.source = source;
            this.offset = offset;
            this.nextPos = nextPos;
            this.@enum = @enum;
            this.state = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            bool advance = true;
            switch (state)
            {
                case 1:
                    advance = false;
                    break;
                case 2:
                    break;
                case 3:
                    current = null;
                    return 0;
                default:
                    // An empty or inverted gap yields nothing and leaves offset unchanged. For
                    // example, offset 40 with nextPos 40 ends at once.
                    if (offset.contents >= nextPos)
                    {
                        state = 3;
                        current = null;
                        return 0;
                    }

                    // The gap runs from offset to nextPos. For example, offset 40 and nextPos 52
                    // take 12 characters starting at 40.
                    string str = source.Substring(offset.contents, nextPos - offset.contents);
                    // TokenizeLines receives the offset reference together with text that begins
                    // at offset.contents.
                    @enum = TokenizeLines(offset, str).GetEnumerator();
                    state = 1;
                    break;
            }

            if (advance && @enum.MoveNext())
            {
                Container container = @enum.Current;
                state = 2;
                current = container;
                return 1;
            }

            state = 3;
            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            @enum = null;
            // Offset moves only after the inner sequence is exhausted, so it keeps marking the
            // gap's start while that sequence runs.
            offset.contents = nextPos;
            current = null;
            return 0;
        }

        /// <summary>
        /// Same close pattern as the other enumerators: enter the terminal state first, then
        /// dispose, and rethrow any captured exception.
        /// </summary>
        public override void Close()
        {
            Exception error = null;
            while (state != 3)
            {
                try
                {
                    if (state == 1 || state == 2)
                    {
                        state = 3;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                    }

                    state = 3;
                    current = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Close matters only while the inner enumerator exists, that is, in states 1 and 2.
        /// </summary>
        public override bool CheckClose => state == 1 || state == 2;

        [DebuggerNonUserCode]
        public override Container LastGenerated => current;

        [DebuggerNonUserCode]
        public override IEnumerator<Container> GetFreshEnumerator()
        {
            // Restarts with the same shared offset reference, so the gap is recomputed from its
            // current value.
            return new SourceContainerEnumerator(source, offset, nextPos, null, 0, null);
        }
    }

    /// <summary>
    /// Yields the containers for the source before a container's start, then the container itself,
    /// and then moves offset past the container.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ContainerChildren : GeneratedSequenceBase<Container>
    {
        public string source;

        public FSharpRef<int> offset;

        public Container container;

        /// <summary>
        /// Caches container.Position for the run and is reset once offset has been advanced.
        /// </summary>
        public Position position;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Container> @enum;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Container current;

        public ContainerChildren(string source, FSharpRef<int> offset, Container container, Position position, IEnumerator<Container> @enum, int state, Container current)
        {
            this.source = source;
            this.offset = offset;
            this.container = container;
            this.position = position;
            this.@enum = @enum;
            this.state = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            bool advance = true;
            switch (state)
            {
                case 1:
                    advance = false;
                    break;
                case 2:
                    break;
                case 3:
                    // Runs on the call after the container was yielded. For example, for a
                    // container at 52..60 with offset 40, the gap 40..52 and the container are
                    // yielded, and only then does offset become 60.
                    offset.contents = position.StopIndex;
                    position = default(Position);
                    state = 4;
                    current = null;
                    return 0;
                case 4:
                    current = null;
                    return 0;
                default:
                    position = container.Position;
                    // The gap ends at the container's start, so if offset has already reached that
                    // start, no gap containers appear.
                    @enum = EnumerateSourceContainers(source, offset, position.StartIndex).GetEnumerator();
                    state = 1;
                    break;
            }

            if (advance && @enum.MoveNext())
            {
                Container child = @enum.Current;
                state = 2;
                current = child;
                return 1;
            }

            // The terminal state is set before Dispose, so a throwing Dispose leaves the sequence
            // finished.
            state = 4;
            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            @enum = null;
            // State 3 makes the next call advance offset after the container itself has been
            // yielded.
            state = 3;
            current = container;
            return 1;
        }

        public override void Close()
        {
            Exception error = null;
            while (state != 4)
            {
                try
                {
                    if (state == 1 || state == 2)
                    {
                        state = 4;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                    }

                    state = 4;
                    current = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (error != null)
            {
                throw error;
            }
        }

        public override bool CheckClose => state == 1 || state == 2;

        [DebuggerNonUserCode]
        public override Container LastGenerated => current;

        [DebuggerNonUserCode]
        public override IEnumerator<Container> GetFreshEnumerator()
        {
            // Restarts with the same container and offset reference, rereading the position on
            // first use.
            return new ContainerChildren(source, offset, container, default(Position), null, 0, null);
        }
    }

    /// <summary>
    /// For each container, yields the parts produced by SplitContainerText, then tokenizes any text
    /// left between offset and the fragment's stop index.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class FragmentContainers : GeneratedSequenceBase<Container>
    {
        public IEnumerable<Container> containers;

        public string source;

        public StringRange fragmentRange;

        public FSharpRef<int> offset;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Container> @enum;

        /// <summary>
        /// Enumerator over the parts of the current container, replaced for each outer container.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Container> enum0;

        /// <summary>
        /// 0 means not started, 1 means between containers, 2 means an inner enumerator was just
        /// made, 3 means a part was yielded, 4 means the tail was handed over, and 5 means
        /// finished.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int state;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Container current;

        public FragmentContainers(IEnumerable<Container> containers, string source, StringRange fragmentRange, FSharpRef<int> offset, IEnumerator<Container> @enum, IEnumerator<Container> enum0, int state, Container current)
        {
            this.containers = containers;
            this.source = source;
            this.fragmentRange = fragmentRange;
            this.offset = offset;
            this.@enum = @enum;
            this.enum0 = enum0;
            this.state = state;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            bool outerActive = true;
            bool innerActive = false;
            switch (state)
            {
                case 1:
                    outerActive = false;
                    break;
                case 2:
                    state = 1;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
                    enum0 = null;
                    break;
                case 3:
                    innerActive = true;
                    break;
                case 4:
                    state = 5;
                    current = null;
                    return 0;
                case 5:
                    current = null;
                    return 0;
                default:
                    @enum = containers.GetEnumerator();
                    state = 1;
                    break;
            }

            // Drains the current container's parts before advancing to the next container. State 3
            // resumes straight into the inner loop.
            while (outerActive)
            {
                if (innerActive)
                {
                    if (enum0.MoveNext())
                    {
                        Container part = enum0.Current;
                        state = 3;
                        current = part;
                        return 1;
                    }

                    state = 1;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
                    enum0 = null;
                }

                if (!@enum.MoveNext())
                {
                    break;
                }

                Container container = @enum.Current;
                // SplitContainerText gets the shared offset, which decides how much text remains
                // for the tail step.
                enum0 = SplitContainerText(source, offset, container).GetEnumerator();
                state = 2;
                innerActive = true;
            }

            state = 5;
            LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            @enum = null;
            // Text remains before the fragment's end. For example, offset 90 with a stop index of
            // 100 tokenizes the last 10 characters.
            if (offset.contents < fragmentRange.StopIndex)
            {
                state = 4;
                next = TokenizeLines(offset, source.Substring(offset.contents, fragmentRange.StopIndex - offset.contents));
                // Returning 2 hands enumeration to the tail sequence in next. State 4 makes any
                // later call finish.
                return 2;
            }

            state = 5;
            current = null;
            return 0;
        }

        /// <summary>
        /// Disposes the inner part enumerator before the outer container enumerator, with each step
        /// moving toward state 5 first.
        /// </summary>
        public override void Close()
        {
            Exception error = null;
            while (state != 5)
            {
                try
                {
                    if (state == 2 || state == 3)
                    {
                        state = 1;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
                    }

                    if (state == 1)
                    {
                        state = 5;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                    }

                    state = 5;
                    current = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// States 1 to 3 may hold open enumerators, so they need Close.
        /// </summary>
        public override bool CheckClose => state == 1 || state == 2 || state == 3;

        [DebuggerNonUserCode]
        public override Container LastGenerated => current;

        [DebuggerNonUserCode]
        public override IEnumerator<Container> GetFreshEnumerator()
        {
            return new FragmentContainers(containers, source, fragmentRange, offset, null, null, 0, null);
        }
    }

    /// <summary>
    /// Predicate that is false for whitespace other than '\n', and true for a newline or any
    /// non-whitespace character. Scanning "  \tx" stops at index 3, and scanning "  \n" stops at
    /// index 2. One shared Instance serves all callers.
    /// </summary>
    [Serializable]
    internal sealed class IndentationSearch : FSharpFunc<char, bool>
    {
        internal static readonly IndentationSearch Instance = new IndentationSearch();

        [DebuggerNonUserCode]
        internal IndentationSearch()
        {
        }

        public override bool Invoke(char c)
        {
            if (char.IsWhiteSpace(c))
            {
                return c == '\n';
            }

            return true;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class ExcessiveIndentEnumerable : GeneratedSequenceBase<Container>
    {
        public PipeLine Pipeline;

        public IEnumerable<Container> containers;

        public int indent;

        /// <summary>
        /// A mutable flag held by reference, so its value survives across enumerations that share
        /// it.
        /// </summary>
        public FSharpRef<bool> atBeginningOfLine;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<Container> @enum;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int State;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Container current;

        /// <summary>
        /// Stores the captured inputs and iteration state unchanged. A state of 0 with a null
        /// enumerator describes a run that has not started.
        /// </summary>
        public ExcessiveIndentEnumerable(PipeLine pipeline, IEnumerable<Container> containers, int indent, FSharpRef<bool> atBeginningOfLine, IEnumerator<Container> @enum, int state, Container current)
        {
            Pipeline = pipeline;
            this.containers = containers;
            this.indent = indent;
            this.atBeginningOfLine = atBeginningOfLine;
            this.@enum = @enum;
            State = state;
            this.current = current;
        }
    }
}
