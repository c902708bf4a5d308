namespace Torvalio.GameUtils.Models;

// What the window shows while the games are downloaded.
public sealed record MountProgress(int GameNumber, int GameCount, string GameName, int Percent, string Status);
