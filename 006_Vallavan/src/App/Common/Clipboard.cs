// The WPF app's missing namespace Vallavan.Prism.Common.Extensions: the clipboard copy a code fragment
// window's rows call (CodeFragmentViewModel.CopyToClipboardCommand), written from that caller.
using Microsoft.FSharp.Core;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Common.Extensions
{
    public static class Clipboard
    {
        /// <summary>Puts the text on the clipboard (on the UI thread) and tells the workspace's notices it was copied.</summary>
        public static void SetText(string text, IMemorySafeWorkspaceService workspace)
        {
            Vallavan.Prism.Commands.Clipboard.copy(text);
            if (workspace?.Notifications != null)
            {
                UIThread.Safe<Unit>(FuncConvert.FromAction(() => { NotificationViewModelMapExtensions.CopiedToClipboard(workspace.Notifications, null, null); }), null);
            }
        }
    }
}
