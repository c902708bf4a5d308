/*
 * View models for the steps of a node path shown as tree nodes, such as objects, compilation
 * units, variables, procedures, fields, keys, properties and report elements. Each constructor
 * passes an outline node type to the shared base. The base derives a default syntax label and a
 * header style from that type, and some steps override the label. Steps holding a workspace and
 * node path ask the workspace for type or expression UI on each read instead of storing it.
 * GetDepth walks the parent chain to produce a depth that counts one extra level for a node above
 * a trigger step.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using NodePath = global::Vallavan.Semantics.NodePath;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Condition = Vallavan.Syntax.Condition;

/// <summary>
/// Base of the step view models below; the node type is fixed at construction, and subclasses only
/// add the values they show.
/// </summary>
public abstract class NodePathStepViewModel : TreeNodeViewModel {

    internal OutlineNodeTypes nodeType;
    internal bool isCompactMode;
    internal bool isVisualExtensionImport;
    internal string translationKey;

    internal NodePathStepViewModel(OutlineNodeTypes nodeType) {
        this.nodeType = nodeType;
    }

    /// <summary>
    /// These setters have no getters, so the values are only pushed in through Set, which receives
    /// the property name as a string that must match the property.
    /// </summary>
    public bool IsCompactMode {
        set => Set(ref isCompactMode, value, "IsCompactMode");
    }

    public bool IsVisualExtensionImport {
        set => Set(ref isVisualExtensionImport, value, "IsVisualExtensionImport");
    }

    /// <summary>
    /// Default label: the node type's pretty string with flags true and false; subclasses that
    /// override this choose their own node type or flags.
    /// </summary>
    public virtual string SyntaxName =>
        nodeType.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    public string TranslationKey {
        set => Set(ref translationKey, value, "TranslationKey");
    }

    public HeaderVisualStyle HeaderVisualStyle =>
        HeaderVisualStyle.Of(nodeType);

    /// <summary>
    /// Counts one per ancestor, plus one more for each level entered from a node whose ParentStep
    /// is a TriggerStepViewModel, provided that level has a parent itself. Example: this, with
    /// trigger ParentStep, under P, under G, under a root: this adds 1, P adds 1+1, G adds 1, and
    /// the root stops, giving 4 instead of 3.
    /// </summary>
    public int GetDepth() {
        var depth = 0;

        // The local function mutates the captured depth and recurses once per ancestor, ending at
        // the first node whose Parent is None.
        void LocalizeDepth(NodePathStepViewModel x, int extraDepth) {
            var parent = x.Parent;
            if (parent.IsSome) {
                depth = depth + 1 + extraDepth;
                var parentStep = x.ParentStep;
                if (parentStep.IsSome && parentStep.Item is TriggerStepViewModel) {
                    LocalizeDepth(parent.Item, 1);
                } else {
                    LocalizeDepth(parent.Item, 0);
                }
            }
        }

        LocalizeDepth(this, 0);
        return depth;
    }
}

public sealed class ObjectStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal QualifiedObjectReference objectReference;

    /// <summary>
    /// Node type is None with only the Object flag set.
    /// </summary>
    internal ObjectStepViewModel(IWorkspaceService workspace, QualifiedObjectReference objectReference)
        : base(OutlineNodeTypes.None with { Object = true }) {
        this.workspace = workspace;
        this.objectReference = objectReference;
    }

    public ObjectType Type => objectReference.Object.Type;

    public string Name {
        get {
            // Null when the object reference carries no name.
            var name = objectReference.Object.Reference.Name;
            return name.IsSome ? name.Item : null;
        }
    }

    /// <summary>
    /// Resolved through workspace.Symbols on every read rather than stored; null when the symbol
    /// has no id.
    /// </summary>
    public int? Id {
        get {
            var symbol = workspace.Symbols.ContextFreeObjectSymbol(objectReference);
            var id = workspace.Symbols.Id(symbol);
            return id.IsSome ? id.Item : (int?)null;
        }
    }

    /// <summary>
    /// The id followed by a space, e.g. 50000 gives "50000 ", or an empty string with no id, so it
    /// can sit directly before a name.
    /// </summary>
    public string IdString {
        get {
            var id = Id;
            return id.HasValue ? $"{id} " : "";
        }
    }
}

public sealed class CompilationUnitStepViewModel : NodePathStepViewModel {

    internal CompilationUnitInfo compilationUnit;

    internal CompilationUnitStepViewModel(CompilationUnitInfo compilationUnit)
        : base(OutlineNodeTypes.OfCompilationUnitKind(compilationUnit.Kind)) {
        this.compilationUnit = compilationUnit;
    }

    public FileSystemPathViewModel PhysicalPath {
        get {
            var physicalPath = compilationUnit.Filestamp.PhysicalPath;
            // An F# None option is null in C#, so this gives null when the filestamp has no
            // physical path.
            return physicalPath == null ? null : FileSystemPathViewModel.OfFilePath(physicalPath.Value);
        }
    }
}

public sealed class VariableStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal TypedIdentifier typedId;
    internal VariableScope scope;
    internal NodePath nodePath;

    internal VariableStepViewModel(
        IWorkspaceService workspace,
        TypedIdentifier typedId,
        VariableScope scope,
        NodePath nodePath)
        : base(osum()) {
        this.workspace = workspace;
        this.typedId = typedId;
        this.scope = scope;
        this.nodePath = nodePath;
    }

    /// <summary>
    /// The label is chosen by the variable's type id, giving the text constant label for text
    /// constants and the variable label otherwise.
    /// </summary>
    public override string SyntaxName {
        get {
            if (IsTextConstant) {
                return OutlineNodeTypes.TextConstant.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
            }
            return OutlineNodeTypes.Variable.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));
        }
    }

    public string Name => typedId.Identifier.Name;

    public bool IsTextConstant => typedId.Type.Id == TypeId.TextConstant;

    /// <summary>
    /// True only for a Global scope whose payload is non-null; any other scope gives false.
    /// </summary>
    public bool IsProtected =>
        scope is VariableScope.Global global && global.Item != null;

    /// <summary>
    /// Built by the workspace from the node path and declared type on each read.
    /// </summary>
    public UIElement TypeUI => workspace.GetTypeDefinitionUi(nodePath, typedId.Type);
}

public sealed class VariableDeclarationsStepViewModel : NodePathStepViewModel {

    internal FSharpOption<VariableAccessModifier> accessModifier;

    internal VariableDeclarationsStepViewModel(FSharpOption<VariableAccessModifier> accessModifier)
        : base(osum()) {
        this.accessModifier = accessModifier;
    }

    /// <summary>
    /// Only one child that is a text-constant variable gives the text constant label; zero or
    /// several children, or a single non-constant, fall back to the variable label. Both labels
    /// pass true as the second flag, unlike the base's false.
    /// </summary>
    public override string SyntaxName {
        get {
            if (readOnlyChildren.Count == 1) {
                if (readOnlyChildren[0] is VariableStepViewModel x && x.typedId.Type.Id == TypeId.TextConstant) {
                    return OutlineNodeTypes.TextConstant.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
                }
                return OutlineNodeTypes.Variable.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
            }
            return OutlineNodeTypes.Variable.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(true));
        }
    }
}

public sealed class ParameterStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal TypedIdentifier typedId;
    internal NodePath nodePath;
    internal ParameterEvaluation eval;

    internal ParameterStepViewModel(
        IWorkspaceService workspace,
        TypedIdentifier typedId,
        NodePath nodePath,
        ParameterEvaluation eval)
        : base(osum()) {
        this.workspace = workspace;
        this.typedId = typedId;
        this.nodePath = nodePath;
        this.eval = eval;
    }

    public string Name => typedId.Identifier.Name;
    public UIElement TypeUI => workspace.GetTypeDefinitionUi(nodePath, typedId.Type);
    public bool IsByReference => eval.IsByReference;
}

public class ThisStepViewModel : NodePathStepViewModel {

    internal FSharpValueOption<Identifier> requestPageId;

    internal ThisStepViewModel(FSharpValueOption<Identifier> requestPageId)
        : base(osum()) {
        this.requestPageId = requestPageId;
    }

    /// <summary>
    /// The label depends only on whether a request page id is present.
    /// </summary>
    public override string SyntaxName =>
        requestPageId.IsSome ? "Self-reference (RequestPage)" : "Self-reference (Object)";
}

public sealed class ProcedureStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal ProcedureScope scope;
    internal FSharpOption<ReturnType> returnType;
    internal NodePath nodePath;
    internal Identifier id;

    internal ProcedureStepViewModel(
        IWorkspaceService workspace,
        Identifier id,
        ProcedureScope scope,
        FSharpOption<ReturnType> returnType,
        NodePath nodePath)
        : base(OutlineNodeTypes.Procedure | OutlineNodeTypes.OfProcedureScope(scope)) {
        this.workspace = workspace;
        this.id = id;
        this.scope = scope;
        this.returnType = returnType;
        this.nodePath = nodePath;
    }

    public override string SyntaxName =>
        (OutlineNodeTypes.Procedure | OutlineNodeTypes.OfProcedureScope(scope))
            .ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    public string Name => id.Name;

    /// <summary>
    /// Only a NamedReturn yields its name; a None option (null in C#) or any other return form
    /// gives null.
    /// </summary>
    public string ReturnName {
        get {
            if (returnType != null && returnType.Value is ReturnType.NamedReturn namedReturn) {
                return namedReturn.Item.Item1.Name;
            }
            return null;
        }
    }
}

public sealed class EventStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal EventStepViewModel(Identifier id)
        : base(osum()) {
        this.id = id;
    }

    public string Name => id.Name;
}

public sealed class DotStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal NodePath nodePath;
    internal DotExpression expr;

    internal DotStepViewModel(IWorkspaceService workspace, NodePath nodePath, DotExpression expr)
        : base(osum()) {
        this.workspace = workspace;
        this.nodePath = nodePath;
        this.expr = expr;
    }

    public string RhsName => expr.Rhs.Name;
}

public sealed class TriggerStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal TriggerStepViewModel(Identifier id)
        : base(osum()) {
        this.id = id;
    }

    public string Name => id.Name;
}

public sealed class CallStepViewModel : NodePathStepViewModel {

    internal CallExpression expr;

    internal CallStepViewModel(CallExpression expr)
        : base(osum()) {
        this.expr = expr;
    }

    public string FunctionName => expr.Function.Name;
}

public sealed class FieldStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal TypeDefinition typeDef;
    internal NodePath nodePath;
    internal bool isEnabled;
    internal Identifier id;
    internal int fieldNumber;

    internal FieldStepViewModel(
        IWorkspaceService workspace,
        TypeDefinition typeDef,
        NodePath nodePath,
        Identifier id,
        bool isEnabled,
        int fieldNumber)
        : base(osum()) {
        this.workspace = workspace;
        this.typeDef = typeDef;
        this.nodePath = nodePath;
        this.id = id;
        this.isEnabled = isEnabled;
        this.fieldNumber = fieldNumber;
    }

    public string Name => id.Name;
}

public sealed class FieldModificationStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal FieldModificationStepViewModel(Identifier id)
        : base(OutlineNodeTypes.OfObjectType(Dependencies.Default.TableExtension)) {
        this.id = id;
    }

    public string Name => id.Name;
}

public sealed class KeyStepViewModel : NodePathStepViewModel {

    internal Identifier id;
    internal FSharpList<Identifier> fields;

    internal KeyStepViewModel(Identifier id, FSharpList<Identifier> fields)
        : base(osum()) {
        this.id = id;
        this.fields = fields;
    }

    public string Name => id.Name;

    /// <summary>
    /// Field identifiers are mapped to names on every read, keeping the list order.
    /// </summary>
    public FSharpList<string> FieldNames =>
        ListModule.Map(FuncConvert.FromFunc<Identifier, string>(field => field.Name), fields);
}

public sealed class FieldGroupStepViewModel : NodePathStepViewModel {

    internal Identifier id;
    internal FSharpList<Identifier> fields;

    internal FieldGroupStepViewModel(Identifier id, FSharpList<Identifier> fields)
        : base(osum()) {
        this.id = id;
        this.fields = fields;
    }

    public string Name => id.Name;

    public FSharpList<string> FieldNames =>
        ListModule.Map(FuncConvert.FromFunc<Identifier, string>(field => field.Name), fields);
}

public sealed class FieldGroupModificationStepViewModel : NodePathStepViewModel {

    internal Identifier id;
    internal FSharpList<Identifier> fields;

    internal FieldGroupModificationStepViewModel(Identifier id, FSharpList<Identifier> fields)
        : base(OutlineNodeTypes.OfObjectType(Dependencies.Default.TableExtension)) {
        this.id = id;
        this.fields = fields;
    }

    public string Name => id.Name;

    public FSharpList<string> FieldNames =>
        ListModule.Map(FuncConvert.FromFunc<Identifier, string>(field => field.Name), fields);
}

public abstract class PropertyStepViewModelBase : NodePathStepViewModel {

    internal Property property;

    internal PropertyStepViewModelBase(Property property)
        : base(osum()) {
        this.property = property;
    }

    /// <summary>
    /// A name is given only when the property yields exactly one simple property and that one has
    /// an identifier; none or several give null.
    /// </summary>
    public string Name {
        get {
            var simpleProperty = SeqModule.TryExactlyOne(property.GetSimpleProperties());
            if (simpleProperty == null) {
                return null;
            }

            var id = simpleProperty.Value.GetIdentifier();
            return id.IsSome ? id.Item.Name : null;
        }
    }
}

public sealed class ExpressionPropertyStepViewModel : PropertyStepViewModelBase {

    internal IWorkspaceService workspace;
    internal NodePath nodePath;

    internal ExpressionPropertyStepViewModel(
        IWorkspaceService workspace,
        Property property,
        NodePath nodePath)
        : base(property) {
        this.workspace = workspace;
        this.nodePath = nodePath;
    }

    /// <summary>
    /// Only an ExpressionProperty yields UI, namely the first element of the workspace's sequence;
    /// an empty sequence or any other property case gives null.
    /// </summary>
    public UIElement ExpressionUI {
        get {
            if (property is Property.ExpressionProperty expressionProperty) {
                var (_, expression, position, _) = expressionProperty.Item;
                var ui = SeqModule.TryHead(workspace.GetExpressionUi(nodePath, expression, position));
                return ui == null ? null : ui.Value;
            }
            return null;
        }
    }
}

public sealed class EnumLiteralPropertyStepViewModel : PropertyStepViewModelBase {

    internal IWorkspaceService workspace;
    internal Reference reference;

    internal EnumLiteralPropertyStepViewModel(
        IWorkspaceService workspace,
        Property property,
        Reference reference)
        : base(property) {
        this.workspace = workspace;
        this.reference = reference;
    }

    public string ReferenceName {
        get {
            var name = reference.Name;
            return name.IsSome ? name.Item : null;
        }
    }

    /// <summary>
    /// Null when the reference carries no id.
    /// </summary>
    public int? ReferenceId {
        get {
            var id = reference.ReferenceId();
            return id.IsSome ? id.Item : (int?)null;
        }
    }
}

public sealed class TableRelationStepViewModel : NodePathStepViewModel {

    internal TableRelation tr;

    internal TableRelationStepViewModel(TableRelation tr)
        : base(OutlineNodeTypes.TableRelation) {
        this.tr = tr;
    }

    public override string SyntaxName =>
        OutlineNodeTypes.TableRelation.ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    /// <summary>
    /// Assumes the related table field has at least one identifier, the table.
    /// </summary>
    public Identifier TableName => tr.RelatedTableField.Identifiers[0];

    /// <summary>
    /// The second identifier when present, e.g. identifiers [Customer, Name] give "Name"; a bare
    /// table name gives null.
    /// </summary>
    public string FieldName {
        get {
            if (tr.RelatedTableField.Identifiers.Length >= 2) {
                return tr.RelatedTableField.Identifiers[1].Name;
            }
            return null;
        }
    }
}

public sealed class ConditionStepViewModel : NodePathStepViewModel {

    internal Condition cond;

    internal ConditionStepViewModel(Condition cond)
        : base(osum()) {
        this.cond = cond;
    }

    public string FieldName => cond.Field.Name;
}

public sealed class RequestPageStepViewModel : NodePathStepViewModel {

    internal Identifier keyword;

    internal RequestPageStepViewModel(Identifier keyword)
        : base(osum()) {
        this.keyword = keyword;
    }

    public string Keyword => keyword.Name;
}

public sealed class ReportDataItemStepViewModel : NodePathStepViewModel {

    internal IWorkspaceService workspace;
    internal TypeDefinition td;
    internal NodePath nodePath;
    internal Identifier dataItem;

    internal ReportDataItemStepViewModel(
        IWorkspaceService workspace,
        TypeDefinition td,
        NodePath nodePath,
        Identifier dataItem)
        : base(osum()) {
        this.workspace = workspace;
        this.td = td;
        this.nodePath = nodePath;
        this.dataItem = dataItem;
    }

    public string DataItemName => dataItem.Name;
}

public sealed class ReportColumnStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal ReportColumnStepViewModel(Identifier id)
        : base(OutlineNodeTypes.ReportColumn) {
        this.id = id;
    }

    public string Name => id.Name;
}

public sealed class ReportLayoutStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal ReportLayoutStepViewModel(Identifier id)
        : base(osum()) {
        this.id = id;
    }

    public string Name => id.Name;
}

public sealed class ReportLabelStepViewModel : NodePathStepViewModel {

    internal Identifier id;

    internal ReportLabelStepViewModel(Identifier id)
        : base(osum()) {
        this.id = id;
    }

    public string Name => id.Name;
}
