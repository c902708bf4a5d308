/*
 * Four constructors, each storing the dashboard view model in _this for its closure to read. The
 * type parameter T plays no part in construction, and a null view model is stored as given.
 */
using Vallavan.Prism.ViewModel;

namespace h.ae
{
    // The constructors the dashboard's command closures are made with (FeatureDashboard.Create*).
    static partial class FeatureDashboard
    {
        internal sealed partial class HasDismissedFeatures<T>
        {
            internal HasDismissedFeatures(FeatureDashboardViewModel _this) => this._this = _this;
        }

        internal sealed partial class ResetUsageAction<T>
        {
            internal ResetUsageAction(FeatureDashboardViewModel _this) => this._this = _this;
        }

        internal sealed partial class HasUnusedCards<T>
        {
            internal HasUnusedCards(FeatureDashboardViewModel _this) => this._this = _this;
        }

        internal sealed partial class DismissAllAction<T>
        {
            internal DismissAllAction(FeatureDashboardViewModel _this) => this._this = _this;
        }
    }
}
