using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Basis;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism.ViewModel;

// The members of CodeFormatter's closures and sequences that their other pieces leave out.
public static partial class CodeFormatter
{
    /// <summary>Goes to the function a clicked name calls.</summary>
    internal static void SelectFunctionDeclaration(Options context, DeclarationReference functionDeclRef, MouseButtonEventArgs _e)
    {
        context.workspaceService.Navigator.GoTo(new LinkNavigationOptions(
            DeclarationReferenceLinkExtensions.ToLink(functionDeclRef, context.workspaceService.Symbols),
            null,
            null));
    }

    internal sealed partial class TriggerArgsHandler
    {
        /// <summary>
        /// Goes to the trigger, globalized against the owner, shown from the code line at the anchor
        /// (as a key's navigation does).
        /// </summary>
        public override Unit Invoke(RoutedEventArgs _e)
        {
            string name = StringExtensions.Slice(source, Anchor.StartIndex).ToString();
            LinkInfo info = LinkInfo.Create(owner, Link.NewCodeLineLink(Anchor.StartIndex), null, null);
            var target = new LinkInfo(info.Object, info.Local, info.Resolution, info.View, info.ShowInBaseObject, info.ShownIn, info.LineNo, info.IsSkipped, FSharpValueOption<string>.NewValueSome(name));
            FSharpOption<Link> shownIn = FSharpOption<Link>.Some(context.ShowInBaseObject(Link.NewExternalReferenceLink(target)));
            context.workspaceService.Navigator.GoTo(new LinkNavigationOptions(
                DeclarationReferenceLinkExtensions.ToLink(triggerDeclRef.Globalize(owner), context.workspaceService.Symbols),
                shownIn,
                null));
            return null;
        }
    }

    public sealed partial class CodeFragment
    {
        public bool Equals(object obj, IEqualityComparer comp) => obj is CodeFragment other && this.Equals(other);

        public int GetHashCode(IEqualityComparer comp) => this.GetHashCode();

        public int CompareTo(object obj, IComparer comp) => this.CompareTo((CodeFragment)obj);
    }

    /// <summary>A big integer literal: one numeric piece at its position.</summary>
    internal sealed partial class BigIntLiteralSequence
    {
        public int State;
        public Container current;

        public BigIntLiteralSequence(Position p_T_BIGINT, int pc, Container current) : this(p_T_BIGINT)
        {
            this.State = pc;
            this.current = current;
        }

        internal Position p_T_BIGINT => bigIntPosition;

        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            if (State == 0)
            {
                State = 1;
                current = Container.NewNumericLiteralContainer(bigIntPosition);
                return 1;
            }
            State = 2;
            current = null;
            return 0;
        }

        public override void Close() => State = 2;

        public override bool CheckClose => false;

        public override Container LastGenerated => current;
    }

    /// <summary>
    /// A subscript, <c>e1[e2]</c>: the pieces of the left expression, the opening bracket, the
    /// pieces of the index expression and the closing bracket. States: 0 start, 1 and 2 in the left
    /// expression, 3 after the opening bracket, 4 and 5 in the index expression, 6 after the closing
    /// bracket, 7 finished.
    /// </summary>
    internal sealed partial class BracketedContainers
    {
        public Folded<Expression, IEnumerable<Container>> LeftFold;
        public Folded<Expression, IEnumerable<Container>> InnerFold;
        public Position p_T_LBRACK;
        public Position p_T_RBRACK;
        public IEnumerator<Container> @enum;
        public IEnumerator<Container> enum0;
        public int State;
        public Container current;

        public BracketedContainers(Folded<Expression, IEnumerable<Container>> e1acc, Folded<Expression, IEnumerable<Container>> e2acc, Position p_T_LBRACK, Position p_T_RBRACK, IEnumerator<Container> @enum, IEnumerator<Container> enum0, int pc, Container current)
        {
            this.LeftFold = e1acc;
            this.InnerFold = e2acc;
            this.p_T_LBRACK = p_T_LBRACK;
            this.p_T_RBRACK = p_T_RBRACK;
            this.@enum = @enum;
            this.enum0 = enum0;
            this.State = pc;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            switch (State)
            {
                case 0:
                    @enum = LeftFold.Result.GetEnumerator();
                    State = 1;
                    goto case 1;
                case 1:
                case 2:
                    if (@enum.MoveNext())
                    {
                        State = 2;
                        current = @enum.Current;
                        return 1;
                    }
                    State = 7;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                    @enum = null;
                    State = 3;
                    current = Container.NewBracketContainer(p_T_LBRACK);
                    return 1;
                case 3:
                    enum0 = InnerFold.Result.GetEnumerator();
                    State = 4;
                    goto case 4;
                case 4:
                case 5:
                    if (enum0.MoveNext())
                    {
                        State = 5;
                        current = enum0.Current;
                        return 1;
                    }
                    State = 7;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
                    enum0 = null;
                    State = 6;
                    current = Container.NewBracketContainer(p_T_RBRACK);
                    return 1;
                default:
                    State = 7;
                    current = null;
                    return 0;
            }
        }
    }

    internal sealed partial class TextLiteralSource
    {
        /// <summary>
        /// A text literal as it stands in the source: its first line as a text literal piece and,
        /// when it runs over several lines, each line break as a newline piece and each further line
        /// as a continuation piece holding the line's indent (its leading blanks) and the rest of it.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath _ctx, string _text, ImmutableArray<Position> p)
        {
            Position literal = p[0];
            int stop = Math.Min(literal.StopIndex, source.Length);
            int lineEnd = Math.Min(StringTokenization.endOfLine(source, literal.StartIndex), stop);
            yield return Container.NewTextLiteralContainer(new Position(literal.Line, literal.Column, literal.StartIndex, lineEnd));
            int line = literal.Line;
            while (lineEnd < stop)
            {
                int nextLine = source.IndexOf('\n', lineEnd) + 1;
                if (nextLine <= 0 || nextLine > stop)
                    yield break;
                yield return Container.NewNewlineContainer(new Position(line, 0, lineEnd, nextLine));
                line++;
                int textStart = nextLine;
                while (textStart < stop && (source[textStart] == ' ' || source[textStart] == '\t'))
                    textStart++;
                lineEnd = Math.Min(StringTokenization.endOfLine(source, nextLine), stop);
                yield return Container.NewTextLiteralSubsequentLineContainer(textStart - nextLine, new Position(line, textStart - nextLine, textStart, Math.Max(textStart, lineEnd)));
            }
        }
    }

    /// <summary>
    /// The pipeline's Optimize step as a sequence: the containers with runs of plain blanks merged
    /// into the piece they follow (formatContainers).
    /// </summary>
    internal sealed partial class BufferedContainerSequence
    {
        public override int GenerateNext(ref IEnumerable<Container> next)
        {
            if (State == 0)
            {
                @enum = Pipe.formatContainers(containers).GetEnumerator();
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
            {
                State = 2;
                LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            }
            State = 2;
            current = null;
        }

        public override bool CheckClose => State == 1;

        public override Container LastGenerated => current;

        public override IEnumerator<Container> GetFreshEnumerator() =>
            new BufferedContainerSequence(Pipe, containers, new List<Container>(), new FSharpRef<FSharpOption<Container>>(null), null, null, 0, null);
    }
}
