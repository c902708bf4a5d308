/*
 * Scans the workspace's parsed AL objects on a background task for references to external interop,
 * groups the collected dependency rows by the type they use, and exposes the result to a WPF view
 * as count cards, a sortable and filterable type list, a per-object plan tree and export commands.
 * StartScan resets the state, snapshots the parsed objects and hands shared accumulators (a row
 * list, a ScanTotals and three FSharpRef counters) to ScanObjects on the thread pool. While a scan
 * runs and liveCounts holds a value, the cards read those partial totals; otherwise they are
 * recomputed from typeGroups and planNodes. Every filter setter reapplies the filter through
 * ApplySearchAndFilter. Because most public properties are computed getters, UpdateStateBindings
 * and UpdateProgressBindings must be called after state changes so the view rereads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using NavObject = Vallavan.Syntax.AlObject;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

/// <summary>
/// The workspace's external interop. For each AL object it lists the external interop the object
/// references and the variables whose types resolve to it. Every parsed object in the workspace
/// index is scanned, and the rows are grouped by interop-providing type (<see cref="TypeGroup"/>).
///
/// <para>
/// The scan can be cancelled through CancelCommand. While it runs, the partial totals in
/// `liveCounts` feed the count cards.
/// </para>
/// </summary>
public partial class InteropReferencesViewModel : ViewModel {
  /// <summary>
  /// Supplies the symbol index (ParsedObjects for the scan, TryPickup for navigation) and the
  /// Navigator used by NavigateToObject.
  /// </summary>
  internal IAppWorkspace context;
  /// <summary>
  /// Used by NavigateToObject to queue the open request behind the page switch.
  /// </summary>
  internal Dispatcher dispatcher;

  /// <summary>
  /// The column last chosen through SortCommand and its direction; a null column shows no sort
  /// glyph.
  /// </summary>
  internal string sortColumn;
  internal bool sortDescending;
  /// <summary>
  /// One root node per object plan, built by NodeFor; ObjectCount and the by-object ResultsSummary
  /// count these nodes.
  /// </summary>
  internal ObservableCollection<ObservableTreeNode> planNodes = [];
  /// <summary>
  /// Selects between the by-object plan view and the by-type list; IsByObject and IsByType are the
  /// two faces of this flag.
  /// </summary>
  internal bool byObject;
  internal string searchText;
  /// <summary>
  /// The kind and object-type flags are read by KindVisible and ObjectTypeVisible; each setter
  /// reapplies the filter when its flag changes.
  /// </summary>
  internal bool includeDotNet;
  internal bool includeAutomation;
  internal bool includeOCX;
  internal bool includeCodeunits;
  internal bool includeTables;
  internal bool includePages;
  internal bool includeReports;
  internal bool includeXmlPorts;
  internal bool includeQueries;
  internal bool includeForms;
  internal bool includeDataports;
  internal bool includeMenuSuites;
  /// <summary>
  /// The raw text typed by the user; objectIdRanges holds its parsed form so matching never
  /// reparses the text.
  /// </summary>
  internal string objectIdFilter;
  /// <summary>
  /// An empty list means no restriction: ObjectIdMatches then accepts every id.
  /// </summary>
  internal FSharpList<Tuple<int, int>> objectIdRanges = FSharpList<Tuple<int, int>>.Empty;
  /// <summary>
  /// Set by StartScan. It gates CanSearch, CanCancel, the Reload and Cancel commands, and whether
  /// Live reads the partial totals.
  /// </summary>
  internal bool isWorking;
  /// <summary>
  /// Checked by EnsureLoaded so that the first display of the page starts a scan and later displays
  /// keep the results.
  /// </summary>
  internal bool isLoaded;
  internal int progressIndex;
  internal int progressTotal;
  internal string progressText;
  internal bool hasResults;
  internal bool isInterrupted;
  /// <summary>
  /// Null (None) until partial totals are published; StartScan resets it so one scan's figures
  /// never appear in the next.
  /// </summary>
  internal FSharpOption<ScanCounts> liveCounts;
  /// <summary>
  /// Objects the scan could not process; InventorySummary mentions them only when the count is
  /// above zero.
  /// </summary>
  internal int unscannedCount;
  /// <summary>
  /// Holds the token source of the current scan; Cancel signals it, and each StartScan replaces it.
  /// </summary>
  internal FSharpOption<CancellationTokenSource> cancellation;
  /// <summary>
  /// Set by RegisterSwitchToObjectsPage and invoked by NavigateToObject before the open request is
  /// queued.
  /// </summary>
  internal FSharpFunc<Unit, Unit> switchToObjectsPageCallback;

  /// <summary>
  /// The card counts and summaries are computed getters with no change notification of their own,
  /// so this raises it for all of them at once; call it after any change to the scan state, the
  /// results or the live totals.
  /// </summary>
  internal void UpdateStateBindings() {
    this.OnPropertyChanged(nameof(this.IsWorking));
    this.OnPropertyChanged(nameof(this.HasResults));
    this.OnPropertyChanged(nameof(this.IsEmpty));
    this.OnPropertyChanged(nameof(this.IsInterrupted));
    this.OnPropertyChanged(nameof(this.CanSearch));
    this.OnPropertyChanged(nameof(this.CanCancel));
    this.OnPropertyChanged(nameof(this.TypeCount));
    this.OnPropertyChanged(nameof(this.ObjectCount));
    this.OnPropertyChanged(nameof(this.ReferenceCount));
    this.OnPropertyChanged(nameof(this.ClientCount));
    this.OnPropertyChanged(nameof(this.UnknownCount));
    this.OnPropertyChanged(nameof(this.OcxCount));
    this.OnPropertyChanged(nameof(this.SignedCount));
    this.OnPropertyChanged(nameof(this.EventsCount));
    this.OnPropertyChanged(nameof(this.DotNetInteropCount));
    this.OnPropertyChanged(nameof(this.NativeComCount));
    this.OnPropertyChanged(nameof(this.HighCount));
    this.OnPropertyChanged(nameof(this.MediumCount));
    this.OnPropertyChanged(nameof(this.LowCount));
    this.OnPropertyChanged(nameof(this.HighWeight));
    this.OnPropertyChanged(nameof(this.UnknownWeight));
    this.OnPropertyChanged(nameof(this.MediumWeight));
    this.OnPropertyChanged(nameof(this.LowWeight));
    this.OnPropertyChanged(nameof(this.ReplacedCount));
    this.OnPropertyChanged(nameof(this.UnreplacedCount));
    this.OnPropertyChanged(nameof(this.ReplacementSummary));
    this.OnPropertyChanged(nameof(this.InventorySummary));
    this.OnPropertyChanged(nameof(this.VisibleCount));
    this.OnPropertyChanged(nameof(this.ResultsSummary));
  }

  /// <summary>
  /// Kept apart from the state bindings so frequent progress updates do not recompute every card.
  /// </summary>
  internal void UpdateProgressBindings() {
    this.OnPropertyChanged(nameof(this.ProgressIndex));
    this.OnPropertyChanged(nameof(this.ProgressTotal));
    this.OnPropertyChanged(nameof(this.ProgressText));
  }

  public IAppWorkspace Context => this.context;
  public string WindowTitle => "Interop References";
  public bool EscapeClosesWindow => PrismSettings.Instance.EscapeClosesWindow;

  // The scan's aggregation: one group per interop-providing type.
  internal ObservableCollection<TypeGroup> typeGroups = [];
  internal ListCollectionView typesView;
  public ICollectionView TypesView => this.typesView;

  public ObservableCollection<TypeGroup> TypeGroups => this.typeGroups;

  public bool HasResults => this.hasResults;
  /// <summary>
  /// True only after a load has started, no scan is running and no results came back, so the empty
  /// message shows neither before the first scan nor during one.
  /// </summary>
  public bool IsEmpty => this.isLoaded && !this.isWorking && !this.hasResults;

  public bool IsInterrupted => this.isInterrupted;

  public bool IsWorking => this.isWorking;
  public bool CanSearch => !this.isWorking;
  public bool CanCancel => this.isWorking;

  public int ProgressIndex => this.progressIndex;
  public int ProgressTotal => this.progressTotal;
  public string ProgressText => this.progressText;

  // Counts for the cards: while a scan runs, the partial totals in `liveCounts`;
  // otherwise computed from the results.
  internal int Live(Func<ScanCounts, int> pick, Func<Unit, int> finished) =>
    this.liveCounts is { } live && this.isWorking ? pick(live.Value) : finished(null);

  /// <summary>
  /// For example, while a scan runs with live Types at 12, this returns 12 even though typeGroups
  /// may still be empty; once isWorking is false it returns typeGroups.Count. If liveCounts is
  /// still None during a scan, the finished branch is used, which after StartScan's clearing gives
  /// 0.
  /// </summary>
  public int TypeCount => this.Live(c => c.Types, _ => this.typeGroups.Count);
  /// <summary>
  /// After a scan this counts plan nodes, so it is the number of objects with a plan rather than a
  /// figure derived from the type groups.
  /// </summary>
  public int ObjectCount => this.Live(c => c.Objects, _ => this.planNodes.Count);

  /// <summary>
  /// Once the scan is done, the cards are counted the way the running totals count them, over
  /// every row of the type groups, so a finished scan shows what the last live figures showed.
  /// </summary>
  internal ScanCounts FinishedCounts() {
    // A fresh ScanTotals is filled from every row of every group on each call, so each card getter
    // below re-aggregates all rows when the view rereads it.
    var totals = new ScanTotals();
    foreach (var row in this.typeGroups.SelectMany(group => group.Rows)) {
      totals.Add(row);
    }
    return totals.Counts();
  }

  public int ReferenceCount => this.Live(c => c.References, _ => this.FinishedCounts().References);

  public int ClientCount   => this.Live(c => c.Client  , _ => this.FinishedCounts().Client);
  public int UnknownCount  => this.Live(c => c.Unknown , _ => this.FinishedCounts().Unknown);
  public int OcxCount      => this.Live(c => c.Ocx     , _ => this.FinishedCounts().Ocx);
  public int SignedCount   => this.Live(c => c.Signed  , _ => this.FinishedCounts().Signed);
  public int EventsCount   => this.Live(c => c.Events  , _ => this.FinishedCounts().Events);
  public int DotNetInteropCount => this.Live(c => c.DotNetInterop   , _ => this.FinishedCounts().DotNetInterop);
  public int NativeComCount     => this.Live(c => c.NativeCom       , _ => this.FinishedCounts().NativeCom);

  /// <summary>
  /// Counts type groups, not rows, whose risk from rowRisk equals the level, so a type used by many
  /// objects adds one.
  /// </summary>
  internal int RiskCount(RiskLevel level) =>
    this.typeGroups.Count(group => InteropReferencesViewModel.rowRisk(group) == level);

  public int HighCount   => this.Live(c => c.High   , _ => this.RiskCount(RiskLevel.High));
  public int MediumCount => this.Live(c => c.Medium , _ => this.RiskCount(RiskLevel.Medium));
  public int LowCount    => this.Live(c => c.Low    , _ => this.RiskCount(RiskLevel.Low));

  /// <summary>
  /// Gives each card a relative weight with a floor of an eighth of the type count, plus one so
  /// even zero weighs at least 1; for example with 40 types a count of 2 weighs max(2, 5) + 1 = 6,
  /// while a count of 12 weighs 13.
  /// </summary>
  internal double Weight(int count) =>
    Math.Max(count, this.TypeCount / 8.0) + 1;

  public double HighWeight    => this.Weight(this.HighCount);
  public double UnknownWeight => this.Weight(this.UnknownCount);
  public double MediumWeight  => this.Weight(this.MediumCount);
  public double LowWeight     => this.Weight(this.LowCount);

  // How many of the types have a managed replacement.
  public int ReplacedCount => this.Live(c => c.Replaced, _ => this.typeGroups.Count(group => AiStatus.alReplacement(group) is not null));

  /// <summary>
  /// During a scan both operands come from the live totals, after it from the groups, so the
  /// difference is taken over one consistent source.
  /// </summary>
  public int UnreplacedCount => this.TypeCount - this.ReplacedCount;

  /// <summary>
  /// With 10 types of which 4 have a replacement this reads "of 10 types · 6 without one".
  /// </summary>
  public string ReplacementSummary =>
    $"of {this.TypeCount} types · {this.TypeCount - this.ReplacedCount} without one";

  /// <summary>
  /// Builds one line such as "3 types · 5 objects · 9 references · 2 on client · …", the first
  /// three pluralized by Pluralized, all joined with " · ".
  /// </summary>
  public string InventorySummary {
    get {
      var bits = new List<string>();

      bits.Add(Pluralized(this.TypeCount, "type", "types"));
      bits.Add(Pluralized(this.ObjectCount, "object", "objects"));
      bits.Add(Pluralized(this.ReferenceCount, "reference", "references"));
      bits.Add($"{this.ClientCount} on client");
      bits.Add($"{this.OcxCount} OCX");
      bits.Add($"{this.EventsCount} with events");
      bits.Add($"{this.SignedCount} signed");
      bits.Add($"{this.DotNetInteropCount} .NET interop");
      bits.Add($"{this.NativeComCount} native COM");

      // Appended last, so the unscanned note closes the line.
      if (this.unscannedCount > 0) {
        bits.Add($"{Pluralized(this.unscannedCount, "object", "objects")} could not be scanned (see the log)");
      }

      return string.Join(" · ", bits);
    }
  }

  /// <summary>
  /// Counts groups whose IsVisible flag the filter left set; ResultsSummary and the export log use
  /// it.
  /// </summary>
  public int VisibleCount => this.typeGroups.Count(group => group.IsVisible);

  public string ResultsSummary {
    get {
      // In the by-object view the summary counts visible plan nodes against all plan nodes, for
      // example "4 of 11 objects".
      if (this.byObject) {
        var count = this.planNodes.Count(n => n.IsVisible);
        return $"{count} of {this.planNodes.Count} objects";
      }

      return $"{this.VisibleCount} of {this.typeGroups.Count} types";
    }
  }

  /// <summary>
  /// IsByType is derived from the same flag, so both notifications and the summary text are raised
  /// together on a change.
  /// </summary>
  public bool IsByObject {
    get => this.byObject;
    set {
      if (value != this.byObject) {
        this.byObject = value;
        this.OnPropertyChanged(nameof(this.IsByObject));
        this.OnPropertyChanged(nameof(this.IsByType));
        this.OnPropertyChanged(nameof(this.ResultsSummary));
      }
    }
  }

  public bool IsByType {
    get => !this.byObject;
    set => this.IsByObject = !value;
  }

  /// Per AL object, its node and, beneath it (collapsed), one node per dependency with the
  /// variables that receive it.
  public ObservableCollection<ObservableTreeNode> PlanNodes => this.planNodes;

  // Roll-ups over the visible plans: how many objects to change, by verdict, and the unused
  // variables to delete first.
  public string PlanSummary {
    get {
      // Adds up each visible plan's dependencies' unused-variable counts; two plans with 3 and 1
      // unused variables give 4.
      var fixable = this.VisiblePlans().Sum(pair => pair.Item2.Sum(dependency => dependency.uses.unusedVariables));
      var objects = Pluralized(this.VisiblePlans().Length, "object", "objects");

      // Each verdict count asks AiStatus.objectVerdict about each visible plan pair and counts the
      // matching ones.
      return
        $"{objects} to change · {this.VisiblePlans().Count(pair => AiStatus.objectVerdict(pair) == ObjectVerdict.Redesign)} need a redesign · "
        + $"{(this.VisiblePlans().Count(pair => AiStatus.objectVerdict(pair) == ObjectVerdict.ExternalService))} need an external service · "
        + $"{(this.VisiblePlans().Count(pair => AiStatus.objectVerdict(pair) == ObjectVerdict.AlTypes))} covered by AL types · "
        + $"{fixable} unused variables to delete first";
    }
  }

  // The risk rollup, as a filter: switching a card on shows only what carries that risk;
  // switching the active card off clears the filter.
  internal FSharpOption<RiskLevel> riskFilter;

  /// <summary>
  /// Switching a level on always makes it the filter. Switching a level off clears the filter only
  /// when that level is the active one; otherwise the current filter stays. For example, with High
  /// active, turning Medium on gives Medium, turning High off gives None, and turning Medium off
  /// leaves High.
  /// </summary>
  internal void SetRiskFilter(RiskLevel level, bool on) {
    var next = on ? FSharpOption<RiskLevel>.Some(level)
      : Equals(this.riskFilter, FSharpOption<RiskLevel>.Some(level)) ? null : this.riskFilter;

    // The filter is reapplied only on an actual change, since None and Some compare unequal
    // through Equals.
    if (!Equals(next, this.riskFilter)) {
      this.riskFilter = next;
      this.ApplySearchAndFilter();
    }

    // All four flags are raised, since turning one level on turns the previously active one off.
    this.OnPropertyChanged(nameof(this.IsHighFiltered));
    this.OnPropertyChanged(nameof(this.IsUnknownFiltered));
    this.OnPropertyChanged(nameof(this.IsMediumFiltered));
    this.OnPropertyChanged(nameof(this.IsLowFiltered));
  }

  /// <summary>
  /// A card reads as on only when the filter holds exactly its level; with no filter every card
  /// reads off.
  /// </summary>
  public bool IsHighFiltered {
    get => Equals(this.riskFilter, FSharpOption<RiskLevel>.Some(RiskLevel.High));
    set => this.SetRiskFilter(RiskLevel.High, value);
  }

  public bool IsUnknownFiltered {
    get => Equals(this.riskFilter, FSharpOption<RiskLevel>.Some(RiskLevel.Unknown));
    set => this.SetRiskFilter(RiskLevel.Unknown, value);
  }

  public bool IsMediumFiltered {
    get => Equals(this.riskFilter, FSharpOption<RiskLevel>.Some(RiskLevel.Medium));
    set => this.SetRiskFilter(RiskLevel.Medium, value);
  }

  public bool IsLowFiltered {
    get => Equals(this.riskFilter, FSharpOption<RiskLevel>.Some(RiskLevel.Low));
    set => this.SetRiskFilter(RiskLevel.Low, value);
  }

  /// Orders the type groups by a column.
  public static IComparer Comparer(string column, bool descending) => new TypeGroupComparer(column, descending);

  /// Descending first for the columns whose largest value is the interesting end.
  internal static bool StartsDescending(string column) {
    // Any column not listed, including unknown names, starts ascending.
    switch (column) {
      case "Objects":
      case "Variables":
      case "Uses":
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// A first click on a column starts in that column's default direction from StartsDescending;
  /// each later click on the same column flips it. For example Objects, Objects, Type gives
  /// descending, ascending, then ascending by Type.
  /// </summary>
  public ICommand SortCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(param => {
      if (param is string column) {
        var descending = this.sortColumn == column ? !this.sortDescending
          : InteropReferencesViewModel.StartsDescending(column);

        this.sortColumn = column;
        this.sortDescending = descending;

        // Assigning CustomSort makes the ListCollectionView re-sort its items with the new
        // comparer.
        this.typesView.CustomSort = InteropReferencesViewModel.Comparer(column, this.sortDescending);
        this.OnPropertyChanged(nameof(this.SortGlyphs));
      }
    })
  );

  /// <summary>
  /// A new dictionary on each read: the sorted column gets " ▼" or " ▲" and every other column an
  /// empty string.
  /// </summary>
  public IReadOnlyDictionary<string, string> SortGlyphs =>
    new Dictionary<string, string>(new[] { "Risk", "Type", "Library", "Kind", "Objects", "Variables", "Uses", "RunOn", "Replacement" }
      .Select(column => new KeyValuePair<string, string>(column, this.sortColumn == column ? this.sortDescending ? " ▼" : " ▲" : "")));

  internal TypeGroup selectedType;

  public TypeGroup SelectedType {
    get => this.selectedType;
    set {
      // Compared by reference, so a different group instance counts as a new selection even if it
      // holds the same rows.
      if (!ReferenceEquals(value, this.selectedType)) {
        this.selectedType = value;
        this.OnPropertyChanged(nameof(this.SelectedType));
        // Rebuilds selectedRows for the newly selected group.
        this.RefreshSelectedRows();
      }
    }
  }

  /// The selected type's rows.
  internal ReadOnlyObservableCollection<object> selectedRows;
  public ReadOnlyObservableCollection<object> SelectedRows => this.selectedRows;

  /// <summary>
  /// When nothing is selected or the selected group has been filtered out, the first item of
  /// typesView in its current order becomes the selection, or null when the view has none; the
  /// setter then refreshes the rows. A still-visible selection is kept and only its rows are
  /// refreshed.
  /// </summary>
  internal void EnsureSelection() {
    if (this.selectedType is null || !this.selectedType.IsVisible) {
      this.SelectedType = this.typesView.Cast<TypeGroup>().FirstOrDefault();

      return;
    }

    this.RefreshSelectedRows();
  }

  public string SearchText {
    get => this.searchText;
    set {
      // string.Equals is an ordinal comparison, so a change of letter case alone also reapplies
      // the filter.
      if (!string.Equals(value, this.searchText)) {
        this.searchText = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.SearchText));
      }
    }
  }

  /// <summary>
  /// Each flag setter follows the same order: store the value, reapply the filter, then notify, so
  /// the view rereads the flag after the results already match it.
  /// </summary>
  public bool IncludeDotNet {
    get => this.includeDotNet;
    set {
      if (value != this.includeDotNet) {
        this.includeDotNet = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeDotNet));
      }
    }
  }

  public bool IncludeAutomation {
    get => this.includeAutomation;
    set {
      if (value != this.includeAutomation) {
        this.includeAutomation = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeAutomation));
      }
    }
  }

  public bool IncludeOCX {
    get => this.includeOCX;
    set {
      if (value != this.includeOCX) {
        this.includeOCX = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeOCX));
      }
    }
  }

  /// <summary>
  /// Object types not in the list, and any unmatched text, are always visible.
  /// </summary>
  internal bool ObjectTypeVisible(string objectType) =>
    objectType switch {
      "Codeunit" => this.includeCodeunits,
      "Table" => this.includeTables,
      "Page" => this.includePages,
      "Report" => this.includeReports,
      "XmlPort" => this.includeXmlPorts,
      "Query" => this.includeQueries,
      "Form" => this.includeForms,
      "Dataport" => this.includeDataports,
      "MenuSuite" => this.includeMenuSuites,
      _ => true,
    };

  public bool IncludeCodeunits {
    get => this.includeCodeunits;
    set {
      if (value != this.includeCodeunits) {
        this.includeCodeunits = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeCodeunits));
      }
    }
  }

  public bool IncludeTables {
    get => this.includeTables;
    set {
      if (value != this.includeTables) {
        this.includeTables = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeTables));
      }
    }
  }

  public bool IncludePages {
    get => this.includePages;
    set {
      if (value != this.includePages) {
        this.includePages = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludePages));
      }
    }
  }

  public bool IncludeReports {
    get => this.includeReports;
    set {
      if (value != this.includeReports) {
        this.includeReports = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeReports));
      }
    }
  }

  public bool IncludeXmlPorts {
    get => this.includeXmlPorts;
    set {
      if (value != this.includeXmlPorts) {
        this.includeXmlPorts = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeXmlPorts));
      }
    }
  }

  public bool IncludeQueries {
    get => this.includeQueries;
    set {
      if (value != this.includeQueries) {
        this.includeQueries = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeQueries));
      }
    }
  }

  public bool IncludeForms {
    get => this.includeForms;
    set {
      if (value != this.includeForms) {
        this.includeForms = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeForms));
      }
    }
  }

  public bool IncludeDataports {
    get => this.includeDataports;
    set {
      if (value != this.includeDataports) {
        this.includeDataports = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeDataports));
      }
    }
  }

  public bool IncludeMenuSuites {
    get => this.includeMenuSuites;
    set {
      if (value != this.includeMenuSuites) {
        this.includeMenuSuites = value;
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.IncludeMenuSuites));
      }
    }
  }

  /// <summary>
  /// Goes through the property setters, so each flag that actually changes reapplies the filter, up
  /// to three passes.
  /// </summary>
  public ICommand SelectAllKindsCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => {
      this.IncludeDotNet = true;
      this.IncludeAutomation = true;
      this.IncludeOCX = true;
    })
  );

  public ICommand DeselectAllKindsCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => {
      this.IncludeDotNet = false;
      this.IncludeAutomation = false;
      this.IncludeOCX = false;
    })
  );

  /// <summary>
  /// Up to nine filter passes, one per object-type flag that was off.
  /// </summary>
  public ICommand SelectAllObjectTypesCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => {
      this.IncludeCodeunits = true;
      this.IncludeTables = true;
      this.IncludePages = true;
      this.IncludeReports = true;
      this.IncludeXmlPorts = true;
      this.IncludeQueries = true;
      this.IncludeForms = true;
      this.IncludeDataports = true;
      this.IncludeMenuSuites = true;
    })
  );

  public ICommand DeselectAllObjectTypesCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => {
      this.IncludeCodeunits = false;
      this.IncludeTables = false;
      this.IncludePages = false;
      this.IncludeReports = false;
      this.IncludeXmlPorts = false;
      this.IncludeQueries = false;
      this.IncludeForms = false;
      this.IncludeDataports = false;
      this.IncludeMenuSuites = false;
    })
  );

  // Parses a comma/pipe-separated string of numbers and ranges ("50000", "50000-50050", "50090 | 50374") into start-end pairs; invalid tokens are dropped silently.
  public static FSharpList<Tuple<int, int>> ParseObjectIdRanges(string input) {
    // Null, empty or whitespace input yields no ranges, which ObjectIdMatches treats as matching
    // every id.
    if (string.IsNullOrWhiteSpace(input)) {
      return FSharpList<Tuple<int, int>>.Empty;
    }

    // For example "50000-50050, 50090 | x" gives (50000, 50050) and (50090, 50090), and "x" is
    // dropped. A reversed pair such as "5-3" is kept as (5, 3) and matches no id.
    return ListModule.OfSeq(
      input
        .Split([',', '|'], StringSplitOptions.RemoveEmptyEntries)
        .Select(
          t => {
            // A leading minus gives an empty first part, so "-5" splits into two parts, fails to
            // parse and is dropped; "1-2-3" has three parts and is dropped too.
            var parts = t.Split('-');

            if (parts.Length == 1 && int.TryParse(parts[0].Trim(), out var single)) {
              return new FSharpOption<Tuple<int, int>>(Tuple.Create(single, single));
            }

            if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out var lo) && int.TryParse(parts[1].Trim(), out var hi)) {
              return new FSharpOption<Tuple<int, int>>(Tuple.Create(lo, hi));
            }

            // Null is F#'s None here, removed by the Where below.
            return null;
          }
        )
        .Where(x => x is not null)
        .Select(x => x!.Value)
    );
  }

  /// <summary>
  /// Both ends of each range are inclusive: 50000-50050 accepts 50000 and 50050.
  /// </summary>
  internal bool ObjectIdMatches(int objectId) =>
    this.objectIdRanges.IsEmpty
    || this.objectIdRanges.Any(range => objectId >= range.Item1 && objectId <= range.Item2);

  public string ObjectIdFilter {
    get => this.objectIdFilter;
    set {
      if (!string.Equals(value, this.objectIdFilter)) {
        this.objectIdFilter = value;
        // Parsed once here so ObjectIdMatches works on the stored ranges rather than on the text.
        this.objectIdRanges = InteropReferencesViewModel.ParseObjectIdRanges(value);
        this.ApplySearchAndFilter();
        this.OnPropertyChanged(nameof(this.ObjectIdFilter));
      }
    }
  }

  public bool HasObjectIdFilter => !string.IsNullOrWhiteSpace(this.objectIdFilter);

  /// <summary>
  /// Native COM follows the Automation flag, and any kind not matched by the listed cases falls
  /// back to the .NET flag.
  /// </summary>
  internal bool KindVisible(ExternalInterop.Kind kind) =>
    kind switch {
      { IsDotNetInterop: true } => this.includeDotNet,
      { IsAutomation: true } => this.includeAutomation,
      { IsNativeCom: true } => this.includeAutomation,
      { IsOCX: true } => this.includeOCX,
      _ => this.includeDotNet
    };

  /// One AL object's node, its dependencies beneath bearing the variables receiving each.
  internal static ObservableTreeNode NodeFor(ObjectPlan plan) {
    // The object node starts expanded and each dependency node collapsed, giving three levels:
    // object, dependency, receiving variable.
    var objectNode = new ObservableTreeNode {
      Data = plan, IsExpanded = true
    };

    foreach (var dependency in plan.dependencies) {
      var dependencyNode = new ObservableTreeNode {
        Data = dependency, IsExpanded = false
      };

      foreach (var variable in dependency.uses.variables) {
        dependencyNode.AddChild(new ObservableTreeNode {
          Data = variable
        });
      }

      objectNode.AddChild(dependencyNode);
    }

    return objectNode;
  }

  /// Rows grouped by the type they use, its kind and where it runs.
  /// Ordered by risk (high first) and usage within the risk.
  public static FSharpList<TypeGroup> Aggregate(IEnumerable<ExternalDependencyRow> rows) =>
    ListModule.OfSeq(
      rows
        .GroupBy(row => (row.UsedType, row.DeclaringTypeKind, row.RunOn ?? ""))
        .Select(group => new TypeGroup(group.Key, group))
        .OrderBy(group => group.RiskSortKey)
        .ThenByDescending(group => group.UsageCount)
    );

  /// An object's external dependency rows: those of its global variables, followed by those
  /// declared in its procedures and triggers when the object has a code section.
  public static IEnumerable<ExternalDependencyRow> CollectFromObject(
    NavObject navObj,
    ExternalInterop.ComResolver resolver,
    ObjectIndexStore store,
    WorkspaceSymbolIndex? index
  ) {
    // The object's metadata supplies the reference and type name stamped onto every row produced
    // below.
    var meta = SyntaxExtensions.GetObjectMeta(navObj);
    var objectRef = meta.Reference;
    var objectType = meta.Type.ToString();

    // globalRow returns an option per declared variable; variables that yield no row (None) are
    // dropped.
    var variables = SyntaxExtensions.GetVariableDeclarations(navObj)
      .Select(
        discovered => InteropReferencesViewModel.globalRow(
          store,
          resolver,
          navObj,
          index,
          meta,
          objectRef,
          objectType,
          ExternalDependencyScope.Global,
          "",
          discovered
        )
      )
      .Where(row => row is not null)
      .Select(row => row!.Value);

    // Null for object types without a code section, such as MenuSuite, in which case only the
    // global rows are returned.
    var code = InteropReferencesViewModel.CodeOf(navObj);

    // Procedure rows come first, then trigger rows. All of this is lazy LINQ, so no object is
    // inspected until the caller enumerates the result, and any exception surfaces at that point.
    var local = code is null
      ? Enumerable.Empty<ExternalDependencyRow>()
      : SyntaxExtensions.GetProcedures(code.Value.Item2)
          .SelectMany(procedure => InteropReferencesViewModel.procedureRows(navObj, resolver, store, index, meta, objectRef, objectType, procedure))
          .Concat(
            SyntaxExtensions.GetEvents(code.Value.Item3)
              .SelectMany(trigger => InteropReferencesViewModel.eventRows(navObj, resolver, store, index, meta, objectRef, objectType, trigger))
          );

    return variables.Concat(local);
  }

  /// The code section of <paramref name="navObj"/> (variables, procedures, triggers and
  /// positions), for the object types that have one.
  internal static FSharpOption<Tuple<FSharpOption<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, FSharpList<Position>>>
    CodeOf(NavObject navObj) =>
    navObj.ObjectType switch {
      global::Vallavan.Syntax.ObjectType.Table
        or global::Vallavan.Syntax.ObjectType.FORM
        or global::Vallavan.Syntax.ObjectType.Page
        or global::Vallavan.Syntax.ObjectType.Report
        or global::Vallavan.Syntax.ObjectType.Codeunit
        or global::Vallavan.Syntax.ObjectType.Query
        or global::Vallavan.Syntax.ObjectType.XmlPort
        or global::Vallavan.Syntax.ObjectType.DATAPORT =>
        FSharpOption<Tuple<FSharpOption<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, FSharpList<Position>>>.Some(
          Tuple.Create(FSharpOption<VariableDeclarations>.Some(navObj.Variables), navObj.Procedures, navObj.Events, ListModule.Singleton(navObj.Position))),
      _ => null,
    };

  /// <summary>
  /// Registers the action that switches to the Objects page.
  /// </summary>
  public void RegisterSwitchToObjectsPage(Action callback) =>
    this.switchToObjectsPageCallback = FuncConvert.FromAction(callback);

  /// <summary>
  /// Switches to the Objects page and opens the object of <paramref name="row"/>.
  /// </summary>
  public void NavigateToObject(ExternalDependencyRow row) {
    // A null row does nothing, not even the page switch.
    if (row is null) {
      return;
    }

    // F# Unit is passed as null.
    this.switchToObjectsPageCallback.Invoke(null);

    // The switch to the Objects page comes first. The open request is queued at background
    // priority so that it runs after the switch.
    _ = this.dispatcher.InvokeAsync(
      () => {
        // If the reference no longer resolves in the symbol index, nothing is opened.
        if (this.context.SymbolIndex.TryPickup(row.objectReference) is { } oref) {
          this.context.Navigator.GoTo(new LinkNavigationOptions(global::Vallavan.Semantics.Link.NewExternalObjectLink(oref.Value), null, null));
        }
      },
      DispatcherPriority.Background
    );
  }

  /// <summary>
  /// Builds the list the first time the page is shown.
  /// </summary>
  public void EnsureLoaded() {
    // Does nothing while a scan runs or after a load has happened; later rescans go through
    // Reload.
    if (!this.isLoaded && !this.isWorking) {
      this.Reload();
    }
  }

  /// Starts a new scan unless one is already running.
  public void Reload() {
    // Guards against two scans sharing the result collections at once.
    if (this.isWorking) {
      return;
    }

    this.StartScan();
  }

  /// Clears the results and runs the workspace scan as a cancellable task over a snapshot
  /// of the parsed objects.
  internal void StartScan() {
    // Runs on the UI thread, so the lists are emptied before the background task starts; clearing
    // SelectedType also clears its rows.
    this.typeGroups.Clear();
    this.SelectedType = null;
    this.planNodes.Clear();
    this.hasResults = this.isInterrupted = false;
    this.progressIndex = this.progressTotal = 0;
    this.progressText = "Scanning workspace…";
    // Set before the bindings are raised so CanSearch, CanCancel and IsEmpty already reflect the
    // running scan.
    this.isWorking = true;
    this.UpdateStateBindings();
    this.UpdateProgressBindings();

    // ToArray takes a snapshot, so the scan works over a fixed set and progressTotal matches its
    // length.
    var objects = this.context.SymbolIndex.ParsedObjects.ToArray();

    this.progressTotal = objects.Length;
    this.UpdateProgressBindings();

    var cancellation = new CancellationTokenSource();

    this.cancellation = FSharpOption<CancellationTokenSource>.Some(cancellation);

    var token = cancellation.Token;
    var rows = new List<ExternalDependencyRow>();
    var totals = new ScanTotals();

    // With liveCounts None while isWorking is true, Live uses the finished branch, so the cards
    // show the just-cleared results (0 for most counts) until the first partial totals arrive.
    this.liveCounts = null;

    // Mutable cells shared with ScanObjects, all starting at zero.
    var index = new FSharpRef<int>(0);
    var unscanned = new FSharpRef<int>(0);
    var interruption = new FSharpRef<int>(0);

    // The task is not awaited, so StartScan returns at once.
    _ = Task.Run(() => this.ScanObjects(objects, token, rows, totals, index, unscanned, interruption));
  }

  // Cancels the running scan, if there is one, and shows that the scan is aborting.
  public void Cancel() {
    // Only signals the token; the running scan has to observe it to stop.
    if (this.cancellation is { } cancellation) {
      cancellation.Value.Cancel();
    }

    this.progressText = "Aborting…";
    this.UpdateProgressBindings();
  }

  /// <summary>
  /// CanExecute reads isWorking each time the command is queried.
  /// </summary>
  public ICommand ReloadCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => !this.isWorking),
    FuncConvert.FromAction<object>(_ => this.Reload())
  );

  public ICommand CancelCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(_ => this.isWorking),
    FuncConvert.FromAction<object>(_ => this.Cancel())
  );

  /// Writes the type-level summary of the visible types.
  public ICommand ExportSummaryCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(any => true),
    FuncConvert.FromAction<object>(any => {
      var dialog = new SaveFileDialog {
        Filter = "Excel Workbook | *.xlsx | Engineering report (Word) | *.docx", DefaultExt = "xlsx",
        AddExtension = true, FileName = "Interop references"
      };

      // ShowDialog returns a nullable bool, so both a cancelled dialog (false) and null end here
      // without exporting.
      if (dialog.ShowDialog() is not true) {
        return;
      }

      try {
        // Passes the view itself, so the export follows its current sort, along with predicates
        // for visibility, for whether a group has a native-COM row, and for its risk heading.
        InteropReferencesFile.export(
          dialog.FileName,
          this.typesView,
          group => group.IsVisible,
          group => group.Rows.Any(row => row.comResolution != null && row.comResolution.Value.Classification.IsNativeCom),
          group => InteropReferencesViewModel.riskHeading(InteropReferencesViewModel.rowRisk(group)),
          this.report(),
          this.ReportOptions()
        );

        Log.write($"Interop references: exported {this.VisibleCount} types to {dialog.FileName}");
      } catch (Exception ex) {
        Log.write($"Interop references: export failed: {ex.Message}");

        _ = MessageBox.Show(
          $"The export failed: {ex.Message}",
          "Export",
          MessageBoxButton.OK,
          MessageBoxImage.Error
        );
      }
    })
  );

  /// Writes the object-level plan of the visible plans.
  public ICommand ExportPlanCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(any => true),
    FuncConvert.FromAction<object>(any => {
      var dialog = new SaveFileDialog {
        Filter = "Excel Workbook | *.xlsx | Engineering report (Word) | *.docx", DefaultExt = "xlsx",
        AddExtension = true, FileName = "Interop reference plan"
      };

      if (dialog.ShowDialog() is not true) {
        return;
      }

      try {
        // Exports the plans that are currently visible, in the form that PlanSummary summarizes.
        InteropReferencesFile.exportPlan(
        dialog.FileName,
        this.VisiblePlans(),
        this.report(),
        this.ReportOptions()
        );

        Log.write($"Interop references: exported the plan with {this.VisiblePlans().Length} objects to {dialog.FileName}");
      } catch (Exception ex) {
        Log.write($"Interop references: export failed: {ex.Message}");

        _ = MessageBox.Show(
          $"The export failed: {ex.Message}",
          "Export",
          MessageBoxButton.OK,
          MessageBoxImage.Error
        );
      }
    })
  );

  /// Writes one row for each dependency row of the visible types.
  public ICommand ExportDetailCommand => new FuncCommand(
    FuncConvert.FromFunc<object, bool>(any => true),
    FuncConvert.FromAction<object>(any => {
      var dialog = new SaveFileDialog {
        Filter = "Excel Workbook | *.xlsx | Engineering report (Word) | *.docx", DefaultExt = "xlsx",
        AddExtension = true, FileName = "Interop references detail"
      };

      if (dialog.ShowDialog() is not true) {
        return;
      }

      try {
        // Lazy: the visible groups' rows are enumerated by the export and enumerated again by
        // Count() for the log line.
        var rows = this.typeGroups.Where(group => group.IsVisible).SelectMany(group => group.Rows);

        InteropReferencesFile.exportDetail(dialog.FileName, rows, this.report(), this.ReportOptions());
        Log.write($"Interop references: exported {rows.Count()} rows to {dialog.FileName}");
      } catch (Exception ex) {
        Log.write($"Interop references: export failed: {ex.Message}");

        _ = MessageBox.Show(
          $"The export failed: {ex.Message}",
          "Export",
          MessageBoxButton.OK,
          MessageBoxImage.Error
        );
      }
    })
  );
}
