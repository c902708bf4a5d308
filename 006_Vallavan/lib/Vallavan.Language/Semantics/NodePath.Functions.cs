/*
 * Gives every node path one view of its last step through IStep and builds navigation on it.
 * StepItem picks the step out of each case, Up and TryUp go one step back toward the top, and
 * Descend gathers the whole chain with the top first. Metadata, ObjectSymbol and
 * QualifiedObjectRef read the top step and the first object step from that chain, so each of these
 * calls walks the path again from its end. TryDeclarationIdentifier reduces the last step to the
 * identifier it names, and Append makes a new path whose last step has the current path as its
 * parent.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    /// <summary>What every step of a node path has: the path it continues, and its positions.</summary>
    public interface IStep
    {
        /// <summary>
        /// The path this step continues. Up and TryUp follow it back one step, and Descend follows
        /// it repeatedly until it reaches the top.
        /// </summary>
        NodePath Parent { get; }
        /// <summary>
        /// The step's node with its type erased, so code that holds only an IStep can still reach
        /// the node without knowing T.
        /// </summary>
        object NodeObject { get; }
        /// <summary>
        /// Where the step's node lies in the source text. Declarations.Of fills it from the node's
        /// own positions, for example a key's Item5 or an enum value's Item4.
        /// </summary>
        ImmutableArray<Position> Positions { get; }
    }

    public sealed partial class Step<T> : IStep
    {
        /// <summary>
        /// Explicit implementation that hands out the typed Node as an object. Code that knows the
        /// Step&lt;T&gt; keeps its typed Node.
        /// </summary>
        object IStep.NodeObject => Node;
    }

    public abstract partial class NodePath
    {
        /// <summary>The top of a path that starts at no object.</summary>
        public static NodePath Top { get; } = NewTopStep(ObjectMetadataStep.None);
        /// <summary>
        /// Starts a path at an object's metadata, such as a module id and object symbol. Top uses
        /// ObjectMetadataStep.None instead, so ObjectSymbol reads that step's symbol there.
        /// </summary>
        public static NodePath NewTop(ObjectMetadataStep step) => NewTopStep(step);
        /// <summary>
        /// True only for the case that starts a path. Descend stops its walk here.
        /// </summary>
        public bool IsTop => IsTopStep;

        /// <summary>The step this path ends with (null for the top).</summary>
        public IStep StepItem => this switch
        {
            ObjectStep x => x.Item,
            RootPropertiesStep x => x.Item,
            ProcedureStep x => x.Item,
            EventStep x => x.Item,
            TriggerStep x => x.Item,
            TriggerCodeStep x => x.Item,
            FieldStep x => x.Item,
            FieldNameStep x => x.Item,
            FieldModificationStep x => x.Item,
            FieldGroupStep x => x.Item,
            FieldGroupModificationStep x => x.Item,
            KeyStep x => x.Item,
            EnumValueStep x => x.Item,
            VariableDeclarationsStep x => x.Item,
            VariableStep x => x.Item,
            ParameterStep x => x.Item,
            PropertyStep x => x.Item,
            PropertyValueStep x => x.Item,
            ExpressionPropertyStep x => x.Item,
            LinkPropertyStep x => x.Item,
            PageFieldReferencePropertyStep x => x.Item,
            OrderByPropertyStep x => x.Item,
            ViewPropertyStep x => x.Item,
            FieldListPropertyStep x => x.Item,
            CalcFormulaPropertyStep x => x.Item,
            EnumLiteralPropertyStep x => x.Item,
            OptionLiteralPropertyStep x => x.Item,
            BlockStep x => x.Item,
            StatementStep x => x.Item,
            ExpressionStep x => x.Item,
            CallStep x => x.Item,
            RequestPageStep x => x.Item,
            RequestFormStep x => x.Item,
            ActionsContainerStep x => x.Item,
            PageControlAreaStep x => x.Item,
            PageControlStep x => x.Item,
            PageControlChangeStep x => x.Item,
            PageActionAreaStep x => x.Item,
            PageActionStep x => x.Item,
            PageActionRefStep x => x.Item,
            PageActionChangeStep x => x.Item,
            PageViewStep x => x.Item,
            PageViewChangeStep x => x.Item,
            AnalysisViewStep x => x.Item,
            AnalysisViewChangeStep x => x.Item,
            ReportDataItemStep x => x.Item,
            ReportColumnStep x => x.Item,
            ReportLabelStep x => x.Item,
            ReportLayoutStep x => x.Item,
            ReportAddColumnsStep x => x.Item,
            ReportAddDataItemsStep x => x.Item,
            ReportModifyElementStep x => x.Item,
            QueryDataItemStep x => x.Item,
            QueryColumnStep x => x.Item,
            QueryFilterStep x => x.Item,
            XmlPortElementStep x => x.Item,
            XmlPortTableElementStep x => x.Item,
            XmlPortTextElementStep x => x.Item,
            XmlPortTextAttributeStep x => x.Item,
            XmlPortFieldElementStep x => x.Item,
            XmlPortFieldAttributeStep x => x.Item,
            DotNetAssemblyStep x => x.Item,
            DotNetTypeStep x => x.Item,
            DataportDataItemStep x => x.Item,
            FormControlStep x => x.Item,
            SectionStep x => x.Item,
            SectionControlStep x => x.Item,
            _ => null,
        };

        /// <summary>The path without its last step (the top is its own parent).</summary>
        public NodePath Up => StepItem?.Parent ?? this;
        /// <summary>
        /// Unlike Up, this gives None instead of the path itself when StepItem is null. That
        /// happens for the top and for any case StepItem does not list, so a caller can tell that
        /// it cannot go up.
        /// </summary>
        public FSharpOption<NodePath> TryUp => StepItem is { } s ? FSharpOption<NodePath>.Some(s.Parent) : null;

        /// <summary>The paths from the top down to this one.</summary>
        public IEnumerable<NodePath> Descend
        {
            // Recomputed on every read. Metadata and QualifiedObjectRef each call it, so a deep
            // path is walked once per property read.
            get
            {
                // Collects the paths from this one upward, and then reverses them.
                var list = new List<NodePath>();
                // The loop has no condition; the break on reaching the top is its only way out.
                for (var p = this; ; p = p.Up)
                {
                    // The path is added before the top check, so the top itself is always part of
                    // the result, even when this path is the top alone.
                    list.Add(p);
                    // For the top, Up would return the top again, so the loop must stop here and
                    // not rely on Up to end it.
                    if (p.IsTop) break;
                }
                // Gathered bottom-up, for example Variable, Procedure, Object, Top; reversing
                // gives Top, Object, Procedure, Variable. First() is then the top, and the first
                // ObjectStep found is the outermost one.
                list.Reverse();
                return list;
            }
        }

        /// <summary>
        /// The first path in Descend is the top. When it is a TopStep, its metadata step carries
        /// the module id and object symbol; otherwise None is used, which reads as no object.
        /// </summary>
        public ObjectMetadataStep Metadata => Descend.First() is TopStep t ? t.Item : ObjectMetadataStep.None;
        /// <summary>The symbol of the object the path is in (-1 when it is in none).</summary>
        public int ObjectSymbol => Metadata.ObjectSymbol;
        /// <summary>The object the path is in, as its module and name reference.</summary>
        public QualifiedObjectReference QualifiedObjectRef =>
            Descend.OfType<ObjectStep>().FirstOrDefault() is { } o ? new QualifiedObjectReference(Metadata.ModuleId, o.Item.Node.NameReference) : null;

        /// <summary>The name of the declaration the last step stands for.</summary>
        public FSharpOption<Identifier> TryDeclarationIdentifier =>
            (this switch
            {
            ProcedureStep x => x.Item.Node is ProcedureDeclaration.Procedure p ? p.Item1.Item3 : null,
            EventStep x => x.Item.Node is EventDeclaration.Event e ? e.Item.Item2 : null,
            TriggerStep x => x.Item.Node.Identifier,
            FieldStep x => x.Item.Node.Item3,
            KeyStep x => x.Item.Node is Key.KeyDefinition k ? k.Item2 : null,
            FieldGroupStep x => x.Item.Node is FieldGroup.FieldGroupDefinition g ? g.Item1 : null,
            EnumValueStep x => x.Item.Node is EnumValue.EnumValueDefinition v ? v.Item2 : null,
            VariableStep x => x.Item.Node.Identifier,
            ParameterStep x => x.Item.Node is ParameterDeclaration.Parameter p ? p.Item2 : null,
            PageControlStep x => x.Item.Node.Control,
            PageActionStep x => x.Item.Node.Action,
            PageActionRefStep x => x.Item.Node.Action,
            QueryColumnStep x => x.Item.Node.Name,
            DotNetTypeStep x => x.Item.Node.Identifier,
            RootPropertiesStep x => x.Item.Node.name(),
            FieldNameStep x => x.Item.Node,
            FieldModificationStep x => x.Item.Node,
            FieldGroupModificationStep x => x.Item.Node,
            PropertyStep x => x.Item.Node.name(),
            PropertyValueStep x => x.Item.Node.name(),
            ExpressionPropertyStep x => x.Item.Node.name(),
            LinkPropertyStep x => x.Item.Node.name(),
            PageFieldReferencePropertyStep x => x.Item.Node.name(),
            OrderByPropertyStep x => x.Item.Node.name(),
            ViewPropertyStep x => x.Item.Node.name(),
            FieldListPropertyStep x => x.Item.Node.name(),
            CalcFormulaPropertyStep x => x.Item.Node.name(),
            EnumLiteralPropertyStep x => x.Item.Node.name(),
            OptionLiteralPropertyStep x => x.Item.Node.name(),
            PageControlAreaStep x => x.Item.Node,
            PageControlChangeStep x => x.Item.Node.Change,
            PageActionAreaStep x => x.Item.Node,
            PageActionChangeStep x => x.Item.Node.Change,
            PageViewStep x => x.Item.Node,
            PageViewChangeStep x => x.Item.Node.Change,
            AnalysisViewStep x => x.Item.Node,
            AnalysisViewChangeStep x => x.Item.Node.Change,
            ReportDataItemStep x => x.Item.Node,
            ReportColumnStep x => x.Item.Node,
            ReportLabelStep x => x.Item.Node,
            ReportLayoutStep x => x.Item.Node,
            ReportAddColumnsStep x => x.Item.Node,
            ReportModifyElementStep x => x.Item.Node,
            QueryDataItemStep x => x.Item.Node,
            QueryFilterStep x => x.Item.Node,
            XmlPortElementStep x => x.Item.Node,
            XmlPortTableElementStep x => x.Item.Node,
            XmlPortTextElementStep x => x.Item.Node,
            XmlPortTextAttributeStep x => x.Item.Node,
            XmlPortFieldElementStep x => x.Item.Node,
            XmlPortFieldAttributeStep x => x.Item.Node,
            DotNetAssemblyStep x => x.Item.Node,
            DataportDataItemStep x => x.Item.Node,
            FormControlStep x => x.Item.Node,
            SectionStep x => x.Item.Node,
            SectionControlStep x => x.Item.Node,
                _ => null,
            }) is Identifier id ? FSharpOption<Identifier>.Some(id) : null;

        /// <summary>
        /// Wraps the node and its positions in a Step&lt;T&gt; whose parent is this path, and lets
        /// make pick the case. For example, NodePath.NewFieldStep gives a field step below this
        /// path.
        /// </summary>
        public NodePath Append<T>(Func<Step<T>, NodePath> make, T node, ImmutableArray<Position> positions) => make(new Step<T>(this, node, positions));
    }
}
