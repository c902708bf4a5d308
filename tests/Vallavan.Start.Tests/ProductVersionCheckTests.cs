/*
 * Checks that ProductVersionCheck.evaluate reports an update only when the installation's own
 * release channel has a newer version. The status helper builds the release feed JSON and parses
 * it with ProductVersionCheck.parse before evaluate compares it with an installed version and
 * channel.
 */
using Vallavan.License;
using Vallavan.Prism;

namespace Vallavan.Start.Tests;

public sealed class ProductVersionCheckTests
{
    /// <summary>
    /// A null preview leaves the preview object out, so the feed holds only a stable release;
    /// otherwise a comma and a preview object follow the stable one.
    /// </summary>
    static ProductStatus status(string stable, string? preview) =>
        ProductVersionCheck.parse($$"""
            { "stable": { "version": "{{stable}}", "releaseDate": "2026-01-05T00:00:00Z", "downloadLink": "https://site.test/d", "releaseNotesLink": "https://site.test/n" }
              {{(preview is null ? "" : $$""", "preview": { "version": "{{preview}}", "releaseDate": "2026-02-01T00:00:00Z", "downloadLink": "https://site.test/p", "releaseNotesLink": "https://site.test/pn" }""")}} }
            """);

    [Fact]
    public void A_newer_release_of_the_installation_s_channel_is_an_update()
    {
        var installed = new Version(2, 3, 0);

        var update = Assert.IsType<ProductVersionStatus.Checked>(ProductVersionCheck.evaluate(status("2.4.0", null), installed, PrismReleaseChannel.Stable));
        Assert.Equal("2.4.0", Assert.IsType<ReleaseState.UpdateAvailable>(update.release).release.Version);

        // With stable 2.3.0 equal to the installed 2.3.0, a Stable installation is up to date, and
        // the newer preview is carried only as an offer.
        var current = Assert.IsType<ProductVersionStatus.Checked>(ProductVersionCheck.evaluate(status("2.3.0", "2.5.0-preview"), installed, PrismReleaseChannel.Stable));
        Assert.Equal("2.5.0-preview", Assert.IsType<ReleaseState.UpToDate>(current.release).previewOffer.Value.Version);

        // The same feed read by a Preview installation counts 2.5.0-preview as its update.
        var previewUser = Assert.IsType<ProductVersionStatus.Checked>(ProductVersionCheck.evaluate(status("2.3.0", "2.5.0-preview"), installed, PrismReleaseChannel.Preview));
        Assert.IsType<ReleaseState.UpdateAvailable>(previewUser.release);
    }
}
