using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;
using System.Windows;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// A record of feature information shipped with feedback.  This helps the
/// product designers more easily understand which features customer ratings
/// refer to.
/// </summary>
/// <param name="event">
/// A symbolic name for the feature event.
/// </param>
/// <param name="title">
/// Feature title.
/// </param>
/// <param name="shortDescription">
/// Summary statement of what users can do with this feature.
/// </param>
/// <param name="longDescription">
/// Extended description of characteristics and use of this feature.
/// </param>
/// <param name="tags">
/// Taxonomy tags identifying feature categories.
/// </param>
public sealed class FeatureInformation(
    FeatureEventKindMetadata.FeatureInfo @event
  , string title
  , string shortDescription
  , UIElement longDescription
  , FSharpList<string> tags
)
{
    /// <summary>
    /// A symbolic name for the feature event.
    /// </summary>
    public FeatureEventKindMetadata.FeatureInfo Event { get; } = @event;

    /// <summary>
    /// Feature title.
    /// </summary>
    public string Title { get; } = title;

    /// <summary>
    /// Summary statement of what users can do with this feature.
    /// </summary>
    public string ShortDescription { get; } = shortDescription;

    /// <summary>
    /// Extended description of characteristics and use of this feature.
    /// </summary>
    public UIElement LongDescription { get; } = longDescription;

    /// <summary>
    /// Taxonomy tags identifying feature categories.
    /// </summary>
    public FSharpList<string> Tags { get; } = tags;

    /// <summary>The form the help cards are written in: the tags, if any, as trailing strings.</summary>
    public FeatureInformation(FeatureEventKindMetadata.FeatureInfo @event, string title, string shortDescription, UIElement longDescription, params string[] tags)
        : this(@event, title, shortDescription, longDescription, ListModule.OfArray(tags))
    {
    }

    /// <summary>
    /// Lists every public property by name. The long description is a UIElement,
    /// so it prints as its WPF type rather than readable text.
    /// </summary>
    public override string ToString() =>
        "FeatureInformation { Event = " + Event
            + "; Title = " + Title
            + "; ShortDescription = " + ShortDescription
            + "; LongDescription = " + LongDescription
            + "; Tags = " + Tags + " }";
}

/// <summary>
/// Context passed about some feedback request.
/// </summary>
public sealed class FeedbackContext
{
    /// <summary>
    /// Kept internal so code outside this assembly builds a context only through NewFeatureRating.
    /// </summary>
    internal FeedbackContext(
        Thumbs                                  item1,
        FeatureInformation                      item2
    )
    {
        // Neither argument is checked for null; a null feature is stored as given and reaches
        // ToString unchanged.
        Item1 = item1;
        Item2 = item2;
    }

    /// <summary>
    /// Creates the context of a rating given to a feature.
    /// </summary>
    public static FeedbackContext NewFeatureRating(Thumbs item1, FeatureInformation item2) =>
        new FeedbackContext(item1, item2);

    /// <summary>
    /// The rating given.
    /// </summary>
    public Thumbs Item1 { get; }

    /// <summary>
    /// The feature the rating refers to.
    /// </summary>
    public FeatureInformation Item2 { get; }

    /// <summary>
    /// Always 0 because NewFeatureRating is the only way to create a context; adding another kind
    /// of feedback would need a distinct tag value.
    /// </summary>
    public int Tag => 0;

    /// <summary>
    /// Lists both items by name like FeatureInformation, so the nested feature is
    /// printed inline with the rating.
    /// </summary>
    public override string ToString() =>
        "FeedbackContext { Item1 = " + Item1
            + "; Item2 = " + Item2 + " }";
}
