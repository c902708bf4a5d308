using System.Numerics;

namespace Prism.Desktop.Graphics;

/// <summary>A colour buffer bound as a render attachment.</summary>
/// <param name="Texture">The texture to render into.</param>
/// <param name="Clear">The colour to clear to, or <see langword="null"/> to load the existing contents.</param>
/// <param name="Level">The mip level of <see cref="Texture"/> to render into.</param>
/// <param name="Layer">The layer of <see cref="Texture"/> to render into.</param>
/// <param name="Resolve">The single-sampled texture to resolve a multisampled attachment into.</param>
/// <param name="ResolveLevel">The mip level of <see cref="Resolve"/> the result is stored into.</param>
/// <param name="ResolveLayer">The layer of <see cref="Resolve"/> the result is stored into.</param>
public sealed record ColorAttachment(
    GpuTexture Texture,
    Vector4? Clear = null,
    int Level = 0,
    int Layer = 0,
    GpuTexture? Resolve = null,
    int ResolveLevel = 0,
    int ResolveLayer = 0);

/// <summary>A depth/stencil buffer bound as a render attachment.</summary>
/// <param name="Texture">The texture to render into.</param>
/// <param name="Clear">The depth value to clear to, or <see langword="null"/> to load the existing contents.</param>
/// <param name="ClearStencil">The stencil value to clear to.</param>
/// <param name="Level">The mip level of <see cref="Texture"/> to render into.</param>
/// <param name="Layer">The layer of <see cref="Texture"/> to render into.</param>
public sealed record DepthAttachment(
    GpuTexture Texture,
    float? Clear = 1.0f,
    byte ClearStencil = 0,
    int Level = 0,
    int Layer = 0);

/// <summary>The attachments of a render pass: some colour buffers and an optional depth/stencil buffer.</summary>
/// <param name="Colors">The colour attachments.</param>
/// <param name="Depth">The depth/stencil attachment, or <see langword="null"/> for none.</param>
public sealed record RenderTargets(ColorAttachment[] Colors, DepthAttachment? Depth = null)
{
    /// <summary>Creates render targets with a single colour attachment.</summary>
    public RenderTargets(ColorAttachment color, DepthAttachment? depth = null) : this([color], depth) { }
}
