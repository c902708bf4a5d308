using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using static Vallavan.Folder.ContextBuilderModule;

namespace Vallavan.Index.Snapshot
{
    /// <summary>
    /// An object's declarations as index nodes, each in the context its context builder gives it
    /// (a node path, say): fields, keys, field groups, enum values, procedures, events, triggers,
    /// variables, parameters, properties, page controls and actions, report, query and xmlport
    /// elements, dotnet types. Made by folding the object.
    /// </summary>
    public class ObjectSnapshotIndexNode<T>
    {
        public ObjectSnapshotIndexNode(T context, AlObject obj, ContextBuilder<T> builder, RecursionControl recursion, SystemFields systemFields, bool properties)
        {
            Object = obj;
            Context = context;
            var nodes = new List<IndexNode<T>>();
            var parts = Parts(obj);
            var recording = new ContextBuilder<T>((ctx, kind, step) =>
            {
                var child = builder.Enter(ctx, kind, step);
                // The step alone (taken from the top) tells which node is entered.
                if ((kind != NodeKind.Property || properties) && NodeOf(FSharpOption<T>.Some(child), step(NodePath.Top), parts) is { } node)
                    nodes.Add(node);
                return child;
            });
            var none = SuperCombiner.Defaults<T, Unit>(null, (a, b) => null);
            Vallavan.Folder.Folder.FRecurse(obj, context, recording, recursion, systemFields, null, none);
            if (systemFields == SystemFields.All && (obj.ObjectType == ObjectType.Table))
                nodes.AddRange(SystemField.All.Select(f => new SystemFieldIndexNode<T>(FSharpOption<T>.Some(context), f)));
            Nodes = nodes.ToImmutableArray();
        }

        public AlObject Object { get; }
        public T Context { get; }
        /// <summary>The object's index nodes, in the order the fold met them.</summary>
        public ImmutableArray<IndexNode<T>> Nodes { get; }
        public ObjectReference ObjectReference => Object.IdReference;

        /// <summary>The declarations of the object whose steps name them by what they hold in part
        /// (a field's header, a trigger's name, a control's name), found by that part.</summary>
        static Dictionary<object, object> Parts(AlObject o)
        {
            var parts = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var f in o.Fields.Flatten()) parts[f.Item1] = f;
            foreach (var p in o.Triggers.SimpleProperties().Concat(o.Fields.Flatten().SelectMany(f => f.Item2.SimpleProperties())).OfType<Property.TriggerProperty>())
                parts[p.Item2] = p;
            foreach (var p in PageProperties(o).Concat(XmlPortNodes(o.Schema?.Value.Item1)).SelectMany(p => p.SimpleProperties()).OfType<Property.TriggerProperty>())
                parts[p.Item2] = p;
            var modified = (o.DataSetChanges?.Value.Item1).Flatten().OfType<ConcreteDataSetChange.Modify>().Select(m => m.Item2);
            foreach (var p in o.DataItems().Select(d => d.Item4).Concat(modified).SelectMany(p => p.SimpleProperties()).OfType<Property.TriggerProperty>())
                parts[p.Item2] = p;
            return parts;
        }

        /// <summary>The properties (with their triggers) of an xmlport's nodes and the nodes under them.</summary>
        static IEnumerable<Property> XmlPortNodes(XmlPortNode n) => n.Flatten().SelectMany(node => node switch
        {
            AbstractXmlPortNode.TableElement t => new[] { t.Item4 }.Concat(XmlPortNodes(t.Item3)),
            AbstractXmlPortNode.TextElement t => new[] { t.Item3 }.Concat(XmlPortNodes(t.Item2)),
            AbstractXmlPortNode.FieldElement f => new[] { f.Item4 }.Concat(XmlPortNodes(f.Item3)),
            AbstractXmlPortNode.TextAttribute a => new[] { a.Item2 },
            _ => new[] { ((AbstractXmlPortNode.FieldAttribute)node).Item3 },
        });

