/*
 * Carries the outcome of a Steam lookup (found flag, install folder, result flag, error message)
 * and builds paths under that folder.
 */
using Microsoft.Win32;
using System.IO;
using ValveKeyValue;

namespace Torvalio.Utils.SteamDetector
{
    public class SteamInstance
    {
        private bool Installed;
        private string Path;
        private bool Result;
        private string Error;

        /// <summary>
        /// Only the found flag is required; the rest default to null or false, as in a failed
        /// lookup.
        /// </summary>
        public SteamInstance(bool isInstalled, string path = null, bool result = false, string error = null)
        {
            Installed = isInstalled;
            Path = path;
            Result = result;
            Error = error;
        }

        public bool isInstalled()
        {
            return Installed;
        }

        public string installPath()
        {
            return Path;
        }

        public bool getResult()
        {
            return Result;
        }

        public string getError()
        {
            return Error; 
        }

        /// <summary>
        /// With Path "C:\Steam", formatPath("steamapps", "libraryfolders.vdf") returns
        /// "C:\Steam\steamapps\libraryfolders.vdf"; a null Path leaves a leading backslash.
        /// </summary>
        public string formatPath(params string[] args)
        {
            return $@"{Path}\{System.IO.Path.Combine(args)}";
        }
    }
}
