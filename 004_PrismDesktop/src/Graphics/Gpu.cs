using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Prism.Desktop.Native;

namespace Prism.Desktop.Graphics;

/// <summary>
/// The window's GPU: an SDL GPU device bound to the window, plus the queue of requests that drain into
/// each frame's copy pass. Everything that touches the device goes out of one place, here on the main
/// thread: buffers and textures are created and populated here, and the pipelines and samplers too.
/// </summary>
internal sealed partial class Gpu : IGpu
{
    nint _device;
    bool _checked;

    /// <summary>
    /// The most recently constructed GPU.
    /// </summary>
    public static Gpu? Current { get; private set; }
    public Gpu() { Current = this; }

    public bool Available => Device != 0;

    internal unsafe nint Device
    {
        get
        {
            // The first read also records the generation, so Update treats the device found here
            // as current and doesn't report a replacement for it.
            if (!_checked) { _checked = true; _device = (nint)PrismNative.GpuDevice(); Generation = PrismNative.GpuGeneration(); }
            return _device;
        }
    }

    public string Driver => Sdl.Driver(Device);

    /// <summary>
    /// Native device pointer for interop; Prism doesn't interpret it. Zero when absent (check Available).
    /// </summary>
    public nint Handle => Device;

    // The device's generation counter last seen (main thread's mirror); 0 until the device is looked up.
    internal uint Generation { get; private set; }

    /// <summary>
    /// The device was replaced: raised on the main thread (see Update).
    /// </summary>
    public event Action? Lost;

    /// <summary>
    /// A new device after a loss: handlers re-create their size-bound and device-bound resources.
    /// </summary>
    public event Action? Restored;

    // Requests recorded for the frame's copy pass (uploads, readbacks, mip generation), played by Flush.
    readonly List<object> _pending = [];
    // Readbacks recorded into the current command buffer; they move to _inFlight with a fence on Submit.
    readonly List<Download> _recorded = [];
    // Submitted readbacks, polled each frame until their fence clears (see PollDownloads).
    readonly List<ValueTuple<nint, List<Download>>> _inFlight = [];
    internal bool Busy => _pending.Count > 0 || _inFlight.Count > 0;
    internal bool HasPending => _pending.Count > 0;
    readonly ConcurrentQueue<(GpuResource Target, nint Handle)> _retired = new();
    readonly List<WeakReference<GpuResource>> _live = [];

    /// <summary>
    /// Queues mip generation for the texture; it runs at the frame's copy pass (Flush). One record per
    /// request: GenerateMipmaps is one call per texture.
    /// </summary>
    public void GenerateMips(GpuTexture texture)
    {
        CheckMips(texture);
        _pending.Add(new MipsRequest(texture));
        ViewportHost.Wake();
    }

    internal static void CheckMips(GpuTexture texture)
    {
        if ((texture.Description.Usage & (TextureUsage.Sampler | TextureUsage.ColorTarget))
            != (TextureUsage.Sampler | TextureUsage.ColorTarget))
            throw new ArgumentException("GenerateMips needs a texture made with Sampler | ColorTarget usage (and a format that can be rendered: not BC)");
    }

    private sealed record MipsRequest(GpuTexture Texture);

    /// <summary>
    /// ReadAsync: the region (whole level by default) read back into CPU memory. The request only
    /// records here; the copy out runs on the main thread's frame (RecordDownload), the bytes copy out when
    /// its fence clears, and the result task completes on the main thread at a later frame poll.
    /// </summary>
    public Task<GpuPixels> ReadAsync(GpuTexture texture, int level = 0, int layer = 0,
        (int X, int Y, int Width, int Height)? region = null)
    {
        Download d = NewDownload(texture, level, layer, region);
        _pending.Add(d);
        ViewportHost.Wake();
        return d.Done.Task;
    }

