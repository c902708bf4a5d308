/*
 * Maps each archive format the user can pick to its label, file extension and description, and
 * builds a SharpCompress writer that produces that format on a caller-supplied output stream.
 * Writer first validates the format against the choice table, then sends raw single-file formats
 * to a private one-entry writer, Zstandard TAR to a TAR writer over a Zstandard stream, and the
 * rest to WriterFactory with the matching archive type and compression method. The raw writer and
 * its wrapper stream are built so that disposing them leaves the caller's output stream open.
 */
using System;
using System.IO;
using System.Linq;
using SharpCompress.Common;
using SharpCompress.Writers;
using SharpCompress.Writers.Tar;
using SharpCompress.Writers.SevenZip;
using SharpCompress.Compressors.ZStandard;

namespace Prism.Core;

public static class ArchiveFormats
{
    /// <summary>
    /// Single-file formats carry a trailing true argument; their descriptions point users to TAR
    /// variants for folders. Three ZIP entries share ".zip", so the extension alone does not
    /// identify a format.
    /// </summary>
    public static readonly CompressionChoice[] Choices = [
    new(CreateFormat.Zip, "ZIP · Deflate", ".zip", "Widely compatible; a good default."),
    new(CreateFormat.SevenZip, "7z · LZMA2", ".7z", "Strong compression; requires an archive app. Non-solid output."),
    new(CreateFormat.Tar, "TAR · no compression", ".tar", "Bundles files without reducing their size."),
    new(CreateFormat.TarGZip, "TAR.GZ · GZip", ".tar.gz", "Common on Linux and servers."),
    new(CreateFormat.ZipStore, "ZIP · no compression", ".zip", "Fast packaging; useful for already-compressed files."),
    new(CreateFormat.ZipBZip2, "ZIP · BZip2", ".zip", "Alternative compression; recipient needs a compatible archive app."),
    new(CreateFormat.ZipLzma, "ZIP · LZMA", ".zip", "Strong compression; not supported by every ZIP reader."),
    new(CreateFormat.ZipPpmd, "ZIP · PPMd", ".zip", "Often useful for text; slower and less widely compatible."),
    new(CreateFormat.ZipZstd, "ZIP · Zstandard", ".zip", "Modern compression; recipient needs a recent compatible archive app."),
    new(CreateFormat.SevenZipLzma, "7z · LZMA", ".7z", "Alternative 7z method; non-solid output."),
    new(CreateFormat.TarBZip2, "TAR.BZ2 · BZip2", ".tar.bz2", "Compressed TAR; common on Unix systems."),
    new(CreateFormat.TarLZip, "TAR.LZ · LZip", ".tar.lz", "LZMA-compressed TAR; needs a compatible reader."),
    new(CreateFormat.GZip, "GZip · single file", ".gz", "Compresses one file; choose TAR.GZ for folders or multiple files.", true),
    new(CreateFormat.TarZstd, "TAR.ZST · Zstandard", ".tar.zst", "Modern compressed TAR; needs a compatible archive app."),
    new(CreateFormat.BZip2, "BZip2 · single file", ".bz2", "One file, without its original name or timestamp.", true),
    new(CreateFormat.LZip, "LZip · single file", ".lz", "One file using LZMA; no original name or timestamp.", true),
    new(CreateFormat.Zstd, "Zstandard · single file", ".zst", "Fast modern compression for one file; no original name or timestamp.", true)];

    /// <summary>
    /// Linear search over Choices; any format value missing from the table throws instead of
    /// returning null.
    /// </summary>
    public static CompressionChoice Choice(CreateFormat format) =>
        Choices.FirstOrDefault(x => x.Format == format) ?? throw new ArgumentOutOfRangeException(nameof(format));

