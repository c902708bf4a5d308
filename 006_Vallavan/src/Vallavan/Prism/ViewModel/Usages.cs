/*
 * Holds the view models behind a usages view: a filter object and the row objects of the usage
 * tree. UsagesFilterViewModel keeps the search text, the field-filter mode and its toggles, and
 * the temporary-record and by-reference filters. Most of its setters raise one shared change event
 * only when a value really changes, and consumers listen to that event through FilterChanged.
 * SuspendFilter can hold back notifications while several values are set together. The row types,
 * from module to code line, each give a UsageForest key, an optional link, a header style and
 * clipboard text. UsagesScenarioViewModel pairs a search target with a source-object filter.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Workspace;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Filter state for the usages view. Each field-filter toggle setter sends a telemetry event with
/// the workspace id before it fires filterChanged. The save commands copy the current toggles into
/// PrismSettings as the new defaults.
/// </summary>
[Serializable]
public sealed class UsagesFilterViewModel : ValidatingViewModel, IAsyncDisposable
{
    /// <summary>
    /// Used here only to supply the workspace id for telemetry events.
    /// </summary>
    internal readonly IMemorySafeWorkspaceService workspace;
    /// <summary>
    /// Stores the default toggle values. IsDefaultFieldFilters compares against them, and the save
    /// commands write into them.
    /// </summary>
    internal readonly PrismSettings settings;

    /// <summary>
    /// The single notification source for every filter change. SetFilter, SearchExpression, each
    /// toggle setter and TriggerChange fire it, and SuspendFilter holds it back.
    /// </summary>
    internal readonly RefCountedSuspendableEvent<Unit> filterChanged = new();
    /// <summary>
    /// isFieldSearch, isRecordBuiltInFunctionSearch and hasFilterSettings are never written in this
    /// class. They are internal so other code in the assembly can set them, and they are only read
    /// here through their getter-only properties.
    /// </summary>
    internal bool isFieldSearch;
    internal bool isRecordBuiltInFunctionSearch;
    internal bool hasFilterSettings;
    internal bool isFilterPanelVisible;
    internal bool includeUnpinned;
    internal string? searchExpression;
    /// <summary>
    /// Null when the search text is empty or whitespace. It is kept in step with searchExpression
    /// only by the SearchExpression setter, so writing either field directly leaves the two out of
    /// sync.
    /// </summary>
    internal FSharpOption<Regex>? searchRegularExpression;
    /// <summary>
    /// Picks which toggle group counts. AssignAndRead uses the five assignAndRead* fields, and any
    /// other value uses the two assignOnly* fields.
    /// </summary>
    internal FieldFilterEnum fieldFilter;
    internal bool assignAndReadTransferFields;
    internal bool assignAndReadMessageParameters;
    internal bool assignAndReadClearRecord;
    internal bool assignAndReadProperties;
    internal bool assignAndReadKeyDefinitions;
    internal bool assignOnlyTransferFields;
    internal bool assignOnlyClearRecord;
    internal ByReferenceParameterFilterEnum byReferenceParameterFilter;
    internal TemporaryRecordFilterEnum temporaryRecordFilter;

    /// <summary>
    /// Assigns through SetAndThen and fires filterChanged only when SetAndThen returns true.
    /// Re-assigning the current value therefore raises no filter event. CallerMemberName passes the
    /// calling property's name.
    /// </summary>
    internal void SetFilter<T>(ref T field, T value, [CallerMemberName] string memberName = "")
    {
        if (SetAndThen(ref field, value, memberName))
        {
            // F# Unit is represented as null in .NET, so null is the unit value passed to
            // subscribers.
            filterChanged.Trigger(null);
        }
    }

    /// Raised when the active filter changes.
    public event FSharpHandler<Unit> FilterChanged
    {
        // Handlers attach straight to the inner event, so they receive every trigger that is not
        // held back by a suspension.
        add => filterChanged.Event.AddHandler(value);
        remove => filterChanged.Event.RemoveHandler(value);
    }

    /// Whether the inline filter list is expanded.
    public bool IsFilterPanelVisible
    {
        get => isFilterPanelVisible;
        // Uses Set rather than SetFilter, because showing or hiding the panel is not a filter
        // change and must not fire FilterChanged.
        set => Set(ref isFilterPanelVisible, value);
    }

    public bool IncludeUnpinned
    {
        get => includeUnpinned;
        // Goes through SetFilter, so it fires the filter event but sends no telemetry, unlike the
        // field toggles.
        set => SetFilter(ref includeUnpinned, value);
    }

    public bool IsDefaultFieldFilters
    {
        // In AssignAndRead mode all five assign-and-read toggles must equal their saved defaults.
        // In any other mode only the two assign-only toggles are compared. For example, in
        // AssignOnly mode with both assign-only toggles at their defaults, the result is true even
        // if every assign-and-read toggle differs.
        get => fieldFilter switch
        {
            FieldFilterEnum.AssignAndRead => assignAndReadTransferFields == settings.DefaultAssignAndReadTransferFields
                                             && assignAndReadClearRecord == settings.DefaultAssignAndReadClearRecord
                                             && assignAndReadKeyDefinitions == settings.DefaultAssignAndReadKeyDefinitions
                                             && assignAndReadProperties == settings.DefaultAssignAndReadProperties
                                             && assignAndReadMessageParameters == settings.DefaultAssignAndReadMessageParameters,
            _ => assignOnlyClearRecord == settings.DefaultAssignOnlyClearRecord
                 && assignOnlyTransferFields == settings.DefaultAssignOnlyTransferFields
        };
    }

    /// <summary>
    /// Can be true only in AssignAndRead mode. In any other mode it is false even when
    /// IsDefaultFieldFilters is true.
    /// </summary>
    public bool IsDefault => fieldFilter switch
    {
        FieldFilterEnum.AssignAndRead => IsDefaultFieldFilters,
        _ => false
    };

    /// Suspends filter-change notifications until the returned IDisposable is disposed.
    public IDisposable SuspendFilter() => filterChanged.Suspend();

    /// Triggers the filter-change notification that consumers subscribe to.
    public void TriggerChange() => filterChanged.Trigger(null);

    /// Raises change notifications for the save-default commands and their enabled state.
    public void OnSaveCommandsChanged() => OnPropertiesChanged(nameof(IsSaveDefaultAssignAndRead), nameof(SaveDefaultAssignAndReadCommand),
                                                               nameof(IsSaveDefaultAssignOnly), nameof(SaveDefaultAssignOnlyCommand));

    /// <summary>
    /// HasFilterSettings, IsRecordBuiltInFunctionSearch and SearchRegularExpression expose their
    /// fields without setters.
    /// </summary>
    public bool HasFilterSettings => hasFilterSettings;

    public bool IsRecordBuiltInFunctionSearch => isRecordBuiltInFunctionSearch;

    public FSharpOption<Regex>? SearchRegularExpression => searchRegularExpression;

    public string SearchExpression
    {
        get => searchExpression;
        set
        {
            if (SetAndThen(ref searchExpression, value))
            {
                // The regex is rebuilt before the trigger below, so handlers that read
                // SearchRegularExpression see the pattern for the new text. Setting empty text
                // clears it to null, which means no text filter.
                searchRegularExpression = string.IsNullOrWhiteSpace(searchExpression) ? null : FSharpOption<Regex>.Some(
                    TextPattern.ToRegex(searchExpression, TextSearchKind.SubstringWithWildcards));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool IsFieldSearch => isFieldSearch;

    public FieldFilterEnum FieldFilter
    {
        get => fieldFilter;
        // IsSaveDefaultAssignOnly, IsSaveDefaultAssignAndRead, IsDefault and IsDefaultFieldFilters
        // all derive from this value. OnSaveCommandsChanged is there to raise notifications for
        // the save-related ones.
        set => SetFilter(ref fieldFilter, value);
    }

    public bool AssignAndReadTransferFields
    {
        get => assignAndReadTransferFields;
        set
        {
            // Every toggle setter follows the same order. Store the value, send telemetry naming
            // the toggle and its new value, then fire filterChanged. Nothing happens if the value
            // is unchanged.
            if (SetAndThen(ref assignAndReadTransferFields, value))
            {
                // The anonymous object's property name labels which toggle changed, and the
                // payload carries the new value.
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignAndReadTransferFields = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignAndReadMessageParameters
    {
        get => assignAndReadMessageParameters;
        set
        {
            // Same pattern as the other toggles: telemetry with this toggle's name, then the
            // filter event.
            if (SetAndThen(ref assignAndReadMessageParameters, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignAndReadMessageParameters = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignAndReadClearRecord
    {
        get => assignAndReadClearRecord;
        set
        {
            if (SetAndThen(ref assignAndReadClearRecord, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignAndReadClearRecord = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignAndReadProperties
    {
        get => assignAndReadProperties;
        set
        {
            if (SetAndThen(ref assignAndReadProperties, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignAndReadProperties = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignAndReadKeyDefinitions
    {
        get => assignAndReadKeyDefinitions;
        set
        {
            // Same pattern, for the key-definitions toggle.
            if (SetAndThen(ref assignAndReadKeyDefinitions, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignAndReadKeyDefinitions = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignOnlyTransferFields
    {
        get => assignOnlyTransferFields;
        set
        {
            if (SetAndThen(ref assignOnlyTransferFields, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignOnlyTransferFields = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public bool AssignOnlyClearRecord
    {
        get => assignOnlyClearRecord;
        set
        {
            // Same pattern, for the assign-only clear-record toggle.
            if (SetAndThen(ref assignOnlyClearRecord, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowFieldFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { AssignOnlyClearRecord = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public ByReferenceParameterFilterEnum ByReferenceParameterFilter
    {
        get => byReferenceParameterFilter;
        set
        {
            // This setter and the temporary-record one report UsagesWindowTemporaryFilterChange
            // rather than the field-filter telemetry kind.
            if (SetAndThen(ref byReferenceParameterFilter, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowTemporaryFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { ByReferenceParameterFilter = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    public TemporaryRecordFilterEnum TemporaryRecordFilter
    {
        get => temporaryRecordFilter;
        set
        {
            if (SetAndThen(ref temporaryRecordFilter, value))
            {
                FeatureTelemetry.Trigger(TelemetryEventKind.UsagesWindowTemporaryFilterChange, FSharpOption<WorkspaceId>.Some(workspace.Id), null,
                    FSharpOption<object>.Some(new { TemporaryRecordFilter = value }));
                filterChanged.Trigger(null);
            }
        }
    }

    /// <summary>
    /// These two values are the can-execute conditions of the two save commands, so only the
    /// command for the active mode is enabled.
    /// </summary>
    public bool IsSaveDefaultAssignOnly => fieldFilter == FieldFilterEnum.AssignOnly;
    public bool IsSaveDefaultAssignAndRead => fieldFilter == FieldFilterEnum.AssignAndRead;

    /// <summary>
    /// An expression-bodied property, so each read calls Command.Sync again. The action flips the
    /// panel's visibility.
    /// </summary>
    public IRelayCommand<object> ToggleFilterPanelCommand => Command.Sync<object>(
        FuncConvert.FromAction<object>(_ => IsFilterPanelVisible = !IsFilterPanelVisible), null);

    /// <summary>
    /// Copies all five current assign-and-read toggles into the settings defaults. Right after this
    /// runs, IsDefaultFieldFilters is true in AssignAndRead mode.
    /// </summary>
    public IRelayCommand<object> SaveDefaultAssignAndReadCommand => Command.Sync<object>(
        FuncConvert.FromAction<object>(_ =>
        {
            settings.DefaultAssignAndReadTransferFields = assignAndReadTransferFields;
            settings.DefaultAssignAndReadClearRecord = assignAndReadClearRecord;
            settings.DefaultAssignAndReadProperties = assignAndReadProperties;
            settings.DefaultAssignAndReadKeyDefinitions = assignAndReadKeyDefinitions;
            settings.DefaultAssignAndReadMessageParameters = assignAndReadMessageParameters;
        }),
        FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => IsSaveDefaultAssignAndRead)));

    /// <summary>
    /// Copies only the two assign-only toggles. It is enabled only while fieldFilter is AssignOnly.
    /// </summary>
    public IRelayCommand<object> SaveDefaultAssignOnlyCommand => Command.Sync<object>(
        FuncConvert.FromAction<object>(_ =>
        {
            settings.DefaultAssignOnlyTransferFields = assignOnlyTransferFields;
            settings.DefaultAssignOnlyClearRecord = assignOnlyClearRecord;
        }),
        FSharpOption<FSharpFunc<object, bool>>.Some(FuncConvert.FromFunc<object, bool>(_ => IsSaveDefaultAssignOnly)));

    /// The filter holds nothing to release (its change event keeps no resources).
    ValueTask IAsyncDisposable.DisposeAsync() => ValueTask.CompletedTask;
}

[Serializable]
public abstract partial class UsageDataViewModel(IMemorySafeWorkspaceService workspace, bool isUsage) : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    /// <summary>
    /// Base row: each subclass decides its tree key, link, header style and clipboard text. isUsage
    /// comes from the constructor argument.
    /// </summary>
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal bool isUsage = isUsage;

    public abstract UsageForest.Key Key { get; }

    public abstract FSharpOption<Link> Link { get; }

    public abstract HeaderVisualStyle HeaderVisualStyle { get; }

    public abstract string GetClipboardLine(bool isDiagnostic);

    /// <summary>
    /// Maps each flag that CodeUsageFlagsModule.enumerate yields from the row's CodeUsageFlags to
    /// its name, and joins the names with ", ". For example, if the enumeration yields Assignment
    /// then Reference, the result is "Assignment, Reference". A value not listed becomes "Unknown".
    /// </summary>
    public string CodeUsageFlagsCollectionString => string.Join(", ", SeqModule.Map(FuncConvert.FromFunc<CodeUsageFlags, string>(v => v switch
    {
        CodeUsageFlags.Assignment => "Assignment",
        CodeUsageFlags.CalcFormula => "CalcFormula",
        CodeUsageFlags.Address => "Address",
        CodeUsageFlags.Reference => "Reference",
        CodeUsageFlags.OutgoingParameter => "OutgoingParameter",
        CodeUsageFlags.IncomingParameter => "IncomingParameter",
        CodeUsageFlags.OperationArgument => "OperationArgument",
        CodeUsageFlags.ExternalReference => "ExternalReference",
        CodeUsageFlags.OperationArgumentOutgoingRef => "OperationArgumentOutgoingRef",
        CodeUsageFlags.OperationArgumentIncomingRef => "OperationArgumentIncomingRef",
        _ => "Unknown"
    }), CodeUsageFlagsModule.enumerate(CodeUsageFlags)));

    /// <summary>
    /// Setter only: the flag can be changed through binding but is not read back through this
    /// property.
    /// </summary>
    public bool IsUsage { set => Set(ref isUsage, value); }
}

/// <summary>
/// Row for a module. It always passes isUsage false to the base.
/// </summary>
[Serializable]
public sealed class ModuleUsageDataViewModel(IMemorySafeWorkspaceService workspace, Guid moduleId, Module details) : UsageDataViewModel(workspace, false)
{
    /// <summary>
    /// A separate field from the base's workspace field of the same name. Both hold the same
    /// constructor argument.
    /// </summary>
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal readonly Guid moduleId = moduleId;
    internal readonly Module details = details;

    /// <summary>A module row has no link: its key is that of no object and its header is a module's.</summary>
    public override UsageForest.Key Key => UsageForest.Key.NewObject(-1);
    public override FSharpOption<Link> Link => null;
    public override HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Module;
    /// <summary>
    /// The display name is the module's own name from its details.
    /// </summary>
    public override string Name => details.Name;

    /// <summary>Modules order by their place among the workspace's module dependencies.</summary>
    public int TopologicalSortOrder => workspace.Symbols.TopologicalSortOrder(moduleId);

    /// <summary>Going to a module row selects the module in the workspace.</summary>
    public override ICommand NavigateCommand => Command.Sync<object>(new h.ae.UsageData.SelectModuleCommand(this), null);

    public override string GetClipboardLine(bool isDiagnostic)
    {
        // Diagnostic text adds a "[Module]" prefix. For publisher P and name N it gives "[Module]
        // P N", and without the prefix "P N".
        return isDiagnostic
            ? $"[Module] {details.Publisher} {Name}"
            : $"{details.Publisher} {Name}";
    }
}

/// <summary>
/// Row for an object. It counts as a usage exactly when usage metadata was supplied.
/// </summary>
[Serializable]
public sealed class ObjectUsageDataViewModel(
    IMemorySafeWorkspaceService workspace,
    Link link,
    QualifiedObjectReference objectReference,
    FSharpValueOption<ObjectUsageMetadata> voptMetadata) : UsageDataViewModel(workspace, voptMetadata.IsSome)
{
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal readonly Link link = link;
    internal readonly QualifiedObjectReference objectReference = objectReference;
    internal readonly FSharpValueOption<ObjectUsageMetadata> metadata = voptMetadata;

    /// <summary>
    /// Keyed at object level by the link's context-free object symbol.
    /// </summary>
    public override UsageForest.Key Key => UsageForest.Key.NewObject(link.ContextFreeObjectSymbol(workspace.Symbols));
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
    public override HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Object;

    /// <summary>
    /// Turns the value option into a nullable result, which is null when no metadata was given.
    /// </summary>
    public ObjectUsageMetadata? Metadata => metadata is { IsSome: true } value ? value.Value : null;

    public ObjectType Type => objectReference.Object.Type;
    public string TypeName => ObjectTypeNameExtensions.label(objectReference.Object.Type);
    public int TypeSortOrder => objectReference.Object.Type.SortOrder();

    public int? ObjectId
    {
        get
        {
            // Two lookups: first the object symbol, then its id. Either one can be missing, and
            // then the result is null.
            FSharpValueOption<int> symbol = link.TryContextFreeObjectSymbol(workspace.Symbols);
            FSharpValueOption<int> id = symbol is { IsSome: true } value ? workspace.Symbols.Id(value.Value) : FSharpValueOption<int>.ValueNone;
            return id is { IsSome: true } value2 ? value2.Value : null;
        }
    }

    public override string? Name
    {
        get
        {
            // Uses the last segment of the qualified name. An empty qualified name gives null.
            return objectReference.Object.Reference.qname is { Length: > 0 } name
                ? name.Last.Name
                : null;
        }
    }

    /// <summary>
    /// A row with no name never matches the search regex.
    /// </summary>
    public override bool NodeMatches(Regex regex) => Name is { } name && regex.IsMatch(name);
    public override FSharpOption<DeclarationReference> DeclarationReference =>
        FSharpOption<DeclarationReference>.Some(Vallavan.Semantics.DeclarationReference.NewObjectReference(link.ObjectReference));
    public override string GetClipboardLine(bool isDiagnostic)
    {
        // The object type is written with its default string form before the name.
        return isDiagnostic
            ? $"[Object] {objectReference.Object.Type} {Name}"
            : $"{objectReference.Object.Type} {Name}";
    }
}

/// <summary>
/// Row for an object relation. It always passes isUsage true.
/// </summary>
[Serializable]
public sealed class ObjectRelationUsageDataViewModel(IMemorySafeWorkspaceService workspace, ObjectUsageMetadata metadata, Link link)
    : UsageDataViewModel(workspace, true)
{
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal readonly ObjectUsageMetadata metadata = metadata;
    internal readonly Link link = link;

    /// <summary>
    /// Maps metadata tag 1 to -2, tag 2 to -1 and any other tag to -3, all below zero.
    /// </summary>
    public int LocalKey => metadata.Tag switch
    {
        1 => -2,
        2 => -1,
        _ => -3
    };

    /// <summary>A relation row sits under its object, ordered by LocalKey ahead of the code rows.</summary>
    public override UsageForest.Key Key => UsageForest.Key.NewLocal(link.ContextFreeObjectSymbol(workspace.Symbols), LocalKey);
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
    public override HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Object;

    public override string GetClipboardLine(bool isDiagnostic)
    {
        // Name is not overridden here, so the base value is used. The non-diagnostic text falls
        // back to an empty string when it is null.
        return isDiagnostic
            ? $"[ObjectRelation] {Name}"
            : Name?.ToString() ?? "";
    }
}

/// <summary>
/// Row for a declaration. declRef sets the header style and local key, globalDeclRef is what
/// DeclarationReference exposes, local gives the kind and name, and link gives the tree key.
/// </summary>
[Serializable]
public sealed class DeclarationUsageDataViewModel(IMemorySafeWorkspaceService workspace, DeclarationReference declRef, CodeUsageFlags codeUsageFlags, DeclarationReference globalDeclRef, Link local, Link link)
    : UsageDataViewModel(workspace, false)
{
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal readonly DeclarationReference declRef = declRef;
    internal readonly CodeUsageFlags codeUsageFlags = codeUsageFlags;
    internal readonly DeclarationReference globalDeclRef = globalDeclRef;
    internal readonly Link local = local;
    internal readonly Link link = link;

    public string Kind => local.SyntaxType;
    public override HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyleMapExtensions.toHeaderVisualStyle(declRef);

    /// <summary>
    /// -1 when the declaration reference has no local key.
    /// </summary>
    public int LocalKey => declRef.TryLocalKey is { IsSome: true } vopt ? vopt.Value : -1;
    /// <summary>
    /// Keyed at object level. LocalKey is exposed separately and is not part of this key.
    /// </summary>
    public override UsageForest.Key Key => UsageForest.Key.NewObject(link.ContextFreeObjectSymbol(workspace.Symbols));
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
    public override string Name => local.Name;
    /// <summary>
    /// Matches on the local link's name.
    /// </summary>
    public override bool NodeMatches(Regex regex) => regex.IsMatch(Name);
    public override FSharpOption<DeclarationReference> DeclarationReference => FSharpOption<DeclarationReference>.Some(globalDeclRef);
    public override CodeUsageFlags CodeUsageFlags => codeUsageFlags;

    public override string GetClipboardLine(bool isDiagnostic)
    {
        // For a syntax type T and name N, the diagnostic text is "[Declaration/T] N", otherwise "T
        // N".
        return isDiagnostic
            ? $"[Declaration/{local.SyntaxType}] {Name}"
            : $"{local.SyntaxType} {Name}";
    }
}

/// <summary>
/// Row for a single source line. Its tree key is passed in by the caller instead of being derived.
/// </summary>
[Serializable]
public sealed class CodeLineUsageDataViewModel(IMemorySafeWorkspaceService workspace, Link link, FSharpValueOption<int> lineNo, string line, UsageForest.Key key, FSharpValueOption<bool> isSkipped, CodeUsageFlags codeUsageFlags)
    : UsageDataViewModel(workspace, false)
{
    internal readonly Link link = link;
    internal readonly FSharpValueOption<int> lineNo = lineNo;
    internal readonly string line = line;
    internal readonly UsageForest.Key key = key;
    internal readonly FSharpValueOption<bool> isSkipped = isSkipped;
    internal readonly CodeUsageFlags codeUsageFlags = codeUsageFlags;

    /// <summary>
    /// LineNo and IsSkipped turn their value options into nullable values, so either can be null.
    /// </summary>
    public int? LineNo => lineNo is { IsSome: true } value ? value.Value : null;
    /// <summary>A line row's name is the line's text.</summary>
    public override string Name => line;
    public bool? IsSkipped => isSkipped is { IsSome: true } value ? value.Value : null;

    public int LocalKey => link.LocalKey;
    public override UsageForest.Key Key => key;
    public override FSharpOption<Link> Link => FSharpOption<Link>.Some(link);
    public override HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Uncategorized;

    public override string GetClipboardLine(bool isDiagnostic)
    {
        if (isDiagnostic)
        {
            // The detailed form needs a non-negative local key, a line number and a skipped flag.
            // If any is missing, the plain "[Code]" form is used.
            if (link.LocalKey >= 0 && lineNo is { IsSome: true } number && isSkipped is { IsSome: true } skipped)
            {
                return skipped.Value
                    ? $"[Code/L#{number.Value.ToString(CultureInfo.InvariantCulture)}@{link.LocalKey.ToString(CultureInfo.InvariantCulture)}] {line}"
                    : $"[Code] {line}";
            }
            return $"[Code] {line}";
        }

        if (lineNo is { IsSome: true } value)
        {
            return isSkipped is { IsSome: true, Value: true }
                ? $"L#{value.Value.ToString(CultureInfo.InvariantCulture)}↷ {line}"
                : $"L#{value.Value.ToString(CultureInfo.InvariantCulture)} {line}";
        }
        // With no line number, only the text is copied, or an empty string if it is null.
        return line ?? "";
    }
}

/// <summary>
/// Pairs a search target with the filter on source objects.
/// </summary>
[Serializable]
public sealed class UsagesScenarioViewModel(IMemorySafeWorkspaceService workspace, DeclarationReference target, SearchObjectFilter sourceObjectFilter) : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
    internal readonly IMemorySafeWorkspaceService workspace = workspace;
    internal readonly DeclarationReference target = target;
    internal readonly SearchObjectFilter sourceObjectFilter = sourceObjectFilter;

    /// <summary>
    /// True only for the Single case of the source-object filter.
    /// </summary>
    public bool SourceObjectVisibility => sourceObjectFilter is SearchObjectFilter.Single;
}
