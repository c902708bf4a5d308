using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Prism.Desktop.Graphics;

/// <summary>
/// Bulk resource loading: many uploads and mip generations in one command buffer, one queue submit,
/// and an <see cref="SubmitAsync">asynchronous wait</see> that never stalls the thread that recorded
/// the upload. Dispose without submitting to abandon the recording.
/// </summary>
public sealed class GpuLoad : IDisposable
{
    readonly Gpu _gpu;
    readonly uint _generation;
    nint _cmd;
    nint _copy;
    bool _submitted;

    internal GpuLoad(Gpu gpu)
    {
        _gpu = gpu;
        _generation = gpu.Generation;
        _cmd = Sdl.AcquireCommandBuffer(gpu.Device);
        if (_cmd == 0) throw new InvalidOperationException("SDL_AcquireGPUCommandBuffer failed: " + Sdl.Error);
    }

    /// <summary>
    /// Opens the copy pass lazily and reuses it, so consecutive uploads share one pass until a mip
    /// generation or the submit closes it.
    /// </summary>
    nint Copy()
    {
        ObjectDisposedException.ThrowIf(_cmd == 0 || _submitted, this);
        // A load recorded against a replaced device would submit into a command buffer the new
        // device never issued, so it fails here instead.
        if (_gpu.Generation != _generation) throw new GpuLostException("The GPU device was replaced during the load");
        return _copy != 0 ? _copy : _copy = Sdl.BeginCopyPass(_cmd);
    }

    public void Upload<T>(GpuBuffer buffer, ReadOnlySpan<T> data, int offset = 0) where T : unmanaged
    {
        var bytes = MemoryMarshal.AsBytes(data);
        Gpu.CheckBufferUpload(buffer, bytes.Length, offset);
        _gpu.Record(Copy(), new(_gpu.Stage(bytes), buffer, offset, bytes.Length, 0, 0, false));
    }

    public void Upload(GpuTexture texture, ReadOnlySpan<byte> data, int level = 0, int layer = 0)
    {
        Gpu.CheckTextureUpload(texture, data.Length, level, layer);
        _gpu.Record(Copy(), new(_gpu.Stage(data), texture, 0, data.Length, level, layer, false));
    }

    /// <summary>Fills every mip level from the uploaded base level, on the GPU.</summary>
    public void GenerateMips(GpuTexture texture)
    {
        Gpu.CheckMips(texture);
        // Copy is called for its checks; the pass it may open is closed at once below.
        Copy(); // validates the load; mip generation cannot overlap an open copy pass
        Sdl.EndCopyPass(_copy);
        _copy = 0;
        Sdl.GenerateMipmaps(_cmd, texture.Handle);
    }

    /// <summary>Submits everything recorded and completes when the GPU has finished it.</summary>
    public unsafe Task SubmitAsync()
    {
        ObjectDisposedException.ThrowIf(_cmd == 0 || _submitted, this);
        // SDL rejects a submit while a copy pass is still open, so any pending pass ends first.
        if (_copy != 0) { Sdl.EndCopyPass(_copy); _copy = 0; }
        // Marked before the submit so a failed submission still leaves the load unusable rather
        // than resubmittable.
        _submitted = true;
        var fence = Sdl.SubmitCommandBufferAndAcquireFence(_cmd);
        _cmd = 0; // consumed by the submission
        if (fence == 0) return Task.FromException(new GpuLostException("The GPU refused the load: " + Sdl.Error));
        // Captured outside the torvalio so the wait uses the device the fence came from.
        var device = _gpu.Device;
        // The fence wait runs on the thread pool so the recording thread never blocks on the GPU.
        return Task.Run(() =>
        {
            var handle = fence;
            Sdl.WaitForFences(device, true, &handle, 1);
            Sdl.ReleaseFence(device, handle);
            // The fence can signal on a device that was torn down meanwhile; the uploaded contents
            // are then gone.
            if (_gpu.Generation != _generation) throw new GpuLostException("The GPU device was replaced during the load");
        });
    }

    public void Dispose()
    {
        if (_cmd == 0) return; // submitted, or already abandoned
        // SDL requires the copy pass ended before its command buffer is cancelled.
        if (_copy != 0) Sdl.EndCopyPass(_copy);
        Sdl.CancelCommandBuffer(_cmd);
        _cmd = 0;
    }
}
