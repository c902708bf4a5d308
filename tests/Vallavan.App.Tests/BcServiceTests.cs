using System.IO.Compression;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.FSharp.Core;
using Vallavan.Prism.BcService;
using Vallavan.Stubs.ErpServer;
using static Vallavan.Prism.BcService.BcServiceInfo;

namespace Vallavan.App.Tests;

public sealed class BcServiceTests : IAsyncLifetime
{
    private readonly string root = Directory.CreateTempSubdirectory("erp-").FullName;
    private WebApplication server;
    private string address;

    public async Task InitializeAsync()
    {
        WriteApp(Path.Combine(this.root, "base.app"), "437dbf0e-84ff-417a-965d-ed2bb9650972", "Base Application", "Microsoft", "24.0.16410.18056");
        WriteApp(Path.Combine(this.root, "mine.app"), "0e6b1c1c-0000-4000-8000-000000000001", "My Extension", "Contoso", "1.2.0.0");
        File.WriteAllText(Path.Combine(this.root, "notes.app"), "not a package");
        this.server = StandInServer.Create(this.root, "BC", StandInServer.ParseUsers("admin:secret"), "http://127.0.0.1:0");
        await this.server.StartAsync();
        this.address = StandInServer.Addresses(this.server).First();
    }

    public async Task DisposeAsync()
    {
        await this.server.DisposeAsync();
        Directory.Delete(this.root, true);
    }

    /// <summary>An .app package: a header, then a zip holding the manifest.</summary>
    private static void WriteApp(string path, string id, string name, string publisher, string version)
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var writer = new StreamWriter(archive.CreateEntry("NavxManifest.xml").Open()))
            writer.Write($"<Package xmlns=\"http://schemas.microsoft.com/navx/2015/manifest\"><App Id=\"{id}\" Name=\"{name}\" Publisher=\"{publisher}\" Version=\"{version}\" /></Package>");
        File.WriteAllBytes(path, [.. Encoding.ASCII.GetBytes("NAVX".PadRight(40, '\0')), .. zip.ToArray()]);
    }

    private ServiceInfo OnPrem(string user)
    {
        var port = (ushort)new Uri(this.address).Port;
        var endPoint = new EndPointInfo(false, FSharpValueOption<ushort>.NewValueSome(port));
        return ServiceInfo.NewOnPrem(new OnPremServiceInfo("127.0.0.1", "BC", null, CredentialIdentifier.NewBasic(user), endPoint, endPoint, endPoint));
    }

    [Fact]
    public async Task Downloading_symbols_writes_every_package_the_server_publishes()
    {
        using var context = new BcServiceClient.Context(null);
        var folder = Path.Combine(this.root, "download");
        var reports = new List<BcServiceClient.DownloadProgress>();
        var credentials = Credentials.NewBasicCredentials(new BcCredentialManager.BasicCredentials("admin", "secret"));

        var result = await context.DownloadSymbolsAsync(this.OnPrem("admin"), credentials, folder, false, new SyncProgress(reports), CancellationToken.None);

        Assert.True(result.IsOk, result.IsError ? result.ErrorValue.Item2.Message : "");
        Assert.Equal(2, result.ResultValue);
        Assert.Equal(File.ReadAllBytes(Path.Combine(this.root, "base.app")), File.ReadAllBytes(Path.Combine(folder, "Microsoft_Base Application_24.0.16410.18056.app")));
        Assert.True(File.Exists(Path.Combine(folder, "Contoso_My Extension_1.2.0.0.app")));
        Assert.Equal(2, reports.Last().Count);
        Assert.Equal(2, reports.Last().TotalCount);
    }

    [Fact]
    public async Task A_refused_password_is_reported_as_authentication_canceled()
    {
        using var context = new BcServiceClient.Context(null);
        var onPrem = ((ServiceInfo.OnPrem)this.OnPrem("admin")).Item;

        var refused = await Microsoft.FSharp.Control.FSharpAsync.StartAsTask(context.TryAuthenticateOnPremAsync(onPrem, "wrong"), null, null);
        var accepted = await Microsoft.FSharp.Control.FSharpAsync.StartAsTask(context.TryAuthenticateOnPremAsync(onPrem, "secret"), null, null);

        Assert.True(refused.IsError);
        Assert.True(refused.ErrorValue.Item2.IsAuthenticationCanceled);
        Assert.True(refused.ErrorValue.Item1.IsDevServices);
        Assert.True(accepted.IsOk);
        Assert.Equal("admin", ((Credentials.BasicCredentials)accepted.ResultValue).Item.UserName);
    }

    [Fact]
    public void A_pasted_address_is_read_as_an_on_premises_online_or_container_service()
    {
        var onPrem = ServiceInfo.TryParse("https://admin:secret@srv:8443/BC220/?tenant=t1").Value;
        var plain = ServiceInfo.TryParse("srv/BC").Value;
        var online = ServiceInfo.TryParse("https://businesscentral.dynamics.com/0b0c3a9e-1b2c-4d5e-8f90-123456789abc/Production").Value;
        var container = ServiceInfo.TryParse("https://bc.cosmo-alpaca.com/c1?tenant=default", true).Value;

        var server = ((ServiceInfo.OnPrem)onPrem.Item1).Item;
        Assert.Equal(("srv", "BC220", "t1", (ushort)8443, true), (server.HostName, server.Instance, server.Tenant.Value, server.ApplicationService.Port.Value, server.ApplicationService.UseSsl));
        Assert.Equal("admin", ((Credentials.BasicCredentials)onPrem.Item2).Item.UserName);
        Assert.Equal(new Uri("https://srv:8443/BC220/?tenant=t1"), onPrem.Item1.ApplicationUrl);
        Assert.True(((ServiceInfo.OnPrem)plain.Item1).Item.ApplicationService.Port.IsValueNone);
        Assert.True(plain.Item2.IsWindowsCredentials);
        Assert.Equal(7049, plain.Item1.DevPort);
        var cloud = ((ServiceInfo.Cloud)online.Item1).Item;
        Assert.Equal(("0b0c3a9e-1b2c-4d5e-8f90-123456789abc", "Production"), (cloud.Tenant, cloud.Environment));
        Assert.Equal("c1", ((ServiceInfo.CosmoAlpaca)container.Item1).Item.Container);
        Assert.True(ServiceInfo.TryParse("ftp://srv/BC").IsValueNone);
    }

    [Fact]
    public void An_address_on_the_online_setting_s_host_is_online_only_under_the_setting_s_path()
    {
        var server = new Uri(this.address).Authority;
        Environment.SetEnvironmentVariable(CloudUrlSetting, $"http://{server}/cloud/");
        try
        {
            var onPrem = ServiceInfo.TryParse($"http://{server}/BC/").Value.Item1;
            var online = ServiceInfo.TryParse($"http://{server}/cloud/t1/Production").Value.Item1;

            Assert.Equal("BC", ((ServiceInfo.OnPrem)onPrem).Item.Instance);
            var cloud = ((ServiceInfo.Cloud)online).Item;
            Assert.Equal(("t1", "Production"), (cloud.Tenant, cloud.Environment));
            Assert.Equal(online, ServiceInfo.TryParse(online.ApplicationUrl.AbsoluteUri).Value.Item1);
        }
        finally
        {
            Environment.SetEnvironmentVariable(CloudUrlSetting, null);
        }
    }

    private sealed class SyncProgress(List<BcServiceClient.DownloadProgress> reports) : IProgress<BcServiceClient.DownloadProgress>
    {
        public void Report(BcServiceClient.DownloadProgress value) => reports.Add(value);
    }
}
