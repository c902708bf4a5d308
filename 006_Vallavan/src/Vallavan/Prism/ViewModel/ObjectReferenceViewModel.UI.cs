/*
 * Presents an object reference to the UI through display text, sort keys, status, pills, and
 * clickable text containers with a context menu. Nearly all values are derived on read from the
 * shared reference fields and the lazily computed symbol, index node and qualified reference,
 * queried through context.Symbols. Most members return an empty string, -1 or null when a lazy
 * value is absent. Pills are assembled in a fixed order from the pill text properties and cached
 * on first read. Navigation hooks subscribe to mouse-up events and hand the subscription to the
 * context.
 */
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Microsoft.FSharp.Control;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;

namespace Vallavan.Prism.ViewModel;

public sealed partial class ObjectReferenceViewModel
{
    // The qualified object reference, when it resolves.
    public object? NameReference => qualifiedObjectRef.Value is FSharpOption<QualifiedObjectReference> some ? some.Value : null;

    //
    public QualifiableObjectReference GetObjectReference(ReferenceBias bias)
    {
        // Only a reference that can be qualified is re-resolved. Unqualifiable references are
        // returned unchanged.
        if (qualifiableObjectRef.TryQualifiedObjectReference() is FSharpOption<QualifiedObjectReference> some)
        {
            var qualRef = some.Value;
            // The bias selects a unique match by name or by id. When there is not exactly one
            // match the result is null, and the plain qualified reference is used instead.
            var exact = bias.IsName ? context.Symbols.TryExactlyOneNameReference(qualRef) : context.Symbols.TryExactlyOneIdReference(qualRef);
            var resolved = exact is not null ? exact.Value : qualRef;
            // The returned reference always carries a module id, taken from whichever reference
            // was chosen.
            return new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(resolved.Module), resolved.Object);
        }
        return qualifiableObjectRef;
    }

    // Gets the module view model of this object reference.
    public ModuleViewModel Module => moduleDefinition;

    // Gets the compilation unit view model of this object reference.
    public CompilationUnitViewModel CompilationUnit => compilationUnit;

    // Gets the object type view model of this object reference.
    public ObjectTypeViewModel ObjectTypeView => ObjectTypeViewModel.Lookup(qualifiableObjectRef.Object.Type);

    /// <summary>
    /// False when there is no compilation unit, and otherwise the unit's own IsSymbolSource flag.
    /// </summary>
    public bool IsSymbolSource => compilationUnit is not null && compilationUnit.IsSymbolSource;

    //
    public string CompilationUnitPath => compilationUnit is not null ? compilationUnit.Path : "Unknown";

    //
    public string TypeName => qualifiableObjectRef.Object.TypeName;

    //
    public ObjectType ObjectType => qualifiableObjectRef.Object.Type;

    // Object id of the resolved definition, or -1 when unresolved.
    public int Id => lazyNode.Value is FSharpOption<ObjectSymbolIndexNode> some && some.Value.Id is var id && id.IsValueSome ? id.Value : -1;

    //
    public bool HasId => lazyNode.Value is FSharpOption<ObjectSymbolIndexNode> some && some.Value.Id.IsValueSome;

    //
    public bool HasName => !String.IsNullOrWhiteSpace(name);

    //
    public int TopologicalSortOrder => objectTopologicalSortOrder.Value;

    //
    public int TopologicalSortOrderBottomUp => -objectTopologicalSortOrder.Value;

    //
    public Guid ModuleId => moduleDefinition.Id;

    /// <summary>
    /// Appends a full-width asterisk for symbol-source objects, so they get a different group label
    /// from others in the same module name.
    /// </summary>
    public string ModuleNameGroup => ModuleName + (IsSymbolSource ? " ＊" : "");

    //
    public int ModuleSortOrder => moduleDefinition is null ? -1 : context.Symbols.TopologicalSortOrder(moduleDefinition.Id, TopologicalDirection.BottomUp);

    /// <summary>
    /// Nullable by type, but it yields 0 rather than null when there is no id. The explicit
    /// interface Id yields null in that case.
    /// </summary>
    public int? ObjectId => HasId ? Id : 0;

    //
    public string Name => name;

    /// <summary>
    /// The caption is hidden when it equals the name ignoring case. For example, caption "Customer"
    /// with name "CUSTOMER" shows an empty string.
    /// </summary>
    public string CaptionText => String.Equals(caption.Value, name, StringComparison.OrdinalIgnoreCase) ? "" : caption.Value;

    /// <summary>
    /// Formatted reference of the extended object, or empty when there is none. SourceTableText
    /// below follows the same pattern.
    /// </summary>
    public string ExtendsText => extendsObject.Value is FSharpOption<ObjectReference> some ? some.Value.Reference.Format : "";

    public string SourceTableText => sourceTable.Value is FSharpOption<ObjectReference> some ? some.Value.Reference.Format : "";

    /// <summary>
    /// countText renders a zero count as empty text, so zero extensions or publishers show nothing.
    /// </summary>
    public string ExtendedByText => countText(extendedByCount.Value);

    public string EventPublishersText => countText(eventPublisherCount.Value);

    //
    public string NamespaceText
    {
        get
        {
            // Needs a resolved symbol and a namespace for it. The raw name parts are joined with
            // dots, and any missing step gives an empty string.
            if (lazySymbol.Value is var sym && sym.IsValueSome)
            {
                if (context.Symbols.TryNamespaceName(sym.Value) is FSharpOption<NamespaceName> some)
                {
                    var ns = some.Value;
                    return String.Join('.', ns.RawNames);
                }
            }
            return "";
        }
    }

    //
    public string FolderText
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome)
            {
                // Folder segments come from ObjectSourceFolder.segments, given a function that
                // looks up each module's root. The segments are joined with '/', so ["src",
                // "Sales"] becomes "src/Sales".
                if (ObjectSourceFolder.segments(FuncConvert.FromFunc<Guid, FSharpOption<string[]>>(m => ObjectSourceFolder.moduleRoot(context.Symbols, m)), context.Symbols, sym.Value) is FSharpOption<IReadOnlyList<string>> some)
                {
                    var folder = some.Value;
                    return string.Join("/", folder);
                }
            }
            return "";
        }
    }

    //
    public bool IsBookmarked
    {
        get => isBookmarked;
        // Set raises the change notification. The explicit interface setter writes the same field,
        // so both paths stay in step.
        set => Set(ref isBookmarked, value);
    }

    //
    public bool IsHistoric
    {
        get => isHistoric;
        set => Set(ref isHistoric, value);
    }

    //
    public int TypeSortOrder => qualifiableObjectRef.Object.Type.SortOrder();

    //
    public string FullFormat => context.Symbols.ObjectReferenceText(qualifiableObjectRef, ObjectReferenceFormat.Full);

    //
    public string ShortFormat => context.Symbols.ObjectReferenceText(qualifiableObjectRef, ObjectReferenceFormat.Short);

    //
    public string ReferenceFormat => context.Symbols.ObjectReferenceText(qualifiableObjectRef, ObjectReferenceFormat.Reference);

    //
    public void Dereference(ReloadPolicy reloadPolicy, FSharpOption<Link>? sourceLink = default)
    {
        // A reference that does not qualify cannot be dereferenced, and the call returns without
        // navigating.
        if (qualifiedObjectRef.Value is not FSharpOption<QualifiedObjectReference> some)
            return;
        var qualifiedRef = some.Value;
        // We are creating an external link since the type is explicit by the name reference.
        var behavior = LinkNavigationBehaviorOptions.Default;
        // Copies the default behaviour options field by field, replacing only the reload policy
        // with the caller's. The source link is passed through unchanged.
        context.NavigateToLink(new LinkNavigationOptions(
            Link.NewExternalObjectLink(qualifiedRef, FSharpValueOption<ObjectUsageMetadata>.ValueNone),
            sourceLink,
            FSharpOption<LinkNavigationBehaviorOptions>.Some(new LinkNavigationBehaviorOptions(behavior.ShowInBaseObject, reloadPolicy, behavior.EnsureObjectPageShown, behavior.FocusInObjectIndex, behavior.ErrorPolicy))));
    }

    //
    public bool IsAvailable => lazyNode.Value is not null;

    //
    public ObsoleteState? ObsoleteState => lazySymbol.Value is var sym && sym.IsValueSome && context.Symbols.TryObsoleteState(sym.Value) is FSharpOption<ObsoleteState> some
        ? some.Value
        : null;

    //
    public bool IsRemoved => isRemoved.Value;

    //
    public string SubTypePillText
    {
        get
        {
            // Requires a resolved symbol and a codeunit subtype. Normal subtypes are silent; any
            // other subtype becomes a lowercase, dot-separated label through formatPillLabel.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && context.Symbols.TryCodeunitSubtype(sym.Value) is FSharpOption<CodeunitSubtype> subTypeOpt
                && subTypeOpt.Value is var sub
                && !sub.IsNormal)
                return formatPillLabel(sub.ToString()!);
            return "";
        }
    }

    // Pill text for a Page's "PageType". Graph-only enum field.
    public string PageTypePillText
    {
        get
        {
            // Any non-empty page type produces a pill; this property has no default that stays
            // silent.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "PageType") is var pt
                && !string.IsNullOrEmpty(pt))
                return formatPillLabel(pt);
            return "";
        }
    }

    // Pill text for a Report's "ProcessingOnly". Graph-only boolean field.
    public string ProcessingOnlyPillText
    {
        get
        {
            // Option equality requires the property to be present and true. A missing property is
            // None (null), which never equals Some(true).
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryBoolProp(sym.Value, "ProcessingOnly") is var po
                && Equals(po, FSharpOption<bool>.Some(true)))
                return "no·print";
            return "";
        }
    }

    // Pill text for a Table's "DataPerCompany". Graph-only bool, inverted (flagged when false).
    public string GlobalTablePillText
    {
        get
        {
            // Only an explicit false flags the table as global. True or a missing property stays
            // silent.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryBoolProp(sym.Value, "DataPerCompany") is var dpc
                && Equals(dpc, FSharpOption<bool>.Some(false)))
                return "global";
            return "";
        }
    }

    // Pill text for a Codeunit's "SingleInstance". Graph-only boolean flag.
    public string SingletonPillText
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryBoolProp(sym.Value, "SingleInstance") is var si
                && Equals(si, FSharpOption<bool>.Some(true)))
                return "singleton";
            return "";
        }
    }

    // Pill text for a Report's "UseRequestPage". Graph-only boolean field; flags `UseRequestPage = false`.
    // "no·request" tells the reader at a glance that the report runs without showing a request page,
    // which is the configuration worth noting (the default `true` is silent).
    public string NoRequestPagePillText
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryBoolProp(sym.Value, "UseRequestPage") is var urp
                && Equals(urp, FSharpOption<bool>.Some(false)))
                return "no·request";
            return "";
        }
    }

    // Pill text for `Extensible = false` on a Codeunit or Report (sealed against extension).
    public string SealedPillText
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryBoolProp(sym.Value, "Extensible") is var ext
                && Equals(ext, FSharpOption<bool>.Some(false)))
                return "sealed";
            return "";
        }
    }

    // Pill text for `Access = Internal` (Table, Page, Report, or Codeunit).
    public string InternalPillText
    {
        get
        {
            // The 'is string' pattern fails on a missing property, which comes back as null. The
            // value is matched against "Internal" ignoring case.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "Access") is string acc
                && String.Equals(acc, "Internal", StringComparison.OrdinalIgnoreCase))
                return "internal";
            return "";
        }
    }

    // Pill text for a Table whose "TableType" is not the default.
    // Flags data sources that come from outside the standard storage. "Normal" is silent.
    public string ExternalPillText
    {
        get
        {
            // Empty values and "Normal" in any case are silent. Any other non-empty table type
            // yields "external".
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "TableType") is var tt
                && !string.IsNullOrEmpty(tt)
                && !String.Equals(tt, "Normal", StringComparison.OrdinalIgnoreCase))
                return "external";
            return "";
        }
    }

    // Pill text for a Query that exposes an API (`QueryType = API` vs the default `Normal`).
    public string ApiPillText
    {
        get
        {
            // Matches "API" ignoring case; a missing property compares unequal and stays silent.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "QueryType") is var qt
                && String.Equals(qt, "API", StringComparison.OrdinalIgnoreCase))
                return "api";
            return "";
        }
    }

    // Pill text for a Page whose "SourceTableType" is `Temporary`.
    public string TempPillText
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "SourceTableType") is var stt
                && String.Equals(stt, "Temporary", StringComparison.OrdinalIgnoreCase))
                return "temp";
            return "";
        }
    }

    // Pill text for the object's obsolete state. `No` is silent.
    public string ObsoleteStatePillText
    {
        get
        {
            // Checking osOpt against null makes sure the option is Some before Value is read. The
            // No state is silent, and other states go through formatPillLabel.
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && context.Symbols.TryObsoleteState(sym.Value) is var osOpt
                && osOpt is not null
                && osOpt.Value is var os
                && !os.Equals(Syntax.ObsoleteState.No))
                return formatPillLabel(os.ToString()!);
            return "";
        }
    }

    //
    public string SubTypePillToolTip
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && context.Symbols.TryCodeunitSubtype(sym.Value) is FSharpOption<CodeunitSubtype> subTypeOpt
                && subTypeOpt.Value is var sub
                && !sub.IsNormal)
                return $"SubType = {sub} — Codeunit SubType";
            return "";
        }
    }

    //
    public string PageTypePillToolTip
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "PageType") is var pt
                && !string.IsNullOrEmpty(pt))
                return $"PageType = {pt} — Page type";
            return "";
        }
    }

    //
    public string ExternalPillToolTip
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome
                && tryEnumProp(sym.Value, "TableType") is var tt
                && !string.IsNullOrEmpty(tt)
                && !String.Equals(tt, "Normal", StringComparison.OrdinalIgnoreCase))
                return $"TableType = {tt} — Table data comes from an external source";
            return "";
        }
    }

    //
    public string ObsoleteStatePillToolTip
    {
        get
        {
            if (lazySymbol.Value is var sym && sym.IsValueSome && context.Symbols.TryObsoleteState(sym.Value) is FSharpOption<ObsoleteState> some)
            {
                // Property patterns pick the text for each state. Any state that is not No, Moved,
                // PendingMove or Removed falls through to the Pending text.
                return (some.Value) switch
                {
                    { IsNo: true } => "",
                    { IsMoved: true } => "ObsoleteState = Moved — Object has moved to another app",
                    { IsPendingMove: true } => "ObsoleteState = PendingMove — Object is scheduled to move to another app",
                    { IsRemoved: true } => "ObsoleteState = Removed — Object is removed and can no longer be used",
                    _ => "ObsoleteState = Pending — Object is scheduled for removal",
                };
            }
            return "";
        }
    }

    // Pills worth flagging on an object. Computed once per view-model and cached.
    public IReadOnlyList<ObjectPillViewModel> Pills
    {
        get
        {
            if (cachedPills.IsValueSome)
                return cachedPills.Value;
            // Built only on the first read, because every pill property queries the symbol store
            // again.
            var pills = BuildPills();
            cachedPills = FSharpValueOption<IReadOnlyList<ObjectPillViewModel>>.NewValueSome(pills);
            return pills;
        }
    }

    internal IReadOnlyList<ObjectPillViewModel> BuildPills()
    {
        var list = new List<ObjectPillViewModel>();
        // Each entry pairs a pill property's text with a tooltip and an accent. The pill text
        // getters return an empty string when a pill does not apply to this object.
        list.AddIfNotEmpty(SubTypePillText, SubTypePillToolTip, PillAccent.Plain);
        list.AddIfNotEmpty(PageTypePillText, PageTypePillToolTip, PillAccent.Plain);
        list.AddIfNotEmpty(ProcessingOnlyPillText, "ProcessingOnly = true — Report runs without producing printed output", PillAccent.Plain);
        list.AddIfNotEmpty(GlobalTablePillText, "DataPerCompany = false — Table data is shared across all companies", PillAccent.Plain);
        list.AddIfNotEmpty(SingletonPillText, "SingleInstance = true — Codeunit instantiated once per session", PillAccent.Informational);
        list.AddIfNotEmpty(NoRequestPagePillText, "UseRequestPage = false — Report runs without showing a request page", PillAccent.Plain);
        list.AddIfNotEmpty(SealedPillText, "Extensible = false — Object cannot be extended", PillAccent.Plain);
        // Prefer `internal` over `external` when both apply.
        if (!String.IsNullOrEmpty(InternalPillText))
            list.AddIfNotEmpty(InternalPillText, "Access = Internal — Object is not accessible outside its module", PillAccent.Plain);
        else
            list.AddIfNotEmpty(ExternalPillText, ExternalPillToolTip, PillAccent.Plain);
        list.AddIfNotEmpty(ApiPillText, "QueryType = API — Query exposes a REST API endpoint", PillAccent.Plain);
        list.AddIfNotEmpty(TempPillText, "SourceTableType = Temporary — Page has no database backing", PillAccent.Plain);
        // The obsolete pill is the only one with the Caution accent and always comes last.
        list.AddIfNotEmpty(ObsoleteStatePillText, ObsoleteStatePillToolTip, PillAccent.Caution);
        // Returns a read-only wrapper over an array copy, so the cached pill list cannot be
        // changed through the returned interface.
        return new ReadOnlyCollection<ObjectPillViewModel>(list.ToArray());
    }

    /// <summary>
    /// A node that is None (null) counts as not parsed OK. StatusText and SimpleStatusText then
    /// tell it apart from a parse error by checking lazyNode again.
    /// </summary>
    public bool IsParsedOk => lazyNode.Value is not null && lazyNode.Value is var node && !node.Value.ParseError;

    //
    public bool HasGraphSyntaxTranslationError
    {
        get
        {
            // Needs both an active graph service and a resolved symbol; if either is missing, no
            // error is reported. The same rule applies to the name-resolution check below.
            if (context.ActiveGraphService is var graphService && graphService is not null
                && lazySymbol.Value is var symbol && symbol.IsValueSome
                && Vallavan.Graph.CodeGraphServiceExtensions.TrySyntaxTranslationError(graphService.Value, symbol.Value) is not null)
                return true;
            return false;
        }
    }

    //
    public bool HasGraphNameResolutionTranslationError
    {
        get
        {
            if (context.ActiveGraphService is var graphService && graphService is not null
                && lazySymbol.Value is var symbol && symbol.IsValueSome
                && Vallavan.Graph.CodeGraphServiceExtensions.TryNameResolutionTranslationError(graphService.Value, symbol.Value) is not null)
                return true;
            return false;
        }
    }

    //
    public bool HasGraphTranslationError => HasGraphSyntaxTranslationError || HasGraphNameResolutionTranslationError;

    /// <summary>
    /// Returns null, the F# None, when the reference cannot be qualified. NavigateCommand relies on
    /// this to skip navigation.
    /// </summary>
    public FSharpOption<Link> TryGetLink()
    {
        if (qualifiableObjectRef.TryQualifiedObjectReference() is FSharpOption<QualifiedObjectReference> qualifiedObjectRef)
        {
            return FSharpOption<Link>.Some(Link.NewExternalObjectLink(qualifiedObjectRef.Value, FSharpValueOption<ObjectUsageMetadata>.ValueNone));
        }
        return null;
    }

    //
    public SolidColorBrush StatusColor
    {
        get
        {
            // Non-source objects, and source objects without an index node, are dark grey. A found
            // source object uses the primary text brush when it parses and the critical brush when
            // it has a parse error.
            if (qualifiableObjectRef.Object.IsSource)
            {
                if (lazyNode.Value is not null)
                    return IsParsedOk ? SkinResources.lookupAs<SolidColorBrush>("TextFillColorPrimaryBrush") : SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCriticalBrush");
                return Brushes.DarkGray;
            }
            return Brushes.DarkGray;
        }
    }

    //
    public string? SimpleStatusText
    {
        get
        {
            if (qualifiableObjectRef.Object.IsSource)
            {
                // A cleanly parsed source object yields null, so no status is shown. Otherwise the
                // text tells a parse error apart from a missing node.
                return IsParsedOk ? null : (lazyNode.Value is not null) ? "Parse error" : "Object not found";
            }
            return "Unsupported object type (can only show raw source text)";
        }
    }

    //
    public string StatusText
    {
        get
        {
            if (qualifiableObjectRef.Object.IsSource)
            {
                // Same decision as SimpleStatusText, but it always returns text, including "Parsed
                // OK".
                return (IsParsedOk) ? "Parsed OK" : (lazyNode.Value is not null) ? "Parse Error" : "Object not found";
            }
            return "Unsupported object type (can only show raw source text)";
        }
    }

    //
    public IEnumerable<TextContent> ReferenceTextContents(FSharpOption<ObjectReferenceFormat>? format = default, FSharpOption<TextColorContext>? accent = default)
    {
        // Null arguments fall back to the Full format and the Default colour context.
        var fmt = format?.Value ?? ObjectReferenceFormat.Full;
        var hint = accent?.Value ?? TextColorContext.Default;
        // Being an iterator, the method asks the symbols for headings only when the result is
        // enumerated.
        foreach (var h in qualifiableObjectRef.TextHeadings(context.Symbols, fmt, hint))
        {
            yield return h;
        }
    }

    public bool TryAddNavigationTo(FrameworkElement ui, FSharpOption<Link>? sourceLink = default)
    {
        // Only a reference with a declaration gets a hand cursor and click navigation; without one
        // the element is left untouched and false is returned.
        if (declarationReference.Value is FSharpOption<DeclarationReference> some)
        {
            var declRef = some.Value;
            ui.Cursor = Cursors.Hand;
            // Turns MouseLeftButtonUp into an observable and navigates to the declaration link on
            // each release. The subscription is given to ManageCurrentObjectResource instead of
            // being kept here.
            context.ManageCurrentObjectResource(Observable.FromEvent<MouseButtonEventHandler, MouseButtonEventArgs>(
                    handler => (_, args) => handler(args),
                    handler => ui.MouseLeftButtonUp += handler,
                    handler => ui.MouseLeftButtonUp -= handler)
                .Subscribe(_ => context.NavigateToLink(new LinkNavigationOptions(declRef.Link, sourceLink, null))));
            return true;
        }
        return false;
    }

    //
    public bool TryAddContextMenuTo(FrameworkElement ui)
    {
        // Setting DataContext to this view model lets the shared context menu resource bind to
        // this reference's commands. Returns false when the resource is not found.
        if (Application.Current.TryFindResource("ObjectReferenceContextMenu") is ContextMenu menu)
        {
            ui.DataContext = this;
            ui.ContextMenu = menu;
            return true;
        }
        return false;
    }

    //
    public TextContentContainer ReferenceContainer(FSharpOption<Link>? sourceLink = default, FSharpOption<bool>? navigate = default)
    {
        var container = new TextContentContainer();
        // The shared tooltip view model is attached whether or not navigation is enabled.
        container.textBlock.ToolTip = toolTipUI;
        // Navigation is added unless navigate is explicitly Some(false). Null and Some(true) both
        // enable it, while the context menu is always attempted.
        if (!Equals(navigate, FSharpOption<bool>.Some(false)))
        {
            TryAddNavigationTo(container.textBlock, sourceLink);
        }
        TryAddContextMenuTo(container.textBlock);
        return container;
    }

    //
    public UIElement VerboseUnlinkReferenceUI => ReferenceUI(null, FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Verbose.WithObjectId(PrismSettings.Instance.ShowObjectNumbers)), FSharpOption<bool>.Some(false), null);

    //
    public UIElement VerboseUnlinkReferenceOnAccentUI => ReferenceUI(null, FSharpOption<ObjectReferenceFormat>.Some(ObjectReferenceFormat.Verbose.WithObjectId(PrismSettings.Instance.ShowObjectNumbers)), FSharpOption<bool>.Some(false), FSharpOption<TextColorContext>.Some(TextColorContext.Accented));
}
