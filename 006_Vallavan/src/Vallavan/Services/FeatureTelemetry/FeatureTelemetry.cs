/*
 * Holds a feature rating made of a thumbs value and a feature event kind, and builds WPF
 * hyperlinks that open learning pages through external navigation.
 */
namespace Vallavan.Services.FeatureTelemetry;

using System;
using System.Windows;
using System.Windows.Documents;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces.Navigation.Routing;
using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services;

public sealed class FeedbackContext {
    internal readonly Thumbs item1;
    internal readonly FeatureEventKind item2;

    internal FeedbackContext(Thumbs item1, FeatureEventKind item2) {
        this.item1 = item1;
        this.item2 = item2;
    }

    /// <summary>
    /// The constructor is internal, so outside code builds a context only through this factory.
    /// </summary>
    public static FeedbackContext NewFeatureRating(Thumbs item1, FeatureEventKind item2)
        => new FeedbackContext(item1, item2);

    public Thumbs Item1 => item1;

    public FeatureEventKind Item2 => item2;

    public override string ToString() => $"FeatureRating ({item1}, {item2})";
}

public sealed class FeatureInformationGenerator {
    internal IDialogService dialogService;

    /// <summary>
    /// The URI is resolved once, when the hyperlink is built, and the click command reuses that
    /// captured value.
    /// </summary>
    internal Hyperlink link(string text, Vallavan.Site.SharedNavigation.PageResource resource) {
        Uri uri = VallavanSite.Current.LearnResource(resource);
        var hyperlink = new Hyperlink();
        // When the lookup gives no style, the hyperlink keeps its default look.
        FSharpOption<Style> style = ApplicationWindowExtensions.ool<Style>(Application.Current, "DefaultHyperlink", null);
        if (style != null) {
            hyperlink.Style = style.Value;
        }
        hyperlink.Inlines.Add(new Run(text));
        // A click ignores the command parameter and pushes the captured URI onto the external
        // route; returning null stands for the F# unit value.
        hyperlink.Command = Command.Sync<object>(
            FSharpFunc<object, Unit>.FromConverter(_ => {
                Navigation.String.push(Routes.url.External, Navigation.ExternalNavigationParameters.New(uri));
                return null;
            }),
            null);
        return hyperlink;
    }
}
