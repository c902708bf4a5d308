// The WPF app's own library: the feature dashboard's metrics as saved, written from its
// callers (FeatureDashboardViewModel.ToSnapshot and the dashboard's load and save of the
// FeatureMetrics file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard
{
    /// <summary>The metric of each card, in card order (FeatureEventKind's order), as a JSON file.</summary>
    [Serializable]
    public sealed class FeatureMetricsSnapshot
    {
        public FeatureMetricsSnapshot(List<TelemetryEventKindMetric> metrics)
        {
            this.Metrics = metrics;
        }

        public List<TelemetryEventKindMetric> Metrics { get; }

        /// <summary>Reads a snapshot that SaveAsync wrote; null when the file holds none.</summary>
        public static async Task<FeatureMetricsSnapshot> LoadAsync(string filePath, FSharpOption<CancellationToken> cancellationToken)
        {
            await using var stream = File.OpenRead(filePath);
            var metrics = await JsonSerializer.DeserializeAsync<List<TelemetryEventKindMetric>>(stream, (JsonSerializerOptions)null, cancellationToken?.Value ?? CancellationToken.None);
            return metrics is null ? null : new FeatureMetricsSnapshot(metrics);
        }

        /// <summary>Writes the snapshot, first to a temporary file that then replaces the old one.</summary>
        public async Task SaveAsync(string filePath, FSharpOption<CancellationToken> cancellationToken)
        {
            var temporary = filePath + ".tmp";
            await using (var stream = File.Create(temporary))
            {
                await JsonSerializer.SerializeAsync(stream, this.Metrics, (JsonSerializerOptions)null, cancellationToken?.Value ?? CancellationToken.None);
            }
            File.Move(temporary, filePath, true);
        }
    }
}
