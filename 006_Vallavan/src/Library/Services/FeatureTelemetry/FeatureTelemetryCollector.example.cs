// The WPF app's own library: a sample of what the collector sends (the events it holds now, in the
// collection it would send them in), for the settings page's data and privacy section.
using System.Collections.Immutable;
using System.Text.Json;

namespace Vallavan.Services.FeatureTelemetry
{
    public sealed partial class FeatureTelemetryCollector
    {
        /// <summary>The collection the next send would start with: the events gathered so far.</summary>
        public TelemetryCollection Example()
        {
            TelemetryEvent[] events;
            lock (this.pendingGate)
                events = this.pending.ToArray();
            return new TelemetryCollection(collectionVersion, Ulid.NewUlid(), this.source(), events.ToImmutableArray());
        }

        /// <summary>The collection as it is sent: JSON, UTF-8.</summary>
        public static byte[] Serialize(TelemetryCollection collection) =>
            JsonSerializer.SerializeToUtf8Bytes(collection, FeatureTelemetry.JsonSerializerOptions);
    }
}