    internal Download NewDownload(GpuTexture texture, int level, int layer, (int X, int Y, int Width, int Height)? region)
    {
        RequireDevice();
        var d = texture.Description;
        if (d.Samples > 1) throw new ArgumentException("A multisampled texture can't be read back: read what it resolves into (ViewportFrame.ResolvedColor)");
        // Mip sizes halve per level but never drop below 1: a 100x30 texture at level 5 is 3x1,
        // and at level 6 is 1x1.
        int w = Math.Max(1, texture.Width >> level), h = Math.Max(1, texture.Height >> level);
        var (x, y, rw, rh) = region ?? (0, 0, w, h);
        // The region must lie wholly inside the level: for a 64x64 level, (60, 0, 8, 8) fails
        // because 60 + 8 > 64.
        if (x < 0 || y < 0 || rw < 1 || rh < 1 || x + rw > w || y + rh > h) throw new ArgumentOutOfRangeException(nameof(region), $"({x}, {y}, {rw}, {rh}) isn't inside level {level} ({w}x{h})");
        // The byte count follows the format's footprint for the region, for example 16x16 of Bc1
        // is 4 * 4 * 8 = 128 bytes.
        return new Download { Texture = texture, Level = level, Layer = layer, X = x, Y = y, Width = rw, Height = rh, Bytes = TextureBytes(texture.Format, rw, rh) };
    }

    /// <summary>
    /// Play the recorded uploads, mips and readback copies into the frame's command buffer at its copy pass.
    /// </summary>
    internal void Flush(nint commandBuffer)
    {
        if (_pending.Count == 0) return;
        nint copy = 0;
        foreach (var req in _pending)
            if (req is MipsRequest m)
            {
                // GenerateMipmaps isn't a copy-pass command: close any open pass, then blit the chain into
                // the texture's mip levels on the same command buffer, just before the frame's targets run.
                if (copy != 0) { Sdl.EndCopyPass(copy); copy = 0; }
                // A texture disposed between the request and the frame is skipped silently; its
                // request is simply dropped.
                if (!m.Texture.IsDisposed) Sdl.GenerateMipmaps(commandBuffer, m.Texture.Handle);
            }
            else
            {
                // Copy commands share one pass until a mip request forces it closed; the next copy
                // opens a fresh pass, so requests still run in the order they were queued.
                if (copy == 0) copy = Sdl.BeginCopyPass(commandBuffer);
                if (req is PendingUpload u) Record(copy, u);
                else if (req is Download d) RecordDownload(copy, d);
            }
        if (copy != 0) Sdl.EndCopyPass(copy);
        // Cleared only after every request has been played; an exception partway would leave the
        // whole list, including already-played entries, in place.
        _pending.Clear();
    }

    // Copy a readback's texture region into a new download buffer on the frame's command buffer; its
    // bytes move out and the request completes on a later frame poll (PollDownloads).
    internal unsafe void RecordDownload(nint copy, Download d)
    {
        // A texture disposed before its copy pass fails the task here, and no transfer buffer is
        // created for it.
        if (d.Texture.IsDisposed) { d.Done.TrySetException(new ObjectDisposedException(nameof(GpuTexture))); return; }
        var buffer = new Sdl.BufferCreateInfo { Usage = 1, Size = (uint)d.Bytes };
        d.Transfer = Sdl.CreateTransferBuffer(Device, &buffer);
        if (d.Transfer == 0) { d.Done.TrySetException(new InvalidOperationException("Creating a download buffer failed: " + Sdl.Error)); return; }
        var region = new Sdl.TextureRegion { Texture = d.Texture.Handle, MipLevel = (uint)d.Level, Layer = (uint)d.Layer,
            X = (uint)d.X, Y = (uint)d.Y, W = (uint)d.Width, H = (uint)d.Height, D = 1 };
        var info = new Sdl.TextureTransferInfo { TransferBuffer = d.Transfer };
        Sdl.DownloadFromTexture(copy, &region, &info);
        // Only readbacks that actually got a download recorded join _recorded, so Submit's fence
        // covers exactly these.
        _recorded.Add(d);
    }

