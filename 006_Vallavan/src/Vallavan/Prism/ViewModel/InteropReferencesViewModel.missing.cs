using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// The interop page's filtering, its per-object plans, the scan loop and the row makers the scan
/// hands each object's declarations to.
/// </summary>
public partial class InteropReferencesViewModel
{
  /// <summary>"1 type", "3 types".</summary>
  internal static string Pluralized(int n, string one, string many) => n == 1 ? $"1 {one}" : $"{n} {many}";

  /// <summary>The page's lines in the application log.</summary>
  internal static class Log
  {
    internal static void write(string text) => Serilog.Log.Information(text);
  }

  /// <summary>The kind of a row's variable.</summary>
  internal static ExternalInterop.Kind KindOf(object variable) =>
    variable is ExternalDependencyRow row ? row.kind : ExternalInterop.Kind.DotNet;

  internal static RiskLevel rowRisk(TypeGroup group) => group.Risk;

  internal static string riskHeading(RiskLevel level) => $"{level.Label} risk";

  /// <summary>A row matches the search by its object's name or number, its variable or where it is declared.</summary>
  internal bool RowMatches(ExternalDependencyRow row, string needle) =>
    InteropReferences.ContainsText(needle, row.objectName)
    || InteropReferences.ContainsText(needle, row.objectId.ToString())
    || InteropReferences.ContainsText(needle, row.variableName)
    || InteropReferences.ContainsText(needle, row.declaredIn);

  /// <summary>
  /// Applies the search text, the kind and object type switches, the object number ranges and the
  /// risk card to every type group (what it shows, and why), then to the plan nodes, and keeps a
  /// visible selection.
  /// </summary>
  internal void ApplySearchAndFilter()
  {
    var needle = (this.searchText ?? "").Trim();
    foreach (var group in this.typeGroups)
    {
      var shown = ListModule.Filter(
        FuncConvert.FromFunc<ObjectSubGroup, bool>(sub => this.ObjectTypeVisible(sub.objectType) && this.ObjectIdMatches(sub.objectId)),
        group.subGroups);
      string reason;
      FSharpList<ObjectSubGroup> filtered;
      if (!this.KindVisible(group.kind) || (this.riskFilter != null && !group.Risk.Equals(this.riskFilter.Value)))
      {
        reason = "None";
        filtered = FSharpList<ObjectSubGroup>.Empty;
      }
      else if (needle.Length == 0)
      {
        reason = "All";
        filtered = shown;
      }
      else if (InteropReferences.ContainsText(needle, group.typeName) || InteropReferences.ContainsText(needle, group.AssemblyDisplayName) || InteropReferences.ContainsText(needle, group.rawRef))
      {
        reason = "Type";
        filtered = shown;
      }
      else
      {
        filtered = ListModule.Filter(FuncConvert.FromFunc<ObjectSubGroup, bool>(sub => sub.variables.Any(row => this.RowMatches(row, needle))), shown);
        reason = filtered.IsEmpty ? "None" : "Object";
      }
      group.SetSearchResult(reason, filtered);
    }

    foreach (var node in this.planNodes)
    {
      node.IsVisible = node.Data is ObjectPlan plan && plan.dependencies.Any(this.IsShown);
    }

    this.typesView?.Refresh();
    this.EnsureSelection();
    this.OnPropertyChanged(nameof(this.VisibleCount));
    this.OnPropertyChanged(nameof(this.ResultsSummary));
    this.OnPropertyChanged(nameof(this.PlanSummary));
  }

  /// <summary>A dependency is shown while its type group shows its object.</summary>
  internal bool IsShown(ObjectDependency dependency) =>
    dependency.group.IsVisible && dependency.group.filteredSubGroups.Contains(dependency.uses);

  /// <summary>The visible plans, each with the dependencies the filters leave it.</summary>
  internal FSharpList<Tuple<ObjectPlan, FSharpList<ObjectDependency>>> VisiblePlans() =>
    ListModule.OfSeq(
      this.planNodes
        .Where(node => node.IsVisible && node.Data is ObjectPlan)
        .Select(node => (ObjectPlan)node.Data)
        .Select(plan => Tuple.Create(plan, ListModule.Filter(FuncConvert.FromFunc<ObjectDependency, bool>(this.IsShown), plan.dependencies))));

