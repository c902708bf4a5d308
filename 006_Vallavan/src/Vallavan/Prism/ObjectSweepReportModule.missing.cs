using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
  public static partial class ObjectSweepReportModule
  {
    /// <summary>How many objects may fail to open before the sweep stops early.</summary>
    internal const int errorLimit = 10;

    /// <summary>The median of <paramref name="values"/>, by the nearest rank method; 0 for none.</summary>
    internal static double median(FSharpList<double> values) =>
      percentile(50, Microsoft.FSharp.Collections.ArrayModule.Sort(ListModule.ToArray(values)));

    /// <summary>The reason to stop the sweep once <see cref="errorLimit"/> objects have failed to open; none before.</summary>
    public static FSharpOption<string> errorLimitReached(IEnumerable<ObjectSweepEntry> entries)
    {
      int failed = entries.Count(entry => !entry.Errors.IsEmpty);
      return failed >= errorLimit
        ? FSharpOption<string>.Some("Error limit reached: " + failed + " objects with errors")
        : null;
    }

    /// <summary>
    /// Writes the report as JSON to <paramref name="path"/>. With <see cref="ObjectSweepOptions.LogLines"/> set, the
    /// last that many log lines go to a file beside it, named in the saved report's LogFile.
    /// </summary>
    public static ObjectSweepReport save(string path, ObjectSweepOptions options, FSharpFunc<int, IEnumerable<string>> lastLogLines, ObjectSweepReport report)
    {
      string directory = Path.GetDirectoryName(Path.GetFullPath(path));
      Directory.CreateDirectory(directory);
      FSharpOption<string> logFile = report.LogFile;
      if (options.LogLines > 0)
      {
        string logPath = Path.ChangeExtension(path, ".log");
        File.WriteAllLines(logPath, lastLogLines.Invoke(options.LogLines));
        logFile = FSharpOption<string>.Some(Path.GetFileName(logPath));
      }
      ObjectSweepReport saved = new ObjectSweepReport(report.Workspace, report.PrismVersion, report.PrismBuild, report.Commit, report.Is64Bit,
        report.Machine, report.Memory, report.Started, report.Stopped, report.Outline, report.Scroll, report.Sample, report.ObjectFilter,
        report.Settings, report.Selected, report.SelectedPerType, report.StoppedEarly, report.CodeGraphWaitMilliseconds, report.CodeGraphActive,
        report.Summary, report.Slowest, report.RowCosts, report.DistinctBindingFailures, report.Git, report.SystemInfo, logFile, report.Objects);
      File.WriteAllText(path, JsonSerializer.Serialize(saved, jsonOptions));
      return saved;
    }
  }
}
