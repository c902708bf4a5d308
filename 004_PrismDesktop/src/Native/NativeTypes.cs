using System.Runtime.InteropServices;

namespace Prism.Desktop.Native;

/// <summary>What a <see cref="NativeEvent"/> reports; its fields by kind:
/// MouseMove, MouseDelta and Wheel: X, Y. MouseButton: A the button (1 left, 2 middle, 3 right, 4 back,
/// 5 forward), B non-zero for a press, X, Y. Key: A the scancode, B non-zero for a press, C non-zero for
/// a repeat, D the layout's keycode. Text: Text. Editing: Text, A the caret in scalars (-1 at the end).
/// Dialog: A the request. Drop: A 1 begin, 2 a path, 3 text, 4 complete (X, Y); C non-zero continues
/// the previous piece. Focus: A non-zero when gained. Scale: X the new scale.</summary>
internal enum NativeEventType
{
    None,
    Quit,
    Resized,
    Exposed,
    Scale,
    MouseEnter,
    MouseMove,
    MouseDelta,
    MouseLeave,
    MouseButton,
    Wheel,
    Key,
    Text,
    Editing,
    Dialog,
    Drop,
    Focus,
}

/// <summary>A rectangle of the virtual desktop: position in screen units, size in pixels.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct ScreenRect
{
    public int X, Y, Width, Height;
}

/// <summary>A window's client size in physical pixels and its display scale.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WindowInfo
{
    public int Width, Height;
    public float Scale;
}

/// <summary>The dialog pn_dialog_show opens.</summary>
internal enum DialogKind
{
    Open,
    Save,
    Folder,
}

/// <summary>A web page's state as pn_web_info reports it.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WebInfo
{
    public int Loading, CanBack, CanForward, Sound;
    /// <summary>0 waiting, 1 starting, 2 live, 3 crashed.</summary>
    public int State;
}

/// <summary>One page's layout as pn_web_sync takes it.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WebLayout
{
    public uint Key;
    public int Painted, Width, Height;
}

/// <summary>One node of a window's semantic tree for pn_access_update. Strings are byte offsets into the
/// update's string block (-1 for none); children are a run of the children array.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AccessNode
{
    public ulong Id;
    public uint Role, Flags, Actions;
    public int Level;
    public float X0, Y0, X1, Y1;
    public double Number, Min, Max, Step;
    public int Label, Value, Description, Placeholder;
    public int FirstChild, ChildCount;
    public int SetPosition, SetSize;
    public int LengthFirst, LengthCount, WordFirst, WordCount, PositionFirst;
    public int RightToLeft;
    public ulong PreviousOnLine, NextOnLine;
    public ulong AnchorNode, FocusNode;
    public int AnchorIndex, FocusIndex;
}

/// <summary>The per-character arrays text runs index into (AccessNode's LengthFirst, WordFirst and
/// PositionFirst).</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct AccessArrays
{
    public byte* Lengths;
    public int LengthCount;
    public byte* Words;
    public int WordCount;
    public float* Positions;
    public float* Widths;
    public int PositionCount;
}

/// <summary>An assistive technology's request, from pn_access_poll. Text, when set, belongs to the native
/// side and goes back through pn_access_free.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct AccessAction
{
    public uint Window;
    public uint Action;
    public ulong Node;
    public int HasNumber;
    public double Number;
    public byte* Text;
    public ulong AnchorNode, FocusNode;
    public int AnchorIndex, FocusIndex;
}
