using System;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;

namespace Vallavan.Prism;

/// <summary>How the resource metrics treat a type: tracked (Select), counted only (no GC alive count), memory critical.</summary>
[Flags]
public enum ResourceOptions
{
    None = 0,
    Select = 1,
    RecordCountOnly = 2,
    MemoryCriticalOnly = 4,
}

/// <summary>Marks a type whose instances the resource metrics report.</summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ResourceAttribute(ResourceOptions options) : Attribute
{
    public ResourceAttribute() : this(ResourceOptions.Select)
    {
    }

    public ResourceOptions Options { get; } = options;
}

// The resource metrics' values (the resource types of the app's assemblies, by their options),
// the rows of the report and the snapshot a user saves.
public static partial class ResourceMetrics
{
    /// <summary>The types of the app and its own libraries (Vallavan.*), which hold the resource types.</summary>
    internal static Type[] appTypes() =>
        AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && (a == typeof(ResourceMetrics).Assembly || (a.GetName().Name ?? "").StartsWith("Vallavan", StringComparison.Ordinal)))
            .SelectMany(a =>
            {
                try { return AssemblyTypes.Instance.Invoke(a); }
                catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
            })
            .ToArray();

    internal static readonly FrozenSet<Type> resourceTypesValue =
        appTypes().Select(t => ResourceTypeChooser.Instance.Invoke(t)).Where(o => o != null).Select(o => o.Value).ToFrozenSet();

    /// <summary>The resource types a workspace holds: those made with the workspace (a constructor takes its service, dialog context or view model).</summary>
    internal static readonly FrozenSet<Type> workspaceTypesValue =
        resourceTypesValue.Where(t => t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Any(c => c.GetParameters().Any(p =>
                typeof(IMemoryUnsafeWorkspaceService).IsAssignableFrom(p.ParameterType)
                || p.ParameterType == typeof(WorkspaceDialogContext)
                || p.ParameterType == typeof(Vallavan.Prism.ViewModel.WorkspaceViewModel)))).ToFrozenSet();

    internal static readonly FrozenSet<Type> memoryCriticalResourceTypesValue =
        resourceTypesValue.Select(t => MemoryCriticalChooser.Instance.Invoke(t)).Where(o => o != null).Select(o => o.Value).ToFrozenSet();

    internal static readonly FrozenSet<Type> recordCountOnlyTypes =
        resourceTypesValue.Select(t => RecordCountOnlyChooser.Instance.Invoke(t)).Where(o => o != null).Select(o => o.Value).ToFrozenSet();

    internal static readonly JsonSerializerOptions snapshotOptionsValue = new JsonSerializerOptions { WriteIndented = true };

    internal static JsonSerializerOptions currentSnapshotOptionsValue = snapshotOptionsValue;

    internal static readonly FSharpList<IGlobalResourceMetrics> memoryCriticalWorkspaceResourceMetricsValue =
        ListModule.Filter(IsMemoryCriticalWorkspaceResource.Instance, GlobalResourceTracker.LeakyMetrics);

    /// <summary>One row per tracked type: its use (active) counts, and its GC (alive) counts unless it is counted only.</summary>
    public static FSharpList<TypeMetrics> toTypeMetrics(FSharpList<IGlobalResourceMetrics> metrics) =>
        ListModule.OfSeq(metrics.Select(m => new TypeMetrics(
            m.Type.Namespace ?? "",
            m.Type.Name,
            workspaceTypesValue.Contains(m.Type),
            memoryCriticalResourceTypesValue.Contains(m.Type),
            FSharpOption<UseTypeMetric>.Some(new UseTypeMetric(m.ActiveCount + m.AliveCount, m.ActiveCount)),
            recordCountOnlyTypes.Contains(m.Type) ? null : FSharpOption<GcTypeMetric>.Some(new GcTypeMetric(m.AliveCount, m.AliveCount)))));

    /// <summary>The metrics now: the live resources, the GC's gen 2 collections, the binding failures seen, the open windows and workspaces.</summary>
    public static ResourceMetricsSnapshot createSnapshot(ImmutableArray<string> openWindowTitles, int openWorkspaceCount)
    {
        var failures = bindingFailures;
        var distinct = failures == null
            ? FSharpList<BindingFailureMetric>.Empty
            : ListModule.OfSeq(failures.DistinctBindingFailures.GroupBy(f => f.Message).Select(g => new BindingFailureMetric(g.Key, g.Count())));
        return new ResourceMetricsSnapshot(
            toTypeMetrics(GlobalResourceTracker.LeakyMetrics),
            new GcMetric(GC.CollectionCount(2)),
            openWindowTitles,
            openWorkspaceCount,
            new BindingFailureMetrics(failures?.ErrorCount ?? 0, distinct.Length, distinct),
            DateTimeOffset.Now);
    }

    /// <summary>The listener of data binding failures, started with the metrics.</summary>
    internal static readonly Vallavan.Prism.Mvvm.Helpers.Bindings.BindingFailureListener bindingFailures =
        Vallavan.Prism.Mvvm.Helpers.Bindings.BindingFailureListener.Start();

    /// <summary>Logs the report of the rows under the title, one line per type.</summary>
    public static void logMetrics(FSharpList<TypeMetrics> resources, string title, Serilog.ILogger logger) =>
        logger.Information("{Title}:{NewLine}{Report}", title, Environment.NewLine, printResourceMetrics(resources, title));

    internal static string fmtAlive(FSharpOption<GcTypeMetric> metric, int pad) =>
        fmtCount(metric == null ? 0 : metric.Value.AliveCount, pad, metric != null);

    internal static string fmtActive(FSharpOption<UseTypeMetric> metric, int pad) =>
        fmtCount(metric == null ? 0 : metric.Value.ActiveCount, pad, metric != null);

    /// <summary>Closes the snapshot's file once it is written (or failed).</summary>
    internal sealed partial class SaveStreamCleanup
    {
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            this.saveStream.Dispose();
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
}
