using System.IO;
using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>Removing files from a provider's folder on disk (the workspace metadata's session files).</summary>
public static class FileProviderExtensions
{
    /// <summary>
    /// Deletes the file, or the folder with what lies below it when the depth reaches below it;
    /// a name with no place on disk, or that is not there, is left alone.
    /// </summary>
    public static void Delete(IFileProvider provider, FileName name, PathRecursionDepth depth)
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
    public static void DeleteFile(IFileProvider provider, FileName name) =>
        Delete(provider, name, PathRecursionDepth.NewDownTo(0U));

    /// <summary>
    /// The bytes of the files below the folder (the provider's workspace folder when none is given),
    /// down to the depth (all the way without one); cancelled with the token.
    /// </summary>
    public static Task<long> GetSizeAsync(IFileProvider provider, FSharpOption<FilePath> directory,
        FSharpOption<PathRecursionDepth> depth, FSharpOption<CancellationToken> cancellationToken)
    {
        var token = cancellationToken == null ? CancellationToken.None : cancellationToken.Value;
        return Task.Run(() =>
        {
            var folder = directory != null ? directory.Value : provider.GetWorkspaceDirectory()?.Value;
            if (folder == null)
                return 0L;
            long total = 0;
            foreach (var name in provider.List(folder, depth == null ? PathRecursionDepth.Infinity : depth.Value))
            {
                token.ThrowIfCancellationRequested();
                if (!name.IsFile)
                    continue;
                var physical = provider.TryGetPhysicalFileName(name);
                if (physical != null)
                {
                    var info = new FileInfo(physical.Value.Path.Value);
                    if (info.Exists)
                        total += info.Length;
                }
                else
                {
                    using var stream = provider.OpenRead(name);
                    total += stream.Length;
                }
            }
            return total;
        }, token);
    }

    /// <summary>Where the provider's file is: its place on disk, else the path under the provider's address.</summary>
    public static Uri ToUri(IFileProvider provider, FilePath path)
    {
        var physical = provider.TryGetPhysicalFileName(FileName.NewFile(path));
        if (physical != null)
            return new Uri(Path.GetFullPath(physical.Value.Path.Value));
        return Uri.TryCreate(provider.Address, path.Value.Replace('\\', '/').TrimStart('/'), out var uri) ? uri : new Uri(path.Value, UriKind.RelativeOrAbsolute);
    }

    /// <summary>Shows the path in the file explorer where the provider has it on disk; otherwise nothing is shown.</summary>
    public static void RevealInFileExplorer(IFileProvider provider, FilePath path)
    {
        var physical = provider.TryGetPhysicalFileName(FileName.NewFile(path)) ?? provider.TryGetPhysicalFileName(FileName.NewDirectory(path));
        if (physical != null)
            Vallavan.Basis.Shell.revealInFileExplorer(physical.Value.Path.Value);
    }
}
