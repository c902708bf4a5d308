/*
 * Maps each kind of snapshot index node to the matching Link case, with one ToLink overload per
 * node type, so callers can turn any index node into a link with the same call. Most overloads
 * pass the node's identifier straight through. The field, annotation and page-control overloads
 * read it through an interface view or the attached annotation, and system fields use their
 * SystemField value instead. Optional secondary identifiers arrive as F# reference options and are
 * converted to the value options that Link expects.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index.Snapshot;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[AutoOpen]
public static class SnapshotNodeExtensions
{
  /// <summary>
  /// Procedure links carry no secondary identifier and the default usage flags, so the link names
  /// only the procedure itself.
  /// </summary>
  public static Link ToLink<T>(this ProcedureIndexNode<T> node) =>
    Link.NewProcedureLink(node.Identifier, FSharpValueOption<Identifier>.ValueNone, default(CodeUsageFlags));

  public static Link ToLink<T>(this EventIndexNode<T> node) => Link.NewEventLink(node.Identifier);

  public static Link ToLink<T>(this ParameterIndexNode<T> node) => Link.NewParameterLink(node.Identifier);

  public static Link ToLink<T>(this VariableIndexNode<T> node) => Link.NewVariableLink(node.Identifier);

  /// <summary>
  /// The link is keyed on the annotation's own identifier, reached through the node's Annotation.
  /// </summary>
  public static Link ToLink<T>(this AnnotationIndexNode<T> node)
  {
    Annotation annotation = node.Annotation;
    return Link.NewAnnotationLink(annotation.Identifier);
  }

  /// <summary>
  /// As with procedures, a trigger link gets no secondary identifier and the default usage flags.
  /// </summary>
  public static Link ToLink<T>(this TriggerIndexNode<T> node) =>
    Link.NewTriggerLink(node.Identifier, FSharpValueOption<Identifier>.ValueNone, default(CodeUsageFlags));

  public static Link ToLink<T>(this FieldIndexNode<T> node)
  {
    // The identifier comes from the typed identifier exposed by the
    // ISnapshotNodeWithTypedIdentifier<T> view of the node.
    ISnapshotNodeWithTypedIdentifier<T> typed = node;
    return Link.NewFieldLink(typed.TypedIdentifier.Identifier);
  }

  /// <summary>
  /// System fields are linked by their SystemField value, not by an identifier.
  /// </summary>
  public static Link ToLink<T>(this SystemFieldIndexNode<T> node) =>
    Link.NewSystemFieldLink(node.SystemField);

  public static Link ToLink<T>(this FieldModificationIndexNode<T> node) =>
    Link.NewFieldModificationLink(node.Identifier);

  public static Link ToLink<T>(this FieldGroupIndexNode<T> node) =>
    Link.NewFieldGroupLink(node.Identifier);

  public static Link ToLink<T>(this FieldGroupModificationIndexNode<T> node) =>
    Link.NewFieldGroupModificationLink(node.Identifier);

  public static Link ToLink<T>(this PropertyIndexNode<T> node, FSharpOption<Identifier> secondaryIdOpt)
  {
    // An F# None option is null at runtime, so null maps to ValueNone and any other value to
    // ValueSome of its contents; for example, Some x gives ValueSome x.
    FSharpValueOption<Identifier> secondaryId = secondaryIdOpt != null
      ? FSharpValueOption<Identifier>.NewValueSome(secondaryIdOpt.Value)
      : FSharpValueOption<Identifier>.ValueNone;
    return Link.NewPropertyLink(node.Identifier, secondaryId);
  }

  public static Link ToLink<T>(this KeyIndexNode<T> node) => Link.NewKeyLink(node.Identifier);

  /// <summary>
  /// Report column links are always built here without a secondary identifier.
  /// </summary>
  public static Link ToLink<T>(this ReportColumnIndexNode<T> node) =>
    Link.NewReportColumnLink(node.Identifier, FSharpValueOption<Identifier>.ValueNone);

  public static Link ToLink<T>(this ReportDataItemIndexNode<T> node) =>
    Link.NewReportDataItemLink(node.Identifier);

  public static Link ToLink<T>(this ReportLayoutIndexNode<T> node) =>
    Link.NewReportLayoutLink(node.Identifier);

  public static Link ToLink<T>(this ReportLabelIndexNode<T> node) => Link.NewReportLabelLink(node.Identifier);

  public static Link ToLink<T>(this QueryDataItemIndexNode<T> node) => Link.NewQueryDataItemLink(node.Identifier);

  public static Link ToLink<T>(this QueryColumnIndexNode<T> node) => Link.NewQueryColumnLink(node.Identifier);

  public static Link ToLink<T>(this QueryFilterIndexNode<T> node) => Link.NewQueryFilterLink(node.Identifier);

  public static Link ToLink<T>(this XmlPortTableElementIndexNode<T> node) =>
    Link.NewXmlPortTableElementLink(node.Identifier);

  public static Link ToLink<T>(this XmlPortFieldAttributeIndexNode<T> node) =>
    Link.NewXmlPortFieldAttributeLink(node.Identifier);

  public static Link ToLink<T>(this XmlPortTextAttributeIndexNode<T> node) =>
    Link.NewXmlPortTextAttributeLink(node.Identifier);

  public static Link ToLink<T>(this XmlPortFieldElementIndexNode<T> node) =>
    Link.NewXmlPortFieldElementLink(node.Identifier);

  public static Link ToLink<T>(this XmlPortTextElementIndexNode<T> node) =>
    Link.NewXmlPortTextElementLink(node.Identifier);

  /// <summary>Builds a <c>PageControl</c> link from the index node, with the optional
  /// inner identifier <c>innerIdentier</c>.</summary>
  public static Link ToLink<T>(this PageControlIndexNode<T> node, FSharpOption<Identifier> innerIdentier)
  {
    // The identifier is read through the IDeclarationIndexNode<T> view of the node.
    IDeclarationIndexNode<T> declaration = node;
    // This uses the same null-to-ValueNone conversion as the property overload.
    FSharpValueOption<Identifier> inner = innerIdentier != null
      ? FSharpValueOption<Identifier>.NewValueSome(innerIdentier.Value)
      : FSharpValueOption<Identifier>.ValueNone;
    return Link.NewPageControlLink(declaration.Identifier, inner);
  }
}
