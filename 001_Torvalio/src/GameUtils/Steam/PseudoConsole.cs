/*
 * Starts a console program attached to a Windows pseudo console and streams its cleaned output
 * through the Output event. RunAsync calls Start, which creates two pipes, builds the pseudo
 * console over their far ends and launches the process with the console attached through a thread
 * attribute list. A background task reads the output pipe, while a second task waits for the
 * process to exit, reads the exit code, closes the pseudo console so the pipe reaches end of
 * stream, and only then awaits the reader. Cancellation terminates the process, and RunAsync then
 * throws OperationCanceledException in place of the exit code. The instance fields hold the
 * handles of a single run, and Dispose kills the process and releases them.
 */
using Microsoft.Win32.SafeHandles;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Channels;

namespace Torvalio.GameUtils.Steam;

/// <summary>
/// Runs console programs in the pseudo console (ConPTY) that Windows 10 1809 added.
///
/// The output is forwarded as it arrives.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class PseudoConsole : IConsoleRunner, IDisposable
{
	/// <summary>
	/// Raised on the reader's thread-pool thread, once for each non-empty cleaned chunk.
	/// </summary>
	public event Action<string>? Output;

	public Task<int> RunAsync(string exe, string arguments, string workingDirectory,
		CancellationToken cancel = default)
	{
		Start(exe, arguments, workingDirectory);
		// The reader starts before the wait, so the output pipe is drained while the process runs
		// and a full pipe cannot stall the child.
		Task reader = Task.Run(ReadOutput);
		return Task.Run(async () =>
		{
			using CancellationTokenRegistration _ = cancel.Register(Kill);
			// uint.MaxValue is an infinite wait; a cancellation ends it through Kill.
			WaitForSingleObject(_process!, uint.MaxValue);
			GetExitCodeProcess(_process!, out uint code);
			// The reader's Read returns 0 only after the pseudo console is closed, so awaiting the
			// reader before this line would never finish.
			ClosePseudoConsoleOnce();
			await reader.ConfigureAwait(false);
			// After a kill, exit code 1 is discarded and cancellation is thrown instead.
			cancel.ThrowIfCancellationRequested();
			return (int)code;
		}, CancellationToken.None);
	}

	void Start(string exe, string arguments, string workingDirectory)
	{
		// The pty's two ends: one pipe end each for us, the others for the pseudo console.
		if (!CreatePipe(out SafeFileHandle serverInput, out _input, IntPtr.Zero, 0)
			|| !CreatePipe(out _output, out SafeFileHandle serverOutput, IntPtr.Zero, 0))
		{
			throw new Win32Exception(Marshal.GetLastWin32Error(), "CreatePipe failed");
		}
		// The console is 120 columns by 30 rows.
		int hr = CreatePseudoConsole(new() { X = 120, Y = 30 }, serverInput, serverOutput, 0, out _console);
		// Our copies of the console's pipe ends are released whether or not creation succeeded.
		serverInput.Dispose();
		serverOutput.Dispose();
		if (hr != 0)
		{
			throw new Win32Exception(hr, "CreatePseudoConsole failed (ConPTY needs Windows 10 1809 or later)");
		}

		nint size = 0;
		// This first call only reports the required size, so its false result is ignored.
		InitializeProcThreadAttributeList(IntPtr.Zero, 1, 0, ref size);
		nint list = Marshal.AllocHGlobal(size);
		try
		{
			if (!InitializeProcThreadAttributeList(list, 1, 0, ref size))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), "InitializeProcThreadAttributeList failed");
			}
			// The attribute's value is the HPCON itself, not a pointer to it.
			if (!UpdateProcThreadAttribute(list, 0, ProcThreadAttributePseudoConsole, _console,
				IntPtr.Size, IntPtr.Zero, IntPtr.Zero))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), "UpdateProcThreadAttribute failed");
			}

			StartupInfoEx info = new()
			{
				AttributeList = list,
			};
			// cb is set to the size of the extended structure, which together with
			// ExtendedStartupInfoPresent tells CreateProcessW that the attribute list follows.
			info.StartupInfo.cb = Marshal.SizeOf<StartupInfoEx>();
			info.StartupInfo.dwFlags = StartfUseStdHandles;
			// The exe is quoted so a path with spaces stays one argument, while arguments are
			// passed through unchanged; a StringBuilder is used because CreateProcessW may write
			// to this buffer.
			StringBuilder commandLine = new($"\"{exe}\" {arguments}");
			if (!CreateProcessW(null, commandLine, IntPtr.Zero, IntPtr.Zero, false,
				ExtendedStartupInfoPresent | CreateUnicodeEnvironment, IntPtr.Zero, workingDirectory,
				ref info, out ProcessInformation process))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), $"Couldn't start {Path.GetFileName(exe)}");
			}
			// Only the process handle is kept; the thread handle is closed at once.
			CloseHandle(process.hThread);
			_process = new(process.hProcess, true);
		}
		finally
		{
			// The attribute list is freed whether or not the process started.
			DeleteProcThreadAttributeList(list);
			Marshal.FreeHGlobal(list);
		}
	}

	void ReadOutput()
	{
		try
		{
			using FileStream stream = new(_output!, FileAccess.Read, 1);
			using StreamReader reader = new(stream, Encoding.UTF8);
			char[] buffer = new char[4096];
			int read;
			// Read returns 0 once the console is closed and the pipe reaches end of stream.
			while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
			{
				string text = TerminalText.Clean(new(buffer, 0, read));
				if (text.Length > 0)
				{
					Output?.Invoke(text);
				}
			}
		}
		catch (IOException)
		{
			// The console is closed.
		}
		catch (ObjectDisposedException)
		{
		}
	}

	void Kill()
	{
		// A null, invalid or already closed handle is skipped, so Kill can run before Start or
		// after Dispose.
		if (_process is { IsInvalid: false, IsClosed: false })
		{
			TerminateProcess(_process, 1);
		}
	}

	void ClosePseudoConsoleOnce()
	{
		// Exchange lets the run task and Dispose both call this from different threads while
		// ClosePseudoConsole runs only once.
		nint console = Interlocked.Exchange(ref _console, IntPtr.Zero);
		if (console != IntPtr.Zero)
		{
			ClosePseudoConsole(console);
		}
	}

	public void Dispose()
	{
		Kill();
		ClosePseudoConsoleOnce();
		// The process is killed and the console closed before the handles are disposed.
		_process?.Dispose();
		_input?.Dispose();
		_output?.Dispose();
	}

	/// <summary>
	/// PROC_THREAD_ATTRIBUTE_PSEUDOCONSOLE, the attribute that attaches the console to the new
	/// process.
	/// </summary>
	static readonly nint ProcThreadAttributePseudoConsole = 0x00020016;

	// ---------- ConPTY ----------

	nint _console;
	SafeFileHandle? _input;
	SafeFileHandle? _output;
	SafeProcessHandle? _process;

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern int CreatePseudoConsole(Coord size, SafeFileHandle hInput, SafeFileHandle hOutput,
		uint flags, out nint console);

	[DllImport("kernel32.dll")]
	static extern void ClosePseudoConsole(nint console);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern bool CreatePipe(out SafeFileHandle read, out SafeFileHandle write, nint attributes, int size);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern bool InitializeProcThreadAttributeList(nint list, int count, int flags, ref nint size);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern bool UpdateProcThreadAttribute(nint list, uint flags, nint attribute, nint value,
		nint size, nint previous, nint returnSize);

	[DllImport("kernel32.dll")]
	static extern void DeleteProcThreadAttributeList(nint list);

	[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	static extern bool CreateProcessW(string? application, StringBuilder commandLine,
		nint processAttributes, nint threadAttributes, bool inheritHandles, uint flags,
		nint environment, string? currentDirectory, ref StartupInfoEx startup, out ProcessInformation info);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern uint WaitForSingleObject(SafeProcessHandle handle, uint milliseconds);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern bool GetExitCodeProcess(SafeProcessHandle handle, out uint code);

	[DllImport("kernel32.dll", SetLastError = true)]
	static extern bool TerminateProcess(SafeProcessHandle handle, uint code);

	[DllImport("kernel32.dll")]
	static extern bool CloseHandle(nint handle);

	[StructLayout(LayoutKind.Sequential)]
	struct Coord { public short X, Y; }

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	struct StartupInfo
	{
		public int cb;
		public string? lpReserved;
		public string? lpDesktop;
		public string? lpTitle;
		public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
		public short wShowWindow, cbReserved2;
		public nint lpReserved2, hStdInput, hStdOutput, hStdError;
	}

	[StructLayout(LayoutKind.Sequential)]
	struct StartupInfoEx
	{
		public StartupInfo StartupInfo;
		public nint AttributeList;
	}

	[StructLayout(LayoutKind.Sequential)]
	struct ProcessInformation
	{
		public nint hProcess, hThread;
		public int dwProcessId, dwThreadId;
	}

	// STARTUPINFOEX's flag says an attribute list follows the base structure.
	const uint ExtendedStartupInfoPresent = 0x00080000;
	const uint CreateUnicodeEnvironment = 0x00000400;
	const int StartfUseStdHandles = 0x00000100;
}
