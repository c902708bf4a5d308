/*
 * Sequential-layout event record filled by Poll, whose 224-byte text field is read back as a UTF-8
 * string.
 */
using System.Runtime.InteropServices;

namespace Prism.Desktop.Native;

// Mirror of PnEvent
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct NativeEvent
{
    public NativeEventType Type;
    public uint Window;
    public int A;
    public int B;
    public int C;
    public int D;
    public float X;
    public float Y;
    public fixed byte Text[224];

    /// <summary>
    /// Reads Text up to its first zero byte, and a null result becomes an empty string.
    /// </summary>
    public string TextString()
    {
        fixed (byte* p = Text)
            return Marshal.PtrToStringUTF8((nint)p) ?? "";
    }
}
