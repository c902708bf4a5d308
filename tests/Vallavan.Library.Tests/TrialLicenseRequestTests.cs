/*
 * Points the current Vallavan site at a local address, runs the trial licence request against it,
 * and restores the previous site afterwards. A throwaway HttpListener answers one request with a
 * chosen status, or nothing listens at all, so the test can see how each answer maps to the
 * client's response.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.FSharp.Control;
using Serilog.Core;
using Vallavan.Services;
using Vallavan.Services.Trial;

namespace Vallavan.Library.Tests;

public sealed class TrialLicenseRequestTests
{
    static TrialLicenseOptions Options() =>
        new("Ada", "ada@example.com", "Example Ltd", "", "", "4.1.0", "machine");

    static int FreePort()
    {
        // Binding to port 0 makes the system pick an unused port, which is read back and released
        // so it can become the site address.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Asks a site on this machine that answers every request with the status (none: nothing listens).</summary>
    static async Task<TrialLicenseClient.Response> RequestFrom(HttpStatusCode? answer)
    {
        var site = new Uri($"http://localhost:{FreePort()}/");
        using var listener = new HttpListener();
        Task serving = Task.CompletedTask;
        // With no status, nothing is started on the port, so the request reaches a port where
        // nothing listens.
        if (answer is { } status)
        {
            listener.Prefixes.Add(site.AbsoluteUri);
            listener.Start();
            serving = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = (int)status;
                context.Response.Close();
            });
        }
        // The site is a shared setting, so it is put back in finally even when the request throws.
        var previous = VallavanSite.Current.Environment;
        VallavanSite.SetCurrent(new SiteEnvironment("Test", site), Logger.None);
        try
        {
            var response = await FSharpAsync.StartAsTask(TrialLicenseClient.requestAsync(Options(), Logger.None), null, null);
            await serving;
            return response;
        }
        finally
        {
            VallavanSite.SetCurrent(previous, Logger.None);
        }
    }

    [Fact]
    public async Task ARefusedOrUnansweredRequestFailsAndARecentTrialIsTold()
    {
        Assert.True((await RequestFrom(HttpStatusCode.Forbidden)).IsFailed);
        Assert.True((await RequestFrom(null)).IsFailed);
        Assert.True((await RequestFrom(HttpStatusCode.Conflict)).IsLicenseExists);
    }
}
