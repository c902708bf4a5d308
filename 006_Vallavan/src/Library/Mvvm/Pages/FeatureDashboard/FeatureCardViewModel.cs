// The WPF app's own library: the feature dashboard's card of one feature, written from
// its callers (FeatureDashboardViewModel, FeatureCardViewModelMapExtensions, the dashboard's filters).
// Here beside the app because it holds the app's FeatureEventKind and its long description is a
// WPF element.
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard
{
    /// <summary>
    /// One feature on the dashboard: what the catalogue says of it (id, groups, versions, freshness),
    /// its texts, and its metric (how often it was used, whether the user dismissed it).
    /// </summary>
    [Serializable]
    public sealed class FeatureCardViewModel : ViewModel
    {
        internal readonly IDialogService dialogService;

        public FeatureCardViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            this.Groups = ImmutableArray<FeatureGroup>.Empty;
            this.Tags = ImmutableHashSet<string>.Empty;
            this.Metric = new TelemetryEventKindMetric();
        }

        public string Id { get; set; }
        public FeatureEventKind Feature { get; set; }
        public ImmutableArray<FeatureGroup> Groups { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public UIElement LongDescription { get; set; }
        public ImmutableHashSet<string> Tags { get; set; }
        public Version IntroducedInVersion { get; set; }

        /// <summary>Null when the feature has not changed since it came in.</summary>
        public Version UpdatedInVersion { get; set; }

        public FeatureFreshness Freshness { get; set; }

        /// <summary>The counts the dashboard saves; the dashboard also changes them directly.</summary>
        public TelemetryEventKindMetric Metric { get; }

        public bool IsNew => this.Freshness == FeatureFreshness.New;
        public bool IsUpdated => this.Freshness == FeatureFreshness.Updated;
        public int Usages => this.Metric.Usage;
        public bool IsUsed => this.Metric.Usage > 0;
        public bool IsDismissed => this.Metric.Dismissed;
        public bool IsUsedOrDismissed => this.IsUsed || this.IsDismissed;

        /// <summary>
        /// True when the name, the short description or a tag holds the expression, ignoring case;
        /// an empty expression matches every card.
        /// </summary>
        public bool MatchesExpression(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return true;
            var text = expression.Trim();
            return (this.Name?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false)
                || (this.ShortDescription?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false)
                || this.Tags.Any(tag => tag.Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Counts one use of the feature.</summary>
        public void Trigger()
        {
            this.Metric.Usage += 1;
            this.OnMetricChanged();
        }

        /// <summary>Forgets the uses and the dismissal.</summary>
        public void Reset()
        {
            this.Metric.Usage = 0;
            this.Metric.Dismissed = false;
            this.OnMetricChanged();
        }

        /// <summary>Marks the feature as explored without using it.</summary>
        public void Dismiss()
        {
            this.Metric.Dismissed = true;
            this.OnMetricChanged();
        }

        internal void OnMetricChanged() =>
            this.OnPropertiesChanged(nameof(this.Metric), nameof(this.Usages), nameof(this.IsUsed), nameof(this.IsDismissed), nameof(this.IsUsedOrDismissed));
    }
}
