namespace Vallavan.Prism.ViewModel;

using Vallavan.License;

// The licence status line's constructor, its update when the licence changes, and its text.
public sealed partial class LicenseStatusViewModel
{
    public LicenseStatusViewModel(System.TimeProvider timeProvider, PrismLicenseStatus status)
    {
        this.timeProvider = timeProvider;
        this.status = status;
    }

    /// <summary>The short label of the licence's state (the tooltip's text is longer).</summary>
    public string LicenseText => this.LicenseStatusAndTooltip.Item1;

    public string LicenseToolTip => this.LicenseStatusAndTooltip.Item2;

    /// <summary>Takes the new status; everything shown from it is raised again.</summary>
    public void Update(PrismLicenseStatus newStatus)
    {
        this.status = newStatus;
        this.OnPropertiesChanged(new[]
        {
            nameof(this.LicenseText), nameof(this.LicenseToolTip), nameof(this.StatusBrushKey), nameof(this.StatusIcon), nameof(this.StatusIsOk),
            nameof(this.KindTitle), nameof(this.KindTitleVisibility), nameof(this.LicensedToUserVisibility), nameof(this.LicensedToCompanyVisibility), nameof(this.LicensedToVisibility),
        });
    }
}
