/*
 * Connects a view model to a navigation history. The static Navigator helpers give out add and
 * remove delegates for an INavigator's collection-change and property-change events. They also
 * give a converter that wraps a plain two-argument callback as the matching handler type. The
 * NavigatorViewModel part re-raises navigator property changes as its own notifications. It keeps
 * a newest-first recent list and back/forward lists in step with history messages, and it takes
 * command availability from workspace.Navigator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.History;
using HistoryItemView = Vallavan.Prism.Mvvm.ViewModels.History.HistoryItemViewModel;

namespace Vallavan.Prism.ViewModel;

internal static class Navigator
{
    /// <summary>
    /// Each delegate casts the target to INotifyCollectionChanged only when it is invoked, so the
    /// target must implement that interface or the call throws InvalidCastException. Convert only
    /// adapts a callback into the handler type that Add and Remove take.
    /// </summary>
    internal static (
        Action<NotifyCollectionChangedEventHandler> Add,
        Action<NotifyCollectionChangedEventHandler> Remove,
        Func<Action<object, NotifyCollectionChangedEventArgs>, NotifyCollectionChangedEventHandler> Convert)
        CollectionChangedEvents(this INavigator eventTarget) =>
        (
            eventDelegate => ((INotifyCollectionChanged)eventTarget).CollectionChanged += eventDelegate,
            eventDelegate => ((INotifyCollectionChanged)eventTarget).CollectionChanged -= eventDelegate,
            callback => new NotifyCollectionChangedEventHandler((sender, e) => callback(sender, e))
        );

    /// <summary>
    /// Same shape as CollectionChangedEvents, but for INotifyPropertyChanged.
    /// </summary>
    internal static (
        Action<PropertyChangedEventHandler> Add,
        Action<PropertyChangedEventHandler> Remove,
        Func<Action<object, PropertyChangedEventArgs>, PropertyChangedEventHandler> Convert)
        PropertyChangedEvents(this INavigator eventTarget) =>
        (
            eventDelegate => ((INotifyPropertyChanged)eventTarget).PropertyChanged += eventDelegate,
            eventDelegate => ((INotifyPropertyChanged)eventTarget).PropertyChanged -= eventDelegate,
            callback => new PropertyChangedEventHandler((sender, e) => callback(sender, e))
        );
}

partial class NavigatorViewModel
{
    private static readonly Trace<NavigatorViewModel> trace =
        new Trace<NavigatorViewModel>(PrismActivitySources.activitySource);

    /// <summary>
    /// Turns a navigator property name into this view model's notifications and adds the properties
    /// derived from it. For example, a Count change also refreshes HasItems and GroupLabel. Names
    /// not listed here are ignored.
    /// </summary>
    private void RaisePropertiesChanged(PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Index":
                OnPropertyChanged("Index");
                break;
            case "Count":
                OnPropertyChanged("Count");
                OnPropertyChanged("HasItems");
                OnPropertyChanged("GroupLabel");
                break;
            // Each flag is raised together with its command property, so bindings that read the
            // command refresh along with the flag.
            case "CanGoBack":
                OnPropertyChanged("CanGoBack");
                OnPropertyChanged("GoBackCommand");
                break;
            case "CanGoForward":
                OnPropertyChanged("CanGoForward");
                OnPropertyChanged("GoForwardCommand");
                break;
            case "CanGoCurrent":
                OnPropertyChanged("CanGoCurrent");
                OnPropertyChanged("GoCurrentCommand");
                OnPropertyChanged("GoCurrentReloadCommand");
                break;
        }
    }

    private void RecentHistoryChanged(RecentHistoryChangedMessage message)
    {
        switch (message.Kind)
        {
            case HistoryChangeKind.Add:
            {
                var item = message.Item;

                // Removing the head and inserting it again leaves it at index 0, so the order does
                // not change before the new item goes in front. The recent list stays newest
                // first.
                if (recentHistory.Count > 0)
                {
                    var head = recentHistory[0];
                    recentHistory.Remove(head);
                    recentHistory.Insert(0, head);
                }

                recentHistory.Insert(0, HistoryItemViewModelModule.create(workspace, item));

                var current = workspace.Navigator.Current;

                if (current != null)
                {
                    var currentItem = current.Value;

                    // Back and forward lists are rebuilt from the whole history on every add
                    // rather than patched.
                    navBackHistory.Clear();
                    navForwardHistory.Clear();

                    var recentIndex = new List<int>();
                    var history = new List<int>();

                    // Worked example: with counters 1 to 5 and current 3, recentIndex becomes [2,
                    // 1]. So back lists 2 then 1, nearest first; forward lists 4 then 5; and 3
                    // itself goes in neither list.
                    foreach (var entry in workspace.Navigator.History)
                    {
                        history.Add(entry.Counter);

                        // View models are cached by counter, so an entry keeps the same instance
                        // across rebuilds.
                        if (!navHistory.ContainsKey(entry.Counter))
                        {
                            var vm = HistoryItemViewModelModule.create(workspace, entry);

                            navHistory.Add(entry.Counter, vm);
                        }

                        if (entry.Counter < currentItem.Counter)
                        {
                            recentIndex.Insert(0, entry.Counter);
                        }
                        else if (entry.Counter > currentItem.Counter)
                        {
                            navForwardHistory.Add(navHistory[entry.Counter]);
                        }
                    }

                    foreach (var c in recentIndex)
                    {
                        navBackHistory.Add(navHistory[c]);
                    }

                    foreach (var stale in navHistory.Where(pair => !history.Contains(pair.Key)))
                    {
                        navHistory.Remove(stale.Key);
                    }
                }

                break;
            }
            case HistoryChangeKind.Remove:
            {
                var removed = message.Item;

                // Static Equals tolerates null Ids. Only the first match is removed, and no match
                // leaves the list unchanged.
                var recent = recentHistory.FirstOrDefault(r => Equals(r.Id, removed.Id));

                if (recent != null)
                {
                    recentHistory.Remove(recent);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Availability comes straight from workspace.Navigator. The reload command uses the same
    /// CanGoCurrent test as GoCurrent.
    /// </summary>
    private bool CanExecuteGoBack(object parameter) =>
        workspace.Navigator.CanGoBack;

    private bool CanExecuteGoForward(object parameter) =>
        workspace.Navigator.CanGoForward;

    private bool CanExecuteGoCurrent(object parameter) =>
        workspace.Navigator.CanGoCurrent;

    private bool CanExecuteGoCurrentReload(object parameter) =>
        workspace.Navigator.CanGoCurrent;

    /// <summary>
    /// Lazily builds a new view model for each history entry on every enumeration, without using
    /// the navHistory cache.
    /// </summary>
    private IEnumerable<HistoryItemView> NavCurrent
    {
        get
        {
            foreach (var item in workspace.Navigator.History)
            {
                yield return HistoryItemViewModelModule.create(workspace, item);
            }
        }
    }
}
