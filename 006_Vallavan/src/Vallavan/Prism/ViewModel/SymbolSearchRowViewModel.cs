using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using DialogActions;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Services;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// One row in the symbol search results list — a top-level object (codeunit, table, page, …)
/// or one of its members (procedure, variable, trigger, label, …).
///
/// Designed to be self-sufficient for the empty-query grouped listing: every grouping key
/// the dispatcher needs (kind, module, namespace, PRISM path) is exposed publicly here, so
/// the consumer can build the grouped tree without re-walking the per-object dictionaries.
/// </summary>
[Serializable]
public sealed class SymbolSearchRowViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel {
    internal IMemorySafeWorkspaceService workspace;
    /// <summary>
    /// hit.Member decides the row's shape: None marks an object header, Some marks a member hit
    /// whose kind is the member's kind.
    /// </summary>
    internal WorkspaceQuery.SymbolsQueryResult hit;
    internal ObjectSymbolIndexNode objectNode;
    /// <summary>
    /// F# None is represented as null, so a null here means the row has no module; ModuleName and
    /// ModulePublisher then fall back to ''.
    /// </summary>
    internal FSharpOption<Module> moduleDetails;

    /// <summary>What this row refers to.</summary>
    public SymbolKind Kind => hit.Kind;

    /// <summary>Human-readable kind name, e.g. 'Codeunit', 'PublicProcedure', 'VariableDeclaration'.</summary>
    public string KindName => hit.Kind.ToString();

    /// <summary>
    /// Left-panel decoration pills:
    ///
    /// - object header — codeunit <c>SubType</c> (not when 'Normal'), page <c>PageType</c>, then
    ///   behavioural-flag pills (<c>ProcessingOnly</c>, <c>DataPerCompany</c>, <c>SingleInstance</c>,
    ///   <c>UseRequestPage</c>, <c>Extensible</c>), then <c>Access = Internal</c> (otherwise an
    ///   external <c>TableType</c>), query-type Api, page source-table-type Temporary and
    ///   <c>ObsoleteState</c> when not 'No'.
    /// - member — the pills of the matched member symbol.
    /// </summary>
    public IReadOnlyList<ObjectPillViewModel> Pills {
        get {
            var pills = new List<ObjectPillViewModel>();
            switch (hit.Member) {
                // A member hit shows only its own member's pills; none of the object-level pills
                // below are added for it.
                case { IsSome: true } member:
                    Helpers.SymbolSearch.AddSymbolPills(pills, member, null);
                    break;

                default:
                    switch (objectNode.TryCodeunitSubtype()) {
                        // Presence-only — 'Normal' deliberately shows no pill.
                        case { Value: { IsNormal: false } subtype }:
                            // The pill label is formatted from the subtype name, while the tooltip
                            // keeps the raw name.
                            Helpers.SymbolSearch.AddPillIfNotEmpty(pills, PillLabel.formatPillLabel(subtype.ToString()), $"SubType = {subtype} — Codeunit SubType", PillAccent.neutral);
                            break;
                        default:
                            break;
                    }

                    switch (objectNode.TryEnumLiteralProperty("PageType")) {
                        // An empty or missing PageType produces no pill.
                        case { Value: var pageType } when !string.IsNullOrEmpty(pageType):
                            Helpers.SymbolSearch.AddPillIfNotEmpty(pills, PillLabel.formatPillLabel(pageType), $"PageType = {pageType} — Page type", PillAccent.neutral);
                            break;
                        default:
                            break;
                    }

                    // Comparing against Some(true) means an absent property (None) never shows a
                    // pill; only an explicit value in the source does.
                    if (Equals(objectNode.TryBoolProperty("ProcessingOnly"), FSharpOption<bool>.Some(true)))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "no·print", "ProcessingOnly = true — Report runs without producing printed output", PillAccent.neutral);

                    // This pill appears only for an explicit false; an absent DataPerCompany gets
                    // no pill.
                    if (Equals(objectNode.TryBoolProperty("DataPerCompany"), FSharpOption<bool>.Some(false)))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "global", "DataPerCompany = false — Table data is shared across all companies", PillAccent.neutral);

                    if (Equals(objectNode.TryBoolProperty("SingleInstance"), FSharpOption<bool>.Some(true)))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "singleton", "SingleInstance = true — Codeunit instantiated once per session", PillAccent.permission);

