/*
 * Installs one game with SteamCMD into a mount folder under an install path, then adds that game
 * to the install's mount.cfg. StartInstall runs both steps in order on the calling thread.
 * InstallGame starts SteamCMD in a pseudo-console and blocks on a ManualResetEvent until
 * Pty_Exited sets it. While it runs, each output line goes through ParseSteamCMDOutput, which
 * turns state codes and byte counts into StatusUpdated calls. UpdateMounts starts only after the
 * process has exited.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ByteSizeLib;
using Torvalio.Tools.GameUtils.models;
using System.Windows;
using Torvalio.Utils.SteamPTY;
using Torvalio.Utils.SteamDetector.utils;
using ValveKeyValue;

namespace Torvalio.Tools.GameUtils
{
    public class GameMounter
    {
        public delegate void StatusUpdatedEventHandler(object sender, int percent, string statusText);
        public event StatusUpdatedEventHandler StatusUpdated;

        // Tasks & Threads
        private ManualResetEvent mre = new ManualResetEvent(false);
        private string InstallPath;
        private GameMount MountData;
        public int CurrentItem = 0;
        public int TotalItems = 0;
        public int CurrentPercent = 0;


        // Start the install
        public Task StartInstall(string path, GameMount mountInfo)
        {
            // Both fields must be set before InstallGame and UpdateMounts read them.
            this.InstallPath = path;
            this.MountData = mountInfo;

            this.InstallGame();
            this.UpdateMounts();


            // Nothing resets the event, so once Pty_Exited has set it during InstallGame this wait
            // returns at once. The method blocks its caller and returns an already completed task.
            this.mre.WaitOne(); // Wait until steam has finished updating.

            return Task.CompletedTask;
        }
        private void InstallGame()
        {
            this.DoStatusUpdate(0, $"Starting install of: {this.MountData.Name} ({this.MountData.AppID})..");
            // Example: install path C:\G with css gives C:\G\torvalio_mount\torvalio_game_css,
            // which is passed to SteamCMD as force_install_dir.
            string mountFolder = $"{this.InstallPath}\\torvalio_mount\\{this.MountData.InstallFolder}";

            if (!Directory.Exists(mountFolder))
            {
                Directory.CreateDirectory(mountFolder);
            }


            SteamCMDConPTY pty = new SteamCMDConPTY();

            pty.WorkingDirectory = Path.Combine(Environment.CurrentDirectory, "steamcmd");
            // Logs in anonymously, installs and validates the app ID, then quits, so the process
            // ends by itself and fires Exited.
            pty.Arguments = $"+force_install_dir \"{mountFolder}\" +login anonymous +app_update {this.MountData.AppID} validate +quit";
            pty.FilterControlSequences = true;

            pty.OutputDataReceived += Pty_OutputDataReceived;
            pty.Exited += Pty_Exited;

            pty.Start(120, 30);

            this.mre.WaitOne(); // Wait until steam has finished

            this.DoStatusUpdate(100, $"Steam has finished processing: {this.MountData.Name} ({this.MountData.AppID})");
        }

        private void UpdateMounts()
        {
            // The output is always the game's own mount.cfg; conf/mount.cfg in the working
            // directory is read only as a template when the game has none.
            string mount_cfg = Path.Combine(InstallPath, "garrysmod", "cfg", "mount.cfg");
            string bak_mount_cfg = $"{mount_cfg}.bak";
            string torvalio_mount_cfg = Path.Combine(Environment.CurrentDirectory, "conf", "mount.cfg");

            KVObject MounterObject;
            if (File.Exists(mount_cfg))
            {
                MounterObject = ReadKVFile.readFile(mount_cfg);
                // An existing config is first copied to mount.cfg.bak, replacing any older backup.
                if (File.Exists(bak_mount_cfg))
                {
                    File.Delete(bak_mount_cfg);
                }
                File.Copy(mount_cfg, bak_mount_cfg);
            } else
            {
                MounterObject = ReadKVFile.readFile(torvalio_mount_cfg);
            }


            // A root named anything other than mountcfg is written back unchanged.
            if (MounterObject.Name == "mountcfg")
            {
                // Only a missing entry is added; an existing path for this game dir is kept.
                // Example: InstallPath C:\G with css gives
                // C:\G\torvalio_mount\torvalio_game_css\cstrike.
                if (MounterObject.Value[this.MountData.GameDir] == null)
                {
                    KVObject newKVObject = new KVObject(this.MountData.GameDir, this.InstallPath + "\\torvalio_mount\\" + this.MountData.InstallFolder + "\\" + this.MountData.GameDir);
                    MounterObject.Add(newKVObject);
                    
                }
            }

            // The file is emptied first because FileMode.Open keeps existing bytes, and a shorter
            // new text would otherwise leave old content at the end. WriteAllText also creates the
            // file when only the template was read, but the cfg folder must already exist.
            File.WriteAllText(mount_cfg, "");
            FileStream outputStream = File.Open(mount_cfg, FileMode.Open, FileAccess.ReadWrite);
            KVSerializer serializer = KVSerializer.Create(KVSerializationFormat.KeyValues1Text);
            serializer.Serialize(outputStream, MounterObject);
            outputStream.Close();
        }

        // StatusUpdated Event
        private void DoStatusUpdate(int percent, string status)
        {
            this.StatusUpdated?.Invoke(this, percent, status);
        }

        // Process output events
        private void ParseSteamCMDOutput(string data)
        {
            // Null output is logged and ignored.
            if (data == null)
            {
                Main.ConsoleLog("Null data");
                return;
            }

            // Line breaks are stripped only for the log; the matches below use the raw data.
            string cleanData = data;
            cleanData = cleanData.Replace("\r\n", "");
            cleanData = cleanData.Replace("\n", "");
            cleanData = cleanData.Replace("\r", "");
            Main.ConsoleLog($"[STEAMCMD] {cleanData}");

            // Lets parse the SteamCMD Status identifier and see what steam is doing.
            Regex SteamCMDStatusIdent = new Regex(@"\(0x\d+\)");
            Match identMatch = SteamCMDStatusIdent.Match(data);
            if (identMatch.Success)
            {
                // The digits after 0x are parsed as decimal, so "(0x61)" gives 61, which maps to
                // Downloading.
                int currentIdent = int.Parse(identMatch.Value.Replace("(", "").Replace("0x", "").Replace(")", ""));

                // Codes missing from StateDescription fall back to the -1 entry.
                string identString = SteamCMD.StateDescription[-1];
                if (SteamCMD.StateDescription.ContainsKey(currentIdent))
                {
                    identString = SteamCMD.StateDescription[currentIdent];
                }

                // State 61 sends no update here; download progress comes from the byte-count match
                // below.
                if (currentIdent != 61)
                {
                    this.DoStatusUpdate(percent: 0, status: identString);
                }
            }

            // Lets update the output for downloading text.
            Regex SteamCMDDownloadIdent = new Regex(@"\(\d+ \/ \d+\)");
            Match downloadMatch = SteamCMDDownloadIdent.Match(data);
            if (downloadMatch.Success)
            {
                string val = downloadMatch.Value;
                Regex lNumsOnly = new Regex(@"\d+");
                MatchCollection lNums = lNumsOnly.Matches(val);
                if (lNums.Count == 2)
                {
                    // Lets calc
                    string cur_bytes_string = lNums[0].Value;
                    string max_bytes_string = lNums[1].Value;

                    long cur_bytes = Convert.ToInt64(cur_bytes_string);
                    long max_bytes = Convert.ToInt64(max_bytes_string);

                    double cur_gigs = Math.Round(ByteSizeLib.ByteSize.FromBytes(cur_bytes).GigaBytes, 2);
                    double max_gigs = Math.Round(ByteSizeLib.ByteSize.FromBytes(max_bytes).GigaBytes, 2);

                    // Both counts are rounded to two decimals in GB before dividing. Example:
                    // (1073741824 / 4294967296) gives 25 percent. Below about 0.005 GB both values
                    // read 0, and the resulting NaN from 0/0 becomes 0.
                    double percent = ((cur_gigs / max_gigs) * 100);
                    if (double.IsNaN(percent)) percent = 0;

                    this.DoStatusUpdate(percent: Convert.ToInt32(percent), status: $"Downloading. {cur_gigs} GB / {max_gigs} GB");
                }
            }

            // Check if we have finished successfully.
            if (data == $"Success! App '{this.MountData.AppID}' fully installed.")
            {
                // Fires only when the whole line equals this text exactly.
                this.DoStatusUpdate(100, "Install Successful!");
            }
        }

        private void Proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            this.ParseSteamCMDOutput(e.Data);
        }

        private void Pty_Exited(object sender, int e)
        {
            mre.Set(); // Unblock the ManualResetEvent object.
        }

        /// <summary>
        /// Each pseudo-console line is parsed as it arrives; the ConsoleLog call inside passes it
        /// to the UI dispatcher itself.
        /// </summary>
        private void Pty_OutputDataReceived(object sender, string e)
        {
            this.ParseSteamCMDOutput(e);
        }
    }
}
