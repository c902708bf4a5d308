/*
 * Combines partial results while folding over a page syntax tree to find a NodePath. Each class is
 * an F# function object that receives results already folded for the child nodes and returns the
 * first one that is ValueSome, in a fixed order. That order puts a list head before its tail, and
 * properties before layout, actions and code. The single-child section classes pass their child's
 * result through unchanged. The page and page-extension combiners work in two stages: the first
 * captures the accumulators and returns a function that waits for a keyword identifier and
 * positions. The stateless classes are shared through their static Instance field.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {

        internal sealed partial class PageViewsPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Combines the results for a page view list split into its head element and its tail.
            /// The head's result wins when it is ValueSome; otherwise the tail's result is returned
            /// as it is, which may itself be ValueNone. Applied down the list, this yields the
            /// first view, in list order, whose fold produced a path. The context argument is not
            /// consulted.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, FSharpValueOption<NodePath>> pv1acc, Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> pv2acc)
            {
                FSharpValueOption<NodePath> avopt = pv1acc.Result;
                FSharpValueOption<NodePath> avlopt = pv2acc.Result;
                // Example: a head of ValueNone and a tail of ValueSome(q) give ValueSome(q), while
                // ValueSome(a) and ValueSome(b) give ValueSome(a), so earlier elements shadow
                // later ones.
                return avopt.IsSome ? avopt : avlopt;
            }
            /// <summary>
            /// The class holds no instance state, so one shared object serves every call.
            /// </summary>
            internal static readonly PageViewsPath Instance = new PageViewsPath();
        }

        /// <summary>
        /// Reduces an analysis view to the result folded from its property. The view's identifier,
        /// the context and the positions play no part in the answer.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewPath : OptimizedClosures.FSharpFunc<NodePath, Identifier, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal AnalysisViewPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Identifier vid, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, ImmutableArray<Position> p)
            {
                return pacc.Result;
            }
            internal static readonly AnalysisViewPath Instance = new AnalysisViewPath();
        }

        /// <summary>
        /// Applies the same head-first rule as PageViewsPath to a list of analysis views. It
        /// returns the first view's result if that is ValueSome, and otherwise whatever the rest of
        /// the list produced.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewsPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<AnalysisView, FSharpValueOption<NodePath>>, Vallavan.Folder.Folded<FSharpList<AnalysisView>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal AnalysisViewsPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<AnalysisView, FSharpValueOption<NodePath>> av1acc, Vallavan.Folder.Folded<FSharpList<AnalysisView>, FSharpValueOption<NodePath>> av2acc)
            {
                FSharpValueOption<NodePath> avopt = av1acc.Result;
                FSharpValueOption<NodePath> avlopt = av2acc.Result;
                return avopt.IsSome ? avopt : avlopt;
            }
            internal static readonly AnalysisViewsPath Instance = new AnalysisViewsPath();
        }

        /// <summary>
        /// An actions section yields exactly the result of its action area. The position array is
        /// ignored, so the section adds nothing of its own.
        /// </summary>
        [Serializable]
        internal sealed class PageActionsSectionPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<PageActionArea, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal PageActionsSectionPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<PageActionArea, FSharpValueOption<NodePath>> paaacc, ImmutableArray<Position> p)
            {
                return paaacc.Result;
            }
            internal static readonly PageActionsSectionPath Instance = new PageActionsSectionPath();
        }

        /// <summary>
        /// A layout section yields exactly the result of its control area; the positions are not
        /// read.
        /// </summary>
        [Serializable]
        internal sealed class PageLayoutSectionPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<PageControlArea, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal PageLayoutSectionPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<PageControlArea, FSharpValueOption<NodePath>> pcaacc, ImmutableArray<Position> p)
            {
                return pcaacc.Result;
            }
            internal static readonly PageLayoutSectionPath Instance = new PageLayoutSectionPath();
        }

        /// <summary>
        /// A views section forwards the result folded from its whole list of page views.
        /// </summary>
        [Serializable]
        internal sealed class PageViewsSectionPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal PageViewsSectionPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> pvlacc)
            {
                return pvlacc.Result;
            }
            internal static readonly PageViewsSectionPath Instance = new PageViewsSectionPath();
        }

        /// <summary>
        /// An analysis views section forwards the result folded from its list of analysis views.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewsSectionPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<FSharpList<AnalysisView>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal AnalysisViewsSectionPath()
            {
            }

            public override FSharpValueOption<NodePath> Invoke(NodePath ctx, Vallavan.Folder.Folded<FSharpList<AnalysisView>, FSharpValueOption<NodePath>> avlacc)
            {
                return avlacc.Result;
            }
            internal static readonly AnalysisViewsSectionPath Instance = new AnalysisViewsSectionPath();
        }

        /// <summary>
        /// First stage of the page-sections combiner. It takes the context and the four folded
        /// children and returns a function that still waits for the keyword identifier and the
        /// positions. No result is read here; the accumulators are captured in a
        /// PageSectionsRestPath and examined only when that function is applied.
        /// </summary>
        [Serializable]
        internal sealed class PageSectionsPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, FSharpOption<Vallavan.Folder.Folded<PageLayout, FSharpValueOption<NodePath>>>, FSharpOption<Vallavan.Folder.Folded<PageActions, FSharpValueOption<NodePath>>>, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>>
        {
            [DebuggerNonUserCode]
            internal PageSectionsPath()
            {
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>> Invoke(NodePath ctx, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Vallavan.Folder.Folded<PageLayout, FSharpValueOption<NodePath>>> placc, FSharpOption<Vallavan.Folder.Folded<PageActions, FSharpValueOption<NodePath>>> paacc, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                // The return type is the curried F# form. Because the returned object is an
                // OptimizedClosures two-argument function, callers can supply the remaining
                // arguments one at a time or both at once.
                return new NodePathExtensions.PageSectionsRestPath(this, ctx, pacc, placc, paacc, cacc);
            }
            internal static readonly PageSectionsPath Instance = new PageSectionsPath();
        }

        /// <summary>
        /// Second stage that holds the captured accumulators. Applying it picks the page's answer
        /// by a fixed priority.
        /// </summary>
        [Serializable]
        internal sealed class PageSectionsRestPath : OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Reference to the first-stage object that created this one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PageSectionsPath owner;
            /// <summary>
            /// Context handed to the first stage. Invoke does not read it, so the result depends
            /// only on the accumulators.
            /// </summary>
            public NodePath ctx;
            public Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc;
            /// <summary>
            /// F# None, which is null at runtime, when the page has no layout section. Invoke
            /// checks for null before reading Value.
            /// </summary>
            public FSharpOption<Vallavan.Folder.Folded<PageLayout, FSharpValueOption<NodePath>>> placc;
            /// <summary>
            /// Also null when the page has no actions section.
            /// </summary>
            public FSharpOption<Vallavan.Folder.Folded<PageActions, FSharpValueOption<NodePath>>> paacc;
            /// <summary>
            /// Result for the code part, meaning variable, procedure and event declarations. It is
            /// consulted last.
            /// </summary>
            public Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc;
            [DebuggerNonUserCode]
            internal PageSectionsRestPath(PageSectionsPath parent, NodePath ctx, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Vallavan.Folder.Folded<PageLayout, FSharpValueOption<NodePath>>> placc, FSharpOption<Vallavan.Folder.Folded<PageActions, FSharpValueOption<NodePath>>> paacc, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                owner = parent;
                this.ctx = ctx;
                this.pacc = pacc;
                this.placc = placc;
                this.paacc = paacc;
                this.cacc = cacc;
            }

            /// <summary>
            /// Priority runs properties, then layout, then actions, then code. popt keeps the first
            /// ValueSome it sees, and each later source only fills it while it is still ValueNone.
            /// The keyword identifier and positions are not used. Example: properties ValueNone,
            /// layout absent, actions ValueSome(a) and code ValueSome(c) yield ValueSome(a).
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(Identifier keywordId, ImmutableArray<Position> p)
            {
                var popt = pacc.Result;
                // An absent optional section is skipped rather than dereferenced.
                if (placc != null)
                {
                    var plopt = placc.Value.Result;
                    popt = popt.IsSome ? popt : plopt;
                }
                if (paacc != null)
                {
                    var paopt = paacc.Value.Result;
                    popt = popt.IsSome ? popt : paopt;
                }
                var cvopt = cacc.Result;
                // When properties, layout and actions all give nothing, the code result is
                // returned, and it may itself be ValueNone.
                return popt.IsSome ? popt : cvopt;
            }
        }

        /// <summary>
        /// Page-extension counterpart of PageSectionsPath. It has the same two-stage shape, with
        /// extension layout and extension actions in place of page layout and actions.
        /// </summary>
        [Serializable]
        internal sealed class PageExtensionSectionsPath : OptimizedClosures.FSharpFunc<NodePath, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>>, FSharpOption<Vallavan.Folder.Folded<PageExtensionLayout, FSharpValueOption<NodePath>>>, FSharpOption<Vallavan.Folder.Folded<PageExtensionActions, FSharpValueOption<NodePath>>>, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>>>
        {
            [DebuggerNonUserCode]
            internal PageExtensionSectionsPath()
            {
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>> Invoke(NodePath ctx, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Vallavan.Folder.Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelacc, FSharpOption<Vallavan.Folder.Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaacc, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                // All five values are captured without being read; evaluation happens in the
                // returned function.
                return new NodePathExtensions.PageExtensionSectionsRestPath(this, ctx, pacc, pelacc, peaacc, cacc);
            }
            internal static readonly PageExtensionSectionsPath Instance = new PageExtensionSectionsPath();
        }

        [Serializable]
        internal sealed partial class PageExtensionSectionsRestPath : OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public PageExtensionSectionsPath owner;
            /// <summary>
            /// Context from the first stage, kept alongside the accumulators.
            /// </summary>
            public NodePath ctx;
            public Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc;
            /// <summary>
            /// Null (F# None) when the extension declares no layout section.
            /// </summary>
            public FSharpOption<Vallavan.Folder.Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelacc;
            /// <summary>
            /// Null (F# None) when the extension declares no actions section.
            /// </summary>
            public FSharpOption<Vallavan.Folder.Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaacc;
            /// <summary>
            /// Folded result for the extension's variable, procedure and event declarations.
            /// </summary>
            public Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc;
            /// <summary>
            /// Only stores its arguments, with no evaluation or null checks, so absent sections
            /// stay null in the fields.
            /// </summary>
            [DebuggerNonUserCode]
            internal PageExtensionSectionsRestPath(PageExtensionSectionsPath parent, NodePath ctx, Vallavan.Folder.Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Vallavan.Folder.Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelacc, FSharpOption<Vallavan.Folder.Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaacc, Vallavan.Folder.Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                owner = parent;
                this.ctx = ctx;
                this.pacc = pacc;
                this.pelacc = pelacc;
                this.peaacc = peaacc;
                this.cacc = cacc;
            }
        }
    }
}