        /// <summary>The properties (with their triggers) of the fields, user controls and actions of a
        /// page's and a request page's areas, and of those a page extension or a report extension's
        /// request page adds or modifies.</summary>
        internal static IEnumerable<Property> PageProperties(AlObject o)
        {
            var request = o.RequestPage?.Value;
            var requestExtension = o.RequestPageExtension?.Value;
            return Areas(o.Layout?.Value.Item1).Concat(Areas(request?.Item2?.Value.Item1))
                .Concat(ActionAreas(o.Actions?.Value.Item1)).Concat(ActionAreas(request?.Item3?.Value.Item1))
                .Concat(ControlChanges(o.ExtensionLayout?.Value.Item1)).Concat(ActionChanges(o.ExtensionActions?.Value.Item1))
                .Concat(ControlChanges(requestExtension?.Item2?.Value.Item1)).Concat(ActionChanges(requestExtension?.Item3?.Value.Item1));
        }

        static IEnumerable<Property> Areas(PageControlArea a) => a.Flatten().SelectMany(c => Controls(c.Item2));

        static IEnumerable<Property> Controls(PageControl c) => c.Flatten().SelectMany(control => control switch
        {
            ConcretePageControl.PageField f => new[] { f.Item3 },
            ConcretePageControl.PageUserControl u => new[] { u.Item3 },
            ConcretePageControl.PageGroupControl g => Controls(g.Item4).Concat(Actions(g.Item5)),
            _ => Enumerable.Empty<Property>(),
        });

        static IEnumerable<Property> ActionAreas(PageActionArea a) => a.Flatten().SelectMany(c => Actions(c.Item2));

        static IEnumerable<Property> Actions(PageAction a) => a.Flatten().SelectMany(action => action switch
        {
            ConcretePageAction.PageAction p => new[] { p.Item2 },
            ConcretePageAction.PageSystemAction p => new[] { p.Item3 },
            ConcretePageAction.PageActionGroup g => new[] { g.Item2 }.Concat(Actions(g.Item3)),
            _ => Enumerable.Empty<Property>(),
        });

        static IEnumerable<Property> ControlChanges(ControlChange c) => c.Flatten().SelectMany(change => change switch
        {
            ConcreteControlChange.Add add => Controls(add.Item3),
            ConcreteControlChange.Modify modify => new[] { modify.Item2 },
            _ => Enumerable.Empty<Property>(),
        });

        static IEnumerable<Property> ActionChanges(ActionChange c) => c.Flatten().SelectMany(change => change switch
        {
            ConcreteActionChange.Add add => Actions(add.Item3),
            ConcreteActionChange.Modify modify => new[] { modify.Item2 },
            _ => Enumerable.Empty<Property>(),
        });

        static IndexNode<T> NodeOf(FSharpOption<T> ctx, NodePath step, Dictionary<object, object> parts)
        {
            switch (step)
            {
                case NodePath.FieldStep s when parts.TryGetValue(s.Item.Node, out var f): return new FieldIndexNode<T>(ctx, (Field.FieldDefinition)f, s.Item.Positions);
                case NodePath.FieldModificationStep s: return new FieldModificationIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.KeyStep { Item.Node: Key.KeyDefinition k } s: return new KeyIndexNode<T>(ctx, k, s.Item.Positions);
                case NodePath.FieldGroupStep { Item.Node: FieldGroup.FieldGroupDefinition g } s: return new FieldGroupIndexNode<T>(ctx, g, s.Item.Positions);
                case NodePath.EnumValueStep { Item.Node: EnumValue.EnumValueDefinition v } s: return new EnumValueIndexNode<T>(ctx, v, s.Item.Positions);
                case NodePath.ProcedureStep { Item.Node: ProcedureDeclaration.Procedure p } s: return new ProcedureIndexNode<T>(ctx, p, s.Item.Positions);
                case NodePath.EventStep { Item.Node: EventDeclaration.Event e } s: return new EventIndexNode<T>(ctx, e, s.Item.Positions);
                case NodePath.TriggerStep s when parts.TryGetValue(s.Item.Node.Identifier, out var t): return new TriggerIndexNode<T>(ctx, (Property.TriggerProperty)t, s.Item.Positions);
                case NodePath.VariableStep s: return new VariableIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.ParameterStep { Item.Node: ParameterDeclaration.Parameter p } s: return new ParameterIndexNode<T>(ctx, p, s.Item.Positions);
                case NodePath.PropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.ExpressionPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.LinkPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.OrderByPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.ViewPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.FieldListPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.CalcFormulaPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.EnumLiteralPropertyStep s: return new PropertyIndexNode<T>(ctx, s.Item.Node);
                case NodePath.PageViewStep s: return new PageViewIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.ReportDataItemStep s: return new ReportDataItemIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.ReportColumnStep s: return new ReportColumnIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.ReportLabelStep s: return new ReportLabelIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.ReportLayoutStep s: return new ReportLayoutIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.QueryDataItemStep s: return new QueryDataItemIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.QueryColumnStep s: return new QueryColumnIndexNode<T>(ctx, s.Item.Node.Name, s.Item.Positions);
                case NodePath.QueryFilterStep s: return new QueryFilterIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.XmlPortTableElementStep s: return new XmlPortTableElementIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.XmlPortTextElementStep s: return new XmlPortTextElementIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.XmlPortTextAttributeStep s: return new XmlPortTextAttributeIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.XmlPortFieldElementStep s: return new XmlPortFieldElementIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.XmlPortFieldAttributeStep s: return new XmlPortFieldAttributeIndexNode<T>(ctx, s.Item.Node, s.Item.Positions);
                case NodePath.DotNetTypeStep s: return new DotNetTypeIndexNode<T>(ctx, s.Item.Node.Identifier, s.Item.Positions) { Alias = s.Item.Node.Alias };
                default: return null;
            }
        }
    }
}

