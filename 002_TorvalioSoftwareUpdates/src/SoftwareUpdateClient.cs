namespace Torvalio.SoftwareUpdates;

using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Text.Json;

/// <summary>Talks to the release API: "is there something newer?" and "what does it have?"</summary>
/// <remarks>
/// <para>
/// The endpoints are public, so there's no token. Every request names the platform, architecture and
/// the app's channel.
/// </para>
/// <para>
/// <see cref="HttpClient"/> goes in because the caller owns its lifetime — create one at startup and
/// reuse it, as the HttpClient guidance insists; this class never disposes it.
/// </para>
/// </remarks>
public sealed class SoftwareUpdateClient
{
	/// <summary>The API's wire format is snake_case; records are C#'s.</summary>
	internal static readonly JsonSerializerOptions Json = new()
	{
		PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
		PropertyNameCaseInsensitive = true,
	};

	private readonly HttpClient http;

	/// <summary>Prepares a client that reaches the release API through the given HttpClient.</summary>
	public SoftwareUpdateClient(HttpClient http, SoftwareUpdateOptions options)
	{
		this.http = http;
		Options = options;
	}

	/// <summary>The product, build and channel every request is resolved for.</summary>
	public SoftwareUpdateOptions Options { get; }

	/// <summary>Asks whether a version newer than <see cref="SoftwareUpdateOptions.CurrentVersion"/> is published for the channel.</summary>
	/// <param name="cancel">Stops the call early.</param>
	/// <remarks>
	/// "No newer version is out" is an answer, not a failure, so it comes back as
	/// <see cref="UpdateCheck.None"/> rather than as an exception. An <see cref="SoftwareUpdateException"/>
	/// here means the check itself couldn't be made — offline, or the service is down.
	/// </remarks>
	public async Task<UpdateCheck> CheckAsync(CancellationToken cancel = default)
	{
		// The version is escaped because it is free text from the options; the platform,
		// architecture and channel values come from fixed lower-case names.
		var query = $"platform={Platform()}&architecture={Architecture()}&channel={Channel()}&current_version={Uri.EscapeDataString(Options.CurrentVersion)}";
		UpdatesData? result;
		try
		{
			result = await GetAsync<UpdatesData>("updates?" + query, cancel);
		}
		catch (SoftwareUpdateException e) when (e.StatusCode == 404)
		{
			// No release at all for this platform yet (or the wrong build key) — "no", not "broken".
			return UpdateCheck.None;
		}

		// A successful answer with no data is treated as "nothing newer".
		return result is null ? UpdateCheck.None : new UpdateCheck(result.UpdateAvailable, result.LatestVersion);
	}

	/// <summary>Lists published versions for the platform and channel, newest first.</summary>
	/// <param name="limit">How many to return, kept between 1 and 100.</param>
	/// <param name="cancel">Stops the call early.</param>
	public async Task<IReadOnlyList<Release>> GetReleasesAsync(int limit = 25, CancellationToken cancel = default)
	{
		var query = $"platform={Platform()}&architecture={Architecture()}&channel={Channel()}&limit={Math.Clamp(limit, 1, 100)}";
		var result = await GetAsync<ReleasesData>("releases?" + query, cancel);
		return result?.Releases ?? [];
	}

