using System.Numerics;
using System.Text.Json;
using Prism.Host.Native;
using Prism.UI;

namespace Prism.Host.Tests;

/// <summary>Panel trees driven the way the desktop drives a window: input records in, quads and
/// ranges out of Session.Frame.</summary>
public unsafe class SessionTests
{
    /// <summary>
    /// The same id names the root and is passed as both the mouse root and the key root of every
    /// frame, so all input lands on this one root.
    /// </summary>
    const uint RootId = 2147483649u;

    readonly Session _session = new();
    readonly RootPanel _root;
    readonly QuadInstance[] _quads = new QuadInstance[512];
    readonly RootRange[] _ranges = new RootRange[4];
    /// <summary>
    /// Advanced by 0.1 before each frame, so the first frame runs at 1.1 and time never repeats or
    /// goes back.
    /// </summary>
    double _time = 1;

    public SessionTests()
    {
        _root = _session.AddRoot(RootId, 1f);
        _session.SetRootSize(_root, new Vector2(400, 300));
    }

    FrameArgs Frame(params InputRecord[] inputs)
    {
        FrameArgs args = default;
        // The arrays are pinned only inside this block. The pointers left in the returned args
        // must not be followed afterwards; callers read only counts and scalars from them.
        fixed (InputRecord* input = inputs)
        fixed (QuadInstance* quads = _quads)
        fixed (RootRange* ranges = _ranges)
        {
            args.Size = (uint)sizeof(FrameArgs);
            args.ScreenWidth = 400;
            args.ScreenHeight = 300;
            args.Time = _time += 0.1;
            args.Inputs = input;
            args.InputCount = inputs.Length;
            args.InputFlags = InputFlags.All;
            args.Quads = quads;
            args.QuadCapacity = _quads.Length;
            args.Ranges = ranges;
            args.RangeCapacity = _ranges.Length;
            args.MouseRoot = args.KeyRoot = RootId;
            _session.Frame(ref args);
        }
        return args;
    }

    static InputRecord Move(int x, int y) => new() { Kind = (ushort)InputKind.MouseMove, A = x, B = y };
    static InputRecord Button(bool down) => new() { Kind = (ushort)InputKind.MouseButton, Code = 1, A = down ? 1 : 0 };
    static InputRecord Text(char c) => new() { Kind = (ushort)InputKind.Text, A = c };
    static InputRecord Key(ushort code, bool down) => new() { Kind = (ushort)InputKind.Key, Code = code, A = down ? 1 : 0 };

    QuadInstance QuadOf(uint argb, in FrameArgs args)
        => _quads.Take(args.QuadCount).Single(q => q.Mode == (uint)UiQuadMode.Box && q.Color == argb);

    [Fact]
    public void QuadsAppearWhereLayoutPutsTheBoxes()
    {
        _root.AddStyleSheetFromText("""
            .row { flex-direction: row; padding: 10px; }
            .a { width: 100px; height: 50px; background-color: #ff0000; }
            .b { width: 60px; height: 40px; margin-left: 5px; background-color: #00ff00; border-radius: 4px; }
            """);
        var row = _root.AddChild<Panel>("row");
        row.AddChild<Panel>("a");
        row.AddChild<Panel>("b");

        var args = Frame();
        // Row padding puts "a" at 10,10. "b" follows at 10 + 100 + 5 margin = 115.
        Assert.Equal(new Vector4(10, 10, 100, 50), QuadOf(0xFFFF0000, args).Rect);
        var b = QuadOf(0xFF00FF00, args);
        Assert.Equal(new Vector4(115, 10, 60, 40), b.Rect);
        Assert.Equal(new Vector4(4), b.Radii);
        // One range, the root's, covering every quad written.
        Assert.Equal(1, args.RangeCount);
        Assert.Equal(new RootRange { Id = RootId, First = 0, Count = args.QuadCount }, _ranges[0]);
        // When the buffer is large enough, what the frame needed equals what it wrote.
        Assert.Equal(args.QuadCount, args.QuadsNeeded);
    }

    [Fact]
    public void TooSmallABufferStillCountsWhatTheFrameNeeds()
    {
        _root.AddStyleSheetFromText(".a { width: 10px; height: 10px; background-color: #ff0000; }");
        for (int i = 0; i < 3; i++) _root.AddChild<Panel>("a");
        // Left at default, the quad buffer is null with zero capacity, so nothing can be written.
        // The needed count must still cover the three boxes, so the caller can size a buffer and
        // run the frame again.
        FrameArgs args = default;
        args.Size = (uint)sizeof(FrameArgs);
        args.Time = 1;
        args.MouseRoot = args.KeyRoot = RootId;
        _session.Frame(ref args);
        Assert.Equal(0, args.QuadCount);
        Assert.True(args.QuadsNeeded >= 3);
    }

