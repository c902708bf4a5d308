/*
 * Defines the view models for single steps of a node path, each a NodePathStepViewModel subclass.
 * Each holds internal semantic data (an identifier, a step record or an object reference) that
 * code elsewhere in the assembly sets, and turns that data into display strings each time a
 * property is read, with no caching. Absent F# optional values become null strings: an
 * FSharpOption of None is null in .NET, and an FSharpValueOption is checked through IsSome.
 * ReportAddDataItemsStepViewModel and PageActionRefStepViewModel also override SyntaxName by
 * rendering a node type with ToPrettyString.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System.Reactive.Subjects;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

public sealed class ReportAddColumnsStepViewModel : NodePathStepViewModel
{
    internal FSharpValueOption<ObjectReference> tableReference;

    internal Identifier anchor;

    public string AnchorName => anchor.Name;

    /// <summary>
    /// Returns a function rather than a value. When its argument is ValueSome, the function returns
    /// the inner option unchanged. Otherwise it falls back to the qualified name of the table
    /// reference. For example, ValueSome(ValueNone) yields ValueNone, not the fallback, so an
    /// explicit "no name" overrides the reference.
    /// </summary>
    public FSharpFunc<FSharpValueOption<FSharpValueOption<QualifiedName>>, FSharpValueOption<QualifiedName>> TableName
    {
        get
        {
            // The fallback is worked out once, when the getter runs, and the closure captures it.
            // Without a table reference, the fallback is ValueNone.
            FSharpValueOption<QualifiedName> qualifiedName = tableReference.IsSome
                ? ReferenceExtensions.TryGetQualifiedName(tableReference.Item.Reference)
                : FSharpValueOption<QualifiedName>.ValueNone;
            return FSharpFunc<FSharpValueOption<FSharpValueOption<QualifiedName>>, FSharpValueOption<QualifiedName>>.FromConverter(
                value => value.IsSome ? value.Item : qualifiedName);
        }
    }
}

public sealed class ReportAddDataItemsStepViewModel : NodePathStepViewModel
{
    internal Semantics.ReportAddDataItemsStep step;

    /// <summary>
    /// Renders the node type for adding data items at step.Positioning, using the same
    /// ToPrettyString arguments as PageActionRefStepViewModel.SyntaxName.
    /// </summary>
    public override string SyntaxName => OutlineNodeTypes.AddDataItemsTo(step.Positioning).ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    public string AnchorName => step.Anchor.Name;
}

public sealed class ReportModifyDataItemStepViewModel : NodePathStepViewModel
{
    internal Identifier anchor;

    public string AnchorName => anchor.Name;
}

public sealed class QueryDataItemStepViewModel : NodePathStepViewModel
{
    internal ObjectReference tableReference;

    internal Identifier id;

    public string Name => id.Name;

    public string TableName
    {
        get
        {
            // When the reference yields no name, TableName is null rather than an empty string.
            FSharpValueOption<string> name = ReferenceExtensions.TryGetName(tableReference.Reference);
            return name.IsSome ? name.Item : null;
        }
    }
}

public sealed class QueryColumnStepViewModel : NodePathStepViewModel
{
    internal Semantics.QueryColumnStep step;

    public string Name => step.Name.Name;

    public string DataItemTableName
    {
        get
        {
            FSharpOption<ObjectReference> table = step.DataItemTable;
            // An FSharpOption of None is represented as null, so this check means the column has
            // no data item table.
            if (table == null)
            {
                return null;
            }
            FSharpValueOption<string> name = ReferenceExtensions.TryGetName(table.Value.Reference);
            return name.IsSome ? name.Item : null;
        }
    }

    /// <summary>
    /// The null-conditional operator yields null when Field is None.
    /// </summary>
    public string FieldName => step.Field?.Value.Name;
}

public sealed class QueryFilterStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class XmlPortTableElementStepViewModel : NodePathStepViewModel
{
    internal IWorkspaceService workspace;

    internal TypeDefinition td;

    internal Identifier tableElement;

    internal Semantics.NodePath nodePath;

    public string TableElementName => tableElement.Name;
}

public sealed class XmlPortTextElementStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class XmlPortTextAttributeStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class XmlPortFieldElementStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class XmlPortFieldAttributeStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class PageControlStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageControlStep step;

    public string Name => Extensions.GetIdentifier(step.Control).Name;

    /// <summary>
    /// Nullable so that a control without a sub-object reference reports null instead of a default
    /// ObjectType.
    /// </summary>
    public ObjectType? SubObjectType => step.SubObjectReference?.Value.Type;

    /// <summary>
    /// Returns null both when there is no sub-object reference and when the reference has no name.
    /// </summary>
    public string SubObjectName
    {
        get
        {
            FSharpOption<ObjectReference> subObject = step.SubObjectReference;
            if (subObject == null)
            {
                return null;
            }
            FSharpValueOption<string> name = ReferenceExtensions.TryGetName(subObject.Value.Reference);
            return name.IsSome ? name.Item : null;
        }
    }
}

public sealed class PageControlAreaStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class PageControlChangeStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageControlChangeStep step;

    public string AnchorName => Extensions.GetIdentifier(step.Change).Name;

    /// <summary>
    /// Builds a new F# list on every read, keeping the order of step.AdditionalIdentifiers and
    /// mapping each identifier to its name.
    /// </summary>
    public FSharpList<string> AdditionalNames => ListModule.Map(FSharpFunc<Identifier, string>.FromConverter((Identifier id) => id.Name), step.AdditionalIdentifiers);
}

public sealed class PageActionStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageActionStep step;

    public string Name => Extensions.GetIdentifier(step.Action).Name;

    /// <summary>
    /// Null when the action has no run object reference.
    /// </summary>
    public ObjectType? RunObjectType => step.RunObjectReference?.Value.Type;

    /// <summary>
    /// Follows the same null rules as PageControlStepViewModel.SubObjectName: null for a missing
    /// reference or a missing name.
    /// </summary>
    public string RunObjectName
    {
        get
        {
            FSharpOption<ObjectReference> runObject = step.RunObjectReference;
            if (runObject == null)
            {
                return null;
            }
            FSharpValueOption<string> name = ReferenceExtensions.TryGetName(runObject.Value.Reference);
            return name.IsSome ? name.Item : null;
        }
    }
}

public sealed class PageActionRefStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageActionRefStep step;

    /// <summary>
    /// Derives the label from the syntax node type of the action itself, not from the referenced
    /// action.
    /// </summary>
    public override string SyntaxName => ALSyntaxExtensions.GetNodeType(step.Action).ToPrettyString(FSharpOption<bool>.Some(true), FSharpOption<bool>.Some(false));

    public string Name => Extensions.GetIdentifier(step.Action).Name;

    /// <summary>
    /// Names the referenced action, whereas Name comes from the identifier of this step's action
    /// node.
    /// </summary>
    public string ActionName => step.ActionReference.Name;
}

public sealed class PageActionAreaStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class PageActionChangeStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageActionChangeStep step;

    public string AnchorName => Extensions.GetIdentifier(step.Change).Name;

    public FSharpList<string> AdditionalNames => ListModule.Map(FSharpFunc<Identifier, string>.FromConverter((Identifier id) => id.Name), step.AdditionalIdentifiers);
}

public sealed class PageViewStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class PageViewChangeStepViewModel : NodePathStepViewModel
{
    internal Semantics.PageViewChangeStep step;

    public string AnchorName
    {
        get
        {
            // Uses TryGetIdentifier, so AnchorName can be null here. The other change steps call
            // GetIdentifier instead.
            FSharpOption<Identifier> anchor = Extensions.TryGetIdentifier(step.Change);
            return anchor?.Value.Name;
        }
    }

    public FSharpList<string> AdditionalNames => ListModule.Map(FSharpFunc<Identifier, string>.FromConverter((Identifier id) => id.Name), step.AdditionalIdentifiers);

    /// <summary>
    /// Read directly from step.LinkId, with no option check.
    /// </summary>
    public string LinkId => step.LinkId.Name;
}

public sealed class EnumValueStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class DotNetAssemblyStepViewModel : NodePathStepViewModel
{
    internal Identifier id;

    public string Name => id.Name;
}

public sealed class DotNetTypeStepViewModel : NodePathStepViewModel
{
    internal Semantics.DotNetTypeStep step;

    public string Name => step.Identifier.Name;

    /// <summary>
    /// Null when the type step has no alias.
    /// </summary>
    public string Alias => step.Alias?.Value.Name;
}

public sealed class EventSubscriberStepViewModel : NodePathStepViewModel
{
    internal Extensions.EventSubscriberReference step;

    public string FieldName => step.Field?.Value.Name;

    /// <summary>
    /// Not nullable, because the subscriber always carries an object reference. Only its name
    /// lookup can fail, which makes ObjectName null.
    /// </summary>
    public ObjectType ObjectType => step.ObjectReference.Type;

    public string ObjectName
    {
        get
        {
            FSharpValueOption<string> name = ReferenceExtensions.TryGetName(step.ObjectReference.Reference);
            return name.IsSome ? name.Item : null;
        }
    }
}

public sealed class DataTypeStepViewModel : NodePathStepViewModel
{
    internal TypeId typeId;

    internal FSharpValueOption<QualifiedObjectReference> instanceObjectTypeOpt;

    public bool HasInstanceObjectType => instanceObjectTypeOpt.IsSome;

    /// <summary>
    /// Returns an empty string rather than null when no instance object type is present. Callers
    /// can check HasInstanceObjectType to tell the two cases apart.
    /// </summary>
    public string InstanceObjectTypeName => instanceObjectTypeOpt.IsSome
        ? ReferenceExtensions.ToNameString(instanceObjectTypeOpt.Item.Object.Reference)
        : "";
}
