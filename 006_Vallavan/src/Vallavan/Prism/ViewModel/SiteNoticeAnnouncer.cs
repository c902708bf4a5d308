/*
 * Turns site notices into notifications, raising at most one per Announce call.
 * SiteNotices.toRaise picks the notice from the status and the list already shown. The chosen
 * notice is put at the front of that list before it becomes a notification, and the list is passed
 * back to toRaise on later calls. A notice link becomes extra content that opens through browse.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Windows;

    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.License;
    using Vallavan.Prism.Mvvm.ViewModels.Notification;


    /// <summary>Announces each site notice once, as a notification.</summary>
    [Serializable()]
    public sealed partial class SiteNoticeAnnouncer
    {
        internal NotificationCollectionViewModel notifications;
        internal FSharpFunc<Uri, Unit> browse;
        /// <summary>
        /// The notices raised so far, newest first; here it only grows, by one for each raised
        /// notice.
        /// </summary>
        internal FSharpList<SiteNotice> shown;

        /// <summary>Raises the next fresh notice that applies to the reported version status.</summary>
        public void Announce(ProductVersionStatus status)
        {
            // When toRaise returns null (None), nothing is raised and shown stays unchanged.
            if (SiteNotices.toRaise(shown, status) is { } raised)
            {
	            var notice = raised.Value;
	            shown = FSharpList<SiteNotice>.Cons(notice, shown);
	            FSharpOption<UIElement>? content = notice.Link is { } link
		            ? FSharpOption<UIElement>.Some(SiteNotices.linkContent(browse, link.Value))
		            : null;
	            // Severity tags other than Warning and Error map to Information, and the trailing
	            // nulls pass None for the remaining optional arguments.
	            var viewModel = NotificationViewModelMapExtensions.Add(notifications, notice.Title, FSharpOption<string>.Some(notice.Message),
		            content, FSharpOption<NotificationStatus>.Some(notice.Severity.Tag switch
		            {
			            SiteNoticeSeverity.Tags.Warning => NotificationStatus.Warning,
			            SiteNoticeSeverity.Tags.Error => NotificationStatus.Error,
			            _ => NotificationStatus.Information
		            }), null, null, null, null);
            }
        }
    }
}
