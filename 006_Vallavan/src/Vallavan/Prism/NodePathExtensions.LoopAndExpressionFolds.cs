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
    internal sealed partial class bms : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bms(global::Vallavan.Prism.NodePathExtensions.bmr a, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::Vallavan.Syntax.ForDirection d, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e3acc)
        {
            // Captures the loop header accumulators so that Invoke can rank them ahead of the
            // body's result when it runs later.
            this.ipz = a;
            this.ctx = ctx;
            this.e1acc = e1acc;
            this.e2acc = e2acc;
            this.d = d;
            this.e3acc = e3acc;
        }
        /// <summary>
        /// Combines the results of a loop statement's children in the fixed order e1, e2, e3, then
        /// body, and returns the first that holds a path. Reordering these steps changes which path
        /// is reported when more than one child matches. The position array p and the statement
        /// accumulator are used only for their Result.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> first = this.e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> second = this.e2acc.Result;
            // Tag 1 is the ValueSome case of FSharpValueOption and Tag 0 is ValueNone. The start
            // expression wins over the end expression when both hold a path, so the earlier child
            // in source order takes priority.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> bounds = first.Tag == 1 ? first : second;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> step = this.e3acc.Result;
            // The step expression is only used when neither bound produced a path. The header as a
            // whole ranks ahead of the loop body.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> header = bounds.Tag == 1 ? bounds : step;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> body = sacc.Result;
            // If the header found nothing, the body's result is returned as it stands, which may
            // itself be ValueNone. For example, with e1 empty, e2 = P and body = Q, the result is
            // P. With all three header parts empty and body = Q, the result is Q.
            if (header.Tag != 1)
            {
                return body;
            }
            return header;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bmt : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmt()
            
        {
        }
        /// <summary>
        /// Combines two expressions and a statement body, keeping the first child result that holds
        /// a path. ctx and p do not affect the outcome.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            // Both child results are read before any is chosen, so every accumulator's Result is
            // touched even when an earlier one already holds a path.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> first = e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> second = e2acc.Result;
            // Same first-found rule as the loop case: e1 beats e2, and either beats the body. If
            // all three are ValueNone, ValueNone is returned.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> found = first.Tag == 1 ? first : second;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> body = sacc.Result;
            if (found.Tag != 1)
            {
                return body;
            }
            return found;
        }
        /// <summary>
        /// Shared instance: the callback holds no state, so one object serves every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bmt iqa = new global::Vallavan.Prism.NodePathExtensions.bmt();
    }
    
    [global::System.Serializable]
    internal sealed class bmu : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmu()
            
        {
        }
        /// <summary>
        /// Combines one expression and one statement, keeping the first found path in that order.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = eacc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = sacc.Result;
            // The expression's result takes priority over the statement's. The statement result is
            // returned only when the expression gave ValueNone.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bmu iqb = new global::Vallavan.Prism.NodePathExtensions.bmu();
    }
    
    [global::System.Serializable]
    internal sealed class bmv : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        /// <summary>
        /// Starting value handed back for every call. It is set once by the constructor and may be
        /// ValueNone.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmv(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback: returns the preset starting value whatever ctx and p are. Nodes of this
        /// shape therefore never add a path of their own.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            // Returns the value captured at construction unchanged, so every call on one instance
            // yields the same result.
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bmw : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmw()
            
        {
        }
        /// <summary>
        /// Single-child pass-through: the expression child's result is returned as is, including
        /// ValueNone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return eacc.Result;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bmw iqc = new global::Vallavan.Prism.NodePathExtensions.bmw();
    }
    
    [global::System.Serializable]
    internal sealed class bmx : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmx(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback that ignores ctx and p and hands back the preset starting value.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bmy : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmy()
            
        {
        }
        /// <summary>
        /// Single-child pass-through for a statement child. Its result, found or not, is the node's
        /// result.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Statement, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> sacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return sacc.Result;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bmy iqd = new global::Vallavan.Prism.NodePathExtensions.bmy();
    }
    
    [global::System.Serializable]
    internal sealed class bmz : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bmz(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback taking only ctx. The result is the preset starting value whatever ctx is.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bna : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bna()
            
        {
        }
        /// <summary>
        /// Combines an identifier with a list of identifiers, keeping the first found path. ctx is
        /// not consulted.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id1acc, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id2acc)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = id1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = id2acc.Result;
            // The first identifier's result wins. The list result is returned only when the first
            // identifier gave ValueNone, so a path inside the head always shadows one found in the
            // tail.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bna iqe = new global::Vallavan.Prism.NodePathExtensions.bna();
    }
    
    [global::System.Serializable]
    internal sealed class bnb : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnb()
            
        {
        }
        /// <summary>
        /// Combines two expression results, keeping the first found path in child order.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> e2acc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = e1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = e2acc.Result;
            // Left operand before right: when both sides hold a path, the left one is returned.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bnb iqf = new global::Vallavan.Prism.NodePathExtensions.bnb();
    }
    
    [global::System.Serializable]
    internal sealed class bnc : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnc(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback for a bare identifier. The identifier itself is not inspected, so the
        /// result is always the preset starting value.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bnd : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.QualifiedName, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnd()
            
        {
        }
        /// <summary>
        /// Combines an identifier with a qualified name, keeping the first found path.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.QualifiedName, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> id2acc)
        {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> a = id1acc.Result;
            global::Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> b = id2acc.Result;
            // The leading identifier's result ranks ahead of the nested qualified name's result.
            if (a.Tag != 1)
            {
                return b;
            }
            return a;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bnd iqg = new global::Vallavan.Prism.NodePathExtensions.bnd();
    }
    
    [global::System.Serializable]
    internal sealed class bne : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bne(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback for a node carrying a string and positions. Neither n nor p affects the
        /// result.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String n, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bnf : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnf()
            
        {
        }
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            // Pass-through of the only expression child's result.
            return eacc.Result;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bnf iqh = new global::Vallavan.Prism.NodePathExtensions.bnf();
    }
    
    [global::System.Serializable]
    internal sealed class bng : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bng()
            
        {
        }
        /// <summary>
        /// The identifier is not searched here. Only the expression child's result is returned, so
        /// a path can come from the expression alone.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>> eacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return eacc.Result;
        }
        /// <summary>
        /// Shared stateless instance reused for every call.
        /// </summary>
        internal static readonly global::Vallavan.Prism.NodePathExtensions.bng iqi = new global::Vallavan.Prism.NodePathExtensions.bng();
    }
    
    [global::System.Serializable]
    internal sealed class bnh : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnh(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback that returns the preset starting value. The string d and the positions are
        /// not read.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bni : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.String, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bni(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback with the same shape as the previous one. It also returns the preset
        /// starting value without reading d or p.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.String d, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bnj : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnj(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback that returns the preset starting value regardless of ctx and p.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
    
    [global::System.Serializable]
    internal sealed class bnk : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Int32, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath>>
    {
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial;
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal bnk(global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> initial)
        {
            this.initial = initial;
        }
        /// <summary>
        /// Leaf callback for a node carrying an integer. The value of n, including zero or negative
        /// values, has no effect on the result.
        /// </summary>
        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Semantics.NodePath> Invoke(global::Vallavan.Semantics.NodePath ctx, global::System.Int32 n, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }
}
