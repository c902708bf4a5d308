using System.IO;

namespace Vallavan.FileSystem;

/// <summary>Removing files from a provider's folder on disk (the workspace metadata's session files).</summary>
public static class Typex_IFileProvider
{
    /// <summary>
    /// Deletes the file, or the folder with what lies below it when the depth reaches below it;
    /// a name with no place on disk, or that is not there, is left alone.
    /// </summary>
    public static void __n53b104bf75b35f6eba0276ec(IFileProvider provider, FileName name, PathRecursionDepth depth)
    {
        var physical = provider.TryGetPhysicalFileName(name);
        if (physical == null)
            return;
        var path = physical.Value.Path.Value;
        if (File.Exists(path))
            File.Delete(path);
        else if (Directory.Exists(path))
            Directory.Delete(path, depth.Reaches(1));
    }

    /// <summary>Deletes the file when it is on disk.</summary>
    public static void __nf71320538a5f937a2330ca6f(IFileProvider provider, FileName name) =>
        __n53b104bf75b35f6eba0276ec(provider, name, PathRecursionDepth.NewDownTo(0U));
}
