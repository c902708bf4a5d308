using System.Collections.Concurrent;
using System.Globalization;
using Prism.Diagnostics;
using Prism.Host.Native;
using Prism.UI;
using StbImageSharp;

namespace Prism.Host;

/// <summary>
/// The images panels paint, for every root of a session: files decoded in the background and
/// handed to the native side under an id, and the engine textures (prism-engine://handle/...) that
/// the native side binds itself. A file image is null until its decode finishes; the frame that
/// uploads it hands every root a new <see cref="View"/>, which makes its panels paint again.
/// </summary>
public sealed unsafe class ImageStore : IUiTextureProvider
{
    readonly NativeApi* _api;
    readonly Dictionary<string, UiTexture?> _images = new(StringComparer.Ordinal);
    readonly ConcurrentQueue<(string Path, ImageResult? Image)> _decoded = new();
    uint _nextId = 1;
    int _pending;

    internal ImageStore(NativeApi* api) => _api = api;

    /// <summary>Decodes started and not yet uploaded.</summary>
    public int PendingJobs => Volatile.Read(ref _pending);

    /// <summary>Files are found from the application's folder when the path is relative.</summary>
    public string BaseDirectory { get; set; } = AppContext.BaseDirectory;

    public UiTexture Load(string path)
    {
        if (string.IsNullOrEmpty(path)) return null!;
        if (_images.TryGetValue(path, out var known)) return known!;
        if (path.StartsWith(EngineImage.Scheme, StringComparison.OrdinalIgnoreCase))
            return (_images[path] = EngineImage.Parse(path))!;
        _images[path] = null;
        string file = Path.IsPathRooted(path) ? path : Path.Combine(BaseDirectory, path);
        Interlocked.Increment(ref _pending);
        _ = Task.Run(() =>
        {
            ImageResult? image = null;
            try
            {
                using var stream = File.OpenRead(file);
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception e)
            {
                Log.Warning($"prism: image {path}: {e.Message}\n");
            }
            _decoded.Enqueue((path, image));
        });
        return null!;
    }

    /// <summary>The store as a root's texture provider. Panels keep what they painted until their
    /// provider changes, so each arrival of images gives the roots a new view of the same store.</summary>
    public IUiTextureProvider View() => new StoreView(this);

    sealed class StoreView(ImageStore store) : IUiTextureProvider
    {
        public UiTexture Load(string path) => store.Load(path);
        public void Unload(string path) => store.Unload(path);
    }

    public void Unload(string path)
    {
        if (_images.Remove(path, out var image) && image is HostImage h && _api is not null && _api->ImageRelease is not null)
            _api->ImageRelease(h.Id);
    }

    /// <summary>GUI thread: uploads what finished decoding. True if any image arrived.</summary>
    internal bool UploadDecoded()
    {
        bool any = false;
        while (_decoded.TryDequeue(out var done))
        {
            Interlocked.Decrement(ref _pending);
            // A path unloaded meanwhile is dropped; a failed decode stays null and is not retried.
            if (done.Image is not { } image || !_images.ContainsKey(done.Path)) continue;
            var h = new HostImage(_nextId++, image.Width, image.Height);
            if (_api is not null && _api->ImageUpload is not null)
                fixed (byte* pixels = image.Data)
                    if (_api->ImageUpload(h.Id, image.Width, image.Height, pixels) != 0)
                        Log.Warning($"prism: image {done.Path}: the native side refused it\n");
            _images[done.Path] = h;
            any = true;
        }
        return any;
    }

    /// <summary>The id a quad names a texture by; 0 for anything that is not an image of this store.</summary>
    internal static uint IdOf(object? resource) => resource switch
    {
        HostImage h => h.Id,
        EngineImage e => QuadInstance.EngineTexture | e.Handle,
        _ => 0,
    };
}

/// <summary>A decoded file image, uploaded under Id.</summary>
public sealed class HostImage(uint id, int width, int height) : UiTexture
{
    public uint Id { get; } = id;
    public override int Width { get; } = width;
    public override int Height { get; } = height;
}

/// <summary>A texture the native side binds itself (pn_gpu_bind) under a handle:
/// prism-engine://handle/width/height/...</summary>
public sealed class EngineImage(uint handle, int width, int height) : UiTexture
{
    public const string Scheme = "prism-engine://";
    public uint Handle { get; } = handle;
    public override int Width { get; } = width;
    public override int Height { get; } = height;

    internal static EngineImage? Parse(string path)
    {
        var parts = path[Scheme.Length..].Split('/');
        int Part(int i) => i < parts.Length && int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 1;
        return uint.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out uint handle)
            ? new EngineImage(handle, Part(1), Part(2)) : null;
    }
}
