namespace Prism.Desktop.Graphics;

/// <summary>How a sampler addresses coordinates outside the texture.</summary>
public enum AddressMode : uint
{
    Repeat = 0,
    MirroredRepeat = 1,
    ClampToEdge = 2,
}

/// <summary>A blend equation's factor.</summary>
public enum BlendFactor : uint
{
    /// <summary>
    /// The values start at 1 and are passed straight to SDL as its enum values, so they must not be
    /// renumbered.
    /// </summary>
    Zero = 1,
    One = 2,
    SrcColor = 3,
    OneMinusSrcColor = 4,
    DstColor = 5,
    OneMinusDstColor = 6,
    SrcAlpha = 7,
    OneMinusSrcAlpha = 8,
    DstAlpha = 9,
    OneMinusDstAlpha = 10,
    ConstantColor = 11,
    OneMinusConstantColor = 12,
    SrcAlphaSaturate = 13,
}

/// <summary>A blend equation's operation.</summary>
public enum BlendOp : uint
{
    Add = 1,
    Subtract = 2,
    ReverseSubtract = 3,
    Min = 4,
    Max = 5,
}

/// <summary>What a buffer is used for.</summary>
[System.Flags]
public enum BufferUsage : uint
{
    Vertex = 1,
    Index = 2,
    GraphicsStorageRead = 8,
}

/// <summary>The colour channels a pipeline writes.</summary>
[System.Flags]
public enum ColorMask : byte
{
    R = 1,
    G = 2,
    B = 4,
    A = 8,
    /// <summary>
    /// All is the union of the four channels.
    /// </summary>
    All = 15,
    None = 0,
}

/// <summary>A depth or stencil test's comparison.</summary>
public enum CompareOp : uint
{
    Never = 1,
    Less = 2,
    Equal = 3,
    LessOrEqual = 4,
    Greater = 5,
    NotEqual = 6,
    GreaterOrEqual = 7,
    Always = 8,
}

/// <summary>Which faces are culled.</summary>
public enum CullMode : uint
{
    None = 0,
    Front = 1,
    Back = 2,
}

/// <summary>How triangles are filled.</summary>
public enum FillMode : uint
{
    Solid = 0,
    Line = 1,
}

/// <summary>A texture filter.</summary>
public enum Filter : uint
{
    Nearest = 0,
    Linear = 1,
}

/// <summary>The winding of front faces.</summary>
public enum FrontFace : uint
{
    CounterClockwise = 0,
    Clockwise = 1,
}

/// <summary>The size of an index.</summary>
public enum IndexSize
{
    Index16 = 0,
    Index32 = 1,
}

/// <summary>How a sampler filters between mip levels.</summary>
public enum MipFilter : uint
{
    Nearest = 0,
    Linear = 1,
}

/// <summary>The primitives a pipeline draws.</summary>
public enum PrimitiveType : uint
{
    TriangleList = 0,
    TriangleStrip = 1,
    LineList = 2,
    LineStrip = 3,
    PointList = 4,
}

/// <summary>A shader's stage.</summary>
public enum ShaderStage : uint
{
    Vertex = 0,
    Fragment = 1,
}

/// <summary>What a stencil test does to the stencil value.</summary>
public enum StencilOp : uint
{
    Keep = 1,
    Zero = 2,
    Replace = 3,
    IncrementAndClamp = 4,
    DecrementAndClamp = 5,
    Invert = 6,
    IncrementAndWrap = 7,
    DecrementAndWrap = 8,
}

/// <summary>A texture's pixel format.</summary>
public enum TextureFormat : uint
{
    R8 = 2,
    Rg8 = 3,
    Rgba8 = 4,
    /// <summary>
    /// Bgra8 is the format of an HDR viewport's shown target, which the tone map writes.
    /// </summary>
    Bgra8 = 12,
    Bc1 = 13,
    Bc2 = 14,
    Bc3 = 15,
    Bc4 = 16,
    Bc5 = 17,
    Bc7 = 18,
    R16F = 27,
    Rg16F = 28,
    Rgba16F = 29,
    R32F = 30,
    Rgba32F = 32,
    R32Uint = 40,
    Rgba8Srgb = 52,
    Bgra8Srgb = 53,
    Bc1Srgb = 54,
    Bc2Srgb = 55,
    Bc3Srgb = 56,
    Bc7Srgb = 57,
    D16 = 58,
    D24 = 59,
    D32 = 60,
    /// <summary>
    /// A viewport asking for D24S8 is given D32S8 where the device can't use this format as a depth
    /// target.
    /// </summary>
    D24S8 = 61,
    D32S8 = 62,
}

/// <summary>A texture's shape.</summary>
public enum TextureType : uint
{
    Texture2D = 0,
    Array2D = 1,
    Texture3D = 2,
    Cube = 3,
}

/// <summary>What a texture is used for.</summary>
[System.Flags]
public enum TextureUsage : uint
{
    Sampler = 1,
    ColorTarget = 2,
    DepthTarget = 4,
    GraphicsStorageRead = 8,
}
