using Microsoft.FSharp.Core;
using Microsoft.Win32;

namespace Vallavan.Basis;

/// <summary>Finds the installed Windows PowerShell.</summary>
public static class PowerShellLocator
{
    /// <summary>A Windows PowerShell installation: its executable and its version.</summary>
    [Serializable]
    public sealed record PowerShellInfo(string Path, Version Version);

    /// <summary>
    /// The Windows PowerShell that its engine's registration names (the version and folder the
    /// installation records), when it is at least the version asked for and its executable is
    /// there; None otherwise, and always outside Windows.
    /// </summary>
    public static FSharpOption<PowerShellInfo> find(Version minimum)
    {
        if (!OperatingSystem.IsWindows())
            return null;
        // PowerShell 3 and later (5.1 included) register their engine under the "3" key.
        foreach (var key in new[] { @"SOFTWARE\Microsoft\PowerShell\3\PowerShellEngine", @"SOFTWARE\Microsoft\PowerShell\1\PowerShellEngine" })
        {
            using var engine = Registry.LocalMachine.OpenSubKey(key);
            if (engine?.GetValue("PowerShellVersion") is not string versionText || !Version.TryParse(versionText, out var version))
                continue;
            if (engine.GetValue("ApplicationBase") is not string folder)
                continue;
            var path = System.IO.Path.Combine(folder, "powershell.exe");
            if (version >= minimum && System.IO.File.Exists(path))
                return FSharpOption<PowerShellInfo>.Some(new PowerShellInfo(path, version));
        }
        return null;
    }
}
