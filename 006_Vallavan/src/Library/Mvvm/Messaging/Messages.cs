// The WPF app's own library: the messages that carry the app's and the language
// model's values (history items, links, namespaces).
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.Mvvm.Messaging.Messages
{
    /// <summary>The navigation history changed: the item added or removed.</summary>
    public sealed class HistoryChangedMessage
    {
        public HistoryChangedMessage(HistoryChangeKind kind, HistoryItem item)
        {
            this.Kind = kind;
            this.Item = item;
        }

        public HistoryChangeKind Kind { get; }

        public HistoryItem Item { get; }

        public object Value => this.Item;
    }

    /// <summary>The recent places changed: the item added (moved to the end) or removed.</summary>
    public sealed class RecentHistoryChangedMessage
    {
        public RecentHistoryChangedMessage(HistoryItem item, HistoryChangeKind kind)
        {
            this.Item = item;
            this.Kind = kind;
        }

        public HistoryItem Item { get; }

        public HistoryChangeKind Kind { get; }

        public HistoryItem Value => this.Item;
    }

    /// <summary>Go to where the link points.</summary>
    public sealed class NavigateToLinkMessage
    {
        public NavigateToLinkMessage(Link target) => this.Target = target;

        public Link Target { get; }
    }

    /// <summary>Select the namespace in the workspace.</summary>
    public sealed class NavigateToNamespaceMessage
    {
        public NavigateToNamespaceMessage(NamespaceName ns) => this.Namespace = ns;

        public NamespaceName Namespace { get; }
    }

    /// <summary>Go back (or forward) to the history item.</summary>
    public sealed class NavigateToHistoryItemMessage
    {
        public NavigateToHistoryItemMessage(HistoryId id) => this.Id = id;

        public HistoryId Id { get; }
    }

    /// <summary>Show how the source namespace uses the target namespace.</summary>
    public sealed class OpenNamespaceUsageDetailsMessage
    {
        public OpenNamespaceUsageDetailsMessage(NamespaceName source, NamespaceName target)
        {
            this.Source = source;
            this.Target = target;
        }

        public NamespaceName Source { get; }

        public NamespaceName Target { get; }
    }

    /// <summary>Show the usages of the target object by the source object (their symbols), across namespaces.</summary>
    public sealed class OpenNamespaceToNamespaceObjectUsagesMessage
    {
        public OpenNamespaceToNamespaceObjectUsagesMessage(int sourceObjectSymbol, int targetObjectSymbol)
        {
            this.SourceObjectSymbol = sourceObjectSymbol;
            this.TargetObjectSymbol = targetObjectSymbol;
        }

        public int SourceObjectSymbol { get; }

        public int TargetObjectSymbol { get; }
    }

    /// <summary>Refresh what is shown of the git repository at the path.</summary>
    public sealed class RepositoryUpdateRequestedMessage
    {
        public RepositoryUpdateRequestedMessage(string value) => this.Value = value;

        public string Value { get; }
    }

    /// <summary>
    /// The user asked to give feedback: in general (no feedback), or rating one feature with a
    /// thumb up or down. Context is what the feedback dialog opens with: the rated feature as the
    /// feature catalogue names it.
    /// </summary>
    public sealed class FeedbackRequestMessage
    {
        public FeedbackRequestMessage((Vallavan.Services.FeatureTelemetry.FeatureEventKind, Vallavan.Prism.ViewModel.Thumbs)? feedback) => this.Feedback = feedback;

        public (Vallavan.Services.FeatureTelemetry.FeatureEventKind Feature, Vallavan.Prism.ViewModel.Thumbs Thumbs)? Feedback { get; }

        public Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext> Context
        {
            get
            {
                if (this.Feedback is not { } feedback)
                    return null;
                var info = Vallavan.Services.FeatureTelemetry.FeatureEventKindMetadata.Find(feedback.Feature);
                var feature = new Vallavan.Services.FeatureTelemetry.FeatureInformation(
                    info, info.Id, "", null, Microsoft.FSharp.Collections.FSharpList<string>.Empty);
                return Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext>.Some(
                    Vallavan.Services.FeatureTelemetry.FeedbackContext.NewFeatureRating(feedback.Thumbs, feature));
            }
        }
    }
}
