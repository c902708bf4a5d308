/*
 * Holds how mounting one game ended: the game, whether it succeeded, and a message.
 */
namespace Torvalio.GameUtils.Models;

public sealed record MountResult(GameMount Game, bool Succeeded, string Message);
