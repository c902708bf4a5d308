using Torvalio.GameUtils.Core;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Tests;

public sealed class AppUpdaterTests : Sandbox
{
    /// <summary>
    /// The update client and the downloader share this one client, which Dispose frees.
    /// </summary>
    private readonly HttpClient _http = new();

    /// <summary>Made as Program.cs makes it.</summary>
    private AppUpdater Updater() => new(
        new SoftwareUpdateClient(_http, new SoftwareUpdateOptions
        {
            BaseUrl = AppInfo.UpdateServer,
            UniqueCode = "torvalio-game-utils",
            CurrentVersion = AppInfo.Version,
            Channel = AppInfo.UpdateChannel,
        }),
        new UpdateDownloader(_http));

    [Fact]
    public async Task Finds_a_newer_version_and_downloads_it_verified()
    {
        await StartServerAsync();
        // 300,000 bytes counting 0..255 over and over.
        byte[] content = [.. Enumerable.Range(0, 300_000).Select(i => (byte)i)];
        Publish("torvalio-game-utils", "99.0.0", "linux", "TorvalioGameUtilities-99.0.0.AppImage", content);
        var updater = Updater();
        var changes = 0;
        updater.Changed += () => changes++;

        await updater.CheckAsync();
        var installer = await updater.DownloadAsync(new Progress<DownloadProgress>(), CancellationToken.None);

        Assert.True(updater.Last!.HasUpdate);
        Assert.Equal("99.0.0", updater.Last.Latest!.Version);
        Assert.Null(updater.Error);
        Assert.False(updater.Checking);
        // CheckAsync and DownloadAsync together raised Changed twice.
        Assert.Equal(2, changes);
        Assert.Equal(Path.Combine(AppPaths.Data, "updates", "TorvalioGameUtilities-99.0.0.AppImage"), installer);
        Assert.Equal(content, File.ReadAllBytes(installer));
    }

    [Fact]
    public async Task Nothing_published_is_no_update_and_no_server_is_an_error()
    {
        await StartServerAsync();
        var updater = Updater();

        await updater.CheckAsync();

        Assert.False(updater.Last!.HasUpdate);
        Assert.Null(updater.Error);

        // Port 9 on the loopback address is used as a server that answers no check. The updater
        // built next reads this address.
        Environment.SetEnvironmentVariable("TORVALIO_UPDATE_SERVER", "http://127.0.0.1:9/");
        var offline = Updater();

        await offline.CheckAsync();

        Assert.Null(offline.Last);
        Assert.NotNull(offline.Error);
    }

    [Fact]
    public async Task A_download_that_is_not_the_published_file_is_refused_and_deleted()
    {
        await StartServerAsync();
        var served = Publish("torvalio-game-utils", "99.0.0", "linux", "TorvalioGameUtilities-99.0.0.AppImage", new byte[50_000]);
        var updater = Updater();
        await updater.CheckAsync();
        // The file changes on the server after its checksum was handed out.
        File.WriteAllBytes(served, Enumerable.Repeat((byte)7, 50_000).ToArray());

        await Assert.ThrowsAsync<UpdateVerificationException>(
            () => updater.DownloadAsync(new Progress<DownloadProgress>(), CancellationToken.None));

        // The refused download leaves nothing in the updates folder.
        Assert.Empty(Directory.EnumerateFiles(Path.Combine(AppPaths.Data, "updates")));
    }

    /// <summary>
    /// Frees the shared HttpClient, then runs the Sandbox cleanup that stops the server and
    /// restores the environment.
    /// </summary>
    public new void Dispose()
    {
        _http.Dispose();
        base.Dispose();
    }
}
