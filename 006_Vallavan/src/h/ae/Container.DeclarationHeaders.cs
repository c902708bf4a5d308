/*
 * Builds the header lines shown by declaration nodes for query data items, columns and filters,
 * XMLport elements and attributes, table relations and field list properties. Each nested class is
 * an F# function object whose Invoke takes unit and returns the TextBlock of a new
 * TextContentContainer. It starts with a skinned name Run, often carrying a declaration context
 * menu, and may add a separator and a second part. That second part comes from dereferencing the
 * view model's workspace, resolving a declaration through SemanticAnalysis against its symbols,
 * and attaching a Link that honours the context's left-click option.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;
using HeaderElement = Vallavan.Prism.Skin.Header.TextElement;
using MiscElement = Vallavan.Prism.Skin.Misc.TextElement;

namespace h.ae;

internal static partial class Container
{
/** <summary>Header of a query data item: its name, followed by a reference to the object it reads.</summary>*/
[Serializable]
internal sealed partial class QueryDataItemHeader : FSharpFunc<Unit, UIElement>
{
    // The fields of this closure (Vallavan.Prism.Container.QueryDataItemHeaderBuilder holds the
    // same two, without a body).
    public QueryDataItemViewModel @this;
    public FSharpRef<QueryDataItemViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        // The container owns the returned TextBlock; inlines are appended in display order: name,
        // separator, then the object reference.
        var container = new TextContentContainer();
        var nameRun = new Run(LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        // The menu is tied to the data item's global declaration reference, so it targets the data
        // item declaration rather than the object it reads.
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.QueryDataItem, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        // Each inline is centred on the baseline so the text runs line up with the reference
        // element appended at the end; every header below repeats this step.
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        var separator = UIHelper.DeclarationHeaderSeparator();
        inline = separator;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        ObjectContextViewModel context = @this.context;
        WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
        // The object reference is looked up from the context's node path in the workspace symbols.
        DeclarationReference declRef = SemanticAnalysis.ResolveObjectReference(context.nodePath, @this.oref, workspace.Context.Symbols);
        QualifiableObjectReference qualifiable;
        // A resolvable reference is qualified with the module Guid and object of the resolved
        // target; otherwise the raw reference is kept with no module, so an unresolved object
        // still gets a reference view model and is still shown.
        if (declRef.IsResolvable)
        {
            QualifiedObjectReference objectRef = declRef.ObjectRef;
            qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(objectRef.Module), objectRef.Object);
        }
        else
        {
            qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, @this.oref);
        }
        // The workspace returns the object reference view model whose ReferenceUI renders the
        // second half of the header.
        ObjectReferenceViewModel orefVm = workspace.FindOrCreateObjectReference(qualifiable);

        // The local data item link is first globalized by the context, then passed to
        // ShowInBaseObject; the result becomes the navigation target of the reference UI.
        Link link = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewQueryDataItemLink(@this.identifier)));
        // Uses the default reference format and the context's left-click option; the final
        // argument is null, which for an F# option parameter means None.
        container.Append(orefVm.ReferenceUI(FSharpOption<Link>.Some(link), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Default), FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate), null));
        return container.textBlock;
    }
}

/** <summary>Header of a query column: its name and, when present, the source field.</summary>*/
[Serializable]
internal sealed class QueryColumnHeader : FSharpFunc<Unit, UIElement>
{
    public QueryColumnViewModel @this;
    public FSharpRef<QueryColumnViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        // Here the name is read from @this.identifier, not through the reference cell.
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.QueryColumn, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        FSharpOption<Identifier> fieldOpt = @this.fieldOpt;
        // An F# option that is None is null, so a column without a source field renders only its
        // name and no separator.
        if (fieldOpt != null)
        {
            Identifier field = fieldOpt.Value;
            var separator = UIHelper.DeclarationHeaderSeparator();
            inline = separator;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);

            ObjectContextViewModel context = @this.context;
            WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
            // The field is resolved from the column's node path alone, with no table given.
            DeclarationReference fieldDeclRef = SemanticAnalysis.ResolveFieldIdentifier(context.nodePath, field, workspace.Context.Symbols);
            // The link comes from the column's own global declaration reference, so the field run
            // carries the column's link while DecorateRun styles it from the field's resolved
            // reference.
            Link link = DeclarationReferenceLinkExtensions.ToLink(@this.globalDeclRef, workspace.Context.Symbols);
            var fieldRun = new Run(field.Name);
            SkinExtensions.ApplySkin(fieldRun, HeaderElement.Identifier);
            DeclarationReferenceExtensions.DecorateRun(fieldDeclRef, workspace.Context, fieldRun, FSharpOption<Link>.Some(link), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
            inline = fieldRun;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);
        }
        return container.textBlock;
    }
}

