/*
 * Keeps a workspace's navigation history as a list with a current index, plus a separate list of
 * recently visited places, and exposes both through INavigator and collection-change
 * notifications. Moving the index starts navigation to the new current entry through F# async
 * StartImmediate. GoBack and GoForward move it only by setting Index. An index of -1 means there
 * is no current entry; it is the start value and what Clear restores. Every index change raises
 * the same group of property notifications, so bindings re-read Current and the CanGo flags.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.History;

namespace Vallavan.Prism
{
    /// <summary>
    /// A workspace's navigation history: the places gone to (back and forward from the current
    /// one, at most maximumHistoryLength) and the recently visited places, newest last.
    /// </summary>
    public sealed partial class Navigator
    {
        public Navigator(IMemorySafeWorkspaceService workspace)
        {
            this.workspace = workspace;
            maximumHistoryLength = 50;
            collectionChanged = new FSharpEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>();
            history = new List<HistoryItem>();
            recentHistory = new List<HistoryItem>();
            counter = 0;
            // With -1, Current is None and CanGoBack, CanGoForward and CanGoCurrent are all false.
            index = -1;
        }

        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add => collectionChanged.Publish.AddHandler(value);
            remove => collectionChanged.Publish.RemoveHandler(value);
        }

        int INavigator.Count => history.Count;

        /// <summary>Setting it to another entry of the history goes there.</summary>
        int INavigator.Index
        {
            get => index;
            set
            {
                // Out-of-range values and the current index are ignored, so setting Index to
                // itself does not navigate again. For example, with 3 entries the values 3 and -1
                // are dropped.
                if (value < 0 || value >= history.Count || value == index)
                {
                    return;
                }

                index = value;
                RaiseIndexChanged();
                // StartImmediate runs the navigation on this thread up to its first await, so the
                // index and its notifications are already updated when navigation begins.
                FSharpAsync.StartImmediate(((INavigator)this).GoToCurrentAsync(LinkNavigationBehaviorOptions.Default), null);
            }
        }

        /// <summary>
        /// GetByIndex gives None for -1, so an empty or cleared history has no Current.
        /// </summary>
        FSharpOption<HistoryItem> INavigator.Current => ((INavigator)this).GetByIndex(index);

        FSharpList<HistoryItem> INavigator.History => ListModule.OfSeq(history);

        FSharpList<HistoryItem> INavigator.Recent => ListModule.OfSeq(recentHistory);

        bool INavigator.CanGoBack => index > 0;

        /// <summary>
        /// With 3 entries and index 2, the test 2 &lt; 2 fails: the last entry has nothing ahead of
        /// it.
        /// </summary>
        bool INavigator.CanGoForward => index >= 0 && index < history.Count - 1;

        bool INavigator.CanGoCurrent => index >= 0 && index < history.Count;

        void INavigator.GoBack()
        {
            // Goes through the Index setter so that the move both notifies and navigates.
            if (((INavigator)this).CanGoBack)
            {
                ((INavigator)this).Index = index - 1;
            }
        }

        void INavigator.GoForward()
        {
            if (((INavigator)this).CanGoForward)
            {
                ((INavigator)this).Index = index + 1;
            }
        }

        void INavigator.GoToCurrent(ReloadPolicy reloadPolicy) =>
            FSharpAsync.StartImmediate(((INavigator)this).GoToCurrentAsync(reloadPolicy), null);

        void INavigator.GoToCurrent(LinkNavigationBehaviorOptions navigationOptions) =>
            FSharpAsync.StartImmediate(((INavigator)this).GoToCurrentAsync(navigationOptions), null);

        void INavigator.GoTo(LinkNavigationOptions navigationOptions) =>
            FSharpAsync.StartImmediate(((INavigator)this).GoToAsync(navigationOptions), null);

        FSharpOption<HistoryItem> INavigator.GetByIndex(int i) =>
            i >= 0 && i < history.Count ? FSharpOption<HistoryItem>.Some(history[i]) : null;

        /// <summary>Forgets the history and the recent places, each removal announced.</summary>
        void INavigator.Clear()
        {
            // Removal messages go out for each entry before the lists are emptied, so receivers
            // still get every item.
            foreach (HistoryItem item in history)
            {
                workspace.Messenger.Send<HistoryChangedMessage>(new HistoryChangedMessage(HistoryChangeKind.Removed, item));
            }

            foreach (HistoryItem item in recentHistory)
            {
                workspace.Messenger.Send<RecentHistoryChangedMessage>(new RecentHistoryChangedMessage(item, HistoryChangeKind.Removed));
            }

            history.Clear();
            recentHistory.Clear();
            index = -1;
            // A single Reset stands for the whole removal instead of one Remove event per item.
            collectionChanged.Trigger(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged("Count");
            OnPropertyChanged("History");
            OnPropertyChanged("Recent");
            RaiseIndexChanged();
        }

        /// <summary>
        /// All five values depend only on index and the history count, so each index change raises
        /// them together.
        /// </summary>
        private void RaiseIndexChanged()
        {
            OnPropertyChanged("Index");
            OnPropertyChanged("Current");
            OnPropertyChanged("CanGoBack");
            OnPropertyChanged("CanGoForward");
            OnPropertyChanged("CanGoCurrent");
        }
    }
}
