/*
 * Builds the view model for each kind of step in a node path, with one static factory per syntax
 * element: modules, compilation units, variables, table parts, properties, report, query, XmlPort
 * and page elements, and a few others. Most factories choose an OutlineNodeTypes value, pass it to
 * HeaderVisualStyleTypeExtension.ResolveVisualStyle for the header look, and set
 * SyntaxNameEvaluator to a lambda that turns a node type into display text through the helpers at
 * the top. Factories that need semantic information take an IWorkspaceService and a NodePath, and
 * let the workspace build the type or expression UI. F# options are unwrapped into nullable C#
 * properties, so an absent value becomes null. The factories keep no state between calls.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.FileSystem;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Workspace.Object;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Every member is static, and each factory builds a new object from its arguments alone, so the
/// factories can be called in any order.
/// </summary>
public static class NodePathStepViewModelTypeExtensions
{
    /// <summary>
    /// Display name for one node type, used by nearly every evaluator below; it passes true as the
    /// first ToPrettyString option and false as the second.
    /// </summary>
    internal static string nodeTypeToSyntaxName(OutlineNodeTypes nodeType)
        => nodeType.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
    /// <summary>
    /// Makes the same ToPrettyString call as nodeTypeToSyntaxName except that the second option is
    /// true, so the two can give different text for the same node type.
    /// </summary>
    internal static string nodeTypesToSyntaxName(OutlineNodeTypes nodeType)
        => nodeType.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
    /// <summary>
    /// Has the two-argument shape of an evaluator that also gets the step view model, but only
    /// nodeType feeds ToPrettyString, so it returns the same text as nodeTypeToSyntaxName.
    /// </summary>
    internal static string defaultSyntaxNameEvaluator(OutlineNodeTypes nodeType, NodePathStepViewModel node)
        => nodeType.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    /// <summary>
    /// Flattens the property with SelectMany and keeps it only when exactly one element results,
    /// since TryExactlyOne gives None (null here) for zero or several. That element must then give
    /// an identifier. For example, a property that flattens to two elements gets a null name.
    /// </summary>
    internal static string? getPropertyName(Property property)
        => SeqModule.TryExactlyOne(property.SelectMany()) is { } single
           && single.Value.TryGetIdentifier() is { IsValueSome: true, Value: var id }
            ? id.Name
            : null;

    #region modules

    /// <summary>
    /// Each optional argument is an F# option that arrives as null when omitted or None, and the
    /// matching property is then null. This factory sets no HeaderVisualStyle, so the header keeps
    /// the view model's default.
    /// </summary>
    public static ModuleStepViewModel CreateModuleStep(
        Guid moduleId,
        [OptionalArgument] FSharpOption<string>? publisher = null,
        [OptionalArgument] FSharpOption<string>? name = null,
        [OptionalArgument] FSharpOption<string>? version = null)
    {
        // The lambda captures this constant and ignores its argument, so the syntax name depends
        // only on the node type.
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Module;

        return new ModuleStepViewModel
        {
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Id = moduleId,
            Publisher = publisher?.Value,
            Name = name?.Value,
            Version = version?.Value
        };
    }

    /// <summary>
    /// Builds three path view models from the filestamp: the full path with no option, a compact
    /// path with the option set to true, and a physical path only when the filestamp has one
    /// (otherwise null).
    /// </summary>
    public static CompilationUnitStepViewModel CreateCompilationUnitStep(CompilationUnitInfo compilationUnit)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.CompilationUnit;

        return new CompilationUnitStepViewModel
        {
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            Path = FileSystemPathViewModelTypeExtensions.toViewModel(compilationUnit.Filestamp.Path, null),
            CompactPath = FileSystemPathViewModelTypeExtensions.toViewModel(compilationUnit.Filestamp.Path, FSharpOption<bool>.Some(true)),
            PhysicalPath = compilationUnit.Filestamp.PhysicalPath is { } physicalPath
                ? FileSystemPathViewModelTypeExtensions.toViewModel(physicalPath.Value, null)
                : null,
        };
    }

    #endregion

    #region domain terms

    /// <summary>
    /// The header style uses the Variable node type even for text constants, while the syntax name
    /// switches to TextConstant. IsLocal is true for any scope other than Global. IsProtected is
    /// true only for a Global scope whose Item is not null, so a Global scope with a null Item
    /// gives false for both flags. Name is null when the path has no declaration identifier.
    /// </summary>
    public static VariableStepViewModel CreateVariableStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        VariableScope scope,
        TypedIdentifier typedId)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Variable;
        // The type check is done once and used for both the evaluator and IsTextConstant, so the
        // displayed name and the flag cannot disagree.
        var isTextConstant = typedId.Type.GetTypeId() == TypeId.TextConst;

        return new VariableStepViewModel
        {
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(isTextConstant
                ? OutlineNodeTypes.TextConstant
                : OutlineNodeTypes.Variable),
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            Name = nodePath.TryDeclarationIdentifier?.Value.Name,
            IsTextConstant = isTextConstant,
            IsLocal = scope is not VariableScope.Global,
            IsProtected = scope is VariableScope.Global { Item: not null },
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, typedId.Type),
        };
    }

    /// <summary>
    /// The parameter's declared type goes to the workspace to build TypeUI, and IsByReference is
    /// copied from the evaluation result.
    /// </summary>
    public static ParameterStepViewModel CreateParameterStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        TypedIdentifier typedId,
        ParameterEvaluation eval)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Parameter;

        return new ParameterStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = nodePath.TryDeclarationIdentifier?.Value.Name,
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, typedId.Type),
            IsByReference = eval.IsByReference,
        };
    }

    /// <summary>
    /// The None node type gives a neutral header. The syntax name is one of two fixed texts, chosen
    /// by whether a request page identifier is present (ValueSome), and the displayed name is the
    /// fixed keyword "this".
    /// </summary>
    public static ThisStepViewModel CreateThisStep(
        NodePath nodePath,
        FSharpValueOption<Identifier> requestPageId)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.None;

        return new ThisStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => requestPageId is { IsValueSome: true }
                ? "Self-reference (RequestPage)"
                : "Self-reference (Object)",
            Name = "this",
        };
    }

    /// <summary>
    /// The syntax name combines the Procedure flag with the flag derived from the scope by bitwise
    /// OR, so ToPrettyString sees both. ReturnName is set only for a named return. ReturnTypeUI is
    /// null when no return type was given (None arrives as null); otherwise the return type is
    /// first converted to a type definition.
    /// </summary>
    public static ProcedureStepViewModel CreateProcedureStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        Identifier id,
        ProcedureScope scope,
        [OptionalArgument] FSharpOption<ReturnType>? returnType = null)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Procedure;

        return new ProcedureStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType | OutlineNodeTypes.OfProcedureScope(scope)),
            Name = id.Name,
            ReturnName = returnType?.Value is ReturnType.NamedReturn namedReturn
                ? namedReturn.Item.Item1.Name
                : null,
            ReturnTypeUI = returnType is null ? null : workspace.GetTypeDefinitionUi(nodePath, returnType.Value.ToTypeDefinition())
        };
    }

    /// <summary>
    /// Name-only step: the event identifier's name plus the fixed Event node type.
    /// </summary>
    public static EventStepViewModel CreateEventStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Event;

        return new EventStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Sets no Name. The step is marked as developer-centric, and its content is the workspace's UI
    /// for the given type definition.
    /// </summary>
    public static TypeDefinitionStepViewModel CreateTypeDefinitionStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        TypeDefinition typeDef)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Type;

        return new TypeDefinitionStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            IsDeveloperCentric = true,
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, typeDef)
        };
    }

    /// <summary>
    /// The syntax name reads workspace.Application.HasDeveloperFeature each time the lambda runs,
    /// not when the step is built. LhsUI is set only when the left-hand expression has a position;
    /// it takes the first UI the workspace returns, or null when that sequence is empty.
    /// </summary>
    public static DotStepViewModel CreateDotStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        DotExpression expr)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.None;

        return new DotStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => workspace.Application.HasDeveloperFeature
                    ? "Dot"
                    : "Expr",
            LhsUI = expr.Lhs.TryGetPos() is { } pos
                ? SeqModule.TryHead(workspace.GetExpressionUi(nodePath, expr.Lhs, pos.Value))?.Value
                : null,
            RhsName = expr.Rhs.Name,
        };
    }

    /// <summary>
    /// Name-only step for a trigger identifier.
    /// </summary>
    public static TriggerStepViewModel CreateTriggerStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Trigger;

        return new TriggerStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    #endregion

    #region tables

    /// <summary>
    /// The field number is copied into Number as given, and the type UI is built from the field's
    /// type definition in the context of nodePath.
    /// </summary>
    public static FieldStepViewModel CreateFieldStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        int fieldNumber,
        bool isEnabled,
        Identifier id,
        TypeDefinition typeDef)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableField;

        return new FieldStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
            Number = fieldNumber,
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, typeDef),
        };
    }

    /// <summary>
    /// Name-only step for a modified table field.
    /// </summary>
    public static FieldModificationStepViewModel CreateFieldModificationStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableFieldModification;

        return new FieldModificationStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// FieldNames keeps the list order and any duplicates; an empty list gives an empty array.
    /// </summary>
    public static KeyStepViewModel CreateKeyStep(Identifier id, FSharpList<Identifier> fields)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableKey;

        return new KeyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
            FieldNames = ImmutableArray.CreateRange(fields.Select(f => f.Name)),
        };
    }

    /// <summary>
    /// Same shape as the key step: the identifier's name plus the ordered field names.
    /// </summary>
    public static FieldGroupStepViewModel CreateFieldGroupStep(Identifier id, FSharpList<Identifier> fields)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableFieldGroup;

        return new FieldGroupStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
            FieldNames = ImmutableArray.CreateRange(fields.Select(f => f.Name)),
        };
    }

    /// <summary>
    /// Same shape as the field group step, but uses the modification node type for both the header
    /// and the name.
    /// </summary>
    public static FieldGroupModificationStepViewModel CreateFieldGroupModificationStep(Identifier id, FSharpList<Identifier> fields)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableFieldGroupModification;

        return new FieldGroupModificationStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
            FieldNames = ImmutableArray.CreateRange(fields.Select(f => f.Name)),
        };
    }

    #endregion

    #region properties

    /// <summary>
    /// Sets no Name. The syntax name is built by Developer.Append from the label, the workspace and
    /// the base Property name, and the step is marked as developer-centric.
    /// </summary>
    public static RootPropertyStepViewModel CreateRootPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new RootPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("Root", workspace, nodeTypeToSyntaxName(nodeType)),
            IsDeveloperCentric = true,
        };
    }

    /// <summary>
    /// Plain property step: the name comes from getPropertyName, so it is null unless the property
    /// flattens to exactly one element that has an identifier.
    /// </summary>
    public static PropertyStepViewModel CreatePropertyStep(Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new PropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Like the plain property step, but the syntax name passes the Link label through
    /// Developer.Append.
    /// </summary>
    public static LinkPropertyStepViewModel CreateLinkPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new LinkPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("Link", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Sets only the header and syntax name; no name is read from the property.
    /// </summary>
    public static CalcFormulaPropertyStepViewModel CreateCalcFormulaPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new CalcFormulaPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("CalcFormula", workspace, nodeTypeToSyntaxName(nodeType)),
        };
    }

    /// <summary>
    /// ExpressionUI is set only when the property is the ExpressionProperty case. That case's
    /// second and third tuple items go to the workspace, and the first UI returned is used, or null
    /// when none is returned.
    /// </summary>
    public static ExpressionPropertyStepViewModel CreateExpressionPropertyStep(
        IWorkspaceService workspace,
        NodePath nodePath,
        Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new ExpressionPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("Expression", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
            ExpressionUI = property is Property.ExpressionProperty expressionProperty
                ? SeqModule.TryHead(workspace.GetExpressionUi(nodePath, expressionProperty.Item.Item2, expressionProperty.Item.Item3))?.Value
                : null,
        };
    }

    /// <summary>
    /// Same pattern as the link property step, with its own label for Developer.Append.
    /// </summary>
    public static PageFieldReferencePropertyStepViewModel CreatePageFieldReferencePropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new PageFieldReferencePropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("PageFieldReference", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Same pattern as the link property step, with its own label for Developer.Append.
    /// </summary>
    public static OrderByPropertyStepViewModel CreateOrderByPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new OrderByPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("OrderBy", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Same pattern as the link property step, with its own label for Developer.Append.
    /// </summary>
    public static ViewPropertyStepViewModel CreateViewPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new ViewPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("View", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Same pattern as the link property step, with its own label for Developer.Append.
    /// </summary>
    public static FieldListPropertyStepViewModel CreateFieldListPropertyStep(IWorkspaceService workspace, Property property)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.Property;

        return new FieldListPropertyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => Developer.Append("FieldList", workspace, nodeTypeToSyntaxName(nodeType)),
            Name = getPropertyName(property),
        };
    }

    /// <summary>
    /// Needs at least one identifier in RelatedTableField, because the first one is indexed
    /// directly as the table name. FieldName is set only when there are two or more, so a
    /// table-only relation gives a null field name, and with two identifiers the second is the
    /// field.
    /// </summary>
    public static TableRelationStepViewModel CreateTableRelationStep(TableRelation tr)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TableRelation;

        return new TableRelationStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            TableName = tr.RelatedTableField.Identifiers[0].Name,
            FieldName = tr.RelatedTableField.Identifiers.Length >= 2
                ? tr.RelatedTableField.Identifiers[1].Name
                : null,
        };
    }

    #endregion

    #region report elements

    /// <summary>
    /// Shows the request page keyword's name as Keyword rather than as Name.
    /// </summary>
    public static RequestPageStepViewModel CreateRequestPageStep(Identifier keyword)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.RequestPage;

        return new RequestPageStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Keyword = keyword.Name,
        };
    }

    /// <summary>
    /// The data item name and the workspace's type UI for its type definition, resolved in the
    /// context of nodePath.
    /// </summary>
    public static ReportDataItemStepViewModel CreateReportDataItemStep(
        IWorkspaceService workspace,
        Identifier dataItem,
        NodePath nodePath,
        TypeDefinition td)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportDataItem;

        return new ReportDataItemStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            DataItemName = dataItem.Name,
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, td),
        };
    }

    /// <summary>
    /// Name-only step for a report column.
    /// </summary>
    public static ReportColumnStepViewModel CreateReportColumnStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportColumn;

        return new ReportColumnStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name-only step for a report layout.
    /// </summary>
    public static ReportLayoutStepViewModel CreateReportLayoutStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportLayout;

        return new ReportLayoutStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name-only step for a report label.
    /// </summary>
    public static ReportLabelStepViewModel CreateReportLabelStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportLabel;

        return new ReportLabelStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// AnchorName comes from the anchor identifier.
    /// </summary>
    public static ReportAddColumnsStepViewModel CreateReportAddColumnsStep(Identifier anchor, FSharpValueOption<ObjectReference> tableReference)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportAddColumns;

        return new ReportAddColumnsStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            AnchorName = anchor.Name,
            TableName = "____________________TODO____________________",
        };
    }

    /// <summary>
    /// The header uses the fixed ReportAddDataItems type, but the syntax name comes from
    /// AddDataItemsTo(step.Positioning). The displayed name can therefore differ by positioning
    /// while the style stays the same.
    /// </summary>
    public static ReportAddDataItemsStepViewModel CreateReportAddDataItemsStep(ReportAddDataItemsStep step)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportAddDataItems;

        return new ReportAddDataItemsStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(OutlineNodeTypes.AddDataItemsTo(step.Positioning)),
            AnchorName = step.Anchor.Name,
        };
    }

    /// <summary>
    /// Name-only step keyed by the anchor of the modified data item.
    /// </summary>
    public static ReportModifyDataItemStepViewModel CreateReportModifyDataItemStep(Identifier anchor)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.ReportModifyDataItem;

        return new ReportModifyDataItemStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            AnchorName = anchor.Name,
        };
    }

    /// <summary>
    /// TableName is set only when the object reference gives a name (ValueSome); otherwise it is
    /// null.
    /// </summary>
    public static QueryDataItemStepViewModel CreateQueryDataItemStep(Identifier id, ObjectReference tableReference)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.QueryDataItem;

        return new QueryDataItemStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
            TableName = tableReference.Reference.TryGetName() is { IsValueSome: true, Value: var tableName }
                ? tableName
                : null
        };
    }

    /// <summary>
    /// The data item table, field and method are each optional and become null when absent.
    /// DataItemTableName needs both a table reference and a name it can give.
    /// </summary>
    public static QueryColumnStepViewModel CreateQueryColumnStep(QueryColumnStep step)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.QueryColumn;

        return new QueryColumnStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = step.Name.Name,
            DataItemTableName = step.DataItemTable?.Value.Reference.TryGetName() is { IsValueSome: true, Value: var tableName }
                ? tableName
                : null,
            FieldName = step.Field?.Value.Name,
            MethodName = step.Method?.Value
        };
    }

    /// <summary>
    /// Name-only step for a query filter.
    /// </summary>
    public static QueryFilterStepViewModel CreateQueryFilterStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.QueryFilter;

        return new QueryFilterStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    #endregion

    #region XmlPorts

    /// <summary>
    /// The table element's name and the workspace's type UI for its type definition.
    /// </summary>
    public static XmlPortTableElementStepViewModel CreateXmlPortTableElementStep(
        IWorkspaceService workspace,
        Identifier tableElement,
        NodePath nodePath,
        TypeDefinition td)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.XmlPortTableElement;

        return new XmlPortTableElementStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            TableElementName = tableElement.Name,
            TypeUI = workspace.GetTypeDefinitionUi(nodePath, td)
        };
    }

    /// <summary>
    /// Name-only step for an XmlPort text element.
    /// </summary>
    public static XmlPortTextElementStepViewModel CreateXmlPortTextElementStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.XmlPortTextElement;

        return new XmlPortTextElementStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name-only step; the text attribute's identifier supplies the name.
    /// </summary>
    public static XmlPortTextAttributeStepViewModel CreateXmlPortTextAttributeStep(IWorkspaceService workspace, Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.XmlPortTextAttribute;

        return new XmlPortTextAttributeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name-only step; the field element's identifier supplies the name.
    /// </summary>
    public static XmlPortFieldElementStepViewModel CreateXmlPortFieldElementStep(IWorkspaceService workspace, Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.XmlPortFieldElement;

        return new XmlPortFieldElementStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name-only step for an XmlPort field attribute.
    /// </summary>
    public static XmlPortFieldAttributeStepViewModel CreateXmlPortFieldAttributeStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.XmlPortFieldAttribute;

        return new XmlPortFieldAttributeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    #endregion

    #region PageControls

    /// <summary>
    /// Name-only step for a page control area.
    /// </summary>
    public static PageControlAreaStepViewModel CreatePageControlAreaStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.PageControlArea;

        return new PageControlAreaStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Unlike most factories, the node type is computed from the kind of change, and the same value
    /// drives both the header style and the syntax name.
    /// </summary>
    public static PageControlChangeStepViewModel CreatePageControlChangeStep(PageControlChangeStep step)
    {
        // The evaluator captures this local, so the name follows the change kind of this step.
        var nodeType = step.Change.ToOutlineNodeTypes();

        return new PageControlChangeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            AnchorName = step.Change.TryGetIdentifier().Name,
            AdditionalNames = ImmutableArray.CreateRange(step.AdditionalIdentifiers.Select(i => i.Name)),
        };
    }

    /// <summary>
    /// Name comes from the action's identifier and ActionName from the referenced action, so the
    /// two can differ.
    /// </summary>
    public static PageActionRefStepViewModel CreatePageActionRefStep(PageActionRefStep step)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.PageActionRef;

        return new PageActionRefStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = step.Action.TryGetIdentifier().Name,
            ActionName = step.ActionReference.Name,
        };
    }

    /// <summary>
    /// Name-only step for a page action area.
    /// </summary>
    public static PageActionAreaStepViewModel CreatePageActionAreaStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.PageActionArea;

        return new PageActionAreaStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Mirrors the page control change step: the node type comes from the change, and the extra
    /// identifiers are kept in order as AdditionalNames.
    /// </summary>
    public static PageActionChangeStepViewModel CreatePageActionChangeStep(PageActionChangeStep step)
    {
        var nodeType = step.Change.ToOutlineNodeTypes();

        return new PageActionChangeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            AnchorName = step.Change.TryGetIdentifier().Name,
            AdditionalNames = ImmutableArray.CreateRange(step.AdditionalIdentifiers.Select(i => i.Name)),
        };
    }

    /// <summary>
    /// Name-only step for a page view.
    /// </summary>
    public static PageViewStepViewModel CreatePageViewStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.PageView;

        return new PageViewStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Here TryGetIdentifier gives an option, so AnchorName is null when the change has no
    /// identifier. LinkId is taken from the step's link identifier name.
    /// </summary>
    public static PageViewChangeStepViewModel CreatePageViewChangeStep(PageViewChangeStep step)
    {
        // The node type is derived from the change kind, as for control and action changes.
        var nodeType = step.Change.ToOutlineNodeTypes();

        return new PageViewChangeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            AnchorName = step.Change.TryGetIdentifier()?.Value.Name,
            AdditionalNames = ImmutableArray.CreateRange(step.AdditionalIdentifiers.Select(i => i.Name)),
            LinkId = step.LinkId.Name,
        };
    }

    #endregion

    /// <summary>
    /// Name-only step for an enum value.
    /// </summary>
    public static EnumValueStepViewModel CreateEnumValueStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.EnumValue;

        return new EnumValueStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Name falls back to an empty string rather than null when the option value has no identifier,
    /// and the ordinal is copied as is.
    /// </summary>
    public static OptionValueStepViewModel CreateOptionValueStep(OptionValue ov)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.OptionValue;

        return new OptionValueStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = ov.Identifier is { Value: var name } ? name.Name : "",
            Ordinal = ov.Ordinal,
        };
    }

    /// <summary>
    /// Name-only step for a .NET assembly.
    /// </summary>
    public static DotNetAssemblyStepViewModel CreateDotNetAssemblyStep(Identifier id)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.DotNetAssembly;

        return new DotNetAssemblyStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = id.Name,
        };
    }

    /// <summary>
    /// Alias is the alias identifier's name, or null when the step has no alias.
    /// </summary>
    public static DotNetTypeStepViewModel CreateDotNetTypeStep(DotNetTypeStep step)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.DotNetType;

        return new DotNetTypeStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = step.Identifier.Name,
            Alias = step.Alias is { Value: var a } ? a.Name : null
        };
    }

    /// <summary>
    /// FieldName is null when the subscriber has no field. ObjectType is copied, and ObjectName is
    /// set only when the object reference gives a name.
    /// </summary>
    public static EventSubscriberStepViewModel CreateEventSubscriberStep(Extensions.EventSubscriberReference step)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.EventSubscriber;

        return new EventSubscriberStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            FieldName = step.Field is { Value: var f } ? f.Name : null,
            ObjectType = step.ObjectReference.Type,
            ObjectName = step.ObjectReference.Reference.TryGetName() is { IsValueSome: true, Value: var objectName }
                ? objectName
                : null,
        };
    }

    /// <summary>
    /// The namespace view model is passed through as is, with no copy or change.
    /// </summary>
    public static NamespaceStepViewModel CreateNamespaceStep(NamespaceNameViewModel namespce)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.NamespaceDeclaration;

        return new NamespaceStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Namespace = namespce,
        };
    }

    /// <summary>
    /// Shares the TriggerEvent node type with page trigger events, and takes its displayed name
    /// from the event's getText result.
    /// </summary>
    public static DatabaseTriggerEventStepViewModel CreateDatabaseTriggerEventStep(DatabaseTriggerEvent dte, FSharpOption<Identifier> fieldOpt)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TriggerEvent;

        return new DatabaseTriggerEventStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = dte.getText()
        };
    }

    /// <summary>
    /// Same as the database trigger event step, but takes its text from a page trigger event.
    /// </summary>
    public static PageTriggerEventStepViewModel CreatePageTriggerEventStep(PageTriggerEvent pte, FSharpOption<Identifier> fieldOpt)
    {
        const OutlineNodeTypes nodeType = OutlineNodeTypes.TriggerEvent;

        return new PageTriggerEventStepViewModel
        {
            HeaderVisualStyle = HeaderVisualStyleTypeExtension.ResolveVisualStyle(nodeType),
            SyntaxNameEvaluator = _ => nodeTypeToSyntaxName(nodeType),
            Name = pte.getText()
        };
    }
}