/** <summary>Header of a query filter: its name and the filtered field of the data item table.</summary>*/
[Serializable]
internal sealed class QueryFilterHeader : FSharpFunc<Unit, UIElement>
{
    public QueryFilterViewModel @this;
    public FSharpRef<QueryFilterViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.QueryFilter, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        // The separator is added unconditionally, since a filter always names a field.
        var separator = UIHelper.DeclarationHeaderSeparator();
        inline = separator;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        ObjectContextViewModel context = @this.context;
        WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
        // Unlike the column header, the field is resolved within the filter's data item table, so
        // the same name can resolve differently per table.
        DeclarationReference fieldDeclRef = SemanticAnalysis.ResolveTableField(context.nodePath, @this.field, @this.dataItemTable, workspace.Context.Symbols);
        Link link = DeclarationReferenceLinkExtensions.ToLink(@this.globalDeclRef, workspace.Context.Symbols);
        var fieldRun = new Run(@this.field.Name);
        SkinExtensions.ApplySkin(fieldRun, HeaderElement.Identifier);
        // As for columns, the field run links to the filter's own declaration while its styling
        // follows the resolved table field.
        DeclarationReferenceExtensions.DecorateRun(fieldDeclRef, workspace.Context, fieldRun, FSharpOption<Link>.Some(link), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
        inline = fieldRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);
        return container.textBlock;
    }
}

/** <summary>Header of an XMLport table element: its name, followed by a reference to the table.</summary>*/
[Serializable]
internal sealed class XmlPortTableElementHeader : FSharpFunc<Unit, UIElement>
{
    public XmlPortTableElementViewModel @this;
    public FSharpRef<XmlPortTableElementViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        // Follows the same steps as the query data item header, with an XMLport table element
        // label and link.
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.XmlPortTableElement, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        var separator = UIHelper.DeclarationHeaderSeparator();
        inline = separator;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        ObjectContextViewModel context = @this.context;
        WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
        DeclarationReference declRef = SemanticAnalysis.ResolveObjectReference(context.nodePath, @this.oref, workspace.Context.Symbols);
        QualifiableObjectReference qualifiable;
        // Same qualification rule: resolved references carry their module Guid, unresolved ones
        // keep the raw reference with no module.
        if (declRef.IsResolvable)
        {
            QualifiedObjectReference objectRef = declRef.ObjectRef;
            qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(objectRef.Module), objectRef.Object);
        }
        else
        {
            qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, @this.oref);
        }
        ObjectReferenceViewModel orefVm = workspace.FindOrCreateObjectReference(qualifiable);

        // The element link is globalized and shown in the base object before being handed to the
        // table's reference UI.
        Link link = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewXmlPortTableElementLink(@this.identifier)));
        container.Append(orefVm.ReferenceUI(FSharpOption<Link>.Some(link), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Default), FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate), null));
        return container.textBlock;
    }
}

/** <summary>Header of an XMLport field attribute: its name.</summary>*/
[Serializable]
internal sealed class XmlPortFieldAttributeHeader : FSharpFunc<Unit, UIElement>
{
    /// <summary>
    /// Only the view model is kept; this header reads nothing through a reference cell and attaches
    /// no context menu, so the name is plain skinned text.
    /// </summary>
    public XmlPortFieldAttributeViewModel @this;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);
        return container.textBlock;
    }
}

/** <summary>Header of an XMLport text attribute: its name with a declaration context menu.</summary>*/
[Serializable]
internal sealed class XmlPortTextAttributeHeader : FSharpFunc<Unit, UIElement>
{
    public XmlPortTextAttributeViewModel @this;
    public FSharpRef<XmlPortTextAttributeViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        // Adds the declaration context menu to the name, which is the whole header.
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.XmlPortTextAttribute, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);
        return container.textBlock;
    }
}

/** <summary>Header of an XMLport text element: its name with a declaration context menu.</summary>*/
[Serializable]
internal sealed class XmlPortTextElementHeader : FSharpFunc<Unit, UIElement>
{
    public XmlPortTextElementViewModel @this;
    public FSharpRef<XmlPortTextElementViewModel> this0;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        var nameRun = new Run(@this.identifier.Name);
        SkinExtensions.ApplySkin(nameRun, HeaderElement.Identifier);
        // Same single-run header as the text attribute, labelled as an XMLport text element.
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this0.contents).AddDeclarationReferenceContextMenu(NodeLabel.XmlPortTextElement, @this.globalDeclRef, nameRun);
        Inline inline = nameRun;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);
        return container.textBlock;
    }
}

/** <summary>Header of a table relation: the related table and, when present, the related field.</summary>*/
[Serializable]
internal sealed class TableRelationHeader : FSharpFunc<Unit, UIElement>
{
    public TableRelationViewModel @this;

    public override UIElement Invoke(Unit unit)
    {
        var container = new TextContentContainer();
        // Without a relation analysis there is nothing local to link, so only the related table is
        // shown.
        FSharpValueOption<Vallavan.Semantics.TableRelationAnalysis> analysisOpt = @this.tableRelationAnalysisOpt;
        if (analysisOpt.IsNone)
        {
            // VoidLink gives the reference UI a link that leads nowhere, and the left-click option
            // is left as None in this branch.
            container.Append(@this.relatedTableVm.ReferenceUI(FSharpOption<Link>.Some(Link.VoidLink), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Default), null, null));
            return container.textBlock;
        }

