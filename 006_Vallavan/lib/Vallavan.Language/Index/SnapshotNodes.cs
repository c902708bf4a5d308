/*
 * Defines generic nodes that describe an object's declaration tree in some context T. Each node
 * wraps a syntax node, exposes its declared Identifier where it has one, and carries the positions
 * where it is written. IndexNode keeps the context and the positions, and
 * AbstractDeclarationIndexNode adds the identifier and uses its name for ToString. Each sealed
 * class picks its identifier out of its own syntax node and surfaces that node's parts as
 * properties. Some facts, such as a report data item's object or a variable's scope, are not read
 * from the syntax; they are set through init accessors by the code that builds the node.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Snapshot
{
    /// <summary>A node of an object's declaration tree, in a context (a node path, or a symbol
    /// context): its syntax node and where it is written.</summary>
    public abstract class IndexNode<T>
    {
        /// <summary>
        /// Turns a default ImmutableArray into Empty, so Positions can be counted or enumerated
        /// without an IsDefault check; many operations on a default array throw.
        /// </summary>
        protected IndexNode(FSharpOption<T> context, ImmutableArray<Position> positions)
        {
            Context = context;
            Positions = positions.IsDefault ? ImmutableArray<Position>.Empty : positions;
        }
        /// <summary>
        /// Context is an F# option, and null stands for None.
        /// </summary>
        public FSharpOption<T> Context { get; }
        public ImmutableArray<Position> Positions { get; }
    }

    /// <summary>A node that declares a name.</summary>
    public interface IDeclarationIndexNode<T>
    {
        Identifier Identifier { get; }
    }

    public abstract class AbstractDeclarationIndexNode<T> : IndexNode<T>, IDeclarationIndexNode<T>
    {
        /// <summary>
        /// Each subclass picks the identifier from its own syntax node; ToString returns only the
        /// bare name.
        /// </summary>
        protected AbstractDeclarationIndexNode(FSharpOption<T> context, Identifier identifier, ImmutableArray<Position> positions) : base(context, positions) { Identifier = identifier; }
        public Identifier Identifier { get; }
        public override string ToString() => Identifier.Name;
    }

    /// <summary>A type as written in a declaration, with the types it is made of (an array's
    /// element type, a list's or dictionary's type arguments).</summary>
    public sealed class TypeDefinitionIndexNode<T> : IndexNode<T>
    {
        /// <summary>
        /// Builds child nodes for the type's parts eagerly and recursively, so the whole type tree
        /// exists once the constructor returns. An array gives its Item2, a list its one argument
        /// and a dictionary its two in written order. For example, Dictionary of [Integer, List of
        /// [Text]] gets the children Integer and List, and the List child gets Text. Children share
        /// this node's context but have no positions, and any other type has no children.
        /// </summary>
        public TypeDefinitionIndexNode(FSharpOption<T> context, TypeDefinition typeDefinition, ImmutableArray<Position> positions) : base(context, positions)
        {
            TypeDefinition = typeDefinition;
            Parameters = (typeDefinition switch
            {
                TypeDefinition.TypeArray a => new[] { a.Item2 },
                TypeDefinition.TypeList l => new[] { l.Item1 },
                TypeDefinition.TypeDictionary d => new[] { d.Item1, d.Item2 },
                _ => Array.Empty<TypeDefinition>(),
            }).Select(t => new TypeDefinitionIndexNode<T>(context, t, ImmutableArray<Position>.Empty)).ToImmutableArray();
        }
        public TypeDefinition TypeDefinition { get; }
        public ImmutableArray<TypeDefinitionIndexNode<T>> Parameters { get; }
    }

    /// <summary>A property of a declaration.</summary>
    public sealed class PropertyIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The name comes from the property's own name() and the positions from
        /// SyntaxLists.Positions on the same node.
        /// </summary>
        public PropertyIndexNode(FSharpOption<T> context, Property node) : base(context, node.name(), Vallavan.Index.Symbol.SyntaxLists.Positions(node)) { Node = node; }
        /// <summary>
        /// TableRelations below wraps each relation afresh on every enumeration, so two reads give
        /// different node instances that share this node's context; any non-TableRelation property
        /// gives an empty sequence.
        /// </summary>
        public Property Node { get; }
        /// <summary>The relations of a TableRelation property, in the order they are written (none for other properties).</summary>
        public IEnumerable<TableRelationIndexNode<T>> TableRelations =>
            Node is Property.TableRelationProperty t ? t.Item2.Select(r => new TableRelationIndexNode<T>(Context, r)) : Enumerable.Empty<TableRelationIndexNode<T>>();
    }

    /// <summary>One relation of a TableRelation property: the related table, its field when named, and the relation's conditions and filters.</summary>
    public sealed class TableRelationIndexNode<T> : IndexNode<T>
    {
        /// <summary>
        /// The positions are one per identifier in RelatedTableField, in order, so a relation that
        /// names both table and field carries a position for each.
        /// </summary>
        public TableRelationIndexNode(FSharpOption<T> context, TableRelation node)
            : base(context, node.RelatedTableField.Identifiers.Select(i => i.Position).ToImmutableArray()) { Node = node; }
        public TableRelation Node { get; }
        /// <summary>
        /// Table and TryField read straight through to the relation; TryField is None when no field
        /// is named.
        /// </summary>
        public Identifier Table => Node.Table;
        public FSharpOption<Identifier> TryField => Node.TryField;
    }

    /// <summary>A system field of a table.</summary>
    public sealed class SystemFieldIndexNode<T> : IndexNode<T>
    {
        /// <summary>
        /// The node is built with an empty positions list whatever system field it holds.
        /// </summary>
        public SystemFieldIndexNode(FSharpOption<T> context, SystemField systemField) : base(context, ImmutableArray<Position>.Empty) { SystemField = systemField; }
        public SystemField SystemField { get; }
    }

    public abstract class AbstractPageControlIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// TryGetContentObject is init-only and stays null (None) unless an initializer sets it.
        /// </summary>
        protected AbstractPageControlIndexNode(FSharpOption<T> context, Identifier identifier, ImmutableArray<Position> positions) : base(context, identifier, positions) { }
        /// <summary>The object a part control shows.</summary>
        public FSharpOption<ObjectReference> TryGetContentObject { get; init; }
    }

    public abstract class AbstractPageActionIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        protected AbstractPageActionIndexNode(FSharpOption<T> context, Identifier identifier, ImmutableArray<Position> positions) : base(context, identifier, positions) { }
    }

    /// <summary>A declaration node whose name is declared with a type (a table field).</summary>
    public interface ISnapshotNodeWithTypedIdentifier<T>
    {
        TypedIdentifier TypedIdentifier { get; }
    }

    public sealed class FieldIndexNode<T> : AbstractDeclarationIndexNode<T>, ISnapshotNodeWithTypedIdentifier<T>
    {
        /// <summary>
        /// The field syntax keeps its header in Item1: Item1.Item1 is what Index returns,
        /// Item1.Item3 is the name and Item1.Item4 is the declared type.
        /// </summary>
        public FieldIndexNode(FSharpOption<T> context, Field.FieldDefinition node, ImmutableArray<Position> positions) : base(context, node.Item1.Item3, positions) { Node = node; }
        public Field.FieldDefinition Node { get; }
        public int Index => Node.Item1.Item1;
        public TypeDefinition TypeDefinition => Node.Item1.Item4;
        /// <summary>
        /// A new TypedIdentifier pairing the name with the declared type is built on every read.
        /// </summary>
        public TypedIdentifier TypedIdentifier => new TypedIdentifier(Identifier, TypeDefinition);
    }

    public sealed class FieldModificationIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The identifier serves both as the declared name and as Node.
        /// </summary>
        public FieldModificationIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class FieldGroupIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// A field group's name is Item1 of its definition.
        /// </summary>
        public FieldGroupIndexNode(FSharpOption<T> context, FieldGroup.FieldGroupDefinition node, ImmutableArray<Position> positions) : base(context, node.Item1, positions) { Node = node; }
        public FieldGroup.FieldGroupDefinition Node { get; }
    }

    public sealed class FieldGroupModificationIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The group modification's own Identifier is used as the declared name.
        /// </summary>
        public FieldGroupModificationIndexNode(FSharpOption<T> context, FieldGroupModification node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public FieldGroupModification Node { get; }
    }

    public sealed class KeyIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The key's name is Item2 of its definition, and Fields exposes Item3, the identifiers the
        /// key lists.
        /// </summary>
        public KeyIndexNode(FSharpOption<T> context, Key.KeyDefinition node, ImmutableArray<Position> positions) : base(context, node.Item2, positions) { Node = node; }
        public Key.KeyDefinition Node { get; }
        public FSharpList<Identifier> Fields => Node.Item3;
    }

    public sealed class ProcedureIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The name is the third item of the header tuple, and Header returns that whole tuple:
        /// annotations, scope, name, parameters, optional return type and positions.
        /// </summary>
        public ProcedureIndexNode(FSharpOption<T> context, ProcedureDeclaration.Procedure node, ImmutableArray<Position> positions) : base(context, node.Item1.Item3, positions) { Node = node; }
        public ProcedureDeclaration.Procedure Node { get; }
        public Tuple<FSharpList<Annotation>, ProcedureScope, Identifier, ParameterDeclaration, FSharpOption<ReturnType>, ImmutableArray<Position>> Header => Node.Item1;
    }

    public sealed class EventIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// The event's name is Item2 of the event's single Item.
        /// </summary>
        public EventIndexNode(FSharpOption<T> context, EventDeclaration.Event node, ImmutableArray<Position> positions) : base(context, node.Item.Item2, positions) { Node = node; }
        public EventDeclaration.Event Node { get; }
    }

    public sealed class TriggerIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// A trigger is held as its TriggerProperty, and Item2 supplies the trigger name.
        /// </summary>
        public TriggerIndexNode(FSharpOption<T> context, Property.TriggerProperty node, ImmutableArray<Position> positions) : base(context, node.Item2, positions) { Node = node; }
        public Property.TriggerProperty Node { get; }
    }

    public sealed class ParameterIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// Evaluation, Identifier and TypeDefinition map to Item1, Item2 and Item3 of the parameter
        /// syntax.
        /// </summary>
        public ParameterIndexNode(FSharpOption<T> context, ParameterDeclaration.Parameter node, ImmutableArray<Position> positions) : base(context, node.Item2, positions) { Node = node; }
        public ParameterDeclaration.Parameter Node { get; }
        public ParameterEvaluation Evaluation => Node.Item1;
        public TypeDefinition TypeDefinition => Node.Item3;
    }

    public sealed class VariableIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public VariableIndexNode(FSharpOption<T> context, VariableDeclaration node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public VariableDeclaration Node { get; }
        /// <summary>
        /// Defaults to Local unless an initializer sets another scope.
        /// </summary>
        public VariableScope VariableScope { get; init; } = VariableScope.Local;
        public TypeDefinition TypeDefinition => Node.TypeDefinition;
    }

    public sealed class EnumValueIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public EnumValueIndexNode(FSharpOption<T> context, EnumValue.EnumValueDefinition node, ImmutableArray<Position> positions) : base(context, node.Item2, positions) { Node = node; }
        public EnumValue.EnumValueDefinition Node { get; }
    }

    public sealed class AnnotationIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public AnnotationIndexNode(FSharpOption<T> context, Annotation node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public Annotation Node { get; }
        /// <summary>
        /// Annotation returns the same value as Node.
        /// </summary>
        public Annotation Annotation => Node;
    }

    public sealed class ReportDataItemIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public ReportDataItemIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
        /// <summary>
        /// ObjectReference is not read from the syntax; it keeps its default value unless an
        /// initializer sets it.
        /// </summary>
        public ObjectReference ObjectReference { get; init; }
    }

    /// <summary>
    /// Like the label, layout, query filter, XmlPort text and field, and page view nodes, this node
    /// holds only an identifier, which is both its name and its Node.
    /// </summary>
    public sealed class ReportColumnIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public ReportColumnIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class ReportLabelIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public ReportLabelIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class ReportLayoutIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public ReportLayoutIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class QueryDataItemIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public QueryDataItemIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
        /// <summary>
        /// ObjectReference is supplied only through init and is not derived from the identifier.
        /// </summary>
        public ObjectReference ObjectReference { get; init; }
    }

    public sealed class QueryColumnIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public QueryColumnIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
        /// <summary>
        /// DataItemTable, Field and TryMethod are supplied through init; Field and TryMethod stay
        /// null (None) when they are not set.
        /// </summary>
        public Identifier DataItemTable { get; init; }
        public FSharpOption<Identifier> Field { get; init; }
        public FSharpOption<Identifier> TryMethod { get; init; }
    }

    public sealed class QueryFilterIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public QueryFilterIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class XmlPortTableElementIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public XmlPortTableElementIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
        /// <summary>
        /// Table is set through init and is not derived from the identifier.
        /// </summary>
        public ObjectReference Table { get; init; }
    }

    public sealed class XmlPortTextElementIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public XmlPortTextElementIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class XmlPortTextAttributeIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public XmlPortTextAttributeIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class XmlPortFieldElementIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public XmlPortFieldElementIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class XmlPortFieldAttributeIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public XmlPortFieldAttributeIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class PageControlIndexNode<T> : AbstractPageControlIndexNode<T>
    {
        public PageControlIndexNode(FSharpOption<T> context, ConcretePageControl node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public ConcretePageControl Node { get; }
        /// <summary>
        /// Always returns Some of the held control; it never yields None.
        /// </summary>
        public FSharpOption<ConcretePageControl> TryCastAs() => FSharpOption<ConcretePageControl>.Some(Node);
    }

    public sealed class PageActionIndexNode<T> : AbstractPageActionIndexNode<T>
    {
        public PageActionIndexNode(FSharpOption<T> context, ConcretePageAction node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public ConcretePageAction Node { get; }
    }

    public sealed class PageViewIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public PageViewIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
    }

    public sealed class AnalysisViewIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// An analysis view's name comes from the AnalysisView syntax's Identifier.
        /// </summary>
        public AnalysisViewIndexNode(FSharpOption<T> context, AnalysisView node, ImmutableArray<Position> positions) : base(context, node.Identifier, positions) { Node = node; }
        public AnalysisView Node { get; }
    }

    public sealed class DotNetTypeIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        public DotNetTypeIndexNode(FSharpOption<T> context, Identifier node, ImmutableArray<Position> positions) : base(context, node, positions) { Node = node; }
        public Identifier Node { get; }
        /// <summary>
        /// Alias and TryReferenceIdentifier are init-only options that stay None unless set.
        /// </summary>
        public FSharpOption<Identifier> Alias { get; init; }
        public FSharpOption<Identifier> TryReferenceIdentifier { get; init; }
    }

    public sealed class ReturnTypeIndexNode<T> : AbstractDeclarationIndexNode<T>
    {
        /// <summary>
        /// For a return type without a name, TryIdentifier is None (null), so the ?. gives null and
        /// the node falls back to Identifier.Of with an empty name.
        /// </summary>
        public ReturnTypeIndexNode(FSharpOption<T> context, ReturnType node, ImmutableArray<Position> positions) : base(context, node.TryIdentifier?.Value ?? Identifier.Of(""), positions) { Node = node; }
        public ReturnType Node { get; }
        public FSharpOption<Identifier> TryIdentifier => Node.TryIdentifier;
        /// <summary>
        /// ToTypeDefinition runs again on every read of TypeDefinition.
        /// </summary>
        public TypeDefinition TypeDefinition => Node.ToTypeDefinition();
    }

}
