namespace Torvalio.GameUtils.Models;

// One line of the game's own mount.cfg, and what it was found to be.
public sealed record MountEntry(string Key, string Path, MountState State, GameMount? Ours);