	/// <summary>Sends a GET and unwraps the API's envelope into <typeparamref name="T"/>.</summary>
	private async Task<T?> GetAsync<T>(string path, CancellationToken cancel) where T : class
	{
		// The BaseUrl path needs a trailing slash, or Uri combination replaces its last segment
		// with this relative path.
		var url = new Uri(Options.BaseUrl, $"api/software/app/{Uri.EscapeDataString(Options.UniqueCode)}/" + path);
		using var response = await http.GetAsync(url, cancel);

		Envelope<T>? envelope = null;
		try
		{
			// The body is read even on error status codes, because the API's envelope message
			// gives a better reason than the HTTP reason phrase.
			envelope = await response.Content.ReadFromJsonAsync<Envelope<T>>(Json, cancel);
		}
		catch (JsonException) when (!response.IsSuccessStatusCode)
		{
			// A proxy's HTML error page, for instance; the status code is still the whole story.
		}

		// The API can answer 2xx with HasErrors set, and that is treated as a failure too.
		if (!response.IsSuccessStatusCode || envelope is { HasErrors: true })
		{
			var reason = envelope?.Message ?? response.ReasonPhrase ?? "The request failed.";
			throw new SoftwareUpdateException($"The release API answered {(int)response.StatusCode}: {reason}", (int)response.StatusCode);
		}

		// Returns null when the body was empty or the envelope carried no data; both callers map
		// null to an empty result.
		return envelope?.Data;
	}

	/// <summary>
	/// The API's name for what this machine runs on. A direct <see cref="SoftwareUpdateOptions.Platform"/>
	/// wins, so a downloader saving for another operating system resolves the release for that one.
	/// </summary>
	/// <exception cref="PlatformNotSupportedException">The API only publishes Windows, macOS and Linux builds.</exception>
	private string Platform() => Options.Platform ?? (
		OperatingSystem.IsWindows() ? "windows"
		: OperatingSystem.IsMacOS() ? "macos"
		: OperatingSystem.IsLinux() ? "linux"
		: throw new PlatformNotSupportedException("The release API has builds for Windows, macOS and Linux."));

	/// <summary>The API's name for the processor. An <see cref="SoftwareUpdateOptions.Architecture"/> override wins, as with <see cref="Platform"/>.</summary>
	/// <exception cref="PlatformNotSupportedException">The API doesn't publish builds for that architecture.</exception>
	private string Architecture() => Options.Architecture ?? RuntimeInformation.ProcessArchitecture switch
	{
		System.Runtime.InteropServices.Architecture.X86 => "x86",
		System.Runtime.InteropServices.Architecture.X64 => "x64",
		System.Runtime.InteropServices.Architecture.Arm64 => "arm64",
		var other => throw new PlatformNotSupportedException($"The release API has no {other} builds."),
	};

	/// <summary>
	/// The enum name is lower-cased with the invariant culture, so the value sent does not depend
	/// on the user's locale.
	/// </summary>
	private string Channel() => Options.Channel.ToString().ToLowerInvariant();

	// The wire shapes.
	private sealed record Envelope<T>(int Code, string? Message, T? Data, bool HasErrors);
	private sealed record UpdatesData(bool? UpdateAvailable, Release? LatestVersion);
	private sealed record ReleasesData(List<Release>? Releases);
}

/// <summary>Downloads a release to disk and won't hand back anything it hasn't verified.</summary>
/// <remarks>
/// <para>
/// Each release carries its own SHA-256 and size, so a download is checked against the catalogue rather
/// than trusting the server it came from. A file that fails either check is deleted, not left for
/// something else to pick up.
/// </para>
/// <para>
/// A partial download is resumed with an HTTP range request, so a large installer on a shaky
/// connection continues where it stopped rather than starting again from byte zero.
/// </para>
/// </remarks>
public sealed class UpdateDownloader
{
	private readonly HttpClient http;

	/// <summary>Suffix of the in-progress file, so a crash never leaves a half download looking complete.</summary>
	private const string PartialSuffix = ".partial";

	/// <summary>Characters Windows doesn't allow in a file name.</summary>
	private const string InvalidOnWindows = "\"<>|:*?\\/";

	/// <summary>Prepares a downloader that fetches installers over the given HttpClient.</summary>
	public UpdateDownloader(HttpClient http)
	{
		this.http = http;
	}

