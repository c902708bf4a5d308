/*
 * Fetches the site's product-status JSON and parses it into a stable release and an optional
 * preview, then compares the installed version with the release of the user's channel. checkAsync
 * builds the address and reads the body. A non-success status becomes CheckError; otherwise parse,
 * installedVersion and PrismEnv.ReleaseChannel feed evaluate, which relies on isNewer. Network,
 * timeout and malformed-JSON failures end as CheckError with the exception message instead of
 * escaping.
 */
using System;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.License;
using Vallavan.Services;

namespace Vallavan.Prism;

/// <summary>
/// Asks the site which releases of the product are published (api/product-status, a JSON object with
/// "stable" and an optional "preview" release, each with version, releaseDate, downloadLink and
/// releaseNotesLink) and compares the installed version with the release of its channel.
/// </summary>
public static class ProductVersionCheck
{
    /// <summary>
    /// One client is shared by every check; a request over 30 seconds is cancelled as a
    /// TaskCanceledException, which checkAsync catches.
    /// </summary>
    internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// This is read anew on each access, falling back to this assembly and to 0.0 when no version
    /// is set.
    /// </summary>
    internal static Version installedVersion =>
        (Assembly.GetEntryAssembly() ?? typeof(ProductVersionCheck).Assembly).GetName().Version ?? new Version(0, 0);

    internal static PublishedRelease readRelease(JsonElement element) =>
        new PublishedRelease(
            element.GetProperty("version").GetString(),
            element.GetProperty("releaseDate").GetDateTime(),
            element.GetProperty("downloadLink").GetString(),
            element.GetProperty("releaseNotesLink").GetString());

    /// <summary>
    /// Only the text before the first '-' is parsed, so "2.3.0-rc1" compares as 2.3.0; an
    /// unparsable version counts as not newer.
    /// </summary>
    internal static bool isNewer(PublishedRelease release, Version installed) =>
        Version.TryParse(release.Version.Split('-')[0], out Version version) && version > installed;

    /// <summary>How the installed version stands against the published releases.</summary>
    internal static ProductVersionStatus evaluate(ProductStatus product, Version installed, PrismReleaseChannel channel)
    {
        // A preview-channel user is measured against the preview when one is published, otherwise
        // against stable.
        PublishedRelease own = channel.IsPreview && product.Preview != null ? product.Preview.Value : product.Stable;
        if (isNewer(own, installed))
            return new ProductVersionStatus.Checked(product, new ReleaseState.UpdateAvailable(own));
        FSharpOption<PublishedRelease> previewOffer =
            channel.IsStable && product.Preview != null && isNewer(product.Preview.Value, installed) ? product.Preview : null;
        return new ProductVersionStatus.Checked(product, new ReleaseState.UpToDate(previewOffer));
    }

    internal static ProductStatus parse(string json)
    {
        using JsonDocument document = JsonDocument.Parse(json);
        JsonElement root = document.RootElement;
        PublishedRelease stable = readRelease(root.GetProperty("stable"));
        FSharpOption<PublishedRelease> preview =
            root.TryGetProperty("preview", out JsonElement p) && p.ValueKind == JsonValueKind.Object ? FSharpOption<PublishedRelease>.Some(readRelease(p)) : null;
        return new ProductStatus(stable, preview);
    }

    /// <summary>The check; a site that does not answer, or answers with an error, gives CheckError with the reason.</summary>
    public static async Task<ProductVersionStatus> checkAsync(ILogger logger)
    {
        Uri address = new Uri(VallavanSite.Current.Environment.BaseUri, "api/product-status");
        try
        {
            using HttpResponseMessage response = await client.GetAsync(address).ConfigureAwait(false);
            string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                logger.Information("Product version check at {Address} answered {Status}", address, (int)response.StatusCode);
                // Example: a 503 answer with reason phrase Service Unavailable yields "The site
                // answered 503 Service Unavailable".
                return new ProductVersionStatus.CheckError($"The site answered {(int)response.StatusCode} {response.ReasonPhrase}");
            }
            return evaluate(parse(body), installedVersion, PrismEnv.ReleaseChannel);
        }
        catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException || ex is JsonException || ex is InvalidOperationException || ex is FormatException || ex is System.Collections.Generic.KeyNotFoundException)
        {
            logger.Information(ex, "Product version check at {Address} failed", address);
            return new ProductVersionStatus.CheckError(ex.Message);
        }
    }
}
