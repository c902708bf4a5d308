using System.IO;
using System.IO.Compression;
using System.Text.Json;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

// The troubleshooting recorder (TroubleshootingViewModel): a workspace's files, and the packages it
// resolves, recorded into one recording file (.wrec), which can be played back into a workspace
// elsewhere to reproduce what the user saw.

/// <summary>Whether a recording holds the packages themselves or only their names and sizes.</summary>
public enum PackagesType
{
    MetadataOnly,
    Full,
}

/// <summary>A VS Code workspace file (.code-workspace) as a workspace source, and the folders it names.</summary>
public static class WorkspaceFile
{
    public static WorkspaceSourceRef ofFile(FilePath file) => WorkspaceSourceRef.NewWorkspaceFile(file, Strictness.Relaxed);

    /// <summary>The workspace's folders (its "folders" entries' paths, relative to the file), as full paths.</summary>
    public static IReadOnlyList<string> folders(FilePath file)
    {
        var baseDirectory = Path.GetDirectoryName(Path.GetFullPath(file.Value)) ?? "";
        var result = new List<string>();
        if (!File.Exists(file.Value))
            return result;
        using var document = JsonDocument.Parse(File.ReadAllText(file.Value),
            new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
        if (document.RootElement.ValueKind == JsonValueKind.Object
            && document.RootElement.TryGetProperty("folders", out var folders) && folders.ValueKind == JsonValueKind.Array)
        {
            foreach (var folder in folders.EnumerateArray())
            {
                if (folder.ValueKind == JsonValueKind.Object && folder.TryGetProperty("path", out var path) && path.ValueKind == JsonValueKind.String)
                    result.Add(Path.GetFullPath(Path.Combine(baseDirectory, path.GetString() ?? "")));
            }
        }
        return result;
    }
}

/// <summary>
/// One recorded file, by its path relative to the workspace file's folder; its content is left out
/// (null) for a package recorded by metadata only.
/// </summary>
public sealed record WorkspaceRecordingEntry(string Path, long Length, byte[] Content);

/// <summary>A recorded workspace: its workspace file (where it was recorded) and its files.</summary>
public sealed class WorkspaceRecording : IDisposable
{
    private readonly List<WorkspaceRecordingEntry> entries;

    public WorkspaceRecording(FilePath file, IEnumerable<WorkspaceRecordingEntry> entries, FilePath recordingFile = null)
    {
        this.File = file;
        this.entries = entries.ToList();
        this.RecordingFile = recordingFile;
    }

    /// <summary>The workspace file the snapshot was taken from.</summary>
    public FilePath File { get; }

    /// <summary>The recording file a loaded snapshot was read from (null for one taken here).</summary>
    public FilePath RecordingFile { get; }

    public IReadOnlyList<WorkspaceRecordingEntry> Entries => this.entries;

    public void Dispose() => this.entries.Clear();
}

/// <summary>A workspace read from disk: its files, and its packages once they are taken in.</summary>
public sealed class WorkspaceOnDisk
{
    /// <summary>Folders whose files are not the workspace's own sources (packages, output, tools' state).</summary>
    internal static readonly string[] skippedFolders = { ".alpackages", ".git", ".vs", ".snapshots", "bin", "obj", "node_modules" };

    private readonly List<WorkspaceRecordingEntry> entries = new();
    private readonly HashSet<string> packagePaths = new(StringComparer.OrdinalIgnoreCase);

    internal WorkspaceOnDisk(FilePath file, PackagesType packagesType)
    {
        this.File = file;
        this.PackagesType = packagesType;
        this.BaseDirectory = Path.GetDirectoryName(Path.GetFullPath(file.Value)) ?? "";
        this.Add(Path.GetFullPath(file.Value), true);
        foreach (var folder in WorkspaceFile.folders(file))
        {
            foreach (var path in SourceFiles(folder))
                this.Add(path, true);
        }
    }

    public FilePath File { get; }

    public PackagesType PackagesType { get; }

    internal string BaseDirectory { get; }

