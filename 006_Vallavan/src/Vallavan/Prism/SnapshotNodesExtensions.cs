/*
 * Maps each kind of snapshot index node to the matching DeclarationReference case, so callers get
 * one declaration handle type whatever the node kind. Most mappers only wrap the node's
 * identifier. The page-control, report data item, XML port table element, query and return mappers
 * also resolve types or related objects through the NodePath and WorkspaceSymbolIndex passed in.
 * The internal helpers at the end check whether a referenced table is temporary in the symbol
 * index, and scan property lists for a UseTemporary value.
 */
namespace Vallavan.Prism;

using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

[CompilationMapping(SourceConstructFlags.Module)]
[AutoOpen]
public static partial class SnapshotNodesExtensions
{
    /// <summary>
    /// The field reference is built from a value produced by the snapshot-side helper, not from the
    /// Identifier property that the other field-like mappers read.
    /// </summary>
    public static DeclarationReference FieldDeclarationReference<c>(FieldIndexNode<c> a)
    {
        return DeclarationReference.NewFieldDeclarationReference(Vallavan.Index.Snapshot.SnapshotNodesExtensions.__n315755d4b350f5cc8c7e1a97<c>(a));
    }

    public static DeclarationReference FieldModificationDeclarationReference<c>(FieldModificationIndexNode<c> a)
    {
        // The cast to AbstractDeclarationIndexNode gives access to its Identifier; the mappers
        // below repeat this pattern.
        return DeclarationReference.NewFieldModificationDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference FieldGroupModificationDeclarationReference<c>(FieldGroupModificationIndexNode<c> a)
    {
        return DeclarationReference.NewFieldGroupModificationDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference SystemFieldDeclarationReference<c>(SystemFieldIndexNode<c> a)
    {
        // System fields are keyed by their SystemField value rather than by an identifier.
        return DeclarationReference.NewSystemFieldDeclarationReference(a.SystemField);
    }

    public static DeclarationReference EnumValueDeclarationReference<c>(EnumValueIndexNode<c> a)
    {
        return DeclarationReference.NewEnumValueDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference DotNetTypeDeclarationReference<c>(DotNetTypeIndexNode<c> a)
    {
        // Alias and TryReferenceIdentifier are carried over unchanged, so the reference holds the
        // same three values as the node.
        return DeclarationReference.NewDotNetTypeDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier, a.Alias, a.TryReferenceIdentifier);
    }

    public static DeclarationReference ProcedureDeclarationReference<c>(ProcedureIndexNode<c> a)
    {
        // Procedures are referenced by their whole Header rather than by a bare identifier.
        return DeclarationReference.NewProcedureDeclarationReference(a.Header);
    }

    /// <summary>
    /// Builds a page-control reference whose content is the qualified form of the control's content
    /// object. Content is None when the control has no content object or when nodePath cannot
    /// qualify it against index.
    /// </summary>
    public static DeclarationReference AbstractPageControlDeclarationReference<c>(AbstractPageControlIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex index)
    {
        Identifier identifier = ((IDeclarationIndexNode<c>)@this).Identifier;
        // null is the F# None value here. It stays None unless the content object exists and
        // qualification succeeds.
        FSharpOption<QualifiedObjectReference> content = null;
        FSharpOption<ObjectReference> contentObject = @this.TryGetContentObject;
        if (contentObject != null)
        {
            // TryFindQualified returns a value option, so a found result is rewrapped as the
            // reference-type FSharpOption that PageControlNode takes.
            FSharpValueOption<QualifiedObjectReference> qualified = nodePath.TryFindQualified(contentObject.Value, index);
            if (qualified.IsSome)
            {
                content = FSharpOption<QualifiedObjectReference>.Some(qualified.Item);
            }
        }

        return DeclarationReference.NewPageControlDeclarationReference(new PageControlNode(identifier, content));
    }

    public static DeclarationReference PageControlDeclarationReference<c>(PageControlIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex index)
    {
        // Casts to the abstract page-control node and reuses its mapping, so both overloads
        // resolve content the same way.
        FSharpValueOption<AbstractPageControlIndexNode<c>> abstractNode = @this.TryCastAs<AbstractPageControlIndexNode<c>>();
        return AbstractPageControlDeclarationReference<c>(abstractNode.Value, nodePath, index);
    }

    public static DeclarationReference AbstractPageActionDeclarationReference<c>(AbstractPageActionIndexNode<c> a)
    {
        // Abstract and concrete page actions map to the same PageActionDeclarationReference case.
        return DeclarationReference.NewPageActionDeclarationReference(((IDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference PageActionDeclarationReference<c>(PageActionIndexNode<c> a)
    {
        return DeclarationReference.NewPageActionDeclarationReference(((IDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference PageViewDeclarationReference<c>(PageViewIndexNode<c> a)
    {
        return DeclarationReference.NewPageViewDeclarationReference(((IDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference AnalysisViewDeclarationReference<c>(AnalysisViewIndexNode<c> a)
    {
        return DeclarationReference.NewAnalysisViewDeclarationReference(((IDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference ReportDataItemDeclarationReference<c>(ReportDataItemIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex symbols)
    {
        TypeDefinition typeDefinition;
        // The record is typed as temporary when either check is true. Because || short-circuits,
        // the second check is skipped when the symbol index already marks the table temporary.
        if (IsReportDataItemTableTemporary<c>(@this, symbols, nodePath, null) || ReportDataItemUsesTemporary<c>(@this, null))
        {
            // No source text backs this built type, so it gets an empty commaPositions array.
            typeDefinition = TypeDefinition.NewTypeTemporaryRecord(reference: @this.ObjectReference.Reference, commaPositions: ImmutableArray<Position>.Empty);
        }
        else
        {
            typeDefinition = TypeDefinition.NewTypeRecord(reference: @this.ObjectReference.Reference, commaPositions: ImmutableArray<Position>.Empty);
        }

        // The data item's identifier is paired with the chosen record type, so later lookups know
        // the record's table and whether it is temporary.
        return DeclarationReference.NewReportDataItemDeclarationReference(typedIdentifier: new TypedIdentifier(identifier: ((AbstractDeclarationIndexNode<c>)@this).Identifier, typeDefinition: typeDefinition));
    }

    public static DeclarationReference ReportColumnDeclarationReference<c>(ReportColumnIndexNode<c> a)
    {
        return DeclarationReference.NewReportColumnDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference QueryDataItemDeclarationReference<c>(QueryDataItemIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex symbols)
    {
        // Unlike report data items, the type comes from nodePath.TypeDefinition, which resolves
        // the data item's object reference relative to the current object symbol; there is no
        // temporary check here.
        return DeclarationReference.NewQueryDataItemDeclarationReference(typedIdentifier:  new TypedIdentifier(identifier:  ((AbstractDeclarationIndexNode<c>)@this).Identifier, typeDefinition:  nodePath.TypeDefinition(obj:  @this.ObjectReference, symbol:  nodePath.ObjectSymbol, symbols:  symbols)));
    }

    public static DeclarationReference QueryColumnDeclarationReference<c>(QueryColumnIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex _symbols)
    {
        // Packs the column's data item table, source field and optional method together with the
        // owning object symbol.
        return DeclarationReference.NewQueryColumnDeclarationReference(identifier:  ((AbstractDeclarationIndexNode<c>)@this).Identifier, element:  @this.DataItemTable, objectSymbol:  nodePath.ObjectSymbol, column:  @this.Field, expression:  @this.TryMethod);
    }

    public static DeclarationReference QueryFilterDeclarationReference<c>(QueryFilterIndexNode<c> a)
    {
        return DeclarationReference.NewQueryFilterDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference XmlPortTableElementDeclarationReference<c>(XmlPortTableElementIndexNode<c> @this, NodePath nodePath, WorkspaceSymbolIndex symbols)
    {
        TypeDefinition typeDefinition;
        // The same temporary decision as for report data items, applied to the element's Table
        // reference.
        if (IsXmlPortTableTemporary<c>(@this, symbols, nodePath, null) || XmlPortTableUsesTemporary<c>(@this, null))
        {
            typeDefinition = TypeDefinition.NewTypeTemporaryRecord(reference: @this.Table.Reference, commaPositions: ImmutableArray<Position>.Empty);
        }
        else
        {
            typeDefinition = TypeDefinition.NewTypeRecord(reference: @this.Table.Reference, commaPositions: ImmutableArray<Position>.Empty);
        }

        return DeclarationReference.NewXmlPortTableElementDeclarationReference(typedIdentifier: new TypedIdentifier(identifier: ((AbstractDeclarationIndexNode<c>)@this).Identifier, typeDefinition: typeDefinition));
    }

    public static DeclarationReference XmlPortTextElementDeclarationReference<c>(XmlPortTextElementIndexNode<c> a)
    {
        return DeclarationReference.NewXmlPortTextElementDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference XmlPortTextAttributeDeclarationReference<c>(XmlPortTextAttributeIndexNode<c> a)
    {
        return DeclarationReference.NewXmlPortTextAttributeDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference KeyDeclarationReference<c>(KeyIndexNode<c> a)
    {
        return DeclarationReference.NewKeyDeclarationReference(((AbstractDeclarationIndexNode<c>)a).Identifier);
    }

    public static DeclarationReference VariableDeclarationReference<c>(VariableIndexNode<c> a)
    {
        // Variables carry their VariableScope next to the value from the snapshot-side helper.
        return DeclarationReference.NewVariableDeclarationReference(Vallavan.Index.Snapshot.SnapshotNodesExtensions.__n4bcf2d1b68644612e1b4f9ab<c>(a), a.VariableScope);
    }

    public static DeclarationReference ParameterDeclarationReference<c>(ParameterIndexNode<c> a)
    {
        // Parameters carry their Evaluation next to the value from the snapshot-side helper.
        return DeclarationReference.NewParameterDeclarationReference(Vallavan.Index.Snapshot.SnapshotNodesExtensions.__nf5ce62ae8cb7766f83374655<c>(a), a.Evaluation);
    }

    /// <summary>
    /// Returns None (null) when the return value is unnamed. Otherwise the name is paired with the
    /// declared type and tagged as a procedure return.
    /// </summary>
    public static FSharpOption<DeclarationReference> TryReturnDeclarationReference<c>(ReturnTypeIndexNode<c> a)
    {
        FSharpOption<Identifier> identifier = a.TryIdentifier;
        if (identifier == null)
        {
            return null;
        }

        // a.TypeDefinition is a wrapper; its inner TypeDefinition is what goes into the typed
        // identifier.
        return FSharpOption<DeclarationReference>.Some(DeclarationReference.NewReturnDeclarationReference(typedIdentifier: new TypedIdentifier(identifier: identifier.Value, typeDefinition: a.TypeDefinition.TypeDefinition), kind: ReturnKind.Procedure));
    }

    /// <summary>
    /// Looks up the data item's table in the symbol index relative to nodePath's object symbol. A
    /// reference that does not resolve counts as not temporary.
    /// </summary>
    internal static bool IsReportDataItemTableTemporary<c>(ReportDataItemIndexNode<c> @this, WorkspaceSymbolIndex symbols, NodePath nodePath, Unit unitVar0)
    {
        FSharpValueOption<int> objectSymbol = symbols.TryObjectSymbol(nodePath.ObjectSymbol, @this.ObjectReference);
        if (objectSymbol.IsSome)
        {
            return symbols.Object(objectSymbol.Item).IsTableTypeTemporary;
        }

        return false;
    }

    /// <summary>
    /// Walks the F# list from the head and returns the first non-None result of reading the
    /// "UseTemporary" property from each node. An empty list, or a list with no match, yields None.
    /// For example, with per-node results [None; Some false; Some true] it returns Some false and
    /// never reads the third node.
    /// </summary>
    internal static FSharpOption<bool> TryReportDataItemUseTemporary<c>(FSharpList<PropertyIndexNode<c>> list)
    {
        // A non-null TailOrNull means the current cell holds an element. The empty list's tail is
        // null, which ends the loop.
        while (list.TailOrNull != null)
        {
            FSharpOption<bool> value = Vallavan.Syntax.Extensions.__ndb21862ecd1aa51d11e9cf4a(list.HeadOrDefault.Node, "UseTemporary");
            if (value != null)
            {
                return value;
            }

            list = list.TailOrNull;
        }

        return null;
    }

    /// <summary>
    /// The same symbol-index lookup as the report variant, using the element's Table reference.
    /// </summary>
    internal static bool IsXmlPortTableTemporary<c>(XmlPortTableElementIndexNode<c> @this, WorkspaceSymbolIndex symbols, NodePath nodePath, Unit unitVar0)
    {
        FSharpValueOption<int> objectSymbol = symbols.TryObjectSymbol(nodePath.ObjectSymbol, @this.Table);
        if (objectSymbol.IsSome)
        {
            return symbols.Object(objectSymbol.Item).IsTableTypeTemporary;
        }

        return false;
    }

    /// <summary>
    /// The same first-match scan as TryReportDataItemUseTemporary, run over XML port table element
    /// properties.
    /// </summary>
    internal static FSharpOption<bool> TryXmlPortTableUseTemporary<c>(FSharpList<PropertyIndexNode<c>> list)
    {
        while (list.TailOrNull != null)
        {
            FSharpOption<bool> value = Vallavan.Syntax.Extensions.__ndb21862ecd1aa51d11e9cf4a(list.HeadOrDefault.Node, "UseTemporary");
            if (value != null)
            {
                return value;
            }

            list = list.TailOrNull;
        }

        return null;
    }
}
