/*
 * CodeFragment pairs a source string with a character range in it and the line number where that
 * range starts, and gives equality, ordering and hashing over those three fields. It can also
 * return the range's text, scan characters, split the text into source lines, and be built from a
 * pair of body positions or from an expression position. The static helpers turn stretches of
 * source text into comment, blank and newline containers, with positions shifted to absolute
 * indexes in the full source. A shared mutable offset records how much of the source has been
 * consumed, so ofBody calls must come in increasing position order and each sequence must be
 * enumerated to its end.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;

public static partial class CodeViewModels
{
    public sealed partial class CodeFragment : IEquatable<CodeFragment>, IStructuralEquatable, IComparable<CodeFragment>, IComparable, IStructuralComparable
    {
        public StringRange FragmentRange
        {
            get { return region; }
        }

        public int FragmentStartLineNo
        {
            get { return codeline; }
        }

        /// <summary>
        /// Stores the arguments as given, with no check that the range lies inside the source.
        /// </summary>
        public CodeFragment(string source, StringRange fragmentRange, int fragmentStartLineNo)
        {
            this.source = source;
            region = fragmentRange;
            codeline = fragmentStartLineNo;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CodeFragment, string>>(
                new PrintfFormat<FSharpFunc<CodeFragment, string>, Unit, string, string, CodeFragment>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by source (ordinal), then by region (through the F# generic comparer), then by
        /// start line. Any fragment sorts after null, because a null argument returns 1.
        /// </summary>
        public int CompareTo(CodeFragment obj)
        {
            if (obj == null)
            {
                return 1;
            }

            IComparer comp = LanguagePrimitives.GenericComparer;
            int tupledArg = string.CompareOrdinal(source, obj.source);

            if (tupledArg < 0)
                return tupledArg;
            else if (tupledArg > 0)
                return tupledArg;

            int tupledArg_1 = region.CompareTo((object)obj.region, comp);

            if (tupledArg_1 < 0)
                return tupledArg_1;
            else if (tupledArg_1 > 0)
                return tupledArg_1;

            return codeline.CompareTo(obj.codeline);
        }

        public int CompareTo(object obj)
        {
            // A null argument passes the cast and compares as greater; any other type throws
            // InvalidCastException.
            return CompareTo((CodeFragment)obj);
        }

        /// <summary>
        /// Same ordering as the typed CompareTo, but the given comparer is used only for the
        /// region; source is still compared ordinally and the line number by int comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            CodeFragment x = (CodeFragment)obj;
            if (x == null)
            {
                return 1;
            }

            int tupledArg = string.CompareOrdinal(source, x.source);

            if (tupledArg < 0)
                return tupledArg;
            else if (tupledArg > 0)
                return tupledArg;

            int tupledArg_1 = region.CompareTo((object)x.region, comp);

            if (tupledArg_1 < 0)
                return tupledArg_1;
            else if (tupledArg_1 > 0)
                return tupledArg_1;

            return codeline.CompareTo(x.codeline);
        }

        /// <summary>
        /// Hashes start line, then region, then source. Each step adds the field's hash and the
        /// shifted previous value to a fixed constant, and overflow wraps. The fields match the
        /// ones Equals compares, so equal fragments hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hc = 0;
            hc = -1640531527 + (codeline + ((hc << 6) + (hc >> 2)));
            hc = -1640531527 + (region.GetHashCode(comp) + ((hc << 6) + (hc >> 2)));
            // A null source adds 0. The string's own hash is used rather than comp, which matches
            // the ordinal string.Equals in both Equals overloads.
            int i1 = source == null ? 0 : source.GetHashCode();
            hc = -1640531527 + (i1 + ((hc << 6) + (hc >> 2)));
            return hc;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Equal only when source (ordinal), region (through comp) and start line all match; null
        /// gives false.
        /// </summary>
        public bool Equals(CodeFragment obj, IEqualityComparer comp)
        {
            if (obj != null)
            {
                if (string.Equals(source, obj.source))
                {
                    if (region.Equals((object)obj.region, comp))
                        return codeline == obj.codeline;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Null or a non-CodeFragment gives false rather than throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            CodeFragment y = obj as CodeFragment;
            if (y == null)
                return false;
            return Equals(y, comp);
        }

        /// <summary>
        /// StopIndex is treated as exclusive. For example, start 4 and stop 9 return the 5
        /// characters at indexes 4 to 8. Equal indexes give an empty string through Substring, and
        /// stop below start returns "" directly.
        /// </summary>
        public string Text
        {
            get
            {
                int startIndex = region.StartIndex;
                int stopIndex = region.StopIndex;
                if (stopIndex < startIndex)
                    return "";
                else
                    return source.Substring(startIndex, stopIndex - startIndex);
            }
        }

        /// <summary>
        /// Checks up to count characters of the whole source starting at startIndex, not of the
        /// fragment text. It returns the offset from startIndex of the first match. For example,
        /// with source "ab;c", startIndex 1 and count 3, it tests 'b' and then ';', so it returns
        /// Some(1). It returns None (null) when nothing matches or count is 0 or less. Indexes past
        /// the source end throw.
        /// </summary>
        public FSharpOption<int> IndexOf(int startIndex, int count, FSharpFunc<char, bool> predicate)
        {
            int i = 0;
            FSharpOption<int> ret = null;
            while (i < count && ret == null)
            {
                char c = source[startIndex + i];
                if (predicate.Invoke(c))
                    ret = FSharpOption<int>.Some(i);
                i = i + 1;
            }
            return ret;
        }

        public IEnumerable<SourceLine> Lines
        {
            get
            {
                // Newline tokens are dropped, so each remaining token is one line's text without
                // its line break.
                IEnumerable<LineToken> lines = SeqModule.Filter(
                    FSharpFunc<LineToken, bool>.FromConverter(line => line.IsTextToken),
                    StringTokenization.TokenizeLines(Text));
                return SourceLines(this, lines);
            }
        }

        /// <summary>
        /// Expects exactly the begin and end markers of a body. The content runs from just after
        /// the begin marker to just before the end marker, trimmed by the tokenization helpers. A
        /// wrong position count or a failed forward trim raises through
        /// PrintFormatToStringThenFail.
        /// </summary>
        public static CodeFragment OfBody(string source, ImmutableArray<Position> bodyPositions)
        {
            if (bodyPositions.Length != 2)
                PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(
                    new PrintfFormat<Unit, Unit, string, Unit, int>("Expected 2 body positions (begin and end), but found: %d%P()", new object[] { bodyPositions.Length }, null));
            Position begPosition = bodyPositions[0];
            Position endPosition = bodyPositions[1];
            int trimmedStart = StringTokenization.TrimForwardOverNewline(source, begPosition.StopIndex);
            if (trimmedStart == -1)
                PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(
                    new PrintfFormat<Unit, Unit, string, Unit, int>("Expected TrimForwardOverNewline to find something. index = %d%P()", new object[] { begPosition.StopIndex }, null));
            // Trimming starts one character before the end marker, so the marker itself is never
            // included.
            int trimmedEnd = StringTokenization.TrimBackToNewline(source, endPosition.StartIndex - 1);
            StringRange trimRange = new StringRange(trimmedStart, trimmedEnd);
            // When the trimmed start differs from the begin marker's StopIndex, the fragment is
            // taken to start on the line after the marker; otherwise it stays on the marker's
            // line.
            return new CodeFragment(source, trimRange, trimRange.StartIndex != begPosition.StopIndex ? begPosition.Line + 1 : begPosition.Line);
        }

        /// <summary>
        /// The range and line come only from epos, and the expression argument is not read.
        /// </summary>
        public static CodeFragment OfExpression(string source, Position epos, Expression _e)
        {
            int startIndex = epos.StartIndex;
            int stopIndex = epos.StopIndex;
            return new CodeFragment(source, new StringRange(startIndex, stopIndex), epos.Line);
        }

        public bool Equals(CodeFragment obj)
        {
            if (obj != null)
            {
                if (string.Equals(source, obj.source))
                {
                    // Uses the region's own Equals, without a comparer.
                    if (region.Equals(obj.region))
                        return codeline == obj.codeline;
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public override bool Equals(object obj)
        {
            CodeFragment y = obj as CodeFragment;
            if (y == null)
                return false;
            return Equals(y);
        }
    }

    /// <summary>
    /// Splits text into containers line by line, adding offset.contents so positions are absolute
    /// in the enclosing source. Every container gets column 0. offset is read but not changed here.
    /// </summary>
    internal static IEnumerable<Container> toComposableSourceCode(FSharpRef<int> offset, string text)
    {
        // Covers the text with outer whitespace removed. An empty line inside this range belongs
        // to the comment, and an empty line outside it is blank space.
        StringRange commentRange = StringTypeExtensionsForStringRange.TrimmedRange(text);
        int commentStart = commentRange.StartIndex;
        int commentStop = commentRange.StopIndex;
        using (IEnumerator<LineToken> tokens = StringTokenization.TokenizeLines(text).GetEnumerator())
        {
            while (tokens.MoveNext())
            {
                LineToken line = tokens.Current;
                if (line is LineToken.TextToken textToken)
                {
                    LineTokenInfo token = textToken.Item;
                    string str = text.Substring(token.Range.StartIndex, token.Range.Length);
                    StringRange trimRange = StringTypeExtensionsForStringRange.TrimmedRange(str);
                    if (trimRange.Length == 0)
                    {
                        // For example, in "\n  x\n\n  y\n\n" the empty line between x and y lies
                        // inside the trimmed range and becomes a comment container. The empty
                        // lines after y lie outside it and become blanks.
                        if (commentStart <= token.Range.StartIndex && token.Range.StopIndex <= commentStop)
                            yield return Container.NewCommentContainer(new Position(token.LineNo,
                                                                                    0,
                                                                                    offset.contents + token.Range.StartIndex,
                                                                                    offset.contents + token.Range.StopIndex));
                        else
                            yield return Container.NewBlanksContainer(new Position(token.LineNo,
                                                                                   0,
                                                                                   offset.contents + token.Range.StartIndex,
                                                                                   offset.contents + token.Range.StopIndex),
                                                                      FSharpValueOption<int>.ValueNone);
                    }
                    else
                    {
                        // A non-empty line splits into up to three containers: leading whitespace
                        // as blanks, the trimmed content as comment, and trailing whitespace as
                        // blanks. Empty pieces are skipped.
                        string before = str.Substring(0, trimRange.StartIndex);
                        if (before.Length != 0)
                            yield return Container.NewBlanksContainer(new Position(token.LineNo,
                                                                                   0,
                                                                                   offset.contents + token.Range.StartIndex,
                                                                                   offset.contents + token.Range.StartIndex + trimRange.StartIndex),
                                                                      FSharpValueOption<int>.ValueNone);
                        // trimRange is relative to str, so the token's start is added before the
                        // offset.
                        yield return Container.NewCommentContainer(new Position(token.LineNo,
                                                                                0,
                                                                                offset.contents + token.Range.StartIndex + trimRange.StartIndex,
                                                                                offset.contents + token.Range.StartIndex + trimRange.StopIndex));
                        string after = str.Substring(trimRange.StopIndex);
                        if (after.Length != 0)
                            yield return Container.NewBlanksContainer(new Position(token.LineNo,
                                                                                   0,
                                                                                   offset.contents + token.Range.StartIndex + trimRange.StopIndex,
                                                                                   offset.contents + token.Range.StopIndex),
                                                                      FSharpValueOption<int>.ValueNone);
                    }
                }
                else
                {
                    // Any token that isn't text is treated as a newline token; the cast throws for
                    // any other kind.
                    LineTokenInfo lineToken = ((LineToken.NewlineToken)line).Item;
                    yield return Container.NewNewlineContainer(new Position(lineToken.LineNo,
                                                                            0,
                                                                            offset.contents + lineToken.Range.StartIndex,
                                                                            offset.contents + lineToken.Range.StopIndex));
                }
            }
        }
    }

    /// <summary>
    /// Emits containers for the unconsumed source from offset up to nextPos, then moves offset to
    /// nextPos. If offset is already at or past nextPos, it yields nothing and leaves offset
    /// unchanged.
    /// </summary>
    internal static IEnumerable<Container> toComposableSourceCodeHelper(string source, FSharpRef<int> offset, int nextPos)
    {
        if (offset.contents < nextPos)
        {
            string scopedSource = source.Substring(offset.contents, nextPos - offset.contents);
            foreach (Container item in toComposableSourceCode(offset, scopedSource))
                yield return item;
            // Runs only after the caller has enumerated every item, because this is an iterator;
            // stopping early leaves offset behind.
            offset.contents = nextPos;
        }
    }

    /// <summary>
    /// Emits the gap before the container, then the container itself, and then moves offset past
    /// it. For example, with offset 10 and a container spanning 25 to 40, it yields containers for
    /// 10 to 25, sets offset to 25, yields the container, and then sets offset to 40.
    /// </summary>
    internal static IEnumerable<Container> ofBody(string source, FSharpRef<int> offset, Container container)
    {
        Position p = container.Position;
        foreach (Container item in toComposableSourceCodeHelper(source, offset, p.StartIndex))
            yield return item;
        yield return container;
        // Runs only when the caller asks for an item after the container.
        offset.contents = p.StopIndex;
    }
}
