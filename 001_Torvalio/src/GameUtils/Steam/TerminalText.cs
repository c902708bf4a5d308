using System.Text.RegularExpressions;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// What a terminal program printed, as plain text: the escape sequences that colour text, move the
/// cursor or set the title are taken out.
/// </summary>
public static partial class TerminalText
{
	/// <summary>
	/// Removes escape sequences and control characters, keeping line breaks and tabs. A sequence cut
	/// off at the end of <paramref name="text"/> loses what was read of it.
	/// </summary>
	public static string Clean(string text) => Sequences().Replace(text, "");

	// In order: OSC (ESC ] ... BEL or ESC \, or cut off), CSI (ESC [ parameters final byte), a
	// character-set choice (ESC ( B), any other two-character escape, a lone ESC at the end, and the
	// control characters other than \t, \n and \r.
	[GeneratedRegex(@"\x1B\][^\x07\x1B]*(?:\x07|\x1B\\|$)|\x1B\[[0-?]*[ -/]*[@-~]|\x1B[()#%].|\x1B[@-Z\\-_]|\x1B$|[\x00-\x08\x0B\x0C\x0E-\x1A\x1C-\x1F\x7F]")]
	private static partial Regex Sequences();
}
