namespace Prism.Desktop.Graphics;

/// <summary>
/// Everything a draw needs about how it rasterises geometry: the shaders to run, the vertex
/// buffers they read, the fixed-function rasterizer state, and the formats the pass renders into.
/// </summary>
/// <remarks>
/// <para>
/// Unlike OpenGL (where these are sprinkled across the immediate API and must be re-checked every
/// draw), a pipeline is compiled once, validated at creation, and then bound by reference — so the
/// draw path carries no state-tracking cost and an invalid combination is reported where it is
/// built rather than as undefined results at draw time.
/// </para>
/// <para>
/// One pipeline supports any number of draws with different vertex data, textures, and uniforms —
/// vary those per draw and keep the pipeline. Blend mode and depth test are immutable
/// properties of the object.
/// </para>
/// <para>
/// Defaults: no vertex buffers, back-face culling, depth clip on, and <see cref="DepthState.Default"/>
/// for the depth/stencil state.
/// </para>
/// </remarks>
public sealed record PipelineDescription
{
    /// <summary>The shader run per vertex.</summary>
    public required GpuShader VertexShader { get; init; }

    /// <summary>The shader run per output fragment.</summary>
    public required GpuShader FragmentShader { get; init; }

    /// <summary>The vertex buffers this pipeline reads, in binding-slot order (slot = index). Empty for a fullscreen pass that synthesises its triangle from the vertex index.</summary>
    public VertexBufferLayout[] VertexBuffers { get; init; } = System.Array.Empty<VertexBufferLayout>();

    /// <summary>How vertices are assembled into primitives.</summary>
    public PrimitiveType Primitive { get; init; }

    /// <summary>Triangle fill mode.</summary>
    public FillMode Fill { get; init; }

    /// <summary>Which triangles are discarded as back-facing.</summary>
    public CullMode Cull { get; init; } = CullMode.Back;

    /// <summary>Winding order that counts as front-facing.</summary>
    public FrontFace FrontFace { get; init; }

    /// <summary>
    /// Whether geometry is clipped to the near/far planes (the depth clip bound) or depth-clamped
    /// instead. On by default.
    /// </summary>
    public bool DepthClip { get; init; } = true;

    /// <summary>The depth/stencil test and write configuration.</summary>
    public DepthState Depth { get; init; } = DepthState.Default;

    /// <summary>The color (and optional depth) formats this pipeline renders into. Must match the target of every pass that draws it.</summary>
    public required PipelineTargets Targets { get; init; }

    /// <summary>
    /// Whether the fragment output alpha drives multisample coverage. Off by default.
    /// </summary>
    public bool AlphaToCoverage { get; init; }
}

/// <summary>The color/depth targets a pipeline binds, plus the MSAA sample count.</summary>
/// <param name="Colors">One entry per color render target, in fragment-output order. A fragment shader writes to output N via its Nth output location.</param>
/// <param name="DepthFormat">The depth attachment format, or <see langword="null"/> for a pass with no depth attachment.</param>
/// <param name="Samples">MSAA sample count. 1 means not multisampled; >1 must match every attachment, including a resolve target's.</param>
public sealed record PipelineTargets(ColorTarget[] Colors, TextureFormat? DepthFormat = null, int Samples = 1)
{
    /// <summary>
    /// Matches an offscreen <see cref="RenderTexture"/>'s color/depth/sample formats, so the
    /// pipeline is compatible with any scene pass.
    /// </summary>
    /// <param name="blend">Blend state for the color target (null = opaque overwrite).</param>
    public static PipelineTargets For(RenderTargetInfo info, BlendState? blend = null) =>
        new([new ColorTarget(info.ColorFormat, blend, ColorMask.All)], info.DepthFormat, info.Samples);
}

/// <summary>
/// A graphics pipeline. Immutable after creation; bind it around the draws that use it and don't
/// assume any other state carries over in between.
/// </summary>
public sealed class GpuPipeline : GpuResource
{
    /// <summary>
    /// The handle must come from the same device as gpu. The description passed here is kept as
    /// given and not rebuilt from the handle, so it has to be the exact one the handle was created
    /// from, or Description will report state the native pipeline does not have.
    /// </summary>
    internal GpuPipeline(Gpu gpu, nint handle, PipelineDescription description) : base(gpu, handle)
    {
        // PipelineDescription is a record, but its arrays (VertexBuffers, Targets.Colors) are
        // shared by reference. Changing them after the pipeline is built changes Description and
        // leaves the native pipeline as it was.
        Description = description;
    }

    /// <summary>The description this pipeline was built from.</summary>
    public PipelineDescription Description { get; internal set; }

    /// <summary>
    /// Runs with the device the pipeline was created on. Release the pipeline only after every pass
    /// that binds it has finished with it, because the handle cannot be used again once it is
    /// returned.
    /// </summary>
    internal override void Release(nint device, nint handle) => Sdl.ReleaseGraphicsPipeline(device, handle);
}
