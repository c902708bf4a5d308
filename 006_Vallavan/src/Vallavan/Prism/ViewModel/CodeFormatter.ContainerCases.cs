using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.ViewModel;

[Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
public static partial class CodeFormatter
{
#if OTHER_VERSION // the union's attributes are on its piece in CodeFormatter.ContainerResolution.cs
    [Serializable]
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    [Microsoft.FSharp.Core.NoEqualityAttribute]
    [Microsoft.FSharp.Core.NoComparisonAttribute]
    [DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
#endif
    public abstract partial class Container
    {
#if OTHER_VERSION // _tag is declared on the piece in CodeFormatter.ContainerResolution.cs
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly Int32 _tag;
#endif

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        [DebuggerNonUserCode]
        public static Container NewSetCurrentKeyContainer(Vallavan.Syntax.Position item1, Vallavan.Syntax.Identifier item2, Vallavan.Semantics.DeclarationReference item3, Vallavan.Semantics.DeclarationReference item4) =>
            new SetCurrentKeyContainer(item1, item2, item3, item4);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsSetCurrentKeyContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 2;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
        [DebuggerNonUserCode]
        public static Container NewTransferFieldsContainer(Vallavan.Syntax.Position item1, Vallavan.Syntax.Identifier item2, Vallavan.Semantics.DeclarationReference item3, Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.QualifiedObjectReference> item4) =>
            new TransferFieldsContainer(item1, item2, item3, item4);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsTransferFieldsContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 3;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
        [DebuggerNonUserCode]
        public static Container NewClearRecordContainer(Vallavan.Syntax.Position item1, Vallavan.Syntax.Identifier item2, Vallavan.Semantics.DeclarationReference item3) =>
            new ClearRecordContainer(item1, item2, item3);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsClearRecordContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 4;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
        [DebuggerNonUserCode]
        public static Container NewTableTriggerContainer(Vallavan.Syntax.Position item1, Vallavan.Syntax.Identifier item2, Vallavan.Semantics.DeclarationReference item3, Vallavan.Semantics.DeclarationReference item4) =>
            new TableTriggerContainer(item1, item2, item3, item4);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsTableTriggerContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 5;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
        [DebuggerNonUserCode]
        public static Container NewObjectReferenceContainer(Vallavan.Syntax.Position item1, Vallavan.Syntax.ObjectReference item2, Microsoft.FSharp.Core.FSharpValueOption<Int32> item3, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.DeclarationReference> item4) =>
            new ObjectReferenceContainer(item1, item2, item3, item4);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsObjectReferenceContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 6;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
        [DebuggerNonUserCode]
        public static Container NewAssignOperatorContainer(Vallavan.Syntax.Position item) =>
            new AssignOperatorContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsAssignOperatorContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 7;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
        [DebuggerNonUserCode]
        public static Container NewDotOperatorContainer(Vallavan.Syntax.Position item) =>
            new DotOperatorContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsDotOperatorContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 8;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
        [DebuggerNonUserCode]
        public static Container NewSymbolOperatorContainer(Vallavan.Syntax.Position item) =>
            new SymbolOperatorContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsSymbolOperatorContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 9;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 10)]
        [DebuggerNonUserCode]
        public static Container NewTextOperatorContainer(Vallavan.Syntax.Position item) =>
            new TextOperatorContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsTextOperatorContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 10;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 11)]
        [DebuggerNonUserCode]
        public static Container NewSemicolonContainer(Vallavan.Syntax.Position item) =>
            new SemicolonContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsSemicolonContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 11;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 12)]
        [DebuggerNonUserCode]
        public static Container NewColonContainer(Vallavan.Syntax.Position item) =>
            new ColonContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsColonContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 12;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 13)]
        [DebuggerNonUserCode]
        public static Container NewCommaContainer(Vallavan.Syntax.Position item) =>
            new CommaContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsCommaContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 13;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 14)]
        [DebuggerNonUserCode]
        public static Container NewBracketContainer(Vallavan.Syntax.Position item) =>
            new BracketContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsBracketContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 14;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 15)]
        [DebuggerNonUserCode]
        public static Container NewNumericLiteralContainer(Vallavan.Syntax.Position item) =>
            new NumericLiteralContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsNumericLiteralContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 15;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 16)]
        [DebuggerNonUserCode]
        public static Container NewDateTimeLiteralContainer(Vallavan.Syntax.Position item) =>
            new DateTimeLiteralContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsDateTimeLiteralContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 16;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 17)]
        [DebuggerNonUserCode]
        public static Container NewBooleanLiteralContainer(Vallavan.Syntax.Position item) =>
            new BooleanLiteralContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsBooleanLiteralContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 17;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 18)]
        [DebuggerNonUserCode]
        public static Container NewTextLiteralContainer(Vallavan.Syntax.Position item) =>
            new TextLiteralContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsTextLiteralContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 18;
        }

        /// <summary>
        /// The indent comes before the position here, unlike blanks, where the indent is the second
        /// field and is optional.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 19)]
        [DebuggerNonUserCode]
        public static Container NewTextLiteralSubsequentLineContainer(int _indent, Vallavan.Syntax.Position item2) =>
            new TextLiteralSubsequentLineContainer(_indent, item2);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsTextLiteralSubsequentLineContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 19;
        }

        /// <summary>
        /// A value-none indent means the blanks keep their full tab-expanded width when shown.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 20)]
        [DebuggerNonUserCode]
        public static Container NewBlanksContainer(Vallavan.Syntax.Position item1, Microsoft.FSharp.Core.FSharpValueOption<Int32> _indent) =>
            new BlanksContainer(item1, _indent);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsBlanksContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 20;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 21)]
        [DebuggerNonUserCode]
        public static Container NewCommentContainer(Vallavan.Syntax.Position item) =>
            new CommentContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsCommentContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 21;
        }

        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 22)]
        [DebuggerNonUserCode]
        public static Container NewNewlineContainer(Vallavan.Syntax.Position item) =>
            new NewlineContainer(item);
        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public bool IsNewlineContainer
        {
            [DebuggerNonUserCode]
            get => Tag == 22;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        public Int32 Tag
        {
            [DebuggerNonUserCode]
            get => _tag;
        }

        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() =>
            ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Container, string>, Unit, string, string, Container>("%+A")).Invoke(this);

        public Vallavan.Syntax.Position Position
        {
            // Each case keeps its position in its first field; only case 19 stores it second,
            // after its indent. The default arm covers the remaining tag, so an unknown tag fails
            // on the cast rather than here.
            get => Tag switch
            {
                1 => ((CodeFormatter.Container.IdentifierContainer)this).item1,
                2 => ((CodeFormatter.Container.SetCurrentKeyContainer)this).item1,
                3 => ((CodeFormatter.Container.TransferFieldsContainer)this).item1,
                4 => ((CodeFormatter.Container.ClearRecordContainer)this).item1,
                5 => ((CodeFormatter.Container.TableTriggerContainer)this).item1,
                6 => ((CodeFormatter.Container.ObjectReferenceContainer)this).item1,
                7 => ((CodeFormatter.Container.AssignOperatorContainer)this).item,
                8 => ((CodeFormatter.Container.DotOperatorContainer)this).item,
                9 => ((CodeFormatter.Container.SymbolOperatorContainer)this).item,
                10 => ((CodeFormatter.Container.TextOperatorContainer)this).item,
                11 => ((CodeFormatter.Container.SemicolonContainer)this).item,
                12 => ((CodeFormatter.Container.ColonContainer)this).item,
                13 => ((CodeFormatter.Container.CommaContainer)this).item,
                14 => ((CodeFormatter.Container.BracketContainer)this).item,
                15 => ((CodeFormatter.Container.NumericLiteralContainer)this).item,
                16 => ((CodeFormatter.Container.DateTimeLiteralContainer)this).item,
                17 => ((CodeFormatter.Container.BooleanLiteralContainer)this).item,
                18 => ((CodeFormatter.Container.TextLiteralContainer)this).item,
                19 => ((CodeFormatter.Container.TextLiteralSubsequentLineContainer)this).item2,
                20 => ((CodeFormatter.Container.BlanksContainer)this).item1,
                21 => ((CodeFormatter.Container.CommentContainer)this).item,
                22 => ((CodeFormatter.Container.NewlineContainer)this).item,
                _ => ((CodeFormatter.Container.KeywordContainer)this).item,
            };
        }

        /// <summary>
        /// Returns the token's source slice without copying. It requires StartIndex &lt;= StopIndex
        /// and both within source, otherwise AsSpan throws.
        /// </summary>
        public System.ReadOnlySpan<Char> AsSpan(string source) =>
            MemoryExtensions.AsSpan(source, this.Position.StartIndex, this.Position.StopIndex - this.Position.StartIndex);

        /// <summary>
        /// Checks the raw source slice, so a token whose text contains tabs is found even though
        /// PositionedString replaces tabs only for blanks.
        /// </summary>
        public bool ContainsTab(string source)
        {
            Container container = this;
            return MemoryExtensions.Contains(container.AsSpan(source), '\t');
        }

        /// <summary>
        /// Turns a token into display text: a blanks token becomes plain spaces sized to the
        /// tab-expanded width minus any indent, every other token is the exact source slice between
        /// its start and stop index.
        /// </summary>
        internal string PositionedString(string source)
        {
            Container ce = this;
            BlanksContainer blanks;
            FSharpValueOption<int> indent;
            int start, stop, lineStart, lastNewline;
            System.ReadOnlySpan<char> sp;
            // Tag 20 is the blanks case; only it is re-rendered, so tabs inside blanks never reach
            // the screen while tabs in other tokens pass through unchanged.
            if (ce.Tag == 20)
            {
                blanks = (BlanksContainer)ce;
                indent = blanks._indent;
                Vallavan.Syntax.Position position = ce.Position;
                // Searches only the text before the token, so the result is the newline that ends
                // the previous line, or -1 when the token sits on the first line.
                lastNewline = MemoryExtensions.LastIndexOf(MemoryExtensions.AsSpan(source, 0, position.StartIndex), '\n');
                int startIndex;
                // A newline at index 0 yields a line start of 0 rather than 1. When no newline is
                // found, -1 + 1 also gives 0, so the first line starts at index 0 either way.
                if (lastNewline == 0)
                {
                    startIndex = 0;
                }
                else
                {
                    startIndex = lastNewline + 1;
                }

                lineStart = startIndex;
                position = ce.Position;
                sp = MemoryExtensions.AsSpan(source, lineStart, position.StartIndex - lineStart);
                // Only the column modulo 4 matters to where the next tab stop falls. For example,
                // a line prefix that expands to 6 columns gives column 2, so a tab in the blanks
                // then fills 2 columns to reach 8.
                int column = CodeFormatter.UntabbedLength(sp, 0) % 4;
                position = ce.Position;
                int blanksStart = position.StartIndex;
                position = ce.Position;
                sp = MemoryExtensions.AsSpan(source, blanksStart, position.StopIndex - position.StartIndex);
                // The width is measured from that column, so the same tab in the blanks counts as
                // fewer columns the further it starts past a tab stop.
                int width = CodeFormatter.UntabbedLength(sp, column);
                int indentWidth;
                // A value-option indent is subtracted from the width, so those columns are left
                // out of the returned spaces; with no indent the whole width is kept.
                if (indent.IsSome)
                {
                    indentWidth = indent.Value;
                }
                else
                {
                    indentWidth = 0;
                }

                // For example, blanks that expand to 8 columns with an indent of 4 produce a
                // string of 4 spaces.
                int count = width - indentWidth;
                // The indent must not exceed the measured width. If it does, this throws
                // ArgumentException with the library's non-negative-input message instead of
                // returning a shorter string.
                if (count < 0)
                {
                    object[] args = new object[] { LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count", count };
                    string message = string.Format("{0}\n{1} = {2}", args);
                    throw new System.ArgumentException(message, "count");
                }

                // Builds the run of spaces by hand; a count of 0 gives an empty string.
                char[] chArray = new char[count];
                int i = 0;
                while (i < chArray.Length)
                {
                    chArray[i] = ' ';
                    i++;
                }

                return new string(chArray);
            }
            else
            {
                Vallavan.Syntax.Position position = ce.Position;
                start = position.StartIndex;
                position = ce.Position;
                stop = position.StopIndex;
                // A stop before the start means the position does not match this source text. The
                // exception includes up to 100 characters of source starting at stop to help
                // locate the token.
                if (stop - start < 0)
                {
                    // Capping at the remaining length keeps Substring in range when stop is near
                    // the end of the source.
                    int length = Math.Min(source.Length - stop, 100);
                    string message = "Position mismatch - stop < start, does source file contain spaces around this code? " + source.Substring(stop, length);
                    throw new System.Exception(message);
                }

                // Interning lets repeated token texts such as keywords and operators share a
                // single string instance across the whole view.
                return string.Intern(source.Substring(start, stop - start));
            }
        }

        /// <summary>
        /// Wraps the display text in a WPF Run, so any exception from PositionedString surfaces
        /// here when the view is built.
        /// </summary>
        internal System.Windows.Documents.Run PositionedRun(string source) =>
            new System.Windows.Documents.Run(this.PositionedString(source));
    }
}
