namespace Prism.Desktop.Graphics;

/// <summary>A viewport's frame: the region its <see cref="Viewport.OnRender"/> draws into, and the clock the window's render thread drives it with.</summary>
public sealed partial class ViewportFrame
{
    private readonly Viewport _viewport;
    private RenderPass? _pass;

    internal ViewportFrame(Viewport viewport, nint commandBuffer, double time, double deltaTime)
    {
        _viewport = viewport;
        CommandBuffer = commandBuffer;
        Time = time;
        DeltaTime = deltaTime;
    }

    /// <summary>The viewport being rendered, for its size, colours and format.</summary>
    public Viewport Viewport => _viewport;

    /// <summary>The drawn width, in pixels.</summary>
    public int Width => _viewport.PixelWidth;

    /// <summary>The drawn height, in pixels.</summary>
    public int Height => _viewport.PixelHeight;

    /// <summary>The drawn aspect, width over height (1 while empty).</summary>
    public float AspectRatio => Height > 0 ? (float)Width / Height : 1f;

    /// <summary>Device pixels per CSS pixel, for pixel-accurate ray casts into the viewport.</summary>
    public float Scale => _viewport.PixelScale;

    /// <summary>Seconds on the clock the window gave this frame - the same one throughout a frame, so animation driven by it stays in step.</summary>
    public double Time { get; }

    /// <summary>Seconds since the viewport was last drawn, or zero on its first.</summary>
    public double DeltaTime { get; }

    /// <summary>The targets' layout - color format, depth format, size, sample count - for building pipelines that draw here.</summary>
    public RenderTargetInfo TargetInfo => _viewport.TargetInfo;

    /// <summary>
    /// The colour target the passes draw into, at the viewport's sample count - the
    /// depth it is drawn with is <see cref="Depth"/>.
    /// </summary>
    public GpuTexture Color => _viewport.Targets!.Color;

    /// <summary>
    /// The same image of the scene with multisampling resolved away - the only
    /// form of it a post-processing pass that reads it can sample, and identical to
    /// <see cref="Color"/> when the viewport isn't multisampled.
    /// </summary>
    public GpuTexture ResolvedColor => _viewport.Targets!.Resolved;

    /// <summary>
    /// The depth target the passes draw into, at the viewport's sample count,
    /// shared by every pass.
    /// </summary>
    public GpuTexture Depth => _viewport.Targets!.Depth;

    /// <summary>
    /// What a full-screen pass over the viewport multiplies its UVs by: the used
    /// part of the target's texture.
    /// </summary>
    public System.Numerics.Vector2 UvScale =>
        new((float)Width / _viewport.Targets!.Width, (float)Height / _viewport.Targets.Height);

    /// <summary>The viewport's command buffer, for custom submission.</summary>
    public nint CommandBuffer { get; }

    /// <summary>Whether any pass was recorded in this frame - a target that isn't is cleared on its own.</summary>
    internal bool DrewViewport { get; private set; }

    /// <summary>Queues a <see cref="Gpu.Upload{T}(GpuBuffer, System.ReadOnlySpan{T}, int, bool)"/> as a recorded copy to run before whatever this frame draws.</summary>
    public void Upload<T>(GpuBuffer buffer, System.ReadOnlySpan<T> data, int offset = 0, bool cycle = false) where T : unmanaged
    {
        // The span is reinterpreted as raw bytes, so offset and length below are in bytes, not
        // elements: 10 floats stage 40 bytes.
        var bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes(data);
        // Checked before staging, so a bad range throws without leaving staged bytes behind.
        Gpu.CheckBufferUpload(buffer, bytes.Length, offset);
        // The bytes are staged now, so the caller's span may be reused as soon as this returns.
        RecordUpload(new Gpu.PendingUpload(buffer.Gpu.Stage(bytes), buffer, offset, bytes.Length, 0, 0, cycle));
    }

    /// <summary>Queues a <see cref="Gpu.Upload(GpuTexture, System.ReadOnlySpan{byte}, int, int, bool)"/> as a recorded copy to run before whatever this frame draws.</summary>
    public void Upload(GpuTexture texture, System.ReadOnlySpan<byte> data, int level = 0, int layer = 0, bool cycle = false)
    {
        Gpu.CheckTextureUpload(texture, data.Length, level, layer);
        RecordUpload(new Gpu.PendingUpload(texture.Gpu.Stage(data), texture, 0, data.Length, level, layer, cycle));
    }