                    if (Equals(objectNode.TryBoolProperty("UseRequestPage"), FSharpOption<bool>.Some(false)))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "no·request", "UseRequestPage = false — Report runs without showing a request page", PillAccent.neutral);

                    if (Equals(objectNode.TryBoolProperty("Extensible"), FSharpOption<bool>.Some(false)))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "sealed", "Extensible = false — Object cannot be extended", PillAccent.neutral);

                    // Access = Internal takes precedence, so an internal object never also gets
                    // the external TableType pill.
                    if (Helpers.SymbolSearch.EnumLiteralPropertyEquals(this, "Access", "Internal"))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "internal", "Access = Internal — Object is not accessible outside its module", PillAccent.neutral);
                    else {
                        switch (objectNode.TryEnumLiteralProperty("TableType")) {
                            // Comparison with 'Normal' ignores case, so 'normal' or 'NORMAL' also
                            // shows no pill, and an empty value shows none.
                            case { Value: var tableType } when !string.IsNullOrEmpty(tableType) && !string.Equals(tableType, "Normal", StringComparison.OrdinalIgnoreCase):
                                Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "external", $"TableType = {tableType} — Table data comes from an external source", PillAccent.neutral);
                                break;
                            default:
                                break;
                        }
                    }

                    if (Helpers.SymbolSearch.EnumLiteralPropertyEquals(this, "QueryType", "API"))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "api", "QueryType = API — Query exposes a REST API endpoint", PillAccent.neutral);

                    if (Helpers.SymbolSearch.EnumLiteralPropertyEquals(this, "SourceTableType", "Temporary"))
                        Helpers.SymbolSearch.AddPillIfNotEmpty(pills, "temp", "SourceTableType = Temporary — Page has no database backing", PillAccent.neutral);

                    switch (objectNode.TryObsoleteState()) {
                        // Every state other than No gets a pill with the error accent, the only
                        // pill here that uses it.
                        case { Value: var state } when !state.Equals(ObsoleteState.No):
                            Helpers.SymbolSearch.AddPillIfNotEmpty(pills, PillLabel.formatPillLabel(state.ToString()), $"ObsoleteState = {state} — Object is scheduled for removal", PillAccent.error);
                            break;
                        default:
                            break;
                    }

                    break;
            }

            // Each read builds a new list and a read-only wrapper over an array copy, so callers
            // never share or mutate the pills of another read.
            return new ReadOnlyCollection<ObjectPillViewModel>(pills.ToArray());
        }
    }

    /// <summary>The display name: object name for object headers, member name for procedure/member hits.</summary>
    public string Name => hit.Name;

    /// <summary>True when this row is the parent object itself; false for procedure/member hits.</summary>
    public bool IsObjectHeader => hit.Member.IsNone;

    /// <summary>The containing object's <see cref="ObjectType"/> — the raw kind for the row,
    /// for any consumer that wants it.</summary>
    public ObjectType ObjectKind => objectNode.ObjectType;

    /// <summary>Human-readable object-type name, e.g. 'Codeunit', 'Table', 'Page'.</summary>
    public string ObjectKindName => objectNode.ObjectType.ToString();

    /// <summary>The containing object's plain name.</summary>
    public string ObjectName => objectNode.Name;

    /// <summary>The owning module's name ('' when the row has no module).</summary>
    public string ModuleName => moduleDetails?.Value.Name ?? "";

    /// <summary>The owning module's publisher ('' when the row has no module).</summary>
    public string ModulePublisher => moduleDetails?.Value.Publisher ?? "";

    /// <summary>Object's namespace path joined with '.', or '' for global-scope objects.</summary>
    public string Namespace {
        get {
            switch (objectNode.Namespace) {
                case { Value: var ns }:
                    // The namespace is rendered as source text joined with '.', e.g. a namespace
                    // A.B yields "A.B".
                    return ns.ToAlString(null);
                default:
                    return "";
            }
        }
    }

    /// <summary>Human-readable PRISM path for any dispatcher that wants a stable string identifier.</summary>
    public string PrismPathText {
        get {
            switch (hit.Path) {
                // Formatting with the invariant culture keeps the path text identical on every
                // machine, so it can serve as a stable key.
                case IFormattable fmt:
                    return fmt.ToString(null, CultureInfo.InvariantCulture) ?? "";
                default:
                    // A ToString override can return null, so the result is coerced to '' to keep
                    // the property non-null.
                    return hit.Path.ToString() ?? "";
            }
        }
    }

    /// <summary>Raw PRISM path, exposed for dispatchers that need a typed accessor (graph navigation).</summary>
    public PrismPath Path => hit.Path;

    /// <summary>The second content line: object kind + name, then module and namespace.
    /// Empty/missing parts are dropped, so rows without a module render a shorter
    /// line. A member hit's kind is the *member's*, so the containing object's kind and
    /// name prefix here — otherwise only the object's kind heads the line.</summary>
    public string SecondaryLine {
        get {
            var parts = new List<string>();
            switch (hit.Member) {
                case { IsSome: true }:
                    // Member hits lead with the object's kind and name, e.g. "Codeunit Sales Post
                    // ·  Base  ·  A.B" for a procedure in that codeunit.
                    parts.Add($"{objectNode.ObjectType} {objectNode.Name}");
                    break;
                default:
                    // An object header shows only its kind here, since its name is already the
                    // row's Name.
                    parts.Add(objectNode.ObjectType.ToString());
                    break;
            }

            // ModuleName and Namespace are recomputed on each read; an empty value is skipped so
            // no stray separator appears, e.g. "Table" alone when both are empty.
            if (!string.IsNullOrEmpty(ModuleName)) parts.Add(ModuleName);
            if (!string.IsNullOrEmpty(Namespace)) parts.Add(Namespace);
            // The separator is a middle dot padded by two spaces on each side.
            return string.Join("  ·  ", parts);
        }
    }

    // ---------------------------------------------------------------- grouping keys ----

    /// <summary>Group key for the top level in empty-query (tree-browse) mode: the bare
    /// <c>'Codeunit'</c> / <c>'Procedure'</c> / … name for the per-kind group header.</summary>
    public string GroupKindLabel => hit.Kind.ToString();

    /// <summary>Group key one level down: the module's name (or <c>'(no module)'</c> for
    /// module-less rows).</summary>
    public string GroupModuleLabel => string.IsNullOrEmpty(ModuleName) ? "(no module)" : ModuleName;

    /// <summary>Group key one level further down: the full namespace path joined with
    /// <c>'.'</c>, or <c>'global'</c> for global-scope objects.</summary>
    public string GroupNamespaceLabel => string.IsNullOrEmpty(Namespace) ? "global" : Namespace;

    /// <summary>Group key at the leaf level: object kind followed by the object name.</summary>
    public string GroupObjectLabel => $"{objectNode.ObjectType} {objectNode.Name}";

    /// <summary>Async click-dispatch command that navigates to this row's symbol.
    /// The CanExecute function is omitted (always-enabled).</summary>
    public IAsyncRelayCommand<object> NavigateCommand =>
        Command.Async<object>(
            new Helpers.SymbolSearch.DelayedNavigation(this),
            (FSharpOption<FSharpFunc<object, bool>>)null);
}
