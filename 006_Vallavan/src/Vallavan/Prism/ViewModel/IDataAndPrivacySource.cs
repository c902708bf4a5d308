using System;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// What the settings page's data and privacy section shows (DataAndPrivacySource gives it): what
/// the user allows, what the environment stops, and what was sent when.
/// </summary>
public interface IDataAndPrivacySource
{
    /// <summary>Raised when any of the values may have changed.</summary>
    event EventHandler? Changed;

    bool IsFeatureUsageAllowed { get; }

    bool IsTelemetrySendingDisabled { get; }

    bool IsInstallNoticeSent { get; }

    /// <summary>When the flow was last sent; null when it never was.</summary>
    DateTimeOffset? LastSent(RecordedFlow flow);

    /// <summary>A sample of the feature usage data, as it is sent.</summary>
    string? FeatureUsageExample();
}
