namespace Torvalio.GameUtils.Models;

// One of Torvalio's Workshop addons: its Workshop id, which names its folder, and its title.
public sealed record WorkshopAddon(string Id, string Name);
