using System.Numerics;
using System.Runtime.InteropServices;

namespace Prism.Host.Native;

/// <summary>
/// One frame's exchange with <see cref="Session.Frame"/>. The caller fills the inputs, the quad
/// buffer and the range buffer; the session routes the inputs, updates, lays out and paints every
/// root, writes each root's quads into the buffer as one range, and fills in the outputs.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct FrameArgs
{
    /// <summary>sizeof(FrameArgs), so a caller built against another layout is refused.</summary>
    public uint Size;
    /// <summary>The main window's size in physical pixels; roots without a size of their own take it.</summary>
    public int ScreenWidth, ScreenHeight;
    /// <summary>Which kinds of input the session may route this frame.</summary>
    public InputFlags InputFlags;
    /// <summary>Seconds on the caller's clock; animations and transitions run on it.</summary>
    public double Time;

    public InputRecord* Inputs;
    public int InputCount;

    /// <summary>How many quads <see cref="Quads"/> holds; 0 measures <see cref="QuadsNeeded"/> only.</summary>
    public int QuadCapacity;
    public QuadInstance* Quads;

    /// <summary>The text input method's composition in progress (UTF-16), and its caret in it.</summary>
    public ushort* Composition;
    public int CompositionLength;
    public int CompositionCaret;

    /// <summary>The root the mouse records are for, and the root key and text records go to; 0 for none.</summary>
    public uint MouseRoot, KeyRoot;

    /// <summary>One entry a root that painted, in the order the roots were added.</summary>
    public RootRange* Ranges;
    public int RangeCapacity;

    // ── written by the session ──

    /// <summary>Quads written, at most QuadCapacity.</summary>
    public int QuadCount;
    /// <summary>Quads the frame had; more than QuadCapacity when the buffer was too small.</summary>
    public int QuadsNeeded;
    /// <summary>Entries written to Ranges.</summary>
    public int RangeCount;
    /// <summary>The mouse root's cursor, as <see cref="CursorKind"/>.</summary>
    public int Cursor;
    /// <summary>The key root's text caret in physical pixels of its window; a height of 0 means no
    /// text is being edited.</summary>
    public float CaretX, CaretY, CaretHeight;
}

/// <summary>One input event. Coordinates are physical pixels of the mouse root's window.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct InputRecord
{
    /// <summary>An <see cref="InputKind"/>.</summary>
    public ushort Kind;
    public ushort Code;
    public int A, B;
}

/// <summary>What an <see cref="InputRecord"/> is, and what its fields hold.</summary>
public enum InputKind : ushort
{
    None,
    /// <summary>A, B: the pointer's position; (-1, -1) when it left the window.</summary>
    MouseMove,
    /// <summary>Code: the button (1 left, 2 middle, 3 right, 4 back, 5 forward); A: non-zero for a press.</summary>
    MouseButton,
    /// <summary>A: whole wheel notches, positive away from the user (scrolling up).</summary>
    Wheel,
    /// <summary>Code: the key, numbered as Prism.UI's UiKey; A: non-zero for a press; B: non-zero for a repeat.</summary>
    Key,
    /// <summary>A: one Unicode scalar value typed.</summary>
    Text,
}

/// <summary>Which kinds of input a frame routes; records of the others are dropped.</summary>
[Flags]
public enum InputFlags : uint
{
    None = 0,
    Mouse = 1,
    Keyboard = 2,
    Text = 4,
    All = Mouse | Keyboard | Text,
}

/// <summary>The cursor a frame asks for; the numbers are those of SDL's system cursors.</summary>
public enum CursorKind
{
    Hidden = -1,
    Default = 0,
    Text = 1,
    Wait = 2,
    Crosshair = 3,
    Progress = 4,
    ResizeNwse = 5,
    ResizeNesw = 6,
    ResizeEw = 7,
    ResizeNs = 8,
    Move = 9,
    NotAllowed = 10,
    Pointer = 11,
}

/// <summary>The quads of one root in the frame's buffer.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct RootRange
{
    public uint Id;
    public int First;
    public int Count;
}

/// <summary>A run of quads to draw into one window.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct DrawRange
{
    public int First;
    public int Count;
}

/// <summary>What drawing one window cost, as the native side reports it.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct FrameStats
{
    /// <summary>Quads drawn, and the draw calls they took.</summary>
    public int Quads, DrawCalls;
    /// <summary>The drawn size in pixels.</summary>
    public int Width, Height;
    /// <summary>Milliseconds spent drawing and presenting.</summary>
    public float DrawMs, PresentMs;
}

