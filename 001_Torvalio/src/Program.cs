/*
 * Starts the desktop app by claiming a single instance, logging where it runs and what Steam
 * detection found, and building two HttpClients. It then starts the updater and runs the main
 * window, with already-built objects registered as singletons. The window's services therefore
 * share the same SteamLocator, updater and clients created here.
 */
using Torvalio.GameUtils.Services;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Steam;
using Torvalio.SoftwareUpdates;
using Microsoft.Extensions.DependencyInjection;
using Prism.Desktop;

// When the claim fails, the app returns exit code 0 without logging, detecting Steam or starting
// updates.
if (!PrismApp.ClaimSingleInstance("torvalio-game-utilities", args))
    return 0;

Log.Write($"Torvalio Game Utilities {AppInfo.Version} starting from {DesktopEntry.AppImage ?? AppPaths.AppDir}");
DesktopEntry.Refresh();

// The same instance goes to SupportBundle and is registered for the window, so all of them see the
// state Refresh set.
var steam = new SteamLocator();
steam.Refresh();
Log.Write(steam.IsGameInstalled
    ? $"Garry's Mod is at {steam.GamePath}"
    : steam.IsSteamInstalled
        ? $"Steam is at {steam.SteamPath}; Garry's Mod wasn't found"
        : "Steam wasn't found");

// This 20-second client serves update checks, ContentRepair and PrismUi.
using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
http.DefaultRequestHeaders.UserAgent.ParseAdd($"TorvalioGameUtilities/{AppInfo.Version}");

// A second HttpClient with no overall timeout for update downloads:
// HttpClient.Timeout is a per-request ceiling that would abort any download longer than it.
using var updateHttp = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
updateHttp.DefaultRequestHeaders.UserAgent.ParseAdd($"TorvalioGameUtilities/{AppInfo.Version}");

var updater = new AppUpdater(
    new SoftwareUpdateClient(http, new SoftwareUpdateOptions
    {
        BaseUrl = AppInfo.UpdateServer,
        UniqueCode = "torvalio-game-utils",
        CurrentVersion = AppInfo.Version,
        Channel = AppInfo.UpdateChannel
    }),
    new UpdateDownloader(updateHttp));
// Started before the window opens; the same instance is registered below.
updater.Start();

// Run's result becomes the process exit code. PrismUi gets its own UpdateDownloader on the untimed
// client, separate from the updater's.
return PrismApp.Run<Torvalio.GameUtils.UI.MainWindow>(
    new WindowOptions { Title = "Torvalio Game Utilities", Width = 1000, Height = 760, Theme = WindowTheme.Dark, ClearColor = 0xFF14161C },
    services => services
        .AddSingleton(steam)
        .AddSingleton(new ContentRepair(http))
        .AddSingleton(new GameMounter())
        .AddSingleton(new SupportBundle(steam))
        .AddSingleton(updater)
        .AddSingleton(new PrismUi(http, new UpdateDownloader(updateHttp))));
