using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Prism.Host.Native;
using Prism.UI;

namespace Prism.Host;

/// <summary>
/// Turns a set of root panels into frames. Each frame routes the window's input records to the
/// mouse and key roots, updates, styles and lays out every root, paints it, and writes its quads
/// into the buffer the native side handed over, one range a root; glyph outlines and images the
/// quads name go to the native side through its <see cref="NativeApi"/>. It also answers the dev
/// tools' queries. Text is measured with the process's <see cref="TextServices"/>. One thread (the
/// caller's GUI thread) uses a session.
/// </summary>
public sealed unsafe class Session
{
    static TextServices? s_text;
    static readonly Lock s_textLock = new();

    readonly NativeApi* _api;
    readonly TextServices _text;
    readonly List<Root> _roots = [];
    readonly HashSet<int> _heldModifiers = [];
    uint _lastMouseRoot;
    string _composition = "";
    Panel? _highlight;

    // Dev tools' names for panels and rules: handed out by the tree and inspect queries, held weakly.
    readonly ConditionalWeakTable<Panel, StrongBox<uint>> _panelHandles = new();
    readonly Dictionary<uint, WeakReference<Panel>> _panels = new();
    readonly ConditionalWeakTable<StyleBlock, StrongBox<uint>> _ruleHandles = new();
    readonly Dictionary<uint, WeakReference<StyleBlock>> _rules = new();
    uint _nextPanel = 1, _nextRule = 1;

    sealed class Root(uint id, RootPanel panel)
    {
        public readonly uint Id = id;
        public readonly RootPanel Panel = panel;
        public Vector2 Size;
        public readonly UiDrawList List = new();
        public readonly UiDrawList Overlay = new();
    }

    /// <summary>A session that draws nothing itself: quads still come out, resources stay here.</summary>
    public Session() : this(null) { }

    /// <param name="api">The native side's functions (pn_native_api), or null.</param>
    public Session(NativeApi* api)
    {
        _api = api;
        using (s_textLock.EnterScope()) s_text ??= TextServices.LoadBundled();
        _text = s_text;
        // A new session is a new client: it holds none of the glyphs sent before.
        _text.ResendAll();
        Images = new ImageStore(api);
    }

    public ImageStore Images { get; }

    /// <summary>The engine every root measures and lays out text with.</summary>
    public ITextEngine TextEngine => _text.Engine;

    public RootPanel AddRoot(uint id, float scale)
    {
        var panel = new RootPanel { TextEngine = _text.Engine, Textures = Images.View() };
        SetRootScale(panel, scale);
        _roots.Add(new Root(id, panel));
        return panel;
    }

    public void RemoveRoot(RootPanel root)
    {
        int i = _roots.FindIndex(r => r.Panel == root);
        if (i < 0) return;
        if (_lastMouseRoot == _roots[i].Id) _lastMouseRoot = 0;
        if (_highlight is not null && _highlight.FindRootPanel() == root) _highlight = null;
        _roots.RemoveAt(i);
    }

    /// <summary>The root's size in physical pixels; until set it takes the frame's screen size.</summary>
    public void SetRootSize(RootPanel root, Vector2 size)
    {
        foreach (var r in _roots) if (r.Panel == root) r.Size = size;
    }

    /// <summary>The window's pixels per CSS pixel: a root's px lengths are scaled by it rather than by
    /// its height.</summary>
    public static void SetRootScale(RootPanel root, float scale)
    {
        root.AutoScale = false;
        root.ScaleMultiplier = scale > 0 ? scale : 1f;
    }

    Root? Find(uint id)
    {
        if (id == 0) return null;
        foreach (var r in _roots) if (r.Id == id) return r;
        return null;
    }

    // ── the frame ──────────────────────────────────────────────────────

