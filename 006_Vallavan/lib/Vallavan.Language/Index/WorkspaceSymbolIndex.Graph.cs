/*
 * Builds a dependency graph of the workspace's objects by walking each object's declarations and
 * adding edges typed by `ObjectDependencyKind`. A target becomes a symbol node when its reference
 * resolves from the source object's viewpoint; otherwise it stays a syntactic node, so unresolved
 * dependencies still appear. Forward edges go through a helper that drops self-edges, while the
 * reverse kinds `ExtendedBy` and `SubscribedBy` are added directly. The graph is built on first
 * access and then reused by the two query methods.
 */
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index.Symbol
{
    public sealed partial class WorkspaceSymbolIndex
    {
        /// <summary>
        /// Not serialized, so a deserialized index finds it null. The `??=` in `ObjectGraph` then
        /// rebuilds the graph on first use.
        /// </summary>
        [NonSerialized] Lazy<ObjectDependencyGraph> objectGraph;

        /// <summary>
        /// The dependencies between the workspace's objects, read from their declarations: what an
        /// extension extends, what an object implements, the tables of record variables and
        /// parameters (of the object, its procedures and every trigger it holds, its request page's
        /// too), table relations, source tables, calculation formulas, enum field types, codeunit
        /// variables, event subscriptions, and the tables of report and query data items and xmlport
        /// table elements.
        /// </summary>
        public ObjectDependencyGraph ObjectGraph => (objectGraph ??= new Lazy<ObjectDependencyGraph>(BuildObjectGraph)).Value;

        /// <summary>
        /// Both queries force the graph to be built if it has not been yet.
        /// </summary>
        public IEnumerable<int> GetObjectDependencyTargetsSeq(int symbol, ObjectDependencyKind kind) => ObjectGraph.GetTargetsSeq(symbol, kind);
        public IEnumerable<int> GetObjectDependencySourcesSeq(int symbol, ObjectDependencyKind kind) => ObjectGraph.GetSourcesSeq(symbol, kind);

        /// <summary>
        /// One pass over all objects. Each object's edges are collected into a single builder,
        /// which is frozen at the end.
        /// </summary>
        ObjectDependencyGraph BuildObjectGraph()
        {
            var builder = new ObjectDependencyGraphBuilder();
            foreach (var node in objects)
            {
                var source = ObjectGraphNode.NewSymbolic(node.Symbol);
                // Resolves from the current object's viewpoint, so the same reference can reach
                // different symbols from different objects. Unresolved references become syntactic
                // nodes.
                ObjectGraphNode Target(ObjectReference reference) =>
                    TryObjectSymbol(node.Symbol, reference) is { IsSome: true } s ? ObjectGraphNode.NewSymbolic(s.Item) : ObjectGraphNode.NewSyntactic(reference);
                void Edge(ObjectDependencyKind kind, ObjectReference reference)
                {
                    var target = Target(reference);
                    // Drops self-dependencies, for example a table with a record variable of its
                    // own table. A syntactic target never equals the symbolic source.
                    if (!target.Equals(source)) builder.Add(source, kind, target);
                }
                void Typed(TypeDefinition type)
                {
                    // Strips one array level, so an array of a record type counts as that record
                    // type.
                    if (type is TypeDefinition.TypeArray array) type = array.Item2;
                    if (type.TryObjectRef is not { } oref) return;
                    // Entity types become `RecordVariable`, other codeunit references become
                    // `Codeunit`, and any other object-typed reference becomes `VariableType`.
                    // Types without an object reference add no edge.
                    var kind = type.IsEntityType_TypeDefinition ? ObjectDependencyKind.RecordVariable
                        : oref.Value.Type == Syntax.ObjectType.Codeunit ? ObjectDependencyKind.Codeunit
                        : ObjectDependencyKind.VariableType;
                    Edge(kind, oref.Value);
                }

                if (node.Extends is { } ext)
                {
                    // The forward edge goes through `Edge` and skips self-extension. The reverse
                    // edge on the next lines is added unconditionally, even for a syntactic
                    // target.
                    Edge(ObjectDependencyKind.Extends, ext.Value);
                    var target = Target(ext.Value);
                    builder.Add(target, ObjectDependencyKind.ExtendedBy, source);
                }
                // An interface listing other interfaces extends them; any other object implements
                // them.
                foreach (var i in node.Implements)
                    Edge(node.ObjectType == Syntax.ObjectType.Interface ? ObjectDependencyKind.ExtendsInterface : ObjectDependencyKind.Implements, i);
                // The property lists that hold triggers, wherever they sit: the object's, its fields' (and
                // those a table extension modifies), its page controls', actions' and modify blocks' (a
                // request page's too), its request page's, its report data items' and a report extension's
                // modify blocks, its xmlport nodes'; and the tables of report and query data items and
                // xmlport table elements.
                var triggerLists = new List<Property> { node.Object.Triggers };
                // Table fields' property lists, which hold the field triggers.
                triggerLists.AddRange(node.Fields.Select(f => f.Node.Item2));
                triggerLists.AddRange(Snapshot.ObjectSnapshotIndexNode<SymbolContext>.PageProperties(node.Object));
                // Takes `object` because it handles several unrelated union types. Null or any
                // other type matches no case and adds nothing. It recurses into nested query data
                // items and xmlport children.
                void Elements(object items)
                {
                    switch (items)
                    {
                        case DataSetChange changes:
                            // A report extension's modify blocks contribute only their property
                            // lists.
                            foreach (var modify in changes.Flatten().OfType<ConcreteDataSetChange.Modify>()) triggerLists.Add(modify.Item2);
                            break;
                        case QueryElement q:
                            foreach (var item in q.Flatten().OfType<AbstractQueryElement.QueryDataItem>())
                            {
                                // Each query data item links to its table; its children are walked
                                // next.
                                Edge(ObjectDependencyKind.QueryDataItem, item.Item2);
                                Elements(item.Item3);
                            }
                            break;
                        case XmlPortNode x:
                            foreach (var element in x.Flatten())
                                switch (element)
                                {
                                    case AbstractXmlPortNode.TableElement t:
                                        // A table element adds both a table edge and its triggers
                                        // before its children are walked.
                                        Edge(ObjectDependencyKind.XmlPortTableElement, t.Item2);
                                        triggerLists.Add(t.Item4);
                                        Elements(t.Item3);
                                        break;
                                    case AbstractXmlPortNode.TextElement t: triggerLists.Add(t.Item3); Elements(t.Item2); break;
                                    case AbstractXmlPortNode.FieldElement f: triggerLists.Add(f.Item4); Elements(f.Item3); break;
                                    case AbstractXmlPortNode.TextAttribute a: triggerLists.Add(a.Item2); break;
                                    case AbstractXmlPortNode.FieldAttribute a: triggerLists.Add(a.Item3); break;
                                }
                            break;
                    }
                }
                // Includes nested data items and those a report extension adds.
                foreach (var item in node.Object.DataItems())
                {
                    Edge(ObjectDependencyKind.ReportDataItem, item.Item2);
                    triggerLists.Add(item.Item4);
                }
                Elements(node.Object.DataSetChanges?.Value.Item1);
                Elements(node.Object.Elements?.Value.Item1);
                Elements(node.Object.Schema?.Value.Item1);
                // Request page procedures are concatenated lazily, so they are wrapped into nodes
                // only when enumerated below.
                var procedures = node.Procedures.AsEnumerable();
                foreach (var v in node.Variables) Typed(v.TypeDefinition);
                // A report's or xmlport's request page, or a report extension's: its properties and code.
                if (node.Object.RequestPageParts is { } requestPage)
                {
                    triggerLists.Add(requestPage.Item1);
                    // The request page's global variables, with every declaration list flattened.
                    foreach (var v in requestPage.Item2.Item1.SelectMany(v => v.Flatten())) Typed(v.TypeDefinition);
                    procedures = procedures.Concat(requestPage.Item2.Item2.Flatten().Select(p => new ProcedureSymbolNode<SymbolContext>(node.Context, p)));
                }
                // Only the types of trigger-local variables are recorded here.
                foreach (var t in triggerLists.SelectMany(p => p.SimpleProperties()).OfType<Property.TriggerProperty>())
                    foreach (var v in new TriggerSymbolNode<SymbolContext>(node.Context, t).Variables) Typed(v.TypeDefinition);
                foreach (var p in procedures)
                {
                    foreach (var a in p.Parameters) Typed(a.TypeDefinition);
                    foreach (var v in p.Variables) Typed(v.TypeDefinition);
                    // The return type is converted to a type definition so it is classified like a
                    // variable type.
                    if (p.ReturnType is { } r) Typed(r.Value.ToTypeDefinition());
                    foreach (var subscription in p.Annotations.Where(a => a.IsEventSubscriber))
                        if (SubscribedObject(subscription) is { } publisher)
                        {
                            // Adds both directions so a publisher can find its subscribers; the
                            // reverse edge skips the self check.
                            Edge(ObjectDependencyKind.SubscribesTo, publisher);
                            builder.Add(Target(publisher), ObjectDependencyKind.SubscribedBy, source);
                        }
                }
                // `SourceTable` (any case) gets its own kind; every other object-reference
                // property becomes `ObjectProperty`.
                foreach (var p in node.Properties)
                    if (p.Node is Property.ObjectReferenceProperty o)
                        Edge(string.Equals(p.Name, "SourceTable", StringComparison.OrdinalIgnoreCase) ? ObjectDependencyKind.SourceTable : ObjectDependencyKind.ObjectProperty, o.Item2);
                foreach (var f in node.Fields)
                {
                    // An enum-typed field depends on its enum.
                    if (f.TypeDefinition is TypeDefinition.TypeEnum e) Edge(ObjectDependencyKind.FieldType, new ObjectReference(Syntax.ObjectType.Enum, e.reference));
                    foreach (var p in f.Properties)
                    {
                        // Each relation's table is referenced by name; relations and calculation
                        // formulas become `TableRef` references.
                        if (p.Node is Property.TableRelationProperty tr)
                            foreach (var relation in tr.Item2)
                                Edge(ObjectDependencyKind.TableRelation, ObjectReference.NewTableRef(Reference.NewNameReference(new QualifiedName(relation.Table))));
                        if (p.Node is Property.CalcFormulaProperty cf)
                            Edge(ObjectDependencyKind.ObjectCalcFormula, ObjectReference.NewTableRef(Reference.NewNameReference(new QualifiedName(cf.Item2.Table))));
                    }
                }
            }
            // Frozen after every object has added its edges.
            return builder.ToImmutable();
        }

        /// <summary>The object an [EventSubscriber(ObjectType::X, X::"Name", ...)] attribute subscribes to.</summary>
        internal static ObjectReference SubscribedObject(Annotation subscription)
        {
            // Expects a first argument like `ObjectType::Codeunit` and a second like
            // `Codeunit::"My Codeunit"` or a plain number. For example, `(ObjectType::Table, 5,
            // ...)` gives the table with id 5. Other shapes return null.
            var args = subscription.Arguments.ToList();
            // Fewer than two arguments cannot name an object.
            if (args.Count < 2) return null;
            // Accepts only `X::Y` with an identifier on the right and returns the right-hand name;
            // anything else gives null.
            string Member(Expression e) => e is Expression.BinaryOp b && b.Item2 == BinaryOperator.Lookup && b.Item3 is Expression.Identifier id ? id.Item.Name : null;
            var typeName = Member(args[0]);
            // An unknown type name ends the search with null.
            if (typeName == null || !ObjectTypeNameExtensions.tryFromName(typeName).IsSome) return null;
            var type = ObjectTypeNameExtensions.tryFromName(typeName).Item;
            // Only the name after `::` is used. The qualifier before it is not compared with the
            // first argument.
            if (args[1] is Expression.BinaryOp reference && reference.Item3 is Expression.Identifier name)
                return new ObjectReference(type, Reference.NewNameReference(new QualifiedName(name.Item)));
            if (args[1] is Expression.Integer number)
                return new ObjectReference(type, Reference.NewIdReference(number.Item1));
            return null;
        }
    }
}
