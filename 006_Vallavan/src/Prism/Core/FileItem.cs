/*
 * Row model for one file, folder or archive entry in a listing, exposing display text, icons and
 * sort keys derived from its constructor values. Folder sizes arrive later through SetFolderSize,
 * which raises change notifications so bound views refresh the size text and sort order.
 */
using System.ComponentModel;
namespace Prism.Core;

public sealed class FileItem(string Name, string Path, bool IsDirectory, long Size, DateTime? Modified, bool IsArchiveEntry = false, bool Encrypted = false) : INotifyPropertyChanged
{
    public string Name { get; } = Name; public string Path { get; } = Path; public bool IsDirectory { get; } = IsDirectory;
    public long Size { get; } = Size; public DateTime? Modified { get; } = Modified; public bool IsArchiveEntry { get; } = IsArchiveEntry; public bool Encrypted { get; } = Encrypted;
    public FolderSizeSnapshot? FolderSize { get; private set; }
    /// <summary>
    /// Directories without a size snapshot sort as -1, below any real size, including empty files.
    /// </summary>
    public long SortSize => IsDirectory ? FolderSize?.Result.Bytes ?? -1 : Size;
    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// Files never take a folder size, and passing the current snapshot again raises no events.
    /// </summary>
    public void SetFolderSize(FolderSizeSnapshot value) { if (!IsDirectory || FolderSize == value) return; FolderSize = value; PropertyChanged?.Invoke(this, new(nameof(SizeText))); PropertyChanged?.Invoke(this, new(nameof(SortSize))); }
    public string Extension => System.IO.Path.GetExtension(Name).ToLowerInvariant();
    public bool IsArchive => !IsDirectory && ArchiveService.IsSupported(Name);
    /// <summary>
    /// For example, "report.txt" gives "TXT file", and a name with no extension gives "File".
    /// </summary>
    public string Kind => IsDirectory ? "Folder" : IsArchive ? "Archive" : Extension.Length > 1 ? Extension[1..].ToUpperInvariant() + " file" : "File";
    /// <summary>
    /// Folder sizes get "~ " when stale and not live, or "≥ " when some items were skipped; "—"
    /// means not yet measured, and a negative file size shows "Unknown".
    /// </summary>
    public string SizeText => IsDirectory ? FolderSize is { } size ? ((size.IsStale && !size.IsLive ? "~ " : size.Result.IsPartial ? "≥ " : "") + FormatSize(size.Result.Bytes)) : "—" : Size >= 0 ? FormatSize(Size) : "Unknown";
    public string ModifiedText => Modified?.ToString("dd MMM yyyy  HH:mm") ?? "—";
    public string Glyph => IsDirectory ? "\uE8B7" : IsArchive ? "\uF012" : PreviewContent.Images.Contains(Extension) ? "\uEB9F" : PreviewContent.Media.Contains(Extension) ? "\uE714" : Extension == ".pdf" ? "\uEA90" : Extension is ".cs" or ".js" or ".json" or ".xml" or ".html" or ".java" ? "\uE943" : "\uE8A5";
    public string Badge => IsDirectory ? "FOLDER" : Extension.TrimStart('.').ToUpperInvariant();

    public static string FormatSize(long size)
    {
        string[] units = ["B", "KB", "MB", "GB", "TB"]; double value = size; int i = 0;
        // Divides by 1024 until below 1024 or at TB, so 1536 gives "1.5 KB" and sizes beyond TB
        // stay in TB.
        while (value >= 1024 && i < units.Length - 1) { value /= 1024; i++; }
        return $"{value:0.##} {units[i]}";
    }
}
