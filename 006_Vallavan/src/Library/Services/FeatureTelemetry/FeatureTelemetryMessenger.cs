// The WPF app's own library: feature telemetry handed to view models as messages (the
// feature dashboard counts a use of a feature on each). Written from its callers
// (FeatureDashboardViewModel registers with FeatureTelemetryMessenger.Default).
using System;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Services.FeatureTelemetry
{
    /// <summary>One telemetry event, as the feature telemetry triggered it.</summary>
    public sealed class FeatureTelemetryPrismMessage
    {
        public FeatureTelemetryPrismMessage(IntermediateTelemetryEvent payload) => this.Payload = payload;

        public IntermediateTelemetryEvent Payload { get; }
    }

    /// <summary>
    /// The messenger of feature telemetry: each event FeatureTelemetry triggers is sent on it, to
    /// the recipients registered then (held weakly).
    /// </summary>
    public static class FeatureTelemetryMessenger
    {
        public static IMessenger Default { get; } = Start(new WeakReferenceMessenger());

        internal static IMessenger Start(IMessenger messenger)
        {
            FeatureTelemetry.Events.AddHandler(new FSharpHandler<IntermediateTelemetryEvent>((_, ev) =>
                messenger.Send(new FeatureTelemetryPrismMessage(ev))));
            return messenger;
        }
    }
}
