using Torvalio.Tools.GameUtils.js;
using Torvalio.Tools.GameUtils.models;

namespace Torvalio.Tools.GameUtils.Tests;

/// <summary>The bridge's Discord RPC install.</summary>
public sealed class DiscordRpcTests
{
    [Fact]
    public void installDiscordRPC_answers_an_error_when_the_game_is_not_found()
    {
        torvalio bridge = new torvalio();
        // Steam is not installed here, so there is no game folder to install into.
        Assert.Null(bridge.getGamePath());

        StandardResponse response = bridge.installDiscordRPC("win64");

        Assert.Equal(500, response.Code);
        Assert.Equal("Garry's Mod cannot be found", response.Message);
    }
}
