using System.Buffers.Binary;
using System.Globalization;
using System.IO.Compression;
using System.Numerics;
using System.Text;
using Prism.Desktop.Native;
using Prism.Diagnostics;
using Prism.Host.Native;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// A script that drives the app in place of a user (PRISM_SCRIPT: a file, or commands separated by ';').
/// Its input goes through the same queue as real input, its answers stand in for dialogs and message
/// boxes, and what it does is logged as "script:" lines. One command a line:
/// <code>
/// wait SECONDS | frames N | window INDEX | move X Y | click X Y [BUTTON] | click "TEXT" | key CODE
/// type TEXT | answer INDEX | file PATH[|PATH...] | cancel | drag DX DY | blur | drop PATH X Y
/// windows | expect "TEXT" | capture FILE.png | quit
/// </code>
/// Coordinates are the target window's logical units; key codes are the source key numbers (KeyMap).
/// "click TEXT" and "expect TEXT" look for a visible label of the target window holding the text. The
/// app quits when the script ends.
/// </summary>
internal sealed class Automation
{
    private readonly DesktopApp _app;
    private readonly Queue<string> _lines;
    private double _waitUntil;
    private int _waitFrames;
    private readonly Queue<(InputKind Kind, ushort Code, int A, int B)> _next = new();
    private string? _capture;
    private uint _captureWindow;

