/*
 * Detects single-stream compressed files and presents each one as an archive holding one entry.
 * Detect reads at most six leading bytes and compares them with a fixed signature for each
 * supported method; a file shorter than a signature cannot match it. IsStandalone decompresses the
 * start of the file to tell a compressed plain file apart from a compressed TAR. Entry describes
 * the file's decompressed content as a SharpCompress entry with no known size.
 */
using System.Buffers.Binary;
using System.Text;
using SharpCompress.Common;
using SharpCompress.Providers;

namespace Prism.Core;

static class CompressedStreamFormats
{
    public static CompressionType?Detect(string path)
    {
        using var input=File.OpenRead(path);Span<byte>first=stackalloc byte[6];int count=input.ReadAtLeast(first,first.Length,false);first=first[..count];
        if(first.StartsWith(new byte[]{0x1f,0x8b}))return CompressionType.GZip;
        if(first.StartsWith("BZh"u8))return CompressionType.BZip2;
        if(first.StartsWith("LZIP"u8))return CompressionType.LZip;
        if(first.StartsWith(new byte[]{0xfd,0x37,0x7a,0x58,0x5a,0}))return CompressionType.Xz;
        if(first.StartsWith(new byte[]{0x28,0xb5,0x2f,0xfd}))return CompressionType.ZStandard;
        if(first.StartsWith(new byte[]{0x1f,0x9d}))return CompressionType.Lzw;
        return null;
    }

    /// <summary>
    /// The result is true when the first decompressed 512-byte block fails the TAR header checksum
    /// rule. That rule sums all 512 bytes, counting the eight checksum bytes at offset 148 as
    /// spaces, and compares the sum with the octal number stored in that field. Less than one full
    /// block, or a field that is empty or not octal, also returns true.
    /// </summary>
    public static bool IsStandalone(string path,CompressionType method,CancellationToken cancellation)
    {
        using var input=File.OpenRead(path);using var limited=new ArchiveService.CancellableReadStream(input,cancellation,true);
        // The decompressor is not disposed: SharpCompress's GZip stream checks the CRC trailer when it
        // is disposed and throws after a partial read. Closing input releases the file.
        var decompressed=CompressionProviderRegistry.Default.CreateDecompressStream(method,limited);Span<byte>header=stackalloc byte[512];
        if(decompressed.ReadAtLeast(header,header.Length,false)<header.Length)return true;
        var expectedText=Encoding.ASCII.GetString(header.Slice(148,8)).Trim('\0',' ');
        if(expectedText.Length==0||expectedText.Any(x=>x<'0'||x>'7'))return true;
        long expected=Convert.ToInt32(expectedText,8);long sum=0;
        // For example, a block whose only non-zero bytes are the checksum field sums to 8 × 32 =
        // 256, so it passes only if that field reads "400" in octal.
        for(int i=0;i<header.Length;i++)sum+=i>=148&&i<156?' ':header[i];
        return sum!=expected;
    }

    public sealed class Entry(string path,CompressionType method):SharpCompress.Common.IEntry
    {
        public CompressionType CompressionType=>method;
        /// <summary>
        /// Only the last extension is dropped, so "notes.txt.gz" gives the entry name "notes.txt".
        /// </summary>
        public string Key=>Path.GetFileNameWithoutExtension(path);
        /// <summary>
        /// The decompressed length is not known without reading the whole stream, so -1 is
        /// reported.
        /// </summary>
        public long Size=>-1;
        public long CompressedSize=>new FileInfo(path).Length;
        public long Crc=>0;public bool IsDirectory=>false;public bool IsEncrypted=>false;
        public bool IsSplitAfter=>false;public bool IsSolid=>false;
        public string LinkTarget=>null!;
        public int VolumeIndexFirst=>0;public int VolumeIndexLast=>0;
        public DateTime?ArchivedTime=>null;public DateTime?CreatedTime=>null;
        public DateTime?LastAccessedTime=>null;public DateTime?LastModifiedTime=>File.GetLastWriteTime(path);
        public int?Attrib=>0;
        public SharpCompress.Common.Options.IReaderOptions Options=>new SharpCompress.Readers.ReaderOptions();
    }
}
