using System.Reflection;
using Torvalio.SoftwareUpdates;

namespace Torvalio.GameUtils.Core;

/// <summary>What the app is, and where it asks for its updates.</summary>
public static class AppInfo
{
    /// <summary>The app's version, without build metadata ("1.2.3", not "1.2.3+abc").</summary>
    public static string Version { get; } =
        (typeof(AppInfo).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
            ?? typeof(AppInfo).Assembly.GetName().Version?.ToString(3)
            ?? "0.0.0").Split('+')[0];

    public const string Copyright = "© Torvalio";

    /// <summary>
    /// The release server. TORVALIO_UPDATE_SERVER points the app at another one, such as the
    /// stand-in in stubs/UpdateServer.
    /// </summary>
    public static Uri UpdateServer =>
        Environment.GetEnvironmentVariable("TORVALIO_UPDATE_SERVER") is { Length: > 0 } server
            ? new Uri(server.EndsWith('/') ? server : server + "/")
            : new Uri("https://updates.example/");

    /// <summary>The channel this build takes its updates from.</summary>
    public static ReleaseChannel UpdateChannel => ReleaseChannel.Stable;
}
