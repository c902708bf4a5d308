/*
 * Sets up the dashboard's card list. The grouped cards are wrapped in a read-only collection, and
 * that collection is wrapped in a collection view whose filter hands each item to a predicate
 * object that holds this view model. The filter expression starts empty.
 */
using Serilog;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism.ViewModel
{
    // The feature dashboard's constructor; its cards are loaded by InitializeAsync.
    public sealed partial class FeatureDashboardViewModel
    {
        public FeatureDashboardViewModel(LocalApplicationDataMirror mirror, IDialogService dialogService, ILogger logger)
        {
            this.mirror = mirror;
            this.dialogService = dialogService;
            this.logger = logger;
            this.filterExpression = "";
            this.groupedCardsReadOnly = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GroupedFeatureCardViewModel>(this.groupedCards);
            this.groupedCardsReadOnlyView = new ListCollectionView<GroupedFeatureCardViewModel, System.Collections.ObjectModel.ReadOnlyObservableCollection<GroupedFeatureCardViewModel>>(this.groupedCardsReadOnly);
            var filter = new global::h.ae.FeatureDashboard.FeatureFilterPredicate { _this = this };
            // Because the predicate holds the view model and not copies of its settings, Refresh
            // re-runs it against whatever the filters currently say.
            this.groupedCardsReadOnlyView.Filter = item => filter.Invoke((GroupedFeatureCardViewModel)item);
        }
    }
}
