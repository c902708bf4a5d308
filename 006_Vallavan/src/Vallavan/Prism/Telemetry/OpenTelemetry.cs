/*
 * Counts active suspensions and maps telemetry event kinds to feature event kinds.
 * SharedSuspendable.Use atomically increments a shared counter and returns a Suspension whose
 * disposal decrements it, so the counter tracks how many scopes are still open. StartActivity
 * starts an Activity named by the event kind's Name. TelemetryEventKindMetadata exposes the pairs
 * and lookup tables held by Instances.Data, and its Try methods wrap dictionary lookups in
 * FSharpValueOption, giving ValueNone on a miss.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
 
namespace Vallavan.Services.FeatureTelemetry;

[AutoOpen]
internal static class Private
{
    [Serializable]
    internal sealed class SharedSuspendable
    {
        /// <summary>
        /// Holds the number of Use calls minus the number of Dispose calls; for example, two Use
        /// calls and one Dispose leave 1. Interlocked keeps updates from several threads
        /// consistent.
        /// </summary>
        internal int counter = 0;
 
        internal IDisposable Use()
        {
            Interlocked.Increment(ref counter);
            // Callers should dispose the result, typically with using, or the counter stays
            // raised.
            return new Suspension(this);
        }
    }
 
    [Serializable]
    internal sealed class Suspension : IDisposable
    {
        public SharedSuspendable owner;

        internal Suspension(SharedSuspendable owner)
        {
            this.owner = owner;
        }
 
        void IDisposable.Dispose()
        {
            Interlocked.Decrement(ref owner.counter);
        }
    }
}

/// Extra extensions on the ActivitySource F# classes
[AutoOpen]
public static class OpenTelemetryFeatureExtensions
{
    public static Activity? StartActivity(
        this ActivitySource @this,
        TelemetryEventKind @event)
    {
        // ActivitySource.StartActivity returns null when no listener wants the activity, which is
        // why the result is nullable.
        return @this.StartActivity(@event.Name());
    }
}

/// Metadata linking telemetry events to feature events.
[RequireQualifiedAccess]
public static class TelemetryEventKindMetadata
{
    public static ImmutableArray<Tuple<TelemetryEventKind, FeatureEventKind>> kinds
        => Instances.Data.kinds;
 
    /// All metadata pairs.
    internal static FSharpList<Tuple<TelemetryEventKind, FeatureEventKind>> all
        => Instances.Data.list;
 
    /// Mapping of all registered features by their telemetry event kind.
    internal static FrozenDictionary<TelemetryEventKind, FeatureEventKind> featuresByTelemetry
        => Instances.Data.featureMap;
 
    /// Mapping of all registered features by their telemetry event names.
    internal static FrozenDictionary<string, FeatureEventKind> featuresByTelemetryName
        => Instances.Data.featureMapByName;
     
    public static FSharpValueOption<FeatureEventKind> TryFindFeatureByTelemetry(TelemetryEventKind id)
    {
        // A null table yields ValueNone rather than throwing.
        if (featuresByTelemetry == null)
            return FSharpValueOption<FeatureEventKind>.ValueNone;
 
        if (featuresByTelemetry.TryGetValue(id, out FeatureEventKind value))
            return FSharpValueOption<FeatureEventKind>.NewValueSome(value);
 
        return FSharpValueOption<FeatureEventKind>.ValueNone;
    }
 
    public static FSharpValueOption<FeatureEventKind> TryFindFeatureByTelemetryName(string name)
    {
        if (featuresByTelemetryName.TryGetValue(name, out FeatureEventKind value))
            return FSharpValueOption<FeatureEventKind>.NewValueSome(value);
 
        return FSharpValueOption<FeatureEventKind>.ValueNone;
    }
}
