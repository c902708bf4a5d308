/*
 * Wraps the parsed syntax of declarations (properties, fields, keys, procedures, triggers,
 * parameters, variables, enum values) in symbol nodes that are generic over a context `T`, which
 * `SymbolContext` fills with the index and the declaring object's symbol. Each node keeps its
 * syntax node and reads its identifier and positions from the node's tuple items. The field,
 * procedure and trigger constructors build their child nodes eagerly and pass them the same
 * context. `SyntaxLists` turns the syntax's nested pair lists into flat sequences in source order,
 * and maps each property case to its position array.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    /// <summary>Where a symbol node sits: the index and the symbol of the object that declares it.</summary>
    [Serializable]
    public sealed class SymbolContext
    {
        /// <summary>
        /// Shared by every node of one object, so all of them can reach the index and their
        /// declaring object without holding the object node itself.
        /// </summary>
        public WorkspaceSymbolIndex Index { get; }
        public int ObjectSymbol { get; }
        public SymbolContext(WorkspaceSymbolIndex index, int objectSymbol)
        {
            Index = index;
            ObjectSymbol = objectSymbol;
        }
        /// <summary>
        /// Looked up through the index on each read rather than stored, so the context holds only
        /// an index and an integer.
        /// </summary>
        public ObjectSymbolIndexNode Object => Index.Object(ObjectSymbol);
    }

    /// <summary>A declaration in an object, as the symbol index knows it.</summary>
    public interface IDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The declared name, which also carries a position that is used when no positions were
        /// read.
        /// </summary>
        Identifier Identifier { get; }
        T Context { get; }
    }

    [Serializable]
    public abstract class AbstractDeclarationSymbolNode<T> : IDeclarationSymbolNode<T>
    {
        /// <summary>
        /// Subclasses pick the identifier and positions out of their syntax tuples, so each
        /// constructor below documents which items those are.
        /// </summary>
        protected AbstractDeclarationSymbolNode(T context, Identifier identifier, ImmutableArray<Position> positions)
        {
            Context = context;
            Identifier = identifier;
            // A default (uninitialised) `ImmutableArray` throws on most members, including
            // `IsEmpty`. Normalising it to `Empty` lets `Position` fall back to the identifier's
            // position instead of throwing.
            Positions = positions.IsDefault ? ImmutableArray<Position>.Empty : positions;
        }
        public T Context { get; }
        public Identifier Identifier { get; }
        public string Name => Identifier.Name;
        /// <summary>
        /// The first entry spans the whole declaration. Any further entries are sub-spans recorded
        /// by the parser.
        /// </summary>
        public ImmutableArray<Position> Positions { get; }
        /// <summary>Where the whole declaration is written.</summary>
        public Position Position => Positions.IsEmpty ? Identifier.Position : Positions[0];
        public override string ToString() => Identifier.Name;
    }

    /// <summary>One property of an object or declaration.</summary>
    [Serializable]
    public sealed class PropertySymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// Positions come from `Positions(this Property)` below. A property case missing from that
        /// switch yields an empty array, so `Position` then falls back to the name's position.
        /// </summary>
        public PropertySymbolNode(T context, Property node) : base(context, node.name(), node.Positions()) { Node = node; }
        public Property Node { get; }
    }

    /// <summary>A table field (or a field added by a table extension).</summary>
    [Serializable]
    public sealed partial class FieldSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The definition's `Item1` holds number, enabled flag, identifier and type, `Item2` the
        /// property list, and `Item3` the positions.
        /// </summary>
        public FieldSymbolNode(T context, Field.FieldDefinition node)
            : base(context, node.Item1.Item3, node.Item3)
        {
            Node = node;
            // Trigger properties are left out here and kept separately in `Triggers`. As a result,
            // `TryGetProperty` never finds a trigger by name.
            Properties = ListModule.OfSeq(node.Item2.SimpleProperties().Where(p => !p.IsTriggerProperty).Select(p => new PropertySymbolNode<T>(context, p)).ToList());
            // Triggers stay as raw syntax, not symbol nodes. They are listed in the order
            // `SimpleProperties` yields them.
            Triggers = ListModule.OfSeq(node.Item2.SimpleProperties().OfType<Property.TriggerProperty>().ToList());
        }
        public Field.FieldDefinition Node { get; }
        /// <summary>The field's number.</summary>
        public int Index => Node.Item1.Item1;
        /// <summary>
        /// Read from the field's header tuple, next to its number.
        /// </summary>
        public bool Enabled => Node.Item1.Item2;
        public TypeDefinition TypeDefinition => Node.Item1.Item4;
        public TypedIdentifier TypedIdentifier => new TypedIdentifier(Identifier, TypeDefinition);
        public FSharpList<PropertySymbolNode<T>> Properties { get; }
        public FSharpList<Property.TriggerProperty> Triggers { get; }
        /// <summary>
        /// Parses the `FieldClass` property's value text case-insensitively. When the property is
        /// absent, `EnumLiteral` returns null, `TryParse` fails, and the result is `Normal`.
        /// Unparsable text gives `Normal` as well.
        /// </summary>
        public FieldClass FieldClass =>
            Enum.TryParse<FieldClass>(this.EnumLiteral("FieldClass"), true, out var c) ? c : FieldClass.Normal;
        /// <summary>
        /// Same scheme as `FieldClass`: a missing property or unparsable text gives `No`, so only
        /// an explicit value marks the field obsolete.
        /// </summary>
        public ObsoleteState ObsoleteState =>
            Enum.TryParse<ObsoleteState>(this.EnumLiteral("ObsoleteState"), true, out var s) ? s : ObsoleteState.No;
        /// <summary>
        /// True only for the `Removed` state; other obsolete states still count as present.
        /// </summary>
        public bool isObsoleteRemoved => ObsoleteState == ObsoleteState.Removed;
        /// <summary>
        /// Matches names case-insensitively and takes the first match, so a later duplicate is
        /// ignored. Returns the syntax property, with null standing for F# `None`.
        /// </summary>
        public FSharpOption<Property> TryGetProperty(string name) =>
            Properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) is { } p ? FSharpOption<Property>.Some(p.Node) : null;
        /// <summary>
        /// Null when the property is missing. The enum parsers above treat null as a failed parse.
        /// </summary>
        string EnumLiteral(string name) => TryGetProperty(name) is { } p ? p.Value.ValueText : null;
    }

    /// <summary>A table key.</summary>
    [Serializable]
    public sealed class KeySymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The definition's `Item1` is the enabled flag, `Item2` the key's name, `Item3` the field
        /// names, `Item4` the property list, and `Item5` the positions.
        /// </summary>
        public KeySymbolNode(T context, Key.KeyDefinition node) : base(context, node.Item2, node.Item5) { Node = node; }
        public Key.KeyDefinition Node { get; }
        public bool Enabled => Node.Item1;
        /// <summary>
        /// The key's fields as written, by name; they are not resolved to field nodes.
        /// </summary>
        public FSharpList<Identifier> Fields => Node.Item3;
        /// <summary>True for the table's first key, its primary key.</summary>
        public bool IsPrimaryKey { get; internal set; }
        /// <summary>
        /// True only when a boolean property named `Clustered` (any case) is present and set to
        /// true. A missing property gives false.
        /// </summary>
        public bool IsClustered => Node.Item4.SimpleProperties().Any(p => p is Property.BooleanProperty b && string.Equals(b.Item1.Name, "Clustered", StringComparison.OrdinalIgnoreCase) && b.Item2);
    }

    /// <summary>A procedure, with its scope, attributes, parameters and return value.</summary>
    [Serializable]
    public sealed class ProcedureSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The procedure's `Item1` is its header (annotations, scope, identifier, parameters,
        /// return type), `Item2` its optional body, and `Item3` its positions.
        /// </summary>
        public ProcedureSymbolNode(T context, ProcedureDeclaration.Procedure node) : base(context, node.Item1.Item3, node.Item3)
        {
            Node = node;
            // Parameters are flattened from the pair list in source order, each wrapped with the
            // same context.
            Parameters = ListModule.OfSeq(node.Item1.Item4.Flatten().Select(p => new ParameterSymbolNode<T>(context, p)).ToList());
            // Locals are read only when there is a body (`Item2`) and that body has a `var`
            // section (its `Item1`). Otherwise the list is empty. Every variable built here is
            // marked `Local`.
            Variables = node.Item2 != null && node.Item2.Value.Item1 != null
                ? ListModule.OfSeq(node.Item2.Value.Item1.Value.Flatten().Select(v => new VariableSymbolNode<T>(context, v, VariableScope.Local)).ToList())
                : FSharpList<VariableSymbolNode<T>>.Empty;
        }
        public ProcedureDeclaration.Procedure Node { get; }
        public FSharpList<Annotation> Annotations => Node.Item1.Item1;
        public ProcedureScope Scope => Node.Item1.Item2;
        public FSharpList<ParameterSymbolNode<T>> Parameters { get; }
        public FSharpOption<ReturnType> ReturnType => Node.Item1.Item5;
        public FSharpList<VariableSymbolNode<T>> Variables { get; }
        /// <summary>
        /// False for a declaration without a body.
        /// </summary>
        public bool HasBody => Node.Item2 != null;
        /// <summary>
        /// True when any annotation is an event publisher; the same scan over annotations drives
        /// the subscriber check below.
        /// </summary>
        public bool IsEventPublisher => Annotations.Any(a => a.IsEventPublisher);
        public bool IsEventSubscriber => Annotations.Any(a => a.IsEventSubscriber);
        public bool IsLocal => Scope.IsLocal;
    }

    /// <summary>A trigger of an object or field (OnInsert, OnValidate...).</summary>
    [Serializable]
    public sealed class TriggerSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The trigger property's `Item2` is the trigger's name, `Item5` its optional body, and
        /// `Item6` its positions. `Positions(this Property)` uses the same `Item6`.
        /// </summary>
        public TriggerSymbolNode(T context, Property.TriggerProperty node) : base(context, node.Item2, node.Item6)
        {
            Node = node;
            // Same rule as for procedures: without a body or without a `var` section, `Variables`
            // is empty.
            Variables = node.Item5 != null && node.Item5.Value.Item1 != null
                ? ListModule.OfSeq(node.Item5.Value.Item1.Value.Flatten().Select(v => new VariableSymbolNode<T>(context, v, VariableScope.Local)).ToList())
                : FSharpList<VariableSymbolNode<T>>.Empty;
        }
        public Property.TriggerProperty Node { get; }
        public FSharpList<VariableSymbolNode<T>> Variables { get; }
    }

    /// <summary>A procedure or trigger parameter.</summary>
    [Serializable]
    public sealed class ParameterSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The parameter's `Item1` is its evaluation (by value or by reference), `Item2` its name,
        /// `Item3` its type, and `Item4` its positions.
        /// </summary>
        public ParameterSymbolNode(T context, ParameterDeclaration.Parameter node) : base(context, node.Item2, node.Item4) { Node = node; }
        public ParameterDeclaration.Parameter Node { get; }
        public ParameterEvaluation Evaluation => Node.Item1;
        public bool IsByReference => Node.Item1.IsByReference;
        public TypeDefinition TypeDefinition => Node.Item3;
    }

    /// <summary>A variable of an object (global) or of a procedure or trigger (local).</summary>
    [Serializable]
    public sealed class VariableSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The scope comes from the caller. The procedure and trigger constructors in this file
        /// pass `Local`.
        /// </summary>
        public VariableSymbolNode(T context, VariableDeclaration node, VariableScope scope) : base(context, node.Identifier, node.Positions)
        {
            Node = node;
            VariableScope = scope;
        }
        public VariableDeclaration Node { get; }
        public VariableScope VariableScope { get; }
        public TypeDefinition TypeDefinition => Node.TypeDefinition;
    }

    /// <summary>A value of an enum or enum extension.</summary>
    [Serializable]
    public sealed class EnumValueSymbolNode<T> : AbstractDeclarationSymbolNode<T>
    {
        /// <summary>
        /// The value's `Item1` is its ordinal, `Item2` its name, and `Item4` its positions.
        /// </summary>
        public EnumValueSymbolNode(T context, EnumValue.EnumValueDefinition node) : base(context, node.Item2, node.Item4) { Node = node; }
        public EnumValue.EnumValueDefinition Node { get; }
        public int Ordinal => Node.Item1;
    }

    /// <summary>The shapes the syntax's pairwise lists take, flattened in source order.</summary>
    public static class SyntaxLists
    {
        /// <summary>
        /// Walks a binary pair tree with an explicit stack instead of recursion, so long lists
        /// cannot overflow the call stack. The iterator is lazy and re-walks the tree on each
        /// enumeration. Trace for `Pair(Pair(x, y), z)`: pop the root and push `z`, then `Pair(x,
        /// y)`; pop that and push `y`, then `x`. `x`, `y` and `z` are then yielded in that order.
        /// </summary>
        static IEnumerable<TCase> Walk<TUnion, TCase>(TUnion root, Func<TUnion, (TUnion, TUnion)?> pair) where TCase : class
        {
            var stack = new Stack<TUnion>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                // A null root or child is skipped, so calling `Flatten` on a null list, for
                // example an object without that section, yields nothing rather than throwing.
                if (node == null) continue;
                // `b` is pushed before `a` so that `a` pops first and source order is kept. A node
                // that is neither a pair nor a `TCase` is dropped silently.
                if (pair(node) is var (a, b)) { stack.Push(b); stack.Push(a); }
                else if (node is TCase c) yield return c;
            }
        }
        public static IEnumerable<ParameterDeclaration.Parameter> Flatten(this ParameterDeclaration p) =>
            Walk<ParameterDeclaration, ParameterDeclaration.Parameter>(p, x => x is ParameterDeclaration.Parameters l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<VariableDeclaration> Flatten(this VariableDeclarations v) =>
            Walk<VariableDeclarations, VariableDeclarations.Variable>(v, x => x is VariableDeclarations.Variables l ? (l.Item1, l.Item2) : null).Select(x => x.Item);
        public static IEnumerable<ProcedureDeclaration.Procedure> Flatten(this ProcedureDeclaration p) =>
            Walk<ProcedureDeclaration, ProcedureDeclaration.Procedure>(p, x => x is ProcedureDeclaration.Procedures l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<EventDeclaration.Event> Flatten(this EventDeclaration e) =>
            Walk<EventDeclaration, EventDeclaration.Event>(e, x => x is EventDeclaration.Events l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<Field.FieldDefinition> Flatten(this Field f) =>
            Walk<Field, Field.FieldDefinition>(f, x => x is Field.FieldPair l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<Key.KeyDefinition> Flatten(this Key k) =>
            Walk<Key, Key.KeyDefinition>(k, x => x is Key.KeyPair l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<FieldGroup.FieldGroupDefinition> Flatten(this FieldGroup g) =>
            Walk<FieldGroup, FieldGroup.FieldGroupDefinition>(g, x => x is FieldGroup.FieldGroupPair l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<EnumValue.EnumValueDefinition> Flatten(this EnumValue v) =>
            Walk<EnumValue, EnumValue.EnumValueDefinition>(v, x => x is EnumValue.EnumValuePair l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<PageControlArea.ControlArea> Flatten(this PageControlArea a) =>
            Walk<PageControlArea, PageControlArea.ControlArea>(a, x => x is PageControlArea.PageControlAreas l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<PageActionArea.ActionArea> Flatten(this PageActionArea a) =>
            Walk<PageActionArea, PageActionArea.ActionArea>(a, x => x is PageActionArea.PageActionAreas l ? (l.Item1, l.Item2) : null);
        /// <summary>
        /// Some lists wrap each entry in an item case. The `Select` unwraps it to the concrete
        /// control, and the overloads below follow the same pattern.
        /// </summary>
        public static IEnumerable<ConcretePageControl> Flatten(this PageControl c) =>
            Walk<PageControl, PageControl.Control>(c, x => x is PageControl.PageControls l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ConcretePageAction> Flatten(this PageAction a) =>
            Walk<PageAction, PageAction.Action>(a, x => x is PageAction.PageActions2 l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ConcreteControlChange> Flatten(this ControlChange c) =>
            Walk<ControlChange, ControlChange.ControlChangeItem>(c, x => x is ControlChange.ControlChanges l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ConcreteActionChange> Flatten(this ActionChange c) =>
            Walk<ActionChange, ActionChange.ActionChangeItem>(c, x => x is ActionChange.ActionChanges l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ConcreteViewChange> Flatten(this ViewChange c) =>
            Walk<ViewChange, ViewChange.ViewChangeItem>(c, x => x is ViewChange.ViewChanges l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ConcreteDataSetChange> Flatten(this DataSetChange c) =>
            Walk<DataSetChange, DataSetChange.DataSetChangeItem>(c, x => x is DataSetChange.DataSetChangePair l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<ReportDataItems.DataItem> Flatten(this ReportDataItems d) =>
            Walk<ReportDataItems, ReportDataItems.DataItem>(d, x => x is ReportDataItems.DataItems l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<ReportElement> Flatten(this ReportDataItemElement e) =>
            Walk<ReportDataItemElement, ReportDataItemElement.Element>(e, x => x is ReportDataItemElement.DataItemElements l ? (l.Item1, l.Item2) : null).Select(x => x.Item);
        /// <summary>A report's data items and those a report extension adds, with those nested in them.</summary>
        public static IEnumerable<ReportDataItems.DataItem> DataItems(this AlObject o) =>
            Nested(o.DataSet?.Value.Item1).Concat((o.DataSetChanges?.Value.Item1).Flatten().OfType<ConcreteDataSetChange.AddDataItems>().SelectMany(a => Nested(a.Item3)));
        /// <summary>
        /// Pre-order: each data item comes before the items nested in its elements. For example, A
        /// containing B, which contains C, yields A, B, C. A null list, such as a report without a
        /// dataset, yields nothing because `Walk` skips a null root.
        /// </summary>
        static IEnumerable<ReportDataItems.DataItem> Nested(ReportDataItems items) =>
            items.Flatten().SelectMany(d => d.Item3.Flatten().OfType<ReportElement.DataItemElement>().SelectMany(e => Nested(e.Item)).Prepend(d));
        public static IEnumerable<ReportColumns.Column> Flatten(this ReportColumns c) =>
            Walk<ReportColumns, ReportColumns.Column>(c, x => x is ReportColumns.Columns l ? (l.Item1, l.Item2) : null);
        /// <summary>A report's labels: single-language and multi-language ones.</summary>
        public static IEnumerable<ReportLabel> Flatten(this ReportLabel l) =>
            Walk<ReportLabel, ReportLabel>(l, x => x is ReportLabel.ReportLabels p ? (p.Item1, p.Item2) : null).Where(x => x is ReportLabel.Label or ReportLabel.MultiLanguageLabel);
        public static IEnumerable<ReportLayout.Layout> Flatten(this ReportLayout l) =>
            Walk<ReportLayout, ReportLayout.Layout>(l, x => x is ReportLayout.Layouts p ? (p.Item1, p.Item2) : null);
        public static IEnumerable<AbstractQueryElement> Flatten(this QueryElement e) =>
            Walk<QueryElement, QueryElement.QueryElementItem>(e, x => x is QueryElement.QueryElementPair l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<AbstractXmlPortNode> Flatten(this XmlPortNode n) =>
            Walk<XmlPortNode, XmlPortNode.XmlPortNodeItem>(n, x => x is XmlPortNode.XmlPortNodePair l ? (l.Item1, l.Item2) : null).Select(x => x.Item1);
        public static IEnumerable<DotNetAssembly.Assembly> Flatten(this DotNetAssembly a) =>
            Walk<DotNetAssembly, DotNetAssembly.Assembly>(a, x => x is DotNetAssembly.Assemblies l ? (l.Item1, l.Item2) : null);
        public static IEnumerable<DotNetTypeDeclaration.TypeDeclaration> Flatten(this DotNetTypeDeclaration t) =>
            Walk<DotNetTypeDeclaration, DotNetTypeDeclaration.TypeDeclaration>(t, x => x is DotNetTypeDeclaration.TypeDeclarations l ? (l.Item1, l.Item2) : null);

        /// <summary>The positions a property was read at (its first position is the whole property).</summary>
        public static ImmutableArray<Position> Positions(this Property p) => p switch
        {
            Property.Properties x => x.Item3,
            Property.KeyOnlyProperty x => x.Item2,
            Property.StringProperty x => x.Item3,
            Property.EnumLiteralProperty x => x.Item3,
            Property.OptionStringProperty x => x.Item3,
            Property.LabelProperty x => x.Item4,
            Property.OptionValuesProperty x => x.Item3,
            Property.MultiLanguageProperty x => x.Item3,
            Property.LinkProperty x => x.Item3,
            Property.IntProperty x => x.Item3,
            Property.BooleanProperty x => x.Item3,
            Property.ObjectReferenceProperty x => x.Item3,
            Property.ObjectReferenceListProperty x => x.Item3,
            Property.PermissionProperty x => x.Item3,
            Property.ExpressionProperty x => x.Item4,
            Property.TableRelationProperty x => x.Item3,
            Property.ViewProperty x => x.Item3,
            Property.OrderByProperty x => x.Item3,
            Property.ConditionsProperty x => x.Item3,
            Property.CalcFormulaProperty x => x.Item3,
            Property.FieldListProperty x => x.Item3,
            Property.SourceFieldProperty x => x.Item3,
            Property.TriggerProperty x => x.Item6,
            _ => ImmutableArray<Position>.Empty,
        };
    }
}
