// The WPF app's own library: the feature dashboard's counts as the local application data
// mirror keeps them (FeatureDashboardViewModel.LoadAsync and SaveAsync), in feature-metrics.json.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard
{
    /// <summary>How often a feature was used, and whether the user dismissed it.</summary>
    [Serializable]
    public sealed class FeatureUsageData
    {
        public readonly int usage;
        public readonly bool dismissed;

        public FeatureUsageData(int usage, bool dismissed)
        {
            this.usage = usage;
            this.dismissed = dismissed;
        }
    }

    /// <summary>
    /// The counts of each feature. In the file each feature stands under its stable id (its
    /// FeatureId), so renaming a kind keeps its counts; ids the catalogue no longer has are skipped.
    /// </summary>
    [Serializable]
    public sealed class FeatureDashboardData : ILocalApplicationData<FeatureDashboardData>
    {
        public readonly FSharpMap<FeatureEventKind, FeatureUsageData> features;

        public FeatureDashboardData(FSharpMap<FeatureEventKind, FeatureUsageData> features)
        {
            this.features = features;
        }

        public static FeatureDashboardData Empty => new FeatureDashboardData(MapModule.Empty<FeatureEventKind, FeatureUsageData>());

        /// <summary>The loaded data, or no counts when nothing was saved yet.</summary>
        public static FeatureDashboardData Of(FSharpOption<FeatureDashboardData> loaded) => loaded is null ? Empty : loaded.Value;

        public static LocalApplicationDataFile File => LocalApplicationDataFile.FeatureMetrics;

        public static FeatureDashboardData Parse(string json)
        {
            var byId = FeatureEventKindMetadata.features.Values.ToDictionary(f => f.Id, f => f.Kind);
            var features = MapModule.Empty<FeatureEventKind, FeatureUsageData>();
            if (JsonNode.Parse(json)?["features"] is JsonObject stored)
            {
                foreach (var (id, value) in stored)
                {
                    if (value is JsonObject counts && byId.TryGetValue(id, out var kind))
                    {
                        var usage = counts["usage"]?.GetValue<int>() ?? 0;
                        var dismissed = counts["dismissed"]?.GetValue<bool>() ?? false;
                        features = features.Add(kind, new FeatureUsageData(usage, dismissed));
                    }
                }
            }
            return new FeatureDashboardData(features);
        }

        public string ToJson()
        {
            var stored = new JsonObject();
            foreach (var (kind, counts) in this.features)
                stored[FeatureEventKindMetadata.Find(kind).Id] = new JsonObject { ["usage"] = counts.usage, ["dismissed"] = counts.dismissed };
            return new JsonObject { ["features"] = stored }.ToJsonString();
        }
    }
}
