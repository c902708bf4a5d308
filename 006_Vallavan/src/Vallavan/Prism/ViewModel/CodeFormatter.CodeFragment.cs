/*
 * Models a slice of source text and the line it starts on, built either around one parsed
 * expression or between a pair of body delimiters, and exposes its text, its non-blank lines, and
 * value equality and ordering over source, range and line. Alongside it sit small F# function
 * objects that capture a context and a few values so they can be handed to code expecting F#
 * functions: a symbol lookup over a workspace index, and handlers that, when invoked with routed
 * or mouse event arguments, open a transfer-fields dialog, select a function declaration or
 * navigate to a declaration from a code line. Each Invoke shown returns null, which is how F# unit
 * appears to C#.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

public static partial class CodeFormatter
{
    /// <summary>
    /// Model that wraps a source fragment and the line to which it corresponds in the file.
    /// </summary>
    public sealed partial class CodeFragment : IEquatable<CodeFragment>, IComparable<CodeFragment>, IComparable
    {
        /// <summary>
        /// Constructs a code fragment from an expression.
        /// </summary>
        /// <param name="source">The source code from which the expression was parsed.</param>
        /// <param name="epos">Position of the expression.</param>
        /// <param name="_e">The expression (unused).</param>
        /// <returns>A new <see cref="CodeFragment"/>.</returns>
        public static CodeFragment OfExpression(string source, Position epos, Expression _e)
        {
            // The expression itself plays no part; only the position's start and stop indices and
            // its line are kept.
            return new CodeFragment(source, new StringRange(epos.StartIndex, epos.StopIndex), epos.Line);
        }

        /// <summary>
        /// Constructs a code fragment from a parsed body.
        /// </summary>
        /// <param name="source">The source code from which the body was parsed.</param>
        /// <param name="bodyPositions">Positions defined as the begin and end of the body.</param>
        /// <returns>A new <see cref="CodeFragment"/>.</returns>
        public static CodeFragment OfBody(string source, ImmutableArray<Position> bodyPositions)
        {
            // Exactly two positions are required, the opening and closing delimiters of the body;
            // any other count throws.
            if (bodyPositions.Length != 2)
            {
                throw new Exception($"Expected 2 body positions (begin and end), but found: {bodyPositions.Length}");
            }

            var startPos = bodyPositions[0];
            var endPos = bodyPositions[1];

            // The body is scanned from where the opening delimiter stops; -1 means the scan found
            // nothing, which throws rather than building a fragment with a negative start.
            var bodyStart = StringTokenization.trimForwardOverNewline(source.AsSpan(), startPos.StopIndex);
            if (bodyStart == -1)
            {
                throw new Exception($"Expected TrimForwardOverNewline to find something. index = {startPos.StopIndex}");
            }

            // The end is found by trimming back from the character just before the closing
            // delimiter, so the delimiter itself is never inside the range.
            var range = new StringRange(bodyStart, StringTokenization.trimBackToNewline(source.AsSpan(), endPos.StartIndex - 1));

            // Compute line from the trimmed range
            var line = range.StartIndex != startPos.StopIndex ? startPos.Line + 1 : startPos.Line;

            return new CodeFragment(source, range, line);
        }

        /// <summary>
        /// Prints Source, FragmentRange and FragmentStartLineNo, while equality, hashing and
        /// ordering use Source2, Range and LineNumber.
        /// </summary>
        public override string ToString()
        {
            // Lists the fragment's properties by name.
            return "CodeFragment { Source = " + Source
                + "; FragmentRange = " + FragmentRange
                + "; FragmentStartLineNo = " + FragmentStartLineNo + " }";
        }

        /// <summary>
        /// Gets the text within the range.
        /// </summary>
        public string Text
        {
            get
            {
                var startPos = Range.StartIndex;
                var stopIndex = Range.StopIndex;
                if (stopIndex < startPos)
                {
                    return ""; // Guard against invalid ranges
                }

                // StopIndex is exclusive: a range from 4 to 9 yields the five characters at 4
                // through 8, and equal indices yield an empty string.
                return Source2.Substring(startPos, stopIndex - startPos);
            }
        }

        /// <summary>
        /// Finds the index of first character matching the predicate within the given range.
        /// </summary>
        public FSharpOption<int> IndexOf(int startIndex, int count, FSharpFunc<char, bool> predicate)
        {
            // The result is an offset from startIndex, not an index into the source: with
            // startIndex 10 and a match at 12 the result is Some 2. Every probed index must lie
            // inside Source2, since the string indexer throws otherwise.
            for (int i = 0; i < count; i++)
            {
                if (predicate.Invoke(Source2[startIndex + i]))
                {
                    return FSharpOption<int>.Some(i);
                }
            }
            // Null is how F# None appears to C#, so no match within count characters yields None,
            // and a count of zero or less always does.
            return null;
        }

        /// <summary>
        /// Gets the lines of the fragment.
        /// </summary>
        public IEnumerable<SourceLine> Lines
        {
            get
            {
                // Lines are tokenized from Text, so each range is relative to the fragment's start
                // rather than to the whole source; lines with no non-whitespace character are
                // dropped.
                var tokenizedLines = StringTokenization.tokenizeLines(Text)
                    .Where(l => l.NonWhitespace.HasValue);

                // The query is deferred, so each enumeration reads Text and tokenizes it again.
                return tokenizedLines.Select(l => new SourceLine(this, l.Text, l.Range, l.Range.StartIndex));
            }
        }

        public bool Equals(CodeFragment obj)
        {
            if (obj is null)
            {
                return false;
            }

            // Ordinal string equality on the source, then range and line; GetHashCode and
            // CompareTo use the same three values, so equal fragments hash and sort alike.
            return string.Equals(Source2, obj.Source2)
                && Range.Equals(obj.Range)
                && LineNumber == obj.LineNumber;
        }

        public override bool Equals(object obj)
        {
            return obj is CodeFragment other && Equals(other);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            // Each field is folded in with a shift-and-add combine step, line first, then range,
            // then source, with a null source counted as 0.
            hash = -1640531527 + (LineNumber + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (Range.GetHashCode() + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + ((Source2 == null ? 0 : Source2.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public int CompareTo(CodeFragment obj)
        {
            if (obj is null)
            {
                // Any fragment sorts after null.
                return 1;
            }

            int result = string.CompareOrdinal(Source2, obj.Source2);
            if (result != 0)
            {
                return result;
            }

            // Ranges are compared structurally through the F# generic comparer, and only when the
            // sources tie.
            result = Range.CompareTo((object)obj.Range, LanguagePrimitives.GenericComparer);
            if (result != 0)
            {
                return result;
            }

            return LineNumber.CompareTo(obj.LineNumber);
        }

        public int CompareTo(object obj)
        {
            // The cast throws for anything that is not a fragment; a null argument casts to null
            // and so makes this instance compare as greater.
            return CompareTo((CodeFragment)obj);
        }
    }

    /// <summary>
    /// Wraps a workspace symbol index as an F# function from an object reference to the int the
    /// index's context-free lookup returns, so it can be passed where such a function is expected.
    /// </summary>
    internal sealed class ContextFreeSymbolLookup : FSharpFunc<QualifiedObjectReference, int>
    {
        public WorkspaceSymbolIndex symbolIndex;

        internal ContextFreeSymbolLookup(WorkspaceSymbolIndex symbolIndex)
        {
            this.symbolIndex = symbolIndex;
        }

        public override int Invoke(QualifiedObjectReference objectRef)
        {
            return symbolIndex.ContextFreeObjectSymbol(objectRef);
        }
    }

    internal sealed class TransferFieldsHandler : FSharpFunc<RoutedEventArgs, Unit>
    {
        /// <summary>
        /// Captured values read when the handler is invoked; context supplies the workspace service
        /// that reaches the dialog service.
        /// </summary>
        public Options context;
        public QualifiedObjectReference owner;
        public int rhs;
        public int lhs;

        internal TransferFieldsHandler(Options context, QualifiedObjectReference owner, int rhs, int lhs)
        {
            this.context = context;
            this.owner = owner;
            this.rhs = rhs;
            this.lhs = lhs;
        }

        /// <summary>
        /// The event arguments are ignored; rhs and lhs are passed in that order, with the owner's
        /// Module as the optional Guid.
        /// </summary>
        public override Unit Invoke(RoutedEventArgs _arg1)
        {
            context.workspaceService.WorkspaceDialogService.OpenTransferFieldsDialog(rhs, lhs, FSharpOption<Guid>.Some(owner.Module));
            return null;
        }
    }

    internal sealed class FunctionMouseUpHandler : FSharpFunc<MouseButtonEventArgs, Unit>
    {
        public Options context;
        public DeclarationReference functionDeclRef;

        internal FunctionMouseUpHandler(Options context, DeclarationReference functionDeclRef)
        {
            this.context = context;
            this.functionDeclRef = functionDeclRef;
        }

        /// <summary>
        /// The mouse event is passed on so SelectFunctionDeclaration can act on it together with
        /// the captured declaration.
        /// </summary>
        public override Unit Invoke(MouseButtonEventArgs arg00)
        {
            SelectFunctionDeclaration(context, functionDeclRef, arg00);
            return null;
        }
    }

    internal sealed class CodeLineNavigationHandler : FSharpFunc<RoutedEventArgs, Unit>
    {
        public Options context;
        public QualifiedObjectReference owner;
        public string source;
        public Position Position2;
        public DeclarationReference keyDeclRef;

        internal CodeLineNavigationHandler(Options context, QualifiedObjectReference owner, string source, Position position, DeclarationReference keyDeclRef)
        {
            this.context = context;
            this.owner = owner;
            this.source = source;
            this.Position2 = position;
            this.keyDeclRef = keyDeclRef;
        }

        public override Unit Invoke(RoutedEventArgs _arg3)
        {
            // The link's display name is the text StringExtensions.Slice returns from the
            // position's start index in the captured source.
            string name = StringExtensions.Slice(source, Position2.StartIndex).ToString();
            Link local = Link.NewCodeLineLink(Position2.StartIndex);
            LinkInfo info = LinkInfo.Create(owner, local, null, null);
            // The created info is copied field by field into a new LinkInfo whose last value is
            // the name, so only that value differs from what LinkInfo.Create built.
            var target = new LinkInfo(info.Object, info.Local, info.Resolution, info.View, info.ShowInBaseObject, info.ShownIn, info.LineNo, info.IsSkipped, FSharpValueOption<string>.NewValueSome(name));
            // The code-line target, wrapped as an external-reference link, goes through
            // ShowInBaseObject, and the result becomes the link to show in during navigation.
            FSharpOption<Link> shownIn = FSharpOption<Link>.Some(context.ShowInBaseObject(Link.NewExternalReferenceLink(target)));
            // Navigation goes to the key declaration, globalized against the owner and turned into
            // a link through the workspace symbols, not to the code line itself.
            context.workspaceService.Navigator.GoTo(new LinkNavigationOptions(
                DeclarationReferenceLinkExtensions.ToLink(keyDeclRef.Globalize(owner), context.workspaceService.Symbols),
                shownIn,
                null));
            return null;
        }
    }

    internal sealed partial class FunctionNavigationState : FSharpFunc<MouseButtonEventArgs, Unit>
    {
        /// <summary>
        /// Holds the same two captured values as FunctionMouseUpHandler, each set once by the
        /// constructor.
        /// </summary>
        public Options context;
        public DeclarationReference functionDeclRef;

        internal FunctionNavigationState(Options context, DeclarationReference functionDeclRef)
        {
            this.context = context;
            this.functionDeclRef = functionDeclRef;
        }
    }
}
