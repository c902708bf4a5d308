using System.Diagnostics.Metrics;

namespace Vallavan.Prism
{
    /// <summary>
    /// The app core's metrics, which PrismCoreMetrics hands out: one meter and its counters, made
    /// when first asked for (a metrics listener, such as OpenTelemetry's, subscribes by the meter's name).
    /// </summary>
    internal static class MetricsStartup
    {
        internal const string MeterName = "Vallavan.Prism";

        internal sealed class MetricsValues
        {
            internal readonly Meter meter;
            internal readonly Counter<int> commitInsightsShown;
            internal readonly Counter<int> rimdInsightsShown;
            internal readonly Counter<int> userActionInsightsShown;
            internal readonly Counter<int> eventPublisherInsightsShown;
            internal readonly Counter<int> targetDeclarationNotFound;

            internal MetricsValues(Meter meter)
            {
                this.meter = meter;
                this.commitInsightsShown = meter.CreateCounter<int>("insights.commit.shown");
                this.rimdInsightsShown = meter.CreateCounter<int>("insights.rimd.shown");
                this.userActionInsightsShown = meter.CreateCounter<int>("insights.user_action.shown");
                this.eventPublisherInsightsShown = meter.CreateCounter<int>("insights.event_publisher.shown");
                this.targetDeclarationNotFound = meter.CreateCounter<int>("static_analysis.target_declaration_not_found");
            }
        }

        internal static readonly MetricsValues Values = new MetricsValues(new Meter(MeterName));
    }
}