    // Submit the frame's command buffer; with readbacks recorded, a fence is acquired so they can be polled.
    internal bool Submit(nint commandBuffer)
    {
        // Without recorded readbacks no fence is needed, so nothing joins _inFlight and there is
        // nothing to release later.
        if (_recorded.Count == 0) return Sdl.SubmitCommandBuffer(commandBuffer);
        nint fence = Sdl.SubmitCommandBufferAndAcquireFence(commandBuffer);
        // The list is copied before clearing, because _recorded is reused for the next frame while
        // this batch waits on its fence.
        var done = _recorded.ToList();
        _recorded.Clear();
        // Without a fence nothing could ever report these copies as done, so their tasks are
        // failed here instead of being left pending.
        if (fence == 0)
        {
            // The device refused the buffer: its downloads would otherwise wait forever.
            foreach (var d in done) d.Done.TrySetException(new GpuLostException("The GPU refused the readback's command buffer"));
            return false;
        }
        _inFlight.Add((fence, done));
        return true;
    }

    // Each frame: a submission whose fence has cleared has its copies' bytes moved out and the pending
    // Downloads resolved (back on the main thread - the completed task usually continues elsewhere).
    internal unsafe void PollDownloads()
    {
        for (int i = 0; i < _inFlight.Count; i++)
        {
            var (fence, dones) = _inFlight[i];
            // An uncleared fence is skipped rather than waited on, so polling never blocks the
            // frame; later entries may still clear first and be resolved out of order.
            if (!Sdl.QueryFence(Device, fence)) continue;
            foreach (var d in dones)
            {
                var data = new byte[d.Bytes];
                // The fence has cleared, so the GPU has finished writing the download buffer;
                // mapping it now reads the finished bytes. Each transfer buffer is released right
                // after its copy, so a Download is resolved once and its Transfer is never used
                // again.
                new ReadOnlySpan<byte>(Sdl.MapTransferBuffer(Device, d.Transfer, false), d.Bytes).CopyTo(data);
                Sdl.UnmapTransferBuffer(Device, d.Transfer);
                Sdl.ReleaseTransferBuffer(Device, d.Transfer);
                d.Done.TrySetResult(new GpuPixels(data, d.Width, d.Height, d.Texture.Format));
            }
            Sdl.ReleaseFence(Device, fence);
            // Removing during the forward walk: i-- keeps the next entry from being skipped after
            // RemoveAt shifts the list down.
            _inFlight.RemoveAt(i--);
        }
    }

    // The device is going: anything not yet done has no device to finish on; fail it rather than stall.
    void FailOutstanding()
    {
        foreach (var req in _pending)
            if (req is Download d) d.Done.TrySetException(new GpuLostException("The GPU device was replaced before the readback ran"));
        foreach (var d in _recorded) d.Done.TrySetException(new GpuLostException("The GPU device was replaced before the readback ran"));
        foreach (var (_, dones) in _inFlight) foreach (var d in dones) d.Done.TrySetException(new GpuLostException("The GPU device was replaced before the readback finished"));
        // All three lists are emptied after failing, so nothing from the old device is flushed,
        // submitted or polled on the new one.
        _pending.Clear(); _recorded.Clear(); _inFlight.Clear();
    }

    internal sealed class Download
    {
        public required GpuTexture Texture { get; init; }
        public required int Level { get; init; }
        public required int Layer { get; init; }
        public required int X { get; init; }
        public required int Y { get; init; }
        public required int Width { get; init; }
        public required int Height { get; init; }
        public required int Bytes { get; init; }
        public nint Transfer;
        /// <summary>
        /// Continuations run asynchronously so a caller awaiting the readback never resumes inside
        /// the frame's poll loop on the main thread.
        /// </summary>
        public readonly TaskCompletionSource<GpuPixels> Done = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>
    /// Begins a load against this device (see GpuLoad).
    /// </summary>
    public GpuLoad BeginLoad() { RequireDevice(); return new GpuLoad(this); }

    /// <summary>
    /// Whether this device supports a format for the given usage and texture type. False without a device.
    /// </summary>
    public bool SupportsFormat(TextureFormat format, TextureUsage usage, TextureType type = TextureType.Texture2D)
        => Available && Sdl.TextureSupportsFormat(Device, (uint)format, (uint)type, (uint)usage);

