// Stand-in for the ERP server the WPF app downloads symbols from (see StandInServer.cs). From the
// repository root:
//   dotnet run --project stubs/ErpServer -- [--urls http://localhost:7049] [--root stubs/ErpServer/data] [--instance BC] [--users user:password;...]
using Vallavan.Stubs.ErpServer;

string Option(string name, string fallback)
{
    var i = Array.IndexOf(args, name);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
}

var app = StandInServer.Create(
    Path.GetFullPath(Option("--root", Path.Combine("stubs", "ErpServer", "data"))),
    Option("--instance", "BC"),
    StandInServer.ParseUsers(Option("--users", Environment.GetEnvironmentVariable("ERP_SERVER_USERS") ?? "")),
    Option("--urls", Environment.GetEnvironmentVariable("ERP_SERVER_URL") ?? "http://localhost:7049"));
await app.StartAsync();
Console.WriteLine($"ERP server stand-in on {string.Join(", ", StandInServer.Addresses(app))}");
await app.WaitForShutdownAsync();
