namespace Vallavan.Prism.ViewModel
{
    // What the dashboard's filters, loading, reset, dismissal and triggers call after the cards'
    // metrics or the filter settings change.
    public sealed partial class FeatureDashboardViewModel
    {
        /// <summary>Filters the cards again and tells the bindings that the counts and texts changed.</summary>
        internal void OnAfterMetricsChanged()
        {
            this.groupedCardsReadOnlyView.Refresh();
            this.OnPropertiesChanged(
                nameof(this.HasMatchingFeatures), nameof(this.CanFilterUnusedNonDismissedFeatures),
                nameof(this.UsedFeaturesCount), nameof(this.UsedOrDismissedFeaturesCount),
                nameof(this.DismissedFeaturesCount), nameof(this.UnusedFeaturesCount),
                nameof(this.UnusedNonDismissedFeaturesCount), nameof(this.HasUnsavedChanges),
                nameof(this.CompletionPercentage), nameof(this.CompletionFactor),
                nameof(this.InverseCompletionFactor), nameof(this.CompletionText), nameof(this.DismissedText),
                nameof(this.HasUsedFeatures), nameof(this.HasUsedOrDismissedFeatures),
                nameof(this.HasUnusedFeatures), nameof(this.HasUnusedNonDismissedFeatures));
        }
    }
}
