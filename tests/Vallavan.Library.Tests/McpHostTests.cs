/*
 * Starts McpHttpHost on a free loopback port with one tool built from a lambda, then posts
 * JSON-RPC requests to it over HTTP. It checks the tools/list and tools/call answers and that a
 * malformed body is rejected. After StopAsync, IsRunning is false and a further request fails.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using ModelContextProtocol.Server;
using Vallavan.Services.ModelContextProtocol;

namespace Vallavan.Library.Tests;

public sealed class McpHostTests
{
    private static int FreePort()
    {
        // Port 0 lets the operating system pick a free port; the listener is stopped at once so
        // the host can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static async Task<(HttpStatusCode Status, string Body)> PostAsync(HttpClient http, Uri endpoint, string json)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, endpoint) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        // Both JSON and event-stream responses are accepted, as the MCP streamable HTTP transport
        // expects of a client.
        request.Headers.Accept.ParseAdd("application/json");
        request.Headers.Accept.ParseAdd("text/event-stream");
        using var response = await http.SendAsync(request);
        return (response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task TheServerListsAndRunsItsToolsUntilItIsStopped()
    {
        var objects = new[] { "Customer", "Vendor" };
        var host = new McpHttpHost("Prism", "1.0", "Test workspace", () => new[]
        {
            McpServerTool.Create((string name) => string.Join(",", objects.Where(o => o.Contains(name, StringComparison.OrdinalIgnoreCase))),
                new McpServerToolCreateOptions { Name = "find_objects", Description = "Objects whose name contains the text" }),
        }, null);
        host.Start(FreePort());
        var endpoint = host.Endpoint.Value;
        using var http = new HttpClient();
        try
        {
            var list = await PostAsync(http, endpoint, """{"jsonrpc":"2.0","id":1,"method":"tools/list"}""");
            var call = await PostAsync(http, endpoint, """{"jsonrpc":"2.0","id":2,"method":"tools/call","params":{"name":"find_objects","arguments":{"name":"vend"}}}""");
            var broken = await PostAsync(http, endpoint, "not json");

            Assert.Contains("\"find_objects\"", list.Body);
            // The tool's string result comes back as text content; "vend" matches Vendor because
            // the lambda compares without regard to case.
            Assert.Contains("\"text\":\"Vendor\"", call.Body);
            Assert.Equal(HttpStatusCode.BadRequest, broken.Status);
        }
        finally
        {
            await host.StopAsync();
        }
        Assert.False(host.IsRunning);
        // Once the host is stopped nothing listens on the port, so HttpClient throws
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => PostAsync(http, endpoint, """{"jsonrpc":"2.0","id":3,"method":"tools/list"}"""));
    }
}
