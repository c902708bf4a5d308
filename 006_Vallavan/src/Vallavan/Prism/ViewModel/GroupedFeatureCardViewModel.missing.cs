namespace Vallavan.Prism.ViewModel
{
    using Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;
    using Vallavan.Services.FeatureTelemetry;

    // The members the feature dashboard reads and sets on a card's entry in one group
    // (FeatureDashboardViewModel.LoadCards, the dashboard's filters and its grouped view).
    public sealed partial class GroupedFeatureCardViewModel
    {
        public GroupedFeatureCardViewModel()
        {
        }

        public FeatureCardViewModel Card { get => this.card; init => this.card = value; }

        public FeatureGroup Group { get => this.group; init => this.group = value; }
    }
}
