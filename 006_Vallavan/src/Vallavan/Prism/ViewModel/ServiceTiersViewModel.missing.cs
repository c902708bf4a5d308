using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Vallavan.Prism.ViewModel;

public partial class ServiceTiersViewModel
{
    /// <summary>The service tiers offered for a mirror, none yet, with a current-item view over them.</summary>
    internal ServiceTiersViewModel(IApp context, MirrorViewModel mirrorViewModel)
    {
        this.context = context;
        this.mirrorViewModel = mirrorViewModel;
        serviceTiers = new ObservableCollection<ServiceTierViewModel>();
        serviceTiersView = CollectionViewSource.GetDefaultView(serviceTiers);
    }

    /// <summary>The tiers' view, whose current item is the chosen tier.</summary>
    public ICollectionView ThisView => serviceTiersView;
}
