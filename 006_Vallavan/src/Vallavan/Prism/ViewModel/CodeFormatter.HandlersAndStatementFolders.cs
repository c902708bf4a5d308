/*
 * Supplies the F# function objects and lazy sequences that the code formatter uses to build
 * interactive, styled code lines. The event-handler classes route mouse clicks and routed events
 * to declaration-selection code, and convert a curried F# callback into a WPF RoutedEventHandler
 * that can be attached to or detached from a MenuItem's Click event. Three GeneratedSequenceBase
 * subclasses work as resumable state machines: `pc` records where to continue, `current` holds the
 * last item yielded, and Close/CheckClose release any open inner enumerators. IndentMarkerSequence
 * yields an indent, a marker and a source run. ContainerInlinesSequence flattens each container's
 * inlines, and IdentifierEnumerable picks identifiers out of selected container cases. The
 * remaining singleton closures are folder callbacks that build a node's container sequence by
 * lazily appending its children's results in child order, ignoring the node path and positions.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism.ViewModel;

public static partial class CodeFormatter
{
    internal sealed partial class FunctionNavigationState : FSharpFunc<MouseButtonEventArgs, Unit>
    {
        /// <summary>
        /// Forwards the click, with the stored context and declaration reference, to
        /// SelectFunctionDeclaration.
        /// </summary>
        public override Unit Invoke(MouseButtonEventArgs e)
        {
            SelectFunctionDeclaration(context, functionDeclRef, e);
            // F# represents the unit value as null at run time, so returning null completes the
            // function.
            return null;
        }
    }

    internal sealed partial class TriggerArgsHandler : FSharpFunc<RoutedEventArgs, Unit>
    {
        /// <summary>
        /// State captured at construction and kept for the life of the handler object; `Anchor`
        /// holds the position passed in as `anchor`.
        /// </summary>
        public Options context;
        public QualifiedObjectReference owner;
        public string source;
        public DeclarationReference triggerDeclRef;
        public Position Anchor;

        internal TriggerArgsHandler(Options context, QualifiedObjectReference owner, string source, DeclarationReference triggerDeclRef, Position anchor)
        {
            this.context = context;
            this.owner = owner;
            this.source = source;
            this.triggerDeclRef = triggerDeclRef;
            this.Anchor = anchor;
        }
    }

    /// <summary>
    /// Adds an existing handler to the menu item's Click event; it is the add half of a pair with
    /// MenuItemClickDetacher.
    /// </summary>
    internal sealed class MenuItemClickAttacher : FSharpFunc<RoutedEventHandler, Unit>
    {
        public MenuItem menuItem;

        internal MenuItemClickAttacher(MenuItem menuItem)
        {
            this.menuItem = menuItem;
        }

        /// <summary>
        /// Each call adds another subscription, so invoking this twice with the same delegate makes
        /// Click fire it twice.
        /// </summary>
        public override Unit Invoke(RoutedEventHandler eventDelegate)
        {
            menuItem.Click += eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Removal works by delegate equality, so it only takes effect when given the same delegate
    /// object that was attached.
    /// </summary>
    internal sealed class MenuItemClickDetacher : FSharpFunc<RoutedEventHandler, Unit>
    {
        public MenuItem menuItem;

        internal MenuItemClickDetacher(MenuItem menuItem)
        {
            this.menuItem = menuItem;
        }

        public override Unit Invoke(RoutedEventHandler eventDelegate)
        {
            menuItem.Click -= eventDelegate;
            return null;
        }
    }

    /// <summary>
    /// Holds a curried F# callback (sender, then event args) and exposes it as a method with the
    /// RoutedEventHandler signature.
    /// </summary>
    internal sealed class RoutedEventInvoker
    {
        public FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback;

        public RoutedEventInvoker(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// InvokeFast applies both arguments in one call when the callback is a two-argument
        /// closure, and otherwise applies them one after the other.
        /// </summary>
        internal void Invoke(object sender, RoutedEventArgs e)
        {
            FSharpFunc<object, RoutedEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }
    }

    /// <summary>
    /// Turns a curried callback into a RoutedEventHandler by wrapping it in a new
    /// RoutedEventInvoker.
    /// </summary>
    internal sealed class RoutedEventHandlerFactory2 : FSharpFunc<FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>>, RoutedEventHandler>
    {
        /// <summary>
        /// The factory has no state, so one shared instance serves every caller.
        /// </summary>
        internal static readonly RoutedEventHandlerFactory2 Instance = new RoutedEventHandlerFactory2();

        internal RoutedEventHandlerFactory2()
        {
        }

        /// <summary>
        /// Every call creates a new invoker, and the resulting delegates compare unequal even for
        /// the same callback. Detaching therefore needs the exact delegate returned here.
        /// </summary>
        public override RoutedEventHandler Invoke(FSharpFunc<object, FSharpFunc<RoutedEventArgs, Unit>> callback)
        {
            return new RoutedEventHandler(new RoutedEventInvoker(callback).Invoke);
        }
    }

    internal sealed partial class IndentMarkerSequence : GeneratedSequenceBase<Inline>
    {
        /// <summary>
        /// `pc` is the resume point: 0 yields the indent, 1 the "^" marker, 2 the source run, and 3
        /// or 4 mean finished. `current` is the item most recently yielded.
        /// </summary>
        public Container @this;
        public string source;
        public int indent;
        public int pc;
        public Inline current;

        public override int GenerateNext(ref IEnumerable<Inline> next)
        {
            switch (pc)
            {
                // The marker run uses the Marker skin, while the indent and source runs use
                // Default.
                case 1:
                    Run markerRun = new Run("^");
                    SkinExtensions.ApplySkin(markerRun, Skin.Code.TextElement.Marker);
                    pc = 2;
                    current = markerRun;
                    return 1;
                case 2:
                    Run sourceRun = @this.PositionedRun(source);
                    SkinExtensions.ApplySkin(sourceRun, Skin.Code.TextElement.Default);
                    pc = 3;
                    current = sourceRun;
                    return 1;
                // State 3 is reached after the source run and moves to the finished state, so each
                // pass yields exactly three inlines.
                case 3:
                    pc = 4;
                    break;
                case 4:
                    break;
                default:
                    // Example: with indent 4 the sequence yields four spaces, then "^", then the
                    // run for `source`. A negative indent makes the string constructor throw
                    // ArgumentOutOfRangeException.
                    Run indentRun = new Run(new string(' ', indent));
                    SkinExtensions.ApplySkin(indentRun, Skin.Code.TextElement.Default);
                    pc = 1;
                    current = indentRun;
                    return 1;
            }
            current = null;
            return 0;
        }

        /// <summary>
        /// Nothing is held open, so closing only marks the sequence finished; later GenerateNext
        /// calls then return 0.
        /// </summary>
        public override void Close()
        {
            pc = 4;
        }

        /// <summary>
        /// No enumerator is ever opened, so there is never anything to dispose.
        /// </summary>
        public override bool CheckClose => false;

        public override Inline LastGenerated => current;

        /// <summary>
        /// Starts a new state machine at state 0 with the same captured values, so the sequence can
        /// be enumerated any number of times.
        /// </summary>
        public override IEnumerator<Inline> GetFreshEnumerator()
        {
            return new IndentMarkerSequence(@this, source, indent, 0, null);
        }
    }

    internal sealed class ContainerInlinesSequence : GeneratedSequenceBase<Inline>
    {
        /// <summary>
        /// `pc` states: 0 not started, 1 between containers, 2 inner enumerator just opened, 3
        /// yielding from it, 4 finished.
        /// </summary>
        public CodeLine Line;
        public IEnumerable<Container> containers;
        public IEnumerator<Container> containerEnumerator;
        public IEnumerator<Inline> inlineEnumerator;
        public int pc;
        public Inline current;

        public ContainerInlinesSequence(CodeLine line, IEnumerable<Container> containers, IEnumerator<Container> containerEnumerator, IEnumerator<Inline> inlineEnumerator, int pc, Inline current)
        {
            this.Line = line;
            this.containers = containers;
            this.containerEnumerator = containerEnumerator;
            this.inlineEnumerator = inlineEnumerator;
            this.pc = pc;
            this.current = current;
        }

        /// <summary>
        /// Returns 1 with `current` set for each inline, or 0 when done. Each container's Inlines
        /// call gets the line's context, owner and source.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<Inline> next)
        {
            if (pc == 4)
            {
                current = null;
                return 0;
            }
            // The containers sequence is only enumerated once the first item is requested, which
            // keeps the sequence lazy.
            if (pc == 0)
            {
                containerEnumerator = containers.GetEnumerator();
                pc = 1;
            }
            while (true)
            {
                if (inlineEnumerator != null)
                {
                    if (inlineEnumerator.MoveNext())
                    {
                        pc = 3;
                        current = inlineEnumerator.Current;
                        return 1;
                    }
                    // `pc` drops to 1 before Dispose, so if Dispose throws, Close will not dispose
                    // the same inner enumerator again.
                    pc = 1;
                    inlineEnumerator.Dispose();
                    inlineEnumerator = null;
                }
                // An empty containers sequence, or containers whose inlines are all empty, ends
                // here with nothing yielded.
                if (!containerEnumerator.MoveNext())
                {
                    break;
                }
                inlineEnumerator = containerEnumerator.Current.Inlines(Line.context, Line.owner, Line.source).GetEnumerator();
                pc = 2;
            }
            pc = 4;
            containerEnumerator.Dispose();
            containerEnumerator = null;
            current = null;
            return 0;
        }

        public override void Close()
        {
            // Disposes the inner enumerator first, then the outer one. An exception from either is
            // held until both have been tried, and the last one caught is rethrown.
            Exception error = null;
            while (pc != 4)
            {
                try
                {
                    // Moving `pc` to 1 before disposing the inner enumerator means the next loop
                    // pass still disposes the outer one if this Dispose throws.
                    if (pc == 2 || pc == 3)
                    {
                        pc = 1;
                        inlineEnumerator?.Dispose();
                    }
                    if (pc == 1)
                    {
                        pc = 4;
                        containerEnumerator?.Dispose();
                    }
                    pc = 4;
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
        /// True only while enumerators may be open, that is, after enumeration started and before
        /// it finished.
        /// </summary>
        public override bool CheckClose => pc != 0 && pc != 4;

        public override Inline LastGenerated => current;

        /// <summary>
        /// Restarts from state 0 with no open enumerators; the line and containers are shared with
        /// this instance.
        /// </summary>
        public override IEnumerator<Inline> GetFreshEnumerator()
        {
            return new ContainerInlinesSequence(Line, containers, null, null, 0, null);
        }
    }

    internal sealed class IdentifierEnumerable : GeneratedSequenceBase<Identifier>
    {
        public CodeLine Line;
        /// <summary>
        /// `pc` states: 0 not started, 1 enumerating, 2 just yielded, 3 finished. `enumerator`
        /// walks the line's containers.
        /// </summary>
        public IEnumerator<Container> enumerator;
        public int pc;
        public Identifier current;

        public IdentifierEnumerable(CodeLine line, IEnumerator<Container> enumerator, int pc, Identifier current)
        {
            this.Line = line;
            this.enumerator = enumerator;
            this.pc = pc;
            this.current = current;
        }

        public override int GenerateNext(ref IEnumerable<Identifier> next)
        {
            if (pc == 3)
            {
                current = null;
                return 0;
            }
            if (pc == 0)
            {
                // `Line.containers` is read when enumeration begins rather than at construction.
                enumerator = Line.containers.GetEnumerator();
                pc = 1;
            }
            while (enumerator.MoveNext())
            {
                Identifier identifier;
                // Only the five container cases below carry an identifier to yield, in `item2`;
                // any other case is skipped by `continue`.
                switch (enumerator.Current)
                {
                    case Container.IdentifierContainer identifierContainer:
                        identifier = identifierContainer.item2;
                        break;
                    case Container.SetCurrentKeyContainer setCurrentKey:
                        identifier = setCurrentKey.item2;
                        break;
                    case Container.TransferFieldsContainer transferFields:
                        identifier = transferFields.item2;
                        break;
                    case Container.ClearRecordContainer clearRecord:
                        identifier = clearRecord.item2;
                        break;
                    case Container.TableTriggerContainer tableTrigger:
                        identifier = tableTrigger.item2;
                        break;
                    default:
                        continue;
                }
                pc = 2;
                current = identifier;
                return 1;
            }
            // Reached once every container has been examined, whether or not any identifier was
            // found.
            pc = 3;
            enumerator.Dispose();
            enumerator = null;
            current = null;
            return 0;
        }

        public override void Close()
        {
            Exception error = null;
            // Disposes the container enumerator if enumeration was in progress; any exception is
            // rethrown after the state is set to finished.
            while (pc != 3)
            {
                try
                {
                    if (pc == 1 || pc == 2)
                    {
                        pc = 3;
                        enumerator?.Dispose();
                    }
                    pc = 3;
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

        public override bool CheckClose => pc != 0 && pc != 3;

        public override Identifier LastGenerated => current;

        public override IEnumerator<Identifier> GetFreshEnumerator()
        {
            return new IdentifierEnumerable(Line, null, 0, null);
        }
    }

    /// <summary>
    /// Combines two statement results by appending the second's containers after the first's. The
    /// append is lazy, so nothing is formatted until the result is enumerated.
    /// </summary>
    internal sealed class StatementSeqMerger : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly StatementSeqMerger Instance = new StatementSeqMerger();

        internal StatementSeqMerger()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> s1acc, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> s2acc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(s1acc.Result, s2acc.Result);
        }
    }

    /// <summary>
    /// Returns the same `initial` sequence for every node, whatever its path; a leaf therefore
    /// contributes exactly these containers.
    /// </summary>
    internal sealed class EmptyNodeFormatter : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal EmptyNodeFormatter(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Passes a single child statement's containers through unchanged.
    /// </summary>
    internal sealed class StatementResultSelector : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly StatementResultSelector Instance = new StatementResultSelector();

        internal StatementResultSelector()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
        {
            return sacc.Result;
        }
    }

    /// <summary>
    /// Yields the first expression's containers followed by the second's. The assign operator is
    /// ignored, so it contributes no containers here.
    /// </summary>
    internal sealed class AssignmentFoldAppender : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, AssignOperator, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly AssignmentFoldAppender Instance = new AssignmentFoldAppender();

        internal AssignmentFoldAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> e1acc, AssignOperator op, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> e2acc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(e1acc.Result, e2acc.Result);
        }
    }

    /// <summary>
    /// Passes a single child expression's containers through unchanged.
    /// </summary>
    internal sealed class ExpressionResultSelector : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal static readonly ExpressionResultSelector Instance = new ExpressionResultSelector();

        internal ExpressionResultSelector()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> eacc)
        {
            return eacc.Result;
        }
    }

    /// <summary>
    /// Orders the result as expression, then the first statement, then the second; for example,
    /// results A, B and C are enumerated as A, B, C.
    /// </summary>
    internal sealed class ExpressionStatementsFolder : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionStatementsFolder Instance = new ExpressionStatementsFolder();

        internal ExpressionStatementsFolder()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> eacc, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> s1acc, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> s2acc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(SeqModule.Append<Container>(eacc.Result, s1acc.Result), s2acc.Result);
        }
    }

    /// <summary>
    /// Yields the expression's containers before the statement's.
    /// </summary>
    internal sealed class ExpressionStatementFolder : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Statement, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly ExpressionStatementFolder Instance = new ExpressionStatementFolder();

        internal ExpressionStatementFolder()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> eacc, Vallavan.Folder.Folded<Statement, IEnumerable<Container>> sacc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(eacc.Result, sacc.Result);
        }
    }

    /// <summary>
    /// Yields the expression's containers, then those of the case branches, then those of the else
    /// branch, in that order.
    /// </summary>
    internal sealed class CaseFolder : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Expression, IEnumerable<Container>>, Vallavan.Folder.Folded<Case, IEnumerable<Container>>, Vallavan.Folder.Folded<CaseElse, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal static readonly CaseFolder Instance = new CaseFolder();

        internal CaseFolder()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Vallavan.Folder.Folded<Expression, IEnumerable<Container>> eacc, Vallavan.Folder.Folded<Case, IEnumerable<Container>> cacc, Vallavan.Folder.Folded<CaseElse, IEnumerable<Container>> ceacc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(SeqModule.Append<Container>(eacc.Result, cacc.Result), ceacc.Result);
        }
    }
}