    /// <summary>
    /// The most samples this device supports for the format (8, else 4, else 2).
    /// 1 without a device or when none is supported.
    /// </summary>
    public int MaxSamples(TextureFormat format)
    {
        if (!Available) return 1;
        foreach (int samples in new[] { 8, 4, 2 })
            if (Sdl.TextureSupportsSampleCount(Device, (uint)format, Sdl.SampleCountOf(samples))) return samples;
        return 1;
    }

    // Called at the frame seam, main thread: when the device was replaced, outstanding readbacks fail and
    // Lost (then Restored, with a new device) is raised. Retired resources' handles are released here;
    // returns whether the device was replaced.
    internal unsafe bool Update()
    {
        // Touching Device forces the lazy lookup before the generation compare, so the first frame
        // compares against a real generation rather than 0.
        _ = Device; // lazy: the first fetch is here, on the main thread
        bool replaced = false;
        uint now = PrismNative.GpuGeneration();
        if (now != Generation)
        {
            replaced = true;
            Generation = now;
            _device = (nint)PrismNative.GpuDevice(); // the new one, on the main thread
            // Handles retired against the old device are dropped, not released: releasing them on
            // the new device would hand it handles it never made.
            _retired.Clear();                    // gone: no release is owed on a lost device
            // Must run before Lost, so handlers already see every outstanding readback task failed
            // rather than still pending.
            FailOutstanding();                   // pending downloads have no device to finish on
            Prism.Diagnostics.Log.Warning($"prism: the GPU device was replaced; viewports re-create their resources ({(Available ? Driver : "none now")})\n");
            Lost?.Invoke();
            // Restored is raised only when the replacement actually produced a device; with none,
            // handlers get Lost alone.
            if (Available) Restored?.Invoke();
        }
        while (_retired.TryDequeue(out var gone)) gone.Target.Release(_device, gone.Handle);
        if (Available) PollDownloads(); // each frame: completed readbacks' bytes are resolved back here
        return replaced;
    }

    internal void Retire(GpuResource resource, nint handle)
    {
        if (handle != 0) _retired.Enqueue((resource, handle));
    }

    // === Creation (main thread) ===
    public unsafe GpuTexture CreateTexture(in TextureDescription description)
    {
        // Levels of 0 means a full chain: a 256x100 texture gets 1 + floor(log2 256) = 9 levels.
        var d = description.Levels > 0 ? description : description with { Levels = MipCount(description.Width, description.Height) };
        var handle = CreateRaw(d);
        return new GpuTexture(this, handle, d);
    }

    internal unsafe nint CreateRaw(in TextureDescription d)
    {
        if (!Available) throw new InvalidOperationException("The GPU isn't available (the D3D9 backend, or no device)");
        int levels = d.Levels > 0 ? d.Levels : MipCount(d.Width, d.Height);
        var info = new Sdl.TextureCreateInfo
        {
            Type = (uint)d.Type, Format = (uint)d.Format, Usage = (uint)d.Usage,
            Width = (uint)Math.Max(1, d.Width), Height = (uint)Math.Max(1, d.Height),
            LayerCountOrDepth = (uint)(d.Type == TextureType.Cube ? 6 : Math.Max(1, d.Layers)),
            NumLevels = (uint)levels, SampleCount = Sdl.SampleCountOf(d.Samples),
        };
        var handle = Sdl.CreateTexture(Device, &info);
        if (handle == 0) throw new InvalidOperationException($"Creating a {d.Format} texture ({d.Width}x{d.Height}) failed: {Sdl.Error}");
        return handle;
    }

    /// <summary>
    /// Counts halvings of the larger side down to 1, for example 1000 gives 1 + 9 = 10; 0 or
    /// negative sizes clamp to 1 level.
    /// </summary>
    public static int MipCount(int width, int height)
        => 1 + (int)Math.Floor(Math.Log2(Math.Max(1, Math.Max(width, height))));

