using Vallavan.Site.SharedNavigation;

namespace Vallavan.Services
{
    public static class VallavanSiteLearnExtensions
    {
        /// <summary>The address of a learn page or anchor on the site: {site}learn/{path}[#anchor].</summary>
        public static Uri LearnResource(this VallavanSite site, PageResource resource) =>
            new Uri(site.Learn.AbsoluteUri.TrimEnd('/') + "/" + resource.Relative);
    }
}

namespace Vallavan.Prism
{
    /// <summary>Where a visit to the site comes from, as the site is told in the address's query.</summary>
    public sealed class TelemetryArgumentsViewModel
    {
        private TelemetryArgumentsViewModel(string source) => this.Source = source;

        public string Source { get; }

        /// <summary>The app itself sent the user (a license notice, a menu).</summary>
        public static TelemetryArgumentsViewModel InformedByPrism { get; } = new TelemetryArgumentsViewModel("prism");
    }

    /// <summary>Opens the site's pages (release notes, trial licence, privacy policy, help) in the user's web browser.</summary>
    public sealed class SharedNavigation
    {
        private SharedNavigation()
        {
        }

        public static SharedNavigation Instance { get; } = new SharedNavigation();

        /// <summary>The page's address: the site's page, the suffix appended to its path, and the version and source as query.</summary>
        internal static Uri PageUri(Uri page, string suffix, string prismVersion, TelemetryArgumentsViewModel telemetry)
        {
            var query = new List<string>();
            if (!string.IsNullOrEmpty(prismVersion))
                query.Add("version=" + Uri.EscapeDataString(prismVersion));
            if (telemetry != null)
                query.Add("source=" + Uri.EscapeDataString(telemetry.Source));
            var builder = new UriBuilder(string.IsNullOrEmpty(suffix) ? page : new Uri(page.AbsoluteUri.TrimEnd('/') + "/" + suffix.TrimStart('/')))
            {
                Query = string.Join("&", query),
            };
            return builder.Uri;
        }

        private static void Open(Uri uri) =>
            Vallavan.Basis.Shell.openResourceProcess(uri.AbsoluteUri)?.Dispose();

        public void OpenReleasePage(string suffix = null, TelemetryArgumentsViewModel telemetry = null, string prismVersion = null) =>
            Open(PageUri(Services.VallavanSite.Current.ReleaseNotes, suffix, prismVersion, telemetry));

        public void OpenTrialLicensePage(string suffix = null, TelemetryArgumentsViewModel telemetry = null) =>
            Open(PageUri(new Uri(Services.VallavanSite.Current.Environment.BaseUri, "trial"), suffix, null, telemetry));

        public void OpenPrivacyPolicyPage(string prismVersion = null, TelemetryArgumentsViewModel telemetry = null) =>
            Open(PageUri(Services.VallavanSite.Current.PrivacyPolicy, null, prismVersion, telemetry));

        public void OpenHelpPage(string prismVersion = null, TelemetryArgumentsViewModel telemetry = null) =>
            Open(PageUri(Services.VallavanSite.Current.Learn, null, prismVersion, telemetry));
    }
}
