// The WPF app's own library: which feature each telemetry event counts for, read from the
// FeatureTelemetry attributes of the app's TelemetryEventKind (so here beside the app), and the
// serialization check the app's FeatureTelemetry runs on each event.
using System;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Microsoft.FSharp.Collections;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>The telemetry events that count for a feature, built once.</summary>
    internal static class Instances
    {
        internal sealed class Metadata
        {
            internal Metadata(ImmutableArray<Tuple<TelemetryEventKind, FeatureEventKind>> kinds)
            {
                this.kinds = kinds;
                this.list = ListModule.OfSeq(kinds);
                this.featureMap = kinds.ToFrozenDictionary(pair => pair.Item1, pair => pair.Item2);
                this.featureMapByName = kinds.ToFrozenDictionary(pair => pair.Item1.Name(), pair => pair.Item2);
            }

            internal readonly ImmutableArray<Tuple<TelemetryEventKind, FeatureEventKind>> kinds;
            internal readonly FSharpList<Tuple<TelemetryEventKind, FeatureEventKind>> list;
            internal readonly FrozenDictionary<TelemetryEventKind, FeatureEventKind> featureMap;
            internal readonly FrozenDictionary<string, FeatureEventKind> featureMapByName;
        }

        internal static readonly Metadata Data = new Metadata(
            typeof(TelemetryEventKind).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => (field, attribute: field.GetCustomAttribute<FeatureTelemetryAttribute>()))
                .Where(x => x.attribute is not null)
                .Select(x => Tuple.Create((TelemetryEventKind)x.field.GetValue(null), x.attribute.metric))
                .ToImmutableArray());
    }

    public sealed partial class FeatureTelemetry
    {
        /// <summary>Serializes the event's arguments as they would be sent; throws when they cannot be.</summary>
        internal static void TryJsonSerialize(IntermediateTelemetryEvent ev) =>
            JsonSerializer.Serialize(ev.Arguments, serializationCheckOptions);
    }
}
