using Prism.Host.Shaders;
using SharpCompress.Compressors.LZMA;

namespace Prism.Host.Tests;

public class LzmaTests
{
    static (byte[] Properties, byte[] Packed, byte[] Plain) Pack()
    {
        // Text with repeats, so the stream holds matches and rep matches as well as literals.
        var text = string.Concat(Enumerable.Range(0, 400).Select(i => $"shader {i % 7} uniform vec4 c{i % 13};\n"));
        var plain = System.Text.Encoding.UTF8.GetBytes(text);
        using var packed = new MemoryStream();
        byte[] properties;
        using (var encoder = LzmaStream.Create(new LzmaEncoderProperties(), false, packed))
        {
            encoder.Write(plain, 0, plain.Length);
            properties = encoder.Properties;
        }
        return (properties, packed.ToArray(), plain);
    }

    [Fact]
    public void DecodesAStreamPackedByAnLzmaEncoder()
    {
        var (properties, packed, plain) = Pack();
        Assert.True(packed.Length < plain.Length / 4);
        Assert.Equal(plain, Lzma.Decode(properties, packed, plain.Length));
    }

    [Fact]
    public void TruncatedOrCorruptStreamsGiveNull()
    {
        var (properties, packed, plain) = Pack();
        Assert.Null(Lzma.Decode(properties, packed.AsSpan(0, packed.Length / 2), plain.Length));
        // A size larger than the stream holds runs the input out too.
        Assert.Null(Lzma.Decode(properties, packed, plain.Length + 100));
        // A properties byte past 9 * 5 * 5 is no LZMA stream.
        Assert.Null(Lzma.Decode([225, 0, 0, 1, 0], packed, plain.Length));
    }
}
