using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class FeatureDashboardViewModel
    {
        /// <summary>
        /// Takes the metrics of a snapshot that ToSnapshot wrote: they stand in card order, so the
        /// n-th metric is the n-th card's. Stored values replace the cards' metrics.
        /// </summary>
        internal void Update(FeatureMetricsSnapshot snapshot)
        {
            var i = 0;
            foreach (var card in cards)
            {
                if (i >= snapshot.Metrics.Count)
                    break;
                card.Metric.Usage = snapshot.Metrics[i].Usage;
                card.Metric.Dismissed = snapshot.Metrics[i].Dismissed;
                i++;
            }

            OnAfterMetricsChanged();
        }
    }
}
