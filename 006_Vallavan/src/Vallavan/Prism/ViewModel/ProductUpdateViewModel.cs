namespace Vallavan.Prism.ViewModel
{
  using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;
    using System;
    using System.Windows;
    using System.Windows.Input;

    using Microsoft.FSharp.Core;
    using Vallavan.Basis;
    using Vallavan.License;
    using Vallavan.Prism.Mvvm.ViewModels;


    /// <summary>View model for the product-update status.</summary>
    [Serializable()]
    public sealed partial class ProductUpdateViewModel : ViewModel
    {
        /// <summary>
        /// Read back through InstalledVersion; nothing shown here ever changes it, so it has no
        /// change notification.
        /// </summary>
        internal string installedVersion;
        internal PrismReleaseChannel channel;
        /// <summary>
        /// Opens a link; the only use shown is openLink, which passes it absolute URIs only.
        /// </summary>
        internal FSharpFunc<Uri, Unit> browse;
        internal ProductVersionStatus status;
        internal ICommand? openStatusLinkCommand;
        internal ICommand? openPreviewOfferCommand;

        /// <summary>Replaces the reported status and refreshes every bound presentation.</summary>
        public void Update(ProductVersionStatus newStatus)
        {
            // Every presentation below is computed from status on each read, so the new value must
            // be stored before the change notifications go out.
            status = newStatus;
            // Each member computed from status must be named here, or bindings keep the old value;
            // InstalledVersion, ReleaseNotesToolTip and the two commands do not depend on status.
            OnPropertiesChanged(
                nameof(StatusText), nameof(StatusGlyph), nameof(StatusIsOk),
                nameof(IsChecking), nameof(StatusBrushKey), nameof(StatusBrush),
                nameof(StatusToolTipHeading), nameof(StatusToolTipBody), nameof(StatusToolTipHint),
                nameof(StatusLinkName), nameof(StatusLinkVisibility),
                "PreviewOfferText", "PreviewOfferToolTipHeading", nameof(PreviewOfferToolTipBody),
                nameof(PreviewOfferVisibility));
        }

        /// <summary>The installed product version.</summary>
        public string InstalledVersion => installedVersion;

        /// <summary>The current status in words.</summary>
        public string StatusText => statusLine().Text;

        /// <summary>The glyph showing the current status.</summary>
        public string StatusGlyph => statusLine().Glyph;

        /// <summary>Whether the current status is painted with the success brush.</summary>
        public bool StatusIsOk => string.Equals(statusLine().BrushKey, "SystemFillColorSuccessBrush");

        /// <summary>Whether the version is not determined yet.</summary>
        public bool IsChecking => status.IsUnchecked;

        /// <summary>The resource key of the brush the status is painted with.</summary>
        public string StatusBrushKey => statusLine().BrushKey;

        /// <summary>The solid brush the status is painted with.</summary>
        public System.Windows.Media.SolidColorBrush StatusBrush =>
            SkinResources.lookupAs<System.Windows.Media.SolidColorBrush>(statusLine().BrushKey);

        /// <summary>The heading of the status tooltip.</summary>
        public string StatusToolTipHeading => statusLine().ToolTipHeading;

        /// <summary>The body of the status tooltip; empty when the status has nothing further to say.</summary>
        public string StatusToolTipBody => statusLine().ToolTipBody is { } body ? body.Value : "";

        /// <summary>The hint naming what clicking the status does.</summary>
        public string StatusToolTipHint =>
            statusLine().Link is { } link ? link.Value.Item2 : "";

        /// <summary>The name of the status link.</summary>
        public string StatusLinkName
        {
            get
            {
                var line = statusLine();
                // Without a status text the name is the heading alone, so it never starts with ".
                // ".
                return string.IsNullOrEmpty(line.Text) ? line.ToolTipHeading : $"{line.Text}. {line.ToolTipHeading}";
            }
        }

        /// <summary>The visibility of the status link, shown only when there is a link and a status text.</summary>
        public Visibility StatusLinkVisibility
        {
            get
            {
                var line = statusLine();
                // A link with no text would render as an empty clickable area, so both are
                // required.
                return visibleWhen(line.Link is not null && !string.IsNullOrEmpty(line.Text));
            }
        }

        /// <summary>Opens the link of the current status.</summary>
        public ICommand OpenStatusLinkCommand => openStatusLinkCommand!;

        /// <summary>The tooltip body of the preview offer; empty when there is no offer.</summary>
        public string PreviewOfferToolTipBody
        {
            get
            {
                if (previewOffer() is { } offer) {
                    return $"Released {released(offer.Value)}. A preview replaces your installed version. To return to stable, install the next stable release, or revert to the current stable release.";
                }
                else {
                    return "";
                }
            }
        }

        /// <summary>The hint naming what clicking the preview offer does.</summary>
        public string PreviewOfferToolTipHint => "Click to read the preview's release notes.";

        /// <summary>The visibility of the preview offer, shown only when a preview is offered.</summary>
        public Visibility PreviewOfferVisibility => visibleWhen(previewOffer() is not null);

        /// <summary>Opens the notes of the offered preview release.</summary>
        public ICommand OpenPreviewOfferCommand => openPreviewOfferCommand!;

        /// <summary>The tooltip of the release notes button, naming the page it opens.</summary>
        public string ReleaseNotesToolTip =>
            string.Join<string>(Environment.NewLine,
                [
                    "Browse product release notes.",
                    "",
                    "This link will navigate to the release notes page:",
                    "",
                    ReleaseNotesLink ?? ""
                ]);

        internal string glyph(int codepoint)
        {
            // The cast keeps only the low 16 bits, so code points above 0xFFFF come out as a
            // different single char rather than a surrogate pair.
            char value = (char)codepoint;
            return value.ToString();
        }

        internal string released(PublishedRelease release)
        {
            return Stripe.ShortInvoiceDateFormat(release.ReleaseDate);
        }

        internal FSharpOption<Tuple<string, string>> downloadPage(PublishedRelease release)
        {
            // The pair is (link, hint); StatusToolTipHint reads the hint from Item2.
            return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>(release.DownloadLink, "Click to open the download page."));
        }

        internal FSharpOption<Tuple<string, string>> releaseNotes(PublishedRelease release)
        {
            return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>(release.ReleaseNotesLink, "Click to open the release notes."));
        }

        internal Visibility visibleWhen(bool condition)
        {
            if (condition)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        /// <summary>The preview an up-to-date installation is offered; null when no such offer applies.</summary>
        internal FSharpOption<PublishedRelease>? previewOffer()
        {
            var current = status;
            // Only a checked, up-to-date status carries a preview offer; unchecked, error and
            // other checked states all yield null.
            if (!current.IsUnchecked
                && current is not ProductVersionStatus.CheckError
                && current is ProductVersionStatus.Checked { release: ReleaseState.UpToDate up_to_date })
            {
	            return up_to_date.previewOffer;
            }

            return null;
        }

        internal void openLink(string link)
        {
            // Malformed or relative links are dropped silently instead of throwing, so a bad link
            // from a release record does nothing on click.
            if (Uri.TryCreate(link, UriKind.Absolute, out Uri? target))
                browse.Invoke(target);
        }
    }
}