    private Automation(DesktopApp app, IEnumerable<string> lines)
    {
        _app = app;
        _lines = new Queue<string>(lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith('#')));
    }

    /// <summary>The script PRISM_SCRIPT names, or null when none is set.</summary>
    public static Automation? FromEnvironment(DesktopApp app)
    {
        var value = Environment.GetEnvironmentVariable("PRISM_SCRIPT");
        if (string.IsNullOrWhiteSpace(value)) return null;
        var lines = File.Exists(value) ? File.ReadAllLines(value) : value.Split(';');
        return new Automation(app, lines);
    }

    /// <summary>The index of the window the script's input goes to.</summary>
    public int Target { get; private set; }

    /// <summary>When the script next has something to do, on the app's clock.</summary>
    public double DueAt => _next.Count > 0 || _waitFrames > 0 || _capture is not null ? 0 : _waitUntil;

    /// <summary>Relative pointer motion for a viewport holding the pointer.</summary>
    public List<Vector2> Deltas { get; } = [];

    /// <summary>Set when the script takes focus away from the app.</summary>
    public bool Blur { get; set; }

    /// <summary>A file to drop, at a point in pixels of the target window.</summary>
    public (string Path, float X, float Y)? Drop { get; set; }

    /// <summary>Set when the script asks for the windows to be logged.</summary>
    public bool ListWindows { get; set; }

    /// <summary>The message box answers, button indexes in order (-1 closes the box).</summary>
    public Queue<int> ButtonAnswers { get; } = new();

    /// <summary>The file dialog answers in order; null cancels.</summary>
    public Queue<string[]?> FileAnswers { get; } = new();

    /// <summary>Runs the commands that are due: input goes to <paramref name="input"/>; a pointer move sets
    /// <paramref name="moved"/>, and the script's end sets <paramref name="quit"/>.</summary>
    public void Step(double now, float scale, Action<InputKind, ushort, int, int> input, uint window,
        ref bool moved, ref bool quit)
    {
        // Input held back from the last step (a button's release) goes first, one frame later.
        if (_next.Count > 0)
        {
            while (_next.TryDequeue(out var held)) input(held.Kind, held.Code, held.A, held.B);
            return;
        }
        if (_waitFrames > 0 || _capture is not null || now < _waitUntil) return;
        while (_lines.TryDequeue(out var line))
        {
            var (command, rest) = Split(line);
            switch (command)
            {
                case "wait":
                    _waitUntil = now + Number(rest);
                    return;
                case "frames":
                    _waitFrames = (int)Number(rest);
                    return;
                case "window":
                    Target = (int)Number(rest);
                    Log.Msg($"script: window {Target}\n");
                    return;
                case "move":
                    {
                        var (x, y) = Point(rest, scale);
                        input(InputKind.MouseMove, 0, x, y);
                        moved = true;
                        break;
                    }
                case "click":
                    {
                        (int X, int Y)? at;
                        int button = 1;
                        if (rest.StartsWith('"'))
                        {
                            string text = rest.Trim('"');
                            at = Find(text) is { } found ? ((int)(found.Left + found.Width / 2), (int)(found.Top + found.Height / 2)) : null;
                            if (at is null) { Log.Msg($"script: click \"{text}\": not found\n"); break; }
                            Log.Msg($"script: click \"{text}\" at {at.Value.X},{at.Value.Y}\n");
                        }
                        else
                        {
                            var parts = Words(rest);
                            at = Point(rest, scale);
                            if (parts.Length > 2) button = (int)Number(parts[2]);
                        }
                        input(InputKind.MouseMove, 0, at.Value.X, at.Value.Y);
                        input(InputKind.MouseButton, (ushort)button, 1, 0);
                        _next.Enqueue((InputKind.MouseButton, (ushort)button, 0, 0));
                        moved = true;
                        return;
                    }
                case "key":
                    {
                        ushort code = (ushort)Number(rest);
                        input(InputKind.Key, code, 1, 0);
                        _next.Enqueue((InputKind.Key, code, 0, 0));
                        return;
                    }
                case "type":
                    foreach (var rune in rest.EnumerateRunes()) input(InputKind.Text, 0, rune.Value, 0);
                    return;
                case "answer":
                    ButtonAnswers.Enqueue((int)Number(rest));
                    break;
                case "file":
                    FileAnswers.Enqueue(rest.Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                    break;
                case "cancel":
                    FileAnswers.Enqueue(null);
                    break;
                case "drag":
                    {
                        var parts = Words(rest);
                        Deltas.Add(new Vector2(Number(parts[0]) * scale, Number(parts[1]) * scale));
                        return;
                    }
                case "blur":
                    Blur = true;
                    return;
                case "drop":
                    {
                        var parts = Words(rest);
                        Drop = (parts[0], Number(parts[1]) * scale, Number(parts[2]) * scale);
                        return;
                    }
                case "windows":
                    ListWindows = true;
                    return;
                case "expect":
                    {
                        string text = rest.Trim('"');
                        Log.Msg(Find(text) is { } found
                            ? $"script: found \"{text}\" at {found.Left:0},{found.Top:0}\n"
                            : $"script: missing \"{text}\"\n");
                        break;
                    }
                case "capture":
                    _capture = rest;
                    _captureWindow = window;
                    PrismNative.CaptureNext(window);
                    moved = true;
                    return;
                case "quit":
                    quit = true;
                    return;
                default:
                    Log.Warning($"script: unknown command \"{line}\"\n");
                    break;
            }
        }
        Log.Msg("script: done\n");
        quit = true;
    }

    /// <summary>Once a frame has run: counts down a frame wait and saves a capture the frame drew.</summary>
    public void AfterFrame()
    {
        if (_waitFrames > 0) _waitFrames--;
        if (_capture is not { } file) return;
        _capture = null;
        unsafe
        {
            int width, height;
            int bytes = PrismNative.CaptureTake(null, 0, &width, &height);
            if (bytes <= 0) { Log.Warning($"script: capture of window {_captureWindow}: nothing drawn\n"); return; }
            var pixels = new byte[bytes];
            fixed (byte* p = pixels) PrismNative.CaptureTake(p, bytes, &width, &height);
            File.WriteAllBytes(file, Png(pixels, width, height));
            Log.Msg($"script: captured {width}x{height} to {file}\n");
        }
    }

    /// <summary>The first visible label of the target window whose text holds <paramref name="text"/>, in pixels.</summary>
    private UiRect? Find(string text)
    {
        var windows = _app.AllWindows;
        if (windows.Count == 0) return null;
        var root = windows[Math.Min(Target, windows.Count - 1)].Root;
        return Search(root);

        UiRect? Search(Panel panel)
        {
            if (!panel.IsVisible) return null;
            if (panel is Label label && label.Text?.Contains(text, StringComparison.Ordinal) == true) return panel.Box.Rect;
            foreach (var child in panel.Children)
                if (Search(child) is { } found) return found;
            return null;
        }
    }

    private static (string Command, string Arguments) Split(string line)
    {
        int space = line.IndexOf(' ');
        return space < 0 ? (line.ToLowerInvariant(), "") : (line[..space].ToLowerInvariant(), line[(space + 1)..].Trim());
    }

    private static string[] Words(string text) => text.Split(' ', StringSplitOptions.RemoveEmptyEntries);

    private static float Number(string text) => float.Parse(text.Trim(), CultureInfo.InvariantCulture);

    private static (int X, int Y) Point(string text, float scale)
    {
        var parts = Words(text);
        return ((int)MathF.Round(Number(parts[0]) * scale), (int)MathF.Round(Number(parts[1]) * scale));
    }

    /// <summary>BGRA pixels as a PNG file's bytes (8-bit RGBA, no filtering).</summary>
    private static byte[] Png(byte[] bgra, int width, int height)
    {
        var raw = new byte[(width * 4 + 1) * height];
        for (int y = 0; y < height; y++)
        {
            int row = y * (width * 4 + 1);
            for (int x = 0; x < width; x++)
            {
                int from = (y * width + x) * 4, to = row + 1 + x * 4;
                raw[to] = bgra[from + 2];
                raw[to + 1] = bgra[from + 1];
                raw[to + 2] = bgra[from];
                raw[to + 3] = bgra[from + 3];
            }
        }
        using var output = new MemoryStream();
        output.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;      // bits per channel
        header[9] = 6;      // RGBA
        Chunk(output, "IHDR", header);
        using (var packed = new MemoryStream())
        {
            using (var zlib = new ZLibStream(packed, CompressionLevel.Fastest, true)) zlib.Write(raw);
            Chunk(output, "IDAT", packed.ToArray());
        }
        Chunk(output, "IEND", []);
        return output.ToArray();

        static void Chunk(Stream to, string type, byte[] data)
        {
            var length = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
            to.Write(length);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            to.Write(typed);
            var crc = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(crc, Crc(typed));
            to.Write(crc);
        }

        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
