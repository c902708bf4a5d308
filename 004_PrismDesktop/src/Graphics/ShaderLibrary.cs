using System.Collections.Concurrent;
using System.Reflection;

namespace Prism.Desktop.Graphics;

/// <summary>The format of one vertex attribute; the numbers are SDL_GPU's vertex element formats.</summary>
public enum VertexFormat : uint
{
    Invalid,
    Int, Int2, Int3, Int4,
    UInt, UInt2, UInt3, UInt4,
    Float, Float2, Float3, Float4,
    Byte2, Byte4, UByte2, UByte4,
    Byte2Norm, Byte4Norm, UByte2Norm, UByte4Norm,
    Short2, Short4, UShort2, UShort4,
    Short2Norm, Short4Norm, UShort2Norm, UShort4Norm,
    Half2, Half4,
}

/// <summary>One compiled shader of the app: its SPIR-V code and the resource counts read from it.</summary>
internal sealed record ShaderInfo(string Name, string Entry, string? Variant, ShaderStage Stage, byte[] Code,
    uint Samplers, uint StorageTextures, uint StorageBuffers, uint UniformBuffers);

/// <summary>
/// The app's compiled shaders. Each is a SPIR-V blob named <c>NAME.ENTRY[.VARIANT].vert.spv</c> or
/// <c>...frag.spv</c>: an embedded resource of a loaded assembly, or a file in the folder
/// PRISM_SHADERS names, which wins so that a rebuilt shader replaces the shipped one.
/// </summary>
internal static class ShaderLibrary
{
    private static readonly ConcurrentDictionary<string, ShaderInfo?> s_found = new();

    /// <summary>The folder of loose compiled shaders, when one is set.</summary>
    public static string? Folder => Environment.GetEnvironmentVariable("PRISM_SHADERS") is { Length: > 0 } dir && Directory.Exists(dir) ? dir : null;

    /// <summary>A shader name as the blobs are named: forward slashes, no extension, lower case.</summary>
    public static string Normalize(string name)
    {
        name = name.Replace('\\', '/').Trim('/');
        foreach (var extension in new[] { ".hlsl", ".slang", ".glsl", ".shader" })
            if (name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)) name = name[..^extension.Length];
        return name.ToLowerInvariant();
    }

    public static ShaderInfo? Find(string name, string entry, string? variant)
    {
        string key = $"{Normalize(name)}.{entry}{(variant is null ? "" : "." + variant)}".ToLowerInvariant();
        return s_found.GetOrAdd(key, Load);
    }

    /// <summary>Every compiled shader the app has, as NAME.ENTRY[.VARIANT].</summary>
    public static IEnumerable<string> Available() => Blobs().Select(b => b.Key).Distinct().Order();

    /// <summary>Forgets what was read, so the next Find reads the blobs again.</summary>
    public static void Reload() => s_found.Clear();

    private static ShaderInfo? Load(string key)
    {
        foreach (var (name, stage, read) in Blobs().Where(b => b.Key == key).Select(b => (b.Key, b.Stage, b.Read)))
        {
            byte[] code = read();
            var bindings = SpirvBindings.Read(code);
            uint Count(SpirvBindings.Kind kind) => (uint)bindings.Count(b => b.Kind == kind);
            string[] parts = name.Split('.');
            return new ShaderInfo(parts[0], parts[1], parts.Length > 2 ? parts[2] : null, stage, code,
                Count(SpirvBindings.Kind.Sampler), Count(SpirvBindings.Kind.StorageTexture),
                Count(SpirvBindings.Kind.StorageBuffer), Count(SpirvBindings.Kind.UniformBuffer));
        }
        return null;
    }

    /// <summary>The blobs, loose files first, each as its key, stage and a reader.</summary>
    private static IEnumerable<(string Key, ShaderStage Stage, Func<byte[]> Read)> Blobs()
    {
        if (Folder is { } folder)
            foreach (string file in Directory.EnumerateFiles(folder, "*.spv", SearchOption.AllDirectories))
                if (Parse(Path.GetRelativePath(folder, file)) is var (key, stage))
                    yield return (key, stage, () => File.ReadAllBytes(file));
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            foreach (string resource in assembly.GetManifestResourceNames())
                if (resource.EndsWith(".spv", StringComparison.OrdinalIgnoreCase) && Parse(resource) is var (key, stage))
                    yield return (key, stage, () => Read(assembly, resource));
    }

    private static (string Key, ShaderStage Stage)? Parse(string path)
    {
        string name = Normalize(path)[..^".spv".Length];
        ShaderStage stage;
        if (name.EndsWith(".vert", StringComparison.Ordinal)) stage = ShaderStage.Vertex;
        else if (name.EndsWith(".frag", StringComparison.Ordinal)) stage = ShaderStage.Fragment;
        else return null;
        name = name[..^5];
        // A resource name carries its folders as dots before the shader's own NAME.ENTRY[.VARIANT].
        int slash = name.LastIndexOf('/');
        if (slash >= 0) name = name[(slash + 1)..];
        return name.Count(c => c == '.') is 1 or 2 ? (name, stage) : null;
    }

    private static byte[] Read(Assembly assembly, string resource)
    {
        using var stream = assembly.GetManifestResourceStream(resource)!;
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.ToArray();
    }
}