    public unsafe GpuBuffer CreateBuffer(BufferUsage usage, int bytes)
    {
        RequireDevice();
        // A size below 4 bytes is raised to 4 for the device, while the GpuBuffer still records
        // the requested size.
        var info = new Sdl.BufferCreateInfo { Usage = (uint)usage, Size = (uint)Math.Max(4, bytes) };
        var handle = Sdl.CreateBuffer(Device, &info);
        if (handle == 0) throw new InvalidOperationException($"Creating a {usage} buffer of {bytes} bytes failed: {Sdl.Error}");
        return new GpuBuffer(this, handle, usage, bytes);
    }

    public unsafe GpuSampler CreateSampler(in SamplerDescription d)
    {
        RequireDevice();
        var info = new Sdl.SamplerCreateInfo
        {
            MinFilter = (uint)d.MinFilter, MagFilter = (uint)d.MagFilter, MipmapMode = (uint)d.MipFilter,
            AddressModeU = (uint)d.AddressU, AddressModeV = (uint)d.AddressV, AddressModeW = (uint)d.AddressW,
            MipLodBias = d.MipLodBias, MaxAnisotropy = Math.Max(1f, d.Anisotropy), EnableAnisotropy = (byte)(d.Anisotropy > 1 ? 1 : 0),
            CompareOp = (uint)(d.Compare ?? CompareOp.Always), EnableCompare = (byte)(d.Compare is not null ? 1 : 0),
            MinLod = d.MinLod, MaxLod = d.MaxLod,
        };
        var handle = Sdl.CreateSampler(Device, &info);
        if (handle == 0) throw new InvalidOperationException($"Creating a sampler failed: {Sdl.Error}");
        return new GpuSampler(this, handle, d);
    }

    /// <summary>
    /// What a name plus entry resolves to in this app's compiled shader blobs, created on this device;
    /// throws when the app carries no such shader.
    /// </summary>
    public GpuShader LoadShader(string name, string entry, string? variant = null)
    {
        RequireDevice();
        var info = ShaderLibrary.Find(name, entry, variant)
            ?? throw new InvalidOperationException($"No compiled shader {ShaderLibrary.Normalize(name)} / {entry}{(variant is null ? "" : " / " + variant)} in the app " +
                $"(compiled: {string.Join(", ", ShaderLibrary.Available().DefaultIfEmpty("none"))})");
        GpuShader shader = new(this, CreateShaderRaw(info), info);

        // Only weak references are kept, so registering a shader for reload never keeps it alive.
        lock (_live) _live.Add(new WeakReference<GpuResource>(shader));
        return shader;
    }

    /// <summary>
    /// Reload: re-create each live shader from the app's compiled shaders, then re-create every pipeline
    /// built from a replaced one. Main-thread, cold path.
    /// </summary>
    internal void ReloadShaders()
    {
        List<GpuResource> resources;

        lock (_live)
        {
            // Dead or disposed entries are pruned first, so the reload only touches resources
            // still in use.
            _live.RemoveAll(w => !w.TryGetTarget(out var r) || r.IsDisposed);
            resources = _live.Select(w => w.TryGetTarget(out var r) ? r : null).OfType<GpuResource>().ToList();
        }

        HashSet<GpuShader> replaced = [];
        foreach (GpuShader shader in resources.OfType<GpuShader>())
        {
            var info = ShaderLibrary.Find(shader.Name, shader.Entry, shader.Variant);
            // A shader whose name no longer resolves keeps its current handle instead of failing.
            if (info is null) continue;
            try
            {
                nint handle = CreateShaderRaw(info);
                // Info and the handle change only after creation succeeds, so a failed compile
                // leaves the old shader fully in place.
                shader.Info = info;
                shader.Replace(handle);
                replaced.Add(shader);
            }
            catch (InvalidOperationException ex) { Prism.Diagnostics.Log.Warning($"prism: shader reload: {ex.Message}\n"); }
        }

        // Shaders are rebuilt before pipelines, because a pipeline rebuild reads the shaders' new
        // handles.
        foreach (GpuPipeline pipeline in resources.OfType<GpuPipeline>())
            if (replaced.Contains(pipeline.Description.VertexShader) || replaced.Contains(pipeline.Description.FragmentShader))
                try { pipeline.Replace(CreatePipelineRaw(pipeline.Description)); }
                catch (InvalidOperationException ex) { Prism.Diagnostics.Log.Warning($"prism: shader reload: {ex.Message}\n"); }
    }

