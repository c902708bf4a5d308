using System;
using System.Collections.Frozen;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using Microsoft.FSharp.Core;
using OpenTelemetry;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// Feature metrics processor.
/// </summary>
[Serializable]
[Sealed]
public sealed class FeatureMetricsProcessor : BaseProcessor<Activity>
{
    /// <summary>
    /// One up-down counter per event kind, built once from every enum value; each counter takes its
    /// name from the Start group.
    /// </summary>
    internal FrozenDictionary<FeatureEventKind, UpDownCounter<int>> features = Enum.GetValues<FeatureEventKind>()
        .ToFrozenDictionary<FeatureEventKind, FeatureEventKind, UpDownCounter<int>>(
            _ => _, _ => Vallavan.Prism.PrismCoreMetrics.meter.CreateUpDownCounter<int>(
                $"feature.{nameof(FeatureGroup.Start)}"));

    /// <summary>
    /// Ending an activity records nothing yet.
    /// </summary>
    public override void OnEnd(Activity activity)
    {
    }
}
