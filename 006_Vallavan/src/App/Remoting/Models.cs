using Microsoft.FSharp.Core;
using Vallavan.Remoting.Interface.Models.Rpc;

namespace Vallavan.Remoting.Interface.Models
{
    /// <summary>Why a remote call failed: a message and the exception behind it, each optional.</summary>
    [Serializable]
    public sealed class ForALError
    {
        public ForALError(FSharpOption<string> message, FSharpOption<Exception> exception)
        {
            this.Message = message;
            this.Exception = exception;
        }

        public FSharpOption<string> Message { get; }

        public FSharpOption<Exception> Exception { get; }

        public override string ToString() => this.Message?.Value ?? this.Exception?.Value.Message ?? "error";
    }

    /// <summary>What a remote call answers the extension: done (OK), the element is not in the open workspace, or an error.</summary>
    [Serializable]
    public sealed class PrismForALStatus
    {
        private PrismForALStatus(string code, ForALError error)
        {
            this.Code = code;
            this.Error = error;
        }

        public string Code { get; }

        public ForALError Error { get; }

        public static PrismForALStatus OK { get; } = new PrismForALStatus("OK", null);

        public static PrismForALStatus ELEMENT_NOT_IN_WORKSPACE { get; } = new PrismForALStatus("ELEMENT_NOT_IN_WORKSPACE", null);

        public static PrismForALStatus NewStatus(ForALError error) => new PrismForALStatus("ERROR", error);

        public bool IsOK => this.Code == "OK";

        public override string ToString() => this.Error == null ? this.Code : this.Code + ": " + this.Error;
    }

    /// <summary>An object of a workspace as the extension names it: the workspace and file addresses, the module and the object's type and name.</summary>
    [Serializable]
    public sealed class DataspaceObjectIdentifier
    {
        public string WorkspaceUri { get; set; }

        public string FileUri { get; set; }

        public Guid ModuleId { get; set; }

        public string ObjectTypeName { get; set; }

        public string ObjectName { get; set; }
    }

    /// <summary>A workspace and one of its files, as the extension names them.</summary>
    [Serializable]
    public struct DataspaceWorkspacePaths
    {
        public string WorkspaceUri { get; set; }

        public string FileUri { get; set; }
    }

    /// <summary>Addresses arrive percent-encoded; each is decoded once and read as a URI.</summary>
    internal static class RequestUri
    {
        internal static Uri Of(string text) => new Uri(Uri.UnescapeDataString(text ?? throw new ArgumentException("A request names no address.")));
    }

    /// <summary>A go-to-definition request read: the workspace, the file and the offset of the word in it.</summary>
    public sealed class ObjectDefinition
    {
        public ObjectDefinition(RpcObjectDefinition request)
        {
            var id = request.DataspaceObjectIdentifier ?? throw new ArgumentException("The request names no object.");
            this.WorkspaceUri = RequestUri.Of(id.WorkspaceUri);
            this.FileUri = RequestUri.Of(id.FileUri);
            this.WordOffset = request.WordOffset;
        }

        public Uri WorkspaceUri { get; }

        public Uri FileUri { get; }

        public int WordOffset { get; }
    }

    /// <summary>An object request read: the workspace, the file, the module and the object's type and name.</summary>
    public abstract class ObjectRequest
    {
        private protected ObjectRequest(DataspaceObjectIdentifier id)
        {
            if (id == null)
                throw new ArgumentException("The request names no object.");
            this.WorkspaceUri = RequestUri.Of(id.WorkspaceUri);
            this.FileUri = RequestUri.Of(id.FileUri);
            this.ModuleId = id.ModuleId;
            this.ObjectTypeName = id.ObjectTypeName ?? "";
            this.ObjectName = id.ObjectName ?? "";
        }

        public Uri WorkspaceUri { get; }

        public Uri FileUri { get; }

        public Guid ModuleId { get; }

        public string ObjectTypeName { get; }

        public string ObjectName { get; }
    }

    public sealed class FindObjectUsagesRequest : ObjectRequest
    {
        public FindObjectUsagesRequest(RpcFindObjectUsagesRequest request) : base(request.DataspaceObjectIdentifier)
        {
        }
    }

    public sealed class ImmediateInsightsRequest : ObjectRequest
    {
        public ImmediateInsightsRequest(RpcImmediateInsightsRequest request) : base(request.Range?.DataspaceObjectIdentifier)
        {
        }
    }

    /// <summary>A workspace diagnostics request read: the workspace and the file the report is written to.</summary>
    public sealed class WorkspaceDiagnosticsRequest
    {
        public WorkspaceDiagnosticsRequest(RpcWorkspaceDiagnosticsRequest request)
        {
            var paths = request.ProjectDefinition ?? throw new ArgumentException("The request names no workspace.");
            this.WorkspaceUri = RequestUri.Of(paths.WorkspaceUri);
            this.FileUri = RequestUri.Of(paths.FileUri);
        }

        public Uri WorkspaceUri { get; }

        public Uri FileUri { get; }
    }
}

namespace Vallavan.Remoting.Interface.Models.Rpc
{
    /// <summary>Go to the definition of the word at an offset of an object's file.</summary>
    [Serializable]
    public sealed class RpcObjectDefinition
    {
        public DataspaceObjectIdentifier DataspaceObjectIdentifier { get; set; }

        public int WordOffset { get; set; }
    }

    /// <summary>Write the usages report of an object (to the request's file).</summary>
    [Serializable]
    public sealed class RpcFindObjectUsagesRequest
    {
        public DataspaceObjectIdentifier DataspaceObjectIdentifier { get; set; }
    }

