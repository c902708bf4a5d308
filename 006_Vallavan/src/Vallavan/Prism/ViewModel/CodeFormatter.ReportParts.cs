/*
 * Supplies the function objects that a fold over the report syntax calls to turn report parts into
 * Container sequences: expressions with properties, data items, layouts, labels, columns, data-set
 * changes, keys and field lists. Each type derives from an F# function base class and overrides
 * Invoke. Most read the Result of one or two Folded accumulators and either return it unchanged or
 * join two of them with SeqModule.Append, left operand first. The constant-style types instead
 * return a sequence captured at construction, whatever arguments arrive. Two factory types take
 * five arguments and return a second-stage function that waits for an ImmutableArray of Position
 * before any containers come out.
 */
using System.Collections.Immutable;
using Vallavan.Syntax;
using Vallavan.Semantics;
using Vallavan;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Format code.
/// </summary>
public static partial class CodeFormatter
{
    /// <summary>
    /// Five-argument function object that does no work of its own. Given a NodePath, an Identifier,
    /// the folded expression and property accumulators and a Position, it returns an
    /// ExpressionPropertyAppender holding all five, and containers appear only once that appender
    /// is applied to a positions array. It derives from OptimizedClosures.FSharpFunc with five
    /// inputs, so a caller holding every argument can call Invoke once instead of applying them one
    /// at a time and allocating a partial closure at each step.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionPropertyFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Syntax.Position, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>>
    {
        /// <summary>
        /// There are no fields to set, so construction has no effect beyond allocation; callers use
        /// the shared Instance rather than creating their own.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ExpressionPropertyFolder()
        {
        }

        /// <summary>
        /// Packs the arguments into a new appender on every call without reading any of them.
        /// Neither accumulator's Result is touched here; it is read only when the returned function
        /// is applied, so evaluating a Result is deferred to that second step.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, global::Vallavan.Syntax.Position epos)
        {
            // Passes this as the factory, so the appender keeps a reference to the folder that
            // built it along with every argument.
            return new global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionPropertyAppender(this, ctx, id, eacc, pacc, epos);
        }

        /// <summary>
        /// The folder carries no state, so one shared instance can serve every call of the fold
        /// without one call affecting another.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionPropertyFolder Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionPropertyFolder();
    }

    /// <summary>
    /// Second stage of ExpressionPropertyFolder: a one-argument function from a positions array to
    /// the containers of an expression followed by those of its property. Every input arrives
    /// through the constructor and is kept in a public field, so code in this assembly can read or
    /// overwrite the fields between construction and invocation, and whatever they hold at call
    /// time decides the result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ExpressionPropertyAppender : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// Back-reference to the folder that created this appender, hidden from debugger variable
        /// windows; the containers that Invoke returns do not depend on it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionPropertyFolder Factory;

        /// <summary>
        /// Node path passed to the folder; kept with the other arguments, but the output of Invoke
        /// does not depend on it.
        /// </summary>
        public global::Vallavan.Semantics.NodePath ctx;

        public global::Vallavan.Syntax.Identifier id;

        /// <summary>
        /// Folded accumulator for the expression; its Result supplies the leading part of the
        /// appended sequence.
        /// </summary>
        public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> eacc;

        /// <summary>
        /// Folded accumulator for the property; its Result follows the expression's containers in
        /// the output.
        /// </summary>
        public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc;

        /// <summary>
        /// Position passed to the folder; like ctx and id it is stored, but the returned containers
        /// depend only on eacc and pacc.
        /// </summary>
        public global::Vallavan.Syntax.Position epos;

        /// <summary>
        /// Stores each argument as given, with no checks, so a null accumulator is accepted here
        /// and matters only when Invoke reads its Result.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ExpressionPropertyAppender(global::Vallavan.Prism.ViewModel.CodeFormatter.ExpressionPropertyFolder factory, global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier id, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Expression, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> eacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc, global::Vallavan.Syntax.Position epos)
        {
            this.Factory = factory;
            this.ctx = ctx;
            this.id = id;
            this.eacc = eacc;
            this.pacc = pacc;
            this.epos = epos;
        }

