using System;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

/// <summary>
/// The settings page's data and privacy section: the source's values, read anew whenever the
/// source says they changed or the page's settings are reverted.
/// </summary>
public sealed class DataAndPrivacyViewModel : ViewModel
{
    internal readonly IDataAndPrivacySource source;

    public DataAndPrivacyViewModel(IDataAndPrivacySource source)
    {
        this.source = source;
        this.source.Changed += (_, _) => this.Revert();
    }

    public bool IsFeatureUsageAllowed => this.source.IsFeatureUsageAllowed;

    public bool IsTelemetrySendingDisabled => this.source.IsTelemetrySendingDisabled;

    public bool IsInstallNoticeSent => this.source.IsInstallNoticeSent;

    public DateTimeOffset? FeatureUsageLastSent => this.source.LastSent(RecordedFlow.FeatureUsage);

    public DateTimeOffset? InstallNoticeLastSent => this.source.LastSent(RecordedFlow.InstallNotice);

    /// <summary>Shows the values as they stand now.</summary>
    public void Revert()
    {
        this.OnPropertyChanged(nameof(this.IsFeatureUsageAllowed));
        this.OnPropertyChanged(nameof(this.IsTelemetrySendingDisabled));
        this.OnPropertyChanged(nameof(this.IsInstallNoticeSent));
        this.OnPropertyChanged(nameof(this.FeatureUsageLastSent));
        this.OnPropertyChanged(nameof(this.InstallNoticeLastSent));
    }
}
