/*
 * Constructors for four view models the main window builds, each storing the services or callbacks
 * it is handed and setting its starting state. The product update line starts unchecked and wires
 * its two link commands to closures over itself. The site notice announcer starts having shown
 * nothing. The graph settings read their flow detail and auto-build flag from the saved settings,
 * and the graph feedback starts with empty text.
 */
namespace Vallavan.Prism.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Vallavan.Graph;
    using Vallavan.License;
    using Vallavan.Prism.Mvvm.ViewModels;
    using Vallavan.Prism.Mvvm.ViewModels.Notification;

    // The constructors of what the main window view model makes: its product update line, site
    // notices, graph settings and graph feedback.
    public sealed partial class ProductUpdateViewModel
    {
        public ProductUpdateViewModel(string installedVersion, PrismReleaseChannel channel, FSharpFunc<Uri, Unit> browse)
        {
            this.installedVersion = installedVersion;
            this.channel = channel;
            this.browse = browse;
            this.status = ProductVersionStatus.Unchecked;
            // Both commands take closures built from this instance, and null is passed for the
            // can-execute test.
            this.openStatusLinkCommand = Command.Sync<object>(ProductUpdate.openStatusLink(this), null);
            this.openPreviewOfferCommand = Command.Sync<object>(ProductUpdate.showOfferNotes(this), null);
        }
    }

    public sealed partial class SiteNoticeAnnouncer
    {
        public SiteNoticeAnnouncer(NotificationCollectionViewModel notifications, FSharpFunc<Uri, Unit> browse)
        {
            this.notifications = notifications;
            this.browse = browse;
            // No site notice has been announced yet.
            this.shown = FSharpList<SiteNotice>.Empty;
        }
    }

    /// <summary>The flow detail is a choice of two: the procedural graph (index 0) and the full graph (index 1).</summary>
    public sealed partial class CodeGraphEphemeralSettingsViewModel
    {
        public CodeGraphEphemeralSettingsViewModel()
        {
            var details = new ObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<CodeGraphDetail>>
            {
                new global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<CodeGraphDetail>("Procedural", CodeGraphDetail.Procedural, null),
                new global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<CodeGraphDetail>("Full", CodeGraphDetail.Full, null),
            };
            this.flowDetails = new ReadOnlyObservableCollection<global::Vallavan.Prism.Mvvm.ViewModels.ListItemViewModel<CodeGraphDetail>>(details);
            // GraphFullDetail picks index 1 (Full) when true, else index 0 (Procedural), so the
            // order of the two items above must stay as it is.
            this.flowDetail = this.flowDetails[PrismSettings.Instance.GraphFullDetail ? 1 : 0];
            // The auto-build flag is read once here from the saved settings.
            this.autoBuildGraph = PrismSettings.Instance.GraphAutoLaunch;
        }
    }

    public sealed partial class FullGraphFeedbackViewModel
    {
        public FullGraphFeedbackViewModel(FullGraphFeedbackServices services)
        {
            this.services = services;
            this.text = "";
        }
    }
}
