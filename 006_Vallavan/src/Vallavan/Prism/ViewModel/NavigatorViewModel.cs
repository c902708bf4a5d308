using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Automation;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.History;

namespace Vallavan.Prism.ViewModel;

public sealed partial class NavigatorViewModel :
    Mvvm.ViewModels.ViewModel,
    IDisposable,
    IEnumerable,
    INotifyCollectionChanged,
    IRecipient<WorkspaceClosingMessage>,
    IRecipient<RecentHistoryChangedMessage>
{
    internal IMemorySafeWorkspaceService workspace;

#if OTHER_VERSION // another declaration of trace; the built one, with its initializer, is in Vm.Navigator.cs
    internal static Basis.Trace<NavigatorViewModel> trace;
#endif
    internal ResourceTracker<NavigatorViewModel> usage;
    internal FSharpEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs> collectionChanged;
    internal ObservableCollection<HistoryItemViewModel> recentHistory;
    internal Dictionary<int, HistoryItemViewModel> navHistory;
    internal ObservableCollection<HistoryItemViewModel> navBackHistory;
    internal ObservableCollection<HistoryItemViewModel> navForwardHistory;
    internal IDisposable? navigatorCollectionChangedSubscription;
    internal IDisposable? navigatorPropertyChangedSubscription;

    /// <summary>
    /// Creates the view-model and subscribes it to the messenger channel of this workspace's id;
    /// callers should use this instead of the constructor so messages arrive.
    /// </summary>
    public static NavigatorViewModel New(IMemorySafeWorkspaceService workspace)
    {
        var viewModel = new NavigatorViewModel(workspace);

        PrismMessenger.Workspace(workspace.Id).Register(viewModel);

        return viewModel;
    }

    public ObservableCollection<HistoryItemViewModel> RecentHistory => this.recentHistory;
    public ObservableCollection<HistoryItemViewModel> NavigationHistoryBack => this.navBackHistory;
    public ObservableCollection<HistoryItemViewModel> NavigationHistoryForward => this.navForwardHistory;

    /// <summary>
    /// Index and Count are read and written straight through to the workspace navigator; nothing is
    /// cached here.
    /// </summary>
    public int Index
    {
        get => this.workspace.Navigator.Index;
        set => this.workspace.Navigator.Index = value;
    }

    public int Count => this.workspace.Navigator.Count;

    public bool HasItems => this.workspace.Navigator.Count != 0;

    /// <summary>
    /// Example: 0 entries gives "History"; 12 gives "History (12)". Invariant culture keeps the
    /// number free of locale grouping.
    /// </summary>
    public string GroupLabel
    {
        get
        {
            var count = this.workspace.Navigator.Count;

            return count switch
            {
                0 => "History",
                _ => $"History ({count.ToString(CultureInfo.InvariantCulture)})",
            };
        }
    }

    public bool CanGoBack => this.workspace.Navigator.CanGoBack;
    public bool CanGoForward => this.workspace.Navigator.CanGoForward;
    public bool CanGoCurrent => this.workspace.Navigator.CanGoCurrent;

    public IRelayCommand<object?> GoBackCommand =>
        Command.Sync<object?>(
            FuncConvert.FromAction<object?>(_ => this.GoBack()),
            FSharpOption<FSharpFunc<object?, bool>>.Some(FuncConvert.FromFunc<object?, bool>(_ => this.CanGoBack)));

    public IRelayCommand<object?> GoForwardCommand =>
        Command.Sync<object?>(
            FuncConvert.FromAction<object?>(_ => this.GoForward()),
            FSharpOption<FSharpFunc<object?, bool>>.Some(FuncConvert.FromFunc<object?, bool>(_ => this.CanGoForward)));

    public IRelayCommand<object?> GoCurrentCommand =>
        Command.Sync<object?>(
            FuncConvert.FromAction<object?>(_ => this.GoCurrent()),
            FSharpOption<FSharpFunc<object?, bool>>.Some(FuncConvert.FromFunc<object?, bool>(_ => this.CanGoCurrent)));

    public IRelayCommand<object?> GoCurrentReloadCommand =>
        Command.Sync<object?>(
            FuncConvert.FromAction<object?>(_ => this.GoCurrentReload()),
            FSharpOption<FSharpFunc<object?, bool>>.Some(FuncConvert.FromFunc<object?, bool>(_ => this.CanGoCurrent)));

    /// <summary>
    /// Messages can arrive on any thread, while the bound collections have to be changed on the UI
    /// thread.
    /// </summary>
    void IRecipient<RecentHistoryChangedMessage>.Receive(RecentHistoryChangedMessage message) =>
        UIThread.Safe<Unit>(FuncConvert.FromAction(() => this.syncRecentFromServer(message)), null);

    /// <summary>
    /// Unregisters only this message type, so the view-model stops listening once the workspace
    /// starts closing; Dispose removes every registration.
    /// </summary>
    void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage _) =>
        PrismMessenger.Workspace(this.workspace.Id).Unregister(this);

    event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
    {
        add => this.collectionChanged.Publish.AddHandler(value);
        remove => this.collectionChanged.Publish.RemoveHandler(value);
    }

    /// <summary>
    /// Enumerates back entries first, then forward entries. The spread copies the forward list
    /// first, so enumeration runs over that snapshot.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() => this.navBackHistory.Concat([.. this.navForwardHistory]).GetEnumerator();

    /// <summary>
    /// The cleanup runs inside the resource tracker's DisposeSync and undoes the messenger
    /// registration made in New.
    /// </summary>
    void IDisposable.Dispose() =>
        this.usage.DisposeSync(
            FuncConvert.FromAction(() =>
            {
                PrismMessenger.Workspace(this.workspace.Id).UnregisterAll(this);
                this.navigatorCollectionChangedSubscription?.Dispose();
                this.navigatorPropertyChangedSubscription?.Dispose();
            }));
}
