using Microsoft.FSharp.Core;

namespace Vallavan.Services.ModelContextProtocol;

/// <summary>
/// The choices the MCP server page remembers between runs: the client it last wrote a
/// configuration for, and whether that configuration used HTTP or stdio.
/// </summary>
public interface IMcpServerPreferences
{
    FSharpValueOption<string> LastConfigClient { get; }

    void SaveLastConfigClient(string key);

    FSharpValueOption<bool> LastConfigTransportIsHttp { get; }

    void SaveLastConfigTransportIsHttp(bool isHttp);
}