internal sealed partial class Gpu
{
    /// <summary>A shader object on this device from a compiled blob; throws when the device refuses it.</summary>
    private unsafe nint CreateShaderRaw(ShaderInfo info)
    {
        if ((Sdl.GetShaderFormats(Device) & Sdl.ShaderFormatSpirv) == 0)
            throw new InvalidOperationException($"The GPU driver {Driver} takes no SPIR-V shaders ({info.Name} / {info.Entry})");
        byte[] entry = System.Text.Encoding.UTF8.GetBytes(info.Entry + "\0");
        fixed (byte* code = info.Code)
        fixed (byte* name = entry)
        {
            var create = new Sdl.ShaderCreateInfo
            {
                CodeSize = (nuint)info.Code.Length, Code = code, EntryPoint = name, Format = Sdl.ShaderFormatSpirv,
                Stage = (uint)info.Stage, NumSamplers = info.Samplers, NumStorageTextures = info.StorageTextures,
                NumStorageBuffers = info.StorageBuffers, NumUniformBuffers = info.UniformBuffers,
            };
            nint handle = Sdl.CreateShader(Device, &create);
            if (handle == 0) throw new InvalidOperationException($"Creating the shader {info.Name} / {info.Entry} failed: {Sdl.Error}");
            return handle;
        }
    }
}

/// <summary>Watches the PRISM_SHADERS folder; a changed blob reloads the live shaders on the next frame.</summary>
internal sealed class ShaderHotReload : IDisposable
{
    private readonly FileSystemWatcher _watcher;
    private volatile bool _changed;

    private ShaderHotReload(string folder)
    {
        _watcher = new FileSystemWatcher(folder, "*.spv") { IncludeSubdirectories = true };
        _watcher.Changed += (_, _) => Changed();
        _watcher.Created += (_, _) => Changed();
        _watcher.Renamed += (_, _) => Changed();
        _watcher.EnableRaisingEvents = true;
    }

    /// <summary>A watcher over the loose shader folder, or null when none is set.</summary>
    public static ShaderHotReload? Start() => ShaderLibrary.Folder is { } folder ? new ShaderHotReload(folder) : null;

    private void Changed()
    {
        _changed = true;
        Native.PrismNative.Wake();
    }

    /// <summary>Main thread: reloads the shaders if a blob changed since the last call; true when it did.</summary>
    public bool Apply(Gpu gpu)
    {
        if (!_changed) return false;
        _changed = false;
        ShaderLibrary.Reload();
        gpu.ReloadShaders();
        return true;
    }

    public void Dispose() => _watcher.Dispose();
}