    public void Frame(ref FrameArgs args)
    {
        if (args.Size != (uint)sizeof(FrameArgs))
            throw new ArgumentException($"FrameArgs of {args.Size} bytes; this session takes {sizeof(FrameArgs)}");

        // Fonts that arrived change what panels measure; images that arrived, what they paint.
        if (_text.AddArrivedFonts())
            foreach (var r in _roots) Restyle(r.Panel);
        if (Images.UploadDecoded())
            foreach (var r in _roots) r.Panel.Textures = Images.View();

        Route(ref args);
        Compose(ref args);

        foreach (var r in _roots)
        {
            var size = r.Size.X > 0 && r.Size.Y > 0 ? r.Size
                : new Vector2(Math.Max(1, args.ScreenWidth), Math.Max(1, args.ScreenHeight));
            r.Panel.Update(size.X, size.Y, args.Time);
        }

        args.QuadCount = args.QuadsNeeded = args.RangeCount = 0;
        foreach (var r in _roots)
        {
            r.Panel.Paint(r.List);
            int first = args.QuadCount;
            Write(r.List.Quads, ref args);
            if (_highlight is { IsDeleted: false } lit && lit.FindRootPanel() == r.Panel)
            {
                r.Overlay.Clear();
                UiInspector.DrawHighlight(r.Overlay, lit);
                Write(r.Overlay.Quads, ref args);
            }
            if (args.Ranges is not null && args.RangeCount < args.RangeCapacity)
                args.Ranges[args.RangeCount++] = new RootRange { Id = r.Id, First = first, Count = args.QuadCount - first };
        }
        // Before the caller draws: the quads just written may name glyphs new to the native side.
        _text.SendGlyphs(_api);

        var mouse = Find(args.MouseRoot);
        args.Cursor = (int)CursorOf(mouse?.Panel.HoveredPanel);
        var key = Find(args.KeyRoot);
        if (key?.Panel.FocusedPanel is ITextInput input && !key.Panel.FocusedPanel.IsDeleted)
        {
            var caret = input.CaretScreenPosition;
            (args.CaretX, args.CaretY, args.CaretHeight) = (caret.X, caret.Y, caret.Z);
        }
        else (args.CaretX, args.CaretY, args.CaretHeight) = (0, 0, 0);
    }

    /// <summary>Mouse records go to the mouse root, key and text records to the key root, in order.</summary>
    void Route(ref FrameArgs args)
    {
        var mouse = Find(args.MouseRoot);
        var key = Find(args.KeyRoot);
        // The root the pointer left hears that it is gone.
        if (_lastMouseRoot != args.MouseRoot)
        {
            Find(_lastMouseRoot)?.Panel.ProcessMouseMove(new Vector2(-1, -1));
            _lastMouseRoot = args.MouseRoot;
        }
        bool mouseOn = (args.InputFlags & InputFlags.Mouse) != 0;
        bool keysOn = (args.InputFlags & InputFlags.Keyboard) != 0;
        bool textOn = (args.InputFlags & InputFlags.Text) != 0;
        for (int i = 0; i < args.InputCount && args.Inputs is not null; i++)
        {
            var record = args.Inputs[i];
            switch ((InputKind)record.Kind)
            {
                case InputKind.MouseMove when mouseOn && mouse is not null:
                    mouse.Panel.ProcessMouseMove(new Vector2(record.A, record.B));
                    break;
                case InputKind.MouseButton when mouseOn && mouse is not null:
                    if (ButtonOf(record.Code) is not { } button) break;
                    mouse.Panel.Modifiers = Modifiers;
                    mouse.Panel.ProcessMouseButton(button, record.A != 0);
                    break;
                case InputKind.Wheel when mouseOn && mouse is not null:
                    mouse.Panel.Modifiers = Modifiers;
                    mouse.Panel.ProcessMouseWheel(record.A);
                    break;
                case InputKind.Key when keysOn:
                    if (record.Code is >= ShiftLeft and <= ControlRight)
                    {
                        if (record.A != 0) _heldModifiers.Add(record.Code);
                        else _heldModifiers.Remove(record.Code);
                    }
                    if (key is null) break;
                    key.Panel.Modifiers = Modifiers;
                    key.Panel.ProcessKey((UiKey)record.Code, record.A != 0, record.B != 0);
                    break;
                case InputKind.Text when textOn && key is not null && Rune.IsValid(record.A):
                    Span<char> chars = stackalloc char[2];
                    int n = new Rune(record.A).EncodeToUtf16(chars);
                    for (int c = 0; c < n; c++) key.Panel.ProcessChar(chars[c]);
                    break;
            }
        }
    }