    [Fact]
    public void AClickRecordReachesThePanelsHandler()
    {
        _root.AddStyleSheetFromText(".button { width: 80px; height: 30px; background-color: #336699; pointer-events: all; cursor: pointer; }");
        var button = _root.AddChild<Panel>("button");
        int clicks = 0;
        button.AddEventListener("onclick", () => clicks++);
        // An empty frame first lays the button out, so the move in the next frame lands on a box.
        Frame();

        // 40,15 is the centre of the 80 × 30 button at the root's origin.
        var args = Frame(Move(40, 15), Button(true), Button(false));
        Assert.Equal(1, clicks);
        Assert.Equal((int)CursorKind.Pointer, args.Cursor);
        // A press outside the button and a release on it is no click.
        Frame(Move(200, 200), Button(true), Move(40, 15), Button(false));
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void TypedTextReachesTheFocusedTextEntry()
    {
        _root.AddStyleSheetFromText(".entry { width: 200px; height: 30px; font-size: 16px; }");
        var entry = _root.AddChild<TextEntry>("entry");
        Frame();
        // The click at 20,10 falls inside the 200 × 30 entry and focuses it before the text
        // records arrive.
        var args = Frame(Move(20, 10), Button(true), Button(false), Text('h'), Text('i'), Text('!'));
        Assert.Equal("hi!", entry.Text);
        // The desktop places the input method's window at the caret.
        args = Frame();
        Assert.True(args.CaretHeight > 0);
        // Backspace (UiKey's 66) goes to the focused entry as a key.
        Frame(Key(66, true), Key(66, false));
        Assert.Equal("hi", entry.Text);
    }

    [Fact]
    public void TheUiTreeQueryListsEveryPanelAndInspectsOne()
    {
        // The label's decoration is set: Label.Draw reads it unguarded (Prism.UI's to mend).
        _root.AddStyleSheetFromText(".card { width: 50px; height: 20px; } .title { text-decoration-line: none; }");
        var card = _root.AddChild<Panel>("card");
        card.AddChild<Label>("title").Text = "Status";
        var args = Frame();
        // The label's letters go out as glyph quads naming their outlines' bands.
        var glyphs = _quads.Take(args.QuadCount).Where(q => q.Mode == (uint)UiQuadMode.Glyph).ToArray();
        // One glyph quad for each of the six letters in "Status".
        Assert.Equal(6, glyphs.Length);
        Assert.All(glyphs, g => Assert.True(g.GlyphBandCount > 0 && g.Rect.Z > 0 && g.Rect.Y >= 0));

        // Handle 0 with empty text asks for the whole tree.
        using var tree = JsonDocument.Parse(_session.Query(QueryKind.UiTree, 0, "")!);
        var nodes = tree.RootElement.GetProperty("nodes").EnumerateArray().ToArray();
        Assert.Equal(RootId, nodes[0].GetProperty("root").GetUInt32());
        var cardNode = nodes.Single(n => n.GetProperty("c").GetString() == "card");
        var title = nodes.Single(n => n.TryGetProperty("x", out var x) && x.GetString() == "Status");
        // Parents come first, and "p" points at the parent's entry.
        Assert.Equal(Array.IndexOf(nodes, cardNode), title.GetProperty("p").GetInt32());

        // "h" is the handle that the inspect and edit queries take.
        uint handle = cardNode.GetProperty("h").GetUInt32();
        using var details = JsonDocument.Parse(_session.Query(QueryKind.InspectPanel, handle, "")!);
        var rect = details.RootElement.GetProperty("box").GetProperty("r").EnumerateArray().Select(e => e.GetSingle()).ToArray();
        // The first two numbers are the position; the last two are width and height.
        Assert.Equal(new[] { 50f, 20f }, rect[2..]);
        Assert.Contains(details.RootElement.GetProperty("rules").EnumerateArray(), r => r.GetProperty("sel").GetString() == ".card");

        // A successful edit answers "ok". An unknown property or an unknown handle answers with an
        // "error: " prefix rather than throwing.
        Assert.Equal("ok", _session.Query(QueryKind.EditPanel, handle, """{"op":"class","nm":"wide","on":true}"""));
        Assert.True(card.HasClass("wide"));
        Assert.StartsWith("error: ", _session.Query(QueryKind.EditPanel, handle, """{"op":"style","pr":0,"pt":"no-such-thing","ev":"1"}"""));
        Assert.StartsWith("error: ", _session.Query(QueryKind.EditPanel, 999999, "{}"));
    }
}
