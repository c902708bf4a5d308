/*
 * Defines the steps of a node path as tree nodes that hold display data only, all set through
 * public setters by whoever builds the path. The base class gives every step a syntax name, a
 * header style and developer and compact flags. Its two methods both work on the tree the steps
 * form: AddLastInChain extends a chain downward at its last step, and GetDepth reads the finished
 * tree upward through Parent to place a step. Each concrete class adds only what its view draws,
 * such as names, anchor names, field lists, object types, or UI elements already drawn for a type
 * or an expression.
 */
using System;
using System.Collections.Immutable;
using System.Windows;
using Vallavan.Syntax;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Cal = Vallavan.Prism.Mvvm.ViewModels.Cal;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

/// <summary>
/// One step of a node path (the breadcrumb above code and in the outline's tool tips). The steps are
/// plain view models: the node path translations (NodePathStepViewModelMapExtensions for AL paths,
/// NodePathTranslation for C/AL paths) fill their properties when they make them. A step's syntax name
/// is the one it was given, or else what its evaluator makes of it.
/// NodePathStepViewModel.cs, NodeTypes.cs, Outline.cs and ModuleStepViewModel.cs are other versions of
/// these classes (steps made from their syntax through constructors, reading it on each access).
/// </summary>
public abstract class NodePathStepViewModel : TreeNodeViewModel
{
    /// <summary>
    /// Holds a name given explicitly. While it is null, the SyntaxName getter falls back to the
    /// evaluator, so assigning null through SyntaxName brings the evaluator's result back.
    /// </summary>
    internal string syntaxName;

    /// <summary>
    /// Receives the step itself, so one delegate can serve many steps. It runs on every read of
    /// SyntaxName while no name is set, and its result is never stored.
    /// </summary>
    public Func<NodePathStepViewModel, string> SyntaxNameEvaluator { get; set; }

    public string SyntaxName
    {
        // A set name always wins, and the result is null when neither a name nor an evaluator is
        // set. Example: builtInFunctionStep sets "Method", so that text is returned. A
        // DataTypeStepViewModel made by builtInFunctionTypeStep sets no name, so each read asks
        // its evaluator, which names the Type node kind.
        get => syntaxName ?? SyntaxNameEvaluator?.Invoke(this);
        set => syntaxName = value;
    }

    /// <summary>
    /// The map extensions fill this from a node kind, as builtInFunctionStep does with
    /// HeaderVisualStyleMapExtensions.ofNodeKind for a procedure.
    /// </summary>
    public HeaderVisualStyle HeaderVisualStyle { get; set; }

    /// <summary>Shown only in developer mode (root properties, variable declarations, action containers).</summary>
    public bool IsDeveloperCentric { get; set; }

    /// <summary>Whether the step belongs to the compact chain of its path.</summary>
    public bool IsCompactMode { get; set; }

    /// <summary>Hangs a step under the last step of the chain that starts here.</summary>
    public void AddLastInChain(NodePathStepViewModel step)
    {
        // Walks down through the last child only while that child is a step. Example: if A has
        // children B and C, and D sits under C, the new step is added under D. If the last child
        // is a tree node of another type, the walk stops there and the step is added to the node
        // holding that child, beside it.
        var last = this;
        while (last.children.Count > 0 && last.children[last.children.Count - 1] is NodePathStepViewModel next)
        {
            last = next;
        }
        last.AddChild(step);
    }

    /// <summary>
    /// The step's depth under the path's root; a step whose parent is a trigger sits one level deeper
    /// for each such trigger above it.
    /// </summary>
    public int GetDepth()
    {
        // Counts one level for each step ancestor, plus one more for each ancestor that is a
        // trigger with a parent of any kind. Example: for root R, trigger T under R and step S
        // under T, S gets 1 for T, 2 for T's extra level and 3 for R, while T itself is at depth
        // 1. The walk ends at the first parent that is not a step, and that parent is not counted.
        var depth = 0;
        for (var step = this; step.Parent is NodePathStepViewModel parent; step = parent)
        {
            depth += 1;
            if (parent is TriggerStepViewModel && parent.Parent != null)
            {
                depth += 1;
            }
        }
        return depth;
    }
}

public sealed class ActionsContainerStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class AnalysisViewChangeStepViewModel : NodePathStepViewModel
{
    /// <summary>
    /// The change is described by the name it anchors on plus further names.
    /// </summary>
    public string AnchorName { get; set; }
    /// <summary>
    /// Left unset, this and every other ImmutableArray property here holds a default array. Length
    /// and enumeration throw on a default array, so readers need it assigned, if only to an empty
    /// array.
    /// </summary>
    public ImmutableArray<string> AdditionalNames { get; set; }
    public string LinkId { get; set; }
}

