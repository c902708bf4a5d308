/*
 * Immutable value records that describe render-pipeline state: how color and alpha are blended,
 * what a color target writes, per-face stencil operations, and depth testing with stencil masks
 * and bias. Static presets supply common blend and depth setups, and as record structs the values
 * compare by content.
 */
namespace Prism.Desktop.Graphics;

/// <summary>Blend configuration for the color and alpha channels.</summary>
public readonly record struct BlendState(
    BlendFactor SrcColor,
    BlendFactor DstColor,
    BlendOp ColorOp,
    BlendFactor SrcAlpha,
    BlendFactor DstAlpha,
    BlendOp AlphaOp)
{
    /// <summary>Classic alpha blending (straight alpha).</summary>
    public static BlendState Alpha => new(
        BlendFactor.SrcAlpha, BlendFactor.OneMinusSrcAlpha, BlendOp.Add,
        BlendFactor.One, BlendFactor.OneMinusSrcAlpha, BlendOp.Add);

    /// <summary>Premultiplied alpha blending.</summary>
    public static BlendState Premultiplied => new(
        BlendFactor.One, BlendFactor.OneMinusSrcAlpha, BlendOp.Add,
        BlendFactor.One, BlendFactor.OneMinusSrcAlpha, BlendOp.Add);

    /// <summary>Additive blending.</summary>
    public static BlendState Additive => new(
        BlendFactor.One, BlendFactor.One, BlendOp.Add,
        BlendFactor.One, BlendFactor.One, BlendOp.Add);
}

/// <summary>
/// Only Format must be given; WriteMask defaults to every channel and Blend stays null unless set.
/// </summary>
public readonly record struct ColorTarget(
    TextureFormat Format,
    BlendState? Blend = null,
    ColorMask WriteMask = ColorMask.All);

public readonly record struct StencilFace(
    StencilOp Fail = StencilOp.Keep,
    StencilOp Pass = StencilOp.Keep,
    StencilOp DepthFail = StencilOp.Keep,
    CompareOp Compare = CompareOp.Always)
{
    /// <summary>
    /// Without this constructor, new StencilFace() would zero every field and ignore the parameter
    /// defaults; it makes new() give Keep for all three operations and Always for the comparison.
    /// </summary>
    public StencilFace() : this(StencilOp.Keep, StencilOp.Keep, StencilOp.Keep, CompareOp.Always)
    {
    }
}

/// <summary>
/// The stencil masks default to 0xFF, so every stencil bit is read and written unless narrowed.
/// </summary>
public readonly record struct DepthState(
    bool Test = true,
    bool Write = true,
    CompareOp Compare = CompareOp.LessOrEqual,
    StencilFace? Stencil = null,
    byte StencilReadMask = 0xFF,
    byte StencilWriteMask = 0xFF,
    float BiasConstant = 0f,
    float BiasSlope = 0f,
    float BiasClamp = 0f)
{
    /// <summary>
    /// Default relies on this constructor, since a bare new() would otherwise zero the struct,
    /// giving Test=false and Write=false.
    /// </summary>
    public DepthState() : this(true, true, CompareOp.LessOrEqual, null, 0xFF, 0xFF, 0f, 0f, 0f)
    {
    }

    /// <summary>Test=true, Write=true, Compare=LessOrEqual, no stencil.</summary>
    public static DepthState Default => new();
    /// <summary>Test=true, Write=false, Compare=LessOrEqual.</summary>
    public static DepthState ReadOnly => new(
        Test: true, Write: false, Compare: CompareOp.LessOrEqual);
    /// <summary>Test=false, Write=false, Compare=Always. Disables depth entirely.</summary>
    public static DepthState Disabled => new(
        Test: false, Write: false, Compare: CompareOp.Always);
}
