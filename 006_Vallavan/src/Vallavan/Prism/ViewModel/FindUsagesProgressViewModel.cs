namespace Vallavan.Prism.ViewModel;
using System;

/// <summary>
/// Used by the find _usages command. A job that searches the workspace of every symbol that
/// uses our currently selected symbol.
/// </summary>
[Serializable]
public sealed class FindUsagesProgressViewModel : ProgressDialogViewModel
{
    int usageCount;

    public FindUsagesProgressViewModel(string title, string label, System.Threading.CancellationTokenSource cancellation)
        : base(title, label, cancellation)
    {
    }

    /// <summary>
    /// Write-only. Each assignment goes through Set, so listeners see each new count.
    /// </summary>
    public int UsageCount
    {
        set => this.Set(ref this.usageCount, value);
    }
}
