using System.Collections.Concurrent;
using System.Threading;

namespace Prism.Desktop.Graphics;

/// <summary>
/// The full description of a texture: format, dimensions, how it is used, and its layer count.
/// Usage is fixed at creation because SDL needs it then.
/// </summary>
/// <param name="Type">
/// A 2D array or cube texture carries one mip chain per layer, each layer <see cref="Width"/>×
/// <see cref="Height"/>; uploads name the layer to fill.
/// </param>
/// <param name="Samples">
/// The per-pixel sample count, 1, 2 or 4. Above 1 SDL makes the texture the multisample source: it
/// cannot be filtered, stored to, or given mips, resolves go through color targets, and nothing
/// uploads into it.
/// </param>
public record struct TextureDescription(
    TextureFormat Format,
    int Width,
    int Height,
    TextureUsage Usage = TextureUsage.Sampler,
    TextureType Type = TextureType.Texture2D,
    int Levels = 1,
    int Layers = 1,
    int Samples = 1);

/// <summary>
/// Base for every owned GPU object: releases its handle once, through the Gpu's retirement queue,
/// and goes stale when the device generation changes.
/// </summary>
public abstract class GpuResource : IDisposable
{
    nint _handle;
    readonly uint _generation;
    /// <summary>
    /// 0 while live, 1 once disposed.
    /// </summary>
    int _disposed; // Interlocked.Exchange in Dispose: two racing disposers must retire once, not twice

    internal Gpu Gpu { get; }

    /// <summary>The live SDL handle. Read this handle and then use it on the same thread.</summary>
    public nint Handle
    {
        get
        {
            // Also throws for a resource outliving a device reset, whose handle would be
            // meaningless on the new device.
            ObjectDisposedException.ThrowIf(IsDisposed, this);
            return _handle;
        }
    }

    /// <summary>
    /// True after Dispose or after the Gpu moved to a new generation, so stale resources read as
    /// disposed without being touched.
    /// </summary>
    public bool IsDisposed => Volatile.Read(ref _disposed) != 0 || _generation != Gpu.Generation;

    public void Dispose()
    {
        // Only the first caller proceeds; later and racing calls return without retiring again.
        if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
        // A resource from a torn-down device is not retired: its handle belonged to the old device.
        if (_generation == Gpu.Generation) Gpu.Retire(this, _handle);
        // Cleared even when not retired, so the old device's handle can no longer be read back.
        _handle = 0;
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Changes what the resource references and queues the old handle for release like any other
    /// retirement. Every holder of the object sees the new handle on its next use; the new handle
    /// must come from the running Gpu instance, since the generation is kept.
    /// </summary>
    internal void Replace(nint handle)
    {
        // The old handle is retired rather than released directly, so work already recorded with
        // it can finish first.
        var old = _handle;
        _handle = handle;
        Gpu.Retire(this, old);
    }

    /// <summary>
    /// Called by the Gpu when a retired handle is due, with the device that owns it.
    /// </summary>
    internal abstract void Release(nint device, nint handle);

    /// <summary>
    /// The generation is fixed here; a later device replacement makes this object report disposed.
    /// </summary>
    private protected GpuResource(Gpu gpu, nint handle)
    {
        Gpu = gpu;
        _handle = handle;
        _generation = gpu.Generation;
    }
}

/// <summary>
/// An owned texture. Asset code holds the object and reaches through <see cref="GpuResource.Handle"/> at every
/// use, so the storage can be swapped underneath without every holder re-wiring.
/// Read the handle at each use rather than caching it.
/// </summary>
public sealed class GpuTexture : GpuResource
{
    internal GpuTexture(Gpu gpu, nint handle, in TextureDescription description) : base(gpu, handle)
    {
        Description = description;
    }

    public TextureDescription Description { get; }
    public TextureFormat Format => Description.Format;
    public int Width => Description.Width;
    public int Height => Description.Height;

    internal override void Release(nint device, nint handle) => Sdl.ReleaseTexture(device, handle);
}

public sealed class GpuBuffer : GpuResource
{
    internal GpuBuffer(Gpu gpu, nint handle, BufferUsage usage, int size) : base(gpu, handle)
    {
        Usage = usage;
        Size = size;
    }

    public BufferUsage Usage { get; }
    public int Size { get; }

    internal override void Release(nint device, nint handle) => Sdl.ReleaseBuffer(device, handle);
}

public record struct SamplerDescription(
    Filter MinFilter = Filter.Linear,
    Filter MagFilter = Filter.Linear,
    MipFilter MipFilter = MipFilter.Linear,
    AddressMode AddressU = AddressMode.Repeat,
    AddressMode AddressV = AddressMode.Repeat,
    AddressMode AddressW = AddressMode.Repeat,
    float Anisotropy = 1f,
    CompareOp? Compare = null,
    float MipLodBias = 0f,
    float MinLod = 0f,
    float MaxLod = 1000f)
{
    /// <summary>
    /// A parameterless struct constructor would otherwise zero every field and skip the defaults
    /// above, giving nearest filtering and MaxLod 0.
    /// </summary>
    public SamplerDescription() : this(MinFilter: Filter.Linear) { }

    public static SamplerDescription LinearRepeat => new();
    /// <summary>
    /// All three axes are clamped so the preset also holds for 3D and cube sampling.
    /// </summary>
    public static SamplerDescription LinearClamp => new() { AddressU = AddressMode.ClampToEdge, AddressV = AddressMode.ClampToEdge, AddressW = AddressMode.ClampToEdge };
    public static SamplerDescription PointClamp => new()
    {
        MinFilter = Filter.Nearest,
        MagFilter = Filter.Nearest,
        MipFilter = MipFilter.Nearest,
        AddressU = AddressMode.ClampToEdge,
        AddressV = AddressMode.ClampToEdge,
        AddressW = AddressMode.ClampToEdge,
    };
}

public sealed class GpuSampler : GpuResource
{
    internal GpuSampler(Gpu gpu, nint handle, in SamplerDescription description) : base(gpu, handle)
    {
        Description = description;
    }

    public SamplerDescription Description { get; }

    internal override void Release(nint device, nint handle) => Sdl.ReleaseSampler(device, handle);
}

public sealed class GpuShader : GpuResource
{
    internal GpuShader(Gpu gpu, nint handle, ShaderInfo info) : base(gpu, handle) => Info = info;

    /// <summary>
    /// Settable so shader replacement can update the reflected counts alongside the new handle.
    /// </summary>
    internal ShaderInfo Info { get; set; }

    public ShaderStage Stage => Info.Stage;
    public string Name => Info.Name;
    public string Entry => Info.Entry;
    public string Variant => Info.Variant;
    /// <summary>Resource counts the pipeline binder must honour.</summary>
    public int Samplers => (int)Info.Samplers;
    public int StorageTextures => (int)Info.StorageTextures;
    public int StorageBuffers => (int)Info.StorageBuffers;
    public int UniformBuffers => (int)Info.UniformBuffers;

    internal override void Release(nint device, nint handle) => Sdl.ReleaseShader(device, handle);
}

public readonly record struct VertexAttribute(int Location, VertexFormat Format, int Offset);

public sealed record VertexBufferLayout(int Stride, VertexAttribute[] Attributes, bool PerInstance = false);
