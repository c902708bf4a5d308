using System;
using System.IO;
using Vallavan.Basis;

namespace Vallavan.Prism;

// The local application data mirror's constructor and the file test its copies make.
public sealed partial class LocalApplicationDataMirror
{
    static LocalApplicationDataMirror()
    {
        configFileName = "user.config";
        localConfigPath = Path.Combine(PrismEnv.LocalApplicationDataPath, "Config");
        legacyConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vallavan", "Prism");
    }

    /// <summary>
    /// Mirrors the application data folder (licence, workspace list, feature metrics) into
    /// PrismEnv.LocalApplicationDataMirrorPath, and the user settings from their config folder.
    /// </summary>
    public LocalApplicationDataMirror(Serilog.ILogger logger)
    {
        this.logger = logger;
        this.localDataPath = PrismEnv.LocalApplicationDataPath;
        this.backupPath = PrismEnv.LocalApplicationDataMirrorPath;
        this.licenseSeen = false;
        this.configDirectory = localConfigPath;
    }

    /// <summary>A file worth copying: there, and not empty.</summary>
    internal bool isUsableFile(string path)
    {
        try
        {
            var info = new FileInfo(path);
            return info.Exists && info.Length > 0;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
