/*
 * Pairs a PrismInstallResult with the exit code that came with it.
 */
namespace Torvalio.GameUtils.Services;

public sealed record PrismInstallOutcome(PrismInstallResult Result, int ExitCode);
