/*
 * Supplies fold callbacks that turn the already-folded sections of page extensions, page
 * customizations and reports into one sequence of containers. Each callback is an F# function
 * object, and the multi-argument ones derive from OptimizedClosures so a caller can pass every
 * argument at once or apply them one by one. Section results are joined with SeqModule.Append in
 * declaration order, and a section passed as None, which is null at runtime, is left out. Where a
 * signature is split, a folder takes the leading arguments and returns a closure holding them,
 * which yields containers once the remaining arguments arrive.
 */
namespace Vallavan.Prism.ViewModel;

using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

using NodePath = Vallavan.Semantics.NodePath;
using Containers = System.Collections.Generic.IEnumerable<Vallavan.Prism.ViewModel.CodeViewModels.Container>;
using CodeSection = System.Tuple<
    Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>,
    Vallavan.Syntax.ProcedureDeclaration,
    Vallavan.Syntax.EventDeclaration,
    System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using PageExtensionBodySection = System.Tuple<
    Vallavan.Syntax.Property,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>,
    System.Tuple<
        Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>,
        Vallavan.Syntax.ProcedureDeclaration,
        Vallavan.Syntax.EventDeclaration,
        System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using PageCustomizationSection = System.Tuple<
    Vallavan.Syntax.Property,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>>;
using RequestPageSection = System.Tuple<
    Vallavan.Syntax.Property,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>,
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>,
    System.Tuple<
        Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>,
        Vallavan.Syntax.ProcedureDeclaration,
        Vallavan.Syntax.EventDeclaration,
        System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>,
    Vallavan.Syntax.Identifier,
    System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

public static partial class CodeViewModels
{
    // Page extension sections followed by the code section:
    // properties, layout, actions, views, code.
    internal sealed class PageExtensionContent : FSharpFunc<Folded<CodeSection, Containers>, Containers>
    {
        /// <summary>
        /// Folder that built this closure, kept with the other captured arguments.
        /// </summary>
        public PageExtensionContentFolder parent;
        public NodePath ctx;
        /// <summary>
        /// Folded properties; this section is not optional and its result always starts the output.
        /// </summary>
        public Folded<Property, Containers> pacc;
        /// <summary>
        /// Optional folded layout; an F# None arrives here as null, so the null checks in Invoke
        /// mean "section absent".
        /// </summary>
        public FSharpOption<Folded<PageExtensionLayout, Containers>> pelaccOpt;
        public FSharpOption<Folded<PageExtensionActions, Containers>> peaaccOpt;
        public FSharpOption<Folded<PageExtensionViews, Containers>> pvaccOpt;

        /// <summary>
        /// Stores the sections gathered before the code section so that Invoke can join them once
        /// the code fold is ready.
        /// </summary>
        internal PageExtensionContent(
            PageExtensionContentFolder parent,
            NodePath ctx,
            Folded<Property, Containers> pacc,
            FSharpOption<Folded<PageExtensionLayout, Containers>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Containers>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Containers>> pvaccOpt)
        {
            this.parent = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.pelaccOpt = pelaccOpt;
            this.peaaccOpt = peaaccOpt;
            this.pvaccOpt = pvaccOpt;
        }

        /// <summary>
        /// Joins the captured sections with the code section; for example properties [P], no
        /// layout, actions [A], views [V] and code [C] give P, A, V, C.
        /// </summary>
        public override Containers Invoke(Folded<CodeSection, Containers> cacc)
        {
            Containers properties = pacc.Result;
            // A missing layout leaves the properties sequence unchanged instead of appending an
            // empty one.
            Containers withLayout = pelaccOpt is null
                ? properties
                : SeqModule.Append(properties, pelaccOpt.Value.Result);
            // Actions are appended before views, as a page's are. The output follows the fixed
            // section order, so swapping these steps would reorder the generated text.
            Containers withActions = peaaccOpt is null
                ? withLayout
                : SeqModule.Append(withLayout, peaaccOpt.Value.Result);
            // Views go after actions and before code, matching the order in the class comment.
            Containers withViews = pvaccOpt is null
                ? withActions
                : SeqModule.Append(withActions, pvaccOpt.Value.Result);
            // The code section comes last and is required, so it is appended with no null check.
            return SeqModule.Append(withViews, cacc.Result);
        }
    }

