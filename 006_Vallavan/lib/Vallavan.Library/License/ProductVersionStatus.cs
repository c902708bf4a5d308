using Microsoft.FSharp.Core;

namespace Vallavan.License;

/// <summary>A release of the product the site publishes: when, and where its download and notes are.</summary>
[Serializable]
public sealed class PublishedRelease
{
    public PublishedRelease(string version, DateTime releaseDate, string downloadLink, string releaseNotesLink)
    {
        this.Version = version;
        this.ReleaseDate = releaseDate;
        this.DownloadLink = downloadLink;
        this.ReleaseNotesLink = releaseNotesLink;
    }

    public string Version { get; }
    public DateTime ReleaseDate { get; }
    public string DownloadLink { get; }
    public string ReleaseNotesLink { get; }
}

/// <summary>The releases the site names for the product: the stable one, and a preview when there is one.</summary>
[Serializable]
public sealed class ProductStatus
{
    public ProductStatus(PublishedRelease stable, FSharpOption<PublishedRelease> preview)
        : this(stable, preview, Microsoft.FSharp.Collections.FSharpList<SiteNotice>.Empty)
    {
    }

    public ProductStatus(PublishedRelease stable, FSharpOption<PublishedRelease> preview, Microsoft.FSharp.Collections.FSharpList<SiteNotice> notices)
    {
        this.Stable = stable;
        this.Preview = preview;
        this.Notices = notices;
    }

    public PublishedRelease Stable { get; }
    public FSharpOption<PublishedRelease> Preview { get; }

    /// <summary>The notices the site publishes with the status, in the site's order.</summary>
    public Microsoft.FSharp.Collections.FSharpList<SiteNotice> Notices { get; }
}

/// <summary>The release channel an installation follows: Stable (tag 0) or Preview (tag 1).</summary>
[Serializable]
public sealed class PrismReleaseChannel : IEquatable<PrismReleaseChannel>
{
    internal PrismReleaseChannel(int tag) => this.Tag = tag;

    public int Tag { get; }

    public static PrismReleaseChannel Stable { get; } = new PrismReleaseChannel(0);

    public static PrismReleaseChannel Preview { get; } = new PrismReleaseChannel(1);

    public bool IsStable => this.Tag == 0;

    public bool IsPreview => this.Tag == 1;

    public bool Equals(PrismReleaseChannel other) => other is not null && other.Tag == this.Tag;

    public override bool Equals(object obj) => obj is PrismReleaseChannel other && this.Equals(other);

    public override int GetHashCode() => this.Tag;

    public override string ToString() => this.IsPreview ? "Preview" : "Stable";
}

/// <summary>How the installed version stands against the published releases.</summary>
[Serializable]
public abstract class ReleaseState
{
    /// <summary>The installed version is the newest of its channel; a newer preview may be offered.</summary>
    public sealed class UpToDate : ReleaseState
    {
        public readonly FSharpOption<PublishedRelease> previewOffer;
        public UpToDate(FSharpOption<PublishedRelease> previewOffer) => this.previewOffer = previewOffer;
    }

    /// <summary>A newer release of the installation's channel is published.</summary>
    public sealed class UpdateAvailable : ReleaseState
    {
        public readonly PublishedRelease release;
        public UpdateAvailable(PublishedRelease release) => this.release = release;
    }
}

/// <summary>
/// The result of the product version check: not made yet, failed, or made. The check asks the
/// licence site; with no site answering it ends as CheckError.
/// </summary>
[Serializable]
public abstract class ProductVersionStatus
{
    public static ProductVersionStatus Unchecked { get; } = new UncheckedCase();

    public bool IsUnchecked => this is UncheckedCase;

    internal sealed class UncheckedCase : ProductVersionStatus
    {
    }

    public sealed class CheckError : ProductVersionStatus
    {
        public readonly string reason;
        public CheckError(string reason) => this.reason = reason;
    }

    public sealed class Checked : ProductVersionStatus
    {
        public readonly ProductStatus product;
        public readonly ReleaseState release;

        public Checked(ProductStatus product, ReleaseState release)
        {
            this.product = product;
            this.release = release;
        }
    }
}
