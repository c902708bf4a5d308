/*
 * Projects telemetry settings, the telemetry environment switch, recorded outbound sends and a
 * sample usage envelope onto the page's data and privacy interface. The constructor wires two
 * sources, setting changes and recorded sends, into raiseChanged, which hands the Changed event to
 * the UI thread. Each property read goes straight to PrismSettings or EnvironmentVariables, so
 * values always reflect the current state.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Automation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Services;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// Adapter: projects the telemetry domain (PrismSettings, EnvironmentVariables,
/// OutboundActivity, FeatureTelemetryCollector) onto the IDataAndPrivacySource
/// surface the settings page binds.
/// </summary>
public sealed class DataAndPrivacySource : IDataAndPrivacySource
{
    internal readonly FeatureTelemetryCollector collector;

    internal FSharpRef<DataAndPrivacySource> @this;

    /// <summary>
    /// Backs the explicit Changed event; raiseChanged triggers it and the interface accessors add
    /// and remove handlers on its Publish side.
    /// </summary>
    internal FSharpEvent<EventHandler, EventArgs> changed;

    /// <summary>
    /// Listens to the telemetry settings and to each recorded send, and raises Changed when either
    /// moves.
    /// </summary>
    public DataAndPrivacySource(FeatureTelemetryCollector collector)
    {
        this.collector = collector;
        this.@this = new FSharpRef<DataAndPrivacySource>(this);
        this.changed = new FSharpEvent<EventHandler, EventArgs>();
        PrismSettings.Instance.PropertyChanged += (_, e) =>
        {
            // Only these two settings affect the data and privacy section.
            if (e.PropertyName == nameof(PrismSettings.AllowTelemetry) || e.PropertyName == nameof(PrismSettings.IsInitialTelemetryPingSent))
                this.raiseChanged();
        };
        // Any recorded send, for any flow, raises Changed, since LastSent may now return a newer
        // time.
        OutboundActivity.Recorded += _ => this.raiseChanged();
    }

    event EventHandler? IDataAndPrivacySource.Changed
    {
        add => this.changed.Publish.AddHandler(value);
        remove => this.changed.Publish.RemoveHandler(value);
    }

    bool IDataAndPrivacySource.IsFeatureUsageAllowed => PrismSettings.Instance.AllowTelemetry;

    /// <summary>
    /// Inverted: sending counts as disabled whenever the SendTelemetry environment value is false.
    /// </summary>
    bool IDataAndPrivacySource.IsTelemetrySendingDisabled => !EnvironmentVariables.SendTelemetry;

    bool IDataAndPrivacySource.IsInstallNoticeSent => PrismSettings.Instance.IsInitialTelemetryPingSent;

    DateTimeOffset? IDataAndPrivacySource.LastSent(RecordedFlow flow)
    {
        var last = OutboundActivity.tryLastSent(flow);

        // Unwraps the option into a nullable; a flow with no recorded send yields null.
        return last is null ? null : last.Value;
    }

    string? IDataAndPrivacySource.FeatureUsageExample()
    {
        var envelope = this.collector.Example();
        var bytes = FeatureTelemetryCollector.Serialize(envelope);
        // The serialized envelope is decoded as UTF-8 so the page can show the example as readable
        // text.
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// The returned task is discarded, so callers never wait for handlers; they run later on the UI
    /// thread.
    /// </summary>
    internal void raiseChanged() => _ = UIThread.InvokeAsync<Unit>(FuncConvert.FromAction(() =>
    {
        this.changed.Trigger(this, EventArgs.Empty);
    }), null);
}