    /// <summary>A stretch of an object's file: the object and the start and end offsets.</summary>
    [Serializable]
    public sealed class RpcRange
    {
        public DataspaceObjectIdentifier DataspaceObjectIdentifier { get; set; }

        public int Start { get; set; }

        public int End { get; set; }
    }

    /// <summary>Write the immediate insights report of the object a range is in.</summary>
    [Serializable]
    public sealed class RpcImmediateInsightsRequest
    {
        public RpcRange Range { get; set; }
    }

    /// <summary>Write the diagnostics report of a workspace (to the named file).</summary>
    [Serializable]
    public sealed class RpcWorkspaceDiagnosticsRequest
    {
        public DataspaceWorkspacePaths? ProjectDefinition { get; set; }
    }

    /// <summary>Show a prism path (prism:...) of a workspace.</summary>
    [Serializable]
    public sealed class RpcNavigateToPrismPathRequest
    {
        public string Workspace { get; set; }

        public string Path { get; set; }
    }

    /// <summary>Resize the window whose title contains WindowTitle.</summary>
    [Serializable]
    public sealed class RpcSetWindowSizeRequest
    {
        public string WindowTitle { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    /// <summary>Capture the window whose title contains WindowTitle, first clearing the keyboard focus if asked.</summary>
    [Serializable]
    public sealed class RpcCaptureWindowRequest
    {
        public string WindowTitle { get; set; }

        public bool ClearFocus { get; set; }
    }

    /// <summary>An element found in a capture, by its automation id, and where it is.</summary>
    [Serializable]
    public sealed class RpcCaptureAnchor
    {
        public string Id { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    /// <summary>A window captured to an image file, its size and scale, and the anchors found and missed.</summary>
    [Serializable]
    public sealed class RpcCaptureWindowResult
    {
        public string File { get; set; }

        public int PixelWidth { get; set; }

        public int PixelHeight { get; set; }

        public double Scale { get; set; }

        public double DeviceScale { get; set; }

        public double ScreenLeft { get; set; }

        public double ScreenTop { get; set; }

        public string WindowTitle { get; set; }

        public int PopupCount { get; set; }

        public RpcCaptureAnchor[] Anchors { get; set; } = [];

        public string[] MissingAnchors { get; set; } = [];
    }

    /// <summary>An element of a window to act on: its target, optionally within a named element or a row of a list.</summary>
    [Serializable]
    public sealed class RpcElementRequest
    {
        public string WindowTitle { get; set; }

        public string Target { get; set; }

        public string Within { get; set; }

        public string ScopeList { get; set; }

        public int ScopeOffset { get; set; }
    }

    public enum RpcMcpEndpointState
    {
        NotHosted,
        Stopped,
        Running,
    }

    /// <summary>Where the MCP server of a workspace listens, if it runs, and why not, if that failed.</summary>
    [Serializable]
    public sealed class RpcMcpEndpoint
    {
        public RpcMcpEndpoint()
        {
        }

        public RpcMcpEndpoint(int? port, FSharpOption<Exception> exception, FSharpOption<string> message)
        {
            this.Port = port;
            this.Error = exception?.Value.Message;
            this.Message = message?.Value;
            this.State = port.HasValue ? RpcMcpEndpointState.Running : RpcMcpEndpointState.NotHosted;
        }

        public RpcMcpEndpointState State { get; set; }

        public int? Port { get; set; }

        public bool IsReady { get; set; }

        public string Message { get; set; }

        public string Error { get; set; }
    }
}

namespace Vallavan.Remoting.Interface.Services
{
    using Vallavan.Remoting.Interface.Models;

    /// <summary>What the AL extension asks the app over the remoting channel.</summary>
    public interface IPrismForALServer
    {
        Task<PrismForALStatus> CloseWorkspaceAsync(string workspaceUri, CancellationToken cancellationToken);

        Task<PrismForALStatus> GotoDefinitionAsync(RpcObjectDefinition rpcObjectDefinition, CancellationToken cancellationToken);

        Task<PrismForALStatus> FindObjectUsagesAsync(RpcFindObjectUsagesRequest findObjectUsagesRequest, CancellationToken cancellationToken);

        Task<PrismForALStatus> ImmediateInsightsAsync(RpcImmediateInsightsRequest immediateInsightsRequest, CancellationToken cancellationToken);

        Task<PrismForALStatus> WorkspaceDiagnosticsAsync(RpcWorkspaceDiagnosticsRequest workspaceDiagnosticsRequest, CancellationToken cancellationToken);

        Task<PrismForALStatus> NavigateToPrismPathAsync(RpcNavigateToPrismPathRequest request, CancellationToken cancellationToken);

        Task<RpcMcpEndpoint> GetMcpEndpointAsync(string workspaceUri, CancellationToken cancellationToken);
    }
}

namespace Vallavan.Remoting
{
    /// <summary>How a message logged through the remoting channel is to be read.</summary>
    public enum LogMessageType
    {
        Informational,
        Warning,
        Error,
    }
}

namespace Vallavan.Prism
{
    using Serilog.Events;
    using Vallavan.Remoting;

    /// <summary>The app's side of the external request service: the log client its requests write to (the app's log).</summary>
    public static class External
    {
        public static class RequestService
        {
            public static RequestServiceClient Client { get; } = new RequestServiceClient();
        }
    }

    public sealed class RequestServiceClient
    {
        public RemotingLogClient LogClient { get; } = new RemotingLogClient();
    }

    public sealed class RemotingLogClient
    {
        public void WriteLog(LogMessageType type, string message) =>
            Serilog.Log.Write(type switch { LogMessageType.Error => LogEventLevel.Error, LogMessageType.Warning => LogEventLevel.Warning, _ => LogEventLevel.Information }, "{Message}", message);
    }
}
