/*
 * Keeps running totals of external dependency rows during a scan and turns them into card counts.
 * Add merges each row into a per-type entry keyed by type name, kind and assembly, records the
 * distinct run-on values and whether events were seen, and counts objects, references and client
 * references. Counts then walks the merged entries to tally flags and risk levels. ScanType holds
 * the per-key state that Add changes and Counts reads.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;

[global::System.Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute()]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
internal sealed partial class ScanType {
  /// <summary>
  /// The representative row whose fields Counts reads; Add may replace it with a later row that has
  /// a longer assembly string.
  /// </summary>
  internal ExternalDependencyRow head;

  /// <summary>
  /// Distinct run-on values from every row merged under this key, summarized later for the risk
  /// assessment.
  /// </summary>
  internal HashSet<string> runOns;

  /// <summary>
  /// Set once any merged row has withEvents and never cleared here.
  /// </summary>
  internal bool hasEvents;

  internal ScanType(ExternalDependencyRow head) {
    this.head = head;
    this.runOns = new HashSet<string>();
  }

  internal ExternalDependencyRow Head {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    get { return this.head; }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    set { this.head = value; }
  }

  internal HashSet<string> RunOns {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    get { return this.runOns; }
  }

  internal bool HasEvents {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    get { return this.hasEvents; }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    set { this.hasEvents = value; }
  }
}

[global::System.Serializable]
[global::Microsoft.FSharp.Core.SealedAttribute()]
[global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed class ScanTotals {
  /// <summary>
  /// Merged entries keyed by KeyOf; the number of entries is the type total that Counts reports.
  /// </summary>
  internal Dictionary<(string typeName, ExternalInterop.Kind kind, string assembly), global::Vallavan.Prism.ViewModel.ScanType> types;

  /// <summary>
  /// Distinct object references across all rows, so a repeated object does not raise the object
  /// count.
  /// </summary>
  internal HashSet<ObjectReference> objects;

  /// <summary>
  /// Incremented by every Add, including rows merged into an existing entry.
  /// </summary>
  internal int references;

  internal int client;

  public ScanTotals() {
    this.types = new Dictionary<(string typeName, ExternalInterop.Kind kind, string assembly), ScanType>();
    this.objects = new HashSet<ObjectReference>();
  }

  public static (string typeName, ExternalInterop.Kind kind, string assembly) KeyOf(
    ExternalDependencyRow row)
  {
    string assembly;
    // DotNet rows get an empty assembly in the key, so ("Foo", DotNet, "A.dll") and ("Foo",
    // DotNet, "B.dll") merge into one entry, while other kinds stay split by assembly.
    if (row.kind.Equals(ExternalInterop.Kind.DotNet)) {
      assembly = "";
    }
    else {
      assembly = row.assembly;
    }
    return (row.typeName, row.kind, assembly);
  }

  /// <summary>
  /// The running totals as the cards show them: per type entry, whether it is unidentified, an
  /// OCX, signed, with events, a .NET interop or native COM server, and its risk. A replacement is
  /// only known once the scan is grouped, so none counts yet.
  /// </summary>
  public ScanCounts Counts()
  {
    int unidentified = 0, ocx = 0, signed = 0, events = 0, dotNetInterop = 0, nativeCom = 0, high = 0, medium = 0, low = 0;
    foreach (var entry in this.types.Values) {
      var head = entry.head;
      var isUnidentified = InteropReferences.IsUnidentified(head);
      if (isUnidentified) unidentified++;
      if (head.kind.IsOCX) ocx++;
      if (head.isSigned) signed++;
      if (entry.hasEvents) events++;
      if (head.comResolution != null) {
        if (head.comResolution.Value.Classification.IsDotNetInterop) dotNetInterop++;
        else if (head.comResolution.Value.Classification.IsNativeCom) nativeCom++;
      }
      // Risk uses the run-on set summarized across all merged rows, so each entry adds to at most
      // one of high, medium or low.
      var risk = RiskLevel.Assess(isUnidentified, head.kind, RiskLevel.RunOnSummaryOf(entry.runOns), entry.hasEvents, head.comResolution);
      if (risk.IsHigh) high++;
      else if (risk.IsMedium) medium++;
      else if (risk.IsLow) low++;
    }
    return new ScanCounts(this.types.Count, this.objects.Count, this.references, this.client, unidentified, ocx, signed, events, dotNetInterop, nativeCom, high, medium, low, 0);
  }

  public void Add(ExternalDependencyRow row)
  {
    (string, ExternalInterop.Kind, string) key = global::Vallavan.Prism.ViewModel.ScanTotals.KeyOf(row);
    ScanType entry;
    ScanType existing = null;
    if (
      this.types.TryGetValue(
        key,
        out existing
      )
    ) {
      // Keeps the row with the longest assembly string as head, and a tie keeps the earlier row;
      // this can only differ within a key for DotNet rows, since other kinds include the assembly
      // in the key.
      if (existing.head.assembly.Length < row.assembly.Length) {
        existing.head = row;
      }
      entry = existing;
    }
    else {
      entry = new ScanType(row);
      this.types[key] = entry;
    }

    entry.runOns.Add(
      row.runOn
    );
    if (row.withEvents) {
      entry.hasEvents = true;
    }

    this.objects.Add(row.objectReference);
    this.references = this.references + 1;
    // Exact, case-sensitive comparison, so a run-on of "client" is not counted.
    if (string.Equals(row.runOn, "Client")) {
      this.client = this.client + 1;
    }
  }
}
