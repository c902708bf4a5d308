namespace Torvalio.GameUtils.Models;

// What the window shows while addons are deleted: the Number-th of Total is done, and whether it failed.
public sealed record RepairProgress(int Number, int Total, string Name, bool Failed);
