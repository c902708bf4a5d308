/*
 * Installs a list of games with steamcmd inside a Garry's Mod folder and adds each successful
 * install to mount.cfg, reporting progress and gathering one MountResult per game. steamcmd is
 * prepared once, then each game in turn gets its install folder, an optional install-state reset
 * when repairing, and an app update. The update can be retried for two specific failures before
 * the game is mounted. A failed game is recorded and the loop continues, while cancellation
 * records the current game and stops. Results keep the input order and are shorter than the list
 * after a cancel.
 */
using System.IO;
using Torvalio.GameUtils.Core;
using Torvalio.GameUtils.Models;
using Torvalio.GameUtils.Steam;

namespace Torvalio.GameUtils.Services;

public sealed class GameMounter
{
    public async Task<IReadOnlyList<MountResult>> MountAsync(
        string gamePath,
        IReadOnlyList<GameMount> games,
        bool repair,
        IProgress<MountProgress> progress,
        CancellationToken cancel)
    {
        // One bootstrap for the lot.
        string steamCmd = await SteamCmd.PrepareAsync(cancel);

        List<MountResult> results = [];
        for (int i = 0; i < games.Count; i++)
        {
            GameMount game = games[i];
            // This is the game's 1-based position. The local Report captures it with the game, so
            // SteamCmd's onUpdate callbacks report against the current game.
            int number = i + 1;

            void Report(int percent, string status) =>
                progress.Report(new MountProgress(number, games.Count, game.Name, percent, status));

            Report(0, $"Starting the install of {game.Name} ({game.AppId})…");
            Log.Write($"Installing {game.Name} ({game.AppId}) to {game.InstallPath(gamePath)}");

            try
            {
                string installDir = game.InstallPath(gamePath);
                Directory.CreateDirectory(installDir);

                // ResetInstallState runs only in repair mode. The status line appears only when it
                // returns true, and otherwise the update still runs.
                if (repair && SteamCmd.ResetInstallState(installDir, game.AppId))
                    Report(0, "Checking every file against the latest version…");

                SteamCmdResult result = await SteamCmd.AppUpdateAsync(
                    steamCmd,
                    installDir,
                    game.AppId,
                    onUpdate: Report,
                    cancel);

                // A fresh install can fail with "missing configuration" the first time; ask once more.
                if (!result.Succeeded && result.MissingConfiguration)
                {
                    Log.Write($"{game.Name}: {result.Error}; trying again");
                    Report(0, "Steam wasn't ready yet; trying again…");
                    // This is a single extra attempt, and its result replaces the first.
                    result = await SteamCmd.AppUpdateAsync(steamCmd, installDir, game.AppId, Report, cancel);
                }

                // A plain install whose update fails wipes the install state and starts over as a repair.
                if (!result.Succeeded
                    && result.UpdateRequired
                    && !repair
                    && SteamCmd.ResetInstallState(installDir, game.AppId))
                {
                    Log.Write($"{game.Name}: update failed ({result.Error}); retrying as a repair");
                    Report(0, "Steam couldn't update the existing install; checking every file instead…");
                    // The !repair condition means a repair run is never reset and retried again. A
                    // game gets at most three AppUpdateAsync calls.
                    result = await SteamCmd.AppUpdateAsync(steamCmd, installDir, game.AppId, Report, cancel);
                }

                if (result.Succeeded)
                {
                    // Mounting happens only after a successful update. If MountConfig.Mount
                    // throws, the general catch records the game as failed with that message.
                    MountConfig.Mount(gamePath, game);
                    Report(100, "Installed and mounted.");
                    results.Add(new MountResult(game, true, "Installed."));
                }
                else
                {
                    // When steamcmd gave no error text, the exit code is used, for example "...
                    // (exit code 8)."
                    string message = result.Error ?? $"steamcmd stopped without installing it (exit code {result.ExitCode}).";
                    if (result.UpdateRequired)
                        message += " Steam couldn't update the existing install, even after checking its files. Try again later; the log has steamcmd's details.";

                    results.Add(new MountResult(game, false, message));
                }
            }
            catch (OperationCanceledException)
            {
                Log.Write($"Cancelled during {game.Name}");
                results.Add(new MountResult(game, false, "Cancelled."));
                // Games after this one are skipped. A cancel during PrepareAsync happens before
                // the try and reaches the caller instead.
                break;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, and only its Message goes into the result.
                Log.Write($"Installing {game.Name} failed: {ex}");
                results.Add(new MountResult(game, false, ex.Message));
            }

            // results[^1] is this game's entry because every path that reaches this line adds
            // exactly one result.
            Log.Write($"{game.Name}: {(results[^1].Succeeded ? "done" : "failed")} - {results[^1].Message}");
        }

        return results;
    }
}