  /// <summary>The selected type's rows: the variables of the objects its filter shows.</summary>
  internal void RefreshSelectedRows()
  {
    var rows = this.selectedType == null || this.selectedType.filteredSubGroups == null
      ? new ObservableCollection<object>()
      : new ObservableCollection<object>(this.selectedType.filteredSubGroups.SelectMany(sub => sub.variables));
    this.selectedRows = new ReadOnlyObservableCollection<object>(rows);
    this.OnPropertyChanged(nameof(this.SelectedRows));
  }

  internal static FSharpOption<ExternalDependencyRow> globalRow(ObjectIndexStore store, ExternalInterop.ComResolver resolver, AlObject navObj, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference objectRef, string objectType, ExternalDependencyScope scope, string declaredIn, VariableDeclarationMeta discovered) =>
    InteropReferences.VariableRows(store, resolver, navObj, index, meta, objectRef, objectType, scope, declaredIn).Invoke(discovered);

  internal static IEnumerable<ExternalDependencyRow> procedureRows(AlObject navObj, ExternalInterop.ComResolver resolver, ObjectIndexStore store, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference objectRef, string objectType, ProcedureDeclarationMeta procedure) =>
    InteropReferences.ProcedureRows(navObj, resolver, store, index, meta, objectRef, objectType).Invoke(procedure);

  internal static IEnumerable<ExternalDependencyRow> eventRows(AlObject navObj, ExternalInterop.ComResolver resolver, ObjectIndexStore store, WorkspaceSymbolIndex index, ObjectMeta meta, ObjectReference objectRef, string objectType, EventDeclarationMeta trigger) =>
    InteropReferences.EventRows(navObj, resolver, store, index, meta, objectRef, objectType).Invoke(trigger);

  /// <summary>
  /// The background scan: each object's rows are collected and counted; the cards follow the
  /// running totals. An object that fails is counted as unscanned and logged; a cancel stops at the
  /// next object and marks the results interrupted. The results are grouped when it ends.
  /// </summary>
  internal void ScanObjects(AlObject[] objects, CancellationToken token, List<ExternalDependencyRow> rows, ScanTotals totals, FSharpRef<int> index, FSharpRef<int> unscanned, FSharpRef<int> interruption)
  {
    var resolver = new ExternalInterop.ComResolver();
    var store = this.context.Workspace;
    var symbols = this.context.SymbolIndex;
    try
    {
      foreach (var navObj in objects)
      {
        if (token.IsCancellationRequested)
        {
          interruption.contents = 1;
          break;
        }

        try
        {
          foreach (var row in InteropReferencesViewModel.CollectFromObject(navObj, resolver, store, symbols))
          {
            rows.Add(row);
            totals.Add(row);
          }
        }
        catch (Exception ex)
        {
          unscanned.contents++;
          Log.write($"Interop references: could not scan {navObj.Identifier?.Name}: {ex.Message}");
        }

        index.contents++;
        var done = index.contents;
        var counts = totals.Counts();
        this.dispatcher.InvokeAsync(() =>
        {
          this.liveCounts = FSharpOption<ScanCounts>.Some(counts);
          this.progressIndex = done;
          this.progressText = $"Scanned {done} of {this.progressTotal} objects";
          this.UpdateProgressBindings();
          this.UpdateStateBindings();
        }, DispatcherPriority.Background);
      }
    }
    finally
    {
      if (interruption.contents != 0)
      {
        this.dispatcher.InvokeAsync(() => this.isInterrupted = true, DispatcherPriority.Normal);
      }
      this.cancellation = null;
      InteropReferences.FinishScan(this, rows, unscanned, null);
    }
  }
}

/// <summary>Orders the type groups by a column (or by risk, then use, then name), either way round.</summary>
internal sealed class TypeGroupComparer : IComparer
{
  internal readonly string column;
  internal readonly bool descending;

  internal TypeGroupComparer(string column, bool descending)
  {
    this.column = column;
    this.descending = descending;
  }

  public int Compare(object x, object y)
  {
    if (x is not TypeGroup a || y is not TypeGroup b)
      return 0;
    var order = string.IsNullOrEmpty(this.column) ? InteropReferences.CompareDefault(a, b) : InteropReferences.CompareByColumn(this.column, a, b);
    return this.descending ? -order : order;
  }
}
