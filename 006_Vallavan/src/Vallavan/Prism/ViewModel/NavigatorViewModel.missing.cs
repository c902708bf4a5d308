using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.FSharp.Control;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using HistoryItemViewModel = Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel;

namespace Vallavan.Prism.ViewModel;

public sealed partial class NavigatorViewModel
{
    /// <summary>
    /// Starts from the workspace navigator's recent list and follows the navigator: its property
    /// changes are raised again here, and its history changes are passed on to the view's collection.
    /// </summary>
    internal NavigatorViewModel(IMemorySafeWorkspaceService workspace)
    {
        this.workspace = workspace;
        usage = new ResourceTracker<NavigatorViewModel>();
        collectionChanged = new FSharpEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>();
        recentHistory = new ObservableCollection<HistoryItemViewModel>(
            workspace.Navigator.Recent.Select(item => HistoryItemViewModelModule.create(workspace, item)));
        navHistory = new Dictionary<int, HistoryItemViewModel>();
        navBackHistory = new ObservableCollection<HistoryItemViewModel>();
        navForwardHistory = new ObservableCollection<HistoryItemViewModel>();

        var properties = workspace.Navigator.PropertyChangedEvents();
        var propertyHandler = properties.Convert((_, e) => RaisePropertiesChanged(e));
        properties.Add(propertyHandler);
        navigatorPropertyChangedSubscription = new ActionDisposable(() => properties.Remove(propertyHandler));

        var collection = workspace.Navigator.CollectionChangedEvents();
        var collectionHandler = collection.Convert((_, e) => collectionChanged.Trigger(this, e));
        collection.Add(collectionHandler);
        navigatorCollectionChangedSubscription = new ActionDisposable(() => collection.Remove(collectionHandler));
    }

    public void GoBack() => workspace.Navigator.GoBack();

    public void GoForward() => workspace.Navigator.GoForward();

    /// <summary>Shows the current place again, loading it only when it is not shown.</summary>
    public void GoCurrent() => workspace.Navigator.GoToCurrent(ReloadPolicy.Load);

    /// <summary>Shows the current place again, reloading it.</summary>
    public void GoCurrentReload() => workspace.Navigator.GoToCurrent(ReloadPolicy.Reload);

    /// <summary>A recent-history change the workspace reported: the lists follow it.</summary>
    internal void syncRecentFromServer(RecentHistoryChangedMessage message) => RecentHistoryChanged(message);

    sealed class ActionDisposable : System.IDisposable
    {
        readonly System.Action dispose;
        internal ActionDisposable(System.Action dispose) => this.dispose = dispose;
        public void Dispose() => dispose();
    }
}
