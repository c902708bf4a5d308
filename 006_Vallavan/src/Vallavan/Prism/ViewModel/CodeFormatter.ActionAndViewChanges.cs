/*
 * Callback objects for a fold that turns each tree node into a sequence of Container values, each
 * receiving the results already computed for the node's children as Folded values. Most either
 * concatenate two children's Result sequences in argument order or pass one child's Result through
 * unchanged. The Initial… classes instead return one captured sequence for every path, giving the
 * fold its starting value. The path, positioning, position-array and keyword arguments are
 * accepted to match each expected signature but none of them is read. ReportElementClosureFactory
 * works in two stages, returning a closure that produces containers only once it is given a
 * position array.
 */
namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class CodeFormatter
{
    /// <summary>
    /// Folds a node made of one identifier plus a list of identifiers into one container sequence;
    /// because ctx and psng are never read, the result depends only on the two child results.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierListAppender : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<Identifier, IEnumerable<Container>>, Folded<FSharpList<Identifier>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal IdentifierListAppender()
        {
        }

        /// <summary>
        /// Deriving from the four-argument OptimizedClosures base lets F# callers apply all four
        /// arguments in one call rather than through a chain of partially applied closures.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx, Positioning psng, Folded<Identifier, IEnumerable<Container>> aidacc, Folded<FSharpList<Identifier>, IEnumerable<Container>> idsacc)
        {
            // Seq.append is lazy, so neither child sequence is enumerated here and the single
            // identifier's containers come first; if aidacc yields [a] and idsacc yields [b, c],
            // the result yields a, b, c, and a container present in both is yielded twice.
            return SeqModule.Append<Container>(aidacc.Result, idsacc.Result);
        }

        /// <summary>
        /// The class has no fields, so this one shared instance can serve every fold that needs the
        /// callback.
        /// </summary>
        internal static readonly IdentifierListAppender ConcatIdentifierListInstance = new IdentifierListAppender();
    }

    /// <summary>
    /// Supplies a fold's starting value: the sequence captured at construction, whatever path is
    /// asked for.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainersProvider : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        /// <summary>
        /// Public and mutable, so assigning a new sequence here changes what every later Invoke
        /// returns.
        /// </summary>
        public IEnumerable<Container> initial;

        internal InitialContainersProvider(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        /// <summary>
        /// The path is ignored, so leaves at different paths all receive the same sequence
        /// reference.
        /// </summary>
        public override IEnumerable<Container> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Combines the results of two sibling action changes into one sequence, first argument's
    /// containers first.
    /// </summary>
    [Serializable]
    internal sealed class ActionChangeAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<ActionChange, IEnumerable<Container>>, Folded<ActionChange, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ActionChangeAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ActionChange, IEnumerable<Container>> ac1acc, Folded<ActionChange, IEnumerable<Container>> ac2acc)
        {
            // If ac1acc yields [x] and ac2acc yields nothing, the result yields just x; an empty
            // side simply contributes no items.
            return SeqModule.Append<Container>(ac1acc.Result, ac2acc.Result);
        }

        internal static readonly ActionChangeAppender ActionChangeAppenderInstance = new ActionChangeAppender();
    }

    /// <summary>
    /// Passes one action change's accumulated containers through unchanged, for nodes with a single
    /// child whose result needs no combining.
    /// </summary>
    [Serializable]
    internal sealed class ActionChangeUnwrapper : OptimizedClosures.FSharpFunc<NodePath, Folded<ActionChange, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ActionChangeUnwrapper()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ActionChange, IEnumerable<Container>> acacc)
        {
            return acacc.Result;
        }

        internal static readonly ActionChangeUnwrapper ActionChangeUnwrapperInstance = new ActionChangeUnwrapper();
    }

    /// <summary>
    /// Pass-through for a concrete view change; the position array is part of the signature only
    /// and is not read.
    /// </summary>
    [Serializable]
    internal sealed class ConcreteViewChangeUnwrapper : OptimizedClosures.FSharpFunc<NodePath, Folded<ConcreteViewChange, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal ConcreteViewChangeUnwrapper()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ConcreteViewChange, IEnumerable<Container>> cvcacc, ImmutableArray<Position> p)
        {
            return cvcacc.Result;
        }

        internal static readonly ConcreteViewChangeUnwrapper ConcreteViewChangeUnwrapperInstance = new ConcreteViewChangeUnwrapper();
    }

    /// <summary>
    /// Joins an optional identifier with a list of view entries, each entry a tuple of identifier,
    /// property, optional layout and positions. Only the two Result sequences matter: path,
    /// positioning and keywordId are unused, and the optional identifier's containers always come
    /// first even when the option is empty.
    /// </summary>
    [Serializable]
    internal sealed class OptionalIdentifierViewAppender : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>>, Identifier, IEnumerable<Container>>
    {
        internal OptionalIdentifierViewAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Positioning p, Folded<FSharpOption<Identifier>, IEnumerable<Container>> idOptacc, Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>> viewacc, Identifier keywordId)
        {
            return SeqModule.Append<Container>(idOptacc.Result, viewacc.Result);
        }

        internal static readonly OptionalIdentifierViewAppender OptionalIdentifierViewAppenderInstance = new OptionalIdentifierViewAppender();
    }

    /// <summary>
    /// Joins an identifier's containers with a property's, identifier first, ignoring the path.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierPropertyAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal IdentifierPropertyAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> idacc, Folded<Property, IEnumerable<Container>> pacc)
        {
            return SeqModule.Append<Container>(idacc.Result, pacc.Result);
        }

        internal static readonly IdentifierPropertyAppender IdentifierPropertyAppenderInstance = new IdentifierPropertyAppender();
    }

    /// <summary>
    /// Same shape as OptionalIdentifierViewAppender, but the second child is a plain identifier
    /// list; the keyword identifier and positioning are again unused.
    /// </summary>
    [Serializable]
    internal sealed class OptionalIdentifierListAppender : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<FSharpList<Identifier>, IEnumerable<Container>>, Identifier, IEnumerable<Container>>
    {
        internal OptionalIdentifierListAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Positioning p, Folded<FSharpOption<Identifier>, IEnumerable<Container>> idOptacc, Folded<FSharpList<Identifier>, IEnumerable<Container>> viewacc, Identifier keywordId)
        {
            return SeqModule.Append<Container>(idOptacc.Result, viewacc.Result);
        }

        internal static readonly OptionalIdentifierListAppender OptionalIdentifierListAppenderInstance = new OptionalIdentifierListAppender();
    }

    /// <summary>
    /// Same behaviour as InitialContainersProvider: returns its captured sequence for any path, so
    /// each fold can be started from its own sequence.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainersFunction : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal InitialContainersFunction(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Concatenates the results of two view changes, view1acc's containers before view2acc's.
    /// </summary>
    [Serializable]
    internal sealed class ViewChangeAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<ViewChange, IEnumerable<Container>>, Folded<ViewChange, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ViewChangeAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ViewChange, IEnumerable<Container>> view1acc, Folded<ViewChange, IEnumerable<Container>> view2acc)
        {
            return SeqModule.Append<Container>(view1acc.Result, view2acc.Result);
        }

        internal static readonly ViewChangeAppender ViewChangeAppenderInstance = new ViewChangeAppender();
    }

    /// <summary>
    /// Passes a single view change's containers through untouched.
    /// </summary>
    [Serializable]
    internal sealed class ViewChangeUnwrapper : OptimizedClosures.FSharpFunc<NodePath, Folded<ViewChange, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ViewChangeUnwrapper()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ViewChange, IEnumerable<Container>> viewacc)
        {
            return viewacc.Result;
        }

        internal static readonly ViewChangeUnwrapper ViewChangeUnwrapperInstance = new ViewChangeUnwrapper();
    }

    /// <summary>
    /// Joins an optional identifier with a list of analysis views; the identifier's containers come
    /// first, and keywordId and p are not read.
    /// </summary>
    [Serializable]
    internal sealed class OptionalIdentifierAnalysisViewAppender : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<FSharpList<AnalysisView>, IEnumerable<Container>>, Identifier, IEnumerable<Container>>
    {
        internal OptionalIdentifierAnalysisViewAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Positioning p, Folded<FSharpOption<Identifier>, IEnumerable<Container>> idOptAcc, Folded<FSharpList<AnalysisView>, IEnumerable<Container>> avsacc, Identifier keywordId)
        {
            return SeqModule.Append<Container>(idOptAcc.Result, avsacc.Result);
        }

        internal static readonly OptionalIdentifierAnalysisViewAppender OptionalIdentifierAnalysisViewAppenderInstance = new OptionalIdentifierAnalysisViewAppender();
    }

    /// <summary>
    /// Same as IdentifierPropertyAppender with an extra position array that is accepted but not
    /// used.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierPropertyPositionedAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal IdentifierPropertyPositionedAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<Identifier, IEnumerable<Container>> idacc, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(idacc.Result, pacc.Result);
        }

        internal static readonly IdentifierPropertyPositionedAppender IdentifierPropertyPositionedAppenderInstance = new IdentifierPropertyPositionedAppender();
    }

    /// <summary>
    /// Optional identifier followed by an identifier list; the keyword argument is unused, so two
    /// nodes differing only in keyword yield the same sequence.
    /// </summary>
    [Serializable]
    internal sealed class OptionalIdentifierKeywordListAppender : OptimizedClosures.FSharpFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, IEnumerable<Container>>, Folded<FSharpList<Identifier>, IEnumerable<Container>>, Identifier, IEnumerable<Container>>
    {
        internal OptionalIdentifierKeywordListAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Positioning p, Folded<FSharpOption<Identifier>, IEnumerable<Container>> idOptAcc, Folded<FSharpList<Identifier>, IEnumerable<Container>> avsacc, Identifier keyword)
        {
            return SeqModule.Append<Container>(idOptAcc.Result, avsacc.Result);
        }

        internal static readonly OptionalIdentifierKeywordListAppender OptionalIdentifierKeywordListAppenderInstance = new OptionalIdentifierKeywordListAppender();
    }

    /// <summary>
    /// Combines one analysis view change with the result already folded for a list of them, placing
    /// the single change's containers ahead of the list's.
    /// </summary>
    [Serializable]
    internal sealed class AnalysisViewChangeAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<AnalysisViewChange, IEnumerable<Container>>, Folded<FSharpList<AnalysisViewChange>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal AnalysisViewChangeAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<AnalysisViewChange, IEnumerable<Container>> aview1acc, Folded<FSharpList<AnalysisViewChange>, IEnumerable<Container>> aview2acc)
        {
            return SeqModule.Append<Container>(aview1acc.Result, aview2acc.Result);
        }

        internal static readonly AnalysisViewChangeAppender AnalysisViewChangeAppenderInstance = new AnalysisViewChangeAppender();
    }

    /// <summary>
    /// Returns the folded result of an analysis view change list as it stands.
    /// </summary>
    [Serializable]
    internal sealed class AnalysisViewChangeListUnwrapper : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<AnalysisViewChange>, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal AnalysisViewChangeListUnwrapper()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FSharpList<AnalysisViewChange>, IEnumerable<Container>> avsacc)
        {
            return avsacc.Result;
        }

        internal static readonly AnalysisViewChangeListUnwrapper AnalysisViewChangeListUnwrapperInstance = new AnalysisViewChangeListUnwrapper();
    }

    /// <summary>
    /// Pass-through for report data items; p is not consulted.
    /// </summary>
    [Serializable]
    internal sealed class ReportDataItemsUnwrapper : OptimizedClosures.FSharpFunc<NodePath, Folded<ReportDataItems, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>>
    {
        internal ReportDataItemsUnwrapper()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ReportDataItems, IEnumerable<Container>> dsiacc, ImmutableArray<Position> p)
        {
            return dsiacc.Result;
        }

        internal static readonly ReportDataItemsUnwrapper ReportDataItemsUnwrapperInstance = new ReportDataItemsUnwrapper();
    }

    /// <summary>
    /// Another captured-sequence start value, behaving exactly like InitialContainersProvider.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainersCallable : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal InitialContainersCallable(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Concatenates two report data item results, dsi1acc's containers first.
    /// </summary>
    [Serializable]
    internal sealed class ReportDataItemsAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<ReportDataItems, IEnumerable<Container>>, Folded<ReportDataItems, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ReportDataItemsAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ReportDataItems, IEnumerable<Container>> dsi1acc, Folded<ReportDataItems, IEnumerable<Container>> dsi2acc)
        {
            return SeqModule.Append<Container>(dsi1acc.Result, dsi2acc.Result);
        }

        internal static readonly ReportDataItemsAppender ReportDataItemsAppenderInstance = new ReportDataItemsAppender();
    }

    /// <summary>
    /// Unlike the other callbacks, this one returns a function rather than containers: its five
    /// arguments are stored in a new ReportElementPropertyClosure, and containers appear only when
    /// that closure is applied to a position array.
    /// </summary>
    [Serializable]
    internal sealed class ReportElementClosureFactory : OptimizedClosures.FSharpFunc<NodePath, Identifier, ObjectReference, Folded<ReportDataItemElement, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>>
    {
        internal ReportElementClosureFactory()
        {
        }

        /// <summary>
        /// Allocates a new closure on every call; id and tref are stored in it, but its Invoke
        /// reads only eltacc and pacc.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>> Invoke(NodePath ctx, Identifier id, ObjectReference tref, Folded<ReportDataItemElement, IEnumerable<Container>> eltacc, Folded<Property, IEnumerable<Container>> pacc)
        {
            return new ReportElementPropertyClosure(this, ctx, id, tref, eltacc, pacc);
        }

        internal static readonly ReportElementClosureFactory ReportElementClosureFactoryInstance = new ReportElementClosureFactory();
    }

    /// <summary>
    /// Second stage of ReportElementClosureFactory, holding the factory and every argument of the
    /// first call in public fields until the position array arrives.
    /// </summary>
    [Serializable]
    internal sealed class ReportElementPropertyClosure : FSharpFunc<ImmutableArray<Position>, IEnumerable<Container>>
    {
        public ReportElementClosureFactory ReportElementFactory;
        public NodePath ctx;
        public Identifier id;
        public ObjectReference tref;
        public Folded<ReportDataItemElement, IEnumerable<Container>> eltacc;
        public Folded<Property, IEnumerable<Container>> pacc;

        internal ReportElementPropertyClosure(ReportElementClosureFactory factory, NodePath ctx, Identifier id, ObjectReference tref, Folded<ReportDataItemElement, IEnumerable<Container>> eltacc, Folded<Property, IEnumerable<Container>> pacc)
        {
            ReportElementFactory = factory;
            this.ctx = ctx;
            this.id = id;
            this.tref = tref;
            this.eltacc = eltacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// The position array is ignored; the element's containers come before the property's. Both
        /// Result values are read when Invoke runs, but Seq.append enumerates neither until the
        /// returned sequence is consumed.
        /// </summary>
        public override IEnumerable<Container> Invoke(ImmutableArray<Position> p)
        {
            return SeqModule.Append<Container>(eltacc.Result, pacc.Result);
        }
    }

    /// <summary>
    /// One more captured-sequence start value, identical in behaviour to InitialContainersProvider.
    /// </summary>
    [Serializable]
    internal sealed class InitialContainersHolder : FSharpFunc<NodePath, IEnumerable<Container>>
    {
        public IEnumerable<Container> initial;

        internal InitialContainersHolder(IEnumerable<Container> initial)
        {
            this.initial = initial;
        }

        public override IEnumerable<Container> Invoke(NodePath ctx)
        {
            return initial;
        }
    }

    /// <summary>
    /// Concatenates two report column results in argument order, keeping the dsi1acc and dsi2acc
    /// parameter names used by ReportDataItemsAppender.
    /// </summary>
    [Serializable]
    internal sealed class ReportColumnsAppender : OptimizedClosures.FSharpFunc<NodePath, Folded<ReportColumns, IEnumerable<Container>>, Folded<ReportColumns, IEnumerable<Container>>, IEnumerable<Container>>
    {
        internal ReportColumnsAppender()
        {
        }

        public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ReportColumns, IEnumerable<Container>> dsi1acc, Folded<ReportColumns, IEnumerable<Container>> dsi2acc)
        {
            return SeqModule.Append<Container>(dsi1acc.Result, dsi2acc.Result);
        }

        /// <summary>
        /// Stateless, so one shared instance is enough.
        /// </summary>
        internal static readonly ReportColumnsAppender ReportColumnsAppenderInstance = new ReportColumnsAppender();
    }
}
