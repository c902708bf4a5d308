/*
 * Immutable description of one entry listed inside an archive.
 */
namespace Prism.Core;

public sealed record ArchiveEntryInfo(string Key, bool IsDirectory, long Size, DateTime? Modified, bool Encrypted);
