/*
 * Looks up Steam's install folder in the local machine registry and wraps the outcome in a
 * SteamInstance, so callers check its flags instead of catching exceptions.
 */
using Torvalio.Utils.SteamDetector.utils;
using Microsoft.Win32;
using System;
using ValveKeyValue;

namespace Torvalio.Utils.SteamDetector
{
    public class SteamFinder
    {
        public SteamInstance getInstance()
        {
            try
            {
                // Reads the WOW6432Node branch, where 32-bit programs' keys sit on 64-bit Windows.
                RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Valve\Steam");

                if (registry == null)
                {
                    throw new Exception("Steam is not installed.");
                }

                object path = registry.GetValue("InstallPath");

                if (path == null)
                {
                    throw new Exception("Cannot find Steam install path");
                }

                return new SteamInstance(true, (String)path, true);
            }
            catch (Exception e)
            {
                // Any failure, including both thrown above, yields an uninstalled instance with no
                // path carrying the exception message.
                return new SteamInstance(false, null, false, e.Message);
            }
        }
    }
}
