/*
 * Combines the results of nested folds over class, interface, page and page-extension bodies into
 * one optional NodePath, as F# function objects that the folding code calls. Each child fold has
 * already produced a FSharpValueOption<NodePath>; these closures read each Result and keep the
 * first one holding a value (Tag 1), in a fixed order, so the section checked earliest wins when
 * several produce a path. Optional page sections arrive as FSharpOption, where null means the
 * section is absent and is skipped. The page and page-extension merges take seven arguments, so
 * they are split in two: one closure captures five and returns a second closure that takes the
 * last two.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    public static partial class NodePathExtensions
    {
        internal sealed partial class ClassBodyAtPositions : FSharpFunc<ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Stores the folder, context, id, name, interface list and folded body result; of
            /// these, Invoke reads only cbacc.
            /// </summary>
            [DebuggerNonUserCode]
            internal ClassBodyAtPositions(ClassBodyFolder parent, NodePath ctx, int id, string name, FSharpList<ObjectReference> interfaces, Folded<Tuple<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> cbacc)
            {
                this.owner = parent;
                this.ctx = ctx;
                this.id = id;
                this.name = name;
                this.interfaces = interfaces;
                this.cbacc = cbacc;
            }

            /// <summary>
            /// The positions argument is not consulted; the class body's folded result is returned
            /// unchanged, ValueNone included.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(ImmutableArray<Position> p)
            {
                return this.cbacc.Result;
            }
        }

        [Serializable]
        internal sealed class InterfaceBodyPath : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, FSharpValueOption<NodePath>>, Folded<ProcedureDeclaration, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal InterfaceBodyPath()
            {
            }

            /// <summary>
            /// Merges the interface body with properties ahead of procedures; ctx is not used in
            /// the choice.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(
                NodePath ctx,
                Folded<Property, FSharpValueOption<NodePath>> pacc,
                Folded<ProcedureDeclaration, FSharpValueOption<NodePath>> pdacc)
            {
                FSharpValueOption<NodePath> propertyResult = pacc.Result;

                // Both Result values are read before either is tested, so the procedure fold's
                // result is fetched even when the property result wins.
                FSharpValueOption<NodePath> procedureResult = pdacc.Result;

                // Tag 1 is ValueSome, so a property path is returned as soon as one exists;
                // otherwise the procedure result is returned even if it is ValueNone.
                if (propertyResult.Tag == 1)
                {
                    return propertyResult;
                }

                return procedureResult;
            }

            /// <summary>
            /// A single shared instance is enough because the closure has no fields.
            /// </summary>
            internal static readonly InterfaceBodyPath Instance = new InterfaceBodyPath();
        }

        [Serializable]
        internal sealed class InterfacePath : OptimizedClosures.FSharpFunc<NodePath, string, FSharpList<ObjectReference>, Folded<Tuple<Property, ProcedureDeclaration>, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal InterfacePath()
            {
            }

            /// <summary>
            /// Only ibacc is used; ctx, extends, name and p are accepted to match the fold's
            /// signature and ignored, so the interface result is exactly the merged body result.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(
                NodePath ctx,
                string extends,
                FSharpList<ObjectReference> name,
                Folded<Tuple<Property, ProcedureDeclaration>, FSharpValueOption<NodePath>> ibacc,
                ImmutableArray<Position> p)
            {
                return ibacc.Result;
            }

            /// <summary>
            /// Stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly InterfacePath Instance = new InterfacePath();
        }

        [Serializable]
        internal sealed class PageBodyPath : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, FSharpValueOption<NodePath>>, FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>>, FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>>, FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>>, FSharpFunc<FSharpOption<Folded<AnalysisViews, FSharpValueOption<NodePath>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>>>
        {
            [DebuggerNonUserCode]
            internal PageBodyPath()
            {
            }

            /// <summary>
            /// First stage of the page body merge: it does no merging itself and returns a closure
            /// that holds these five values until the analysis views and code results arrive.
            /// </summary>
            [DebuggerNonUserCode]
            public override FSharpFunc<FSharpOption<Folded<AnalysisViews, FSharpValueOption<NodePath>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>> Invoke(
                NodePath ctx,
                Folded<Property, FSharpValueOption<NodePath>> pacc,
                FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>> placc,
                FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>> paacc,
                FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>> pvacc)
            {
                // The new closure receives this instance as parent together with ctx and the three
                // optional section results.
                return new NodePathExtensions.PageBodyRestPath(this, ctx, pacc, placc, paacc, pvacc);
            }

            internal static readonly PageBodyPath Instance = new PageBodyPath();
        }

        [Serializable]
        internal sealed class PageBodyRestPath : OptimizedClosures.FSharpFunc<FSharpOption<Folded<AnalysisViews, FSharpValueOption<NodePath>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Kept as the parent closure; Invoke below never reads it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NodePathExtensions.PageBodyPath parent;

            /// <summary>
            /// Captured context; Invoke below does not read it.
            /// </summary>
            public NodePath ctx;

            /// <summary>
            /// Folded result for the page properties, the highest-priority section in the merge.
            /// </summary>
            public Folded<Property, FSharpValueOption<NodePath>> pacc;

            /// <summary>
            /// Null when the page has no layout section; otherwise its folded result.
            /// </summary>
            public FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>> placc;

            /// <summary>
            /// Null when the page has no actions section.
            /// </summary>
            public FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>> paacc;

            /// <summary>
            /// Null when the page has no views section.
            /// </summary>
            public FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>> pvacc;

            [DebuggerNonUserCode]
            internal PageBodyRestPath(NodePathExtensions.PageBodyPath parent, NodePath ctx, Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>> placc, FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>> paacc, FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>> pvacc)
            {
                this.parent = parent;
                this.ctx = ctx;
                this.pacc = pacc;
                this.placc = placc;
                this.paacc = paacc;
                this.pvacc = pvacc;
            }

            /// <summary>
            /// Merges in the order properties, layout, actions, views, analysis views, code: each
            /// step keeps the earlier value if it is ValueSome and otherwise takes the next
            /// section's result. Example: properties ValueNone, no layout, actions ValueSome(a),
            /// views ValueSome(v) gives afterLayout = ValueNone, afterActions = a, afterViews = a,
            /// and a is returned.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(
                FSharpOption<Folded<AnalysisViews, FSharpValueOption<NodePath>>> avacc,
                Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                Folded<Property, FSharpValueOption<NodePath>> property = this.pacc;

                FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>> layout = this.placc;

                FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>> actions = this.paacc;

                FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>> views = this.pvacc;

                FSharpValueOption<NodePath> afterLayout;

                // A null FSharpOption is None, so an absent layout passes the property result
                // straight through.
                if (layout != null)
                {
                    FSharpOption<Folded<PageLayout, FSharpValueOption<NodePath>>> layoutOption = layout;

                    Folded<PageLayout, FSharpValueOption<NodePath>> layoutFolded = layoutOption.Value;

                    afterLayout = layoutFolded.Result;

                    // The property result overrides the layout result whenever it holds a path,
                    // keeping properties first in priority.
                    if (property.Result.Tag == 1)
                    {
                        afterLayout = property.Result;
                    }
                }
                else
                {
                    afterLayout = property.Result;
                }

                FSharpValueOption<NodePath> afterActions;

                // Absent actions leave afterLayout as the running result.
                if (actions != null)
                {
                    FSharpOption<Folded<PageActions, FSharpValueOption<NodePath>>> actionsOption = actions;

                    Folded<PageActions, FSharpValueOption<NodePath>> actionsFolded = actionsOption.Value;

                    afterActions = actionsFolded.Result;

                    // An earlier path from properties or layout beats any actions path.
                    if (afterLayout.Tag == 1)
                    {
                        afterActions = afterLayout;
                    }
                }
                else
                {
                    afterActions = afterLayout;
                }

                FSharpValueOption<NodePath> afterViews;

                // Absent views leave the running result unchanged.
                if (views != null)
                {
                    FSharpOption<Folded<PageViews, FSharpValueOption<NodePath>>> viewsOption = views;

                    Folded<PageViews, FSharpValueOption<NodePath>> viewsFolded = viewsOption.Value;

                    afterViews = viewsFolded.Result;

                    // Any earlier path beats the views result.
                    if (afterActions.Tag == 1)
                    {
                        afterViews = afterActions;
                    }
                }
                else
                {
                    afterViews = afterActions;
                }

                FSharpValueOption<NodePath> afterAnalysisViews;

                // Analysis views arrive as the first of the two late arguments and follow the same
                // null-means-absent rule.
                if (avacc != null)
                {
                    FSharpOption<Folded<AnalysisViews, FSharpValueOption<NodePath>>> analysisViewsOption = avacc;

                    Folded<AnalysisViews, FSharpValueOption<NodePath>> analysisViewsFolded = analysisViewsOption.Value;

                    afterAnalysisViews = analysisViewsFolded.Result;

                    // Any earlier path beats the analysis views result.
                    if (afterViews.Tag == 1)
                    {
                        afterAnalysisViews = afterViews;
                    }
                }
                else
                {
                    afterAnalysisViews = afterViews;
                }

                // The code section's result is read before the check, even when an earlier section
                // already produced a path.
                FSharpValueOption<NodePath> codeResult = cacc.Result;

                // Code is the lowest priority: it is returned only when every earlier section
                // yielded ValueNone, and then it may itself be ValueNone.
                if (afterAnalysisViews.Tag == 1)
                {
                    return afterAnalysisViews;
                }

                return codeResult;
            }
        }

        [Serializable]
        internal sealed class PagePath : OptimizedClosures.FSharpFunc<NodePath, int, string, Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>>, ImmutableArray<Position>, FSharpValueOption<NodePath>>
        {
            [DebuggerNonUserCode]
            internal PagePath()
            {
            }

            /// <summary>
            /// Only pbacc is used; ctx, id, name and p are ignored and the merged page body result
            /// is passed through unchanged.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(
                NodePath ctx,
                int id,
                string name,
                Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, FSharpValueOption<NodePath>> pbacc,
                ImmutableArray<Position> p)
            {
                return pbacc.Result;
            }

            /// <summary>
            /// Stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly PagePath Instance = new PagePath();
        }

        [Serializable]
        internal sealed class PageExtensionBodyPath : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, FSharpValueOption<NodePath>>, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>>, FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>>, FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>>>
        {
            [DebuggerNonUserCode]
            internal PageExtensionBodyPath()
            {
            }

            /// <summary>
            /// First stage of the page-extension body merge, mirroring the page version: it
            /// captures these five values and returns the closure that waits for analysis views and
            /// code.
            /// </summary>
            [DebuggerNonUserCode]
            public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>> Invoke(
                NodePath ctx,
                Folded<Property, FSharpValueOption<NodePath>> pacc,
                FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelaccOpt,
                FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaaccOpt,
                FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>> pvaccOpt)
            {
                // The returned closure holds this instance as owner and the three optional
                // extension sections, each null when absent.
                return new NodePathExtensions.PageExtensionBodyRestPath(this, ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
            }

            /// <summary>
            /// Stateless, so one shared instance serves every call.
            /// </summary>
            internal static readonly PageExtensionBodyPath Instance = new PageExtensionBodyPath();
        }

        [Serializable]
        internal sealed partial class PageExtensionBodyRestPath : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>>, FSharpValueOption<NodePath>>
        {
            /// <summary>
            /// Kept as the owner closure; Invoke below does not read it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public NodePathExtensions.PageExtensionBodyPath owner;

            /// <summary>
            /// Captured context, forwarded unchanged to the merge function in Invoke.
            /// </summary>
            public NodePath ctx;

            /// <summary>
            /// Folded result for the extension's properties, forwarded as is.
            /// </summary>
            public Folded<Property, FSharpValueOption<NodePath>> pacc;

            /// <summary>
            /// Null when the extension has no layout section; forwarded without inspection.
            /// </summary>
            public FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelaccOpt;

            /// <summary>
            /// Null when the extension has no actions section.
            /// </summary>
            public FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaaccOpt;

            /// <summary>
            /// Null when the extension has no views section.
            /// </summary>
            public FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>> pvaccOpt;

            /// <summary>
            /// Stores the values captured by PageExtensionBodyPath.Invoke so the second stage can
            /// pass them on together.
            /// </summary>
            [DebuggerNonUserCode]
            internal PageExtensionBodyRestPath(NodePathExtensions.PageExtensionBodyPath parent, NodePath ctx, Folded<Property, FSharpValueOption<NodePath>> pacc, FSharpOption<Folded<PageExtensionLayout, FSharpValueOption<NodePath>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, FSharpValueOption<NodePath>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, FSharpValueOption<NodePath>>> pvaccOpt)
            {
                this.owner = parent;
                this.ctx = ctx;
                this.pacc = pacc;
                this.pelaccOpt = pelaccOpt;
                this.peaaccOpt = peaaccOpt;
                this.pvaccOpt = pvaccOpt;
            }

            /// <summary>
            /// The last two arguments (analysis views and code) complete the page-extension merge
            /// begun by PageExtensionBodyPath.
            /// </summary>
            public override FSharpValueOption<NodePath> Invoke(FSharpOption<Folded<PageExtensionAnalysisViews, FSharpValueOption<NodePath>>> peavaccOpt, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, FSharpValueOption<NodePath>> cacc)
            {
                // Unlike the page version, no merging happens here; all five captured values and
                // both new arguments go in order to pageExtensionWithTriggers_NodePath, which
                // produces the result.
                return NodePathExtensions.pageExtensionWithTriggers_NodePath(ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt, peavaccOpt, cacc);
            }
        }
    }
}
