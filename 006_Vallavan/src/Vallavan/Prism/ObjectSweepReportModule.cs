/*
 * Computes the object sweep report: select picks a repeatable sample of objects by sorting them
 * and keeping every n-th one per type and module, summarize and medianStages reduce the finished
 * sweep entries to counts and nearest rank percentiles, and rowCosts and slowest rank rows and
 * objects by time. summaryLines turns a report into text, stacking fixed lines with the optional
 * page, jump and early stop lines. The nested FSharpFunc classes are the key, projection,
 * predicate and comparer functions handed to the F# collection modules. The stateless ones each
 * share one Instance, while SampleGroup, SampleAtStep and RowCostOf carry the step or row counts
 * they were built with. Every percentile call relies on its array having been sorted first.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Vallavan.Prism
{
  /// <summary>The selection and statistics behind the object sweep report.</summary>
  public static partial class ObjectSweepReportModule
  {
    /// <summary>Selects every <paramref name="sample"/>-th object, counted from zero, of each object type in each module.</summary>
    public static FSharpList<Tuple<QualifiedObjectReference, IdAndName>> select(int sample, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>> objects)
    {
      // The step is checked before any sequence is built, so a bad value throws here on the call.
      // A zero step would otherwise fail later inside SampleAtStep with a division by zero. A
      // negative step would sample without error, but it is rejected too.
      if (sample < 1)
      {
        string message = "The sample step is at least 1, not " + sample.ToString(CultureInfo.InvariantCulture) + ".";
        throw new System.ArgumentException(message, nameof(sample));
      }
      // Sorting comes before grouping so each group's items keep the sorted order, which makes the
      // sampled positions the same on every run. ToList forces the lazy pipeline. With a step of
      // 3, a group of 7 objects yields its objects at positions 0, 3 and 6.
      return SeqModule.ToList(
        SeqModule.Collect<Tuple<ValueTuple<ObjectType, Guid>, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>>>, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>>, Tuple<QualifiedObjectReference, IdAndName>>(
          new SampleGroup(sample),
          SeqModule.GroupBy(
            GroupKey.Instance,
            SeqModule.SortBy(SortKey.Instance, objects))));
    }

    /// <summary>The value at percentile <paramref name="p"/> of the sorted <paramref name="sorted"/> array, by the nearest rank method.</summary>
    internal static double percentile(double p, double[] sorted)
    {
      // An empty array yields 0.0 rather than throwing, so summaries of sweeps with no
      // measurements still fill every field.
      if (sorted.Length == 0)
      {
        return 0.0;
      }
      else
      {
        // Nearest rank: with 10 values, p 95 gives ceiling(9.5) = 10 and index 9, and p 50 gives
        // rank 5 and index 4. With p 100 the rank equals the length, so the result is the maximum.
        // With p 0 the rank is 0, and the Max keeps the index at 0.
        int rank = (int)System.Math.Ceiling(p / 100.0 * sorted.Length);
        return sorted[System.Math.Max(0, rank - 1)];
      }
    }

    /// <summary>The median of each stage across the sampled objects, in the enum order of stages.</summary>
    internal static FSharpMap<ObjectOpenStage, double> medianStages(FSharpList<ObjectSweepEntry> entries) =>
      MapModule.OfList(
        ListModule.Map(
          StageMedian.Instance,
          ListModule.GroupBy(
            TimingStage.Instance,
            ListModule.Collect(StageTimings.Instance, entries))));

    /// <summary>The statistics of a completed sweep.</summary>
    public static ObjectSweepSummary summarize(TimeSpan elapsed, FSharpList<ObjectSweepEntry> entries)
    {
      // Each array is sorted because percentile and the maximum below read ranks straight from
      // positions. Choose drops entries whose first shown time was not measured. Collect flattens
      // the page and jump times of all entries into one pool, so those percentiles are over pages
      // and jumps rather than per object.
      double[] opened = Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(ListModule.Map(EntryMilliseconds.Instance, entries)));
      double[] firstShown = Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(ListModule.Choose(FirstShownMilliseconds.Instance, entries)));
      double[] pages = Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(ListModule.Collect(PageMilliseconds.Instance, entries)));
      double[] jumps = Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(ListModule.Collect(JumpMilliseconds.Instance, entries)));
      int bindingFailures = 0;
      foreach (ObjectSweepEntry entry in entries)
      {
        // The checked sum throws OverflowException instead of wrapping if the failure counts
        // exceed int range.
        bindingFailures = checked(bindingFailures + entry.BindingFailures);
      }
      // The arguments are positional and must follow the constructor's order. The average is
      // guarded because LINQ Average throws on an empty array. The maximum is the last element of
      // the sorted array. Elapsed milliseconds are truncated by the cast to long. The literal 50
      // is the threshold printed in the page and jump lines, so it has to match Over50ms, which
      // does the counting.
      return new ObjectSweepSummary(
        entries.Length,
        ListModule.Filter(HasErrors.Instance, entries).Length,
        ListModule.Filter(HasLoggedErrors.Instance, entries).Length,
        bindingFailures,
        ListModule.Filter(IdleWaitTimedOut.Instance, entries).Length,
        elapsed.TotalSeconds,
        (long)elapsed.TotalMilliseconds,
        opened.Length == 0 ? 0.0 : opened.Average(),
        percentile(50, opened),
        percentile(95, opened),
        opened.Length == 0 ? 0.0 : opened[opened.Length - 1],
        medianStages(entries),
        percentile(50, firstShown),
        percentile(95, firstShown),
        pages.Length,
        percentile(50, pages),
        percentile(95, pages),
        percentile(100, pages),
        slower50ms(pages),
        50,
        jumps.Length,
        percentile(50, jumps),
        percentile(95, jumps),
        percentile(100, jumps),
        slower50ms(jumps));
    }

    /// <summary>How many of the <paramref name="times"/> exceed 50 milliseconds.</summary>
    internal static int slower50ms(double[] times) => Microsoft.FSharp.Collections.ArrayModule.Length(Microsoft.FSharp.Collections.ArrayModule.Filter(Over50ms.Instance, times));

    /// <summary>What each of the sampled rows costs in the sweep, the rows with the highest total time first.</summary>
    public static FSharpList<ObjectSweepRowCost> rowCosts(FSharpMap<string, int> rows, FSharpList<ObjectSweepRowSample> samples) =>
      ListModule.SortWith(
        ByTotalDescending.Instance,
        ListModule.Map(
          new RowCostOf(rows),
          ListModule.GroupBy(SampleRow.Instance, samples)));

    /// <summary>The objects the sweep handled in the longest, the slowest first, at most those twenty.</summary>
    public static FSharpList<ObjectSweepEntry> slowest(FSharpList<ObjectSweepEntry> entries) =>
      ListModule.Truncate(20, ListModule.SortWith(BySlowest.Instance, entries));

    /// <summary>A file name for a report stopped at the given moment for the given build.</summary>
    public static string defaultFileName(DateTimeOffset stopped, ObjectSweepBuild build)
    {
      // A Sha of eight characters or fewer is used whole.
      string compiler = build.Sha.Length > 8 ? build.Sha.Substring(0, 8) : build.Sha;
      // Truncate does not fail when there are fewer than twenty entries; it returns all of them,
      // sorted.
      string projectChanges = build.HasPendingChanges ? "_changes" : "";
      // The offset from zzz, such as +02:00, loses its colon through Replace, giving +0200, so the
      // name has no colons. The name ends with "_changes" only when the build has pending changes.
      return "object-sweep_"
        + stopped.ToString("yyyyMMddHHmmsszzz").Replace(":", "")
        + "_" + compiler + projectChanges + ".json";
    }

    /// <summary>The options the report is serialized and read back with.</summary>
    internal static JsonSerializerOptions jsonOptions { get; } = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, WriteIndented = true };

    /// <summary>The options a sweep's samples are read back with.</summary>
    internal static JsonSerializerOptions sampleReadOptions { get; } = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    /// <summary>The options a sweep's samples are written with.</summary>
    internal static JsonSerializerOptions sampleWriteOptions { get; set; } = new JsonSerializerOptions
    {
      PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    /// <summary>The page timing statistics as a line, or none when no page has been measured.</summary>
    public static FSharpOption<string> pagesLine(ObjectSweepSummary s)
    {
      // Returning null is how F# represents None, which is why summaryLines tests the result
      // against null.
      if (s.PagesScrolled > 0)
      {
        // F0 rounds each time to whole milliseconds. The slow count and the threshold come from
        // the fields summarize filled with slower50ms and the literal 50.
        return FSharpOption<string>.Some("  Pages shown: median " + s.MedianPageMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, p95 " + s.P95PageMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, max " + s.MaxPageMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms; " + s.SlowPages.ToString(CultureInfo.InvariantCulture) + " of " + s.PagesScrolled.ToString(CultureInfo.InvariantCulture) + " over " + s.SlowPageMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms");
      }
      else
      {
        return null;
      }
    }

    /// <summary>The jump timing statistics as a line, or none when no jump has been measured.</summary>
    public static FSharpOption<string> jumpsLine(ObjectSweepSummary s)
    {
      // Follows pagesLine, with the jump fields. The threshold shown is the one summarize records
      // for both pages and jumps.
      if (s.Jumps > 0)
      {
        return FSharpOption<string>.Some("  Jumps shown: median " + s.MedianJumpMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, p95 " + s.P95JumpMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, max " + s.MaxJumpMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms; " + s.SlowJumps.ToString(CultureInfo.InvariantCulture) + " of " + s.Jumps.ToString(CultureInfo.InvariantCulture) + " over " + s.SlowPageMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms");
      }
      else
      {
        return null;
      }
    }

    /// <summary>The summary of a completed sweep, as lines.</summary>
    public static FSharpList<string> summaryLines(ObjectSweepReport report)
    {
      // The lines come out in a fixed order: seven headline lines, then the page line and jump
      // line when present, the code graph line, and the early stop line when the report has one.
      ObjectSweepSummary s = report.Summary;
      string swept = "Swept " + s.Objects.ToString(CultureInfo.InvariantCulture) + " of " + report.Selected.ToString(CultureInfo.InvariantCulture) + " objects in " + s.ElapsedSeconds.ToString("F1", CultureInfo.InvariantCulture) + " s";
      string errors = "  Objects with errors:  " + s.ObjectsWithErrors.ToString(CultureInfo.InvariantCulture);
      string logged = "  With logged errors:   " + s.ObjectsWithLoggedErrors.ToString(CultureInfo.InvariantCulture);
      string failed = "  Binding failures:     " + s.BindingFailures.ToString(CultureInfo.InvariantCulture);
      string idle = "  Idle waits timed out: " + s.IdleWaitsTimedOut.ToString(CultureInfo.InvariantCulture);
      string opened = "  Per object: median " + s.MedianMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, p95 " + s.P95Milliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, max " + s.MaxMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms";
      string first = "  First shown: median " + s.MedianFirstFrameMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms, p95 " + s.P95FirstFrameMilliseconds.ToString("F0", CultureInfo.InvariantCulture) + " ms";
      // Cons builds the list from the inside out, so swept ends up first and first ends up
      // seventh.
      FSharpList<string> headline = FSharpList<string>.Cons(swept, FSharpList<string>.Cons(errors, FSharpList<string>.Cons(logged, FSharpList<string>.Cons(failed, FSharpList<string>.Cons(idle, FSharpList<string>.Cons(opened, FSharpList<string>.Cons(first, FSharpList<string>.Empty)))))));
      FSharpOption<string> pl = pagesLine(s);
      FSharpList<string> pagesRow = pl != null ? FSharpList<string>.Cons(pl.Value, FSharpList<string>.Empty) : FSharpList<string>.Empty;
      FSharpOption<string> jl = jumpsLine(s);
      FSharpList<string> jumpsRow = jl != null ? FSharpList<string>.Cons(jl.Value, FSharpList<string>.Empty) : FSharpList<string>.Empty;
      // The wait is stored in milliseconds and printed in seconds with one decimal; a wait of 2500
      // ms prints as 2.5 s.
      string graph = "  Code graph:           " + (report.CodeGraphActive ? "active" : "not active") + " after a " + (report.CodeGraphWaitMilliseconds / 1000.0).ToString("F1", CultureInfo.InvariantCulture) + " s wait";
      FSharpList<string> graphRow = FSharpList<string>.Cons(graph, FSharpList<string>.Empty);
      FSharpOption<string> stop = report.StoppedEarly;
      FSharpList<string> stopRow = stop != null ? FSharpList<string>.Cons("  Stopped early: " + stop.Value, FSharpList<string>.Empty) : FSharpList<string>.Empty;
      // The appends nest to the right, keeping the order headline, pages, jumps, graph, stop.
      return ListModule.Append(headline, ListModule.Append(pagesRow, ListModule.Append(jumpsRow, ListModule.Append(graphRow, stopRow))));
    }

    /// <summary>The order objects are sampled in: by type, then module, then identifier, then name.</summary>
    [Serializable]
    internal sealed class SortKey : FSharpFunc<Tuple<QualifiedObjectReference, IdAndName>, ValueTuple<ObjectType, Guid, int, string>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SortKey()
      {
      }
      /// <summary>
      /// The tuple is compared field by field, so objects order by type, then module, then
      /// identifier. The name decides only between equal identifiers, which keeps the order fully
      /// determined.
      /// </summary>
      public override ValueTuple<ObjectType, Guid, int, string> Invoke(Tuple<QualifiedObjectReference, IdAndName> tupledArg)
      {
        QualifiedObjectReference qualified = tupledArg.Item1;
        IdAndName idAndName = tupledArg.Item2;
        ObjectReference reference = qualified.Object;
        return new ValueTuple<ObjectType, Guid, int, string>(reference.Type, qualified.Module, idAndName.Id, idAndName.Name);
      }
      internal static readonly SortKey Instance = new SortKey();
    }

    /// <summary>The group an object is sampled in: its type and module.</summary>
    [Serializable]
    internal sealed class GroupKey : FSharpFunc<Tuple<QualifiedObjectReference, IdAndName>, ValueTuple<ObjectType, Guid>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal GroupKey()
      {
      }
      /// <summary>
      /// Type and module form the key, so sampling counts positions separately within each type and
      /// module pair.
      /// </summary>
      public override ValueTuple<ObjectType, Guid> Invoke(Tuple<QualifiedObjectReference, IdAndName> tupledArg)
      {
        QualifiedObjectReference qualified = tupledArg.Item1;
        ObjectReference reference = qualified.Object;
        return new ValueTuple<ObjectType, Guid>(reference.Type, qualified.Module);
      }
      internal static readonly GroupKey Instance = new GroupKey();
    }

    /// <summary>The objects of one group at the positions that are multiples of the step.</summary>
    [Serializable]
    internal sealed class SampleGroup : FSharpFunc<Tuple<ValueTuple<ObjectType, Guid>, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>>>, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>>>
    {
      public int sample;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleGroup(int sample)
      {
        this.sample = sample;
      }
      /// <summary>
      /// The group key is not needed here. Indexed numbers the items from 0 within each group, so
      /// the first object of every group is always taken, even in a group smaller than the step.
      /// </summary>
      public override IEnumerable<Tuple<QualifiedObjectReference, IdAndName>> Invoke(Tuple<ValueTuple<ObjectType, Guid>, IEnumerable<Tuple<QualifiedObjectReference, IdAndName>>> tupledArg)
      {
        IEnumerable<Tuple<QualifiedObjectReference, IdAndName>> items = tupledArg.Item2;
        return
          SeqModule.Choose(
            new SampleAtStep(sample),
            SeqModule.Indexed(items));
      }
    }

    /// <summary>The object at a position, when the position is a multiple of the step.</summary>
    [Serializable]
    internal sealed class SampleAtStep : FSharpFunc<Tuple<int, Tuple<QualifiedObjectReference, IdAndName>>, FSharpOption<Tuple<QualifiedObjectReference, IdAndName>>>
    {
      public int sample;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleAtStep(int sample)
      {
        this.sample = sample;
      }
      public override FSharpOption<Tuple<QualifiedObjectReference, IdAndName>> Invoke(Tuple<int, Tuple<QualifiedObjectReference, IdAndName>> tupledArg)
      {
        // The position is counted within the group; select has already ensured the step is
        // positive.
        int n = tupledArg.Item1;
        Tuple<QualifiedObjectReference, IdAndName> qualified = tupledArg.Item2;
        // Keeps positions 0, step, 2 times step, and so on; any other position gives null, which
        // is None, and Choose drops it.
        if (n % sample == 0)
        {
          return FSharpOption<Tuple<QualifiedObjectReference, IdAndName>>.Some(qualified);
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>Whether an entry has errors.</summary>
    [Serializable]
    internal sealed class HasErrorsCheck : FSharpFunc<ObjectSweepEntry, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal HasErrorsCheck()
      {
      }
      public override bool Invoke(ObjectSweepEntry entry)
      {
        // An F# list's TailOrNull is null only for the empty list, so an entry counts when Errors
        // holds at least one item.
        return entry.Errors.TailOrNull != null;
      }
      internal static readonly HasErrorsCheck Instance = new HasErrorsCheck();
    }

    /// <summary>The per stage timings of an entry.</summary>
    [Serializable]
    internal sealed class StageTimings : FSharpFunc<ObjectSweepEntry, FSharpList<Tuple<ObjectOpenStage, double>>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal StageTimings()
      {
      }
      /// <summary>
      /// Each entry's stage map becomes (stage, milliseconds) pairs. A stage missing from an entry
      /// adds nothing, so that stage's median is taken only over the entries that recorded it.
      /// </summary>
      public override FSharpList<Tuple<ObjectOpenStage, double>> Invoke(ObjectSweepEntry entry)
      {
        return MapModule.ToList(entry.Stages);
      }
      internal static readonly StageTimings Instance = new StageTimings();
    }

    /// <summary>The stage of a timing.</summary>
    [Serializable]
    internal sealed class TimingStage : FSharpFunc<Tuple<ObjectOpenStage, double>, ObjectOpenStage>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TimingStage()
      {
      }
      public override ObjectOpenStage Invoke(Tuple<ObjectOpenStage, double> tupledArg)
      {
        return tupledArg.Item1;
      }
      internal static readonly TimingStage Instance = new TimingStage();
    }

    /// <summary>The median time of a stage's timings.</summary>
    [Serializable]
    internal sealed class StageMedian : FSharpFunc<Tuple<ObjectOpenStage, FSharpList<Tuple<ObjectOpenStage, double>>>, Tuple<ObjectOpenStage, double>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal StageMedian()
      {
      }
      /// <summary>
      /// The timings are sorted first because percentile reads ranks by position. With times 4, 9
      /// and 2 the sorted array is 2, 4, 9 and the median is 4.
      /// </summary>
      public override Tuple<ObjectOpenStage, double> Invoke(Tuple<ObjectOpenStage, FSharpList<Tuple<ObjectOpenStage, double>>> tupledArg)
      {
        ObjectOpenStage stage = tupledArg.Item1;
        FSharpList<Tuple<ObjectOpenStage, double>> items = tupledArg.Item2;
        return new Tuple<ObjectOpenStage, double>(stage, ObjectSweepReportModule.percentile(50, Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(ListModule.Map(TimingMilliseconds.Instance, items)))));
      }
      internal static readonly StageMedian Instance = new StageMedian();
    }

    /// <summary>The duration of the timing.</summary>
    [Serializable]
    internal sealed class TimingMilliseconds : FSharpFunc<Tuple<ObjectOpenStage, double>, double>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TimingMilliseconds()
      {
      }
      public override double Invoke(Tuple<ObjectOpenStage, double> tupledArg)
      {
        return tupledArg.Item2;
      }
      internal static readonly TimingMilliseconds Instance = new TimingMilliseconds();
    }

    /// <summary>The milliseconds the sweep spent on an entry's object.</summary>
    [Serializable]
    internal sealed class EntryMilliseconds : FSharpFunc<ObjectSweepEntry, double>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal EntryMilliseconds()
      {
      }
      public override double Invoke(ObjectSweepEntry _arg1)
      {
        return _arg1.Milliseconds;
      }
      internal static readonly EntryMilliseconds Instance = new EntryMilliseconds();
    }

    /// <summary>The milliseconds until an entry's object was first shown, when measured.</summary>
    [Serializable]
    internal sealed class FirstShownMilliseconds : FSharpFunc<ObjectSweepEntry, FSharpOption<double>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FirstShownMilliseconds()
      {
      }
      public override FSharpOption<double> Invoke(ObjectSweepEntry _arg2)
      {
        return _arg2.FirstFrameMilliseconds;
      }
      internal static readonly FirstShownMilliseconds Instance = new FirstShownMilliseconds();
    }

    /// <summary>The milliseconds each page of an entry's object took to show.</summary>
    [Serializable]
    internal sealed class PageMilliseconds : FSharpFunc<ObjectSweepEntry, FSharpList<double>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal PageMilliseconds()
      {
      }
      public override FSharpList<double> Invoke(ObjectSweepEntry _arg3)
      {
        return _arg3.PageMilliseconds;
      }
      internal static readonly PageMilliseconds Instance = new PageMilliseconds();
    }

    /// <summary>The milliseconds each jump of an entry took to show.</summary>
    [Serializable]
    internal sealed class JumpMilliseconds : FSharpFunc<ObjectSweepEntry, FSharpList<double>>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal JumpMilliseconds()
      {
      }
      public override FSharpList<double> Invoke(ObjectSweepEntry _arg4)
      {
        return _arg4.JumpMilliseconds;
      }
      internal static readonly JumpMilliseconds Instance = new JumpMilliseconds();
    }

    /// <summary>Whether a time exceeds fifty milliseconds.</summary>
    [Serializable]
    internal sealed class Over50ms : FSharpFunc<double, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal Over50ms()
      {
      }
      /// <summary>
      /// A strict comparison, so the 50 ms boundary itself is not slow.
      /// </summary>
      public override bool Invoke(double milliseconds)
      {
        return milliseconds > 50.0;
      }
      internal static readonly Over50ms Instance = new Over50ms();
    }

    /// <summary>Whether an entry has errors.</summary>
    [Serializable]
    internal sealed class HasErrors : FSharpFunc<ObjectSweepEntry, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal HasErrors()
      {
      }
      public override bool Invoke(ObjectSweepEntry entry)
      {
        // Not empty means at least one error: TailOrNull is null only on an empty F# list.
        return entry.Errors.TailOrNull != null;
      }
      internal static readonly HasErrors Instance = new HasErrors();
    }

    /// <summary>Whether an entry has logged errors.</summary>
    [Serializable]
    internal sealed class HasLoggedErrors : FSharpFunc<ObjectSweepEntry, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal HasLoggedErrors()
      {
      }
      public override bool Invoke(ObjectSweepEntry entry)
      {
        // The same non-empty test, applied to LoggedErrors rather than Errors.
        return entry.LoggedErrors.TailOrNull != null;
      }
      internal static readonly HasLoggedErrors Instance = new HasLoggedErrors();
    }

    /// <summary>Whether the idle wait of an entry timed out.</summary>
    [Serializable]
    internal sealed class IdleWaitTimedOut : FSharpFunc<ObjectSweepEntry, bool>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IdleWaitTimedOut()
      {
      }
      public override bool Invoke(ObjectSweepEntry _arg6)
      {
        return _arg6.IdleWaitTimedOut;
      }
      internal static readonly IdleWaitTimedOut Instance = new IdleWaitTimedOut();
    }

    /// <summary>The row a sample belongs to.</summary>
    [Serializable]
    internal sealed class SampleRow : FSharpFunc<ObjectSweepRowSample, string>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleRow()
      {
      }
      public override string Invoke(ObjectSweepRowSample _arg1)
      {
        return _arg1.RowType;
      }
      internal static readonly SampleRow Instance = new SampleRow();
    }

    /// <summary>A row's cost, counting the row as often as the given rows say, else as often as it was sampled.</summary>
    [Serializable]
    internal sealed class RowCostOf : FSharpFunc<Tuple<string, FSharpList<ObjectSweepRowSample>>, ObjectSweepRowCost>
    {
      public FSharpMap<string, int> rows;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal RowCostOf(FSharpMap<string, int> rows)
      {
        this.rows = rows;
      }
      /// <summary>
      /// The count to scale by comes from the rows map when the row type is in it, and otherwise is
      /// the number of samples. With 40 rows and a median of 2.5 ms, the estimate is 100 ms. The
      /// element and inline medians are truncated toward zero by the int casts, so 3.5 becomes 3.
      /// </summary>
      public override ObjectSweepRowCost Invoke(Tuple<string, FSharpList<ObjectSweepRowSample>> tupledArg)
      {
        string identifier = tupledArg.Item1;
        FSharpList<ObjectSweepRowSample> samples = tupledArg.Item2;
        FSharpOption<int> found = MapModule.TryFind(identifier, rows);
        int count = found != null ? found.Value : samples.Length;
        double median = ObjectSweepReportModule.median(ListModule.Map(SampleMilliseconds.Instance, samples));
        return new ObjectSweepRowCost(identifier, count, samples.Length, median, (int)ObjectSweepReportModule.median(ListModule.Map(SampleSecondValue.Instance, samples)), (int)ObjectSweepReportModule.median(ListModule.Map(SampleThirdValue.Instance, samples)), count * median);
      }
    }

    /// <summary>The milliseconds of the sample.</summary>
    [Serializable]
    internal sealed class SampleMilliseconds : FSharpFunc<ObjectSweepRowSample, double>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleMilliseconds()
      {
      }
      public override double Invoke(ObjectSweepRowSample _arg2)
      {
        return _arg2.Milliseconds;
      }
      internal static readonly SampleMilliseconds Instance = new SampleMilliseconds();
    }

    /// <summary>
    /// Reads a sample's Elements as a double so RowCostOf can take its median.
    /// </summary>
    [Serializable]
    internal sealed class SampleSecondValue : FSharpFunc<ObjectSweepRowSample, double>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleSecondValue()
      {
      }
      public override double Invoke(ObjectSweepRowSample x)
      {
        return x.Elements;
      }
      internal static readonly SampleSecondValue Instance = new SampleSecondValue();
    }

    /// <summary>
    /// Reads a sample's Inlines as a double so RowCostOf can take its median.
    /// </summary>
    [Serializable]
    internal sealed class SampleThirdValue : FSharpFunc<ObjectSweepRowSample, double>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal SampleThirdValue()
      {
      }
      public override double Invoke(ObjectSweepRowSample x)
      {
        return x.Inlines;
      }
      internal static readonly SampleThirdValue Instance = new SampleThirdValue();
    }

    /// <summary>The rows with the highest total time first.</summary>
    [Serializable]
    internal sealed class ByTotalDescending : OptimizedClosures.FSharpFunc<ObjectSweepRowCost, ObjectSweepRowCost, int>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ByTotalDescending()
      {
      }
      public override int Invoke(ObjectSweepRowCost a, ObjectSweepRowCost b)
      {
        // b is compared against a, which reverses the order so larger totals come first.
        double fsharpTemp = b.EstimatedMilliseconds;
        double fsharpTemp1 = a.EstimatedMilliseconds;
        if (fsharpTemp < fsharpTemp1)
        {
          return -1;
        }
        else if (fsharpTemp > fsharpTemp1)
        {
          return 1;
        }
        else if (fsharpTemp == fsharpTemp1)
        {
          return 0;
        }
        else if (fsharpTemp1 == fsharpTemp1)
        {
          return -1;
        }
        else
        {
          return (fsharpTemp == fsharpTemp) ? 1 : 0;
        }
      }
      internal static readonly ByTotalDescending Instance = new ByTotalDescending();
    }

    /// <summary>The slowest objects first.</summary>
    [Serializable]
    internal sealed class BySlowest : OptimizedClosures.FSharpFunc<ObjectSweepEntry, ObjectSweepEntry, int>
    {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal BySlowest()
      {
      }
      public override int Invoke(ObjectSweepEntry a, ObjectSweepEntry b)
      {
        // Comparing b against a gives descending time, as in ByTotalDescending, and entries with
        // NaN times sort last in the same way.
        double fsharpTemp = b.Milliseconds;
        double fsharpTemp1 = a.Milliseconds;
        if (fsharpTemp < fsharpTemp1)
        {
          return -1;
        }
        else if (fsharpTemp > fsharpTemp1)
        {
          return 1;
        }
        else if (fsharpTemp == fsharpTemp1)
        {
          return 0;
        }
        else if (fsharpTemp1 == fsharpTemp1)
        {
          return -1;
        }
        else
        {
          return (fsharpTemp == fsharpTemp) ? 1 : 0;
        }
      }
      internal static readonly BySlowest Instance = new BySlowest();
    }
  }
}