	/// <summary>Downloads a release's installer into <paramref name="directory"/> and checks it against the version's SHA-256.</summary>
	/// <param name="release">The version to fetch.</param>
	/// <param name="directory">Created if missing. A file already there with the right hash is returned as is, which makes this safe to call again after a failed install.</param>
	/// <param name="progress">Bytes received, including any resumed from a partial file.</param>
	/// <param name="cancel">Stops the download; the partial file is kept, so calling again continues it.</param>
	/// <returns>Where the verified installer now is.</returns>
	/// <exception cref="UpdateVerificationException">The download doesn't match the catalogue. The bad file has been deleted.</exception>
	/// <exception cref="SoftwareUpdateException">The release can't be fetched at all — it has no download for this platform, or the server refused.</exception>
	public async Task<string> DownloadAsync(Release release, string directory, IProgress<DownloadProgress>? progress = null, CancellationToken cancel = default)
	{
		var url = release.DownloadUrl
			?? throw new SoftwareUpdateException($"Version {release.Version} has no download for this platform.");
		var expectedHash = release.ChecksumSha256;
		// A digest that isn't exactly 64 hex characters cannot equal the 64-character lower-case
		// hex that HashAsync produces, so it is refused here instead of failing every download.
		if (expectedHash is null || expectedHash.Length != 64)
		{
			// Nothing to verify against, so refusing beats handing over an unchecked file.
			throw new SoftwareUpdateException($"Version {release.Version} has no SHA-256 to verify its download against.");
		}
		var expectedSize = release.FileSize;

		Directory.CreateDirectory(directory);
		var target = Path.Combine(directory, SafeFileName(release));
		var partial = target + PartialSuffix;

		// Already downloaded and intact: no second download of the same installer.
		if (File.Exists(target))
		{
			// A file with the target name is trusted only after it passes the full size and hash
			// check again.
			if (await MatchesAsync(target, expectedSize, expectedHash, cancel))
			{
				progress?.Report(new DownloadProgress(new FileInfo(target).Length, new FileInfo(target).Length));
				return target;
			}
			// A file that fails the check is removed before downloading, so the final move never
			// meets a stale installer.
			File.Delete(target);
		}

		await FetchAsync(new Uri(url), partial, expectedSize, progress, cancel);

		var size = new FileInfo(partial).Length;
		// Size is checked before hashing, so a truncated file fails fast without being read in
		// full.
		if (expectedSize is { } sizeExpected && size != sizeExpected)
		{
			File.Delete(partial);
			throw new UpdateVerificationException($"The download is {size:N0} bytes; version {release.Version} is {sizeExpected:N0}. It was deleted.");
		}

		var hash = await HashAsync(partial, cancel);
		// The comparison ignores case because HashAsync emits lower-case hex while the catalogue
		// may use either case.
		if (!string.Equals(hash, expectedHash, StringComparison.OrdinalIgnoreCase))
		{
			File.Delete(partial);
			throw new UpdateVerificationException(
				$"The download's SHA-256 ({hash}) isn't version {release.Version}'s ({expectedHash.ToLowerInvariant()}). It was deleted.");
		}

		// Only now, under its real name: moving a truncated or substituted file into place would
		// hand the installer something the rest of the app believes it has already checked.
		File.Move(partial, target, overwrite: true);
		return target;
	}

