using System.Runtime.Versioning;
using System.Text;
using Porta.Pty;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// Runs console programs in a Unix pseudo terminal (through Porta.Pty), the counterpart of
/// <see cref="PseudoConsole"/> on Linux and macOS.
///
/// The output is forwarded as it arrives.
/// </summary>
[UnsupportedOSPlatform("windows")]
public sealed class UnixConsole : IConsoleRunner
{
	public event Action<string>? Output;

	IPtyConnection? _pty;

	public async Task<int> RunAsync(string exe, string arguments, string workingDirectory,
		CancellationToken cancel = default)
	{
		_pty = await PtyProvider.SpawnAsync(new PtyOptions
		{
			Name = Path.GetFileName(exe),
			Cols = 120,
			Rows = 30,
			Cwd = workingDirectory,
			App = exe,
			CommandLine = Split(arguments),
			Environment = new Dictionary<string, string>(),
		}, cancel).ConfigureAwait(false);

		TaskCompletionSource<int> exited = new(TaskCreationOptions.RunContinuationsAsynchronously);
		_pty.ProcessExited += (_, e) => exited.TrySetResult(e.ExitCode);
		Task reader = Task.Run(ReadOutput, CancellationToken.None);

		using (cancel.Register(Kill))
		{
			// The exit event can come before the handler above was added; waiting without a
			// timeout covers that.
			Task<int> waited = Task.Run(() =>
			{
				_pty.WaitForExit(Timeout.Infinite);
				return _pty.ExitCode;
			}, CancellationToken.None);
			int code = await await Task.WhenAny(exited.Task, waited).ConfigureAwait(false);
			// The terminal's output ends once the program and everything it started have closed it,
			// so what was printed before the exit is still delivered.
			await reader.ConfigureAwait(false);
			cancel.ThrowIfCancellationRequested();
			return code;
		}
	}

	void ReadOutput()
	{
		try
		{
			// The decoder keeps a character split across two reads whole.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			byte[] buffer = new byte[4096];
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
			int read;
			while ((read = _pty!.ReaderStream.Read(buffer, 0, buffer.Length)) > 0)
			{
				int count = decoder.GetChars(buffer, 0, read, chars, 0);
				string text = TerminalText.Clean(new(chars, 0, count));
				if (text.Length > 0)
				{
					Output?.Invoke(text);
				}
			}
		}
		catch (IOException)
		{
			// The terminal is closed (Linux reports the end of its output as an I/O error).
		}
		catch (ObjectDisposedException)
		{
		}
	}

	void Kill()
	{
		try
		{
			_pty?.Kill();
		}
		catch (Exception e) when (e is InvalidOperationException or IOException)
		{
			// It has already gone.
		}
	}

	/// <summary>
	/// The arguments as the program gets them: split at spaces outside double quotes, the quotes
	/// themselves dropped, as a Windows command line reads.
	/// </summary>
	static string[] Split(string arguments)
	{
		List<string> result = [];
		StringBuilder current = new();
		bool quoted = false, any = false;
		foreach (char c in arguments)
		{
			if (c == '"')
			{
				quoted = !quoted;
				any = true;
			}
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (any)
				{
					result.Add(current.ToString());
					current.Clear();
					any = false;
				}
			}
			else
			{
				current.Append(c);
				any = true;
			}
		}
		if (any)
		{
			result.Add(current.ToString());
		}
		return [.. result];
	}

	public void Dispose()
	{
		Kill();
		_pty?.Dispose();
	}
}
