/*
 * Walks a byte span front to back, with every read advancing one shared cursor. Fixed-size numbers
 * use BitConverter's machine byte order, and Bytes and Str read a 32-bit length prefix followed by
 * that many bytes.
 */
namespace Prism.Host;

/// <summary>Reads command bytes.</summary>
ref struct CommandReader(ReadOnlySpan<byte> buffer)
{
    readonly ReadOnlySpan<byte> _buffer = buffer;
    int _pos = 0;

    public readonly bool End => _pos >= _buffer.Length;

    public byte U8() => _buffer[_pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(_buffer.Slice(_pos, 2)); _pos += 2; return v; }
    public uint U32() { var v = BitConverter.ToUInt32(_buffer.Slice(_pos, 4)); _pos += 4; return v; }
    public int I32() => (int)U32();
    public float F32() { var v = BitConverter.ToSingle(_buffer.Slice(_pos, 4)); _pos += 4; return v; }

    public ReadOnlySpan<byte> Bytes()
    {
        // A prefix above int.MaxValue casts to a negative length, so Slice throws instead of
        // reading.
        int n = (int)U32();
        var b = _buffer.Slice(_pos, n);
        _pos += n;
        return b;
    }

    public string Str()
    {
        int n = (int)U32();
        string s = System.Text.Encoding.UTF8.GetString(_buffer.Slice(_pos, n));
        _pos += n;
        return s;
    }
}
