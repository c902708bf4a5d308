/*
 * Totals from one folder or archive size count, with a summary line that flags partial results.
 */
namespace Prism.Core;

public sealed record FolderSizeResult(long Bytes, long Files, long Folders, long Skipped, TimeSpan Elapsed)
{
    public long DirectoryReads { get; init; }
    /// <summary>
    /// Any skipped item means the byte total is only a lower bound.
    /// </summary>
    public bool IsPartial => Skipped > 0;
    public string Summary => (IsPartial ? "At least " : "") + FileItem.FormatSize(Bytes) + $" · {Files:N0} files" + (Skipped > 0 ? $" · {Skipped:N0} unavailable or linked items skipped" : "");
}
