/*
 * Builds the sweep report from the collections the per-object steps fill, wraps the sweep so that
 * a failure is logged and still raised, and counts and times the rows of an object's list.
 * RecordEntryStep and the loop share the same entries, rowCounts, rowSamples, stoppedEarly and
 * index instances, so each object's results land where RunSweep reads them after the loop ends.
 * Row counts and samples become row costs only when the RowCosts option is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.Helpers.Bindings;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism
{
  public static partial class ObjectSweep
  {
    internal sealed partial class RecordEntryStep
    {
      public WorkspaceDialogContext ctx;
      public ObjectSweepOptions options;
      public ProgressDialogViewModel progress;
      public IBindingFailureMetrics bindingMetrics;
      public List<ObjectSweepEntry> entries;
      public Dictionary<string, int> rowCounts;
      public List<ObjectSweepRowSample> rowSamples;
      /// <summary>
      /// Shared with the loop in buildReportAsync, which keeps going only while this holds None;
      /// any Some value ends the sweep before the next object.
      /// </summary>
      public FSharpRef<FSharpOption<string>> stoppedEarly;
      /// <summary>
      /// Shared with the loop, which runs while this is below selected.Length.
      /// </summary>
      public FSharpRef<int> index;
      public QualifiedObjectReference qoref;
      public IdAndName idAndName;
      public int bindingFailures;
      public List<string> errors;
      public List<string> details;
      public FSharpRef<int> declarations;
      public FSharpRef<FSharpList<double>> pageTimes;
      public FSharpRef<FSharpList<double>> jumpTimes;
      public Stopwatch objectClock;
      public FSharpRef<FSharpOption<double>> firstFrame;
      /// <summary>
      /// Each jumped view's settled result is joined in with a logical and, so it turns false once
      /// any view did not settle.
      /// </summary>
      public FSharpRef<bool> idle;
      public FSharpMap<ObjectOpenStage, double> stages;
      public FSharpList<string> loggedErrors;
    }

    internal sealed partial class RunSweep
    {
      /// <summary>Builds the report from what the loop over the selected objects gathered.</summary>
      public override FSharpAsync<ObjectSweepReport> Invoke(Unit unitVar)
      {
        FSharpList<ObjectSweepEntry> objects = SeqModule.ToList(entries);
        // Counts the whole selection, not only the objects reached, so a sweep that stopped early
        // reports more selected objects than entries.
        IDictionary<string, int> selectedPerType = ExtraTopLevelOperators.CreateDictionary(
          SeqModule.CountBy(ObjectTypeOf.Instance, selected));
        // With RowCosts off, no costs are computed and the report gets an empty list.
        FSharpList<ObjectSweepRowCost> costs = options.RowCosts
          ? ObjectSweepReportModule.rowCosts(MapModule.OfSeq(rowCounts.Select(PairToTuple.Instance.Invoke)), SeqModule.ToList(rowSamples))
          : FSharpList<ObjectSweepRowCost>.Empty;
        // Only a BindingFailureListener supplies failures; any other metrics object gives an empty
        // list.
        FSharpList<BindingFailure> failures = bindingMetrics is BindingFailureListener listener
          ? listener.DistinctBindingFailures
          : FSharpList<BindingFailure>.Empty;
        ObjectSweepMachine machine = new ObjectSweepMachine(Environment.Version.ToString(), Environment.OSVersion.VersionString,
          Environment.MachineName, Environment.ProcessorCount, Environment.SystemPageSize, Environment.WorkingSet);
        ObjectSweepReport report = new ObjectSweepReport(
          ctx.WorkspaceSource.ToString(), FSharpCore.informationalVersion, build, git, Environment.Is64BitProcess,
          machine, ObjectSweepMemory.Measure(), started, DateTimeOffset.Now,
          options.Outline, options.Scroll, options.Sample, filterExpr, settings,
          selected.Length, selectedPerType, stoppedEarly.contents, codeGraphWait, codeGraphActive,
          ObjectSweepReportModule.summarize(clock.Elapsed, objects), ObjectSweepReportModule.slowest(objects),
          costs, failures, git, systemInfo, null, objects);
        return AsyncPrimitives.MakeAsync(new ReturnReport(report));
      }
    }

    internal sealed partial class RunLogged
    {
      /// <summary>Runs the sweep; a failure is logged by <see cref="LogFailure"/> and passed on.</summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
        AsyncPrimitives.TryWith(ctxt, computation, new LogFailure(ctx));
    }

    /// <summary>The row type of an item of the object's list: the name of its view model's type.</summary>
    internal static string rowType(object item) => item == null ? "null" : item.GetType().Name;

    /// <summary>Adds the number of rows of each row type in the list to <paramref name="rowCounts"/>.</summary>
    internal static void countRows(ListView view, Dictionary<string, int> rowCounts)
    {
      foreach (object item in view.Items)
      {
        // A null item is counted under the key "null".
        string key = rowType(item);
        // For a new key TryGetValue leaves count at 0, so the first row stores 1; items A, B, A
        // give A = 2 and B = 1.
        rowCounts.TryGetValue(key, out int count);
        rowCounts[key] = count + 1;
      }
    }

    /// <summary>
    /// Measures each row the list has realized (virtualized rows have no container): the time one layout
    /// pass of the row takes, and how many visuals and inlines it holds.
    /// </summary>
    internal static List<ObjectSweepRowSample> measureRows(ListView view)
    {
      List<ObjectSweepRowSample> samples = new List<ObjectSweepRowSample>();
      for (int i = 0; i < view.Items.Count; i++)
      {
        // Rows that are not realized have no container and are skipped, so there can be fewer
        // samples than items.
        if (view.ItemContainerGenerator.ContainerFromIndex(i) is ListViewItem row)
        {
          Stopwatch clock = Stopwatch.StartNew();
          // Without invalidating the row first, UpdateLayout would find the layout already valid
          // and the stopwatch would time almost nothing.
          row.InvalidateMeasure();
          row.InvalidateVisual();
          row.UpdateLayout();
          clock.Stop();
          samples.Add(new ObjectSweepRowSample(rowType(view.Items[i]), clock.Elapsed.TotalMilliseconds, countVisuals(row), countInlines((DependencyObject)row)));
        }
      }
      return samples;
    }
  }
}
