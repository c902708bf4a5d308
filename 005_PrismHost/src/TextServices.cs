using System.Collections.Concurrent;
using Prism.Diagnostics;
using Prism.Host.Native;
using Prism.Text.Fonts;
using Prism.Text.Glyphs;
using Prism.Text.Layout;

namespace Prism.Host;

/// <summary>
/// The host's shared text state: the font library, the glyph cache, and the
/// engine. One per process — not per client.
/// </summary>
sealed class TextServices
{
    /// <summary>
    /// Added after the bundled fonts, in this order.
    /// </summary>
    static readonly string[] s_fallbacks = [
        "Noto Sans Arabic", "Noto Sans JP", "Twemoji Mozilla"];

    public FontLibrary Fonts { get; } = new();
    public GlyphCache Glyphs { get; }
    public ShapingTextEngine Engine { get; }

    /// <summary>
    /// A generation of -1 marks that nothing has been sent to the current client.
    /// </summary>
    int _sentCurves, _sentBands, _sentGeneration = -1;

    /// <summary>
    /// Paths compare without case, so two spellings of one file count once toward MaxGameFonts.
    /// </summary>
    readonly HashSet<string> _gameFonts =
        new(StringComparer.OrdinalIgnoreCase);
    readonly ConcurrentQueue<List<(string Path, byte[] Bytes)>> _arrived = new();

    public TextServices()
    {
        Glyphs = new GlyphCache(Fonts);
        Engine = new ShapingTextEngine(Fonts);
    }

    /// <summary>
    /// Bundled fonts first (from dir, or the fonts folder beside the
    /// assembly), then the fallback families.
    /// </summary>
    public static TextServices LoadBundled(string? dir = null)
    {
        var t = new TextServices();

        string fonts = dir ?? Path.Combine(
            Path.GetDirectoryName(typeof(TextServices).Assembly.Location) ?? ".", "fonts");
        // A missing folder is not an error; only the fallbacks are added then.
        if (Directory.Exists(fonts))
            foreach (string f in Directory.EnumerateFiles(fonts)
                .Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase)
                         || f.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)
                         || f.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase))
                .Order())
                try
                {
                    t.Fonts.AddFont(File.ReadAllBytes(f));
                }
                catch (Exception e)
                {
                    // One unreadable font is logged and skipped; the rest still load.
                    Log.Warning($"prism: font {Path.GetFileName(f)}: {e.Message}\n");
                }
        foreach (string fb in s_fallbacks) t.Fonts.AddFallback(fb);

        Log.Msg($"prism: {t.Fonts.Families.Count} font families " +
            $"({string.Join(", ", t.Fonts.Families)})\n");
        return t;
    }

    /// <summary>
    /// Read in the background; added later by AddArrivedFonts.
    /// </summary>
    public void LoadGameFonts(
        IReadOnlyList<string> paths, Func<string, string, byte[]?> read)
    {
        List<string> todo = [];
        // The path set is locked because several callers may queue reads at once; a path is
        // claimed here, before reading, so a repeat request never reads it twice.
        lock (_gameFonts)
            foreach (string p in paths)
            {
                // The cap counts claimed paths, including ones whose read later fails.
                if (_gameFonts.Count >= MaxGameFonts) break;
                if (IsGameFontPath(p) && _gameFonts.Add(p)) todo.Add(p);
            }
        if (todo.Count == 0) return;

        // The caller never waits for the reads.
        _ = Task.Run(() =>
        {
            var got = new List<(string, byte[])>(todo.Count);
            foreach (string p in todo)
                try
                {
                    byte[]? b = read("GAME", p);
                    // Size is checked after the read, so a file over 16 MB is fully read and then
                    // dropped.
                    if (b == null || b.Length == 0 || b.Length > MaxGameFontBytes)
                        Log.Warning($"prism: font {p}: missing, empty or larger than " +
                            $"{MaxGameFontBytes >> 20} MB\n");
                    else got.Add((p, b));
                }
                catch (Exception e)
                {
                    Log.Warning($"prism: font {p}: {e.Message}\n");
                }
            // Each call queues one batch; the GUI thread picks it up in AddArrivedFonts.
            if (got.Count > 0) _arrived.Enqueue(got);
        });
    }

    /// <summary>
    /// Game fonts are bounded in number and each file in size.
    /// </summary>
    public const int MaxGameFonts = 256;
    /// <summary>
    /// 16 &lt;&lt; 20 is 16 MB; the warning prints it as MaxGameFontBytes &gt;&gt; 20, which is 16.
    /// </summary>
    public const int MaxGameFontBytes = 16 << 20;

    internal static bool IsGameFontPath(string path)
    {
        int n = path.Length;
        // Fifteen is the length of the prefix, so the name after it is at least one character.
        return n > 15 && n < 260 // longer than the "resource/fonts/" prefix
            && path.StartsWith("resource/fonts/", StringComparison.OrdinalIgnoreCase)
            && !path.Contains("..", StringComparison.Ordinal)
            && !path.Contains(':') && !path.Contains('\\')
            && (path.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase)
             || path.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)
             || path.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>GUI thread. True if any were added.</summary>
    public bool AddArrivedFonts()
    {
        if (_arrived.IsEmpty) return false;
        // Sorted without case for a stable log line with each family once.
        var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        int n = 0;
        while (_arrived.TryDequeue(out var batch))
            foreach (var (path, bytes) in batch)
                try
                {
                    foreach (string f in Fonts.AddFont(bytes))
                        names.Add(f);
                    n++;
                }
                catch (Exception e)
                {
                    Log.Warning($"prism: font {path}: {e.Message}\n");
                }
        // Batches that added no family still count as nothing added.
        if (names.Count == 0) return false;
        Log.Msg($"prism: {n} game fonts from resource/fonts " +
            $"({string.Join(", ", names)})\n");
        return true;
    }

    /// <summary>
    /// New client: it has none of the outlines this process sent before.
    /// </summary>
    public void ResendAll() => _sentGeneration = -1;

    /// <summary>
    /// Hands the client the glyph curves and bands added since the last send: all of them after
    /// ResendAll or when the cache started over.
    /// </summary>
    public unsafe void SendGlyphs(NativeApi* api)
    {
        if (api is null || api->GlyphUpload is null) return;
        int generation = Glyphs.Generation;
        bool fresh = generation != _sentGeneration;
        if (fresh) _sentCurves = _sentBands = 0;
        var curves = Glyphs.Curves;
        var bands = Glyphs.Bands;
        if (!fresh && curves.Length == _sentCurves && bands.Length == _sentBands) return;
        fixed (float* c = curves)
        fixed (uint* b = bands)
            api->GlyphUpload((uint)generation, c + _sentCurves, _sentCurves, curves.Length - _sentCurves,
                b + _sentBands, _sentBands, bands.Length - _sentBands);
        _sentCurves = curves.Length;
        _sentBands = bands.Length;
        _sentGeneration = generation;
    }
}