    private static IEnumerable<string> SourceFiles(string folder)
    {
        if (!Directory.Exists(folder))
            yield break;
        foreach (var path in Directory.EnumerateFiles(folder))
            yield return path;
        foreach (var directory in Directory.EnumerateDirectories(folder))
        {
            if (skippedFolders.Contains(Path.GetFileName(directory), StringComparer.OrdinalIgnoreCase))
                continue;
            foreach (var path in SourceFiles(directory))
                yield return path;
        }
    }

    private void Add(string path, bool withContent)
    {
        var info = new FileInfo(path);
        if (!info.Exists)
            return;
        var relative = Path.GetRelativePath(this.BaseDirectory, info.FullName);
        if (this.entries.Any(e => string.Equals(e.Path, relative, StringComparison.OrdinalIgnoreCase)))
            return;
        this.entries.Add(new WorkspaceRecordingEntry(relative, info.Length, withContent ? System.IO.File.ReadAllBytes(info.FullName) : null));
    }

    /// <summary>
    /// Takes in the packages (.app files) of the workspace folders' package caches (.alpackages),
    /// with their content when the recording holds full packages and the depth needs more than
    /// their metadata. Gives how many were taken in.
    /// </summary>
    public int ReplayAllPackages(PackageResolutionDepth depth)
    {
        var count = 0;
        foreach (var folder in WorkspaceFile.folders(this.File))
        {
            var cache = Path.Combine(folder, ".alpackages");
            if (!Directory.Exists(cache))
                continue;
            foreach (var package in Directory.EnumerateFiles(cache, "*.app", SearchOption.AllDirectories))
            {
                if (!this.packagePaths.Add(Path.GetFullPath(package)))
                    continue;
                this.Add(package, this.PackagesType == PackagesType.Full && !depth.IsMetadataOnly);
                count++;
            }
        }
        return count;
    }

    public WorkspaceRecording CreateSnapshot() => new(this.File, this.entries);
}

/// <summary>Reads workspaces straight from disk.</summary>
public static class FromDisk
{
    public static WorkspaceOnDisk ofWorkspaceFileWithPackages(FilePath file, PackagesType packagesType) => new(file, packagesType);
}

/// <summary>
/// Records a workspace (a session runs from initModelRecorder until StopActiveSession), or, made
/// with Create, is the workspace a recording is played back into (applySnapshot).
/// </summary>
public sealed class WorkspaceRecorder : IDisposable
{
    private readonly WorkspaceOnDisk workspace;
    private bool sessionActive;

    private WorkspaceRecorder(WorkspaceOnDisk workspace, bool sessionActive)
    {
        this.workspace = workspace;
        this.sessionActive = sessionActive;
    }

    public FilePath File => this.workspace.File;

    /// <summary>Starts recording the workspace of the workspace file source.</summary>
    public static WorkspaceRecorder initModelRecorder(WorkspaceSourceRef workspace, PackagesType packagesType)
    {
        var file = workspace.WorkspaceFileName ?? throw new ArgumentException("Only a workspace file can be recorded", nameof(workspace));
        return new WorkspaceRecorder(FromDisk.ofWorkspaceFileWithPackages(file.Value, packagesType), true);
    }

    /// <summary>The workspace of the workspace file, to play a recording back into.</summary>
    public static WorkspaceRecorder Create(FilePath file, PackagesType packagesType) =>
        new(FromDisk.ofWorkspaceFileWithPackages(file, packagesType), false);

    public int ReplayAllPackages(PackageResolutionDepth depth) => this.workspace.ReplayAllPackages(depth);

    /// <summary>Ends the recording session; the snapshot holds what it recorded.</summary>
    public WorkspaceRecording StopActiveSession()
    {
        if (!this.sessionActive)
            throw new InvalidOperationException("No recording session is active");
        this.sessionActive = false;
        return this.workspace.CreateSnapshot();
    }

