/*
 * Turns already-folded assignment, if-then, if-then-else and case nodes into sequences of
 * formatter Container values. Each folder is an FSharp.Core function object taking the node path,
 * the folded results of the node's children and an array of keyword positions. Each folder ignores
 * the path, picks positions out of the array by fixed index and returns an enumerable wrapping the
 * children and positions. The if and case enumerables do no work when built: only when iterated do
 * they emit one keyword container per position, interleaved with the children's containers in
 * source order. They read each child's Result anew on every enumeration, so iterating twice walks
 * the children twice.
 */
namespace Vallavan.Prism.ViewModel {
    public static partial class CodeFormatter {
        /// <summary>
        /// Folds an assignment node, receiving the node path, the folded left and right operands,
        /// the operator and the position array, and returns the container sequence for the whole
        /// assignment.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AssignmentFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Syntax.AssignOperator, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal AssignmentFolder() : base() { }
            /// <summary>
            /// Neither _ctx nor _op is read, so the kind of assignment operator has no effect on
            /// the containers produced. Only p[0] is used, so p must hold at least one position, or
            /// the ImmutableArray indexer throws.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> e1acc, global::Vallavan.Syntax.AssignOperator _op, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> e2acc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position operatorPosition = p[0];
                // Passes the left and right operand results and the operator position to
                // AssignmentSequence, with the enumerator, state and current arguments given as
                // null, 0 and null.
                return new CodeFormatter.AssignmentSequence(e1acc, e2acc, operatorPosition, (global::System.Collections.Generic.IEnumerator<CodeFormatter.Container>)null, 0, (CodeFormatter.Container)null);
            }
            