    // The modifier keys in UiKey's numbering: shift, alt and control, left and right.
    const int ShiftLeft = 79, ShiftRight = 80, AltLeft = 81, AltRight = 82, ControlLeft = 83, ControlRight = 84;

    KeyModifiers Modifiers
    {
        get
        {
            var m = KeyModifiers.None;
            if (_heldModifiers.Contains(ShiftLeft) || _heldModifiers.Contains(ShiftRight)) m |= KeyModifiers.Shift;
            if (_heldModifiers.Contains(AltLeft) || _heldModifiers.Contains(AltRight)) m |= KeyModifiers.Alt;
            if (_heldModifiers.Contains(ControlLeft) || _heldModifiers.Contains(ControlRight)) m |= KeyModifiers.Ctrl;
            return m;
        }
    }

    static MouseButton? ButtonOf(ushort code) => code switch
    {
        1 => MouseButton.Left,
        2 => MouseButton.Middle,
        3 => MouseButton.Right,
        4 => MouseButton.Back,
        5 => MouseButton.Forward,
        _ => null,
    };

    /// <summary>The input method's composition goes to the key root's focused text input when it changes.</summary>
    void Compose(ref FrameArgs args)
    {
        string text = args.Composition is null || args.CompositionLength <= 0 ? ""
            : new string((char*)args.Composition, 0, args.CompositionLength);
        if (text == _composition) return;
        _composition = text;
        if (Find(args.KeyRoot)?.Panel.FocusedPanel is ITextInput input)
            input.SetComposition(text, Math.Clamp(args.CompositionCaret, 0, text.Length));
    }

    void Write(ReadOnlySpan<UiQuad> quads, ref FrameArgs args)
    {
        foreach (ref readonly var q in quads)
        {
            QuadInstance instance;
            if (q.Mode == UiQuadMode.Glyph)
            {
                // A glyph with no outline (a space) draws nothing.
                if (!GlyphQuad(in q, out instance)) continue;
            }
            else instance = ToInstance(in q);
            args.QuadsNeeded++;
            if (args.Quads is not null && args.QuadCount < args.QuadCapacity)
                args.Quads[args.QuadCount++] = instance;
        }
    }

    static QuadInstance ToInstance(in UiQuad q)
    {
        var t = q.Transform;
        var color = q.Color;
        // A gradient is drawn as its mean colour: the native side takes flat fills and images.
        if (q.Resource is Gradient gradient && gradient.Stops.Count > 0 && color.A <= 0)
        {
            Vector4 sum = default;
            foreach (var stop in gradient.Stops) sum += new Vector4(stop.Color.R, stop.Color.G, stop.Color.B, stop.Color.A);
            sum /= gradient.Stops.Count;
            color = new UiColor(sum.X, sum.Y, sum.Z, sum.W * q.ImageTint.A);
        }
        uint flags = (uint)q.ImageRepeat | (q.PointSample ? (uint)QuadFlags.PointSample : 0) | ((uint)q.BorderStyle << 8);
        if (q.Resource is UiLayer layer) flags |= (uint)layer.Blend << 16;
        return new QuadInstance
        {
            Rect = new Vector4(q.Rect.X, q.Rect.Y, q.Rect.Width, q.Rect.Height),
            Transform = new Vector4(t.M11, t.M12, t.M21, t.M22),
            Translation = new Vector2(t.M31, t.M32),
            Mode = (uint)q.Mode,
            Flags = flags,
            Radii = q.Radii,
            Border = q.Border,
            Clip = q.Clip,
            ClipRadii = q.ClipRadii,
            ImageRect = new Vector4(q.ImageRect.X, q.ImageRect.Y, q.ImageRect.Width, q.ImageRect.Height),
            UvClamp = q.ImageUvClamp,
            Color = Argb(color),
            BorderLeftColor = Argb(q.BorderLeftColor),
            BorderTopColor = Argb(q.BorderTopColor),
            BorderRightColor = Argb(q.BorderRightColor),
            BorderBottomColor = Argb(q.BorderBottomColor),
            ImageTint = Argb(q.ImageTint),
            Texture = ImageStore.IdOf(q.Resource),
            Blur = q.Blur,
            Spread = q.Spread,
            ShadowOffset = q.ShadowOffset,
        };
    }

