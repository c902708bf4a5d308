/*
 * Supplies static helpers for the table-relations explorer view model. Graph nodes can be folded
 * from a table extension onto their base table, and moved into the owner's included sets and
 * collections, reusing a view model the owner already holds when it has one. Field properties and
 * XmlPort children are scanned for table-relation targets and turned into node-card rows. The
 * caller's set of shown table names decides whether each row's target is marked as navigable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using CommunityToolkit.Mvvm.Messaging;
using Vallavan.Workspace;
using Vallavan.Services;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using Vallavan.Graph;
using Vallavan.Prism.ViewModel;
namespace Vallavan.Prism.ViewModel.TableRelationsGraph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Vallavan.Semantics;
using System.Collections;

internal static class ExploreTableRelations {
  /// <summary>
  /// When extensions are inlined, a symbolic node whose object is a table extension is replaced by
  /// its base object's symbol. If no base symbol is found, or the node is syntactic or any other
  /// object type, the node is returned unchanged.
  /// </summary>
  internal static ObjectGraphNode normalizeNode (bool inlineExtensions,WorkspaceSymbolIndex symbols,ObjectGraphNode n) {
    if (!inlineExtensions) { return n; }
    if (n is ObjectGraphNode.Symbolic symbolic) {
      int symbol = symbolic.Item;
      if (symbols.Object(symbol).ObjectType == ObjectType.TableExtension) {
        FSharpValueOption<int> baseSymbol = symbols.TryBaseObjectSymbol(symbol);
        if (baseSymbol.Tag != 0) { return ObjectGraphNode.NewSymbolic(baseSymbol.Item); }
      }
    }
    return n;
  }
  /// <summary>
  /// Does nothing if the node is already included, so repeated calls are harmless. Otherwise it
  /// removes the node from the excluded set and adds it to the included set before updating the
  /// view-model collections.
  /// </summary>
  internal static void includeNode (ExploreTableRelationsViewModel owner,ObjectGraphNode node) {
    if (owner.includedObjects.Contains(node)) { return; }
    owner.excludedObjects.Remove(node);
    owner.includedObjects.Add(node);
    FSharpOption<GraphObjectReferenceViewModel> existing = owner.TryFindObjectViewModel(node);
    // No view model exists yet, so one is built. Syntactic nodes get a reference with no Guid,
    // built from the node and its index name, while symbolic nodes take the reference the context
    // provides for their symbol.
    if (existing == null) {
      WorkspaceSymbolIndex symbols = owner.context.Symbols;
      FSharpValueOption<string> fullNameOpt = WorkspaceSymbolIndexExtensions.ObjectFullName(symbols,node);
      string fullName = fullNameOpt.Tag == 1 ? fullNameOpt.Item : null;
      ObjectReferenceViewModel reference;
      if (node is ObjectGraphNode.Syntactic) {
        reference = new ObjectReferenceViewModel(owner.context, new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, ((ObjectGraphNode.Syntactic)node).Item), WorkspaceSymbolIndexExtensions.ObjectName(symbols,node), null, null, null);
      } else {
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic)node;
        reference = (ObjectReferenceViewModel)(object)owner.context.GetObjectReference(symbolic.Item);
      }
      owner.includedObjectViewModels.Add(new GraphObjectReferenceViewModel(owner,node,reference));
      return;
    }
    // A view model the owner already holds is moved from the excluded collection to the included
    // one rather than being recreated.
    GraphObjectReferenceViewModel viewModel = existing.Value;
    owner.excludedObjectViewModels.Remove(viewModel);
    owner.includedObjectViewModels.Add(viewModel);
  }
  /// <summary>
  /// Nodes without a symbol (a value-option tag of 0 means none) are Unspecified. Otherwise the
  /// object type's numeric value picks the kind, with two pairs of values sharing Table and
  /// RelatedTable and any unlisted value falling back to Unspecified.
  /// </summary>
  internal static ObjectDependencyKind dependencyKindOf (ExploreTableRelationsViewModel owner,ObjectGraphNode source) {
    FSharpValueOption<int> symbol = source.Symbol;
    if (symbol.Tag == 0) { return ObjectDependencyKind.Unspecified; }
    ObjectType objectType = owner.context.Symbols.Object(symbol.Item).ObjectType;
    switch ((int)objectType) {
      case 3:
      case 4:
        return ObjectDependencyKind.Table;
      case 5:
      case 6:
        return ObjectDependencyKind.RelatedTable;
      case 8:
        return ObjectDependencyKind.Codeunit;
      case 9:
        return ObjectDependencyKind.XmlPort;
      default:
        return ObjectDependencyKind.Unspecified;
    }
  }
  /// <summary>
  /// A missing view model (None is null here) counts as not selected. The unit argument is ignored.
  /// </summary>
  internal static bool isViewModelSelected (FSharpOption<GraphObjectReferenceViewModel> viewModelOpt,Unit unit) {
    if (viewModelOpt == null) { return false; }
    return viewModelOpt.Value.IsSelected;
  }
  /// <summary>
  /// Only a reference whose union tag is 1 yields a name, namely the last identifier of its
  /// qualified name. Every other case gives an empty string.
  /// </summary>
  internal static string referenceName (ObjectReference oref) {
    Reference reference = oref.Reference;
    if (reference.Tag == 1) {
      ImmutableArray<Identifier> identifiers = reference.qname.Identifiers;
      return identifiers[identifiers.Length - 1].Name;
    }
    return "";
  }
  internal static bool isTableShown (HashSet<string> shownTableNames,string name) {
    if (string.IsNullOrEmpty(name)) { return false; }
    return shownTableNames.Contains(name);
  }
  /// <summary>
  /// A null or empty target produces no navigation target. Otherwise the target records the table,
  /// the optional field and whether that table is currently shown.
  /// </summary>
  internal static FSharpOption<NodeCardFactory.FieldNavTarget> navTarget(HashSet<string> shownTableNames,string target,FSharpOption<string> relatedField) {
    if (string.IsNullOrEmpty(target)) { return null; }
    return FSharpOption<NodeCardFactory.FieldNavTarget>.Some(new NodeCardFactory.FieldNavTarget(target,relatedField,isTableShown(shownTableNames,target)));
  }
  /// <summary>
  /// A symbol with no name is shown with the "(extension)" placeholder instead.
  /// </summary>
  internal static string objectNameOrExtension(WorkspaceSymbolIndex symbols,int objSym) {
    string name = symbols.Name(objSym);
    if (name == null) { return "(extension)"; }
    return name;
  }
  /// <summary>
  /// Walks the list and stops at the first relation that has a non-empty condition list. An empty
  /// list returns false.
  /// </summary>
  internal static bool hasConditions (FSharpList<TableRelation> list) {
    while (!list.IsEmpty) {
      if (!list.HeadOrDefault.Conditions.IsEmpty) { return true; }
      list = list.TailOrNull;
    }
    return false;
  }
  /// <summary>
  /// Returns the first TableRelation property that has at least one relation and a non-empty
  /// target. Properties whose target table name is empty are skipped and the search continues.
  /// </summary>
  internal static FSharpOption<Tuple<string,FSharpOption<string>,NodeCardFactory.RelationKind>> tryFirstTableRelation (FSharpList<PropertySymbolNode<SymbolContext>> list) {
    while (!list.IsEmpty) {
      if (list.HeadOrDefault.Node is Vallavan.Syntax.Property.TableRelationProperty tableRelation) {
        FSharpList<TableRelation> relations = tableRelation.Item.Item2;
        if (!relations.IsEmpty) {
          TableRelation first = relations.HeadOrDefault;
          ImmutableArray<Identifier> identifiers = first.RelatedTableField.Identifiers;
          FSharpOption<Tuple<string,FSharpOption<string>>> target;
          // For a qualified target such as [Customer, No.], the second-to-last identifier is the
          // table and the last is the field, giving ("Customer", Some "No."). A single identifier
          // names only the table and leaves the field as None.
          if (identifiers.Length > 1) {
            FSharpValueOption<QualifiedName> qualifier = identifiers.Length > 1
              ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(identifiers.Slice(0, identifiers.Length - 1)))
              : FSharpValueOption<QualifiedName>.ValueNone;
            if (qualifier.Tag != 1) { throw new Exception("No qualifiers available"); }
            ImmutableArray<Identifier> tableIdentifiers = qualifier.Item.Identifiers;
            target = FSharpOption<Tuple<string,FSharpOption<string>>>.Some(new Tuple<string,FSharpOption<string>>(tableIdentifiers[tableIdentifiers.Length - 1].Name, FSharpOption<string>.Some(identifiers[identifiers.Length - 1].Name)));
          } else if (string.IsNullOrEmpty(identifiers[identifiers.Length - 1].Name)) {
            target = null;
          } else {
            target = FSharpOption<Tuple<string,FSharpOption<string>>>.Some(new Tuple<string,FSharpOption<string>>(identifiers[identifiers.Length - 1].Name, null));
          }
          if (target != null) {
            string tableName = target.Value.Item1;
            FSharpOption<string> fieldName = target.Value.Item2;
            NodeCardFactory.RelationKind kind;
            // Several relations or any conditions make the kind conditional, carrying the relation
            // count (for example, 3 relations gives the conditional kind with 3). Otherwise
            // filters on the first relation make it filtered, and anything else is a plain table
            // relation.
            if (relations.Length > 1 || hasConditions(relations)) {
              kind = NodeCardFactory.RelationKind.NewConditionalTableRelation(relations.Length);
            } else if (!first.Filters.IsEmpty) {
              kind = NodeCardFactory.RelationKind.FilteredTableRelation;
            } else {
              kind = NodeCardFactory.RelationKind.TableRelation;
            }
            return FSharpOption<Tuple<string,FSharpOption<string>,NodeCardFactory.RelationKind>>.Some(new Tuple<string,FSharpOption<string>,NodeCardFactory.RelationKind>(tableName,fieldName,kind));
          }
        }
      }
      list = list.TailOrNull;
    }
    return null;
  }
  /// <summary>
  /// Matches field identifiers against the name with ordinal, case-insensitive comparison and
  /// returns the first hit in enumeration order, or None.
  /// </summary>
  internal static FSharpOption<FieldSymbolNode<SymbolContext>> tryFindField(IEnumerable<FieldSymbolNode<SymbolContext>> myFields,string n) {
    return SeqModule.TryFind(FSharpFunc<FieldSymbolNode<SymbolContext>, bool>.FromConverter(field => StringComparer.OrdinalIgnoreCase.Equals(((IDeclarationSymbolNode<SymbolContext>)field).Identifier.Name, n)), myFields);
  }
  /// <summary>
  /// Looks for a TableRelation property whose first relation targets the table called myName. Only
  /// that first relation is examined in each property.
  /// </summary>
  internal static FSharpOption<Tuple<FSharpOption<string>,string>> tryRelationTo (string myName,FieldSymbolNode<SymbolContext> srcField,FSharpList<PropertySymbolNode<SymbolContext>> list) {
    while (!list.IsEmpty) {
      if (list.HeadOrDefault.Node is Vallavan.Syntax.Property.TableRelationProperty tableRelation) {
        FSharpList<TableRelation> relations = tableRelation.Item.Item2;
        if (!relations.IsEmpty) {
          ImmutableArray<Identifier> identifiers = relations.HeadOrDefault.RelatedTableField.Identifiers;
          string tableName;
          FSharpOption<string> fieldName;
          if (identifiers.Length > 1) {
            FSharpValueOption<QualifiedName> qualifier = identifiers.Length > 1
              ? FSharpValueOption<QualifiedName>.NewValueSome(new QualifiedName(identifiers.Slice(0, identifiers.Length - 1)))
              : FSharpValueOption<QualifiedName>.ValueNone;
            if (qualifier.Tag != 1) { throw new Exception("No qualifiers available"); }
            ImmutableArray<Identifier> tableIdentifiers = qualifier.Item.Identifiers;
            tableName = tableIdentifiers[tableIdentifiers.Length - 1].Name;
            fieldName = FSharpOption<string>.Some(identifiers[identifiers.Length - 1].Name);
          } else {
            tableName = identifiers[identifiers.Length - 1].Name;
            fieldName = null;
          }
          // The target table must be non-empty, myName must be non-null, and the two must match
          // ignoring case. The result pairs the related field (None when the target had only a
          // table name) with the source field's name.
          if (!string.IsNullOrEmpty(tableName) && myName != null && StringComparer.OrdinalIgnoreCase.Equals(tableName,myName)) {
            return FSharpOption<Tuple<FSharpOption<string>,string>>.Some(new Tuple<FSharpOption<string>,string>(fieldName,((IDeclarationSymbolNode<SymbolContext>)srcField).Identifier.Name));
          }
        }
      }
      list = list.TailOrNull;
    }
    return null;
  }
  /// <summary>
  /// Recursively appends one row per XmlPort field element and field attribute. Each row targets
  /// table tname with the element or attribute name as the related field.
  /// </summary>
  internal static void addXmlPortRows (HashSet<string> shownTableNames,List<NodeCardFactory.RelatedFieldRow> rows,NodeCardFactory.RowGroup group,string tname,FSharpList<IAbstractXmlPortSymbolNode<SymbolContext>> children) {
    FSharpList<IAbstractXmlPortSymbolNode<SymbolContext>> current = children;
    while (!current.IsEmpty) {
      IAbstractXmlPortSymbolNode<SymbolContext> child = current.HeadOrDefault;
      FSharpOption<XmlPortFieldElementSymbolNode<SymbolContext>> fieldElement = child.FieldElement;
      if (fieldElement != null) {
        XmlPortFieldElementSymbolNode<SymbolContext> element = fieldElement.Value;
        string name = ((AbstractDeclarationSymbolNode<SymbolContext>)element).Identifier.Name;
        rows.Add(new NodeCardFactory.RelatedFieldRow(group,name,tname,navTarget(shownTableNames,tname,FSharpOption<string>.Some(name)),FSharpOption<NodeCardFactory.RelationKind>.Some(NodeCardFactory.RelationKind.XmlPortFieldElement),false));
        // Field elements can nest further XmlPort nodes, so their children are visited right after
        // the element's own row, keeping rows in depth-first order.
        addXmlPortRows(shownTableNames,rows,group,tname,element.Children);
      } else {
        FSharpOption<XmlPortFieldAttributeSymbolNode<SymbolContext>> fieldAttribute = child.FieldAttribute;
        if (fieldAttribute != null) {
          XmlPortFieldAttributeSymbolNode<SymbolContext> attribute = fieldAttribute.Value;
          string name = ((AbstractDeclarationSymbolNode<SymbolContext>)attribute).Identifier.Name;
          rows.Add(new NodeCardFactory.RelatedFieldRow(group,name,tname,navTarget(shownTableNames,tname,FSharpOption<string>.Some(name)),FSharpOption<NodeCardFactory.RelationKind>.Some(NodeCardFactory.RelationKind.XmlPortFieldAttribute),false));
        } else {
          // Text elements add no row of their own, but field nodes nested beneath them are still
          // collected.
          FSharpOption<XmlPortTextElementSymbolNode<SymbolContext>> textElement = child.TextElement;
          if (textElement != null) {
            addXmlPortRows(shownTableNames,rows,group,tname,textElement.Value.Children);
          }
        }
      }
      current = current.TailOrNull;
    }
  }
}
