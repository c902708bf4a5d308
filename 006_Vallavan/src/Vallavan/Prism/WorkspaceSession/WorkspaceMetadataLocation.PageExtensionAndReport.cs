/*
 * Supplies the callbacks that a fold over page extension and report syntax invokes, each built as
 * an F# function object so it can be passed where curried F# functions are expected. Entry points
 * that capture nothing are exposed as shared Instance singletons. An entry point that receives
 * only some of its arguments in one call returns a step object, which keeps those arguments in
 * public fields and takes the rest later. None of these callbacks computes a new value. Each
 * either returns F#'s unit, which is represented as null, or hands back the Result of a Folded
 * accumulator it was given. So the fold's outcome for these nodes is whatever those accumulators
 * already hold.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

using CodeBlock = System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using PageExtensionHeader = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>>;
using PageExtensionBlock = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using RequestPageBlock = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using ReportBlock = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;

namespace Vallavan.Prism.WorkspaceSession
{
    public static partial class WorkspaceMetadataLocation
    {
        /* Extension analysis views; the collected code block is not inspected further */
        internal sealed partial class IgnorePageExtensionBodyTail : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, Folded<CodeBlock, Unit>, Unit>
        {
            /// <summary>
            /// Takes both arguments in one call through the optimized two-argument closure base.
            /// Neither the analysis-views option nor the code-block accumulator is read, and the
            /// null returned is the F# unit value.
            /// </summary>
            public override Unit Invoke(FSharpOption<Folded<PageExtensionAnalysisViews, Unit>> peavaccOpt, Folded<CodeBlock, Unit> cacc)
            {
                return null;
            }
        }

        /* PAGE EXTENSION */
        [Serializable]
        internal sealed class PageExtensionLocator : OptimizedClosures.FSharpFunc<NodePath, int, string, ObjectReference, Folded<PageExtensionBlock, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>>
        {
            /// <summary>
            /// The locator captures no state, so one shared instance can serve every call; the
            /// internal constructor still allows further instances.
            /// </summary>
            internal static readonly PageExtensionLocator Instance = new PageExtensionLocator();

            internal PageExtensionLocator()
            {
            }

            /// <summary>
            /// Consumes the first five curried arguments and returns a one-argument function that
            /// still waits for the positions. The arguments go into a new PageExtensionLocation, so
            /// each call yields a distinct object.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Position>, Unit> Invoke(NodePath ctx, int id, string name, ObjectReference oref, Folded<PageExtensionBlock, Unit> pebacc)
            {
                return new PageExtensionLocation(ctx, id, name, oref, pebacc);
            }
        }

        [Serializable]
        internal sealed class PageExtensionLocation : FSharpFunc<ImmutableArray<Position>, Unit>
        {
            /// <summary>
            /// These fields carry the locator's arguments between the two halves of the curried
            /// call. They are public and mutable, and Invoke reads only pebacc.
            /// </summary>
            public NodePath ctx;
            public int id;
            public string name;
            public ObjectReference oref;
            public Folded<PageExtensionBlock, Unit> pebacc;

            internal PageExtensionLocation(NodePath ctx, int id, string name, ObjectReference oref, Folded<PageExtensionBlock, Unit> pebacc)
            {
                this.ctx = ctx;
                this.id = id;
                this.name = name;
                this.oref = oref;
                this.pebacc = pebacc;
            }

            /// <summary>
            /// Ignores the positions and the other captured values and returns the Result of the
            /// page extension block accumulator. The outcome for a located extension is therefore
            /// exactly what folding its block produced.
            /// </summary>
            public override Unit Invoke(ImmutableArray<Position> p)
            {
                return pebacc.Result;
            }
        }

        /* Extension analysis view; identical logic for pages and matching extension owners */
        [Serializable]
        internal sealed class PageExtensionAnalysis : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, FSharpOption<Folded<PageExtensionLayout, Unit>>, FSharpOption<Folded<PageExtensionActions, Unit>>, FSharpOption<Folded<PageExtensionViews, Unit>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, Unit>>
        {
            /// <summary>
            /// Shared for the same reason as the locator instance: the analysis object holds no
            /// state of its own.
            /// </summary>
            internal static readonly PageExtensionAnalysis Instance = new PageExtensionAnalysis();

            internal PageExtensionAnalysis()
            {
            }

            /// <summary>
            /// Receives the property accumulator and the optional layout, actions and views
            /// accumulators, and returns a step that keeps them until the analysis-views option
            /// arrives.
            /// </summary>
            public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, Unit> Invoke(NodePath ctx, Folded<Property, Unit> pacc, FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt)
            {
                return new PageExtensionAnalysisStep(ctx, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
            }
        }

        [Serializable]
        internal sealed class PageExtensionAnalysisStep : FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, Unit>>, Unit>
        {
            /// <summary>
            /// Only pacc is ever read back. The three optional accumulators are kept but never
            /// inspected, so None values, which are null in .NET, cause no failure.
            /// </summary>
            public NodePath ctx;
            public Folded<Property, Unit> pacc;
            public FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt;
            public FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt;
            public FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt;

            internal PageExtensionAnalysisStep(NodePath ctx, Folded<Property, Unit> pacc, FSharpOption<Folded<PageExtensionLayout, Unit>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, Unit>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, Unit>> pvaccOpt)
            {
                this.ctx = ctx;
                this.pacc = pacc;
                this.pelaccOpt = pelaccOpt;
                this.peaaccOpt = peaaccOpt;
                this.pvaccOpt = pvaccOpt;
            }

            /// <summary>
            /// Reads the property accumulator's Result and discards it, so any effect of that read
            /// is all this step contributes. avsaccOpt and the optional accumulators are left
            /// untouched, and unit is returned.
            /// </summary>
            public override Unit Invoke(FSharpOption<Folded<PageExtensionAnalysisViews, Unit>> avsaccOpt)
            {
                _ = pacc.Result;
                return null;
            }
        }

        [Serializable]
        internal sealed class PageExtensionReference : OptimizedClosures.FSharpFunc<NodePath, string, ObjectReference, Folded<PageExtensionHeader, Unit>, ImmutableArray<Position>, Unit>
        {
            /// <summary>
            /// A stateless singleton, like the other entry points in this class.
            /// </summary>
            internal static readonly PageExtensionReference Instance = new PageExtensionReference();

            internal PageExtensionReference()
            {
            }

            /// <summary>
            /// Returns the header accumulator's Result unchanged. The context, name, object
            /// reference and positions play no part, so two references that differ only in those
            /// produce the same result.
            /// </summary>
            public override Unit Invoke(NodePath ctx, string name, ObjectReference @ref, Folded<PageExtensionHeader, Unit> cbacc, ImmutableArray<Position> p)
            {
                return cbacc.Result;
            }
        }

        /* REPORT */
        [Serializable]
        internal sealed class ReportAnalysis : OptimizedClosures.FSharpFunc<NodePath, Folded<Property, Unit>, FSharpOption<Folded<DataSet, Unit>>, FSharpOption<Folded<RequestPageBlock, Unit>>, FSharpOption<Folded<Rendering, Unit>>, FSharpFunc<FSharpOption<Folded<Labels, Unit>>, FSharpFunc<Folded<CodeBlock, Unit>, Unit>>>
        {
            /// <summary>
            /// A single shared instance, since the report analysis entry point captures nothing.
            /// </summary>
            internal static readonly ReportAnalysis Instance = new ReportAnalysis();

            internal ReportAnalysis()
            {
            }

            /// <summary>
            /// The first of two stages for a report. It takes the five leading accumulators and
            /// returns a step that expects the labels option and then the code block, matching the
            /// declared FSharpFunc&lt;Labels option, FSharpFunc&lt;CodeBlock, Unit&gt;&gt; return
            /// shape.
            /// </summary>
            public override FSharpFunc<FSharpOption<Folded<Labels, Unit>>, FSharpFunc<Folded<CodeBlock, Unit>, Unit>> Invoke(NodePath ctx, Folded<Property, Unit> pacc, FSharpOption<Folded<DataSet, Unit>> dsacc, FSharpOption<Folded<RequestPageBlock, Unit>> rpacc, FSharpOption<Folded<Rendering, Unit>> reacc)
            {
                return new ReportAnalysisStep(ctx, pacc, dsacc, rpacc, reacc);
            }
        }

        [Serializable]
        internal sealed class ReportAnalysisStep : OptimizedClosures.FSharpFunc<FSharpOption<Folded<Labels, Unit>>, Folded<CodeBlock, Unit>, Unit>
        {
            /// <summary>
            /// These fields keep the first-stage accumulators alive for the second stage, although
            /// ReportAnalysisStep.Invoke reads none of them.
            /// </summary>
            public NodePath ctx;
            public Folded<Property, Unit> pacc;
            public FSharpOption<Folded<DataSet, Unit>> dsacc;
            public FSharpOption<Folded<RequestPageBlock, Unit>> rpacc;
            public FSharpOption<Folded<Rendering, Unit>> reacc;

            internal ReportAnalysisStep(NodePath ctx, Folded<Property, Unit> pacc, FSharpOption<Folded<DataSet, Unit>> dsacc, FSharpOption<Folded<RequestPageBlock, Unit>> rpacc, FSharpOption<Folded<Rendering, Unit>> reacc)
            {
                this.ctx = ctx;
                this.pacc = pacc;
                this.dsacc = dsacc;
                this.rpacc = rpacc;
                this.reacc = reacc;
            }

            /// <summary>
            /// When the caller uses the optimized two-argument invoke, the labels and the code
            /// block arrive together. Unlike the page extension step, this step does not read pacc
            /// or any other captured accumulator, and it simply returns unit.
            /// </summary>
            public override Unit Invoke(FSharpOption<Folded<Labels, Unit>> lsacc, Folded<CodeBlock, Unit> cacc)
            {
                return null;
            }
        }

        [Serializable]
        internal sealed class ReportLocation : OptimizedClosures.FSharpFunc<NodePath, int, string, Folded<ReportBlock, Unit>, ImmutableArray<Position>, Unit>
        {
            /// <summary>
            /// Shared singleton, as the report locator carries no state.
            /// </summary>
            internal static readonly ReportLocation Instance = new ReportLocation();

            internal ReportLocation()
            {
            }

            /// <summary>
            /// Returns the report block accumulator's Result, ignoring id, name, context and
            /// positions. This mirrors PageExtensionLocation, but no capturing step is needed
            /// because all five arguments arrive in one call.
            /// </summary>
            public override Unit Invoke(NodePath ctx, int id, string name, Folded<ReportBlock, Unit> rbacc, ImmutableArray<Position> p)
            {
                return rbacc.Result;
            }
        }
    }
}
