/*
 * Reads the JSON description a panel reports of itself into one flat object: optional top-level
 * keys fall back to defaults, while the box, computed styles, matching rules, inline declarations
 * and variables must be present. Parse makes a single pass using three helpers, and Px turns
 * physical pixel values back into CSS pixels for display.
 */
using System.Globalization;
using System.Text.Json;

namespace Prism.Desktop;

/// <summary>A panel's box, styles and rules, as read from the JSON description a panel reports of itself.</summary>
internal sealed class PanelDescription
{
    public string Selector = "", Type = "", Element = "", Classes = "", Pseudo = "";
    /// <summary>
    /// Px divides by Scale. For example, 150 physical pixels at scale 1.5 gives "100", and 101
    /// gives 67.333, formatted as "67.33".
    /// </summary>
    public float Scale = 1f;

    /// <summary>Physical pixels as CSS pixels at this panel's scale, formatted for a stylesheet.</summary>
    public string Px(float pixels) => (pixels / Scale).ToString("0.##", CultureInfo.InvariantCulture);
    /// <summary>
    /// Parse replaces these four-element defaults with arrays as long as the JSON's "box" entries.
    /// </summary>
    public float[] Rect = new float[4], Margin = new float[4], Border = new float[4], Padding = new float[4];
    public List<(string Name, string Value, bool Important)> Computed = new();
    public List<Rule> Rules = new();
    public List<(string Name, string Value)> Inline = new();
    public List<(string Name, string Value)> Vars = new();
    public string Text;
    public bool Visible;
    /// <summary>
    /// When "op" is absent, Parse sets Opacity to 1. When "v" is absent, Visible is false.
    /// </summary>
    public float Opacity;

    public sealed class Rule
    {
        public uint Handle;
        public string Selector = "", File = "";
        public int Line;
        public string Media;
        public List<(string Name, string Value)> Declarations = new();
    }

    public static PanelDescription Parse(string json)
    {
        // The using disposes the document when Parse returns, so every value is copied out into
        // strings and numbers first.
        using var document = JsonDocument.Parse(json);
        var root = document.RootElement;
        var d = new PanelDescription
        {
            Selector = Str(root, "sel"),
            Type = Str(root, "t"),
            Element = Str(root, "e"),
            Classes = Str(root, "c"),
            Pseudo = Str(root, "ps"),
            Text = root.TryGetProperty("x", out var x) ? x.GetString() : null,
            Visible = root.TryGetProperty("v", out var v) && v.GetBoolean(),
            Opacity = root.TryGetProperty("op", out var op) ? op.GetSingle() : 1f,
            Scale = root.TryGetProperty("s", out var s) ? s.GetSingle() : 1f,
        };
        // GetProperty throws KeyNotFoundException if "box", "computed", "rules", "inline" or
        // "vars" is missing, unlike the optional keys above.
        var box = root.GetProperty("box");
        d.Rect = Floats(box, "r");
        d.Margin = Floats(box, "m");
        d.Border = Floats(box, "b");
        d.Padding = Floats(box, "p");
        // Each computed entry is a three-item array: name, value and an important flag. A null
        // string is read as "".
        foreach (var pair in root.GetProperty("computed").EnumerateArray())
            d.Computed.Add((pair[0].GetString() ?? "", pair[1].GetString() ?? "", pair[2].GetBoolean()));
        foreach (var r in root.GetProperty("rules").EnumerateArray())
        {
            d.Rules.Add(new Rule
            {
                Handle = r.GetProperty("h").GetUInt32(),
                Selector = Str(r, "sel"),
                File = Str(r, "file"),
                Line = r.TryGetProperty("line", out var l) ? l.GetInt32() : 0,
                Media = r.TryGetProperty("media", out var m) ? m.GetString() : null,
                Declarations = Pairs(r.GetProperty("decl")),
            });
        }
        d.Inline = Pairs(root.GetProperty("inline"));
        d.Vars = Pairs(root.GetProperty("vars"));
        return d;
    }

    /// <summary>
    /// A missing key or a JSON null becomes "", so these string fields are never null.
    /// </summary>
    private static string Str(JsonElement e, string name) => e.TryGetProperty(name, out var p) ? p.GetString() ?? "" : "";

    private static float[] Floats(JsonElement e, string name) =>
        e.GetProperty(name).EnumerateArray().Select(f => f.GetSingle()).ToArray();

    /// <summary>
    /// Each entry is a two-item array of name and value.
    /// </summary>
    private static List<(string Name, string Value)> Pairs(JsonElement array) =>
        array.EnumerateArray().Select(p => (p[0].GetString() ?? "", p[1].GetString() ?? "")).ToList();
}