    public GpuPipeline CreatePipeline(PipelineDescription description)
    {
        RequireDevice();
        GpuPipeline pipeline = new(this, CreatePipelineRaw(description), description);

        lock (_live) _live.Add(new WeakReference<GpuResource>(pipeline));
        return pipeline;
    }

    internal unsafe nint CreatePipelineRaw(PipelineDescription d)
    {
        if (d.VertexShader.Stage != ShaderStage.Vertex || d.FragmentShader.Stage != ShaderStage.Fragment)
            throw new ArgumentException("A pipeline takes a vertex shader and a fragment shader");
        int colorCount = d.Targets.Colors.Length;
        // Between 1 and 4 colour targets; the stackalloc below is sized by this count.
        if (colorCount is < 1 or > 4) throw new ArgumentException("A pipeline draws into 1 to 4 colour targets");
        int attrCount = d.VertexBuffers.Sum(b => b.Attributes.Length);

        // At least one element is allocated, so a pipeline with no vertex buffers still passes a
        // valid pointer.
        var buffers = stackalloc Sdl.VertexBufferDescription[Math.Max(1, d.VertexBuffers.Length)];
        var attrs = stackalloc Sdl.VertexAttribute[Math.Max(1, attrCount)];
        int a = 0;

        for (int i = 0; i < d.VertexBuffers.Length; i++)
        {
            var layout = d.VertexBuffers[i];
            buffers[i] = new Sdl.VertexBufferDescription
            {
                Slot = (uint)i, Pitch = (uint)layout.Stride,
                InputRate = (uint)(layout.PerInstance ? 1 : 0),
            };
            foreach (var attribute in layout.Attributes)
                attrs[a++] = new Sdl.VertexAttribute { Location = (uint)attribute.Location, BufferSlot = (uint)i, Format = (uint)attribute.Format, Offset = (uint)attribute.Offset };
        }

        var colors = d.Targets.Colors;
        var targets = stackalloc Sdl.ColorTargetDescription[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            // Without a blend, the default factors fill the struct but EnableBlend stays 0, so
            // they have no effect.
            var blend = colors[i].Blend ?? default;
            targets[i] = new Sdl.ColorTargetDescription
            {
                Format = (uint)colors[i].Format,
                BlendState = new Sdl.ColorTargetBlendState
                {
                    EnableBlend = (byte)(colors[i].Blend is not null ? 1 : 0),
                    SrcColorBlendFactor = (uint)blend.SrcColor, DstColorBlendFactor = (uint)blend.DstColor, ColorBlendOp = (uint)blend.ColorOp,
                    SrcAlphaBlendFactor = (uint)blend.SrcAlpha, DstAlphaBlendFactor = (uint)blend.DstAlpha, AlphaBlendOp = (uint)blend.AlphaOp,
                    ColorWriteMask = (byte)colors[i].WriteMask,
                    EnableColorWriteMask = (byte)(colors[i].WriteMask != ColorMask.All ? 1 : 0),
                },
            };
        }

        var depth = d.Depth;
        var stencil = depth.Stencil ?? new StencilFace();
        var stencilState = new Sdl.StencilOpState
        {
            FailOp = (uint)stencil.Fail, PassOp = (uint)stencil.Pass, DepthFailOp = (uint)stencil.DepthFail, CompareOp = (uint)stencil.Compare,
        };

        var info = new Sdl.GraphicsPipelineCreateInfo
        {
            VertexShader = d.VertexShader.Handle,
            FragmentShader = d.FragmentShader.Handle,
            VertexInputState = new Sdl.VertexInputState { VertexBufferDescriptions = buffers, NumVertexBuffers = (uint)d.VertexBuffers.Length, VertexAttributes = attrs, NumVertexAttributes = (uint)a },
            PrimitiveType = (uint)d.Primitive,
            RasterizerState = new Sdl.RasterizerState
            {
                FillMode = (uint)d.Fill, CullMode = (uint)d.Cull, FrontFace = (uint)d.FrontFace,
                DepthBiasConstantFactor = depth.BiasConstant, DepthBiasSlopeFactor = depth.BiasSlope, DepthBiasClamp = depth.BiasClamp,
                EnableDepthBias = (byte)(depth.BiasConstant != 0 || depth.BiasSlope != 0 ? 1 : 0),
                EnableDepthClip = (byte)(d.DepthClip ? 1 : 0),
            },
            MultisampleState = new Sdl.MultisampleState { SampleCount = Sdl.SampleCountOf(d.Targets.Samples), EnableAlphaToCoverage = (byte)(d.AlphaToCoverage ? 1 : 0) },
            DepthStencilState = new Sdl.DepthStencilState
            {
                EnableDepthTest = (byte)(depth.Test && d.Targets.DepthFormat is not null ? 1 : 0),
                EnableDepthWrite = (byte)(depth.Write && d.Targets.DepthFormat is not null ? 1 : 0),
                CompareOp = (uint)depth.Compare,
                EnableStencilTest = (byte)(depth.Stencil is not null && d.Targets.DepthFormat is not null ? 1 : 0),
                FrontStencilState = stencilState, BackStencilState = stencilState,
                CompareMask = depth.StencilReadMask, WriteMask = depth.StencilWriteMask,
            },
            TargetInfo = new Sdl.GraphicsPipelineTargetInfo
            {
                ColorTargetDescriptions = targets, NumColorTargets = (uint)colors.Length,
                DepthStencilFormat = (uint)d.Targets.DepthFormat.GetValueOrDefault(), HasDepthStencilTarget = (byte)(d.Targets.DepthFormat is not null ? 1 : 0),
            },
        };

        var pipeline = Sdl.CreateGraphicsPipeline(Device, &info);
        if (pipeline == 0) throw new InvalidOperationException($"Creating a pipeline ({d.VertexShader.Name}: {d.VertexShader.Entry} + {d.FragmentShader.Entry}) failed: {Sdl.Error}");
        return pipeline;
    }

