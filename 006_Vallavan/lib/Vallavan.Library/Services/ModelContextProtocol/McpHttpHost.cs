/*
 * Serves MCP over HTTP with HttpListener, one short-lived server per message. Start takes the port
 * and runs serveAsync, which accepts each request and hands it to answerAsync without waiting.
 * answerAsync parses the one JSON-RPC message and builds a new server whose tools come from the
 * tools delegate at that moment. It lets the transport write the answer into the response, then
 * closes the response. StopAsync clears the state, cancels the shared token and stops the
 * listener, which ends the accept loop, then waits for that loop; Start and StopAsync both raise
 * change notices for IsRunning and Port.
 */
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text.Json;
using Microsoft.FSharp.Core;
using ModelContextProtocol;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;

namespace Vallavan.Services.ModelContextProtocol;

/// <summary>
/// An MCP server over HTTP on this machine (http://localhost:port/mcp/), stateless: each POST
/// carries one JSON-RPC message and gets its answer as a server-sent event. The tools are asked for
/// on each request, so they always work on what the workspace holds now.
/// </summary>
public sealed class McpHttpHost : INotifyPropertyChanged, IAsyncDisposable
{
    private readonly Implementation serverInfo;
    private readonly Func<IEnumerable<McpServerTool>> tools;
    private readonly string instructions;
    private readonly Serilog.ILogger logger;
    /// <summary>
    /// Non-null exactly while running: Start sets it only after the listener has started, and
    /// StopAsync clears it before shutting down, so IsRunning and a repeated start or stop test
    /// this field alone.
    /// </summary>
    private HttpListener listener;
    private CancellationTokenSource stopping;
    private Task serving;

    public McpHttpHost(string name, string version, string instructions, Func<IEnumerable<McpServerTool>> tools, Serilog.ILogger logger)
    {
        this.serverInfo = new Implementation { Name = name, Version = version };
        this.instructions = instructions;
        this.tools = tools;
        this.logger = logger;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsRunning => this.listener is not null;

    /// <summary>The port the server listens on while it runs.</summary>
    public FSharpOption<int> Port { get; private set; }

    /// <summary>The address MCP clients are configured with.</summary>
    public FSharpOption<Uri> Endpoint => this.Port is null ? null : FSharpOption<Uri>.Some(new Uri($"http://localhost:{this.Port.Value}/mcp/"));

    /// <summary>Starts listening on the port; a second start while running does nothing. Throws when the port cannot be taken.</summary>
    public void Start(int port)
    {
        if (this.listener is not null)
            return;
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/mcp/");
        // Throws here when the port cannot be taken, before any field is set, so a failed start
        // leaves the host stopped.
        listener.Start();
        this.listener = listener;
        this.Port = FSharpOption<int>.Some(port);
        this.stopping = new CancellationTokenSource();
        // The loop gets the local listener and the token rather than the fields, so it keeps
        // working on this run's listener after StopAsync clears them.
        this.serving = Task.Run(() => this.serveAsync(listener, this.stopping.Token));
        this.logger?.Information("MCP server listening on {Endpoint}", this.Endpoint.Value);
        this.changed();
    }

    public async Task StopAsync()
    {
        var listener = this.listener;
        if (listener is null)
            return;
        // Cleared first so that a second StopAsync returns at once and IsRunning reads false while
        // shutdown goes on.
        this.listener = null;
        this.Port = null;
        this.stopping.Cancel();
        // Stopping and closing the listener makes the pending GetContextAsync throw, which is how
        // serveAsync leaves its loop.
        listener.Stop();
        listener.Close();
        try
        {
            // Only exceptions that this shutdown itself can produce are swallowed; any other fault
            // of the loop reaches the caller.
            await this.serving.ConfigureAwait(false);
        }
        catch (Exception e) when (e is OperationCanceledException or HttpListenerException or ObjectDisposedException)
        {
        }
        this.logger?.Information("MCP server stopped");
        this.changed();
    }

    public ValueTask DisposeAsync() => new ValueTask(this.StopAsync());

    private void changed()
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.IsRunning)));
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Port)));
    }

    private async Task serveAsync(HttpListener listener, CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync().ConfigureAwait(false);
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
                return;
            }
            // Not awaited, so a slow answer never holds up the next accept; each request closes
            // its own response.
            _ = Task.Run(() => this.answerAsync(context, token), token);
        }
    }

    private async Task answerAsync(HttpListenerContext context, CancellationToken token)
    {
        var response = context.Response;
        try
        {
            if (context.Request.HttpMethod != "POST")
            {
                // Stateless: there is no session whose messages a GET could stream.
                response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                return;
            }
            JsonRpcMessage message;
            try
            {
                // Malformed JSON becomes null, as does a body that is JSON null, and both get 400
                // below.
                message = await JsonSerializer.DeserializeAsync<JsonRpcMessage>(context.Request.InputStream, McpJsonUtilities.DefaultOptions, token).ConfigureAwait(false);
            }
            catch (JsonException)
            {
                message = null;
            }
            if (message is null)
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                return;
            }
            // Options and tool collection are built anew for each request; nothing carries over
            // between messages.
            var options = new McpServerOptions
            {
                ServerInfo = this.serverInfo,
                ServerInstructions = this.instructions,
                ToolCollection = new McpServerPrimitiveCollection<McpServerTool>(),
            };
            foreach (var tool in this.tools())
                options.ToolCollection.Add(tool);
            var transport = new StreamableHttpServerTransport(null) { Stateless = true };
            await using (transport.ConfigureAwait(false))
            {
                var server = McpServer.Create(transport, options, null, null);
                await using (server.ConfigureAwait(false))
                {
                    _ = server.RunAsync(token);
                    // Set before the transport writes, since HttpListener sends the headers with
                    // the first bytes of the body.
                    response.ContentType = "text/event-stream";
                    if (!await transport.HandlePostRequestAsync(message, response.OutputStream, token).ConfigureAwait(false))
                        response.StatusCode = (int)HttpStatusCode.Accepted;
                }
            }
        }
        catch (Exception e) when (e is IOException or HttpListenerException or OperationCanceledException or ObjectDisposedException)
        {
            // A dropped client, the stop token or disposal during shutdown ends the request
            // quietly at Debug level; other exceptions are not caught here.
            this.logger?.Debug(e, "MCP request ended early");
        }
        finally
        {
            try
            {
                // Closed in finally so every request is answered, including the 405 and 400 early
                // returns; errors from a connection that is already gone are ignored.
                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException or ObjectDisposedException or InvalidOperationException)
            {
            }
        }
    }
}
