/*
 * Deletes the downloaded folder of each listed workshop addon under a workshop directory, pausing
 * one second between addons and reporting progress after each one. Init must be called first to
 * set the map of workshop ID to title and the directory. Start then walks the map and raises
 * StatusUpdated once per addon. When a deletion fails, the error text is appended to the title.
 */
using Torvalio.Tools.GameUtils.models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Torvalio.Tools.GameUtils
{
    public class AddonFixer
    {
        private Dictionary<string, string> Addons;
        private string WorkshopPath;


        public delegate void StatusUpdatedHandler(object sender, int percent, string addonName, int curAddon, int totalAddons);
        public event StatusUpdatedHandler StatusUpdated;


        public void Init(Dictionary<string, string> addons, string wsPath)
        {
            this.Addons = addons;
            this.WorkshopPath = wsPath;
        }

        public async Task Start()
        {
            int i = 1;
            int total = Addons.Count;
            foreach (var KVP in Addons)
            {
                string workshopId = KVP.Key;
                string title = KVP.Value;
                // Percent is i of total, rounded: three addons report 33, 67 and 100. An empty map
                // never enters the loop, so there is no division by zero.
                int percent = (int)Math.Round((double)(100 * i) / (double)total);
                string addonFolder = $"{this.WorkshopPath}\\{workshopId}";
                try
                {
                    if(Directory.Exists(addonFolder)){
                        // Deletes recursively; a folder that is already missing is skipped and
                        // still reported as done.
                        Directory.Delete(addonFolder, true);
                    }

                    StatusUpdated?.Invoke(this, percent, title, i, total);
                } catch(Exception e)
                {
                    // A failure is reported and the loop moves on to the next addon.
                    StatusUpdated?.Invoke(this, percent, title+" FAILED: "+e.Message, i, total);
                }

                await Task.Delay(1000);
                i++;
            }
        }
    }
}
