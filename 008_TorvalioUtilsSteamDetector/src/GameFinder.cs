using Torvalio.Utils.SteamDetector.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ValveKeyValue;

namespace Torvalio.Utils.SteamDetector
{
    public class GameFinder
    {
        private SteamInstance Steam;

        public GameFinder(SteamInstance instance)
        {
            Steam = instance;
        }

        public string getGamePath(int appid)
        {
            // Returns null when the library file is missing, its root is not "libraryfolders", or
            // no library lists the app id.
            string filepath = Steam.formatPath("steamapps", "libraryfolders.vdf");

            if (File.Exists(filepath))
            {
                KVObject libraryfolder = ReadKVFile.readFile(filepath);

                if (libraryfolder.Name == "libraryfolders")
                {
                    IEnumerable<KVObject> libraries = libraryfolder.ToList();

                    foreach (KVObject library in libraries)
                    {
                        // "contentstatsid" is a plain value beside the numbered library blocks, so
                        // it is skipped before reading "path".
                        if (library.Name != "contentstatsid")
                        {
                            string path = library.Value["path"].ToString();
                            // Collapses doubled backslashes, e.g. "C:\\\\Games" becomes
                            // "C:\\Games".
                            path = path.Replace("\\\\", "\\"); // They can escape their path as they don't like backslashes

                            // The folder structure for a standard game path is <library folder>/steamapps/common/(game folder)
                            // So the library they are located in can be identified by appid, and we just need to get the folder by parsing the appmanifest later

                            if (library.Value["apps"][appid.ToString()] != null) // If KVObject contains the appid
                            {
                                // Throws if the manifest file is absent even though the library
                                // lists the app, since readFile raises on a missing file.
                                KVObject game = ReadKVFile.readFile($@"{path}\steamapps\appmanifest_{appid}.acf");

                                // The first library listing the app wins; later libraries are not
                                // checked.
                                return $@"{path}\steamapps\common\{game.Value["installdir"].ToString()}";
                            }
                        }
                    }
                }
            }

            return null;
        }

        public string getWorkshopPath(int appid)
        {
            // Same library scan as getGamePath, but builds the path without reading the app
            // manifest.
            string filepath = Steam.formatPath("steamapps", "libraryfolders.vdf");

            if (File.Exists(filepath))
            {
                KVObject libraryfolder = ReadKVFile.readFile(filepath);

                if (libraryfolder.Name == "libraryfolders")
                {
                    IEnumerable<KVObject> libraries = libraryfolder.ToList();

                    foreach (KVObject library in libraries)
                    {
                        if (library.Name != "contentstatsid")
                        {
                            string path = library.Value["path"].ToString();
                            path = path.Replace("\\\\", "\\"); // They can escape their path as they don't like backslashes

                            // The folder structure for a workshop content is <library folder>/steamapps/workshop/content/(appid)/

                            if (library.Value["apps"][appid.ToString()] != null) // If KVObject contains the appid
                            {
                                // The folder is returned without checking that it exists on disk.
                                return $@"{path}\steamapps\workshop\content\{appid}";
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