    /// <summary>
    /// Every recorded copy goes in its own copy pass, which can't overlap a render pass on the same
    /// command buffer.
    /// </summary>
    private void RecordUpload(Gpu.PendingUpload upload)
    {
        // A copy can't run inside a render pass, so an open one is closed first; later drawing
        // needs a new pass.
        EndOpenPass();
        var copyPass = Sdl.BeginCopyPass(CommandBuffer);
        upload.Destination.Gpu.Record(copyPass, upload);
        Sdl.EndCopyPass(copyPass);
    }

    /// <summary>Queues a <see cref="Gpu.GenerateMips"/> to run before whatever this frame draws, outside any open pass.</summary>
    public void GenerateMips(GpuTexture texture)
    {
        Gpu.CheckMips(texture);
        // Mip generation is recorded on the command buffer itself, which needs no render pass
        // open.
        EndOpenPass();
        Sdl.GenerateMipmaps(CommandBuffer, texture.Handle);
    }

    /// <summary>Records a texture-to-texture copy in this frame, outside any open pass.</summary>
    public unsafe void Copy(
        GpuTexture source, GpuTexture destination,
        int width = 0, int height = 0,
        int sourceLevel = 0, int sourceLayer = 0, int sx = 0, int sy = 0,
        int destinationLevel = 0, int destinationLayer = 0, int dx = 0, int dy = 0)
    {
        EndOpenPass();
        var from = new Sdl.TextureLocation
        {
            Texture = source.Handle, MipLevel = (uint)sourceLevel, Layer = (uint)sourceLayer,
            X = (uint)sx, Y = (uint)sy,
        };
        var to = new Sdl.TextureLocation
        {
            Texture = destination.Handle, MipLevel = (uint)destinationLevel,
            Layer = (uint)destinationLayer, X = (uint)dx, Y = (uint)dy,
        };
        // A zero width or height copies the whole source level, halved per level and never below
        // 1: a 256-wide source at level 3 copies 32.
        var w = (uint)(width > 0 ? width : System.Math.Max(1, source.Width >> sourceLevel));
        var h = (uint)(height > 0 ? height : System.Math.Max(1, source.Height >> sourceLevel));
        var copyPass = Sdl.BeginCopyPass(CommandBuffer);
        // Depth is always 1, so this copies one layer of a 2D or array texture.
        Sdl.CopyTextureToTexture(copyPass, &from, &to, w, h, 1, false);
        Sdl.EndCopyPass(copyPass);
    }

    /// <summary>Records a scaled, filtered blit between textures in this frame, outside any open pass.</summary>
    public unsafe void Blit(
        GpuTexture source, GpuTexture destination,
        Filter filter = Filter.Linear,
        (int x, int y, int width, int height)? sourceRect = null,
        (int x, int y, int width, int height)? destinationRect = null,
        int sourceLevel = 0, int sourceLayer = 0,
        int destinationLevel = 0, int destinationLayer = 0)
    {
        EndOpenPass();
        // A missing rectangle covers the whole level, with the same halving as the copy: 100 high
        // at level 2 gives 25.
        var from = sourceRect ?? (0, 0, System.Math.Max(1, source.Width >> sourceLevel),
            System.Math.Max(1, source.Height >> sourceLevel));
        var to = destinationRect ?? (0, 0, System.Math.Max(1, destination.Width >> destinationLevel),
            System.Math.Max(1, destination.Height >> destinationLevel));
        var info = new Sdl.BlitInfo
        {
            Source = new Sdl.BlitRegion
            {
                Texture = source.Handle, MipLevel = (uint)sourceLevel,
                LayerOrDepthPlane = (uint)sourceLayer,
                X = (uint)from.x, Y = (uint)from.y, W = (uint)from.width, H = (uint)from.height,
            },
            Destination = new Sdl.BlitRegion
            {
                Texture = destination.Handle, MipLevel = (uint)destinationLevel,
                LayerOrDepthPlane = (uint)destinationLayer,
                X = (uint)to.x, Y = (uint)to.y, W = (uint)to.width, H = (uint)to.height,
            },
            LoadOp = 0,
            Filter = (uint)filter,
        };
        // A blit is recorded straight on the command buffer, outside any copy or render pass.
        Sdl.BlitTexture(CommandBuffer, &info);
    }

    /// <summary>Queues a <see cref="Gpu.ReadAsync"/> to run in this frame, outside any open pass.</summary>
    public System.Threading.Tasks.Task<GpuPixels> ReadAsync(
        GpuTexture texture, int level = 0, int layer = 0,
        (int x, int y, int w, int h)? region = null)
    {
        EndOpenPass();
        // The download is made before its copy is recorded; its task completes only after this
        // command buffer has run on the GPU.
        var download = texture.Gpu.NewDownload(texture, level, layer, region);
        var copyPass = Sdl.BeginCopyPass(CommandBuffer);
        texture.Gpu.RecordDownload(copyPass, download);
        Sdl.EndCopyPass(copyPass);
        return download.Done.Task;
    }

