// Stand-in for the servers Game Utilities talks to (see StandInServer.cs). From the repository root:
//   dotnet run --project stubs/UpdateServer -- --urls http://127.0.0.1:5080 [--root stubs/UpdateServer/data] [--steamcmd stubs/SteamCmd]
using Microsoft.Extensions.Hosting;
using Torvalio.Stubs.UpdateServer;

string Option(string name, string fallback)
{
    var i = Array.IndexOf(args, name);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
}

var app = StandInServer.Create(
    Path.GetFullPath(Option("--root", Path.Combine("stubs", "UpdateServer", "data"))),
    Path.GetFullPath(Option("--steamcmd", Path.Combine("stubs", "SteamCmd"))),
    Option("--urls", "http://127.0.0.1:5080"));
await app.StartAsync();
Console.WriteLine($"Stand-in server on {string.Join(", ", StandInServer.Addresses(app))}");
await app.WaitForShutdownAsync();
