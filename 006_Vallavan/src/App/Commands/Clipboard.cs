// The WPF app's missing namespace Vallavan.Prism.Commands: the clipboard copy the search windows'
// copy commands call (FreeTextSearchViewModel), written from that caller.
using Microsoft.FSharp.Core;

namespace Vallavan.Prism.Commands
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Clipboard
    {
        /// <summary>Puts the text on the clipboard, on the UI thread as WPF's clipboard requires.</summary>
        public static void copy(string text) =>
            UIThread.Safe<Unit>(FuncConvert.FromAction(() => System.Windows.Clipboard.SetText(text ?? "")), null);
    }
}
