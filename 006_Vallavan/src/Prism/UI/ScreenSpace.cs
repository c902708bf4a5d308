using System.Globalization;
using System.Numerics;

namespace Prism.UI;

/// <summary>
/// Screen space from markup — <c>&lt;screenspace …/&gt;</c>.
/// </summary>
/// <remarks>
/// <para>Shader parameters — <c>shader</c>, <c>material</c>,
/// <c>texture0</c>…<c>texture7</c>, <c>basetexture</c>, <c>pixshader</c>,
/// <c>blend</c>, <c>tint</c>, <c>time</c> and <c>c0</c>…<c>c223</c> with an
/// optional <c>_x</c>/<c>_y</c>/<c>_z</c>/<c>_w</c> component — are kept in
/// <see cref="Params"/>; every other attribute is an ordinary panel property.</para>
/// <para>The element's background image is its own <see cref="TextureKey"/>,
/// reapplied whenever <c>style</c> is set.</para>
/// </remarks>
public class ScreenSpace : Panel
{
    private static int s_next;
    /// <summary>
    /// Weak references let deleted or dropped elements be collected while FromKey still finds the
    /// live ones.
    /// </summary>
    private static readonly Dictionary<int, WeakReference<ScreenSpace>> s_live = new();

    /// <summary>
    /// Interlocked keeps ids unique across threads, so no two elements share a texture key.
    /// </summary>
    private readonly int _instance = Interlocked.Increment(ref s_next);
    private readonly Dictionary<string, string> _params = new(StringComparer.Ordinal);

    /// <summary>Prefix of the image keys these elements give their background.</summary>
    public const string KeyPrefix = "prism-shader://";

    public ScreenSpace()
    {
        ElementName = "screenspace";
        // Registered before ApplySource, so the key in the style resolves as soon as it is set.
        lock (s_live) s_live[_instance] = new WeakReference<ScreenSpace>(this);
        ApplySource();
    }

    /// <summary>
    /// Sets the background image to this element's <see cref="TextureKey"/>,
    /// stretched over the whole box and not repeated.
    /// </summary>
    private void ApplySource()
    {
        Style.SetObject(StyleProperty.BackgroundImage, new ImageSource(TextureKey));
        Style.SetLength(StyleProperty.BackgroundSizeX, Length.Percent(100));
        Style.SetLength(StyleProperty.BackgroundSizeY, Length.Percent(100));
        Style.SetLength(StyleProperty.BackgroundPositionX, Length.Percent(0));
        Style.SetLength(StyleProperty.BackgroundPositionY, Length.Percent(0));
        Style.SetEnum(StyleProperty.BackgroundRepeat, BackgroundRepeat.NoRepeat);
    }

    /// <summary>The element's own image key — what its computed style carries, and the lookup that finds it again.</summary>
    public string TextureKey => KeyPrefix + _instance;

    /// <summary>The live element carrying an image key, for image-by-key lookup.</summary>
    public static ScreenSpace? FromKey(string key)
    {
        if (!key.StartsWith(KeyPrefix, StringComparison.Ordinal)
            || !int.TryParse(key.AsSpan(KeyPrefix.Length), out var id))
            return null;
        lock (s_live)
            return s_live.TryGetValue(id, out var weak) && weak.TryGetTarget(out var ss) ? ss : null;
    }

    /// <summary>The parameter set's version — bumps on change, so a repaint and the style pass only look when something changed.</summary>
    public int ParamsVersion { get; private set; }

    public IReadOnlyDictionary<string, string> Params => _params;

    /// <summary>
    /// Host-owned per-element state.
    /// </summary>
    public object? HostState { get; set; }

    /// <summary>
    /// The names that are a shader's parameter on this element rather than one
    /// of its properties — <c>&lt;screenspace shader="overlay.shader" c0="…"
    /// tint="#80404080"/&gt;</c>.
    /// </summary>
    public static bool IsParameter(string name) => name switch
    {
        "shader" or "material" or "texture0" or "texture1" or "texture2" or "texture3" or "texture4"
            or "texture5" or "texture6" or "texture7" or "pixshader" or "basetexture"
            or "blend" or "tint" or "time" => true,
        _ => IsConstantName(name)
    };

    /// <summary><c>c0</c>…<c>c223</c>, optionally followed by <c>_x</c>, <c>_y</c>, <c>_z</c> or <c>_w</c>.</summary>
    private static bool IsConstantName(string name)
    {
        if (name.Length < 2 || name[0] != 'c') return false;
        var underscore = name.IndexOf('_');
        var digits = underscore < 0 ? name.AsSpan(1) : name.AsSpan(1, underscore - 1);
        // Rejects over 223 and more than three digits; NumberStyles.None rules out signs and
        // spaces, so "c-1" fails.
        if (!int.TryParse(digits, NumberStyles.None, null, out var index) || index > 223 || digits.Length > 3) return false;
        return underscore < 0
            || name.Length == underscore + 2 && name[underscore + 1] is 'w' or 'x' or 'y' or 'z';
    }

    public void SetParam(string name, string? value)
    {
        name = name.ToLowerInvariant();
        // Both names share one slot, so the last one set wins.
        if (name == "texture0") name = "basetexture";    // texture0 = basetexture
        if (string.IsNullOrEmpty(value))
        {
            // A null or empty value removes the parameter; removing a missing one leaves the
            // version unchanged.
            if (!_params.Remove(name)) return;
        }
        else
        {
            // Setting an equal value doesn't bump the version, so no repaint follows.
            if (_params.TryGetValue(name, out var prev) && prev == value) return;
            _params[name] = value;
        }
        ParamsVersion++;
    }

    public override void SetProperty(string name, object? value)
    {
        var lowered = name.ToLowerInvariant();
        if (IsParameter(lowered))
            SetParam(lowered, value?.ToString());
        else
        {
            base.SetProperty(name, value);
            // Setting style may replace the background, so the element's own texture key is
            // applied again.
            if (lowered == "style") ApplySource();
        }
    }

    protected override void OnDeleted()
    {
        // Unloaded before unregistering, while the root and the key still resolve.
        FindRootPanel()?.Textures?.Unload(TextureKey);
        lock (s_live) s_live.Remove(_instance);
        base.OnDeleted();
    }
}
