namespace Torvalio.GameUtils.Services;

/// <summary>
/// A file bundled into a support bundle: its bytes at the bundle's archive entry name, kept to the
/// first <see cref="MaxBytes"/> of it.
/// </summary>
public sealed record BundleFile(string Source, string EntryName, long MaxBytes = long.MaxValue)
{
    /// <summary>The file's size once bundled, however long it is on disk.</summary>
    public long Size => Math.Min(SupportBundle.SizeOf(Source), MaxBytes);
}

/// <summary>
/// One of the checkable items a support bundle offers: its id, what it's called, a description,
/// and the files it contributes.
/// </summary>
public sealed record BundleItem(string Id, string Name, string Description,
    IReadOnlyList<BundleFile> Files)
{
    /// <summary>What these files will come to in the bundle, once kept each to its cap.</summary>
    public long Size => Files.Sum(f => f.Size);
}
