// The WPF app's own library: a workspace's navigation history (its items, their ids and
// how the history changed) and the view model of a history item. Here beside the app because the
// items hold the language model's links and name the app's object types.
using System;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using ViewModel = Vallavan.Prism.Mvvm.ViewModels.ViewModel;

namespace Vallavan.Prism.Mvvm.ViewModels.History
{
    /// <summary>Identifies a history item: the link it is for and the navigator's count when it was made.</summary>
    [Serializable]
    public sealed record HistoryId(Link For, int Counter);

    /// <summary>One place the user went to: its link, its id and when.</summary>
    [Serializable]
    public sealed class HistoryItem
    {
        public HistoryItem(Link link, int counter)
        {
            this.Link = link;
            this.Counter = counter;
            this.Id = new HistoryId(link, counter);
            this.Time = DateTime.Now;
        }

        public Link Link { get; }

        public int Counter { get; }

        public HistoryId Id { get; }

        public DateTime Time { get; }

        public override string ToString() => this.Link + " #" + this.Counter;
    }

    /// <summary>How the history changed: an item was added or removed (Add and Remove are the same cases).</summary>
    public enum HistoryChangeKind
    {
        Added,
        Removed,
        Add = Added,
        Remove = Removed,
    }

    /// <summary>Tells a history item view model whether it is the navigator's current item.</summary>
    public interface IHistoryService
    {
        bool IsCurrent(HistoryId id);

        /// <summary>Goes back to where the history item was.</summary>
        void GoTo(HistoryItemViewModel item);
    }

    /// <summary>A history item as the history lists show it: its label and group, and whether it is where the user is now.</summary>
    [Serializable]
    public sealed class HistoryItemViewModel : ViewModel
    {
        internal readonly IHistoryService historyService;
        internal string label;
        internal string group;

        public HistoryItemViewModel(IHistoryService historyService, Link link)
        {
            this.historyService = historyService;
            this.Link = link;
        }

        public Link Link { get; }

        public WorkspaceId WorkspaceId { get; set; }

        public HistoryId Id { get; set; }

        public DateTime Timestamp { get; set; }

        public int Counter { get; set; }

        public ObjectType ObjectType { get; set; }

        public string Label
        {
            get => this.label;
            set => this.Set(ref this.label, value);
        }

        /// <summary>The object the item is in, which the lists group by.</summary>
        public string Group
        {
            get => this.group;
            set => this.Set(ref this.group, value);
        }

        public bool IsCurrent => this.Id is not null && this.historyService.IsCurrent(this.Id);

        /// <summary>Goes back to where this item was.</summary>
        public void GoTo() => this.historyService.GoTo(this);

        public override string ToString() => this.label;
    }
}
