namespace Vallavan.Prism.ViewModel;

using System;
using System.Diagnostics;

// The memory the process holds, as the main window's resource metrics commands show and save it.
public sealed partial class MainWindowViewModel
{
    /// <summary>The process's physical memory (working set) and the managed heap, in megabytes.</summary>
    internal string UsagePhysical
    {
        get
        {
            using var process = Process.GetCurrentProcess();
            const double megabyte = 1024.0 * 1024.0;
            return $"{process.WorkingSet64 / megabyte:F1} MB physical (working set), {GC.GetTotalMemory(false) / megabyte:F1} MB managed heap";
        }
    }
}

// The shell's short-lived tips (IAppShell.ShowTooltip): a notice that closes by itself; a newer
// tip of the same kind replaces the one shown.
public sealed partial class MainWindowViewModel
{
    void IAppShell.ShowTooltip(Vallavan.Prism.Mvvm.ViewModels.Tooltip.Tooltip kind, string expression, string message)
    {
        this.context.Notifications.CloseWithTag(kind);
        Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationPublishExtensions.Publish(
            this.context.Notifications,
            expression,
            string.IsNullOrEmpty(message) ? null : Microsoft.FSharp.Core.FSharpOption<string>.Some(message),
            null,
            Microsoft.FSharp.Core.FSharpOption<bool>.Some(true),
            Microsoft.FSharp.Core.FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(5)),
            Microsoft.FSharp.Core.FSharpOption<bool>.Some(false),
            Microsoft.FSharp.Core.FSharpOption<object>.Some(kind));
    }
}