    /// <summary>A glyph quad's Rect holds the pen position on the baseline; the instance gets the
    /// outline's box at the glyph's size, and where its curves are.</summary>
    bool GlyphQuad(in UiQuad q, out QuadInstance instance)
    {
        var outline = _text.Glyphs.Get(q.Glyph.FontId, q.Glyph.GlyphIndex);
        instance = ToInstance(in q);
        if (outline.IsEmpty || q.Glyph.Size <= 0) return false;
        float size = q.Glyph.Size;
        instance.Rect = new Vector4(q.Rect.X + outline.Left * size, q.Rect.Y + outline.Top * size,
            (outline.Right - outline.Left) * size, (outline.Bottom - outline.Top) * size);
        instance.ImageRect = new Vector4(outline.Left, outline.Top, outline.Right, outline.Bottom);
        instance.GlyphBands = outline.BandOffset;
        instance.GlyphBandCount = outline.BandCount;
        instance.Texture = 0;
        return true;
    }

    static readonly StyleSheet s_restyle = StyleSheet.Parse("", "restyle");

    /// <summary>Has a root match its rules and compute its styles again, through the public path
    /// that does so: a change of its sheets.</summary>
    static void Restyle(RootPanel root)
    {
        root.AddStyleSheet(s_restyle);
        root.RemoveStyleSheet(s_restyle);
    }

    static uint Argb(in UiColor c) => (uint)c.AByte << 24 | (uint)c.RByte << 16 | (uint)c.GByte << 8 | c.BByte;

    static CursorKind CursorOf(Panel? panel)
    {
        string? css = null;
        for (var p = panel; p is not null && css is null; p = p.Parent)
            css = p.ComputedStyle.GetString(StyleProperty.Cursor);
        return css?.Trim().ToLowerInvariant() switch
        {
            "pointer" => CursorKind.Pointer,
            "text" or "vertical-text" => CursorKind.Text,
            "wait" => CursorKind.Wait,
            "progress" => CursorKind.Progress,
            "crosshair" or "cell" => CursorKind.Crosshair,
            "move" or "grab" or "grabbing" or "all-scroll" => CursorKind.Move,
            "not-allowed" or "no-drop" => CursorKind.NotAllowed,
            "ew-resize" or "col-resize" or "e-resize" or "w-resize" => CursorKind.ResizeEw,
            "ns-resize" or "row-resize" or "n-resize" or "s-resize" => CursorKind.ResizeNs,
            "nwse-resize" or "nw-resize" or "se-resize" => CursorKind.ResizeNwse,
            "nesw-resize" or "ne-resize" or "sw-resize" => CursorKind.ResizeNesw,
            "none" => CursorKind.Hidden,
            _ => CursorKind.Default,
        };
    }

    // ── dev tools' queries ─────────────────────────────────────────────

    /// <summary>Answers a dev tools query (see <see cref="QueryKind"/>); null when there is no answer.</summary>
    public string? Query(QueryKind kind, uint handle, string arg)
    {
        switch (kind)
        {
            case QueryKind.UiTree:
                return Json(Tree);
            case QueryKind.InspectPanel:
                return PanelOf(handle) is { } inspected ? Json(w => Inspect(w, inspected)) : null;
            case QueryKind.EditPanel:
                return PanelOf(handle) is { } edited ? Edit(edited, arg) : "error: the panel is gone";
            case QueryKind.Highlight:
                _highlight = handle == 0 ? null : PanelOf(handle);
                return "ok";
            default:
                return null;
        }
    }