    /// <summary>
    /// Takes an object's context, id, name, reference and folded body all at once, and returns a
    /// function that still needs the object's positions.
    /// </summary>
    internal sealed class PageExtensionObjectFolder : OptimizedClosures.FSharpFunc<
        NodePath,
        int,
        string,
        ObjectReference,
        Folded<PageExtensionBodySection, Containers>,
        FSharpFunc<ImmutableArray<Position>, Containers>>
    {
        /// <summary>
        /// Holds no state, so one shared Instance serves every call.
        /// </summary>
        internal PageExtensionObjectFolder()
        {
        }

        /// <summary>
        /// Captures all five arguments in a PageExtensionObject; no containers are built until that
        /// closure is given positions.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, Containers> Invoke(
            NodePath ctx,
            int id,
            string name,
            ObjectReference oref,
            Folded<PageExtensionBodySection, Containers> pebacc)
            => new PageExtensionObject(this, ctx, id, name, oref, pebacc);

        /// <summary>
        /// Shared instance, possible because the folder has no fields.
        /// </summary>
        internal static readonly PageExtensionObjectFolder Instance = new PageExtensionObjectFolder();
    }

    /// <summary>
    /// Second half of PageExtensionObjectFolder's curried signature, applied to the object's
    /// positions.
    /// </summary>
    internal sealed class PageExtensionObject : FSharpFunc<ImmutableArray<Position>, Containers>
    {
        /// <summary>
        /// Captured values from PageExtensionObjectFolder.Invoke, kept together with the folded
        /// body.
        /// </summary>
        public PageExtensionObjectFolder parent;
        public NodePath ctx;
        public int id;
        public string name;
        public ObjectReference oref;
        /// <summary>
        /// Folded body section, whose result becomes the object's containers.
        /// </summary>
        public Folded<PageExtensionBodySection, Containers> pebacc;

        internal PageExtensionObject(
            PageExtensionObjectFolder parent,
            NodePath ctx,
            int id,
            string name,
            ObjectReference oref,
            Folded<PageExtensionBodySection, Containers> pebacc)
        {
            this.parent = parent;
            this.ctx = ctx;
            this.id = id;
            this.name = name;
            this.oref = oref;
            this.pebacc = pebacc;
        }

        /// <summary>
        /// Returns the folded body's containers as they stand; the positions are not used in
        /// building the result.
        /// </summary>
        public override Containers Invoke(ImmutableArray<Position> p)
            => pebacc.Result;
    }

    // Page extension sections without a code section:
    // properties, layout, actions, views.
    internal sealed class PageExtensionBody : OptimizedClosures.FSharpFunc<
        NodePath,
        Folded<Property, Containers>,
        FSharpOption<Folded<PageExtensionLayout, Containers>>,
        FSharpOption<Folded<PageExtensionActions, Containers>>,
        FSharpOption<Folded<PageExtensionViews, Containers>>,
        Containers>
    {
        /// <summary>
        /// Stateless; reached through Instance.
        /// </summary>
        internal PageExtensionBody()
        {
        }

        /// <summary>
        /// Builds the same sequence as PageExtensionContent.Invoke, without a code section, in one
        /// call with all five arguments.
        /// </summary>
        public override Containers Invoke(
            NodePath ctx,
            Folded<Property, Containers> pacc,
            FSharpOption<Folded<PageExtensionLayout, Containers>> pelaccOpt,
            FSharpOption<Folded<PageExtensionActions, Containers>> peaaccOpt,
            FSharpOption<Folded<PageExtensionViews, Containers>> pvaccOpt)
        {
            // Properties are required and start the sequence.
            Containers properties = pacc.Result;
            // Each optional section is appended only when present, so None leaves the sequence so
            // far unchanged.
            Containers withLayout = pelaccOpt is null
                ? properties
                : SeqModule.Append(properties, pelaccOpt.Value.Result);
            Containers withActions = peaaccOpt is null
                ? withLayout
                : SeqModule.Append(withLayout, peaaccOpt.Value.Result);
            // With every option null the result is the properties sequence alone.
            return pvaccOpt is null
                ? withActions
                : SeqModule.Append(withActions, pvaccOpt.Value.Result);
        }

        /// <summary>
        /// Shared instance; the class has no fields to differ between uses.
        /// </summary>
        internal static readonly PageExtensionBody Instance = new PageExtensionBody();
    }

    /// <summary>
    /// Folder for a page customization, which reduces to the result of its folded body.
    /// </summary>
    internal sealed class PageCustomizationFolder : OptimizedClosures.FSharpFunc<
        NodePath,
        string,
        ObjectReference,
        Folded<PageCustomizationSection, Containers>,
        ImmutableArray<Position>,
        Containers>
    {
        internal PageCustomizationFolder()
        {
        }

        /// <summary>
        /// The name, reference, context and positions do not change the output; only the folded
        /// body's containers are returned.
        /// </summary>
        public override Containers Invoke(
            NodePath ctx,
            string name,
            ObjectReference @ref,
            Folded<PageCustomizationSection, Containers> cbacc,
            ImmutableArray<Position> p)
            => cbacc.Result;

        /// <summary>
        /// Shared stateless instance.
        /// </summary>
        internal static readonly PageCustomizationFolder Instance = new PageCustomizationFolder();
    }

    /// <summary>
    /// Report folder split in two: properties, dataset, request page and rendering come first, then
    /// a closure takes labels and the code section.
    /// </summary>
    internal sealed class ReportBodyFolder : OptimizedClosures.FSharpFunc<
        NodePath,
        Folded<Property, Containers>,
        FSharpOption<Folded<DataSet, Containers>>,
        FSharpOption<Folded<RequestPageSection, Containers>>,
        FSharpOption<Folded<Rendering, Containers>>,
        FSharpFunc<FSharpOption<Folded<Labels, Containers>>, FSharpFunc<Folded<CodeSection, Containers>, Containers>>>
    {
        internal ReportBodyFolder()
        {
        }

        /// <summary>
        /// Stores the first five arguments in a ReportBody and returns it, so the report's
        /// containers come from applying that closure to labels and code.
        /// </summary>
        public override FSharpFunc<FSharpOption<Folded<Labels, Containers>>, FSharpFunc<Folded<CodeSection, Containers>, Containers>> Invoke(
            NodePath ctx,
            Folded<Property, Containers> pacc,
            FSharpOption<Folded<DataSet, Containers>> dsacc,
            FSharpOption<Folded<RequestPageSection, Containers>> rpacc,
            FSharpOption<Folded<Rendering, Containers>> reacc)
            => new ReportBody(this, ctx, pacc, dsacc, rpacc, reacc);

        /// <summary>
        /// Shared instance; the folder keeps no state.
        /// </summary>
        internal static readonly ReportBodyFolder Instance = new ReportBodyFolder();
    }

    internal sealed partial class ReportBody : OptimizedClosures.FSharpFunc<
        FSharpOption<Folded<Labels, Containers>>,
        Folded<CodeSection, Containers>,
        Containers>
    {
        /// <summary>
        /// Arguments captured from ReportBodyFolder.Invoke, held for the later call with labels and
        /// code.
        /// </summary>
        public ReportBodyFolder parent;
        public NodePath ctx;
        /// <summary>
        /// Folded report properties, the one required section among the captured ones.
        /// </summary>
        public Folded<Property, Containers> pacc;
        /// <summary>
        /// Optional folded dataset, request page and rendering sections; null stands for F# None.
        /// </summary>
        public FSharpOption<Folded<DataSet, Containers>> dsacc;
        public FSharpOption<Folded<RequestPageSection, Containers>> rpacc;
        public FSharpOption<Folded<Rendering, Containers>> reacc;

        /// <summary>
        /// Copies the captured arguments into fields without changing them.
        /// </summary>
        internal ReportBody(
            ReportBodyFolder parent,
            NodePath ctx,
            Folded<Property, Containers> pacc,
            FSharpOption<Folded<DataSet, Containers>> dsacc,
            FSharpOption<Folded<RequestPageSection, Containers>> rpacc,
            FSharpOption<Folded<Rendering, Containers>> reacc)
        {
            this.parent = parent;
            this.ctx = ctx;
            this.pacc = pacc;
            this.dsacc = dsacc;
            this.rpacc = rpacc;
            this.reacc = reacc;
        }
    }
}
