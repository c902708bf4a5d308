using System;
using System.Threading.Tasks;

namespace Prism.Desktop.Graphics;

/// <summary>The GPU surface a viewport renders with: resources, uploads and readbacks.</summary>
/// <remarks>
/// A GPU loss raises <see cref="Lost"/>, and <see cref="Restored"/> once a replacement device is ready, so that
/// resource owners rebuild. <see cref="BeginLoad"/> starts a batch of loading work.
/// </remarks>
public interface IGpu
{
    /// <summary>Whether a GPU device is available.</summary>
    bool Available { get; }

    /// <summary>The name of the GPU driver in use.</summary>
    string Driver { get; }

    /// <summary>The device's native handle.</summary>
    nint Handle { get; }

    /// <summary>
    /// Raised when the device is lost, so owners can drop resources made on it.
    /// </summary>
    event Action? Lost;
    /// <summary>
    /// Raised once a replacement device is ready, for owners to recreate resources.
    /// </summary>
    event Action? Restored;

    bool SupportsFormat(TextureFormat format, TextureUsage usage, TextureType type = TextureType.Texture2D);
    int MaxSamples(TextureFormat format);
    GpuTexture CreateTexture(in TextureDescription description);
    GpuBuffer CreateBuffer(BufferUsage usage, int bytes);
    GpuSampler CreateSampler(in SamplerDescription description);
    GpuShader LoadShader(string name, string entry, string? variant = null);
    GpuPipeline CreatePipeline(PipelineDescription description);
    /// <summary>
    /// A buffer offset is in bytes, whatever T is.
    /// </summary>
    void Upload<T>(GpuBuffer buffer, ReadOnlySpan<T> data, int offset = 0, bool cycle = false) where T : unmanaged;
    void Upload(GpuTexture texture, ReadOnlySpan<byte> data, int level = 0, int layer = 0, bool cycle = false);
    void GenerateMips(GpuTexture texture);

    /// <summary>Reads a texture's pixels back, completing once the GPU has written them.</summary>
    Task<GpuPixels> ReadAsync(GpuTexture texture, int level = 0, int layer = 0,
        (int X, int Y, int Width, int Height)? region = null);

    GpuLoad BeginLoad();
}