            /// <summary>
            /// The folder holds no fields of its own, so this one shared instance can serve every
            /// assignment node without calls affecting each other.
            /// </summary>
            internal static readonly CodeFormatter.AssignmentFolder Instance = new CodeFormatter.AssignmentFolder();
        }
        
        /// <summary>
        /// Holds the three folded children of an if-then-else and the positions of its three
        /// keywords, and produces containers from them only when enumerated.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IfThenElseContainers : global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> {
            /// <summary>
            /// Folded condition expression; its Result supplies the containers emitted between the
            /// if and then keywords.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> Condition;
            /// <summary>
            /// Folded then and else statements; each Result is emitted right after its own keyword.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> ThenBranch;
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> ElseBranch;
            /// <summary>
            /// Keyword positions, each turned into one keyword container at enumeration time rather
            /// than when the object is built.
            /// </summary>
            public global::Vallavan.Syntax.Position IfPosition;
            public global::Vallavan.Syntax.Position ThenPosition;
            public global::Vallavan.Syntax.Position ElsePosition;
            
            public IfThenElseContainers(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> condition, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> thenBranch, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> elseBranch, global::Vallavan.Syntax.Position ifPosition, global::Vallavan.Syntax.Position thenPosition, global::Vallavan.Syntax.Position elsePosition) {
                this.Condition = condition;
                this.ThenBranch = thenBranch;
                this.ElseBranch = elseBranch;
                this.IfPosition = ifPosition;
                this.ThenPosition = thenPosition;
                this.ElsePosition = elsePosition;
            }
            
            /// <summary>
            /// Emits if, the condition's containers, then, the then-branch's containers, else, the
            /// else-branch's containers. Example: a condition yielding 2 containers, a then-branch
            /// 3 and an else-branch 1 give 3 keywords plus 6 children, 9 containers in all. The
            /// public fields are read at the point the iteration reaches them, so a field changed
            /// before or during enumeration changes the output from that point on.
            /// </summary>
            public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> GetEnumerator() {
                yield return CodeFormatter.Container.NewKeywordContainer(this.IfPosition);
                foreach (CodeFormatter.Container container in this.Condition.Result) {
                    yield return container;
                }
                yield return CodeFormatter.Container.NewKeywordContainer(this.ThenPosition);
                foreach (CodeFormatter.Container container in this.ThenBranch.Result) {
                    yield return container;
                }
                yield return CodeFormatter.Container.NewKeywordContainer(this.ElsePosition);
                foreach (CodeFormatter.Container container in this.ElseBranch.Result) {
                    yield return container;
                }
            }
            
            /// <summary>
            /// The non-generic IEnumerable view forwards to the generic enumerator so both views
            /// yield the same items.
            /// </summary>
            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
        }
        
        /// <summary>
        /// Folds an if-then-else node into an IfThenElseContainers; building it runs no part of the
        /// children's enumeration.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IfThenElseFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IfThenElseFolder() : base() { }
            /// <summary>
            /// p is read as [if, then, else] positions; fewer than three elements make the indexer
            /// throw, and any extra entries are ignored. The node path goes unused.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> s1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> s2acc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position ifPosition = p[0];
                global::Vallavan.Syntax.Position thenPosition = p[1];
                global::Vallavan.Syntax.Position elsePosition = p[2];
                // The condition result is passed first and the two statement results next,
                // matching the order in which IfThenElseContainers emits them.
                return new CodeFormatter.IfThenElseContainers(eacc, s1acc, s2acc, ifPosition, thenPosition, elsePosition);
            }
            
            internal static readonly CodeFormatter.IfThenElseFolder Instance = new CodeFormatter.IfThenElseFolder();
        }
        
        /// <summary>
        /// The if-then sequence without an else part: two keyword positions and two folded
        /// children.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IfThenContainers : global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> {
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> Condition;
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> Body;
            public global::Vallavan.Syntax.Position IfPosition;
            public global::Vallavan.Syntax.Position ThenPosition;
            
            public IfThenContainers(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> condition, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> body, global::Vallavan.Syntax.Position ifPosition, global::Vallavan.Syntax.Position thenPosition) {
                this.Condition = condition;
                this.Body = body;
                this.IfPosition = ifPosition;
                this.ThenPosition = thenPosition;
            }
            
            /// <summary>
            /// Emits if, the condition's containers, then, the body's containers. Example: a
            /// condition of 1 container and a body of 4 give 2 keywords plus 5 children, 7
            /// containers. An empty body still yields the then keyword as the last item.
            /// </summary>
            public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> GetEnumerator() {
                yield return CodeFormatter.Container.NewKeywordContainer(this.IfPosition);
                foreach (CodeFormatter.Container container in this.Condition.Result) {
                    yield return container;
                }
                yield return CodeFormatter.Container.NewKeywordContainer(this.ThenPosition);
                foreach (CodeFormatter.Container container in this.Body.Result) {
                    yield return container;
                }
            }
            
            /// <summary>
            /// Forwards to the generic enumerator so both views yield the same items.
            /// </summary>
            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
        }
        
        /// <summary>
        /// Folds an if-then node into an IfThenContainers, again without enumerating the children.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IfThenFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal IfThenFolder() : base() { }
            /// <summary>
            /// Reads p[0] as the if position and p[1] as the then position; p needs at least two
            /// elements, and any further entries are ignored.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position ifPosition = p[0];
                global::Vallavan.Syntax.Position thenPosition = p[1];
                return new CodeFormatter.IfThenContainers(eacc, sacc, ifPosition, thenPosition);
            }
            
            internal static readonly CodeFormatter.IfThenFolder Instance = new CodeFormatter.IfThenFolder();
        }
        
        /// <summary>
        /// Holds the folded parts of a case statement and emits case, selector, of, the cases, the
        /// case-else part and end when enumerated.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CaseContainers : global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> {
            /// <summary>
            /// Folded selector expression, emitted between the case and of keywords.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> Selector;
            /// <summary>
            /// Folded results for the case list; all of its containers come right after the of
            /// keyword.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> Cases;
            /// <summary>
            /// No keyword container is emitted for this part; whatever its Result holds is passed
            /// through unchanged, after the cases and before end.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.CaseElse, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> CaseElse;
            /// <summary>
            /// Positions of the case, of and end keywords, each turned into one keyword container.
            /// </summary>
            public global::Vallavan.Syntax.Position CasePosition;
            public global::Vallavan.Syntax.Position OfPosition;
            public global::Vallavan.Syntax.Position EndPosition;
            
            public CaseContainers(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> selector, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> cases, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.CaseElse, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> caseElse, global::Vallavan.Syntax.Position casePosition, global::Vallavan.Syntax.Position ofPosition, global::Vallavan.Syntax.Position endPosition) {
                this.Selector = selector;
                this.Cases = cases;
                this.CaseElse = caseElse;
                this.CasePosition = casePosition;
                this.OfPosition = ofPosition;
                this.EndPosition = endPosition;
            }
            
            /// <summary>
            /// Example: a selector of 2 containers, cases of 5 and an empty case-else give case, 2,
            /// of, 5, end, 10 containers. Exactly three keyword containers are emitted whatever the
            /// children hold, and end is always the last item.
            /// </summary>
            public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> GetEnumerator() {
                yield return CodeFormatter.Container.NewKeywordContainer(this.CasePosition);
                foreach (CodeFormatter.Container container in this.Selector.Result) {
                    yield return container;
                }
                yield return CodeFormatter.Container.NewKeywordContainer(this.OfPosition);
                foreach (CodeFormatter.Container container in this.Cases.Result) {
                    yield return container;
                }
                foreach (CodeFormatter.Container container in this.CaseElse.Result) {
                    yield return container;
                }
                yield return CodeFormatter.Container.NewKeywordContainer(this.EndPosition);
            }
            
            /// <summary>
            /// Forwards to the generic enumerator so both views yield the same items.
            /// </summary>
            global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
                return this.GetEnumerator();
            }
        }
        
        /// <summary>
        /// Folds a case node into a CaseContainers from the folded selector, case list and
        /// case-else part.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CaseFolder2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.CaseElse, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CaseFolder2() : base() { }
            /// <summary>
            /// Positions are taken as [case, of, end]; p needs at least three elements. The third
            /// one is emitted last, after the case-else containers, not between the cases and the
            /// case-else part.
            /// </summary>
            public override global::System.Collections.Generic.IEnumerable<CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath _ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> cacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.CaseElse, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> ceacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p) {
                global::Vallavan.Syntax.Position casePosition = p[0];
                global::Vallavan.Syntax.Position ofPosition = p[1];
                global::Vallavan.Syntax.Position endPosition = p[2];
                // The argument order matches the emission order of CaseContainers: selector,
                // cases, case-else.
                return new CodeFormatter.CaseContainers(eacc, cacc, ceacc, casePosition, ofPosition, endPosition);
            }
            
            /// <summary>
            /// No instance fields, so one shared instance serves every case node.
            /// </summary>
            internal static readonly CodeFormatter.CaseFolder2 Instance = new CodeFormatter.CaseFolder2();
        }
        
        [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure), global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Runtime.CompilerServices.SpecialName]
        internal sealed partial class CaseListContainers : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<CodeFormatter.Container> {
            /// <summary>
            /// Folded result for the first case of a case list, stored for this sequence built on
            /// FSharp.Core's GeneratedSequenceBase.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> FirstCase;
            /// <summary>
            /// Folded result for the cases that follow the first one.
            /// </summary>
            public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> RightCases;
            /// <summary>
            /// Marked DebuggerBrowsable Never, like State and current, so the debugger hides it; it
            /// is set only from the constructor argument.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int State;
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public CodeFormatter.Container current;
            
            /// <summary>
            /// Stores all five arguments unchanged with no checks, so null folded results or a null
            /// enumerator are kept as given.
            /// </summary>
            public CaseListContainers(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> firstCase, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Case, global::System.Collections.Generic.IEnumerable<CodeFormatter.Container>> rightCases, global::System.Collections.Generic.IEnumerator<CodeFormatter.Container> @enum, int state, CodeFormatter.Container current) : base() {
                this.FirstCase = firstCase;
                this.RightCases = rightCases;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }
        }
    }
}