public sealed class AnalysisViewStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class CalcFormulaPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public sealed class CompilationUnitStepViewModel : NodePathStepViewModel
{
    /// <summary>
    /// filePathViewModel with compact set makes the shortened form of a path. Example: segments
    /// packages, Pub, App, src, x.al become ./src/x.al because the first three segments are
    /// dropped; src/x.al becomes ./x.al.
    /// </summary>
    public FileSystemPathViewModel Path { get; set; }
    public FileSystemPathViewModel CompactPath { get; set; }
    public FileSystemPathViewModel PhysicalPath { get; set; }
}

public sealed class DatabaseTriggerEventStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class DataportDataItemStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Table { get; set; }
}

public sealed class DotNetAssemblyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class DotNetTypeStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Alias { get; set; }
}

public sealed class DotStepViewModel : NodePathStepViewModel
{
    /// <summary>
    /// The left side arrives already drawn as an element, while the right side is only a name.
    /// expressionUi in the map extensions draws an expression as a panel of code lines.
    /// </summary>
    public UIElement LhsUI { get; set; }
    public string RhsName { get; set; }
}

public sealed class EnumLiteralPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string ReferenceName { get; set; }
    /// <summary>
    /// Null when there is no reference id. ReferenceName is set separately, so either can be
    /// present without the other.
    /// </summary>
    public int? ReferenceId { get; set; }
}

public sealed class EnumValueStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class EventStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class EventSubscriberStepViewModel : NodePathStepViewModel
{
    public string FieldName { get; set; }
    public ObjectType ObjectType { get; set; }
    public string ObjectName { get; set; }
}

public sealed class ExpressionPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Value { get; set; }
    /// <summary>
    /// Value holds the expression as text and ExpressionUI holds it drawn; nothing here keeps the
    /// two in step.
    /// </summary>
    public UIElement ExpressionUI { get; set; }
}

public sealed class FieldGroupModificationStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    /// <summary>
    /// Lists the names of the fields the group takes in, in the order given.
    /// </summary>
    public ImmutableArray<string> FieldNames { get; set; }
}

public sealed class FieldGroupStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public ImmutableArray<string> FieldNames { get; set; }
}

public sealed class FieldListPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public ImmutableArray<string> FieldNames { get; set; }
}

public sealed class FieldModificationStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class FieldStepViewModel : NodePathStepViewModel
{
    public int Number { get; set; }
    public string Name { get; set; }
    public UIElement TypeUI { get; set; }
    public bool IsDeclarationEnabled { get; set; }
}

public sealed class KeyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public ImmutableArray<string> FieldNames { get; set; }
}

public sealed class LinkPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public sealed class ModuleStepViewModel : NodePathStepViewModel
{
    public Guid Id { get; set; }
    public string Publisher { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
}

public sealed class NamespaceStepViewModel : NodePathStepViewModel
{
    public NamespaceNameViewModel Namespace { get; set; }
}

public sealed class ObjectStepViewModel : NodePathStepViewModel
{
    public ObjectType Type { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Null when the object is shown without an id.
    /// </summary>
    public int? Id { get; set; }
}

public sealed class OptionValueStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public int Ordinal { get; set; }
}

public sealed class OrderByPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class PageActionAreaStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class PageActionChangeStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
    public ImmutableArray<string> AdditionalNames { get; set; }
}

public sealed class PageActionRefStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string ActionName { get; set; }
}

public sealed class PageActionStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    /// <summary>
    /// May be null. RunObjectName is a separate property and nothing here ties the two together.
    /// </summary>
    public ObjectType? RunObjectType { get; set; }
    public string RunObjectName { get; set; }
}

public sealed class PageControlAreaStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class PageControlChangeStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
    public ImmutableArray<string> AdditionalNames { get; set; }
}

public sealed class PageControlStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string ControlTypeName { get; set; }
    /// <summary>
    /// Like RunObjectType on actions, the sub-object type is optional and kept apart from its name.
    /// </summary>
    public ObjectType? SubObjectType { get; set; }
    public string SubObjectName { get; set; }
}

public sealed class PageFieldReferencePropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class PageTriggerEventStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class PageViewChangeStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
    public ImmutableArray<string> AdditionalNames { get; set; }
    public string LinkId { get; set; }
}