        /// <summary>
        /// Returns eacc.Result followed by pacc.Result as one sequence; the positions argument p
        /// does not change it. For example, if the expression fold produced containers A and B and
        /// the property fold produced C, enumerating the result yields A, B, C. SeqModule.Append
        /// builds a lazy sequence, so the two inner sequences are walked only when the caller
        /// enumerates the result, and walked again on each new enumeration.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            // Swapping the two arguments would list the property's containers before the
            // expression's.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(this.eacc.Result, this.pacc.Result);
        }
    }

    /// <summary>
    /// One-argument function that ignores the NodePath and returns the sequence given to its
    /// constructor, giving the fold a fixed value for a node. It derives from the plain FSharpFunc
    /// base because it takes a single argument, so no multi-argument Invoke is needed.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConstantContainerFunction2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// Sequence that Invoke returns as is; the same reference comes back on every call, so
        /// every caller shares it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConstantContainerFunction2(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // Stored without copying or a null check; whatever reference is passed, including
            // null, is what every call returns.
            this.initial = initial;
        }

        /// <summary>
        /// Returns the captured sequence for any ctx, so nodes at different paths all receive the
        /// same containers.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Three-argument function over a NodePath and two folded ReportDataItemElement accumulators.
    /// It returns the first accumulator's containers followed by the second's, and ctx has no
    /// effect on the result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DataItemAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItemElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItemElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DataItemAppender()
        {
        }

        /// <summary>
        /// Joins di1acc.Result and di2acc.Result lazily with the first one in front. For instance,
        /// [X] and [Y, Z] give X, Y, Z. If either Result is empty, the output holds exactly the
        /// other's elements in their original order.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItemElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> di1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItemElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> di2acc)
        {
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(di1acc.Result, di2acc.Result);
        }

        /// <summary>
        /// Stateless, so this single shared instance can be handed to the fold and reused for every
        /// pair of data item elements.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.DataItemAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.DataItemAppender();
    }

    /// <summary>
    /// Passes the folded containers of one ReportElement straight through. Invoke ignores ctx and
    /// returns reacc.Result itself, not a copy or a wrapping sequence.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportElementSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportElementSelector()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportElement, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> reacc)
        {
            // Returning the same object means whatever the accumulator produced reaches the caller
            // unchanged, including its element order.
            return reacc.Result;
        }

        /// <summary>
        /// No fields, so one shared instance serves every report element.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ReportElementSelector Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ReportElementSelector();
    }

    /// <summary>
    /// Pass-through for a single folded ReportLayout: it returns rlacc.Result for any node path, so
    /// the layout's own containers become this node's containers.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportLayoutSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportLayoutSelector()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rlacc)
        {
            // No containers are added or removed at this step; the layout accumulator's sequence
            // comes back as is.
            return rlacc.Result;
        }

        /// <summary>
        /// Shared stateless instance used for every layout node.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLayoutSelector Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLayoutSelector();
    }

    /// <summary>
    /// Constant function with the same behaviour as ConstantContainerFunction2: it returns the
    /// sequence captured at construction for every NodePath. Each instance holds its own sequence,
    /// so two instances built from different sequences answer differently.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConstantLayoutContainers : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// The sequence returned by every call; stored by reference and never changed by this
        /// class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConstantLayoutContainers(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // No copy is taken, so changes made later to a mutable collection passed here are
            // visible to every later caller.
            this.initial = initial;
        }

        /// <summary>
        /// Ignores ctx and hands back the captured sequence.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins the containers of two folded ReportLayout accumulators, first then second, regardless
    /// of the node path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportLayoutAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportLayoutAppender()
        {
        }

        /// <summary>
        /// Output order follows the parameter order. If rl1acc.Result yields L1 and L2 and
        /// rl2acc.Result yields L3, enumeration gives L1, L2, L3, and each inner sequence is walked
        /// only when the result is enumerated.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rl1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLayout, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rl2acc)
        {
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(rl1acc.Result, rl2acc.Result);
        }

        /// <summary>
        /// Stateless, so one instance covers every pair of layouts in the fold.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLayoutAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLayoutAppender();
    }

    /// <summary>
    /// Three-argument function over a NodePath, an Identifier and a folded Property accumulator. It
    /// returns the property's containers alone, so the identifier lid adds nothing to the output.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PropertySelector2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal PropertySelector2()
        {
        }

        /// <summary>
        /// Neither ctx nor lid is read; the result is exactly pacc.Result.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier lid, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc)
        {
            return pacc.Result;
        }

        /// <summary>
        /// Single shared instance; the type has no fields.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.PropertySelector2 Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.PropertySelector2();
    }

    /// <summary>
    /// Three-argument pass-through for a folded ReportLabel. It returns rlacc.Result and ignores
    /// both the node path and the positions array p, so the label's recorded positions do not
    /// change which containers come out.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportLabelSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportLabelSelector()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rlacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            // The positions array is taken only to match the function's shape; the label
            // accumulator's sequence is returned unchanged.
            return rlacc.Result;
        }

        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLabelSelector Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLabelSelector();
    }

    /// <summary>
    /// Another single-argument constant function: every Invoke returns the sequence given at
    /// construction, whatever the NodePath.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConstantCollectionContainers : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// Sequence handed back on every call, shared by reference between all callers.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConstantCollectionContainers(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // Kept as is, without a copy or validation; a null here reaches every caller.
            this.initial = initial;
        }

        /// <summary>
        /// The path is not consulted, so every node that uses this instance yields the same
        /// containers.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins the containers of two folded ReportLabel accumulators, the first label's before the
    /// second's.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReportLabelAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ReportLabelAppender()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rl1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportLabel, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rl2acc)
        {
            // Lazy concatenation: with [A] and an empty second sequence the result is just A, and
            // with two empty inputs it is empty rather than null.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(rl1acc.Result, rl2acc.Result);
        }

        /// <summary>
        /// Stateless shared instance for every pair of labels.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLabelAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ReportLabelAppender();
    }

    /// <summary>
    /// Five-argument constant function for a label carrying an identifier, a string, optional
    /// LabelAttributes and positions. It returns the sequence captured at construction no matter
    /// what any argument holds. Unlike the single-argument constant types, it derives from
    /// OptimizedClosures.FSharpFunc with five inputs, so the fold can call it with all the label's
    /// parts at once.
    /// </summary>
    [global::System.Serializable]
    internal sealed class LabelAttributesContainers : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, string, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// The containers every call returns; fixed for the life of this instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LabelAttributesContainers(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // Stored by reference with no check.
            this.initial = initial;
        }

        /// <summary>
        /// The result is the same whether attributesOpt is None or Some and whether str or p are
        /// empty, so every label handled by this instance contributes identical containers.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier lid, string str, global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.LabelAttributes> attributesOpt, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Four-argument constant function over a NodePath, an Identifier, a list of
    /// IdentifierEqualsString items and positions; it always returns the sequence given to its
    /// constructor.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdentifierEqualsContainers : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Identifier, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// Sequence returned unchanged by every call.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IdentifierEqualsContainers(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // No copy is made, so all callers share this one reference.
            this.initial = initial;
        }

        /// <summary>
        /// The list idss is not walked, so an empty list and a long one give the same containers,
        /// and its length costs nothing here.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Identifier lid, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.IdentifierEqualsString> idss, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> p)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Combines the folded containers of an Identifier with those of a ReportColumns node,
    /// identifier first.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ColumnsAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportColumns, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ColumnsAppender()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> idacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportColumns, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rcacc)
        {
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(idacc.Result, rcacc.Result);
        }

        /// <summary>
        /// Shared stateless instance for every columns node.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ColumnsAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ColumnsAppender();
    }

    /// <summary>
    /// Four-argument function over a NodePath, a Positioning value and folded Identifier and
    /// ReportDataItems accumulators. It returns the identifier's containers followed by the data
    /// items' containers, and the Positioning value does not change the result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DataItemsAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Syntax.Positioning, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItems, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DataItemsAppender()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Syntax.Positioning pos, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> idacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ReportDataItems, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> rdiacc)
        {
            // Order is identifier then data items; swapping the arguments would move the
            // identifier's containers after them.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(idacc.Result, rdiacc.Result);
        }

        /// <summary>
        /// Stateless, so one instance serves every data items node.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.DataItemsAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.DataItemsAppender();
    }

    /// <summary>
    /// Combines the folded containers of an Identifier and of a Property, identifier first,
    /// ignoring the node path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class IdentifierPropertyAppender2 : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal IdentifierPropertyAppender2()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Identifier, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> idacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc)
        {
            // For identifier containers [N] and property containers [P1, P2] the output is N, P1,
            // P2; an empty property Result leaves only the identifier's containers.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(idacc.Result, pacc.Result);
        }

        /// <summary>
        /// Shared instance; the type holds no state.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.IdentifierPropertyAppender2 Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.IdentifierPropertyAppender2();
    }

    /// <summary>
    /// Single-argument constant function returning the sequence passed at construction for every
    /// NodePath.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConstantPathContainers2 : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// The sequence shared by every call of this instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConstantPathContainers2(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // Kept by reference without a null check.
            this.initial = initial;
        }

        /// <summary>
        /// ctx is not consulted; the captured sequence comes back as is.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins the containers of two folded DataSetChange accumulators, first change before second.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DataSetChangeAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.DataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.DataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal DataSetChangeAppender()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.DataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> dsc1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.DataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> dsc2acc)
        {
            // Because the join is lazy, a chain of these calls over many changes produces nested
            // appended sequences that are walked only when the final result is enumerated.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(dsc1acc.Result, dsc2acc.Result);
        }

        /// <summary>
        /// Stateless shared instance for every pair of data-set changes.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.DataSetChangeAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.DataSetChangeAppender();
    }

    /// <summary>
    /// Three-argument pass-through for a folded ConcreteDataSetChange: it returns cdscacc.Result
    /// and ignores the node path and the positions array pos.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConcreteChangeSelector : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ConcreteDataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConcreteChangeSelector()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.ConcreteDataSetChange, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> cdscacc, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position> pos)
        {
            // No containers are added for the positions; the concrete change's sequence is
            // returned unchanged.
            return cdscacc.Result;
        }

        /// <summary>
        /// Shared instance; no fields.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.ConcreteChangeSelector Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.ConcreteChangeSelector();
    }

    /// <summary>
    /// Single-argument constant function; any NodePath gets the sequence given at construction.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConstantDataSetContainers : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Semantics.NodePath, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// The sequence every call returns, shared by reference.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ConstantDataSetContainers(global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> initial)
        {
            // Stored as given; the class never changes it afterwards.
            this.initial = initial;
        }

        /// <summary>
        /// Same result for every path.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx)
        {
            return this.initial;
        }
    }

    /// <summary>
    /// Joins the containers of two folded Key accumulators, first key before second, independent of
    /// the node path.
    /// </summary>
    [global::System.Serializable]
    internal sealed class KeyAppender : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Key, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Key, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal KeyAppender()
        {
        }

        public override global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container> Invoke(global::Vallavan.Semantics.NodePath ctx, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Key, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> k1acc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Key, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> k2acc)
        {
            // With k1acc.Result yielding K1 and k2acc.Result empty, the output is just K1; order
            // always follows the parameter order.
            return global::Microsoft.FSharp.Collections.SeqModule.Append<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>(k1acc.Result, k2acc.Result);
        }

        /// <summary>
        /// Stateless shared instance for every pair of keys.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.KeyAppender Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.KeyAppender();
    }

    /// <summary>
    /// Five-argument factory over a NodePath, a bool, an Identifier, a folded accumulator over a
    /// list of Identifiers and a folded Property accumulator. Like ExpressionPropertyFolder it
    /// returns a second-stage function, here FieldAndPropertyContainers, that waits for a positions
    /// array, so nothing about the fields is evaluated until that function is applied.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FieldsClosureFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Vallavan.Semantics.NodePath, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>>
    {
        /// <summary>
        /// No state to set; callers use the shared Instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FieldsClosureFactory()
        {
        }

        /// <summary>
        /// Builds a new FieldAndPropertyContainers on every call and reads none of the arguments,
        /// so neither accumulator's Result is evaluated here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public override global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> Invoke(global::Vallavan.Semantics.NodePath ctx, bool e, global::Vallavan.Syntax.Identifier n, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> fieldsacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc)
        {
            // The bool e and identifier n become the Enabled and Name fields of the new object,
            // and this is kept as its Factory.
            return new global::Vallavan.Prism.ViewModel.CodeFormatter.FieldAndPropertyContainers(this, ctx, e, n, fieldsacc, pacc);
        }

        /// <summary>
        /// One shared instance is enough because the factory holds no state of its own.
        /// </summary>
        internal static readonly global::Vallavan.Prism.ViewModel.CodeFormatter.FieldsClosureFactory Instance = new global::Vallavan.Prism.ViewModel.CodeFormatter.FieldsClosureFactory();
    }

    [global::System.Serializable]
    internal sealed partial class FieldAndPropertyContainers : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>>
    {
        /// <summary>
        /// Back-reference to the factory that built this function, hidden from debugger views. Like
        /// the other fields below, it is public and set once by the constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Vallavan.Prism.ViewModel.CodeFormatter.FieldsClosureFactory Factory;

        /// <summary>
        /// Node path passed to the factory along with the other arguments.
        /// </summary>
        public global::Vallavan.Semantics.NodePath ctx;

        /// <summary>
        /// The bool passed to the factory as e, stored under this name.
        /// </summary>
        public bool Enabled;

        /// <summary>
        /// The Identifier passed to the factory as n.
        /// </summary>
        public global::Vallavan.Syntax.Identifier Name;

        /// <summary>
        /// Folded accumulator over the list of field identifiers; it and pacc are the two folded
        /// inputs this function holds.
        /// </summary>
        public global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> fieldsacc;

        /// <summary>
        /// Folded accumulator for the property passed alongside the fields.
        /// </summary>
        public global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc;

        /// <summary>
        /// Copies each argument into the matching field in order, with no checks, so nulls are
        /// stored as given.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FieldAndPropertyContainers(global::Vallavan.Prism.ViewModel.CodeFormatter.FieldsClosureFactory factory, global::Vallavan.Semantics.NodePath ctx, bool e, global::Vallavan.Syntax.Identifier n, global::Vallavan.Folder.Folded<global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Syntax.Identifier>, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> fieldsacc, global::Vallavan.Folder.Folded<global::Vallavan.Syntax.Property, global::System.Collections.Generic.IEnumerable<global::Vallavan.Prism.ViewModel.CodeFormatter.Container>> pacc)
        {
            this.Factory = factory;
            this.ctx = ctx;
            this.Enabled = e;
            this.Name = n;
            this.fieldsacc = fieldsacc;
            this.pacc = pacc;
        }
    }
}
