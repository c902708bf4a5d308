namespace Vallavan.Prism.ViewModel;

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Workspace;

// A package row of the package cache: made for each package the agent lists (reconcilePackages), its
// size computed by the package cache's closure, and its delete: asked for, then held back for a few
// seconds with an undo in the notices before the wipe starts.
public sealed partial class PackageCacheModuleAgentViewModel
{
    /// <summary>How long a confirmed delete waits for an undo before the wipe starts.</summary>
    internal static readonly TimeSpan undoWindow = TimeSpan.FromSeconds(5);

    /// <summary>The number of the latest confirmed delete (an undo or a newer delete makes older ones stale).</summary>
    internal int deleteUndoToken;

    public PackageCacheModuleAgentViewModel(PackageCacheAgentViewModel cache, IPackageCacheModuleAgent agent)
    {
        this.cache = cache;
        this.agent = agent;
        this.cts = new CancellationTokenSource();
        this.cachedSize = DataLengthViewModel.OfZero;
        this.deleteState = PackageDeleteState.Idle;
        this.deleteDetail = "";
        this.sizeTaskCache = new LazyCache<Task>(() => new global::Prism.Core.PackageCache.ComputeSize { @this = this }.Invoke(null));
    }

    public PackageDeleteState DeleteState
    {
        get => this.deleteState;
        set => this.SetDeleteState(value, null);
    }

    /// <summary>Asks the user (on the UI thread) whether the package is to be deleted.</summary>
    internal bool promptConfirmDelete() =>
        UIThread.Safe(FuncConvert.FromFunc<Unit, bool>(_ =>
            this.cache.dialogService.ConfirmDialog("Delete package", $"Delete {this.DisplayName} from the package cache?")), null);

    /// <summary>
    /// Shows a notice with an Undo button for the delete numbered <paramref name="token"/>; when no
    /// undo came within the undo window (and no newer delete was confirmed), the wipe starts. False
    /// when there are no notices to show it in (the caller then wipes at once).
    /// </summary>
    internal bool surfaceUndoableDelete(int token, FSharpAsync<Unit> wipe)
    {
        if (this.cache.notifications == null)
            return false;
        UIThread.Safe(() =>
        {
            var undo = new Button { Content = "Undo" };
            NotificationViewModel notice = null;
            undo.Click += (_, _) =>
            {
                if (Interlocked.CompareExchange(ref this.deleteUndoToken, token + 1, token) == token)
                    this.SetDeleteState(PackageDeleteState.Idle, null);
                notice?.Close();
            };
            notice = NotificationViewModelMapExtensions.InformationalTrace(this.cache.notifications, $"Deleting {this.DisplayName}", null, FSharpOption<System.Windows.UIElement>.Some(undo), FSharpOption<bool>.Some(false), FSharpOption<TimeSpan>.Some(undoWindow), FSharpOption<bool>.Some(false), null);
        }, null);
        Task.Delay(undoWindow).ContinueWith(_ =>
        {
            if (Volatile.Read(ref this.deleteUndoToken) == token)
                FSharpAsync.Start(wipe, null);
        }, TaskScheduler.Default);
        return true;
    }
}