	/// <summary>Deletes downloaded installers, verified or not.</summary>
	/// <param name="directory">The same folder <see cref="DownloadAsync"/> filled.</param>
	/// <param name="keep">A file to leave in place, together with its partial download — for instance the installer about to be run.</param>
	public static void CleanUp(string directory, string? keep = null)
	{
		if (!Directory.Exists(directory))
		{
			return;
		}

		foreach (var path in Directory.EnumerateFiles(directory))
		{
			// Matching ignores case, so keep must name the file as enumerated here, apart from
			// letter case.
			if (keep is not null && (string.Equals(path, keep, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(path, keep + PartialSuffix, StringComparison.OrdinalIgnoreCase)))
			{
				continue;
			}

			try
			{
				File.Delete(path);
			}
			catch (IOException)
			{
				// In use — an installer the user is still running — so it goes on a later pass.
			}
			catch (UnauthorizedAccessException)
			{
				// No permission to delete it; it is left where it is.
			}
		}
	}

	/// <summary>Writes the file to <paramref name="partial"/>, resuming it if it's already there.</summary>
	private async Task FetchAsync(Uri url, string partial, long? expectedSize, IProgress<DownloadProgress>? progress, CancellationToken cancel)
	{
		var already = File.Exists(partial) ? new FileInfo(partial).Length : 0L;
		// A partial file larger than the catalogue size cannot be a prefix of the real file, so it
		// is dropped and the download starts again.
		if (expectedSize is { } bytes && already > bytes)
		{
			File.Delete(partial);
			already = 0;
		}
		if (expectedSize is { } all && already == all)
		{
			return; // Fully downloaded earlier; the caller verifies it.
		}

		using var request = new HttpRequestMessage(HttpMethod.Get, url);
		if (already > 0)
		{
			request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(already, null);
		}

		// ResponseHeadersRead returns once the headers arrive, so the body is streamed to disk
		// instead of being held in memory.
		using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel);

		// 416: the server can't serve the range that was asked for. Discard the partial file and
		// take it whole rather than failing a recoverable download.
		if (response.StatusCode == System.Net.HttpStatusCode.RequestedRangeNotSatisfiable)
		{
			File.Delete(partial);
			// Recurses once with no partial file; since the next request carries no Range header,
			// it cannot get another 416.
			await FetchAsync(url, partial, expectedSize, progress, cancel);
			return;
		}
		if (!response.IsSuccessStatusCode)
		{
			throw new SoftwareUpdateException($"The download answered {(int)response.StatusCode} {response.ReasonPhrase}.", (int)response.StatusCode);
		}

		// A server that ignores the range answers 200 and the whole file; only keep the partial
		// when it actually honoured it.
		var resuming = already > 0 && response.StatusCode == System.Net.HttpStatusCode.PartialContent;
		if (!resuming)
		{
			// The server sent the whole file, so counting starts over; otherwise progress and the
			// total would include the old prefix twice.
			already = 0;
		}

		// The catalogue size wins. Otherwise a resumed 206 reports only the remaining bytes, so
		// the partial length is added; for example, 40 MB already on disk plus a 60 MB
		// Content-Length gives 100 MB. With neither known, the total is 0.
		var total = expectedSize
			?? (response.Content.Headers.ContentLength is { } length ? already + length : 0L);

		// Append only when the server answered 206 to a range request; any other answer rewrites
		// the file from byte zero, so a whole body is never appended after an old prefix.
		await using var output = new FileStream(partial, resuming ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 64 * 1024, useAsync: true);
		await using var input = await response.Content.ReadAsStreamAsync(cancel);

		var buffer = new byte[64 * 1024];
		var received = already;
		var lastReport = 0L;
		int read;
		while ((read = await input.ReadAsync(buffer, cancel)) > 0)
		{
			await output.WriteAsync(buffer.AsMemory(0, read), cancel);
			received += read;

			// 256 KB granularity: per-chunk reports would be thousands of events per second on a fast
			// link, all of them only interesting to a progress bar that can't draw that often anyway.
			if (received - lastReport >= 256 * 1024 || received == total)
			{
				lastReport = received;
				progress?.Report(new DownloadProgress(received, total));
			}
		}

		// Always sends one last report, even when the total was unknown or never reached.
		progress?.Report(new DownloadProgress(received, total));
	}