public sealed class PageViewStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class ParameterStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public UIElement TypeUI { get; set; }
    public bool IsByReference { get; set; }
}

public sealed class ProcedureStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public bool IsLocal { get; set; }
    public string ReturnName { get; set; }
    public UIElement ReturnTypeUI { get; set; }
}

public sealed class PropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public sealed class QueryColumnStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    /// <summary>
    /// The column, section and XML port kinds come from the C/AL node path types (the Cal alias)
    /// and are shared by the steps here.
    /// </summary>
    public Cal.NodePath.QueryColumnKind ColumnKind { get; set; }
    public string DataItemTableName { get; set; }
    public string FieldName { get; set; }
    public string MethodName { get; set; }
}

public sealed class QueryDataItemStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string TableName { get; set; }
}

public sealed class QueryFilterStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class ReportAddColumnsStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
    public string TableName { get; set; }
}

public sealed class ReportAddDataItemsStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
}

public sealed class ReportColumnStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class ReportDataItemStepViewModel : NodePathStepViewModel
{
    public string DataItemName { get; set; }
    public UIElement TypeUI { get; set; }
}

public sealed class ReportLabelStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class ReportLayoutStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class ReportModifyDataItemStepViewModel : NodePathStepViewModel
{
    public string AnchorName { get; set; }
}

/// <summary>
/// Carries no data of its own; the view shows it through the base properties and its type alone.
/// </summary>
public sealed class RequestFormStepViewModel : NodePathStepViewModel
{
}

public sealed class RequestPageStepViewModel : NodePathStepViewModel
{
    public string Keyword { get; set; }
}

public sealed class RootPropertyStepViewModel : NodePathStepViewModel
{
}

public sealed class SectionControlStepViewModel : NodePathStepViewModel
{
    public Cal.NodePath.SectionControlKind Kind { get; set; }
    public string Name { get; set; }
}

public sealed class SectionStepViewModel : NodePathStepViewModel
{
    /// <summary>
    /// Keeps both an optional kind and a text name for the section. Nothing here derives one from
    /// the other.
    /// </summary>
    public Cal.NodePath.ReportSectionKind? SectionType { get; set; }
    public string SectionTypeName { get; set; }
}

public sealed class SystemFieldStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public int Number { get; set; }
    public UIElement TypeUI { get; set; }
}

public sealed class SystemFunctionNamespaceStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class SystemFunctionStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class TableRelationStepViewModel : NodePathStepViewModel
{
    public string TableName { get; set; }
    public string FieldName { get; set; }
}

public sealed class ThisStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class TriggerStepViewModel : NodePathStepViewModel
{
    /// <summary>
    /// GetDepth places the children of a trigger that has a parent one level deeper than other
    /// steps.
    /// </summary>
    public string Name { get; set; }
}

public sealed class TypeDefinitionStepViewModel : NodePathStepViewModel
{
    public UIElement TypeUI { get; set; }
}

public sealed class UnresolvedStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class VariableDeclarationsStepViewModel : NodePathStepViewModel
{
    public bool IsProtected { get; set; }
}

public sealed class VariableStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public bool IsTextConstant { get; set; }
    public bool IsLocal { get; set; }
    public bool IsProtected { get; set; }
    public UIElement TypeUI { get; set; }
}

public sealed class ViewPropertyStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public string Value { get; set; }
}

public sealed class XmlPortElementStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
    public Cal.NodePath.XmlPortElementKind ElementKind { get; set; }
    public Cal.NodePath.XmlPortSourceKind SourceKind { get; set; }
}

public sealed class XmlPortFieldAttributeStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class XmlPortFieldElementStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class XmlPortTableElementStepViewModel : NodePathStepViewModel
{
    public string TableElementName { get; set; }
    public UIElement TypeUI { get; set; }
}

public sealed class XmlPortTextAttributeStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class XmlPortTextElementStepViewModel : NodePathStepViewModel
{
    public string Name { get; set; }
}

public sealed class DataTypeStepViewModel : NodePathStepViewModel
{
    public TypeId TypeId { get; set; }
    /// <summary>
    /// builtInFunctionTypeStep writes the object's name here when the function is called on an
    /// object, and "" otherwise.
    /// </summary>
    public string InstanceObjectTypeName { get; set; }
    /// <summary>
    /// False for null as well as for an empty name. A type step made for a function with no
    /// instance object therefore reports false.
    /// </summary>
    public bool HasInstanceObjectType => !string.IsNullOrEmpty(InstanceObjectTypeName);
}
