/*
 * Collapses the per-child results of a fold over the syntax tree into at most one NodePath for
 * each statement, expression or identifier node. Each handler receives the context path ctx, its
 * children's folded results and often the node's positions, and returns an
 * FSharpValueOption<NodePath>. Handlers with several children return the leftmost child result
 * that is ValueSome, with header expressions ahead of the body, and single-child wrappers pass
 * their child's result through. Leaves and childless statements return an `initial` value captured
 * when the handler is built. Stateless handlers are shared through a static Instance field, while
 * StmtForRestPath is built from already-folded header results and then invoked with the body's
 * result.
 */
using System;
using System.Numerics;
using System.Collections.Immutable;
using System.Threading.Channels;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks.Sources;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

public static partial class NodePathExtensions
{
    internal sealed partial class StmtForRestPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Receives the folded results of the three header expressions plus owner, ctx and the
        /// ForDirection d, so the later two-argument Invoke needs only the body's result and
        /// positions; the Result of each captured fold is read in Invoke, not here, and of these
        /// captured values Invoke reads only e1acc, e2acc and e3acc.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtForRestPath(global::Vallavan.Prism.NodePathExtensions.StmtForPath a, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::Vallavan.Syntax.ForDirection d, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e3acc)
        {
            this.owner = a;
            this.ctx = ctx;
            this.e1acc = e1acc;
            this.e2acc = e2acc;
            this.d = d;
            this.e3acc = e3acc;
        }
        /// <summary>
        /// Picks the first ValueSome in the order e1acc, e2acc, e3acc, body. Example: e1acc
        /// ValueNone, e2acc ValueSome P2, e3acc ValueSome P3, body ValueSome PB gives P2, so a path
        /// in a later header expression or in the body is passed over. If all four are ValueNone,
        /// the body's ValueNone is returned, which is the "nothing found" answer for the whole
        /// loop.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> first = this.e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> second = this.e2acc.Result;
            // In FSharpValueOption, Tag 1 is ValueSome and Tag 0 is ValueNone, so bounds is
            // e1acc's path when present and otherwise e2acc's result, which may itself be
            // ValueNone.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> bounds = first.Tag == 1 ? first : second;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> step = this.e3acc.Result;
            // e3acc is consulted only when neither e1acc nor e2acc found anything; header
            // therefore holds the leftmost hit among the three header expressions, or ValueNone.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> header = bounds.Tag == 1 ? bounds : step;
            // The body's result is read on every call but returned only when the header is empty,
            // so a path inside the loop body is reported only if no header expression produced
            // one.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> body = sacc.Result;
            // Falling back to body also covers the empty case: with no hit anywhere, body is
            // ValueNone and that is what the caller gets, without any extra branch.
            if (header.Tag != 1)
            {
                return body;
            }
            return header;
        }
    }
    
    /// <summary>
    /// Two-expression loop handler taking ctx, both expression folds, the body fold and positions
    /// in one call. It uses the same leftmost-first rule as StmtForRestPath (e1acc, then e2acc,
    /// then the body) but keeps no captured state, so one shared Instance serves every loop of this
    /// kind.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtForEachPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// There is nothing to initialise, and any two instances behave identically, which is why
        /// callers use the static Instance below.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtForEachPath()
            
        {
        }
        /// <summary>
        /// Example: e1acc ValueNone, e2acc ValueSome P, sacc ValueSome Q returns P. With both
        /// expressions ValueNone the result is whatever the body produced, ValueNone included. ctx
        /// and p do not influence the result.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> first = e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> second = e2acc.Result;
            // found is e1acc's path if it has one, else e2acc's result as is, so the first
            // expression has precedence over the second.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> found = first.Tag == 1 ? first : second;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> body = sacc.Result;
            // Any tag other than 1 is ValueNone, meaning neither expression held a path, so the
            // decision passes to the body statement.
            if (found.Tag != 1)
            {
                return body;
            }
            return found;
        }
        /// <summary>
        /// The class holds no fields, so a single static instance is created once and reused by
        /// every caller.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.StmtForEachPath Instance = new global::Vallavan.Prism.NodePathExtensions.StmtForEachPath();
    }
    
    /// <summary>
    /// Handler for a statement with one expression child and one statement child. The expression's
    /// result shadows the statement's whenever the expression has a path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtWithPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtWithPath()
            
        {
        }
        /// <summary>
        /// Example: eacc ValueSome A with sacc ValueSome B returns A. eacc ValueNone with sacc
        /// ValueSome B returns B, and both ValueNone returns ValueNone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = eacc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = sacc.Result;
            // Tag 1 marks ValueSome, so only a missing expression path lets the body's result
            // through.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.StmtWithPath Instance = new global::Vallavan.Prism.NodePathExtensions.StmtWithPath();
    }
    
    /// <summary>
    /// Handler for a statement with no children to fold. It always answers with the value fixed at
    /// construction, whatever ctx or positions it is given.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtExitNonePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// The value every Invoke returns. The attribute hides it from debugger variable views, and
        /// the constructor sets it, so each instance carries its own answer and is built per use
        /// rather than shared.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtExitNonePath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// The result comes only from initial, so two statements of this kind at different
        /// positions give the same answer from one instance.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Statement handler with a single expression child. It returns that child's folded result
    /// unchanged, so a ValueNone from the expression becomes the statement's ValueNone.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtExitPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtExitPath()
            
        {
        }
        /// <summary>
        /// No combining is needed with one child. The context and positions are accepted to match
        /// the fold's handler shape but play no part in the answer.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return eacc.Result;
        }
        /// <summary>
        /// Stateless, so one shared instance is enough.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.StmtExitPath Instance = new global::Vallavan.Prism.NodePathExtensions.StmtExitPath();
    }
    
    /// <summary>
    /// Handler for a childless statement that mirrors StmtExitNonePath: it carries a captured
    /// initial value and returns it on every call.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtBreakPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// The value returned by every Invoke, set by the constructor and hidden from debugger
        /// views.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtBreakPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Neither ctx nor the positions change the answer; only the captured initial does.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Statement handler whose only folded child is another statement. It forwards that child's
    /// result, so any path found inside the nested statement is reported as is.
    /// </summary>
    [global::System.Serializable]
    internal sealed class StmtAssertErrorPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal StmtAssertErrorPath()
            
        {
        }
        /// <summary>
        /// Returns sacc.Result directly: ValueSome from the nested statement stays ValueSome, and
        /// ValueNone stays ValueNone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return sacc.Result;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.StmtAssertErrorPath Instance = new global::Vallavan.Prism.NodePathExtensions.StmtAssertErrorPath();
    }
    
    /// <summary>
    /// Expression handler that takes only ctx, so it derives from the one-argument FSharpFunc
    /// instead of an OptimizedClosures multi-argument base. It returns the captured initial value.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionEmptyPath : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// The value returned for every empty expression handled by this instance, set by the
        /// constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ExpressionEmptyPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Combines a leading Identifier's folded result (id1acc) with the folded result of the
    /// following identifier list (id2acc). The leading identifier wins whenever it has a path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdentifierSequencePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IdentifierSequencePath()
            
        {
        }
        /// <summary>
        /// Example: id1acc ValueNone with id2acc ValueSome Q returns Q, and id1acc ValueSome P
        /// returns P whatever id2acc holds. Within this node the earlier identifier takes
        /// precedence.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id1acc, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id2acc)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = id1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = id2acc.Result;
            // Tag 1 is ValueSome, so only a missing path for the leading identifier lets the
            // list's result through.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.IdentifierSequencePath Instance = new global::Vallavan.Prism.NodePathExtensions.IdentifierSequencePath();
    }
    
    /// <summary>
    /// Handler for a two-expression tuple node. It returns the first element's path if there is
    /// one, else the second's result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionTuplePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ExpressionTuplePath()
            
        {
        }
        /// <summary>
        /// Example: e1acc ValueSome A with e2acc ValueSome B returns A, and e1acc ValueNone returns
        /// e2acc's result, ValueNone included. This keeps the same left-to-right precedence as the
        /// statement handlers.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = e2acc.Result;
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.ExpressionTuplePath Instance = new global::Vallavan.Prism.NodePathExtensions.ExpressionTuplePath();
    }
    
    /// <summary>
    /// Leaf handler for a single Identifier. The identifier value is passed in but not inspected,
    /// so the answer is the captured initial for every identifier.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdentifierPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// The value returned for every identifier, set by the constructor; the attribute hides it
        /// from debugger views.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IdentifierPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Handler for a qualified name built from an Identifier fold and a nested QualifiedName fold.
    /// The Identifier's path has precedence over anything found in the nested name.
    /// </summary>
    [global::System.Serializable]
    internal sealed class QualifiedNamePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.QualifiedName, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal QualifiedNamePath()
            
        {
        }
        /// <summary>
        /// Example: id1acc ValueNone with id2acc ValueSome Q returns Q, and id1acc ValueSome P
        /// returns P. If the nested name is handled by this class too, the precedence applies again
        /// at each level.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.QualifiedName, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id2acc)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = id1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = id2acc.Result;
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.QualifiedNamePath Instance = new global::Vallavan.Prism.NodePathExtensions.QualifiedNamePath();
    }
    
    /// <summary>
    /// Leaf handler for a literal given as a string n. The text is not parsed or examined, so its
    /// form never affects the result, which is always the captured initial.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BigIntegerLiteralPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal BigIntegerLiteralPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Returns the captured initial, so both the string argument and the positions are ignored.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String n, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Handler for a parenthesized expression. The parentheses add no path of their own, so the
    /// inner expression's result passes through unchanged.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ParenthesizedPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ParenthesizedPath()
            
        {
        }
        /// <summary>
        /// A ValueSome from the inner expression is returned as is, and ValueNone stays ValueNone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return eacc.Result;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.ParenthesizedPath Instance = new global::Vallavan.Prism.NodePathExtensions.ParenthesizedPath();
    }
    
    /// <summary>
    /// Handler for a member call made of an Identifier and an expression fold. Only the
    /// expression's result is returned; the Identifier id is not examined, so the member name
    /// itself never yields a path here.
    /// </summary>
    [global::System.Serializable]
    internal sealed class MemberCallPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal MemberCallPath()
            
        {
        }
        /// <summary>
        /// Example: eacc ValueSome P returns P and eacc ValueNone returns ValueNone, whatever id
        /// holds.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return eacc.Result;
        }
        internal static readonly global::Vallavan.Prism.NodePathExtensions.MemberCallPath Instance = new global::Vallavan.Prism.NodePathExtensions.MemberCallPath();
    }
    
    /// <summary>
    /// Leaf handler for a literal given as the string d. The text is not examined, so the result is
    /// always the captured initial.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DateLiteralPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DateLiteralPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Both d and the positions are ignored; the answer comes from the field alone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Same shape as DateLiteralPath: a string-literal leaf that returns its captured initial
    /// without reading the text.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DateTimeLiteralPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DateTimeLiteralPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// The answer comes only from initial, so equal literals at different positions get the
        /// same result from one instance.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Leaf handler for a literal that carries no value, only positions. It returns the captured
    /// initial.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FalsePath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FalsePath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// No child results exist to combine, so the value fixed at construction is the whole
        /// answer.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    /// <summary>
    /// Leaf handler for a literal given as an Int32 n. The number is not examined, so every value,
    /// zero and negatives included, yields the captured initial.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IntegerLiteralPath : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Int32, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IntegerLiteralPath(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Returns the captured initial whatever n and positions are passed.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Int32 n, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
}
