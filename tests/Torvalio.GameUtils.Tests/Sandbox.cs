using Microsoft.AspNetCore.Builder;
using Torvalio.Stubs.UpdateServer;

// The tests change the process's environment (HOME and the app's settings), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torvalio.GameUtils.Tests;

/// <summary>
/// A home folder of its own for each test, so the app's data folder, Steam and the desktop are
/// all under it, and the stand-in server (stubs/UpdateServer) the app's settings point at.
/// </summary>
public abstract class Sandbox : IDisposable
{
    private static readonly string[] Variables =
        ["HOME", "XDG_DATA_HOME", "XDG_CONFIG_HOME", "TORVALIO_UPDATE_SERVER", "TORVALIO_ADDONS_URL", "TORVALIO_STEAMCMD_URL"];

    private readonly Dictionary<string, string?> _saved = Variables.ToDictionary(v => v, Environment.GetEnvironmentVariable);
    private WebApplication? _server;

    protected readonly string Home = Directory.CreateTempSubdirectory("gameutils-").FullName;

    protected Sandbox()
    {
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
        foreach (var setting in Variables.Where(v => v.StartsWith("TORVALIO_")))
            Environment.SetEnvironmentVariable(setting, null);
    }

    /// <summary>What the stand-in server publishes: releases/, workshop-addons.json.</summary>
    protected string ServerRoot => Path.Combine(Home, "server");

    /// <summary>Starts the stand-in server on a free port and points the app's three settings at it.</summary>
    protected async Task<string> StartServerAsync()
    {
        Directory.CreateDirectory(ServerRoot);
        _server = StandInServer.Create(ServerRoot, RepoPath("stubs", "SteamCmd"), "http://127.0.0.1:0");
        await _server.StartAsync();
        var address = StandInServer.Addresses(_server).First();
        Environment.SetEnvironmentVariable("TORVALIO_UPDATE_SERVER", address);
        Environment.SetEnvironmentVariable("TORVALIO_ADDONS_URL", address + "/api/public/util/steam/workshop-addons");
        Environment.SetEnvironmentVariable("TORVALIO_STEAMCMD_URL", address + "/steamcmd/steamcmd_linux.tar.gz");
        return address;
    }

    /// <summary>Publishes a file as a release of <paramref name="code"/> for this machine, as the release API names it.</summary>
    protected string Publish(string code, string version, string platform, string fileName, byte[] content)
    {
        var folder = Path.Combine(ServerRoot, "releases", code, version,
            $"{platform}-{System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant()}");
        Directory.CreateDirectory(folder);
        var file = Path.Combine(folder, fileName);
        File.WriteAllBytes(file, content);
        return file;
    }

    /// <summary>
    /// A made-up Steam under the home folder, as its native Linux install lays it out, with Garry's
    /// Mod (or, without it, none) in a second library. Returns the game's folder.
    /// </summary>
    protected string MadeUpSteam(bool withGame = true)
    {
        var steam = Path.Combine(Home, ".steam", "steam");
        var library = Path.Combine(Home, "Games", "SteamLibrary");
        Directory.CreateDirectory(Path.Combine(steam, "steamapps"));
        Directory.CreateDirectory(Path.Combine(library, "steamapps"));
        File.WriteAllText(Path.Combine(steam, "steamapps", "libraryfolders.vdf"), $$"""
            "libraryfolders"
            {
            	"0"
            	{
            		"path"		"{{steam}}"
            		"apps" { "228980" "1" }
            	}
            	"1"
            	{
            		"path"		"{{library}}"
            		"apps" { "4000" "4012345678" }
            	}
            }
            """);

        var game = Path.Combine(library, "steamapps", "common", "GarrysMod");
        if (withGame)
        {
            File.WriteAllText(Path.Combine(library, "steamapps", "appmanifest_4000.acf"), """
                "AppState"
                {
                	"appid"		"4000"
                	"name"		"Garry's Mod"
                	"installdir"		"GarrysMod"
                }
                """);
            Directory.CreateDirectory(Path.Combine(game, "garrysmod", "cfg"));
        }
        return game;
    }

    protected static string RepoPath(params string[] parts)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Torvalio.slnx")))
            dir = dir.Parent ?? throw new DirectoryNotFoundException("The repository root wasn't found above the test's folder.");
        return Path.Combine([dir.FullName, .. parts]);
    }

    public void Dispose()
    {
        _server?.StopAsync().GetAwaiter().GetResult();
        (_server as IDisposable)?.Dispose();
        foreach (var (name, value) in _saved)
            Environment.SetEnvironmentVariable(name, value);
        try
        {
            Directory.Delete(Home, recursive: true);
        }
        catch (IOException)
        {
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>Keeps every report, in order, on the thread that makes it (Progress&lt;T&gt; would post them later).</summary>
    protected sealed class Reports<T> : IProgress<T>
    {
        public List<T> All { get; } = [];

        public void Report(T value)
        {
            lock (All) All.Add(value);
        }
    }
}
