/*
 * Records a workspace into a recording file with WorkspaceRecorder and plays it back after the
 * original folder is deleted. Workspace builds the source folder: a workspace file that lists one
 * app folder, that folder's app.json, a source file and a 3-byte package. Record starts a
 * recorder, replays the packages at the given depth, stops the session and saves it. PlayBack
 * loads the recording, resolves where its workspace file goes and applies the snapshot there. With
 * full packages, playback restores the package bytes. A metadata-only recording stores only the
 * package's name and size, and playback leaves the package out.
 */
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace Vallavan.Troubleshooting.Tests;

public sealed class WorkspaceRecorderTests : IDisposable
{
    private readonly DirectoryInfo root = Directory.CreateTempSubdirectory("vallavan-wrec-");

    public void Dispose() => this.root.Delete(true);

    private FilePath Workspace()
    {
        var folder = Directory.CreateDirectory(Path.Combine(this.root.FullName, "ws"));
        // The workspace JSON has a trailing comma and a line comment, so recording runs on JSON
        // that is not strict.
        File.WriteAllText(Path.Combine(folder.FullName, "ws.code-workspace"), "{ \"folders\": [ { \"path\": \"app\" }, ], // the app\n }");
        Directory.CreateDirectory(Path.Combine(folder.FullName, "app", "src"));
        Directory.CreateDirectory(Path.Combine(folder.FullName, "app", ".alpackages"));
        File.WriteAllText(Path.Combine(folder.FullName, "app", "app.json"), "{ \"name\": \"App\" }");
        File.WriteAllText(Path.Combine(folder.FullName, "app", "src", "Cust.al"), "table 50000 Cust { }");
        File.WriteAllBytes(Path.Combine(folder.FullName, "app", ".alpackages", "Base.app"), new byte[] { 1, 2, 3 });
        return FilePath.New(Path.Combine(folder.FullName, "ws.code-workspace"));
    }

    private FilePath Record(FilePath workspace, PackagesType packages, PackageResolutionDepth depth)
    {
        var recording = FilePath.New(Path.Combine(this.root.FullName, "ws.wrec"));
        // The recorder and the session are disposed when the method returns, after the save.
        using var recorder = WorkspaceRecorder.initModelRecorder(WorkspaceFile.ofFile(workspace), packages);
        recorder.ReplayAllPackages(depth);
        using var session = recorder.StopActiveSession();
        WorkspaceRecordingFile.save(recording, session);
        return recording;
    }

    private static string PlayBack(FilePath recording)
    {
        var loaded = WorkspaceRecordingFile.load(recording);
        var file = WorkspaceRecordingFile.resolveWorkspaceFile(loaded);
        using var recorder = WorkspaceRecorder.Create(file, PackagesType.Full);
        WorkspaceRecorder.applySnapshot(true, loaded, recorder);
        // The folder of the resolved workspace file is where playback wrote the files.
        return Path.GetDirectoryName(file.Value)!;
    }

    [Fact]
    public void ARecordedWorkspaceIsPlayedBackBesideTheRecordingWhenItIsGone()
    {
        var recording = this.Record(this.Workspace(), PackagesType.Full, PackageResolutionDepth.Transitive);
        // With the original folder gone, playback must place the workspace beside the recording,
        // which lies in root, so the folder is again root/ws.
        Directory.Delete(Path.Combine(this.root.FullName, "ws"), true);

        var folder = PlayBack(recording);

        Assert.Equal(Path.Combine(this.root.FullName, "ws"), folder);
        Assert.Equal("table 50000 Cust { }", File.ReadAllText(Path.Combine(folder, "app", "src", "Cust.al")));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, "app", ".alpackages", "Base.app")));
    }

    [Fact]
    public void AMetadataOnlyRecordingListsThePackagesByNameAndSize()
    {
        var recording = this.Record(this.Workspace(), PackagesType.MetadataOnly, PackageResolutionDepth.Workspace);
        var package = Assert.Single(WorkspaceRecordingFile.load(recording).Entries, e => e.Path.EndsWith("Base.app"));
        // The length is the 3 bytes written by Workspace.
        Assert.Equal(3, package.Length);
        Assert.Null(package.Content);

        Directory.Delete(Path.Combine(this.root.FullName, "ws"), true);
        var folder = PlayBack(recording);
        Assert.True(File.Exists(Path.Combine(folder, "app", "app.json")));
        // app.json is restored, but the package has no recorded content, so no file is written for
        // it.
        Assert.False(File.Exists(Path.Combine(folder, "app", ".alpackages", "Base.app")));
    }
}