    static string Json(Action<Utf8JsonWriter> write)
    {
        using var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream)) write(writer);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    uint HandleOf(Panel panel)
    {
        if (_panelHandles.TryGetValue(panel, out var known)) return known.Value;
        uint handle = _nextPanel++;
        _panelHandles.Add(panel, new StrongBox<uint>(handle));
        _panels[handle] = new WeakReference<Panel>(panel);
        return handle;
    }

    Panel? PanelOf(uint handle)
        => handle != 0 && _panels.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var p) && !p.IsDeleted ? p : null;

    uint RuleHandleOf(StyleBlock block)
    {
        if (_ruleHandles.TryGetValue(block, out var known)) return known.Value;
        uint handle = _nextRule++;
        _ruleHandles.Add(block, new StrongBox<uint>(handle));
        _rules[handle] = new WeakReference<StyleBlock>(block);
        return handle;
    }

    /// <summary>Every root's panels in UiInspector.Snapshot's order, roots in the order they were
    /// added; a root's first node names its root id, and "p" indexes the whole list.</summary>
    void Tree(Utf8JsonWriter w)
    {
        w.WriteStartObject();
        w.WriteStartArray("nodes");
        var nodes = new List<UiPanelNode>();
        int index = 0;
        foreach (var r in _roots)
        {
            nodes.Clear();
            UiInspector.Snapshot(r.Panel, nodes);
            int first = index;
            for (int i = 0; i < nodes.Count; i++, index++)
            {
                var n = nodes[i];
                w.WriteStartObject();
                w.WriteNumber("h", HandleOf(n.Panel));
                if (i == 0) w.WriteNumber("root", r.Id);
                w.WriteNumber("p", n.Parent < 0 ? -1 : first + n.Parent);
                w.WriteNumber("d", n.Depth);
                w.WriteString("t", n.TypeName);
                w.WriteString("e", n.ElementName);
                if (!string.IsNullOrEmpty(n.Id)) w.WriteString("id", n.Id);
                w.WriteString("c", n.Classes ?? "");
                WriteFloats(w, "r", n.Rect.X, n.Rect.Y, n.Rect.Width, n.Rect.Height);
                w.WriteBoolean("v", n.Visible);
                if (n.Text is not null) w.WriteString("x", n.Text);
                w.WriteEndObject();
            }
        }
        w.WriteEndArray();
        w.WriteEndObject();
    }

    void Inspect(Utf8JsonWriter w, Panel panel)
    {
        w.WriteStartObject();
        w.WriteString("sel", UiInspector.SelectorOf(panel.ElementName ?? "", panel.Id, panel.Classes ?? ""));
        w.WriteString("t", panel.GetType().Name);
        w.WriteString("e", panel.ElementName);
        w.WriteString("c", panel.Classes ?? "");
        w.WriteString("ps", panel.PseudoClass.ToString().ToLowerInvariant());
        string? text = panel switch { Label label => label.Text, Image image => image.Src, _ => null };
        if (text is not null) w.WriteString("x", text);
        w.WriteBoolean("v", panel.IsVisible);
        w.WriteNumber("op", panel.PaintOpacity);
        w.WriteNumber("s", panel.FindRootPanel()?.Scale ?? 1f);

        var box = panel.Box;
        w.WriteStartObject("box");
        WriteFloats(w, "r", box.Rect.X, box.Rect.Y, box.Rect.Width, box.Rect.Height);
        WriteFloats(w, "m", box.Margin.Top, box.Margin.Right, box.Margin.Bottom, box.Margin.Left);
        WriteFloats(w, "b", box.Border.Top, box.Border.Right, box.Border.Bottom, box.Border.Left);
        WriteFloats(w, "p", box.Padding.Top, box.Padding.Right, box.Padding.Bottom, box.Padding.Left);
        w.WriteEndObject();

        w.WriteStartArray("computed");
        foreach (var (name, value) in Declarations(panel.ComputedStyle))
        {
            w.WriteStartArray();
            w.WriteStringValue(name);
            w.WriteStringValue(value);
            w.WriteBooleanValue(false);
            w.WriteEndArray();
        }
        w.WriteEndArray();

        w.WriteStartArray("rules");
        foreach (var selector in panel.ActiveRules)
        {
            var block = selector.Block;
            if (block is null) continue;
            w.WriteStartObject();
            w.WriteNumber("h", RuleHandleOf(block));
            w.WriteString("sel", selector.AsString);
            w.WriteString("file", block.FileName);
            w.WriteNumber("line", block.FileLine);
            if (block.Media is not null) w.WriteString("media", block.Media.ToString());
            WritePairs(w, "decl", Declarations(block.Styles));
            w.WriteEndObject();
        }
        w.WriteEndArray();

        WritePairs(w, "inline", Declarations(panel.Style));
        WritePairs(w, "vars", panel.ComputedStyle.CustomProperties?.Select(kv => (kv.Key, kv.Value)) ?? []);
        w.WriteEndObject();
    }

    /// <summary>The properties a style sets, as stylesheet text.</summary>
    static IEnumerable<(string Name, string Value)> Declarations(Styles styles)
    {
        for (var property = (StyleProperty)0; property < StyleProperty.Count; property++)
        {
            if (!styles.IsSet(property)) continue;
            var info = StylePropertyInfo.Get(property);
            yield return (info.Name, UiInspector.FormatValue(info, styles[property]));
        }
    }

    static void WriteFloats(Utf8JsonWriter w, string name, params float[] values)
    {
        w.WriteStartArray(name);
        foreach (float v in values) w.WriteNumberValue(MathF.Round(v, 2));
        w.WriteEndArray();
    }

    static void WritePairs(Utf8JsonWriter w, string name, IEnumerable<(string, string)> pairs)
    {
        w.WriteStartArray(name);
        foreach (var (a, b) in pairs)
        {
            w.WriteStartArray();
            w.WriteStringValue(a);
            w.WriteStringValue(b);
            w.WriteEndArray();
        }
        w.WriteEndArray();
    }

    /// <summary>{"op":"style","pr":rule,"pt":property,"ev":value} sets a property on a rule (0: the
    /// panel's inline style), "unset" takes it away, {"op":"class","nm":name,"on":bool} toggles a class.</summary>
    string Edit(Panel panel, string arg)
    {
        try
        {
            using var json = JsonDocument.Parse(arg);
            var e = json.RootElement;
            string op = e.GetProperty("op").GetString() ?? "";
            if (op == "class")
            {
                string name = e.GetProperty("nm").GetString() ?? "";
                if (name.Length == 0) return "error: no class name";
                panel.SetClass(name, e.GetProperty("on").GetBoolean());
                return "ok";
            }
            if (op is not ("style" or "unset")) return $"error: unknown edit {op}";
            uint rule = e.GetProperty("pr").GetUInt32();
            string property = e.GetProperty("pt").GetString() ?? "";
            Styles? target = rule == 0 ? panel.Style
                : _rules.TryGetValue(rule, out var weak) && weak.TryGetTarget(out var block) ? block.Styles : null;
            if (target is null) return "error: the rule is gone";
            if (op == "style")
            {
                string value = e.GetProperty("ev").GetString() ?? "";
                if (!target.Set(property, value)) return $"error: {property}: {value} is not a value it takes";
            }
            else
            {
                if (StylePropertyInfo.Find(property) is not { } info) return $"error: unknown property {property}";
                target.Unset(info.Property);
            }
            // A rule is shared by every panel it matches, in any root.
            // A rule is shared by every panel it matches, in any root; the inline style restyles its
            // panel itself.
            if (rule != 0) foreach (var r in _roots) Restyle(r.Panel);
            return "ok";
        }
        catch (Exception ex) when (ex is JsonException or KeyNotFoundException or InvalidOperationException or FormatException)
        {
            return $"error: {ex.Message}";
        }
    }
}
