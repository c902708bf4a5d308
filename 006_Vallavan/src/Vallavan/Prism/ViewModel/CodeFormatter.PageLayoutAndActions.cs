/*
 * Builds the combine functions that gather Container sequences from page syntax nodes whose
 * children have already been folded, such as control areas, actions, properties, extension layouts
 * and analysis views. Each function takes one node's context and its children's Folded values,
 * reads only their Result sequences, and returns a single IEnumerable<Container>. None of them
 * reads the NodePath, the Identifier or the position array it is given. Functions with no captured
 * state share one static instance, while the Fixed* classes capture a sequence at construction and
 * hand it back on every call.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel {
    public static partial class CodeFormatter {
        internal sealed partial class FixedContainersOne : FSharpFunc<NodePath, IEnumerable<Container>> {
            /// <summary>
            /// Stores the given sequence as-is, so every later Invoke returns this same object
            /// rather than a snapshot of it.
            /// </summary>
            internal FixedContainersOne(IEnumerable<Container> initial) {
                this.initial = initial;
            }
            /// <summary>
            /// The result does not depend on ctx: any NodePath, including one for a node with no
            /// children, yields the captured sequence.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx) {
                return initial;
            }
        }

        /// <summary>
        /// Combines two folded page control areas into one container sequence, with the first
        /// area's containers placed ahead of the second's.
        /// </summary>
        internal sealed class AppendPageControlAreas : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControlArea, IEnumerable<Container>>, Folded<PageControlArea, IEnumerable<Container>>, IEnumerable<Container>> {
            /// <summary>
            /// Holds no state, so this one instance can be reused for every node.
            /// </summary>
            internal static readonly AppendPageControlAreas SharedAppendPageControlAreas = new AppendPageControlAreas();
            internal AppendPageControlAreas() {
            }
            /// <summary>
            /// SeqModule.Append is F# Seq.append, which concatenates lazily, so nothing is
            /// enumerated here. For example, results [a] and [b, c] give a, b, c once enumerated,
            /// and an empty side adds nothing.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageControlArea, IEnumerable<Container>> pca1acc, Folded<PageControlArea, IEnumerable<Container>> pca2acc) {
                return SeqModule.Append(pca1acc.Result, pca2acc.Result);
            }
        }

        /// <summary>
        /// Combines a page control's containers with those of its property, and ignores the
        /// control's identifier and source positions.
        /// </summary>
        internal sealed class AppendPageControlAndProperty : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<PageControl, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly AppendPageControlAndProperty SharedAppendPageControlAndProperty = new AppendPageControlAndProperty();
            internal AppendPageControlAndProperty() {
            }
            /// <summary>
            /// Control containers come first and property containers follow. Swapping the arguments
            /// would reverse that order in the output sequence.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<PageControl, IEnumerable<Container>> pcacc, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> _p) {
                return SeqModule.Append(pcacc.Result, pacc.Result);
            }
        }

        /// <summary>
        /// Works like FixedContainersOne, but its captured sequence is public so other code can
        /// read it.
        /// </summary>
        internal sealed class FixedContainersTwo : FSharpFunc<NodePath, IEnumerable<Container>> {
            /// <summary>
            /// Whatever sequence was passed to the constructor; this class never changes or copies
            /// it.
            /// </summary>
            public readonly IEnumerable<Container> initial;
            internal FixedContainersTwo(IEnumerable<Container> initial) {
                this.initial = initial;
            }
            /// <summary>
            /// Returns the captured sequence for every context.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx) {
                return initial;
            }
        }

        /// <summary>
        /// Concatenates two sibling page actions in argument order, so in the output the containers
        /// of pa1cc come before those of pa2cc.
        /// </summary>
        internal sealed class AppendPageActions : OptimizedClosures.FSharpFunc<NodePath, Folded<PageAction, IEnumerable<Container>>, Folded<PageAction, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendPageActions SharedAppendPageActions = new AppendPageActions();
            internal AppendPageActions() {
            }
            /// <summary>
            /// If both Results are empty the appended sequence is empty as well; neither argument
            /// is enumerated until the caller enumerates the result.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageAction, IEnumerable<Container>> pa1cc, Folded<PageAction, IEnumerable<Container>> pa2cc) {
                return SeqModule.Append(pa1cc.Result, pa2cc.Result);
            }
        }

        /// <summary>
        /// Handles an identified node with a single property child, whose containers are the node's
        /// whole result.
        /// </summary>
        internal sealed class ForwardPropertyContainers : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly ForwardPropertyContainers SharedForwardPropertyContainers = new ForwardPropertyContainers();
            internal ForwardPropertyContainers() {
            }
            /// <summary>
            /// Returns the property's Result unchanged and drops the identifier, so such a node
            /// adds no containers of its own.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Property, IEnumerable<Container>> pacc) {
                return pacc.Result;
            }
        }

        /// <summary>
        /// Gives a fixed sequence for nodes that carry an identifier but no folded children; the
        /// identifier plays no part in the result.
        /// </summary>
        internal sealed class FixedContainersWithId : OptimizedClosures.FSharpFunc<NodePath, Identifier, IEnumerable<Container>> {
            public readonly IEnumerable<Container> initial;
            internal FixedContainersWithId(IEnumerable<Container> initial) {
                this.initial = initial;
            }
            /// <summary>
            /// Both ctx and aid are ignored, so each call returns the same captured object.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid) {
                return initial;
            }
        }

        /// <summary>
        /// Joins an identified node's property containers with those of its page action, with the
        /// property containers first.
        /// </summary>
        internal sealed class AppendPropertyAndPageActions : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, Folded<PageAction, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendPropertyAndPageActions SharedAppendPropertyAndPageActions = new AppendPropertyAndPageActions();
            internal AppendPropertyAndPageActions() {
            }
            /// <summary>
            /// With properties [p1] and actions [a1, a2] the result enumerates p1, a1, a2.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Property, IEnumerable<Container>> pacc, Folded<PageAction, IEnumerable<Container>> paacc) {
                return SeqModule.Append(pacc.Result, paacc.Result);
            }
        }

        /// <summary>
        /// Concatenates the folded Identifier child's containers with the property containers, in
        /// that order; the separate aid argument is unused.
        /// </summary>
        internal sealed class AppendIdentifierAndProperty : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Identifier, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendIdentifierAndProperty SharedAppendIdentifierAndProperty = new AppendIdentifierAndProperty();
            internal AppendIdentifierAndProperty() {
            }
            /// <summary>
            /// Both ridacc and pacc contribute through their Result alone; each Folded's node value
            /// is not looked at.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Identifier, IEnumerable<Container>> ridacc, Folded<Property, IEnumerable<Container>> pacc) {
                return SeqModule.Append(ridacc.Result, pacc.Result);
            }
        }

        /// <summary>
        /// Has the same signature and behaviour as ForwardPropertyContainers and passes the
        /// property's Result straight through.
        /// </summary>
        internal sealed class ForwardPropertyContainersAlt : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly ForwardPropertyContainersAlt SharedForwardPropertyContainersAlt = new ForwardPropertyContainersAlt();
            internal ForwardPropertyContainersAlt() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Property, IEnumerable<Container>> pacc) {
                return pacc.Result;
            }
        }

        /// <summary>
        /// One more pass-through of a property's Result with the same signature; the distinct type
        /// allows a separate shared instance.
        /// </summary>
        internal sealed class ForwardPropertyContainersAltTwo : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly ForwardPropertyContainersAltTwo SharedForwardPropertyContainersAltTwo = new ForwardPropertyContainersAltTwo();
            internal ForwardPropertyContainersAltTwo() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Property, IEnumerable<Container>> pacc) {
                return pacc.Result;
            }
        }

        /// <summary>
        /// Also forwards the property Result unchanged and ignores ctx and the identifier.
        /// </summary>
        internal sealed class ForwardPropertyContainersAltThree : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly ForwardPropertyContainersAltThree SharedForwardPropertyContainersAltThree = new ForwardPropertyContainersAltThree();
            internal ForwardPropertyContainersAltThree() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aid, Folded<Property, IEnumerable<Container>> pacc) {
                return pacc.Result;
            }
        }

        /// <summary>
        /// Lets a concrete page action's own folded containers stand for the whole node; the
        /// position array p goes unused.
        /// </summary>
        internal sealed class ConcretePageActionContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<ConcretePageAction, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly ConcretePageActionContainers SharedConcretePageActionContainers = new ConcretePageActionContainers();
            internal ConcretePageActionContainers() {
            }
            /// <summary>
            /// Returns cpaacc.Result as-is, with no concatenation and no filtering.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<ConcretePageAction, IEnumerable<Container>> cpaacc, ImmutableArray<Position> p) {
                return cpaacc.Result;
            }
        }

        /// <summary>
        /// A third fixed-sequence closure; as with the other Fixed* classes, Invoke returns the
        /// constructor argument for any path.
        /// </summary>
        internal sealed class FixedContainersThree : FSharpFunc<NodePath, IEnumerable<Container>> {
            public readonly IEnumerable<Container> initial;
            internal FixedContainersThree(IEnumerable<Container> initial) {
                this.initial = initial;
            }
            public override IEnumerable<Container> Invoke(NodePath ctx) {
                return initial;
            }
        }

        /// <summary>
        /// Appends the second page action area's containers after the first's, so areas appear in
        /// the order they are passed in.
        /// </summary>
        internal sealed class AppendPageActionAreas : OptimizedClosures.FSharpFunc<NodePath, Folded<PageActionArea, IEnumerable<Container>>, Folded<PageActionArea, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendPageActionAreas SharedAppendPageActionAreas = new AppendPageActionAreas();
            internal AppendPageActionAreas() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageActionArea, IEnumerable<Container>> paa1cc, Folded<PageActionArea, IEnumerable<Container>> paa2cc) {
                return SeqModule.Append(paa1cc.Result, paa2cc.Result);
            }
        }

        /// <summary>
        /// Combines a page action with its property, putting the action's containers before the
        /// property's; the identifier and positions are ignored.
        /// </summary>
        internal sealed class AppendPageActionAndProperty : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<PageAction, IEnumerable<Container>>, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly AppendPageActionAndProperty SharedAppendPageActionAndProperty = new AppendPageActionAndProperty();
            internal AppendPageActionAndProperty() {
            }
            /// <summary>
            /// For example, action result [x] and property result [] give a sequence holding only
            /// x.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier aaid, Folded<PageAction, IEnumerable<Container>> paacc, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> _p) {
                return SeqModule.Append(paacc.Result, pacc.Result);
            }
        }

        /// <summary>
        /// Joins a property's containers with those of an optional page extension layout, so nodes
        /// with and without a layout are both handled.
        /// </summary>
        internal sealed class AppendOptionalLayout : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, FSharpOption<Folded<PageExtensionLayout, IEnumerable<Container>>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly AppendOptionalLayout SharedAppendOptionalLayout = new AppendOptionalLayout();
            internal AppendOptionalLayout() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier vid, Folded<Property, IEnumerable<Container>> pacc, FSharpOption<Folded<PageExtensionLayout, IEnumerable<Container>>> laccOpt, ImmutableArray<Position> p) {
                // The property containers are read first and form the head of the result in both
                // branches below.
                IEnumerable<Container> pacc1 = pacc.Result;
                // F# represents None as null, so a null laccOpt means there is no layout child.
                if (laccOpt is null)
                {
                    // With no layout the property containers are returned alone; for example, [p1]
                    // stays [p1].
                    return pacc1;
                }
                else
                {
                    // With a layout, its containers follow the property's: property [p1] and
                    // layout [l1, l2] give p1, l1, l2.
                    return SeqModule.Append(pacc1, laccOpt.Value.Result);
                }
            }
        }

        /// <summary>
        /// Joins a folded tuple of identifier, property, optional layout and positions with the
        /// folded rest of its list, so the head's containers come first.
        /// </summary>
        internal sealed class AppendPropertyLists : OptimizedClosures.FSharpFunc<NodePath, Folded<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, IEnumerable<Container>>, Folded<FSharpList<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendPropertyLists SharedAppendPropertyLists = new AppendPropertyLists();
            internal AppendPropertyLists() {
            }
            /// <summary>
            /// Applied at each list cell, this joins head before tail throughout, so the final
            /// sequence keeps the list order of the tuples.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, IEnumerable<Container>> pv1acc, Folded<FSharpList<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>> pv2acc) {
                return SeqModule.Append(pv1acc.Result, pv2acc.Result);
            }
        }

        /// <summary>
        /// Treats a positioned, identified property node's containers as the property's own Result;
        /// vid and p are not used.
        /// </summary>
        internal sealed class PropertyContainers : OptimizedClosures.FSharpFunc<NodePath, Identifier, Folded<Property, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly PropertyContainers SharedPropertyContainers = new PropertyContainers();
            internal PropertyContainers() {
            }
            /// <summary>
            /// Returns pacc.Result without change.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Identifier vid, Folded<Property, IEnumerable<Container>> pacc, ImmutableArray<Position> p) {
                return pacc.Result;
            }
        }

        /// <summary>
        /// Puts one analysis view's containers ahead of those from the rest of the view list, which
        /// keeps the list order.
        /// </summary>
        internal sealed class AppendAnalysisViews : OptimizedClosures.FSharpFunc<NodePath, Folded<AnalysisView, IEnumerable<Container>>, Folded<FSharpList<AnalysisView>, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AppendAnalysisViews SharedAppendAnalysisViews = new AppendAnalysisViews();
            internal AppendAnalysisViews() {
            }
            /// <summary>
            /// Appends lazily: with av1 [v] and an empty rest, the result enumerates only v.
            /// </summary>
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<AnalysisView, IEnumerable<Container>> av1acc, Folded<FSharpList<AnalysisView>, IEnumerable<Container>> av2acc) {
                return SeqModule.Append(av1acc.Result, av2acc.Result);
            }
        }

        /// <summary>
        /// Passes a page action area's containers through, ignoring the position array.
        /// </summary>
        internal sealed class PageActionAreaContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<PageActionArea, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly PageActionAreaContainers SharedPageActionAreaContainers = new PageActionAreaContainers();
            internal PageActionAreaContainers() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageActionArea, IEnumerable<Container>> paaacc, ImmutableArray<Position> p) {
                return paaacc.Result;
            }
        }

        /// <summary>
        /// Passes a page control area's containers through unchanged; the position array is not
        /// consulted.
        /// </summary>
        internal sealed class PageControlAreaContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<PageControlArea, IEnumerable<Container>>, ImmutableArray<Position>, IEnumerable<Container>> {
            internal static readonly PageControlAreaContainers SharedPageControlAreaContainers = new PageControlAreaContainers();
            internal PageControlAreaContainers() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<PageControlArea, IEnumerable<Container>> pcaacc, ImmutableArray<Position> p) {
                return pcaacc.Result;
            }
        }

        /// <summary>
        /// Takes the containers folded from an entire list of property tuples as the node's result,
        /// without adding any.
        /// </summary>
        internal sealed class PropertyListContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly PropertyListContainers SharedPropertyListContainers = new PropertyListContainers();
            internal PropertyListContainers() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FSharpList<System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, IEnumerable<Container>> pvlacc) {
                return pvlacc.Result;
            }
        }

        /// <summary>
        /// Returns the containers folded from the analysis view list unchanged; an empty list's
        /// Result is returned as it stands.
        /// </summary>
        internal sealed class AnalysisViewListContainers : OptimizedClosures.FSharpFunc<NodePath, Folded<FSharpList<AnalysisView>, IEnumerable<Container>>, IEnumerable<Container>> {
            internal static readonly AnalysisViewListContainers SharedAnalysisViewListContainers = new AnalysisViewListContainers();
            internal AnalysisViewListContainers() {
            }
            public override IEnumerable<Container> Invoke(NodePath ctx, Folded<FSharpList<AnalysisView>, IEnumerable<Container>> avlacc) {
                return avlacc.Result;
            }
        }
    }
}
