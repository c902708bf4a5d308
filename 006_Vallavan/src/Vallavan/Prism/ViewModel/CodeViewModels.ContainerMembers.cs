/*
 * Models part of a union of code slivers in which each Container subclass records a source
 * Position and passes a case number to the base constructor, and Tag returns that number. Position
 * picks the right field by subclass. AsSpan and PositionedString use that position to cut the text
 * out of the source, while blank runs are rebuilt as spaces with tabs expanded and indentation
 * removed. Clone rebuilds any listed case at a new position, and Check validates positions. The
 * two CodeLines methods turn syntax into containers, pair them with a CodeFragment of the object's
 * cached source, and hand both to a PipeLine.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Semantics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Collections.Immutable;
using Prism.Properties;
using DeclarationReference = Vallavan.Semantics.DeclarationReference;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism.ViewModel
{
    public static partial class CodeViewModels
    {
        /// <summary>
        /// Container is a sliver of code that corresponds to a single position in source text.
        /// </summary>
        public abstract partial class Container
        {
            public static Container NewTextLiteralContainer(Position item) => new TextLiteralContainer(item);
            /// <summary>
            /// Each Is… property compares Tag with the number its subclass passes to the base
            /// constructor, so these numbers must stay in step with those constructors.
            /// </summary>
            public bool IsTextLiteralContainer => Tag == 18;
            /// <summary>
            /// The indent comes first and the position second here, the reverse of the Blanks
            /// factory below.
            /// </summary>
            public static Container NewTextLiteralSubsequentLineContainer(int _indent, Position item2) => new TextLiteralSubsequentLineContainer(_indent, item2);
            public bool IsTextLiteralSubsequentLineContainer => Tag == 19;
            /// <summary>
            /// The optional indent is subtracted from the measured blank width in PositionedString.
            /// </summary>
            public static Container NewBlanksContainer(Position item1, FSharpValueOption<int> _indent) => new BlanksContainer(item1, _indent);
            public bool IsBlanksContainer => Tag == 20;
            public static Container NewCommentContainer(Position item) => new CommentContainer(item);
            public bool IsCommentContainer => Tag == 21;
            public static Container NewNewlineContainer(Position item) => new NewlineContainer(item);
            public bool IsNewlineContainer => Tag == 22;
            /// <summary>
            /// Tag returns the case number stored when the base constructor ran, which is 0 for
            /// keywords, 1 for identifiers and 2 for SetCurrentKey in the constructors below.
            /// </summary>
            public int Tag { get { return this._tag; } }

            /// <summary>
            /// The subclasses' DebuggerDisplay attribute calls this, so the debugger shows the F#
            /// structured %A rendering of the container.
            /// </summary>
            internal object __DebugDisplay() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string>("%+0.8A")).Invoke(this);

            public override string ToString() =>
                ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string>("%+A")).Invoke(this);

            /// <summary>
            /// Cases with several fields keep their position in item1, single-field cases keep it
            /// in item, and TextLiteralSubsequentLine keeps it in item2. Any subclass not listed
            /// reaches the KeywordContainer cast and throws InvalidCastException.
            /// </summary>
            public Position Position =>
                this switch
                {
                    IdentifierContainer c => c.item1,
                    SetCurrentKeyContainer c => c.item1,
                    TransferFieldsContainer c => c.item1,
                    ClearRecordContainer c => c.item1,
                    TableTriggerContainer c => c.item1,
                    ObjectReferenceContainer c => c.item1,
                    AssignOperatorContainer c => c.item,
                    DotOperatorContainer c => c.item,
                    SymbolOperatorContainer c => c.item,
                    TextOperatorContainer c => c.item,
                    SemicolonContainer c => c.item,
                    ColonContainer c => c.item,
                    CommaContainer c => c.item,
                    BracketContainer c => c.item,
                    NumericLiteralContainer c => c.item,
                    DateTimeLiteralContainer c => c.item,
                    BooleanLiteralContainer c => c.item,
                    TextLiteralContainer c => c.item,
                    TextLiteralSubsequentLineContainer c => c.item2,
                    BlanksContainer c => c.item1,
                    CommentContainer c => c.item,
                    NewlineContainer c => c.item,
                    _ => ((KeywordContainer)this).item
                };

            /// Extract the source text slice from source text.
            public ReadOnlySpan<char> AsSpan(string source)
            {
                var p = this.Position;
                // StopIndex is exclusive, so a position of 10..14 yields four characters. A stop
                // before start or past the source end makes AsSpan throw
                // ArgumentOutOfRangeException.
                return source.AsSpan(p.StartIndex, p.StopIndex - p.StartIndex);
            }

            /// Test whether text includes TAB character. 
            public bool ContainsTab(string source) => this.AsSpan(source).Contains('\t');

            /// Extract the source text slice from source text.
            internal string PositionedString(string source)
            {
                // Blanks are not copied verbatim. They are re-rendered as plain spaces whose width
                // accounts for tabs and the optional indent.
                if (this is BlanksContainer blanks)
                {
                    var _indent = blanks._indent;
                    // From start of line or start of text block to start of spaces.
                    int horizontalStartIndex;
                    {
                        // Only the text before the blanks is searched, so the newline found is the
                        // one that starts the blanks' own line.
                        var from = source.AsSpan(0, this.Position.StartIndex);
                        int lastIndexOfNewLine = from.LastIndexOf('\n');
                        // When no newline precedes the blanks, LastIndexOf returns -1 and the line
                        // start becomes index 0.
                        horizontalStartIndex = lastIndexOfNewLine == 0 ? 0 : lastIndexOfNewLine + 1;
                    }
                    // UntabbedLength measures the text from the line start up to the blanks,
                    // beginning from offset 0, which gives the column at which the blanks begin.
                    int horizontalStopIndex = UntabbedLength(source.AsSpan(horizontalStartIndex, this.Position.StartIndex - horizontalStartIndex), 0);

                    // Expected indentation.
                    int outdentedLength = horizontalStopIndex % 4;

                    // The blank run is measured starting from the column's remainder modulo 4. For
                    // example, blanks starting at column 6 are measured from offset 2, so tab
                    // stops fall where they would in the full line.
                    int length = UntabbedLength(source.AsSpan(this.Position.StartIndex, this.Position.StopIndex - this.Position.StartIndex), outdentedLength);
                    // For example, a measured width of 8 with an indent of 4 leaves 4 spaces.
                    if (_indent.IsSome)
                        length = length - _indent.Value;

                    // A negative count arises when the indent exceeds the measured width. It is
                    // rejected with an ArgumentException worded like F# core's non-negative input
                    // message.
                    if (length < 0)
                    {
                        var msg = string.Format("{0}\n{1} = {2}", LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count", length);
                        throw new ArgumentException(msg, "count");
                    }

                    // The result holds only spaces, so any tab in the source is not carried into
                    // the rendered text.
                    return new string(' ', length);
                }
                else
                {
                    int startIndex = this.Position.StartIndex;
                    int stopIndex = this.Position.StopIndex;
                    int length = stopIndex - startIndex;
                    // A stop before start means the container's position does not match this
                    // source. The message quotes up to 100 characters from stopIndex to help
                    // locate the spot.
                    if (length < 0)
                        throw new Exception("Position mismatch - stop < start, does source file contain spaces around this code? " + source.Substring(stopIndex, Math.Min(source.Length - stopIndex, 100)));
                    // Interning lets repeated tokens such as keywords share one string instance
                    // across all runs.
                    return string.Intern(source.Substring(startIndex, length));
                }
            }

            /// <summary>
            /// Wraps the positioned text in a WPF Run so that ApplySemanticStyle can style it.
            /// </summary>
            internal Run PositionedRun(string source) { var str = this.PositionedString(source); return new Run(str); }

            /// Apply syntax highlighting on the container given semantic information.
            public void ApplySemanticStyle(Run run, FSharpValueOption<bool> forceTemporaryTable)
            {
                // An F# None option is null, so only identifiers with a resolved declaration get
                // semantic styling, and every other container keeps its default look.
                if (this is IdentifierContainer identifier && identifier.item3 != null)
                    identifier.item3.Value.ApplySemanticStyle(run, forceTemporaryTable);
            }

            /// Clone the container with a different position. Throws if the underlying container does not include a position.
            public Container Clone(Position position) =>
                this switch
                {
                    IdentifierContainer c => NewIdentifierContainer(position, c.item2, c.item3),
                    KeywordContainer _ => NewKeywordContainer(position),
                    SetCurrentKeyContainer c => NewSetCurrentKeyContainer(position, c.item2, c.item3, c.item4),
                    TransferFieldsContainer c => NewTransferFieldsContainer(position, c.item2, c.item3, c.item4),
                    ClearRecordContainer c => NewClearRecordContainer(position, c.item2, c.item3),
                    TableTriggerContainer c => NewTableTriggerContainer(position, c.item2, c.item3, c.item4),
                    ObjectReferenceContainer c => NewObjectReferenceContainer(position, c.item2, c.item3, c.item4),
                    AssignOperatorContainer _ => NewAssignOperatorContainer(position),
                    DotOperatorContainer _ => NewDotOperatorContainer(position),
                    SymbolOperatorContainer _ => NewSymbolOperatorContainer(position),
                    TextOperatorContainer _ => NewTextOperatorContainer(position),
                    SemicolonContainer _ => NewSemicolonContainer(position),
                    CommaContainer _ => NewCommaContainer(position),
                    ColonContainer _ => NewColonContainer(position),
                    BracketContainer _ => NewBracketContainer(position),
                    NumericLiteralContainer _ => NewNumericLiteralContainer(position),
                    DateTimeLiteralContainer _ => NewDateTimeLiteralContainer(position),
                    BooleanLiteralContainer _ => NewBooleanLiteralContainer(position),
                    TextLiteralContainer _ => NewTextLiteralContainer(position),
                    TextLiteralSubsequentLineContainer c => NewTextLiteralSubsequentLineContainer(c._indent, position),
                    BlanksContainer c => NewBlanksContainer(position, c._indent),
                    CommentContainer _ => NewCommentContainer(position),
                    NewlineContainer _ => NewNewlineContainer(position),
                    _ => throw new Exception(ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string>("Cannot clone this container with a position: %A")).Invoke(this))
                };

            /// <summary>
            /// A start index of 0 is treated as an error as well as an inverted range, so a
            /// container at the very start of the text fails this check.
            /// </summary>
            public void Check()
            {
                if (this.Position.StartIndex == 0)
                    throw new Exception(ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string>("Container has startindex 0: %A")).Invoke(this));
                if (this.Position.StartIndex > this.Position.StopIndex)
                    throw new Exception(ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, FSharpFunc<Container, string>>>, Unit, string, string>("Container has start index greater than stop index: %i %i %A")).Invoke(this.Position.StartIndex).Invoke(this.Position.StopIndex).Invoke(this));
            }

            /// <summary>
            /// Checking stops at the first container that throws.
            /// </summary>
            public static void Check(IEnumerable<Container> cs)
            {
                foreach (var c in cs)
                    c.Check();
            }

            /// <summary>
            /// The tuple's first item, the variable declarations, is not used. The statement and
            /// the warning positions are used. Because this method is not an iterator, the
            /// containers and fragment are built as soon as it is called.
            /// </summary>
            public static IEnumerable<CodeLine> ProcedureBody2CodeLines(CodeProjectionContext context, Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>> pb, int procedureOffsetLineNo)
            {
                var statement = pb.Item2;
                var warnings = pb.Item3;
                var objref = context.BelongingTo.QualifiedObjectRef;
                var objsymbol = context.Symbols.ContextFreeObjectSymbol(objref);
                // The source comes from the cached text of the object that the context belongs to,
                // so that text must already be cached.
                var source = context.Symbols.ObjectSource(objsymbol).Source.AssertCachedText;

                var containers = Container.Statement2Containers(source, context.BelongingTo, context.Symbols, statement);
                var codefragment = CodeFragment.OfBody(source, warnings);
                // procedureOffsetLineNo is handed on to the conversion so that the produced lines
                // are numbered relative to the procedure.
                return new PipeLine(context, codefragment, containers).Convert2CodeLinesRegular(procedureOffsetLineNo);
            }

            public static IEnumerable<CodeLine> Expression2CodeLines(CodeProjectionContext context, Position expPos, Expression exp)
            {
                // Because this method uses yield return, none of its work runs until the result is
                // enumerated, unlike ProcedureBody2CodeLines.
                var containers = Container.Expression2Containers(context, 0, exp).Run(expPos);
                var source = context.Symbols.ObjectSource(context.Symbols.ContextFreeObjectSymbol(context.BelongingTo.QualifiedObjectRef)).Source.AssertCachedText;
                var codefragment = CodeFragment.OfStatement(source, expPos);
                // The line offset is 0 because the fragment covers only the expression's
                // statement.
                foreach (var line in new PipeLine(context, codefragment, containers).Convert2CodeLinesRegular(0))
                    yield return line;
            }

            /// <summary>
            /// This is case 0, and it is also the fallback case that Position casts to.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class KeywordContainer : Container
            {
                internal readonly Position item;

                internal KeywordContainer(Position item) : base(0)
                {
                    this.item = item;
                }

                public Position Item => item;
            }

            /// <summary>
            /// This is case 1. The identifier carries an optional declaration reference that drives
            /// semantic styling.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class IdentifierContainer : Container
            {
                internal readonly Position item1;
                internal readonly Identifier item2;
                internal readonly FSharpOption<DeclarationReference> item3;

                internal IdentifierContainer(Position item1, Identifier item2, FSharpOption<DeclarationReference> item3) : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }

                public Position Item1 => item1;
                public Identifier Item2 => item2;
                public FSharpOption<DeclarationReference> Item3 => item3;
            }

            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public partial class SetCurrentKeyContainer : Container
            {
                internal readonly Position item1;
                internal readonly Identifier item2;
                internal readonly FSharpOption<DeclarationReference> item3;
                internal readonly FSharpOption<DeclarationReference> item4;

                /// <summary>
                /// This is case 2, with two optional declaration references. Only the position and
                /// identifier get public accessors, while item3 and item4 are read internally, for
                /// example by Clone.
                /// </summary>
                internal SetCurrentKeyContainer(Position item1, Identifier item2, FSharpOption<DeclarationReference> item3, FSharpOption<DeclarationReference> item4) : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }

                public Position Item1 => item1;
                public Identifier Item2 => item2;
            }
        }
    }
}
