/*
 * Declares option sets for handling name conflicts and for choosing which archive format to
 * create.
 */
namespace Prism.Core;

public enum ConflictPolicy { KeepBoth, Skip, Replace }
public enum CreateFormat { Zip, SevenZip, Tar, TarGZip, ZipStore, ZipBZip2, ZipLzma, ZipPpmd, ZipZstd, SevenZipLzma, TarBZip2, TarLZip, GZip, TarZstd, BZip2, LZip, Zstd }
