using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Vallavan.License;

namespace Vallavan.Basis;

/// <summary>
/// Facts of the installation and the machine the application runs on: its folders, its release
/// channel and the identifiers the diagnostics log names.
/// </summary>
public static class PrismEnv
{
    internal static string folder(Environment.SpecialFolder folder, string name) =>
        Path.Combine(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify), name);

    /// <summary>The folder of the application's own files in the user's local application data.</summary>
    public static string LocalApplicationDataPath => folder(Environment.SpecialFolder.LocalApplicationData, "Vallavan Prism");

    /// <summary>The folder the mirrors of remote workspaces are kept in.</summary>
    public static string LocalApplicationDataMirrorPath => Path.Combine(LocalApplicationDataPath, "Mirrors");

    public static string CommonApplicationDataPath => folder(Environment.SpecialFolder.CommonApplicationData, "Vallavan Prism");

    /// <summary>The file of the user's settings.</summary>
    public static string UserSettingsPath => Path.Combine(LocalApplicationDataPath, "settings.json");

    /// <summary>The folder the application is installed in.</summary>
    public static string InstallationPath => AppContext.BaseDirectory;

    public static string InstallationProgramName => Path.GetFileName(Environment.ProcessPath ?? "");

    /// <summary>The folder of the licence and legal documents shipped with the application.</summary>
    public static string LegalPath => Path.Combine(InstallationPath, "Legal");

    /// <summary>The packaged application's name and folder when it runs as a Windows app package; empty otherwise.</summary>
    public static string PrismWindowsAppsName =>
        InstallationPath.Contains("WindowsApps", StringComparison.OrdinalIgnoreCase) ? new DirectoryInfo(InstallationPath).Name : "";

    public static string PrismWindowsAppsPath => PrismWindowsAppsName.Length > 0 ? InstallationPath : "";

    /// <summary>The root of the developer's projects (VALLAVAN_DEV_PROJECTS); empty on an end user's machine.</summary>
    public static string DevProjectsRoot => Environment.GetEnvironmentVariable("VALLAVAN_DEV_PROJECTS") ?? "";

    /// <summary>True unless the machine is a developer's (one with a projects root).</summary>
    public static bool IsPotentialEndUserEnvironment => DevProjectsRoot.Length == 0;

    /// <summary>The java executable found on the PATH, or empty.</summary>
    public static string JavaExe
    {
        get
        {
            var name = OperatingSystem.IsWindows() ? "java.exe" : "java";
            foreach (var dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
            {
                var candidate = Path.Combine(dir, name);
                if (File.Exists(candidate))
                    return candidate;
            }
            return "";
        }
    }

    internal static string informationalVersion =>
        typeof(PrismEnv).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";

    /// <summary>Preview builds carry "preview" in their version.</summary>
    public static PrismReleaseChannel ReleaseChannel =>
        informationalVersion.Contains("preview", StringComparison.OrdinalIgnoreCase) ? PrismReleaseChannel.Preview : PrismReleaseChannel.Stable;

    public static bool IsPreview => ReleaseChannel.IsPreview;

    /// <summary>Whether the user may ask for a full garbage collection (developers only).</summary>
    public static bool AllowManagedMemoryGarbageCollection => !IsPotentialEndUserEnvironment;

    /// <summary>The machine's own identifier: Windows' MachineGuid, else the system's machine-id.</summary>
    public static string MachineGuid
    {
        get
        {
            try
            {
                if (OperatingSystem.IsWindows())
                    return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", "") as string ?? "";
                return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    public static string WindowsProductId => windowsValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductId");

    public static string WindowsDeviceId => windowsValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\SQMClient", "MachineId");

    public static string WindowsProductDeviceId => hash(WindowsProductId + WindowsDeviceId);

    /// <summary>A device identifier that names no machine value in the clear: a hash of the machine's GUID.</summary>
    public static string MachineDeviceId => hash(MachineGuid);

    /// <summary>A hash of the publisher of the installed package's folder name.</summary>
    public static string PublisherHash => hash(PrismWindowsAppsName);

    internal static string windowsValue(string key, string name)
    {
        try
        {
            return OperatingSystem.IsWindows() ? Microsoft.Win32.Registry.GetValue(key, name, "") as string ?? "" : "";
        }
        catch (Exception)
        {
            return "";
        }
    }

    internal static string hash(string value) =>
        value.Length == 0 ? "" : Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)))[..16];
}