    public static IWriter Writer(Stream output, CreateFormat format)
    {
        // Result is discarded: the call only rejects unknown formats before any writer touches the
        // output.
        Choice(format);
        if (format is CreateFormat.BZip2 or CreateFormat.LZip or CreateFormat.Zstd)
        {
            var rawMethod = format is CreateFormat.BZip2 ? CompressionType.BZip2 :
                format is CreateFormat.LZip ? CompressionType.LZip : CompressionType.ZStandard;
            // Entry names and times passed to this writer are dropped, which matches the "no
            // original name or timestamp" descriptions.
            return new RawWriter(output, rawMethod);
        }
        // The Zstandard stream (level 3) leaves the output open, while the TAR writer owns and
        // disposes the Zstandard stream, so disposing the writer closes the compression stream but
        // not the caller's output.
        if (format == CreateFormat.TarZstd)
            return new TarWriter(new CompressionStream(output, 3, leaveOpen:true),
                new TarWriterOptions(CompressionType.None) { LeaveStreamOpen = false });
        if (format is CreateFormat.SevenZip or CreateFormat.SevenZipLzma)
            return WriterFactory.OpenWriter(output, ArchiveType.SevenZip, new SevenZipWriterOptions(format == CreateFormat.SevenZip ? CompressionType.LZMA2 : CompressionType.LZMA));
        if (format == CreateFormat.GZip)
            return WriterFactory.OpenWriter(output, ArchiveType.GZip, new WriterOptions(CompressionType.GZip));
        if (format is CreateFormat.Tar or CreateFormat.TarGZip or CreateFormat.TarBZip2 or CreateFormat.TarLZip)
            return WriterFactory.OpenWriter(output, ArchiveType.Tar,
                new WriterOptions(format == CreateFormat.TarGZip ? CompressionType.GZip :
                format == CreateFormat.TarBZip2 ? CompressionType.BZip2 :
                format == CreateFormat.TarLZip ? CompressionType.LZip : CompressionType.None));
        // Any remaining format falls through to Deflate, which is how CreateFormat.Zip is handled.
        var method = format == CreateFormat.ZipStore ? CompressionType.None :
            format == CreateFormat.ZipBZip2 ? CompressionType.BZip2 :
            format == CreateFormat.ZipLzma ? CompressionType.LZMA :
            format == CreateFormat.ZipPpmd ? CompressionType.PPMd :
            format == CreateFormat.ZipZstd ? CompressionType.ZStandard : CompressionType.Deflate;
        // Zip64 is always enabled, so large entries or archives are not capped by classic ZIP size
        // limits.
        return WriterFactory.OpenWriter(output, ArchiveType.Zip,
            new SharpCompress.Writers.Zip.ZipWriterOptions(method) { UseZip64 = true });
    }

    /// <summary>
    /// Writes exactly one entry's bytes straight into a compressor, with no container, header name
    /// or timestamp.
    /// </summary>
    private sealed class RawWriter(Stream output, CompressionType method) : IWriter
    {
        /// <summary>
        /// The compressor sees only the wrapper, so disposing it does not dispose the caller's
        /// output. Compression level is fixed at 3.
        /// </summary>
        private readonly Stream compressor = SharpCompress.Providers.CompressionProviderRegistry.Default
            .CreateCompressStream(method, new NonClosingOutput(output), 3);
        /// <summary>
        /// Set on the first Write; any later Write throws IOException before copying.
        /// </summary>
        private bool written;
        public ArchiveType Type => throw new NotSupportedException("A raw compressed stream has no archive container.");
        public void Write(string filename, Stream source, DateTime? modificationTime)
        { if (written) throw new IOException("This format accepts one file."); written = true; source.CopyTo(compressor, 131072); }
        public void WriteDirectory(string name, DateTime? time) => throw new IOException("This format cannot contain folders.");
        public void Dispose() => compressor.Dispose();
    }

    /// <summary>
    /// Forwards writes, seeks and flushes to the inner stream but does not override Dispose, so
    /// disposing this wrapper leaves the inner stream open.
    /// </summary>
    private sealed class NonClosingOutput(Stream inner) : Stream
    {
        private readonly Stream innerStream = inner;
        /// <summary>
        /// Reporting CanRead as false matches Read, which always throws.
        /// </summary>
        public override bool CanRead => false;
        public override bool CanWrite => innerStream.CanWrite;
        public override bool CanSeek { get => innerStream.CanSeek; }
        public override long Length => innerStream.Length;
        public override long Position { get => innerStream.Position; set => innerStream.Position = value; }
        public override void Flush() => innerStream.Flush();
        public override void Write(byte[] buffer, int offset, int count) => innerStream.Write(buffer, offset, count);
        public override void Write(ReadOnlySpan<byte> buffer) => innerStream.Write(buffer);
        public override long Seek(long offset, SeekOrigin origin) => innerStream.Seek(offset, origin);
        public override void SetLength(long length) => innerStream.SetLength(length);
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
