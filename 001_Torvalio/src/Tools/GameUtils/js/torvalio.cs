/*
 * Gathers the tool's operations behind plain methods: finding Steam and the game's install and
 * workshop folders, mounting other games, deleting addons, fetching the addon list, installing
 * Discord RPC files and reporting version text. Folder lookups go through getAppID and
 * isSteamInstalled and return null on any failure, which deleteAddons and installDiscordRPC check
 * before doing work. mountGames and deleteAddons check their input on the calling thread, then
 * work on a new thread that reports progress by running Events calls through Main.RunJavascript,
 * and meanwhile return a StandardResponse at once. Responses use 100 for bad input, 200 for
 * success or start, 201 for nothing to do and 500 for failure.
 */
using Torvalio.Tools.GameUtils.models;
using Torvalio.Utils.SteamDetector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using System.Net.Mime;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Torvalio.Tools.GameUtils.js
{
    public class torvalio
    {
        /// <summary>
        /// An exception from the Steam lookup is logged and read as not installed, so the path
        /// methods below treat it like a missing Steam.
        /// </summary>
        public bool isSteamInstalled()
        {
            try
            {
                return new SteamFinder().getInstance().isInstalled();
            } catch (Exception e)
            {
                Main.ConsoleLog("Failed to fetch Steam status: " + e.Message);
                return false;
            }
        }

        public string getGameName()
        {
            return "Garry's Mod";
        }

        public int getAppID()
        {
            return 4000;
        }

        /// <summary>
        /// Returns null both when Steam is not installed and when the lookup throws, so callers
        /// can't tell the two apart and only test for null.
        /// </summary>
        public string getGamePath()
        {
            try
            {
                int appid = getAppID();
                if (!isSteamInstalled()) return null;
                return new GameFinder(new SteamFinder().getInstance()).getGamePath(appid);
            }catch(Exception e)
            {
                Main.ConsoleLog("Failed to fetch gamepath: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Works like getGamePath but asks GameFinder for the workshop folder; deleteAddons turns a
        /// null here into a 500 response.
        /// </summary>
        public string getWorkshopPath()
        {
            try
            {
                int appid = getAppID();
                if (!isSteamInstalled()) return null;
                return new GameFinder(new SteamFinder().getInstance()).getWorkshopPath(appid);
            }
            catch (Exception e)
            {
                Main.ConsoleLog("Failed to fetch workshop path: " + e.Message);
                return null;
            }
        }

        public Mounts getMountableGames()
        {
            return new Mounts();
        }

        /// <summary>
        /// Entries are turned to strings and looked up in MountsMap.Map, whose values are factories
        /// called to build each GameMount. All names are checked before the thread starts, so one
        /// unknown name returns 100 and mounts nothing; null entries are skipped, and a list that
        /// is empty or all null returns 201. A name listed twice makes Dictionary.Add throw, which
        /// the outer catch turns into a 500.
        /// </summary>
        public StandardResponse mountGames(List<dynamic> names)
        {
            try
            {
                Dictionary<string, GameMount> imounts = new Dictionary<string, GameMount>();
                foreach(dynamic name in names)
                {
                    if(name != null)
                    {
                        string sname = name.ToString();
                        if (!MountsMap.Map.ContainsKey(sname))
                        {
                            return new StandardResponse(
                                100,
                                "The specified game: " + sname + " cannot be found",
                                null
                            );
                        }
                        GameMount mount = MountsMap.Map[sname]();
                        imounts.Add(sname, mount);
                    }
                }
                if (imounts.Count == 0)
                {
                    return new StandardResponse(
                        201,
                        "Nothing to do.",
                        null
                    );
                }
                // The thread sends OnStartAllMounts, then for each game OnMountStart, progress
                // calls and OnMountFinished, and finally OnAllMountsFinished. With two games the
                // starts read OnMountStart(1, 2, name) and OnMountStart(2, 2, name), where name is
                // the GameMount's Name rather than the key.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        int cur = 1;
                        Main.RunJavascript("Events.OnStartAllMounts();");
                        foreach (KeyValuePair<string, GameMount> mount in imounts)
                        {
                            Main.ConsoleLog("Starting install of game: " + mount.Key);
                            // JsonConvert.ToString quotes and escapes the name, so it lands in the
                            // script as a valid JavaScript string literal even when it holds
                            // quotes or backslashes.
                            Main.RunJavascript($"Events.OnMountStart({cur}, {imounts.Count}, {JsonConvert.ToString(mount.Value.Name)});");

                            GameMounter gm = new GameMounter();
                            gm.StatusUpdated += (sender, perc, msg) =>
                            {
                                Main.RunJavascript("Events.OnMountProgress(" + perc + ", " + JsonConvert.ToString(msg) + ");");
                            };
                            // The install is waited on synchronously, so each game finishes before the
                            // next one starts; an exception here ends the remaining mounts and reaches
                            // the page as a progress message, since the outer try only covers starting
                            // the thread.
                            gm.StartInstall(getGamePath(), mount.Value).GetAwaiter().GetResult();

                            Main.RunJavascript("Events.OnMountFinished();");
                            Main.ConsoleLog("Install of " + mount.Key + " has finished.");
                            cur++;
                        }

                        Main.RunJavascript("Events.OnAllMountsFinished();");
                    }
                    catch (Exception e)
                    {
                        // The failure reaches the page as an OnMountProgress call at 0 percent,
                        // and OnAllMountsFinished is not sent in this case.
                        Main.ConsoleLog("Failed to mount games: " + e.Message);
                        Main.RunJavascript("Events.OnMountProgress(0, " + JsonConvert.ToString("Mount failed: " + e.Message) + ");");
                    }
                });
                // The thread is created without setting IsBackground, so it is a foreground thread
                // and keeps the process alive until the installs finish.
                thread.Start();


                return new StandardResponse(
                    200,
                    "Install Started",
                    null
                );
            }catch(Exception e)
            {
                Main.ConsoleLog("Failed to start game mounting: " + e.Message);
                return new StandardResponse(
                    500,
                    "An error occured",
                    null
                );
            }
        }

        /// <summary>
        /// Returns null for a non-success status and for any exception, so callers must handle null
        /// as well as a parsed WorkshopAPIResponse; the body is read as a string and deserialized
        /// with Json.NET.
        /// </summary>
        public async Task<WorkshopAPIResponse> getWorkshopAddons()
        {
            try
            {
                HttpClient httpClient = new HttpClient();
                // TORVALIO_ADDONS_URL points the tool at another addon list, as it does Game Utilities.
                string addonsUrl = Environment.GetEnvironmentVariable("TORVALIO_ADDONS_URL");
                if (String.IsNullOrEmpty(addonsUrl)) addonsUrl = "https://torvalio.example/api/public/util/steam/workshop-addons";
                HttpResponseMessage response = await httpClient.GetAsync(addonsUrl);
                if (response.IsSuccessStatusCode)
                {
                    string respondBody = await response.Content.ReadAsStringAsync();
                    WorkshopAPIResponse retval = JsonConvert.DeserializeObject<WorkshopAPIResponse>(respondBody);
                    return retval;
                }

                return null;
            }
            catch(Exception e)
            {
                Main.ConsoleLog("Failed to fetch workshop addons: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Each property of the object is an addon name whose value, turned to a string, is stored
        /// as its wsid; a null value makes ToString throw and the outer catch returns 500. The
        /// workshop folder is resolved before the thread starts, so a missing game is reported in
        /// the response itself.
        /// </summary>
        public StandardResponse deleteAddons(ExpandoObject exp)
        {
            try
            {
                Dictionary<string, string> addons = new Dictionary<string, string>();
                foreach (KeyValuePair<string, dynamic> keyValuePair in exp)
                {
                    string name = keyValuePair.Key;
                    string wsid = keyValuePair.Value.ToString();
                    addons.Add(name, wsid);
                }

                string workshopPath = getWorkshopPath();
                // Without Steam or the game there is no workshop folder to delete from.
                if (workshopPath == null)
                {
                    return new StandardResponse(
                        500,
                        getGameName() + " cannot be found",
                        null
                    );
                }

                // Progress reaches the page as AddonFixProgress with percent, addon name, current
                // index and total. A failure inside the thread is only logged, so the page then
                // gets no OnAddonFixEnd and Steam is not opened.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        Main.RunJavascript("Events.OnAddonFixStart();");

                        AddonFixer fixer = new AddonFixer();
                        fixer.Init(addons, workshopPath);
                        fixer.StatusUpdated += (sender, perc, name, cur, total) =>
                        {
                            Main.RunJavascript(
                                $"Events.AddonFixProgress({perc}, {JsonConvert.ToString(name)}, {cur}, {total});"
                            );
                        };
                        fixer.Start().GetAwaiter().GetResult();

                        Main.RunJavascript("Events.OnAddonFixEnd();");
                        // Opened through the shell so the system's handler for the steam: scheme
                        // runs it, only after the page has been told the fix ended.
                        Process.Start(new ProcessStartInfo("steam://validate/4000") { UseShellExecute = true });
                    }
                    catch (Exception e)
                    {
                        Main.ConsoleLog("Failed deleting addons: " + e.Message);
                    }
                });
                thread.Start();

                return new StandardResponse(
                    200,
                    "Delete Started.",
                    null
                );
            }catch(Exception e)
            {
                Main.ConsoleLog("Failed deleting addons: " + e.Message);
                return new StandardResponse(
                    500,
                    "An error occured",
                    null
                );
            }
        }

        public string getCopyright()
        {
            return string.Format("&copy; Torvalio Networks 2020-{0}", DateTime.Now.Year);
        }

        public string getFileVersion()
        {
            try
            {
                // Reads the version resource of the running assembly's file rather than the
                // assembly version; a file without one yields null, and any failure yields the
                // text ERROR.
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                string version = fileVersionInfo.FileVersion;
                return version;
            } catch (Exception e)
            {
                Main.ConsoleLog("Failed getting file version: " + e.Message);
                return "ERROR";
            }
        }

        /// <summary>
        /// arch must be exactly win32 or win64, and it is checked before any path is built, so no
        /// other text reaches the file paths. Sources are read from discord-rpc\&lt;arch&gt; under
        /// the current working directory, not the executable's folder; for win64 the module goes
        /// from discord-rpc\win64\gmcl_discord_rpc_win64.dll to
        /// garrysmod\lua\bin\gmcl_discord_rpc_win64.dll inside the game folder.
        /// </summary>
        public StandardResponse installDiscordRPC(string arch)
        {
            try
            {
                if (!new List<string> { "win32", "win64" }.Contains(arch))
                {
                    return new StandardResponse(
                        100,
                        "Invalid Architecture",
                        null
                    );
                }

                string gmodPath = getGamePath();
                // Without Steam or the game there is no folder to install into.
                if (gmodPath == null)
                {
                    return new StandardResponse(
                        500,
                        getGameName() + " cannot be found",
                        null
                    );
                }

                //copy dll to gmod dir
                string dllPath = gmodPath + "\\discord-rpc.dll";
                string newDllPath = Environment.CurrentDirectory + "\\discord-rpc\\" + arch + "\\discord-rpc.dll";

                //copy send-presence exe to gmod dir
                string exePath = gmodPath + "\\send-presence.exe";
                string newExePath = Environment.CurrentDirectory + "\\discord-rpc\\" + arch + "\\send-presence.exe";

                //copy gmcl file into lua/bin folder
                string gmclBinPath = gmodPath + "\\garrysmod\\lua\\bin";
                string gmclPath = gmclBinPath + "\\gmcl_discord_rpc_" + arch + ".dll";
                string newGmclPath = Environment.CurrentDirectory + "\\discord-rpc\\" + arch + "\\gmcl_discord_rpc_" + arch + ".dll";

                // CreateDirectory also builds missing parent folders, so this works on a game
                // folder that lacks garrysmod\lua.
                if (!Directory.Exists(gmclBinPath)) Directory.CreateDirectory(gmclBinPath);

                // Each copy overwrites an existing file, and the copies are independent: a failure
                // on a later one leaves the earlier files in place and returns the exception
                // message with 500.
                File.Copy(newDllPath, dllPath, true);
                File.Copy(newExePath, exePath, true);
                File.Copy(newGmclPath, gmclPath, true);

                return new StandardResponse(
                    200,
                    "Torvalio Discord RPC has been successfully installed.",
                    null
                );
            }catch(Exception e)
            {
                return new StandardResponse(
                    500,
                    e.Message,
                    null
                );
            }
        }
    }
}
