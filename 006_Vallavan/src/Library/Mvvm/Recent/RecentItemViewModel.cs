// The WPF app's own library: one recently opened workspace as the home page lists it.
// Here beside the app because its path parts and the dialog service are the app's.
using System;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    /// <summary>What a recent item asks of its owner: to open its workspace, or to have VS Code download its symbols again.</summary>
    public interface IRecentItemService
    {
        /// <summary>Opens the workspace; reDownload says whether a service's sources are downloaded again first (null: the owner decides).</summary>
        Task OpenAsync(bool? reDownload);

        Task RedownloadFromVsCodeAsync();
    }

    /// <summary>
    /// A recently opened workspace: its source and folder configuration, when it was opened (the
    /// list is sorted by Time and grouped by TimeSegment), its name and the part of its folder that
    /// tells it apart from the others, and the commands that open it.
    /// </summary>
    public sealed class RecentItemViewModel : ViewModel
    {
        internal readonly IRecentItemService service;
        internal readonly IDialogService dialog;

        public RecentItemViewModel(IRecentItemService service, IDialogService dialog, WorkspaceSourceRef sourceRef, AlFolderConfig config,
            DateTime time, FilePath path, int sortIndex, RecentItemPathParts pathParts, string contextPath)
        {
            this.service = service;
            this.dialog = dialog;
            this.SourceRef = sourceRef;
            this.Config = config;
            this.Time = time;
            this.Path = path;
            this.SortIndex = sortIndex;
            this.PathParts = pathParts;
            this.ContextPath = contextPath;
            this.OpenWorkspaceCommand = new AsyncRelayCommand(() => this.service.OpenAsync(null), () => this.Exists);
            this.OpenRedownloadingCommand = new AsyncRelayCommand(() => this.service.OpenAsync(true), () => this.Exists && this.IsService);
            this.RedownloadFromVsCodeCommand = new AsyncRelayCommand(() => this.service.RedownloadFromVsCodeAsync(), () => this.Exists && this.SourceRef.IsDirectory);
        }

        public WorkspaceSourceRef SourceRef { get; }

        public AlFolderConfig Config { get; }

        /// <summary>When the workspace was last opened.</summary>
        public DateTime Time { get; }

        public FilePath Path { get; }

        public int SortIndex { get; }

        public RecentItemPathParts PathParts { get; }

        /// <summary>The folder above the part shown, when the shown part alone is ambiguous.</summary>
        public string ContextPath { get; }

        public string Name => this.Path.LastNameAsPath.Name;

        /// <summary>The folder as it is shown: the lead, the part that tells it apart, and the rest.</summary>
        public string AbbreviatedPath
        {
            get
            {
                var parts = this.PathParts is null ? "" : string.Concat(this.PathParts.Lead, this.PathParts.Key, this.PathParts.Trail);
                return parts.Length > 0 ? parts : this.Path.Parent.Value;
            }
        }

        public bool IsService => this.SourceRef.IsService;

        /// <summary>The address of the service a service workspace was downloaded from; null for the others.</summary>
        public string ApplicationUrl => this.SourceRef is WorkspaceSourceRef.Service service ? service.serviceInfo.ApplicationUrl.ToString() : null;

        /// <summary>Whether the workspace is still where it was opened from; read anew each time.</summary>
        public bool Exists => File.Exists(this.Path.Value) || Directory.Exists(this.Path.Value);

        /// <summary>The group the item is listed in: Today, Yesterday, This week, This month or Older.</summary>
        public string TimeSegment
        {
            get
            {
                var today = DateTime.Today;
                var day = this.Time.ToLocalTime().Date;
                if (day >= today)
                    return "Today";
                if (day == today.AddDays(-1))
                    return "Yesterday";
                if (day > today.AddDays(-7))
                    return "This week";
                if (day > today.AddMonths(-1))
                    return "This month";
                return "Older";
            }
        }

        public IAsyncRelayCommand OpenWorkspaceCommand { get; }

        /// <summary>Downloads a service workspace's sources again, then opens it.</summary>
        public IAsyncRelayCommand OpenRedownloadingCommand { get; }

        /// <summary>Has VS Code download a folder workspace's symbols again.</summary>
        public IAsyncRelayCommand RedownloadFromVsCodeCommand { get; }

        /// <summary>Tells the view the item's state changed (it was deleted or came back).</summary>
        public void UpdateBindings()
        {
            this.OnPropertiesChanged([nameof(this.Exists), nameof(this.TimeSegment)]);
            this.OpenWorkspaceCommand.NotifyCanExecuteChanged();
            this.OpenRedownloadingCommand.NotifyCanExecuteChanged();
            this.RedownloadFromVsCodeCommand.NotifyCanExecuteChanged();
        }

        public override string ToString() => this.Path.ToString();
    }
}
