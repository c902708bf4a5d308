namespace Vallavan.Prism.ViewModel;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.License;

// Which site notice is raised next: the rule SiteNoticeAnnouncer.Announce asks (no WPF here; the
// notice's link content is in SiteNotices.wpf.cs).
public static partial class SiteNotices {
    /// <summary>
    ///   Two notices are the same notice when their ids are; a notice the site edits keeps its id
    ///   and is not raised again
    /// </summary>
    internal static bool memEq(SiteNotice notice, SiteNotice other) =>
        other is not null && string.Equals(notice.Id, other.Id, System.StringComparison.Ordinal);

    /// <summary>
    ///   The first notice, in the site's order, that the checked status carries and that is not in
    ///   <paramref name="shown"/>; None while the version is unchecked or its check failed
    /// </summary>
    public static FSharpOption<SiteNotice> toRaise(FSharpList<SiteNotice> shown, ProductVersionStatus status) {
        if (status is ProductVersionStatus.Checked { product: { Notices: { } notices } }) {
            foreach (var notice in notices) {
                if (!mem(notice, 0, shown)) {
                    return FSharpOption<SiteNotice>.Some(notice);
                }
            }
        }
        return null;
    }
}
