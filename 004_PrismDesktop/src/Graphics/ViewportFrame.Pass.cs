namespace Prism.Desktop.Graphics;

public sealed partial class ViewportFrame
{
    /// <summary>
    /// Opens a render pass over the viewport's colour and depth targets, closing any pass still open.
    /// A clear colour or depth clears that target first; without one the target keeps what earlier
    /// passes of this frame drew. A multisampled colour target is resolved into <see cref="ResolvedColor"/>
    /// when the pass ends.
    /// </summary>
    public unsafe RenderPass BeginPass(System.Numerics.Vector4? clearColor = null, float? clearDepth = null)
    {
        EndOpenPass();
        var targets = _viewport.Targets ?? throw new System.InvalidOperationException("The viewport has no targets yet");
        bool resolve = !ReferenceEquals(targets.Color, targets.Resolved);
        var color = new Sdl.ColorTargetInfo
        {
            Texture = targets.Color.Handle,
            LoadOp = clearColor is null ? Sdl.LoadOpLoad : Sdl.LoadOpClear,
            StoreOp = resolve ? Sdl.StoreOpResolveAndStore : Sdl.StoreOpStore,
            ResolveTexture = resolve ? targets.Resolved.Handle : 0,
        };
        if (clearColor is { } c) color.ClearColor = new Sdl.FColor { R = c.X, G = c.Y, B = c.Z, A = c.W };
        nint pass;
        if (targets.Depth is { } depthTexture)
        {
            var depth = new Sdl.DepthStencilTargetInfo
            {
                Texture = depthTexture.Handle,
                ClearDepth = clearDepth ?? 1,
                LoadOp = clearDepth is null ? Sdl.LoadOpLoad : Sdl.LoadOpClear,
                StoreOp = Sdl.StoreOpStore,
                StencilLoadOp = clearDepth is null ? Sdl.LoadOpLoad : Sdl.LoadOpClear,
                StencilStoreOp = Sdl.StoreOpStore,
            };
            pass = Sdl.BeginRenderPass(CommandBuffer, &color, 1, &depth);
        }
        else pass = Sdl.BeginRenderPass(CommandBuffer, &color, 1, null);
        if (pass == 0) throw new System.InvalidOperationException($"Beginning a render pass failed: {Sdl.Error}");
        DrewViewport = true;
        _pass = new RenderPass(pass, CommandBuffer, Width, Height);
        return _pass;
    }
}
