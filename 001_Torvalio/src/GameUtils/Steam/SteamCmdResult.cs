using System.Text.RegularExpressions;

namespace Torvalio.GameUtils.Steam;

public sealed partial record SteamCmdResult(bool Succeeded, string? Error, int ExitCode)
{
	/// <summary>
	/// The state SteamCmd reports in hexadecimal within its error ("state is 0x..."),
	/// or null if there is none.
	/// </summary>
	public int? FinalState => Error is not null && StateFlags().Match(Error) is { Success: true } m
		? Convert.ToInt32(m.Groups[1].Value, 16) : null;

	/// <summary>
	/// Bit 2 is set in the final state.
	/// </summary>
	public bool UpdateRequired => FinalState is { } s && (s & 2) != 0;

	/// <summary>
	/// The error mentions a missing configuration.
	/// </summary>
	public bool MissingConfiguration => Error?.Contains("Missing configuration",
		StringComparison.OrdinalIgnoreCase) == true;

	[GeneratedRegex("state is 0x([0-9a-fA-F]+)")]
	private static partial Regex StateFlags();
}
