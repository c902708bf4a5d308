// Stand-in for the servers Game Utilities talks to, which can't be had here. One small web server,
// bound to this machine only, that answers:
//   - the release API of SoftwareUpdateClient: GET /api/software/app/{code}/updates and .../releases,
//     for whatever is published under <root>/releases/<code>/<version>/<platform>-<arch>/<file>
//     (an optional <root>/releases/<code>/<version>/release.json gives channel, codename, mandatory,
//     notes, changelog_url and minimum_os); sizes and SHA-256 are computed from the files it serves,
//     and the downloads (GET /files/...) honour Range;
//   - the Workshop addon list: GET /api/public/util/steam/workshop-addons, from <root>/workshop-addons.json
//     (a plain {"id": "name"} object);
//   - the steamcmd download: GET /steamcmd/steamcmd_linux.tar.gz (or steamcmd.zip), the folder of the
//     steamcmd stand-in (stubs/SteamCmd) packed on each request.
// Game Utilities is pointed at it by TORVALIO_UPDATE_SERVER, TORVALIO_ADDONS_URL and TORVALIO_STEAMCMD_URL.
using System.Formats.Tar;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Torvalio.Stubs.UpdateServer;

public static class StandInServer
{
    private static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        PropertyNameCaseInsensitive = true,
    };

    private static readonly string[] Channels = ["stable", "beta", "alpha"];

    /// <summary>The server, not yet started. <paramref name="urls"/> such as http://127.0.0.1:0 (any free port).</summary>
    public static WebApplication Create(string root, string steamCmd, string urls)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        app.Urls.Add(urls);

        app.MapGet("/api/software/app/{code}/updates", (HttpRequest request, string code, string? platform,
            string? architecture, string? channel, string? current_version) =>
        {
            var releases = Releases(root, request, code, platform, architecture, channel);
            if (releases.Count == 0)
                return Envelope(404, $"Nothing is published for {code} on {platform}-{architecture} ({channel}).", null);

            var latest = releases[0];
            return Envelope(200, "OK", new { UpdateAvailable = latest.VersionSort > VersionSort(current_version ?? "0"), LatestVersion = latest });
        });

        app.MapGet("/api/software/app/{code}/releases", (HttpRequest request, string code, string? platform,
            string? architecture, string? channel, int? limit) =>
            Envelope(200, "OK", new { Releases = Releases(root, request, code, platform, architecture, channel).Take(Math.Clamp(limit ?? 25, 1, 100)) }));

        app.MapGet("/files/{code}/{version}/{target}/{file}", (string code, string version, string target, string file) =>
        {
            var releases = Path.GetFullPath(Path.Combine(root, "releases")) + Path.DirectorySeparatorChar;
            var path = Path.GetFullPath(Path.Combine(releases, code, version, target, file));
            return path.StartsWith(releases, StringComparison.Ordinal) && File.Exists(path)
                ? Results.File(path, "application/octet-stream", enableRangeProcessing: true)
                : Results.NotFound();
        });

        app.MapGet("/api/public/util/steam/workshop-addons", () =>
        {
            var file = Path.Combine(root, "workshop-addons.json");
            return File.Exists(file)
                ? Envelope(200, "OK", JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
                : Envelope(404, "No addon list is published.", null);
        });

        app.MapGet("/steamcmd/{name}", (string name) => name switch
        {
            "steamcmd_linux.tar.gz" => Results.File(PackTarGz(steamCmd), "application/gzip"),
            "steamcmd.zip" => Results.File(PackZip(steamCmd), "application/zip"),
            _ => Results.NotFound(),
        });

        return app;
    }

    /// <summary>Where a started server listens.</summary>
    public static IEnumerable<string> Addresses(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses ?? [];

    private static IResult Envelope(int code, string message, object? data) =>
        Results.Json(new { Code = code, Message = message, Data = data, HasErrors = code >= 400 }, Json, statusCode: code);

    /// <summary>The releases published for a code and target that the channel takes, newest first.</summary>
    private static List<ReleaseJson> Releases(string root, HttpRequest request, string code, string? platform,
        string? architecture, string? channel)
    {
        var folder = Path.Combine(root, "releases", code);
        if (!Directory.Exists(folder) || code.Contains("..")) return [];

        // A channel takes its own releases and those of the steadier channels before it.
        var rank = Math.Max(0, Array.IndexOf(Channels, channel ?? "stable"));
        var target = $"{platform}-{architecture}";
        var releases = new List<ReleaseJson>();
        foreach (var versionFolder in new DirectoryInfo(folder).EnumerateDirectories())
        {
            var files = Path.Combine(versionFolder.FullName, target);
            if (!Directory.Exists(files) || Directory.EnumerateFiles(files).Order().FirstOrDefault() is not { } file)
                continue;

            var infoFile = Path.Combine(versionFolder.FullName, "release.json");
            var info = File.Exists(infoFile)
                ? JsonSerializer.Deserialize<ReleaseInfo>(File.ReadAllText(infoFile), Json) ?? new ReleaseInfo()
                : new ReleaseInfo();
            var releaseChannel = info.Channel ?? "stable";
            if (Array.IndexOf(Channels, releaseChannel) > rank) continue;

            var name = Path.GetFileName(file);
            using var stream = File.OpenRead(file);
            releases.Add(new ReleaseJson(
                versionFolder.Name, info.Codename, releaseChannel, info.Mandatory, File.GetLastWriteTimeUtc(file),
                info.Notes, info.ChangelogUrl, VersionSort(versionFolder.Name), platform ?? "", architecture ?? "",
                info.MinimumOs, name, stream.Length, Convert.ToHexStringLower(SHA256.HashData(stream)),
                $"{request.Scheme}://{request.Host}/files/{Uri.EscapeDataString(code)}/{Uri.EscapeDataString(versionFolder.Name)}/{Uri.EscapeDataString(target)}/{Uri.EscapeDataString(name)}"));
        }

        return [.. releases.OrderByDescending(r => r.VersionSort)];
    }

    /// <summary>"1.2.3" as 1002003000: up to four numbers below 1000 each, build metadata and pre-release tags left off.</summary>
    private static long VersionSort(string version)
    {
        var parts = version.Split('+', '-')[0].Split('.');
        long sort = 0;
        for (var i = 0; i < 4; i++)
            sort = sort * 1000 + (i < parts.Length && int.TryParse(parts[i], out var n) ? Math.Clamp(n, 0, 999) : 0);
        return sort;
    }

    private static IEnumerable<string> SteamCmdFiles(string folder) =>
        Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
            .Where(f => Path.GetRelativePath(folder, f).Split(Path.DirectorySeparatorChar)[0] is not ("logs" or "steamapps"));

    private static byte[] PackTarGz(string folder)
    {
        using var memory = new MemoryStream();
        using (var gzip = new GZipStream(memory, CompressionLevel.Fastest, leaveOpen: true))
        using (var tar = new TarWriter(gzip))
        {
            // Each file keeps its mode, so steamcmd.sh arrives executable.
            foreach (var file in SteamCmdFiles(folder))
                tar.WriteEntry(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
        }
        return memory.ToArray();
    }

    private static byte[] PackZip(string folder)
    {
        using var memory = new MemoryStream();
        using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, leaveOpen: true))
        {
            foreach (var file in SteamCmdFiles(folder))
                zip.CreateEntryFromFile(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
        }
        return memory.ToArray();
    }

    private sealed record ReleaseInfo(string? Channel = null, string? Codename = null, bool Mandatory = false,
        string? Notes = null, string? ChangelogUrl = null, string? MinimumOs = null);

    // The API's release, as SoftwareUpdateClient reads it.
    private sealed record ReleaseJson(string Version, string? Codename, string Channel, bool IsMandatory,
        DateTimeOffset? PublishedAt, string? ReleaseNotes, string? ChangeLogsUrl, long VersionSort, string Platform,
        string Architecture, string? MinimumOs, string FileName, long? FileSize, string? ChecksumSha256,
        string? DownloadUrl);
}
