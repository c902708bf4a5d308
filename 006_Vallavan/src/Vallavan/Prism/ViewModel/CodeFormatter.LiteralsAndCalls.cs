/*
 * Builds the lazy container sequences that CodeFormatter produces for literal tokens,
 * parenthesized expressions, member calls and integer arguments. Each formatter is an F#
 * multi-argument function object. Its Invoke reads token positions from the supplied position
 * array and returns a sequence object, and no work happens until that sequence is enumerated. Each
 * sequence class is a state machine driven by the F# sequence base: GenerateNext returns 1 after
 * setting current, 0 when finished, and 2 when it hands out a whole sequence through next. The
 * parenthesized and member-call sequences place the folded child containers from eacc.Result
 * between two bracket containers, and they dispose the child enumerator before yielding the
 * closing bracket. GetFreshEnumerator restarts from state 0 with the same captured values, so each
 * enumeration reads child results again and resolves symbols again.
 */
namespace Vallavan.Prism.ViewModel {
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
    using Vallavan.Folder;
    using Vallavan.Semantics;
    using Vallavan.Syntax;
    using static CodeFormatter;

    public static partial class CodeFormatter {
        internal sealed partial class BigIntLiteralSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            /// <summary>
            /// Restarts at state 0 with the same big-integer token position, so each enumeration
            /// yields its own container instead of reusing the finished state of this instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new BigIntLiteralSequence(p_T_BIGINT, 0, null);
            }
        }
        /// <summary>
        /// Function object that takes the node path, the literal text and the token positions; the
        /// path and the text are both ignored, and only the first position shapes the output.
        /// </summary>
        internal sealed class BigIntLiteralFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BigIntLiteralFormatter() {
            }

            /// <summary>
            /// p must hold at least one position, because p[0] is read here before any sequence
            /// exists; an empty array throws at this point rather than during enumeration.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, string _n, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position a = p[0];
                return new BigIntLiteralSequence(a, 0, null);
            }

            /// <summary>
            /// A single shared instance is enough because the formatter keeps no fields.
            /// </summary>
            internal static readonly BigIntLiteralFormatter Instance = new BigIntLiteralFormatter();
        }
        /// <summary>
        /// Yields a bracket container at the left parenthesis, then every container of the folded
        /// inner expression in order, then a bracket container at the right parenthesis. For
        /// example, an inner result of two containers gives four items: left bracket, the two inner
        /// items, right bracket.
        /// </summary>
        internal sealed class ParenthesizedSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            /// <summary>
            /// Folded inner expression; only its Result sequence is read here, and it is enumerated
            /// anew on every fresh enumeration.
            /// </summary>
            public Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc;
            /// <summary>
            /// These two positions are used only to place the opening and closing bracket
            /// containers.
            /// </summary>
            public Position p_T_LPAR;
            public Position p_T_RPAR;
            /// <summary>
            /// Inner enumerator over eacc.Result; it is non-null only from state 2 until the inner
            /// items run out or Close disposes it.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<Container> @enum;
            /// <summary>
            /// State values: 0 before the left bracket, 1 after it, 2 just after the inner
            /// enumerator is opened, 3 while inner items are being yielded, 4 after the right
            /// bracket, 5 finished.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            /// <summary>
            /// Item exposed through LastGenerated; it is reset to null once the sequence reports
            /// its end.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            /// <summary>
            /// The formatter and GetFreshEnumerator both pass a null enumerator, state 0 and a null
            /// current, so every instance starts before its left bracket.
            /// </summary>
            public ParenthesizedSequence(Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc, Position p_T_LPAR, Position p_T_RPAR, global::System.Collections.Generic.IEnumerator<Container> @enum, int state, Container current) {
                this.eacc = eacc;
                this.p_T_LPAR = p_T_LPAR;
                this.p_T_RPAR = p_T_RPAR;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 with current set for each yielded container and 0 at the end; next is
            /// never assigned because this sequence splices nothing in.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                    case 3:
                        // Opens the inner enumerator only on the first pass; state 3 comes back
                        // here and keeps pulling from the same enumerator.
                        if (this.State == 1) {
                            this.@enum = eacc.Result.GetEnumerator();
                            this.State = 2;
                        }
                        // An empty inner result falls through at once, so the output is then just
                        // the two brackets.
                        if (@enum.MoveNext()) {
                            Container a = @enum.Current;
                            this.State = 3;
                            this.current = a;
                            return 1;
                        }
                        break;
                    // Entering in state 2 goes straight to disposing the inner enumerator and
                    // yielding the right bracket.
                    case 2:
                        break;
                    // The call that follows the right bracket ends the sequence.
                    case 4:
                        this.State = 5;
                        this.current = null;
                        return 0;
                    case 5:
                        this.current = null;
                        return 0;
                    // State 0: the first call yields the left bracket and moves to state 1.
                    default:
                        this.State = 1;
                        this.current = Container.NewBracketContainer(p_T_LPAR);
                        return 1;
                }
                // State is set to 5 before Dispose, so if Dispose throws the sequence already
                // counts as finished and Close will not try to dispose the same enumerator again.
                this.State = 5;
                Dispose<global::System.Collections.Generic.IEnumerator<Container>>(@enum);
                @enum = null;
                // Moving to 4 makes the right bracket come out exactly once, and the next call
                // returns 0.
                this.State = 4;
                this.current = Container.NewBracketContainer(p_T_RPAR);
                return 1;
            }
            /// <summary>
            /// Runs when enumeration stops early: disposes the inner enumerator if it is open in
            /// states 2 or 3, then marks the sequence finished.
            /// </summary>
            public override void Close() {
                global::System.Exception ex = null;
                // The loop body runs at most once, because state 5 is set before Dispose and again
                // on the normal path, so even a throwing Dispose leaves the loop condition false.
                while (this.State != 5) {
                    try {
                        if (this.State == 2 || this.State == 3) {
                            this.State = 5;
                            Dispose<global::System.Collections.Generic.IEnumerator<Container>>(@enum);
                        }
                        this.State = 5;
                        this.current = null;
                    } catch (global::System.Exception exn) {
                        // A thrown object that is not an Exception arrives wrapped; it is
                        // unwrapped so callers see what was actually thrown, and the last one
                        // caught is rethrown after the loop.
                        global::System.Exception ex2 = (exn is global::System.Runtime.CompilerServices.RuntimeWrappedException) ? ((global::System.Exception)((global::System.Runtime.CompilerServices.RuntimeWrappedException)exn).WrappedException) : exn;
                        ex = ex2;
                    }
                }
                if (ex != null) {
                    throw ex;
                }
            }
            /// <summary>
            /// True only while the inner enumerator is open, which tells the sequence base that
            /// Close has something to release.
            /// </summary>
            public override bool CheckClose {
                get {
                    switch (this.State) {
                        case 2:
                        case 3:
                            return true;
                    }
                    return false;
                }
            }
            /// <summary>
            /// Current element for the enumerator: null before the first yield and after the end.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            /// <summary>
            /// Uses the same inner result and positions, so a re-enumeration repeats the same
            /// brackets and enumerates eacc.Result again from its start.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new ParenthesizedSequence(eacc, p_T_LPAR, p_T_RPAR, null, 0, null);
            }
        }
        /// <summary>
        /// Ignores the node path. p must hold the left parenthesis position at index 0 and the
        /// right one at index 1, because both are read here and a shorter array throws.
        /// </summary>
        internal sealed class ParenthesizedFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>>, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ParenthesizedFormatter() {
            }

            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position a = p[0];
                global::Vallavan.Syntax.Position b = p[1];
                return new ParenthesizedSequence(eacc, a, b, null, 0, null);
            }

            /// <summary>
            /// Shared instance; the formatter holds no state.
            /// </summary>
            internal static readonly ParenthesizedFormatter Instance = new ParenthesizedFormatter();
        }
        /// <summary>
        /// Yields the resolved container for the called identifier, then a left bracket, the
        /// containers of the folded argument expression, and a right bracket. For example, a call
        /// whose argument folds to one container yields four items in that order.
        /// </summary>
        internal sealed class MemberCallSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            /// <summary>
            /// The symbol index, node path and identifier serve only to resolve the leading call
            /// container.
            /// </summary>
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index;
            public global::Vallavan.Semantics.NodePath ctx;
            public global::Vallavan.Syntax.Identifier id;
            /// <summary>
            /// Folded argument expression: Source feeds the call resolution, and Result supplies
            /// the containers between the brackets.
            /// </summary>
            public Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc;
            public Position p_T_LPAR;
            public Position p_T_RPAR;
            /// <summary>
            /// States: 0 before the call container, 1 before the left bracket, 2 before the
            /// argument enumerator is opened, 3 just after it is opened, 4 while arguments are
            /// yielded, 5 after the right bracket, 6 finished.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<Container> @enum;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            /// <summary>
            /// Both callers pass a null enumerator, state 0 and a null current, so resolution
            /// always starts fresh.
            /// </summary>
            public MemberCallSequence(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc, Position p_T_LPAR, Position p_T_RPAR, global::System.Collections.Generic.IEnumerator<Container> @enum, int state, Container current) {
                this.index = index;
                this.ctx = ctx;
                this.id = id;
                this.eacc = eacc;
                this.p_T_LPAR = p_T_LPAR;
                this.p_T_RPAR = p_T_RPAR;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 for each item and 0 at the end; like the parenthesized sequence, it never
            /// assigns next.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                        this.State = 2;
                        this.current = Container.NewBracketContainer(p_T_LPAR);
                        return 1;
                    case 2:
                    case 4:
                        if (this.State == 2) {
                            // Opens the argument enumerator lazily, only after the left bracket
                            // has been yielded.
                            this.@enum = eacc.Result.GetEnumerator();
                            this.State = 3;
                        }
                        if (@enum.MoveNext()) {
                            Container a = @enum.Current;
                            this.State = 4;
                            this.current = a;
                            return 1;
                        }
                        break;
                    case 3:
                        break;
                    case 5:
                        this.State = 6;
                        this.current = null;
                        return 0;
                    case 6:
                        this.current = null;
                        return 0;
                    // The callee is resolved on the first MoveNext, not when the formatter is
                    // invoked, and it is resolved again on every fresh enumeration.
                    default:
                        this.State = 1;
                        this.current = CodeFormatter.ResolveFunctionCallContainer(index, ctx, id, eacc.@Source);
                        return 1;
                }
                // State 6 is set before Dispose, so a throwing Dispose leaves the sequence
                // finished and Close cannot dispose the enumerator twice.
                this.State = 6;
                Dispose<global::System.Collections.Generic.IEnumerator<Container>>(@enum);
                @enum = null;
                // Moving to 5 yields the right bracket once; the following call then ends the
                // sequence.
                this.State = 5;
                this.current = Container.NewBracketContainer(p_T_RPAR);
                return 1;
            }
            /// <summary>
            /// Disposes the argument enumerator only if it is open in states 3 or 4, then sets
            /// state 6; the last disposal error is rethrown unwrapped after the loop.
            /// </summary>
            public override void Close() {
                global::System.Exception ex = null;
                while (this.State != 6) {
                    try {
                        if (this.State == 3 || this.State == 4) {
                            this.State = 6;
                            Dispose<global::System.Collections.Generic.IEnumerator<Container>>(@enum);
                        }
                        this.State = 6;
                        this.current = null;
                    } catch (global::System.Exception exn) {
                        global::System.Exception ex2 = (exn is global::System.Runtime.CompilerServices.RuntimeWrappedException) ? ((global::System.Exception)((global::System.Runtime.CompilerServices.RuntimeWrappedException)exn).WrappedException) : exn;
                        ex = ex2;
                    }
                }
                if (ex != null) {
                    throw ex;
                }
            }
            /// <summary>
            /// True only in states 3 and 4, while an argument enumerator may still need disposing.
            /// </summary>
            public override bool CheckClose {
                get {
                    switch (this.State) {
                        case 3:
                        case 4:
                            return true;
                    }
                    return false;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            /// <summary>
            /// Keeps the same index, path, identifier, folded argument and positions, so every
            /// enumeration repeats resolution and bracket placement.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new MemberCallSequence(index, ctx, id, eacc, p_T_LPAR, p_T_RPAR, null, 0, null);
            }
        }
        /// <summary>
        /// Unlike the literal formatters, this one keeps a workspace symbol index and therefore has
        /// no shared static instance.
        /// </summary>
        internal sealed class MemberCallFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>>, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal MemberCallFormatter(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index) {
                this.index = index;
            }

            /// <summary>
            /// Passes the path and identifier through for callee resolution; p must contain the
            /// left and right parenthesis positions at indices 0 and 1.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, Folded<Expression, global::System.Collections.Generic.IEnumerable<Container>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                Position a = p[0];
                Position b = p[1];
                return new MemberCallSequence(index, ctx, id, eacc, a, b, null, 0, null);
            }
        }
        /// <summary>
        /// Yields one date-time literal container at the date token and then ends; it builds the
        /// same kind of container as the date-time sequence below and differs only in which token
        /// it holds.
        /// </summary>
        internal sealed class DateLiteralSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            public Position p_T_DATE;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            public DateLiteralSequence(Position p_T_DATE, int state, Container current) {
                this.p_T_DATE = p_T_DATE;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// State 0 yields the container, state 1 reports the end and moves to 2, and state 2
            /// keeps returning 0.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                        this.State = 2;
                        this.current = null;
                        return 0;
                    case 2:
                        this.current = null;
                        return 0;
                    default:
                        this.State = 1;
                        this.current = Container.NewDateTimeLiteralContainer(p_T_DATE);
                        return 1;
                }
            }
            /// <summary>
            /// There are no inner resources, so Close only jumps to the finished state; CheckClose
            /// is always false for the same reason.
            /// </summary>
            public override void Close() {
                this.State = 2;
            }
            public override bool CheckClose {
                get {
                    return false;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            /// <summary>
            /// Starts again at state 0 with the same date position.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new DateLiteralSequence(p_T_DATE, 0, null);
            }
        }
        /// <summary>
        /// Ignores the path and the date text; only p[0] is used, and it must exist.
        /// </summary>
        internal sealed class DateLiteralFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DateLiteralFormatter() {
            }

            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, string _d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position a = p[0];
                return new DateLiteralSequence(a, 0, null);
            }

            /// <summary>
            /// Shared instance; the formatter holds no state.
            /// </summary>
            internal static readonly DateLiteralFormatter Instance = new DateLiteralFormatter();
        }
        /// <summary>
        /// Same one-item shape as the date sequence, built from the time-date token position.
        /// </summary>
        internal sealed class DateTimeLiteralSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            public Position p_T_TIMEDATE;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            public DateTimeLiteralSequence(Position p_T_TIMEDATE, int state, Container current) {
                this.p_T_TIMEDATE = p_T_TIMEDATE;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Yields the single container once, then returns 0 on every later call.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                        this.State = 2;
                        this.current = null;
                        return 0;
                    case 2:
                        this.current = null;
                        return 0;
                    default:
                        this.State = 1;
                        this.current = Container.NewDateTimeLiteralContainer(p_T_TIMEDATE);
                        return 1;
                }
            }
            /// <summary>
            /// Nothing is held open, so closing just marks the sequence finished.
            /// </summary>
            public override void Close() {
                this.State = 2;
            }
            public override bool CheckClose {
                get {
                    return false;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new DateTimeLiteralSequence(p_T_TIMEDATE, 0, null);
            }
        }
        /// <summary>
        /// Ignores the path and the text; p[0] must exist because it is read before the sequence is
        /// built.
        /// </summary>
        internal sealed class DateTimeLiteralFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, string, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DateTimeLiteralFormatter() {
            }

            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, string _d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position a = p[0];
                return new DateTimeLiteralSequence(a, 0, null);
            }
            /// <summary>
            /// Shared instance; the formatter holds no state.
            /// </summary>
            internal static readonly DateTimeLiteralFormatter Instance = new DateTimeLiteralFormatter();
        }
        /// <summary>
        /// Yields a single boolean literal container at the false token.
        /// </summary>
        internal sealed class BooleanFalseSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            public Position p_T_FALSE;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            public BooleanFalseSequence(Position p_T_FALSE, int state, Container current) {
                this.p_T_FALSE = p_T_FALSE;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 once with the container, then 0 on every later call.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                        this.State = 2;
                        this.current = null;
                        return 0;
                    case 2:
                        this.current = null;
                        return 0;
                    default:
                        this.State = 1;
                        this.current = Container.NewBooleanLiteralContainer(p_T_FALSE);
                        return 1;
                }
            }
            /// <summary>
            /// No enumerator is held, so Close only moves to the finished state.
            /// </summary>
            public override void Close() {
                this.State = 2;
            }
            public override bool CheckClose {
                get {
                    return false;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new BooleanFalseSequence(p_T_FALSE, 0, null);
            }
        }
        /// <summary>
        /// Takes only the path and the positions, with no value text; the path is ignored and p[0]
        /// must exist.
        /// </summary>
        internal sealed class BooleanFalseFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BooleanFalseFormatter() {
            }

            public override global::System.Collections.Generic.IEnumerable<Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position a = p[0];
                return new BooleanFalseSequence(a, 0, null);
            }
            /// <summary>
            /// Shared instance; the formatter holds no state.
            /// </summary>
            internal static readonly BooleanFalseFormatter Instance = new BooleanFalseFormatter();
        }
        /// <summary>
        /// Yields the containers for an integer token that may denote an argument index within a
        /// call: either a sequence handed back from ResolveArgumentContainers, or a single numeric
        /// literal container as the fallback.
        /// </summary>
        internal sealed class IndexedArgumentSequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Container> {
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index;
            public global::Vallavan.Semantics.NodePath ctx;
            /// <summary>
            /// Index that the integer token stands for; it is compared with the value of the call's
            /// first argument.
            /// </summary>
            public int ArgumentIndex;
            /// <summary>
            /// Positions given to the formatter; only the first one is read, and only when the path
            /// is a call step.
            /// </summary>
            public global::System.Collections.Immutable.ImmutableArray<Position> Positions;
            /// <summary>
            /// Position of the integer token itself, used for the literal fallback and also passed
            /// to argument resolution.
            /// </summary>
            public Position IntToken;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Container current;

            public IndexedArgumentSequence(global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index, global::Vallavan.Semantics.NodePath ctx, int argumentIndex, global::System.Collections.Immutable.ImmutableArray<Position> positions, Position intToken, int state, Container current) {
                this.index = index;
                this.ctx = ctx;
                this.ArgumentIndex = argumentIndex;
                this.Positions = positions;
                this.IntToken = intToken;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Makes its choice once, on the first call, between handing out the resolved sequence
            /// and yielding the literal fallback; every later call ends the sequence.
            /// </summary>
            public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<Container> next) {
                switch (this.State) {
                    case 1:
                    case 2:
                    case 3:
                        this.State = 4;
                        this.current = null;
                        return 0;
                    case 4:
                        this.current = null;
                        return 0;
                    default:
                        // Only a call-step path can lead to argument resolution; any other path
                        // yields the numeric literal.
                        if (ctx.IsCallStep) {
                            NodePath.CallStep p0 = (NodePath.CallStep)ctx;
                            Vallavan.Semantics.Step<CallExpression> s = p0.Item;
                            CallExpression ce = s.Node;
                            // Read only in this branch, so a path that is not a call step never
                            // indexes Positions.
                            Position a = Positions[0];
                            // Only the call's first argument is examined. An empty argument list
                            // gives no head and ends in the literal fallback.
                            FSharpOption<Expression> a001 = SeqModule.TryHead<Expression>((global::System.Collections.Generic.IEnumerable<Expression>)ce.Arguments);
                            FSharpOption<Position> match = null;
                            // Two conditions must both hold: the first argument is an integer
                            // expression, and its value equals ArgumentIndex. For example, with
                            // ArgumentIndex 2, a first argument of Integer 2 goes on to look for a
                            // position, while Integer 3 leads to the literal container.
                            if (a001 != null && a001.Value.IsInteger) {
                                Expression.Integer i = (Expression.Integer)a001.Value;
                                if (i.Item.Item1 == ArgumentIndex) {
                                    // The integer's second item is read as a list of positions,
                                    // and its first entry becomes the match; an empty list means
                                    // no match.
                                    global::System.Collections.Generic.IList<Position> c01 = (global::System.Collections.Generic.IList<Position>)(object)i.Item.Item2;
                                    match = SeqModule.TryHead<Position>(c01);
                                }
                            }
                            if (match != null) {
                                this.State = 1;
                                // Returning 2 passes the resolved sequence out through next, so
                                // its items make up the rest of this sequence; state 1 makes any
                                // later call here end at once.
                                next = CodeFormatter.ResolveArgumentContainers(index, ctx, ArgumentIndex, IntToken, ce, a, match, null);
                                return 2;
                            } else {
                                // No matching argument: yields only the numeric literal for the
                                // integer token.
                                this.State = 2;
                                this.current = Container.NewNumericLiteralContainer(IntToken);
                                return 1;
                            }
                        } else {
                            // Path is not a call step: the same literal fallback, under its own
                            // state value.
                            this.State = 3;
                            this.current = Container.NewNumericLiteralContainer(IntToken);
                            return 1;
                        }
                }
            }
            /// <summary>
            /// Nothing is held open, so Close only marks the sequence finished, and CheckClose
            /// stays false.
            /// </summary>
            public override void Close() {
                this.State = 4;
            }
            public override bool CheckClose {
                get {
                    return false;
                }
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override Container LastGenerated {
                get {
                    return this.current;
                }
            }
            /// <summary>
            /// Starts again at state 0 with the same inputs, so the call-step check and the
            /// first-argument match are repeated on every enumeration.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override global::System.Collections.Generic.IEnumerator<Container> GetFreshEnumerator() {
                return new IndexedArgumentSequence(index, ctx, ArgumentIndex, Positions, IntToken, 0, null);
            }
        }
        internal sealed partial class ArgumentIndexFormatter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, int, global::System.Collections.Immutable.ImmutableArray<Position>, global::System.Collections.Generic.IEnumerable<Container>> {
            /// <summary>
            /// Workspace symbol index held by this formatter instance.
            /// </summary>
            public global::Vallavan.Index.Symbol.WorkspaceSymbolIndex index;
        }
    }
}