        Vallavan.Semantics.TableRelationAnalysis analysis = analysisOpt.Item;
        // The table part links to the relation itself with no field; for a relation to table T
        // with field F the header reads T, then a dot, then F.
        Link tableLink = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewTableRelationLink(analysis.LocalTableId, FSharpValueOption<Identifier>.ValueNone)));
        UIElement tableUI = @this.relatedTableVm.ReferenceUI(FSharpOption<Link>.Some(tableLink), FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Default), null, null);
        container.Append(tableUI);

        // When the analysis has no field, the header stops after the table reference.
        FSharpValueOption<Identifier> fieldOpt = analysis.LocalFieldId;
        if (fieldOpt.IsSome)
        {
            Identifier field = fieldOpt.Item;
            // The dot is skinned as an operator so it reads as member access between table and
            // field.
            var dot = new Run(".");
            SkinExtensions.ApplySkin(dot, CodeKind.Operator);
            Inline inline = dot;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);

            // The field run gets no header skin here; its look comes entirely from DecorateRun.
            var fieldRun = new Run(field.Name);
            ObjectContextViewModel context = @this.context;
            WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
            // The field is resolved within the analysed table, keyed by the table id from the
            // analysis.
            DeclarationReference fieldDeclRef = SemanticAnalysis.ResolveTableField(context.nodePath, field, analysis.LocalTableId, workspace.Context.Symbols);
            // The field link repeats the table id and adds the field, so it points at the field
            // part of the relation.
            Link fieldLink = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewTableRelationLink(analysis.LocalTableId, FSharpValueOption<Identifier>.NewValueSome(field))));
            DeclarationReferenceExtensions.DecorateRun(fieldDeclRef, workspace.Context, fieldRun, FSharpOption<Link>.Some(fieldLink), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
            inline = fieldRun;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);
        }
        return container.textBlock;
    }
}

/** <summary>Header of a field list property: the fields, separated by commas.</summary>*/
[Serializable]
internal sealed class FieldListPropertyHeader : FSharpFunc<Unit, UIElement>
{
    public FieldListPropertyViewModel @this;

    public override UIElement Invoke(Unit unit)
    {
        // Maps every identifier to a Run, each resolved and linked on its own.
        FSharpFunc<Identifier, Run> toRun = new FieldListPropertyFieldRun(@this);
        FSharpList<Run> runs = ListModule.Map(toRun, @this.ids);
        var container = new TextContentContainer();
        // The first run is taken as the list head, so ids is expected to hold at least one
        // identifier.
        Inline inline = runs.Head;
        inline.BaselineAlignment = BaselineAlignment.Center;
        container.textBlock.Inlines.Add(inline);

        // Each further run is preceded by a comma delimiter; ids A, B, C give "A, B, C" with two
        // commas and no trailing one.
        foreach (Run run in runs.Tail)
        {
            var comma = new Run(", ");
            SkinExtensions.ApplySkin(comma, CodeKind.Delimiter);
            inline = comma;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);
            inline = run;
            inline.BaselineAlignment = BaselineAlignment.Center;
            container.textBlock.Inlines.Add(inline);
        }
        return container.textBlock;
    }
}

/** <summary>One field of a field list property, anchored to its declaration when the node has a context.</summary>*/
[Serializable]
internal sealed partial class FieldListPropertyFieldRun : FSharpFunc<Identifier, Run>
{
    public FieldListPropertyViewModel @this;
      /// <summary>
      /// Keeps the property view model so each call can reach its node and context.
      /// </summary>
      internal FieldListPropertyFieldRun(FieldListPropertyViewModel @this) { this.@this = @this; }

    public override Run Invoke(Identifier field)
    {
        var run = new Run(field.Name);
        // A null option means the node has no context path, so the field cannot be resolved.
        FSharpOption<NodePath> nodeContextOpt = @this.node.Context;
        if (nodeContextOpt == null)
        {
            // Without a context the field is shown as plain identifier text with no link.
            SkinExtensions.ApplySkin(run, HeaderElement.Identifier);
            return run;
        }

        NodePath nodePath = nodeContextOpt.Value;
        ObjectContextViewModel context = @this.context;
        WorkspaceViewModel workspace = MemoryManagement.Deref<WorkspaceViewModel>(context.workspaceRef);
        // The field is resolved from the node's own context path, not from the object context.
        DeclarationReference fieldDeclRef = SemanticAnalysis.ResolveFieldIdentifier(nodePath, field, workspace.Context.Symbols);
        // The link names the property by its node identifier and selects this field within it, so
        // each field of the list gets its own target.
        Link link = @this.context.ShowInBaseObject(@this.context.Globalize(Link.NewPropertyLink(@this.node.Identifier, FSharpValueOption<Identifier>.NewValueSome(field))));
        DeclarationReferenceExtensions.DecorateRun(fieldDeclRef, workspace.Context, run, FSharpOption<Link>.Some(link), null, FSharpOption<bool>.Some(@this.context.options.leftClickToNavigate));
        return run;
    }
}
}
