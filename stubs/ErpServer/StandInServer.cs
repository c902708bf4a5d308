// Stand-in for the ERP (Business Central) server whose developer services the WPF app downloads
// symbols from, which can't be had here. One small web server on this machine that answers, for the
// server instance it is given (and for any online environment, v2.0/{tenant}/{environment}):
//   - GET /{instance}/dev/apps: the apps it publishes, as JSON [{id, name, publisher, version}],
//     read from the manifest (NavxManifest.xml) inside each .app file of its folder;
//   - GET /{instance}/dev/packages?publisher=&appName=&versionText=[&appId=]: that app's .app file;
//   - GET /{container}/health: "Healthy" (a container's health check).
// With users given (user:password;...), requests must carry one of them as Basic authentication
// (else 401); without, every request is taken (the Windows-login case). A tenant query is accepted
// and not checked. The app is pointed at it by the address a user enters (http://localhost:7049/BC/
// by default, on premises) or, for online services, by VALLAVAN_BC_CLOUD_URL.
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Vallavan.Stubs.ErpServer;

public static class StandInServer
{
    /// <summary>An app the server publishes and the file it is in.</summary>
    public sealed record App(string Id, string Name, string Publisher, string Version)
    {
        internal string File { get; init; } = "";
    }

    /// <summary>"user:password;user2:password2" as a user-to-password map.</summary>
    public static IReadOnlyDictionary<string, string> ParseUsers(string text) =>
        text.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(entry => entry.Split(':', 2))
            .ToDictionary(parts => parts[0], parts => parts.Length > 1 ? parts[1] : "");

    /// <summary>The server, not yet started. <paramref name="urls"/> such as http://127.0.0.1:0 (any free port), several separated by ';'.</summary>
    public static WebApplication Create(string root, string instance, IReadOnlyDictionary<string, string> users, string urls)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            app.Urls.Add(url);

        app.Use(async (context, next) =>
        {
            if (users.Count > 0 && !Authorized(context.Request, users))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                context.Response.Headers.WWWAuthenticate = "Basic realm=\"" + instance + "\"";
                return;
            }
            await next(context);
        });

        IResult List(string name) =>
            string.Equals(name, instance, StringComparison.OrdinalIgnoreCase)
                ? Results.Json(Apps(root).Select(a => new { id = a.Id, name = a.Name, publisher = a.Publisher, version = a.Version }))
                : Results.NotFound($"No server instance {name}");

        IResult Package(string name, string? publisher, string? appName, string? versionText, string? appId)
        {
            if (!string.Equals(name, instance, StringComparison.OrdinalIgnoreCase))
                return Results.NotFound($"No server instance {name}");
            var match = Apps(root).FirstOrDefault(a =>
                (string.IsNullOrEmpty(appId) || string.Equals(a.Id, appId, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(publisher) || string.Equals(a.Publisher, publisher, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(appName) || string.Equals(a.Name, appName, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(versionText) || a.Version == versionText || a.Version.StartsWith(versionText + ".", StringComparison.Ordinal)));
            return match is null
                ? Results.NotFound($"No package {publisher}/{appName} {versionText}")
                : Results.File(match.File, "application/octet-stream", Path.GetFileName(match.File));
        }

        app.MapGet("/{name}/dev/apps", (string name) => List(name));
        app.MapGet("/{name}/dev/packages", (string name, string? publisher, string? appName, string? versionText, string? appId) =>
            Package(name, publisher, appName, versionText, appId));
        app.MapGet("/v2.0/{tenant}/{environment}/dev/apps", () => List(instance));
        app.MapGet("/v2.0/{tenant}/{environment}/dev/packages", (string? publisher, string? appName, string? versionText, string? appId) =>
            Package(instance, publisher, appName, versionText, appId));
        app.MapGet("/{container}/health", () => Results.Text("Healthy"));
        return app;
    }

    private static bool Authorized(HttpRequest request, IReadOnlyDictionary<string, string> users)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            return false;
        string decoded;
        try
        {
            decoded = Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim()));
        }
        catch (FormatException)
        {
            return false;
        }
        var parts = decoded.Split(':', 2);
        return parts.Length == 2 && users.TryGetValue(parts[0], out var password) && password == parts[1];
    }

    /// <summary>The apps of the folder's .app files, read from each file's manifest; a file that is not an app package is left out.</summary>
    public static IReadOnlyList<App> Apps(string root)
    {
        if (!Directory.Exists(root))
            return [];
        var apps = new List<App>();
        foreach (var file in Directory.EnumerateFiles(root, "*.app").Order(StringComparer.Ordinal))
        {
            var manifest = ReadManifest(file);
            if (manifest?.Root?.Elements().FirstOrDefault(e => e.Name.LocalName == "App") is { } element)
            {
                apps.Add(new App(
                    (string?)element.Attribute("Id") ?? "",
                    (string?)element.Attribute("Name") ?? "",
                    (string?)element.Attribute("Publisher") ?? "",
                    (string?)element.Attribute("Version") ?? "") { File = file });
            }
        }
        return apps;
    }

    /// <summary>NavxManifest.xml of an .app file: a zip archive, after a header when the file has one.</summary>
    private static XDocument? ReadManifest(string file)
    {
        try
        {
            var bytes = File.ReadAllBytes(file);
            var start = bytes.AsSpan().IndexOf("PK\u0003\u0004"u8);
            if (start < 0)
                return null;
            using var archive = new ZipArchive(new MemoryStream(bytes, start, bytes.Length - start), ZipArchiveMode.Read);
            var entry = archive.GetEntry("NavxManifest.xml");
            if (entry is null)
                return null;
            using var stream = entry.Open();
            return XDocument.Load(stream);
        }
        catch (Exception e) when (e is IOException or InvalidDataException or System.Xml.XmlException)
        {
            return null;
        }
    }

    public static IEnumerable<string> Addresses(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses ?? [];
}