    // === Upload (main thread; records, ends on the frame's command buffer) ===
    public void Upload<T>(GpuBuffer buffer, ReadOnlySpan<T> data, int offset = 0, bool cycle = false) where T : unmanaged
    {
        var bytes = MemoryMarshal.AsBytes(data);
        CheckBufferUpload(buffer, bytes.Length, offset);
        // The data is staged now, so the caller may reuse its span at once; the copy itself waits
        // for the frame's copy pass.
        _pending.Add(new PendingUpload(Stage(bytes), buffer, offset, bytes.Length, 0, 0, cycle));
    }

    public void Upload(GpuTexture texture, ReadOnlySpan<byte> data, int level = 0, int layer = 0, bool cycle = false)
    {
        CheckTextureUpload(texture, data.Length, level, layer);
        _pending.Add(new PendingUpload(Stage(data), texture, 0, data.Length, level, layer, cycle));
    }

    internal static void CheckBufferUpload(GpuBuffer buffer, int length, int offset)
    {
        if (offset < 0 || offset + length > buffer.Size) throw new ArgumentOutOfRangeException(nameof(length), $"{length} bytes at {offset} don't fit a {buffer.Size}-byte buffer");
    }

    internal static void CheckTextureUpload(GpuTexture texture, int length, int level, int layer)
    {
        // A texture upload must cover the whole level: a 64x64 Rgba16F level 1 takes 32 * 32 * 8 =
        // 8192 bytes exactly.
        int expected = TextureBytes(texture.Format, Math.Max(1, texture.Width >> level), Math.Max(1, texture.Height >> level));
        if (length != expected) throw new ArgumentException($"Level {level} of a {texture.Width}x{texture.Height} {texture.Format} texture takes {expected} bytes, not {length}");
        int layers = texture.Description.Type == TextureType.Cube ? 6 : texture.Description.Layers;
        if (layer < 0 || layer >= Math.Max(1, layers)) throw new ArgumentOutOfRangeException(nameof(layer));
    }

