namespace Vallavan.Prism.ViewModel;

using Microsoft.FSharp.Core;

/// <summary>
///   Handlers of the product update feature in About
/// </summary>
internal static class ProductUpdate {
    /// <summary>
    ///   Opens the link of the status line, if it has one
    /// </summary>
    internal static FSharpFunc<object, Unit> openStatusLink(ProductUpdateViewModel viewModel) =>
        FSharpFunc<object, Unit>.FromConverter(_ => {
            // The status line is read when the command runs, not when it is created, so the link
            // is whatever the status shows at click time.
            var link = viewModel.statusLine().link;
            // With no link, the command does nothing.
            if (link is not null) {
                viewModel.openLink(link.Value.Item1);
            }
            return null!;
        });

    /// <summary>
    ///   Opens the release notes of the offered release, if there is one
    /// </summary>
    internal static FSharpFunc<object, Unit> showOfferNotes(ProductUpdateViewModel viewModel) =>
        FSharpFunc<object, Unit>.FromConverter(_ => {
            // The offer is read at invocation. With no offer, nothing opens.
            var offer = viewModel.previewOffer();
            if (offer is not null) {
                viewModel.openLink(offer.Value.ReleaseNotesLink);
            }
            // Unit is represented as null.
            return null!;
        });
}