	/// <summary>True when the file is exactly the catalogued size and digest.</summary>
	private static async Task<bool> MatchesAsync(string path, long? size, string sha256, CancellationToken cancel)
	{
		if (size is { } expected && new FileInfo(path).Length != expected)
		{
			return false;
		}
		return string.Equals(await HashAsync(path, cancel), sha256, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>SHA-256 of a file, streamed so a large installer doesn't have to fit in memory.</summary>
	internal static async Task<string> HashAsync(string path, CancellationToken cancel)
	{
		await using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 64 * 1024, useAsync: true);
		var bytes = await System.Security.Cryptography.SHA256.HashDataAsync(stream, cancel);
		return Convert.ToHexStringLower(bytes);
	}

	/// <summary>
	/// The release's own name for the file, made safe to write on every platform. The name comes from
	/// the catalogue, falling back to the last segment of the download URL.
	/// </summary>
	internal static string SafeFileName(Release release)
	{
		// When the catalogue gives no FileName, this requires a DownloadUrl; DownloadAsync has
		// checked for one before calling.
		var name = release.FileName ?? Path.GetFileName(new Uri(release.DownloadUrl!).LocalPath);

		// A path component, not a path: a crafted name must not escape the download folder.
		name = Path.GetFileName(name.Replace('\\', '/').Split('/')[^1]);

		// Control characters and characters Windows forbids become underscores, so the same name
		// can be written on every platform.
		foreach (var bad in name.Where(c => c < ' ' || InvalidOnWindows.Contains(c)).Distinct().ToArray())
		{
			name = name.Replace(bad, '_');
		}
		// Trailing dots and spaces are trimmed because Windows drops them, which could otherwise
		// yield a different or empty name.
		name = name.Trim().TrimEnd('.');

		// A name left empty or made only of dots can't be written; fall back to one built from the version.
		return name is "" or "." or ".." ? $"update-{release.Version}.bin" : name;
	}
}

/// <summary>Runs a verified installer, which is how a downloaded version replaces the running one.</summary>
/// <remarks>
/// <list type="bullet">
/// <item><term>Windows</term><description>The installer (an MSI through msiexec, or a setup program) is started on its own.</description></item>
/// <item><term>Linux AppImage</term><description>Moved over the AppImage the app is running from, which must be writable, and relaunched once this process has exited.</description></item>
/// <item><term>Other platforms</term><description>Not supported; <see cref="Launch"/> throws.</description></item>
/// </list>
/// <para>Exit the app after calling: on Linux the relaunch waits for this process to end.</para>
/// </remarks>
public static class UpdateInstaller
{
	/// <summary>Whether this platform can apply an update. Windows and Linux AppImages can; called before <see cref="Launch"/> it spares the user a download that has nowhere to go.</summary>
	public static bool CanInstall => OperatingSystem.IsWindows() || CurrentAppImage is not null;

	/// <summary>The AppImage this process is running from, or <c>null</c> when there isn't one to replace — on Windows, or an unbundled Linux run. The AppImage runtime names it in <c>APPIMAGE</c>.</summary>
	public static string? CurrentAppImage
		=> OperatingSystem.IsLinux()
			&& Environment.GetEnvironmentVariable("APPIMAGE") is { Length: > 0 } path
			&& File.Exists(path)
				? path
				: null;

