using Torvalio.GameUtils.Core;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// A game run through Steam's Proton install on Linux.
/// </summary>
public sealed record ProtonGame(string CompatData, string ProtonDir)
{
	public string Script => Path.Combine(ProtonDir, "proton");

	/// <summary>
	/// null if the game isn't run through Proton or Steam doesn't have Proton installed.
	/// </summary>
	public static ProtonGame? Find(string gamePath, int appId)
	{
		// gamePath is expected three levels below the library root, as in
		// <library>/steamapps/common/<game>.
		string compatData = Path.Combine(Path.GetFullPath(Path.Combine(gamePath, "..", "..", "..")), "steamapps",
			"compatdata", appId.ToString());
		string info = Path.Combine(compatData, "config_info");
		if (!File.Exists(info) || !Directory.Exists(Path.Combine(compatData, "pfx")))
		{
			return null;
		}

		try
		{
			foreach (string line in File.ReadLines(info))
			{
				// config_info opens with the absolute path of the compat tool it was built with,
				// <steam>/steamapps/common/Proton X/files/share/default_pfx/.
				int files = line.IndexOf("/files/", StringComparison.Ordinal);
				// This requires a position above 0, so a line starting with "/files/" gives no
				// directory.
				if (files > 0)
				{
					string dir = line[..files];
					// Lines whose prefix has no proton script are skipped, and the search moves on
					// to the next line.
					if (File.Exists(Path.Combine(dir, "proton")))
					{
						return new ProtonGame(compatData, dir);
					}
				}
			}
		}
		catch (IOException e)
		{
			Log.Write($"Couldn't read {info}: {e.Message}");
		}
		return null;
	}

	/// <summary>
	/// Z: is Wine's mapping of the POSIX root.
	/// </summary>
	public static string WindowsPath(string path)
		=> "Z:" + Path.GetFullPath(path).Replace('/', '\\');
}
