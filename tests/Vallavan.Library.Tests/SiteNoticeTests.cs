/*
 * Builds site notices and a checked product status that carries them, then asks
 * SiteNotices.toRaise which notice to raise given the list already shown. The tests expect the
 * first unshown notice in the status's order, matched by id rather than by content, and nothing at
 * all when the status is unchecked or a check error.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.License;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Library.Tests;

public sealed class SiteNoticeTests
{
    /// <summary>
    /// Every notice built here has the same text, warning severity and no link, so only the id and
    /// title vary between them.
    /// </summary>
    private static SiteNotice Notice(string id, string title) =>
        new SiteNotice(id, title, "text", SiteNoticeSeverity.Warning, FSharpOption<Uri>.None);

    private static ProductVersionStatus Checked(params SiteNotice[] notices) =>
        new ProductVersionStatus.Checked(
            new ProductStatus(new PublishedRelease("4.1.0", DateTime.UtcNow, "https://localhost/download", "https://localhost/notes"), FSharpOption<PublishedRelease>.None, ListModule.OfArray(notices)),
            new ReleaseState.UpToDate(FSharpOption<PublishedRelease>.None));

    [Fact]
    public void EachNoticeOfACheckedStatusIsRaisedOnceInTheSitesOrder()
    {
        var outage = Notice("outage-1", "Outage");
        var terms = Notice("terms-2", "New terms");
        var status = Checked(outage, terms);

        // With nothing shown yet, the first notice in the site's order is picked.
        var first = SiteNotices.toRaise(FSharpList<SiteNotice>.Empty, status);
        Assert.Same(outage, first.Value);

        var shown = FSharpList<SiteNotice>.Cons(outage, FSharpList<SiteNotice>.Empty);
        Assert.Same(terms, SiteNotices.toRaise(shown, status).Value);

        // A notice the site edited keeps its id and is not raised again.
        shown = FSharpList<SiteNotice>.Cons(Notice("terms-2", "New terms (edited)"), shown);
        Assert.Null(SiteNotices.toRaise(shown, status));
    }

    [Fact]
    public void NoNoticeIsRaisedBeforeTheVersionCheckOrWhenItFailed()
    {
        Assert.Null(SiteNotices.toRaise(FSharpList<SiteNotice>.Empty, ProductVersionStatus.Unchecked));
        Assert.Null(SiteNotices.toRaise(FSharpList<SiteNotice>.Empty, new ProductVersionStatus.CheckError("no site")));
    }
}
