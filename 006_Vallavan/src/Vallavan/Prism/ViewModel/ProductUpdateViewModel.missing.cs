namespace Vallavan.Prism.ViewModel
{
    using System;
    using Microsoft.FSharp.Core;
    using Vallavan.License;

    // What the product update view model's presentations read: the status line of the current
    // version status, the release notes link and the version the release notes are about.
    public sealed partial class ProductUpdateViewModel
    {
        /// <summary>One presentation of the status: its text, glyph, brush, tooltip and optional link (link, hint).</summary>
        internal sealed class StatusLine
        {
            internal string text;
            internal string glyph;
            internal string brushKey;
            internal string toolTipHeading;
            internal FSharpOption<string> toolTipBody;
            internal FSharpOption<Tuple<string, string>> link;

            public string Text => this.text;
            public string Glyph => this.glyph;
            public string BrushKey => this.brushKey;
            public string ToolTipHeading => this.toolTipHeading;
            public FSharpOption<string> ToolTipBody => this.toolTipBody;
            public FSharpOption<Tuple<string, string>> Link => this.link;
        }

        /// <summary>The status line of the current status; computed on each read.</summary>
        internal StatusLine statusLine()
        {
            var current = this.status;
            if (current.IsUnchecked)
            {
                return new StatusLine { text = "Checking for updates", glyph = glyph(0xE895), brushKey = "SystemFillColorCautionBrush", toolTipHeading = "The installed version is being checked against the published releases." };
            }
            if (current is ProductVersionStatus.CheckError error)
            {
                return new StatusLine { text = "Update check failed", glyph = glyph(0xE783), brushKey = "SystemFillColorCriticalBrush", toolTipHeading = "The published releases could not be read.", toolTipBody = FSharpOption<string>.Some(error.reason) };
            }
            var checkedStatus = (ProductVersionStatus.Checked)current;
            var stable = checkedStatus.product.Stable;
            if (checkedStatus.release is ReleaseState.UpToDate)
            {
                return new StatusLine { text = "Up to date", glyph = glyph(0xE73E), brushKey = "SystemFillColorSuccessBrush", toolTipHeading = $"Version {this.installedVersion} is the newest release of its channel.", link = releaseNotes(stable) };
            }
            // The release offered is the one the state carries: the channel's own (a preview for a preview build).
            var update = ((ReleaseState.UpdateAvailable)checkedStatus.release).release;
            return new StatusLine { text = "Update available", glyph = glyph(0xE896), brushKey = "SystemFillColorCautionBrush", toolTipHeading = $"Version {update.Version} was released {released(update)}.", link = downloadPage(update) };
        }

        /// <summary>The release notes page of the stable release; null until the version is checked.</summary>
        internal string ReleaseNotesLink =>
            this.status is ProductVersionStatus.Checked checkedStatus ? checkedStatus.product.Stable.ReleaseNotesLink : null;

        /// <summary>The version whose release page is opened: the installed one.</summary>
        public string EffectiveVersion => this.installedVersion;
    }
}
