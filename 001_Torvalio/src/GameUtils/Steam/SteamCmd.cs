using System.Formats.Tar;
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Torvalio.GameUtils.Core;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// Steam's console client, steamcmd, which downloads a game's files into a folder of our choosing.
/// It is fetched into the app's data folder the first time it's needed and run in a console of its
/// own, so it prints its progress as it would to a person.
/// </summary>
public static partial class SteamCmd
{
	static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(5) };

	/// <summary>Where steamcmd is kept, and updates itself.</summary>
	static string Folder => Path.Combine(AppPaths.Data, "steamcmd");

	/// <summary>steamcmd's own logs.</summary>
	public static string LogFolder => Path.Combine(Folder, "logs");

	static string Exe => Path.Combine(Folder, OperatingSystem.IsWindows() ? "steamcmd.exe" : "steamcmd.sh");

	/// <summary>
	/// Where steamcmd is fetched from: Valve's archive for this system. TORVALIO_STEAMCMD_URL points
	/// the app at another one, such as the stand-in server's archive of stubs/SteamCmd.
	/// </summary>
	static string DownloadUrl =>
		Environment.GetEnvironmentVariable("TORVALIO_STEAMCMD_URL") is { Length: > 0 } url
			? url
			: OperatingSystem.IsWindows()
				? "https://steamcdn-a.akamaihd.net/client/installer/steamcmd.zip"
				: "https://steamcdn-a.akamaihd.net/client/installer/steamcmd_linux.tar.gz";

	/// <summary>
	/// Makes sure steamcmd is there, fetching and unpacking it if it isn't, and returns the program
	/// to run.
	/// </summary>
	public static async Task<string> PrepareAsync(CancellationToken cancel)
	{
		if (File.Exists(Exe))
		{
			return Exe;
		}

		string url = DownloadUrl;
		Log.Write($"Fetching steamcmd from {url}");
		Directory.CreateDirectory(Folder);
		string archive = Path.Combine(Folder, "download.tmp");
		try
		{
			using (HttpResponseMessage response = await Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel))
			{
				response.EnsureSuccessStatusCode();
				await using FileStream file = File.Create(archive);
				await response.Content.CopyToAsync(file, cancel);
			}

			// The archive is told apart by its first bytes: a zip starts "PK", a gzip 1F 8B.
			await using (FileStream file = File.OpenRead(archive))
			{
				if (file.ReadByte() == 'P')
				{
					file.Position = 0;
					await ZipFile.ExtractToDirectoryAsync(file, Folder, overwriteFiles: true, cancel);
				}
				else
				{
					file.Position = 0;
					await using GZipStream gzip = new(file, CompressionMode.Decompress);
					await TarFile.ExtractToDirectoryAsync(gzip, Folder, overwriteFiles: true, cancel);
				}
			}
		}
		finally
		{
			File.Delete(archive);
		}

		if (!File.Exists(Exe))
		{
			throw new InvalidDataException($"The steamcmd download from {url} has no {Path.GetFileName(Exe)}.");
		}
		if (!OperatingSystem.IsWindows())
		{
			File.SetUnixFileMode(Exe, File.GetUnixFileMode(Exe)
				| UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
		}
		Log.Write($"steamcmd is at {Exe}");
		return Exe;
	}

	/// <summary>
	/// Forgets what steamcmd recorded about an install (its app manifest), so the next update
	/// checks every file already there. False when nothing was recorded.
	/// </summary>
	public static bool ResetInstallState(string installDir, int appId)
	{
		string manifest = Path.Combine(installDir, "steamapps", $"appmanifest_{appId}.acf");
		if (!File.Exists(manifest))
		{
			return false;
		}
		File.Delete(manifest);
		Log.Write($"Removed {manifest}, so steamcmd checks every file");
		return true;
	}

	/// <summary>
	/// Installs or updates an app into <paramref name="installDir"/> with an anonymous login,
	/// reporting its progress (percent and what it's doing) as steamcmd prints it.
	/// </summary>
	public static async Task<SteamCmdResult> AppUpdateAsync(string steamCmd, string installDir, int appId,
		Action<int, string> onUpdate, CancellationToken cancel)
	{
		string arguments = $"+force_install_dir \"{Path.GetFullPath(installDir)}\" +login anonymous +app_update {appId} +quit";
		bool succeeded = false;
		string? error = null;
		StringBuilder pending = new();

		void Line(string line)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				return;
			}

			if (Progress().Match(line) is { Success: true } p)
			{
				int percent = (int)Math.Clamp(double.Parse(p.Groups["percent"].Value, CultureInfo.InvariantCulture), 0, 100);
				long done = long.Parse(p.Groups["done"].Value, CultureInfo.InvariantCulture);
				long total = long.Parse(p.Groups["total"].Value, CultureInfo.InvariantCulture);
				string state = p.Groups["state"].Value.Trim();
				onUpdate(percent, total > 0
					? $"{char.ToUpperInvariant(state[0])}{state[1..]}: {Format.Bytes(done)} of {Format.Bytes(total)}"
					: $"{char.ToUpperInvariant(state[0])}{state[1..]}…");
				return;
			}

			Log.Write("steamcmd: " + line);
			if (line.StartsWith("Success! App '", StringComparison.Ordinal))
			{
				succeeded = true;
			}
			else if (line.StartsWith("Error!", StringComparison.OrdinalIgnoreCase))
			{
				error = line;
			}
			else if (line.StartsWith("Logging in", StringComparison.Ordinal))
			{
				onUpdate(0, "Logging in to Steam…");
			}
		}

		using IConsoleRunner console = IConsoleRunner.Create();
		console.Output += text =>
		{
			// Output comes in pieces that needn't end at a line; steamcmd also ends lines it
			// rewrites in place with a bare \r.
			lock (pending)
			{
				foreach (char c in text)
				{
					if (c is '\n' or '\r')
					{
						Line(pending.ToString());
						pending.Clear();
					}
					else
					{
						pending.Append(c);
					}
				}
			}
		};

		Log.Write($"Running steamcmd {arguments}");
		int exitCode = await console.RunAsync(steamCmd, arguments, Path.GetDirectoryName(steamCmd)!, cancel);
		lock (pending)
		{
			Line(pending.ToString());
		}
		Log.Write($"steamcmd exited with {exitCode}");

		// An error line wins over a success line printed before it.
		return new SteamCmdResult(succeeded && error is null, error, exitCode);
	}

	// " Update state (0x61) downloading, progress: 42.17 (1234 / 5678)"
	[GeneratedRegex(@"Update state \(0x[0-9a-fA-F]+\) (?<state>[^,]+), progress: (?<percent>[0-9.]+) \((?<done>\d+) / (?<total>\d+)\)")]
	private static partial Regex Progress();
}
