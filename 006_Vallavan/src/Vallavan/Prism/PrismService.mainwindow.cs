namespace Vallavan.Prism;

using System;
using Vallavan.Services;

// The members the main window's developer commands call (MainWindowViewModel): switching the site,
// and putting single settings back to their defaults so the step that sets them runs again at the
// next start (the telemetry consent question, the first telemetry ping, the documentation tip, the
// installer check).
public sealed partial class PrismService
{
    Action<SiteEnvironment> IPrismService.SetTargetSiteEnvironment =>
        environment => VallavanSite.SetCurrent(environment, this.logger);

    void IPrismService.ClearTelemetryConsent()
    {
        PrismSettings.Instance.AllowTelemetry = false;
        PrismSettings.Instance.HasUserDecidedAllowTelemetry = false;
        PrismSettings.Instance.Save();
    }

    void IPrismService.ClearIsInitialTelemetryPingSentSetting()
    {
        PrismSettings.Instance.IsInitialTelemetryPingSent = false;
        PrismSettings.Instance.Save();
    }

    void IPrismService.ClearHasShownDocumentationTipSetting()
    {
        PrismSettings.Instance.HasShownDocumentationTip = false;
        PrismSettings.Instance.Save();
    }

    void IPrismService.ClearHasCheckedForMsiSetting()
    {
        PrismSettings.Instance.HasCheckedForMsi = false;
        PrismSettings.Instance.Save();
    }
}