namespace Vallavan.Index.ObjectIndexNode
{
    /// <summary>An object of a context index, with its declarations' index nodes (the snapshot
    /// node under the name the object index's callers use).</summary>
    public sealed class ObjectIndexNode<T> : Vallavan.Index.Snapshot.ObjectSnapshotIndexNode<T>
    {
        public ObjectIndexNode(T context, AlObject obj, ContextBuilder<T> builder, RecursionControl recursion, SystemFields systemFields, bool properties)
            : base(context, obj, builder, recursion, systemFields, properties) { }
    }
}

namespace Vallavan.Index
{
    using Vallavan.Index.ObjectIndexNode;

    /// <summary>What a context index keeps of an object: whether it goes into code (the
    /// declarations in procedure and trigger bodies), and whether it keeps properties.</summary>
    [Serializable]
    public sealed record IndexControl(bool Code, bool Properties);

    /// <summary>
    /// An index of objects whose declarations stand in a context of the caller's choice (the node
    /// path of each, for the object shown): objects are added as they are read, and picked up by
    /// reference.
    /// </summary>
    public sealed class ContextWorkspaceSymbolIndex<T>
    {
        readonly IndexControl control;
        readonly T top;
        readonly ContextBuilder<T> builder;
        readonly SystemFields systemFields;
        readonly Dictionary<ObjectReference, ObjectIndexNode<T>> objects = new();
        readonly List<ObjectReference> parseFailed = new();

        /// <param name="systemFields">Whether tables get their system fields' nodes too.</param>
        public ContextWorkspaceSymbolIndex(IndexControl control, T top, ContextBuilder<T> builder, bool systemFields)
        {
            this.control = control;
            this.top = top;
            this.builder = builder ?? IdentityContextBuilder<T>();
            this.systemFields = systemFields ? SystemFields.All : SystemFields.None;
        }

        /// <summary>Adds an object: its node is made now, and found by its id and by its name.</summary>
        public ObjectIndexNode<T> Add(AlObject obj)
        {
            var node = new ObjectIndexNode<T>(top, obj, builder,
                control.Code ? RecursionControlModule.FullyRecursive : RecursionControlModule.NoAl, systemFields, control.Properties);
            objects[obj.IdReference] = node;
            objects[obj.NameReference] = node;
            return node;
        }

        /// <summary>Adds the objects of a read file; when the file did not parse, its objects are
        /// also listed as failed.</summary>
        public void Add(ParsedCompilationUnit unit)
        {
            foreach (var obj in unit.Objects)
            {
                Add(obj);
                if (unit.HasErrors) parseFailed.Add(obj.IdReference);
            }
        }

        /// <summary>The objects whose files did not parse.</summary>
        public IReadOnlyList<ObjectReference> ParseFailedObjects => parseFailed;

        public FSharpOption<ObjectIndexNode<T>> Lookup(ObjectReference reference) =>
            objects.TryGetValue(reference, out var node) ? FSharpOption<ObjectIndexNode<T>>.Some(node) : null;

        /// <summary>The node of an object that was added.</summary>
        public ObjectIndexNode<T> Pickup(ObjectReference reference) =>
            objects.TryGetValue(reference, out var node) ? node
                : throw new KeyNotFoundException($"{reference} is not in the index.");
    }
}