/// <summary>
/// One drawing primitive handed to the native side: Prism.UI's UiQuad in physical pixels, with its
/// colours packed and its resource turned into an id. 208 bytes, every field 4-byte, vectors on
/// 16-byte boundaries, so an array of them can be a GPU instance buffer as it is.
/// </summary>
/// <remarks>
/// A point p of the quad's space lands on the screen at (p.x*M11 + p.y*M21 + M31, p.x*M12 + p.y*M22
/// + M32). Colours are 0xAARRGGBB with straight alpha. What a mode draws:
/// <list type="bullet">
/// <item>Box: Rect filled with Color, corners rounded by Radii, the Border widths drawn in the four
/// border colours (BorderStyle in Flags); with a Texture, the image fills ImageRect (relative to
/// Rect's corner), tinted by ImageTint, repeated as Flags say, over the colour.</item>
/// <item>Shadow and InsetShadow: a box shadow of Rect (already offset and spread) blurred by Blur;
/// ShadowOffset and Spread are what the shadow was made with.</item>
/// <item>Glyph: Rect is the glyph's box in pixels. ImageRect holds the same box in ems (left, top,
/// right, bottom: GlyphOutline's bounds), so em = ImageRect.xy + (p - Rect.xy) / Rect.wh *
/// (ImageRect.zw - ImageRect.xy); GlyphBands and GlyphBandCount locate its bands in the glyph data
/// (see GlyphCache); covered pixels take Color.</item>
/// <item>Backdrop, LayerBegin, Layer: a backdrop filter, and the start and end of an isolated group
/// (Flags hold the blend mode); a plain renderer may draw the group's quads as they come.</item>
/// </list>
/// Every mode is clipped to Clip (left, top, right, bottom in pixels) with corners ClipRadii.
/// </remarks>
[StructLayout(LayoutKind.Sequential)]
public struct QuadInstance
{
    /// <summary>x, y, width, height.</summary>
    public Vector4 Rect;
    /// <summary>M11, M12, M21, M22 of the transform.</summary>
    public Vector4 Transform;
    /// <summary>M31, M32 of the transform.</summary>
    public Vector2 Translation;
    /// <summary>Prism.UI's UiQuadMode, by number.</summary>
    public uint Mode;
    /// <summary><see cref="QuadFlags"/>, with the border style in bits 8-15 and the blend mode in bits 16-23.</summary>
    public uint Flags;
    /// <summary>Top-left, top-right, bottom-right, bottom-left.</summary>
    public Vector4 Radii;
    /// <summary>Left, top, right, bottom widths.</summary>
    public Vector4 Border;
    /// <summary>Left, top, right, bottom.</summary>
    public Vector4 Clip;
    public Vector4 ClipRadii;
    /// <summary>Where the image's whole extent lies, x, y, width, height from Rect's corner; for a
    /// glyph, its box in ems.</summary>
    public Vector4 ImageRect;
    /// <summary>The image's sampled part, in 0..1 (u0, v0, u1, v1); all zero for the whole image.</summary>
    public Vector4 UvClamp;
    public uint Color;
    public uint BorderLeftColor, BorderTopColor, BorderRightColor, BorderBottomColor;
    public uint ImageTint;
    /// <summary>0 for none; an image the session uploaded; or <see cref="EngineTexture"/> | the
    /// handle a texture was bound to with pn_gpu_bind.</summary>
    public uint Texture;
    public uint GlyphBands, GlyphBandCount;
    public float Blur;
    public float Spread;
    public Vector2 ShadowOffset;
    uint _pad0, _pad1, _pad2;

    /// <summary>The bit that marks a Texture as a bound engine texture rather than an uploaded image.</summary>
    public const uint EngineTexture = 0x8000_0000;
}

[Flags]
public enum QuadFlags : uint
{
    None = 0,
    RepeatX = 1,
    RepeatY = 2,
    /// <summary>Nearest-pixel sampling of the image.</summary>
    PointSample = 4,
}

/// <summary>
/// The functions the native side offers the session (pn_native_api): the resources quads refer to.
/// A null entry is skipped.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct NativeApi
{
    /// <summary>sizeof(NativeApi) as the native side knows it.</summary>
    public uint Size;
    public uint Version;
    /// <summary>Creates or replaces image id: width × height pixels of RGBA bytes (R first),
    /// straight alpha, rows packed. Returns 0 on success.</summary>
    public delegate* unmanaged[Cdecl]<uint, int, int, byte*, int> ImageUpload;
    /// <summary>Drops image id.</summary>
    public delegate* unmanaged[Cdecl]<uint, void> ImageRelease;
    /// <summary>Glyph data (see GlyphCache): (generation, curves, curveFrom, curveCount, bands,
    /// bandFrom, bandCount). A generation other than the last drops all held before; curves points
    /// at curveCount floats to store from float index curveFrom, bands at bandCount words to store
    /// from word index bandFrom.</summary>
    public delegate* unmanaged[Cdecl]<uint, float*, int, int, uint*, int, int, void> GlyphUpload;
}