    /// <summary>
    /// Writes the recorded files into the recorder's workspace, at their places relative to its
    /// workspace file; a file already there is replaced only when overwrite is set. Files recorded
    /// by metadata only are not written.
    /// </summary>
    public static void applySnapshot(bool overwrite, WorkspaceRecording snapshot, WorkspaceRecorder recorder)
    {
        foreach (var entry in snapshot.Entries)
        {
            if (entry.Content == null)
                continue;
            var path = Path.GetFullPath(Path.Combine(recorder.workspace.BaseDirectory, entry.Path));
            if (System.IO.File.Exists(path) && !overwrite)
                continue;
            Directory.CreateDirectory(Path.GetDirectoryName(path) ?? recorder.workspace.BaseDirectory);
            System.IO.File.WriteAllBytes(path, entry.Content);
        }
    }

    public void Dispose() => this.sessionActive = false;
}

/// <summary>The recording files (.wrec): a zip of a manifest and the recorded files' contents.</summary>
public static class WorkspaceRecordingFile
{
    private sealed class Manifest
    {
        public string WorkspaceFile { get; set; } = "";
        public List<ManifestEntry> Entries { get; set; } = new();
    }

    private sealed class ManifestEntry
    {
        public string Path { get; set; } = "";
        public long Length { get; set; }
        public bool HasContent { get; set; }
    }

    /// <summary>A new recording file for the workspace file, in the app's data folder (Vallavan.Prism), named by it and the time.</summary>
    public static FilePath generateFilePath(FilePath workspaceFile)
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Vallavan.Prism");
        Directory.CreateDirectory(folder);
        var name = Path.GetFileNameWithoutExtension(workspaceFile.Value) + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".wrec";
        return FilePath.New(Path.Combine(folder, name));
    }

    public static void save(FilePath path, WorkspaceRecording snapshot)
    {
        using var archive = ZipFile.Open(path.Value, ZipArchiveMode.Create);
        var manifest = new Manifest { WorkspaceFile = Path.GetFullPath(snapshot.File.Value) };
        for (var i = 0; i < snapshot.Entries.Count; i++)
        {
            var entry = snapshot.Entries[i];
            manifest.Entries.Add(new ManifestEntry { Path = entry.Path, Length = entry.Length, HasContent = entry.Content != null });
            if (entry.Content == null)
                continue;
            using var stream = archive.CreateEntry("files/" + i).Open();
            stream.Write(entry.Content);
        }
        using (var stream = archive.CreateEntry("recording.json").Open())
            JsonSerializer.Serialize(stream, manifest);
    }

    public static WorkspaceRecording load(FilePath path)
    {
        using var archive = ZipFile.OpenRead(path.Value);
        Manifest manifest;
        using (var stream = (archive.GetEntry("recording.json") ?? throw new InvalidDataException("Not a workspace recording: " + path.Value)).Open())
            manifest = JsonSerializer.Deserialize<Manifest>(stream) ?? new Manifest();
        var entries = manifest.Entries.Select((entry, i) =>
        {
            byte[] content = null;
            if (entry.HasContent && archive.GetEntry("files/" + i) is { } zipped)
            {
                using var stream = zipped.Open();
                using var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                content = buffer.ToArray();
            }
            return new WorkspaceRecordingEntry(entry.Path, entry.Length, content);
        }).ToList();
        return new WorkspaceRecording(FilePath.New(manifest.WorkspaceFile), entries, path);
    }

    /// <summary>
    /// The workspace file to play the recording back into: the recorded one where it still is, else
    /// one written from the recording into a folder beside the recording file, named after it.
    /// </summary>
    public static FilePath resolveWorkspaceFile(WorkspaceRecording recording)
    {
        if (System.IO.File.Exists(recording.File.Value))
            return recording.File;
        var recordingPath = recording.RecordingFile?.Value ?? recording.File.Value;
        var folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(recordingPath)) ?? "", Path.GetFileNameWithoutExtension(recordingPath));
        var workspaceName = Path.GetFileName(recording.File.Value);
        var target = Path.Combine(folder, workspaceName);
        Directory.CreateDirectory(folder);
        var own = recording.Entries.FirstOrDefault(e => string.Equals(e.Path, workspaceName, StringComparison.OrdinalIgnoreCase) && e.Content != null);
        System.IO.File.WriteAllBytes(target, own?.Content ?? System.Text.Encoding.UTF8.GetBytes("{ \"folders\": [] }"));
        return FilePath.New(target);
    }
}
