using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;
using StreamJsonRpc;
using Vallavan.Remoting.Interface.Models;
using Vallavan.Remoting.Interface.Models.Rpc;
using Vallavan.Remoting.Interface.Services;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Syntax;

namespace Vallavan.Prism
{
    /// <summary>
    /// The remoting server: the AL extension's requests (IPrismForALServer) answered over JSON-RPC
    /// on the named pipe that PRISM_AL_REMOTING_PIPE names, one connection at a time after another.
    /// Without that setting no channel is opened.
    /// </summary>
    public sealed partial class RemotingServer
    {
        internal RemotingServer(IPrismService app, ILogger logger)
        {
            this.app = app;
            this.logger = logger;
        }

        /// <summary>Opens the channel; disposing the result closes it.</summary>
        public static IDisposable start(IPrismService app, ILogger logger)
        {
            string pipeName = Environment.GetEnvironmentVariable("PRISM_AL_REMOTING_PIPE");
            var stop = new Channel();
            if (string.IsNullOrEmpty(pipeName))
            {
                return stop;
            }

            var server = new RemotingServer(app, logger);
            _ = Task.Run(() => server.ServeAsync(pipeName, stop.Token));
            logger.Information("Remoting server listening on pipe {PipeName}", pipeName);
            return stop;
        }

        /// <summary>The open channel: disposing it stops the listening and the connection.</summary>
        private sealed class Channel : IDisposable
        {
            private readonly CancellationTokenSource source = new CancellationTokenSource();

            internal CancellationToken Token => source.Token;

            public void Dispose() => source.Cancel();
        }

        private async Task ServeAsync(string pipeName, CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                try
                {
                    using var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    await pipe.WaitForConnectionAsync(stop).ConfigureAwait(false);
                    // The requests are the interface's methods, which this class implements explicitly.
                    using var rpc = new JsonRpc(pipe);
                    rpc.AddLocalRpcTarget<IPrismForALServer>(this, null);
                    rpc.StartListening();
                    await rpc.Completion.WaitAsync(stop).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (stop.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception exception)
                {
                    logger.Error(exception, "Remoting connection on pipe {PipeName} failed", pipeName);
                }
            }
        }

        /// <summary>An object type by its name, keyword or label; an unknown name throws.</summary>
        private static ObjectType ObjectTypeOf(string objectTypeName)
        {
            FSharpValueOption<ObjectType> objectType = ObjectTypeNameExtensions.tryFromName(objectTypeName);
            if (objectType.IsNone)
            {
                throw new Exception("Unknown object type name " + objectTypeName);
            }

            return objectType.Value;
        }

        /// <summary>
        /// Where the workspace's MCP server listens: not hosted without a host, running with a
        /// running host and a known port, else stopped; ready when the workspace is available.
        /// </summary>
        private static RpcMcpEndpoint McpEndpointOf(FSharpOption<IMcpHostService> host)
        {
            if (host == null)
            {
                return new RpcMcpEndpoint { State = RpcMcpEndpointState.NotHosted };
            }

            IMcpHostService service = host.Value;
            bool available = service.WorkspaceProvider.Availability.IsAvailable;
            if (service.IsRunning && service.Port != null)
            {
                return new RpcMcpEndpoint { State = RpcMcpEndpointState.Running, Port = service.Port.Value, IsReady = available };
            }

            return new RpcMcpEndpoint { State = RpcMcpEndpointState.Stopped, IsReady = available };
        }
    }
}
