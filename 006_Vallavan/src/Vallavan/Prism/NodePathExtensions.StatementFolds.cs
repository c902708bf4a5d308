/*
 * Finds an optional NodePath for a statement tree by combining results already computed for its
 * children, one small closure per kind of statement, case list or case-else. Each combining
 * closure reads the Result of each child Folded in argument order and returns the first one that
 * holds a value, or the last one's Result when none does, so the leftmost child with a match wins.
 * The ctx and position arguments are taken but not read by any Invoke shown here. The Empty
 * closures give back the seed value they were built with, and StmtForPath takes its first five
 * arguments at once and returns a StmtForRestPath that keeps them for the statement fold and
 * positions still to come. Closures without fields are shared through a static Instance.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Microsoft.FSharp.Collections;
using System.Collections.Immutable;

namespace Vallavan.Prism
{
    using Folded = Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>;
    using PosArray = ImmutableArray<Syntax.Position>;

    public static partial class NodePathExtensions
    {
        /// <summary>
        /// Combines a statement sequence: the first statement's result takes precedence over the
        /// second's. Deriving from the OptimizedClosures base lets F# callers pass all four
        /// arguments in one call, and the base class handles partial application.
        /// </summary>
        [Serializable]
        internal sealed class StmtSequencePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded, Folded, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtSequencePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> s1acc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> s2acc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Worked cases: a = ValueNone and b = Some x gives Some x; a = Some x gives Some x
                // even when b = Some y; both ValueNone gives ValueNone.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = s1acc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = s2acc.Result;
                return a.IsSome ? a : b;
            }

            /// <summary>
            /// The closure holds no state, so one shared instance serves every fold.
            /// </summary>
            internal static readonly StmtSequencePath Instance = new StmtSequencePath();
        }

        /// <summary>
        /// Result for an empty statement list, built around a seed value rather than shared, since
        /// each fold may supply its own seed.
        /// </summary>
        [Serializable]
        internal sealed class StmtEmptyPath : global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            /// <summary>
            /// The seed handed in when the closure is built; it is returned unchanged for every
            /// call, and the attribute only hides it in the debugger.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<Vallavan.Semantics.NodePath> initial;

            internal StmtEmptyPath(FSharpValueOption<Vallavan.Semantics.NodePath> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// Returns the seed whatever the ctx. With a ValueNone seed an empty list adds nothing,
            /// and StmtSequencePath falls through to the other side.
            /// </summary>
            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx)
            {
                return this.initial;
            }
        }

        /// <summary>
        /// A block passes through the result of its inner statement fold unchanged.
        /// </summary>
        [Serializable]
        internal sealed class StmtBlockPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folded, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtBlockPath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                
                // The position array is not consulted, so a block adds no match of its own.
                return sacc.Result;
            }

            internal static readonly StmtBlockPath Instance = new StmtBlockPath();
        }

        /// <summary>
        /// Combines an assignment: the left-hand expression's result wins over the right-hand
        /// one's, and the operator has no effect on the choice.
        /// </summary>
        [Serializable]
        internal sealed class StmtAssignPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, AssignOperator, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtAssignPath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e1acc, Vallavan.Syntax.AssignOperator op, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e2acc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Example: x := f(y) where only the right side yields Some p gives Some p; if both
                // sides yield a value, the left one's is returned.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = e1acc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = e2acc.Result;

                return a.IsSome ? a : b;
            }

            internal static readonly StmtAssignPath Instance = new StmtAssignPath();
        }

        /// <summary>
        /// An expression statement takes the result of its expression fold as is.
        /// </summary>
        [Serializable]
        internal sealed class StmtExpPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtExpPath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc)
            {
                
                return eacc.Result;
            }

            internal static readonly StmtExpPath Instance = new StmtExpPath();
        }

        /// <summary>
        /// Combines if-then-else in the order condition, then-branch, else-branch; the first that
        /// holds a value is returned.
        /// </summary>
        [Serializable]
        internal sealed class StmtIfThenElsePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtIfThenElsePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> s1acc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> s2acc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                
                // Two-step precedence: the condition's result, if present, is kept; otherwise the
                // then-branch's result is tried.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = eacc.Result;
                a = (a.IsSome ? a : s1acc.Result);
                // Example: condition ValueNone, then-branch Some p, else-branch Some q gives Some
                // p; only when both earlier ones are ValueNone does q come through.
                FSharpValueOption<Vallavan.Semantics.NodePath> b = s2acc.Result;
                return a.IsSome? a : b;
            }

            internal static readonly StmtIfThenElsePath Instance = new StmtIfThenElsePath();
        }

        /// <summary>
        /// Combines if-then without an else: the condition's result is preferred over the body's.
        /// </summary>
        [Serializable]
        internal sealed class StmtIfThenPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtIfThenPath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                FSharpValueOption<Vallavan.Semantics.NodePath> a = eacc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = sacc.Result;

                return a.IsSome ? a : b;
            }

            internal static readonly StmtIfThenPath Instance = new StmtIfThenPath();
        }

        /// <summary>
        /// Combines a case statement in the order selector expression, folded case list, case-else
        /// part, with the same first-found rule as StmtIfThenElsePath.
        /// </summary>
        [Serializable]
        internal sealed class StmtCasePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.CaseElse, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtCasePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> cacc, Folder.Folded<Syntax.CaseElse, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> ceacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                var a = eacc.Result;
                // The selector is checked before the case list, so a value found in the selector
                // hides any value found in the cases.
                a = a.IsSome ? a : cacc.Result;
                // The case-else result is only used when both the selector and the case list gave
                // ValueNone.
                var b = ceacc.Result;

                return a.IsSome ? a : b;
            }

            internal static readonly StmtCasePath Instance = new StmtCasePath();
        }

        /// <summary>
        /// Combines two folded case lists: any value from the first list wins over the second,
        /// which keeps precedence in list order.
        /// </summary>
        [Serializable]
        internal sealed class CaseSequencePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal CaseSequencePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> c1acc, Folder.Folded<Syntax.Case, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> c2acc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Example: cases A, B, C folded as (A,B) then C: if A gives ValueNone and B gives
                // Some p, the first list yields Some p and C's result is not returned.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = c1acc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = c2acc.Result;

                return a.IsSome ? a : b;
            }

            internal static readonly CaseSequencePath Instance = new CaseSequencePath();
        }

        /// <summary>
        /// Result for an empty case list, returning the seed it was built with, in the same way as
        /// StmtEmptyPath.
        /// </summary>
        [Serializable]
        internal sealed class CaseEmptyPath : global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            /// <summary>
            /// Seed value returned for every call; the attribute only hides it in the debugger.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<Vallavan.Semantics.NodePath> initial;

            internal CaseEmptyPath(FSharpValueOption<Vallavan.Semantics.NodePath> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// Returns the seed whatever the ctx, so an empty case list adds no result beyond the
            /// seed.
            /// </summary>
            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx)
            {
                return this.initial;
            }
        }

        /// <summary>
        /// Combines one case arm: the label expression's result is preferred over the arm's
        /// statement.
        /// </summary>
        [Serializable]
        internal sealed class CasePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal CasePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Example: label ValueNone and statement Some p gives Some p; a label that yields
                // Some q hides the statement's Some p.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = eacc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = sacc.Result;

                return a.IsSome ? a : b;

            }

            internal static readonly CasePath Instance = new CasePath();
        }

        /// <summary>
        /// Result for a missing case-else part, returning its seed value.
        /// </summary>
        [Serializable]
        internal sealed class CaseElseEmptyPath : global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Semantics.NodePath, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            /// <summary>
            /// Seed value returned for every call; the attribute only hides it in the debugger.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpValueOption<Vallavan.Semantics.NodePath> initial;

            internal CaseElseEmptyPath(FSharpValueOption<Vallavan.Semantics.NodePath> initial)
            {
                this.initial = initial;
            }

            /// <summary>
            /// With a ValueNone seed, a case statement with no else part depends on its selector
            /// and cases only.
            /// </summary>
            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx)
            {
                return this.initial;
            }
        }

        /// <summary>
        /// A case-else part takes the result of its statement fold directly.
        /// </summary>
        [Serializable]
        internal sealed class CaseElsePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal CaseElsePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                
                return sacc.Result;
            }

            internal static readonly CaseElsePath Instance = new CaseElsePath();
        }

        /// <summary>
        /// Combines a while loop: the loop condition is checked before the body, matching the
        /// argument order.
        /// </summary>
        [Serializable]
        internal sealed class StmtWhilePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folded, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtWhilePath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Example: condition ValueNone and body Some p gives Some p; the body is used only
                // when the condition gave no value.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = eacc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = sacc.Result;
                return a.IsSome ? a : b;
            }

            internal static readonly StmtWhilePath Instance = new StmtWhilePath();
        }

        /// <summary>
        /// Combines a repeat loop: the argument order puts the body before the condition, so the
        /// body's result takes precedence, unlike StmtWhilePath.
        /// </summary>
        [Serializable]
        internal sealed class StmtRepeatPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            internal StmtRepeatPath()
            {
            }

            public override FSharpValueOption<Vallavan.Semantics.NodePath> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> sacc, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> eacc, System.Collections.Immutable.ImmutableArray<Syntax.Position> p)
            {
                // Example: body Some p and condition Some q gives Some p; the condition's q is
                // returned only when the body gave ValueNone.
                FSharpValueOption<Vallavan.Semantics.NodePath> a = sacc.Result;
                FSharpValueOption<Vallavan.Semantics.NodePath> b = eacc.Result;

                return a.IsSome ? a : b;
            }
                
            internal static readonly StmtRepeatPath Instance = new StmtRepeatPath();
        }

        /// <summary>
        /// First stage of the for-loop fold: it takes the context, the start and end expressions,
        /// the direction and a third expression, and returns a function still waiting for the
        /// statement fold and the positions.
        /// </summary>
        [Serializable]
        internal sealed class StmtForPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Vallavan.Semantics.NodePath, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, ForDirection, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpFunc<Folder.Folded<Syntax.Statement, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Syntax.Position>, FSharpValueOption<Vallavan.Semantics.NodePath>>>> {
            internal StmtForPath()
            {
            }

            public override FSharpFunc<Folded, FSharpFunc<PosArray, FSharpValueOption<Vallavan.Semantics.NodePath>>> Invoke(Vallavan.Semantics.NodePath ctx, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e1acc, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e2acc, ForDirection d, Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e3acc)
            {
                // Packs the five arguments, along with this closure as owner, into a new
                // StmtForRestPath; no Result is read at this stage, so no choice between children
                // is made yet.
                return new StmtForRestPath(this, ctx, e1acc, e2acc, d, e3acc);
            }

            /// <summary>
            /// Stateless first stage, shared through one instance; per-loop state lives in each
            /// StmtForRestPath.
            /// </summary>
            internal static readonly StmtForPath Instance = new StmtForPath();
        }

        [Serializable]
        internal sealed partial class StmtForRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Folded, ImmutableArray<Position>, FSharpValueOption<Vallavan.Semantics.NodePath>> {
            /// <summary>
            /// The StmtForPath that created this closure; the attribute only hides it in the
            /// debugger.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public StmtForPath owner;

            /// <summary>
            /// Context passed to the first stage, stored for the later stage.
            /// </summary>
            public Vallavan.Semantics.NodePath ctx;

            /// <summary>
            /// First expression fold from the first stage, kept as passed.
            /// </summary>
            public Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e1acc;

            /// <summary>
            /// Second expression fold from the first stage, kept as passed.
            /// </summary>
            public Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e2acc;

            /// <summary>
            /// Loop direction from the first stage; none of the shown code reads it.
            /// </summary>
            public Vallavan.Syntax.ForDirection d;

            /// <summary>
            /// Third expression fold, the last argument of the first stage, kept until the
            /// statement fold and positions arrive.
            /// </summary>
            public Folder.Folded<Syntax.Expression, Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> e3acc;
        }
    }
}