    /// <summary>Ends whatever render pass this frame still has open, so a copy can run inside the submission.</summary>
    internal void EndOpenPass()
    {
        // Disposing is idempotent, so calling this with no pass open is harmless.
        _pass?.Dispose();
        _pass = null;
    }

    /// <summary>Finishes the frame: a viewport that recorded nothing still clears to transparent.</summary>
    internal void Finish()
    {
        // Closed first, so the clearing pass below doesn't nest inside an open one.
        EndOpenPass();
        // A viewport that drew nothing would otherwise show stale or uninitialised target
        // contents.
        if (!DrewViewport)
            BeginPass(System.Numerics.Vector4.Zero, 1).Dispose();
    }
}

/// <summary>
/// An open render pass over a viewport's targets: its dynamic viewport and scissor
/// are set to the pixels drawn when the pass is made. Leaving
/// the <c>using</c> closes it.
/// </summary>
public sealed class RenderPass : System.IDisposable
{
    private nint _pass;
    private readonly nint _commandBuffer;

    internal RenderPass(nint pass, nint commandBuffer, int width, int height)
    {
        _pass = pass;
        _commandBuffer = commandBuffer;
        Width = width;
        Height = height;
        // The dynamic viewport and scissor cover only the drawn pixels, not the bucketed texture,
        // so nothing draws into the padding.
        SetViewport(0, 0, width, height, 0, 1);
        SetScissor(0, 0, width, height);
    }

    /// <summary>The viewport's drawn width, in pixels.</summary>
    public int Width { get; }

    /// <summary>The viewport's drawn height, in pixels.</summary>
    public int Height { get; }

    /// <summary>The pass's handle, for pass-level copies (SDL_CopyGPUTextureToTexture and the like).</summary>
    public nint Handle
    {
        get
        {
            // After the pass ends, every call that goes through this handle throws instead of
            // passing a dead handle to SDL.
            System.ObjectDisposedException.ThrowIf(_pass == 0, this);
            return _pass;
        }
    }

    /// <summary>Sets the pass's dynamic viewport, in pixels and depth range.</summary>
    public unsafe void SetViewport(float x, float y, float width, float height,
        float minDepth = 0, float maxDepth = 1)
    {
        var viewport = new Sdl.GpuViewport
        {
            X = x, Y = y, W = width, H = height, MinDepth = minDepth, MaxDepth = maxDepth,
        };
        // The struct is a local on the stack, so its address stays valid for the native call.
        Sdl.SetViewport(Handle, &viewport);
    }

    /// <summary>Sets the pass's dynamic scissor rectangle, in pixels.</summary>
    public unsafe void SetScissor(int x, int y, int width, int height)
    {
        var scissor = new Sdl.SdlRect { X = x, Y = y, W = width, H = height };
        Sdl.SetScissor(Handle, &scissor);
    }

    /// <summary>Binds a pipeline.</summary>
    public void SetPipeline(GpuPipeline pipeline) => Sdl.BindGraphicsPipeline(Handle, pipeline.Handle);

    /// <summary>Sets the stencil reference, the value a stencil test compares against.</summary>
    public void SetStencilReference(byte reference) => Sdl.SetStencilReference(Handle, reference);

    /// <summary>
    /// Sets the blend constants, the colour that <see cref="BlendFactor.ConstantColor"/>
    /// and <see cref="BlendFactor.OneMinusConstantColor"/> read.
    /// </summary>
    public void SetBlendConstants(System.Numerics.Vector4 color)
        => Sdl.SetBlendConstants(Handle, new Sdl.FColor { R = color.X, G = color.Y, B = color.Z, A = color.W });

    /// <summary>
    /// Binds a buffer as a vertex buffer at a slot. The shader reads it through an
    /// input layout the <see cref="PipelineDescription"/> gives, or through
    /// <see cref="BindVertexStorage"/> when that's empty.
    /// </summary>
    public unsafe void SetVertexBuffer(int slot, GpuBuffer buffer, int offset = 0)
    {
        var binding = new Sdl.BufferBinding { Buffer = buffer.Handle, Offset = (uint)offset };
        Sdl.BindVertexBuffers(Handle, (uint)slot, &binding, 1);
    }

