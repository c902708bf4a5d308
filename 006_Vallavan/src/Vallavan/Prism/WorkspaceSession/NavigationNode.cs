/*
 * Gives each navigable element in a workspace an identity: a NavigationNodeKey (a kind plus a
 * name) paired with an optional integer offset. Factory methods build nodes from AL objects, from
 * an object type with a caller-given number, from identifiers, or from NodePath steps, where
 * OfNodePath picks the kind and the identifier for each step case. LocalLink turns a node back
 * into a Link by passing its name and offset to StoredLinkIdentifiers.identifier. Equality,
 * hashing and ordering all use the key and then the offset, so two nodes with the same kind and
 * name but different offsets are distinct and sort next to each other.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

using Vallavan.Syntax;
using Vallavan.Semantics;

#nullable enable
namespace Vallavan.Prism.WorkspaceSession
{
    /// <summary>
    /// Uniquely identifies a node in the workspace.
    /// Where possible a node key is also deterministic across sessions (modulo codeunit- and
    /// file-names), which enables easier serialization and access via offline indices.
    /// </summary>
    [Serializable]
    public readonly partial struct NavigationNode : IEquatable<NavigationNode>, IStructuralEquatable, IComparable<NavigationNode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Kind and name of the node; CompareTo orders by this field before looking at the offset.
        /// </summary>
        internal readonly NavigationNodeKey nodeKey;
        /// <summary>
        /// ValueNone means the node has no position, and LocalLink then yields no link. The
        /// factories fill it differently: 0 for OfAlObject, the caller's number for New, and the
        /// identifier's start index for OfIdentifier.
        /// </summary>
        internal readonly FSharpValueOption<int> offset;

        public NavigationNodeKey NodeKey => nodeKey;

        public FSharpValueOption<int> Offset => offset;

        /// <summary>
        /// Takes any key and offset without checks, so callers may build nodes whose offset is
        /// ValueNone.
        /// </summary>
        public NavigationNode(NavigationNodeKey nodeKey, FSharpValueOption<int> offset)
        {
            this.nodeKey = nodeKey;
            this.offset = offset;
        }

        /// <summary>
        /// Forwards to the key, so the name takes part in equality and ordering through nodeKey.
        /// </summary>
        public string Name => NodeKey.Name;

        /// <summary>Creates a 'workspace index' node given an AL object.</summary>
        public static NavigationNode OfAlObject(AlObject alObject) =>
            new NavigationNode(
                new NavigationNodeKey(NavigationNodeType.OfObjectType(alObject.Type()), alObject.Name()),
                FSharpValueOption<int>.NewValueSome(0));

        /// <summary>
        /// The int argument becomes the offset as given; for example New(type, "Customer", 18)
        /// yields offset ValueSome 18 under a key built from the object type's kind.
        /// </summary>
        public static NavigationNode New(ObjectType objectType, string name, int key) =>
            new NavigationNode(
                new NavigationNodeKey(NavigationNodeType.OfObjectType(objectType), name),
                FSharpValueOption<int>.NewValueSome(key));

        /// <summary>
        /// The offset is the identifier's start index: an identifier "Amount" starting at index 120
        /// with kind Field gives key (Field, "Amount") and offset ValueSome 120. Two declarations
        /// with the same name at different indices therefore give unequal nodes.
        /// </summary>
        public static NavigationNode OfIdentifier(Identifier identifier, NavigationNodeType kind) =>
            new NavigationNode(
                new NavigationNodeKey(kind, identifier.Name),
                FSharpValueOption<int>.NewValueSome(identifier.Position.StartIndex));

        /// <summary>
        /// Shorthand overloads that wrap a value in ValueSome, keeping the switch arms below on one
        /// line each.
        /// </summary>
        private static FSharpValueOption<NavigationNode> Some(NavigationNode node) =>
            FSharpValueOption<NavigationNode>.NewValueSome(node);

        private static FSharpValueOption<Link> Some(Link link) =>
            FSharpValueOption<Link>.NewValueSome(link);

        // A declaration step's node, named and placed by the identifier it declares; ValueNone when
        // the step declares none.
        private static FSharpValueOption<NavigationNode> OfDeclaration(NodePath nodePath, NavigationNodeType kind)
        {
            // A null result stands for "no declared identifier"; only a non-null value is
            // unwrapped with .Value.
            var identifier = nodePath.TryDeclarationIdentifier;
            return identifier == null ? FSharpValueOption<NavigationNode>.ValueNone : Some(OfIdentifier(identifier.Value, kind));
        }

        /// <summary>
        /// Maps one path step to its node, or ValueNone when the step has no name to key on. Steps
        /// that go through OfDeclaration can also yield ValueNone when they carry no declared
        /// identifier.
        /// </summary>
        public static FSharpValueOption<NavigationNode> OfNodePath(NodePath nodePath)
        {
            switch (nodePath)
            {
                case NodePath.ObjectStep alObject:
                    return Some(OfAlObject(alObject.Item.Node));
                case NodePath.VariableStep variable:
                    return Some(OfIdentifier(variable.Item.Node.TypedIdentifier.Identifier, NavigationNodeType.Variable));
                case NodePath.ParameterStep parameter:
                    return OfDeclaration(nodePath, NavigationNodeType.Parameter);
                case NodePath.ProcedureStep procedure:
                    return OfDeclaration(nodePath, NavigationNodeType.Procedure);
                case NodePath.EventStep @event:
                    return OfDeclaration(nodePath, NavigationNodeType.Event);
                case NodePath.TriggerStep trigger:
                    return Some(OfIdentifier(trigger.Item.Node.Identifier, NavigationNodeType.Trigger));
                case NodePath.FieldStep field:
                    {
                        // The field node is a tuple, and its third element is the identifier used
                        // for both the name and the offset.
                        var identifier = field.Item.Node.Item3;
                        return Some(OfIdentifier(identifier, NavigationNodeType.Field));
                    }
                // Field-name steps never produce a node.
                case NodePath.FieldNameStep _:
                    return FSharpValueOption<NavigationNode>.ValueNone;
                case NodePath.FieldModificationStep modification:
                    return Some(OfIdentifier(modification.Item.Node, NavigationNodeType.FieldModification));
                case NodePath.KeyStep key:
                    return OfDeclaration(nodePath, NavigationNodeType.Key);
                case NodePath.FieldGroupStep fieldGroup:
                    return OfDeclaration(nodePath, NavigationNodeType.FieldGroup);
                case NodePath.FieldGroupModificationStep fieldModification:
                    return Some(OfIdentifier(fieldModification.Item.Node, NavigationNodeType.FieldGroupModification));
                // Every property step case below uses the same Property kind, so property nodes of
                // different step cases with the same name and start index compare equal.
                case NodePath.LinkPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.ExpressionPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.PageFieldReferencePropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.OrderByPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.ViewPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.FieldListPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.PropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.CalcFormulaPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.EnumLiteralPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.OptionLiteralPropertyStep prop:
                    return Some(OfIdentifier(prop.Item.Node.Property(), NavigationNodeType.Property));
                case NodePath.RequestPageStep requestPage:
                    // The request page node holds a name plus a list of positions, so an
                    // Identifier is assembled from the name and the first position. When the list
                    // is empty, Position.Zero is used and the offset is whatever start index that
                    // position carries.
                    return Some(OfIdentifier(new Identifier(requestPage.Item.Node, requestPage.Item.Positions.IsEmpty ? Position.Zero : requestPage.Item.Positions[0]), NavigationNodeType.RequestPage));
                case NodePath.ReportDataItemStep dataItem:
                    return Some(OfIdentifier(dataItem.Item.Node, NavigationNodeType.ReportDataItem));
                case NodePath.ReportColumnStep column:
                    return Some(OfIdentifier(column.Item.Node, NavigationNodeType.ReportColumn));
                case NodePath.ReportLayoutStep layout:
                    return Some(OfIdentifier(layout.Item.Node, NavigationNodeType.ReportLayout));
                case NodePath.ReportLabelStep label:
                    return Some(OfIdentifier(label.Item.Node, NavigationNodeType.ReportLabel));
                case NodePath.ReportAddColumnsStep addColumns:
                    return Some(OfIdentifier(addColumns.Item.Node, NavigationNodeType.ReportAddColumns));
                case NodePath.ReportAddDataItemsStep addDataItems:
                    // Added data items are keyed by their anchor identifier, not by the data items
                    // they add.
                    return Some(OfIdentifier(addDataItems.Item.Node.Anchor, NavigationNodeType.ReportAddDataItems));
                case NodePath.ReportModifyElementStep modifyElement:
                    return Some(OfIdentifier(modifyElement.Item.Node, NavigationNodeType.ReportModifyElement));
                case NodePath.QueryDataItemStep queryDataItem:
                    return Some(OfIdentifier(queryDataItem.Item.Node, NavigationNodeType.QueryDataItem));
                case NodePath.QueryColumnStep queryColumn:
                    // Query columns use their Name identifier.
                    return Some(OfIdentifier(queryColumn.Item.Node.Name, NavigationNodeType.QueryColumn));

                case NodePath.QueryFilterStep queryFilter:
                    return Some(OfIdentifier(queryFilter.Item.Node, NavigationNodeType.QueryFilter));

                case NodePath.XmlPortTableElementStep tableElement:
                    return Some(OfIdentifier(tableElement.Item.Node, NavigationNodeType.XmlPortTableElement));

                case NodePath.XmlPortTextElementStep textElement:
                    return Some(OfIdentifier(textElement.Item.Node, NavigationNodeType.XmlPortTextElement));
                case NodePath.XmlPortTextAttributeStep textAttribute:
                    return Some(OfIdentifier(textAttribute.Item.Node, NavigationNodeType.XmlPortTextAttribute));
                case NodePath.XmlPortFieldElementStep fieldElement:
                    return Some(OfIdentifier(fieldElement.Item.Node, NavigationNodeType.XmlPortFieldElement));
                case NodePath.XmlPortFieldAttributeStep fieldAttribute:
                    return Some(OfIdentifier(fieldAttribute.Item.Node, NavigationNodeType.XmlPortFieldAttribute));

                case NodePath.PageControlStep control:
                    // Page controls, actions, action references and change steps each key on a
                    // named part of the node (Control, Action, ActionReference, Change) rather
                    // than on the node itself.
                    return Some(OfIdentifier(control.Item.Node.Control, NavigationNodeType.PageControl));
                case NodePath.PageControlAreaStep area:
                    return Some(OfIdentifier(area.Item.Node, NavigationNodeType.PageControlArea));
                case NodePath.PageControlChangeStep change:
                    return Some(OfIdentifier(change.Item.Node.Change, NavigationNodeType.PageControlChange));
                case NodePath.PageActionStep action:
                    return Some(OfIdentifier(action.Item.Node.Action, NavigationNodeType.PageAction));
                case NodePath.PageActionRefStep actionRef:
                    return Some(OfIdentifier(actionRef.Item.Node.ActionReference, NavigationNodeType.PageActionRef));
                case NodePath.PageActionAreaStep area:
                    return Some(OfIdentifier(area.Item.Node, NavigationNodeType.PageActionArea));
                case NodePath.PageActionChangeStep change:
                    return Some(OfIdentifier(change.Item.Node.Change, NavigationNodeType.PageActionChange));
                case NodePath.PageViewStep view:
                    return Some(OfIdentifier(view.Item.Node, NavigationNodeType.PageView));
                case NodePath.PageViewChangeStep change:
                    // View change steps key on LinkId.
                    return Some(OfIdentifier(change.Item.Node.LinkId, NavigationNodeType.PageViewChange));
                case NodePath.AnalysisViewStep view:
                    return Some(OfIdentifier(view.Item.Node, NavigationNodeType.AnalysisView));
                case NodePath.AnalysisViewChangeStep change:
                    return Some(OfIdentifier(change.Item.Node.LinkId, NavigationNodeType.AnalysisViewChange));

                case NodePath.EnumValueStep enumValue:
                    return OfDeclaration(nodePath, NavigationNodeType.EnumValue);
                case NodePath.DotNetAssemblyStep dotNetAssembly:
                    return Some(OfIdentifier(dotNetAssembly.Item.Node, NavigationNodeType.DotNetAssembly));
                case NodePath.DotNetTypeStep dotNetType:
                    {
                        // An alias, when present, replaces the type's own identifier, so both the
                        // node's name and its offset come from the alias.
                        var alias = dotNetType.Item.Node.Alias;
                        var identifier = alias != null ? alias.Value : dotNetType.Item.Node.Identifier;
                        return Some(OfIdentifier(identifier, NavigationNodeType.DotNetType));
                    }
                // Step cases not listed above produce no node.
                default:
                    return FSharpValueOption<NavigationNode>.ValueNone;
            }
        }

        /// <summary>
        /// Works in the opposite direction from OfNodePath: it rebuilds a Link from the kind tag,
        /// passing the name and the offset to StoredLinkIdentifiers.identifier. A node without an
        /// offset never yields a link.
        /// </summary>
        public FSharpValueOption<Link> LocalLink
        {
            get
            {
                // The name is read before the offset check, but it is only used once an offset
                // exists.
                string name = NodeKey.Name;
                if (Offset.IsNone)
                {
                    return FSharpValueOption<Link>.ValueNone;
                }
                // The offset is held in a local named line and passed unchanged as the second
                // argument to every identifier built below.
                int line = Offset.Value;
                switch (NodeKey.Type.Tag)
                {
                    case NavigationNodeType.Tags.Variable:          return Some(Link.NewVariableLink      (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.Parameter:         return Some(Link.NewParameterLink     (StoredLinkIdentifiers.identifier(name, line)));
                    // Procedure and Trigger links get an empty second identifier and
                    // CodeUsageFlags.ReferenceBit. Property, ReportColumn, PageControl and
                    // DotNetType links get only the empty second identifier.
                    case NavigationNodeType.Tags.Procedure:         return Some(Link.NewProcedureLink     (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.ReferenceBit));
                    case NavigationNodeType.Tags.Event:             return Some(Link.NewEventLink         (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.Trigger:           return Some(Link.NewTriggerLink       (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.ReferenceBit));
                    case NavigationNodeType.Tags.Field:             return Some(Link.NewFieldLink         (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.FieldModification: return Some(Link.NewFieldModificationLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.Key:               return Some(Link.NewKeyLink           (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.FieldGroup:        return Some(Link.NewFieldGroupLink    (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.FieldGroupModification: return Some(Link.NewFieldGroupModificationLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.Property:          return Some(Link.NewPropertyLink       (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone));
                    case NavigationNodeType.Tags.RequestPage:       return Some(Link.NewRequestPageLink   (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.ReportDataItem:    return Some(Link.NewReportDataItemLink(StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.ReportColumn:      return Some(Link.NewReportColumnLink  (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone));
                    case NavigationNodeType.Tags.ReportLayout:      return Some(Link.NewReportLayoutLink  (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.ReportLabel:       return Some(Link.NewReportLabelLink  (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.ReportAddColumns:  return Some(Link.NewReportAddColumnsLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.ReportAddDataItems: return Some(Link.NewReportAddDataItemsLink (StoredLinkIdentifiers.identifier(name, line)));
                    // ReportModifyElement nodes map to NewReportModifyDataSetLink.
                    case NavigationNodeType.Tags.ReportModifyElement: return Some(Link.NewReportModifyDataSetLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.QueryDataItem:     return Some(Link.NewQueryDataItemLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.QueryColumn:       return Some(Link.NewQueryColumnLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.QueryFilter:       return Some(Link.NewQueryFilterLink    (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.XmlPortTableElement: return Some(Link.NewXmlPortTableElementLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.XmlPortTextElement: return Some(Link.NewXmlPortTextElementLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.XmlPortTextAttribute: return Some(Link.NewXmlPortTextAttributeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.XmlPortFieldElement: return Some(Link.NewXmlPortFieldElementLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.XmlPortFieldAttribute: return Some(Link.NewXmlPortFieldAttributeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageControl:       return Some(Link.NewPageControlLink (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone));
                    case NavigationNodeType.Tags.PageControlArea:   return Some(Link.NewPageControlAreaLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageControlChange: return Some(Link.NewPageControlChangeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageAction:        return Some(Link.NewPageActionLink (StoredLinkIdentifiers.identifier(name, line)));
                    // PageActionRef nodes map to the same link constructor as PageAction, so their
                    // links do not tell action references from actions.
                    case NavigationNodeType.Tags.PageActionRef:     return Some(Link.NewPageActionLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageActionArea:    return Some(Link.NewPageActionAreaLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageActionChange:  return Some(Link.NewPageActionChangeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageView:          return Some(Link.NewPageViewLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.PageViewChange:    return Some(Link.NewPageViewChangeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.AnalysisView:      return Some(Link.NewAnalysisViewLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.AnalysisViewChange: return Some(Link.NewAnalysisViewChangeLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.EnumValue:         return Some(Link.NewEnumValueLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.DotNetAssembly:    return Some(Link.NewDotNetAssemblyLink (StoredLinkIdentifiers.identifier(name, line)));
                    case NavigationNodeType.Tags.DotNetType:        return Some(Link.NewDotNetTypeLink (StoredLinkIdentifiers.identifier(name, line), FSharpValueOption<Identifier>.ValueNone));

                    // Code lines carry only the offset, and the name is not used.
                    case NavigationNodeType.Tags.CodeLine:          return Some(Link.NewCodeLineLink(line));
                    // Any tag not listed above gets no local link, even when an offset is present.
                    default: return FSharpValueOption<Link>.ValueNone;
                }
            }
        }

        /// <summary>
        /// Delegates to the kind, so whether an object type exists depends only on NodeKey.Type.
        /// </summary>
        public FSharpValueOption<ObjectType> TryObjectType => NodeKey.Type.TryObjectType;

        /// <summary>
        /// Orders by key and then by offset, both through F#'s generic comparer. For example, keys
        /// (Field, "A") at 50 and (Field, "A") at 10 tie on the key, and the offset comparison then
        /// puts offset 10 first.
        /// </summary>
        public int CompareTo(NavigationNode obj)
        {
            IComparer comparer = LanguagePrimitives.GenericComparer;
            int result = nodeKey.CompareTo((object)obj.nodeKey, comparer);
            if (result != 0)
            {
                return result;
            }
            return offset.CompareTo((object)obj.offset, comparer);
        }

        /// <summary>
        /// The unboxing cast throws when obj is not a NavigationNode, including when obj is null.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((NavigationNode)obj);

        /// <summary>
        /// Same ordering as the typed CompareTo, but both the key and the offset are compared with
        /// the supplied comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            var other = (NavigationNode)obj;
            int result = nodeKey.CompareTo((object)other.nodeKey, comp);
            if (result != 0)
            {
                return result;
            }
            return offset.CompareTo((object)other.offset, comp);
        }

        /// <summary>
        /// Mixes the offset hash and then the key hash with the golden-ratio constant and shift
        /// terms. Inside unchecked, overflow wraps instead of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            unchecked
            {
                const int golden = (int)0x9E3779B9;
                int hash = 0;
                // Since hash starts at 0, this step is just golden plus the offset's hash.
                hash = golden + (offset.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                // Folds the key hash into the previous value, scrambled by the shifts, so swapping
                // the two hashes generally gives a different result.
                hash = golden + (nodeKey.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        /// <summary>
        /// Uses F# generic equality as the comparer for both parts.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Both parts must be equal under the given comparer; the key is checked first and the
        /// offset only if the keys match.
        /// </summary>
        public bool Equals(NavigationNode obj, IEqualityComparer comp) =>
            nodeKey.Equals(obj.nodeKey, comp) && offset.Equals((object)obj.offset, comp);

        /// <summary>
        /// Returns false for null and for any object that is not a NavigationNode.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is NavigationNode other && Equals(other, comp);

        /// <summary>
        /// Plain IEquatable equality on both fields, without the structural comparer.
        /// </summary>
        public bool Equals(NavigationNode obj) =>
            nodeKey.Equals(obj.nodeKey) && offset.Equals(obj.offset);

        /// <summary>
        /// Returns false for null or for another type, otherwise it defers to the typed Equals.
        /// </summary>
        public override bool Equals(object? obj) =>
            obj is NavigationNode other && Equals(other);
    }
}
