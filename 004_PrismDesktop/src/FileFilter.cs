using System.Text;

namespace Prism.Desktop;

/// <summary>A set of file types a dialog offers, as a name and a pattern.</summary>
public sealed record FileFilter(string Name, string Pattern);

/// <summary>What a file or folder dialog needs to know before it opens.</summary>
public sealed class FileDialogOptions
{
    public string Title { get; init; }

    /// <summary>Where the dialog points first.</summary>
    public string? Location { get; init; }

    public IReadOnlyList<FileFilter>? Filters { get; init; }

    /// <summary>The window the dialog attaches to; null attaches it to the main window.</summary>
    public IAppWindow? Window { get; init; }
}

/// <summary>
/// The desktop's file and folder dialogs and message boxes, over the native stub. While a script runs,
/// its queued answers stand in for the user's.
/// </summary>
internal sealed partial class Dialogs(DesktopApp app) : IDialogs
{
    /// <summary>
    /// The kinds the stub is told which dialog to open.
    /// </summary>
    private const int DialogOpen = 0, DialogSave = 1, DialogFolder = 2;
    /// <summary>
    /// The stub's code for a dialog that has not produced an answer yet; every other negative code
    /// counts as a cancel.
    /// </summary>
    private const int DialogUnfinished = -3;

    // Dialogs still waiting on the stub, by request id.
    private readonly Dictionary<int, TaskCompletionSource<string[]?>> _pending = new();
    public async Task<string?> OpenFileAsync(FileDialogOptions? options = null)
        => (await Show(DialogOpen, options, false))?.FirstOrDefault();

    public Task<string[]?> OpenFilesAsync(FileDialogOptions? options = null)
        => Show(DialogOpen, options, true);

    public async Task<string?> SaveFileAsync(FileDialogOptions? options = null)
        => (await Show(DialogSave, options, false))?.FirstOrDefault();

    public async Task<string?> OpenFolderAsync(FileDialogOptions? options = null)
        => (await Show(DialogFolder, options, false))?.FirstOrDefault();

    public int Message(string title, string message, MessageKind kind = MessageKind.Information,
                       IReadOnlyList<string>? buttons = null, IAppWindow? window = null)
    {
        // A running script answers from its queue instead of the user; the question still goes to the log.
        var labels = buttons ?? ["OK"];
        if (app.Script is Automation script)
        {
            // A queued index is clamped to -1 through the last label, and -1 reports as closed.
            // With no queued answer the first button is chosen.
            var c = script.ButtonAnswers.TryDequeue(out var queued) ? Math.Clamp(queued, -1, labels.Count - 1) : 0;
            Prism.Diagnostics.Log.Msg($"script: message {kind} \"{title}\": \"{message}\" " +
                $"[{string.Join(", ", labels)}] -> {(c < 0 ? "closed" : labels[c])}\n");
            return c;
        }

        // The stub takes the button labels as one newline-separated string.
        return Native.PrismNative.MessageBox(WindowId(window), (int)kind, title, message, string.Join('\n', labels));
    }

    /// <summary>
    /// The window a dialog attaches to — the one the caller named, else this app's main window, else none.
    /// </summary>
    private uint WindowId(IAppWindow? window) => (window as AppWindow ?? app.MainWindow)?.Id ?? 0;

    /// <summary>A script's queued answer in place of a dialog; a single-choice dialog takes only the first path.</summary>
    private static async Task<string[]?> Scripted(Automation script, int kind, FileDialogOptions? options, bool many)
    {
        // An empty queue answers as a cancel.
        string[]? answer = script.FileAnswers.TryDequeue(out var queued) ? queued : null;
        if (answer is not null && answer.Length > 1 && !many) answer = answer[..1];
        var what = kind == DialogSave
            ? "save"
            : (kind == DialogFolder ? "folder" : (many ? "open files" : "open"));
        Prism.Diagnostics.Log.Msg($"script: {what} dialog \"{options?.Title}\" at \"{options?.Location}\" -> " +
            $"{(answer is null ? "cancel" : string.Join(" | ", answer))}\n");
        // Yields so the caller's continuation runs later, as it would after a real dialog.
        await Task.Yield();
        return answer;
    }

    /// <summary>Opens a dialog on the stub, or takes a running script's answer instead; completes with the
    /// chosen paths, or null when the dialog was cancelled or could not open.</summary>
    private Task<string[]?> Show(int kind, FileDialogOptions? options, bool many)
    {
        if (app.Script is Automation script) return Scripted(script, kind, options, many);
        // The stub takes the filters as lines of "name|pattern", each pattern as extensions joined by ';'
        // ("png;jpg") or "*" for every file.
        string? filters = options?.Filters is { Count: > 0 } list
            ? string.Join('\n', list.Select(f => f.Name + "|" + Extensions(f.Pattern)))
            : null;
        int request = Native.PrismNative.DialogShow((Native.DialogKind)kind, WindowId(options?.Window), options?.Title,
            options?.Location, filters, many ? 1 : 0);
        if (request < 0)
        {
            Prism.Diagnostics.Log.Warning($"prism: a file dialog failed: {Native.PrismNative.LastError}\n");
            return Task.FromResult<string[]?>(null);
        }
        var done = new TaskCompletionSource<string[]?>();
        _pending[request] = done;
        return done.Task;

        static string Extensions(string pattern)
        {
            var parts = pattern.Split([';', ',', ' '], StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.TrimStart('*').TrimStart('.'))
                .ToList();
            return parts.Count == 0 || parts.Any(p => p is "" or "*") ? "*" : string.Join(';', parts);
        }
    }

    /// <summary>The stub reports a dialog's answer here.</summary>
    /// <remarks>
    /// The result's size is asked for first, then the result itself; a dialog the stub has not finished
    /// stays pending, and any other failure answers as a cancel.
    /// </remarks>
    public unsafe void Answered(int request)
    {
        // Removing the request first means an unknown or already-answered id is ignored. An
        // unfinished dialog is put back below.
        if (!_pending.Remove(request, out var done)) return;

        int needed;
        // A negative size is a status code, not a length.
        while ((needed = Native.PrismNative.DialogResult(request, null, 0)) < 0)
        {
            if (needed == DialogUnfinished) { _pending[request] = done; return; }
            done.SetResult(null);
            return;
        }
        var buffer = new byte[needed];
        // The second call fills the buffer with the size the first call reported.
        fixed (byte* pointer = buffer) Native.PrismNative.DialogResult(request, pointer, buffer.Length);
        // Newline-separated UTF-8 paths, with empty entries dropped.
        done.SetResult(Encoding.UTF8.GetString(buffer).Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }
}