	/// <summary>Starts the installer for a verified download.</summary>
	/// <param name="installerPath">What <see cref="UpdateDownloader.DownloadAsync"/> returned.</param>
	/// <param name="arguments">
	/// Extra switches for the installer (e.g. <c>/qn</c> for msiexec). For an AppImage they are passed
	/// to the relaunched app.
	/// </param>
	/// <exception cref="PlatformNotSupportedException">This OS has no installer wired to <c>Launch</c>, or a Linux app isn't running from an AppImage.</exception>
	/// <exception cref="InvalidOperationException">On Linux, <paramref name="installerPath"/> isn't an AppImage.</exception>
	public static void Launch(string installerPath, string? arguments = null)
	{
		if (OperatingSystem.IsLinux())
		{
			var appImage = CurrentAppImage
				?? throw new PlatformNotSupportedException("On Linux only an AppImage can update itself; this app isn't running from one.");
			// The replacement happens before the relaunch is scheduled, so the shell always execs
			// the new file.
			ReplaceAppImage(installerPath, appImage);
			RelaunchAfterExit(appImage, arguments);
			return;
		}

		if (!OperatingSystem.IsWindows())
		{
			throw new PlatformNotSupportedException("Applying an update is implemented for Windows and Linux AppImages (see the integration guide for macOS).");
		}

		// MSIs go through msiexec; setup.exes are the launched program itself.
		var info = Path.GetExtension(installerPath).Equals(".msi", StringComparison.OrdinalIgnoreCase)
			? new System.Diagnostics.ProcessStartInfo("msiexec.exe", $"/i \"{installerPath}\" {arguments}".TrimEnd())
			: new System.Diagnostics.ProcessStartInfo(installerPath, arguments ?? "");

		// Shell execute, so the installer gets its own elevation prompt where one is needed.
		info.UseShellExecute = true;
		// The working directory is the installer's folder, so an installer that looks for files
		// beside itself finds them.
		info.WorkingDirectory = Path.GetDirectoryName(installerPath);

		System.Diagnostics.Process.Start(info);
	}

	/// <summary>Swaps a new AppImage in for the one at <paramref name="target"/>.</summary>
	/// <remarks>
	/// The copy is made beside the target and moved into place, so the target is never a half-written file.
	/// </remarks>
	/// <exception cref="InvalidOperationException"><paramref name="downloaded"/> isn't an AppImage.</exception>
	[System.Runtime.Versioning.UnsupportedOSPlatform("windows")]
	public static void ReplaceAppImage(string downloaded, string target)
	{
		if (!Path.GetExtension(downloaded).Equals(".AppImage", StringComparison.OrdinalIgnoreCase))
		{
			throw new InvalidOperationException($"{Path.GetFileName(downloaded)} isn't an AppImage, so it can't replace {Path.GetFileName(target)}.");
		}

		// Staging beside the target keeps the copy on the same file system, so the move that
		// follows is a rename rather than a second copy, and the target is never half-written.
		var staged = target + ".update";
		File.Copy(downloaded, staged, overwrite: true);
		try
		{
			// rwxr-xr-x: writable by its owner, readable and executable by everyone.
			File.SetUnixFileMode(staged, UnixFileMode.OtherExecute | UnixFileMode.OtherRead | UnixFileMode.GroupExecute | UnixFileMode.GroupRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite | UnixFileMode.UserRead);
			File.Move(staged, target, overwrite: true);
		}
		catch
		{
			// Removes the staged copy whether the mode change or the move failed; the target is
			// left as it was, and the exception still reaches the caller.
			File.Delete(staged);
			throw;
		}
	}

	/// <summary>
	/// Runs the new AppImage once this process has gone, through a shell that outlives it and waits
	/// for its process id to disappear.
	/// </summary>
	private static void RelaunchAfterExit(string appImage, string? arguments)
	{
		// kill -0 fails once the PID is gone, which ends the loop and starts the new AppImage.
		var script = $"while kill -0 {Environment.ProcessId} 2>/dev/null; do sleep 0.2; done; exec {Quote(appImage)} {arguments}".TrimEnd();
		var shell = new System.Diagnostics.ProcessStartInfo("/bin/sh") { UseShellExecute = false };
		// ArgumentList hands "-c" and the script to /bin/sh as two separate arguments, so only the
		// shell parses the script.
		shell.ArgumentList.Add("-c");
		shell.ArgumentList.Add(script);
		// The shell is not waited on; disposing the Process object here does not end the shell.
		System.Diagnostics.Process.Start(shell)?.Dispose();
	}

	/// <summary>One shell word, quoted against the path containing characters a shell would act on.</summary>
	private static string Quote(string s) => "'" + s.Replace("'", "'\\''") + "'";
}