    /// <summary>Binds a buffer as the index buffer.</summary>
    public unsafe void SetIndexBuffer(GpuBuffer buffer, IndexSize size, int offset = 0)
    {
        var binding = new Sdl.BufferBinding { Buffer = buffer.Handle, Offset = (uint)offset };
        // SDL takes a flag for the index width: 1 for 32-bit indices, 0 for 16-bit.
        Sdl.BindIndexBuffer(Handle, &binding, size == IndexSize.Index32 ? 1u : 0u);
    }

    /// <summary>Binds a texture and sampler together, at a vertex-stage slot.</summary>
    public unsafe void BindVertexTexture(int slot, GpuTexture texture, GpuSampler sampler)
    {
        var binding = new Sdl.TextureSamplerBinding
        {
            Texture = texture.Handle, Sampler = sampler.Handle,
        };
        Sdl.BindVertexSamplers(Handle, (uint)slot, &binding, 1);
    }

    /// <summary>Binds a texture and sampler together, at a fragment-stage slot.</summary>
    public unsafe void BindFragmentTexture(int slot, GpuTexture texture, GpuSampler sampler)
    {
        var binding = new Sdl.TextureSamplerBinding
        {
            Texture = texture.Handle, Sampler = sampler.Handle,
        };
        Sdl.BindFragmentSamplers(Handle, (uint)slot, &binding, 1);
    }

    /// <summary>Binds a buffer as a read-only storage buffer at a vertex-stage slot.</summary>
    public unsafe void BindVertexStorage(int slot, GpuBuffer buffer)
    {
        var handle = buffer.Handle;
        Sdl.BindVertexStorageBuffers(Handle, (uint)slot, &handle, 1);
    }

    /// <summary>Binds a buffer as a read-only storage buffer at a fragment-stage slot.</summary>
    public unsafe void BindFragmentStorage(int slot, GpuBuffer buffer)
    {
        var handle = buffer.Handle;
        Sdl.BindFragmentStorageBuffers(Handle, (uint)slot, &handle, 1);
    }

    /// <summary>Pushes vertex-stage uniforms.</summary>
    public unsafe void PushVertexUniforms<T>(int slot, in T data) where T : unmanaged
    {
        // Uniforms are pushed on the command buffer, not the pass, so they persist to later passes
        // in this frame.
        fixed (T* ptr = &data)
            Sdl.PushVertexUniformData(_commandBuffer, (uint)slot, ptr, (uint)sizeof(T));
    }

    /// <summary>Pushes several structs at once.</summary>
    public unsafe void PushVertexUniforms<T>(int slot, System.ReadOnlySpan<T> data) where T : unmanaged
    {
        // An empty span pins a null reference and pushes zero bytes.
        fixed (T* ptr = &data.GetPinnableReference())
            Sdl.PushVertexUniformData(_commandBuffer, (uint)slot, ptr, (uint)(sizeof(T) * data.Length));
    }

    /// <summary>Pushes fragment-stage uniforms.</summary>
    public unsafe void PushFragmentUniforms<T>(int slot, in T data) where T : unmanaged
    {
        fixed (T* ptr = &data)
            Sdl.PushFragmentUniformData(_commandBuffer, (uint)slot, ptr, (uint)sizeof(T));
    }

    /// <summary>Pushes several structs at once.</summary>
    public unsafe void PushFragmentUniforms<T>(int slot, System.ReadOnlySpan<T> data) where T : unmanaged
    {
        fixed (T* ptr = &data.GetPinnableReference())
            Sdl.PushFragmentUniformData(_commandBuffer, (uint)slot, ptr, (uint)(sizeof(T) * data.Length));
    }

    /// <summary>Records a non-indexed draw.</summary>
    public void Draw(int vertices, int instances = 1, int firstVertex = 0, int firstInstance = 0)
        => Sdl.DrawPrimitives(Handle, (uint)vertices, (uint)instances, (uint)firstVertex, (uint)firstInstance);

    /// <summary>Records an indexed draw.</summary>
    public void DrawIndexed(int indices, int instances = 1, int firstIndex = 0,
        int vertexOffset = 0, int firstInstance = 0)
        => Sdl.DrawIndexedPrimitives(Handle, (uint)indices, (uint)instances,
            (uint)firstIndex, vertexOffset, (uint)firstInstance);

    /// <summary>Ends the pass.</summary>
    public void Dispose()
    {
        // A second dispose does nothing.
        if (_pass == 0)
            return;
        Sdl.EndRenderPass(_pass);
        // Zeroed so Handle throws and a later Dispose is a no-op.
        _pass = 0;
    }
}