    // Bytes for a w x h level of a format: the BC footprints (4x4 blocks), else texel size times texel count
    // (4 bytes for any format not listed).
    public static int TextureBytes(TextureFormat format, int w, int h) => format switch
    {
        TextureFormat.Bc1 or TextureFormat.Bc4 or TextureFormat.Bc1Srgb => ((w + 3) / 4) * ((h + 3) / 4) * 8,
        TextureFormat.Bc2 or TextureFormat.Bc3 or TextureFormat.Bc5 or TextureFormat.Bc7
            or TextureFormat.Bc2Srgb or TextureFormat.Bc3Srgb or TextureFormat.Bc7Srgb => ((w + 3) / 4) * ((h + 3) / 4) * 16,
        TextureFormat.R8 => w * h,
        TextureFormat.Rg8 or TextureFormat.R16F or TextureFormat.D16 => w * h * 2,
        TextureFormat.Rg16F => w * h * 4,
        TextureFormat.Rgba16F => w * h * 8,
        TextureFormat.Rgba32F => w * h * 16,
        _ => w * h * 4,
    };

    // The staged bytes, mapped into a transfer buffer (its own buffer per upload keeps the recording
    // independent of the caller's span, which may be freed before the frame's copy pass runs).
    internal unsafe nint Stage(ReadOnlySpan<byte> data)
    {
        RequireDevice();
        // Zero-length data still gets a 4-byte transfer buffer, since the device is never asked
        // for a zero-size one.
        var info = new Sdl.BufferCreateInfo { Usage = 0, Size = (uint)Math.Max(4, data.Length) };
        var transfer = Sdl.CreateTransferBuffer(Device, &info);
        if (transfer == 0) throw new InvalidOperationException($"Creating a {data.Length}-byte transfer buffer failed: {Sdl.Error}");
        var map = Sdl.MapTransferBuffer(Device, transfer, false);
        data.CopyTo(new Span<byte>(map, data.Length));
        Sdl.UnmapTransferBuffer(Device, transfer);
        return transfer;
    }

    internal unsafe void Record(nint copy, PendingUpload u)
    {
        if (!u.Destination.IsDisposed)
        {
            if (u.Destination is GpuBuffer buffer)
            {
                var source = new Sdl.TransferBufferLocation { TransferBuffer = u.Transfer };
                var region = new Sdl.BufferRegion { Buffer = buffer.Handle, Offset = (uint)u.Offset, Size = (uint)u.Size };
                Sdl.UploadToBuffer(copy, &source, &region, u.Cycle);
            }
            else if (u.Destination is GpuTexture texture)
            {
                int w = Math.Max(1, texture.Width >> u.Level), h = Math.Max(1, texture.Height >> u.Level);
                var source = new Sdl.TextureTransferInfo { TransferBuffer = u.Transfer };
                var region = new Sdl.TextureRegion { Texture = texture.Handle, MipLevel = (uint)u.Level, Layer = (uint)u.Layer, W = (uint)w, H = (uint)h, D = 1 };
                Sdl.UploadToTexture(copy, &source, &region, u.Cycle);
            }
        }
        // Released whether or not the destination was still alive, so a staged buffer never
        // outlives its one copy pass.
        Sdl.ReleaseTransferBuffer(Device, u.Transfer);
    }

    internal readonly record struct PendingUpload(nint Transfer, GpuResource Destination, int Offset, int Size, int Level, int Layer, bool Cycle);

    void RequireDevice()
    {
        if (!Available) throw new InvalidOperationException("The GPU isn't available (the D3D9 backend, or no device)");
    }

    GpuTexture IGpu.CreateTexture(in TextureDescription description) => CreateTexture(in description);
    GpuSampler IGpu.CreateSampler(in SamplerDescription description) => CreateSampler(in description);
}
