using HarfBuzzSharp;
using Prism.Text.Native;

namespace Prism.Text.Fonts
{

/// <summary>
/// The loaded fonts: faces by id (the GlyphKey's FontId), families by name, and the fallback
/// chain a character missing from the asked family is looked up in. Faces are only added, never
/// removed, so an id stays valid for the process.
/// </summary>
public sealed class FontLibrary
{
	readonly List<FontFace> _faces = [];
	readonly Dictionary<string, List<FontFace>> _families = new(StringComparer.OrdinalIgnoreCase);
	readonly List<string> _familyOrder = [];
	readonly List<string> _fallbacks = [];
	readonly Dictionary<(string, int, bool), int> _resolved = new();
	readonly Lock _lock = new();

	/// <summary>Family names in the order their first face was added.</summary>
	public IReadOnlyList<string> Families
	{
		get { using (_lock.EnterScope()) return _familyOrder.ToArray(); }
	}

	/// <summary>Raised after faces were added, so engines drop layouts measured without them.</summary>
	public event Action? Changed;

	public int Count
	{
		get { using (_lock.EnterScope()) return _faces.Count; }
	}

	/// <summary>Adds every face of a TrueType, OpenType or collection file. Returns the families
	/// the file brought, each once. Throws for bytes that hold no face.</summary>
	public IReadOnlyList<string> AddFont(byte[] data)
	{
		ArgumentNullException.ThrowIfNull(data);
		var blob = NativeBlob(data);
		int count = (int)HarfBuzzNative.hb_face_count(blob.Handle);
		if (count <= 0) throw new InvalidDataException("not a font file");
		List<string> added = [];
		using (_lock.EnterScope())
		{
			for (int i = 0; i < count; i++)
			{
				var face = new FontFace(_faces.Count, blob, i);
				// A face with no glyphs is an empty or broken table set, not a font.
				if (face.Face.GlyphCount == 0) throw new InvalidDataException("the font has no glyphs");
				_faces.Add(face);
				if (!_families.TryGetValue(face.Family, out var list))
				{
					_families[face.Family] = list = [];
					_familyOrder.Add(face.Family);
				}
				list.Add(face);
				if (!added.Contains(face.Family, StringComparer.OrdinalIgnoreCase)) added.Add(face.Family);
			}
			_resolved.Clear();
		}
		Changed?.Invoke();
		return added;
	}

	/// <summary>The font's bytes copied to memory of the process's life: faces are never removed,
	/// and HarfBuzz reads the bytes for as long as a face lives.</summary>
	static unsafe Blob NativeBlob(byte[] data)
	{
		if (data.Length == 0) throw new InvalidDataException("an empty font file");
		byte* copy = (byte*)System.Runtime.InteropServices.NativeMemory.Alloc((nuint)data.Length);
		data.CopyTo(new Span<byte>(copy, data.Length));
		return new Blob((nint)copy, data.Length, MemoryMode.ReadOnly);
	}

	/// <summary>Appends a family to the fallback chain. A family not loaded (yet) is kept and
	/// skipped until it is.</summary>
	public void AddFallback(string family)
	{
		using (_lock.EnterScope())
			if (!_fallbacks.Contains(family, StringComparer.OrdinalIgnoreCase)) _fallbacks.Add(family);
	}

	public FontFace this[int id]
	{
		get { using (_lock.EnterScope()) return _faces[id]; }
	}

	public bool TryGet(int id, out FontFace face)
	{
		using (_lock.EnterScope())
		{
			face = id >= 0 && id < _faces.Count ? _faces[id] : null!;
			return face is not null;
		}
	}

	/// <summary>The face for a CSS font-family list, weight and slant: the first listed family
	/// that is loaded (generic names map to a loaded family of that kind), then the first family
	/// added. Within the family the nearest weight of the asked slant wins. -1 with no fonts.</summary>
	public int Resolve(string? familyList, int weight, bool italic)
	{
		string key = familyList ?? "";
		using (_lock.EnterScope())
		{
			if (_faces.Count == 0) return -1;
			if (_resolved.TryGetValue((key, weight, italic), out int id)) return id;
			List<FontFace>? family = null;
			foreach (string part in key.Split(','))
			{
				string name = part.Trim().Trim('"', '\'').Trim();
				if (name.Length == 0) continue;
				if (_families.TryGetValue(name, out family) || (family = Generic(name)) is not null) break;
			}
			family ??= _families[_familyOrder[0]];
			id = Nearest(family, weight, italic).Id;
			_resolved[(key, weight, italic)] = id;
			return id;
		}
	}

	List<FontFace>? Generic(string name)
	{
		string? contains = name.ToLowerInvariant() switch
		{
			"monospace" or "ui-monospace" => "Mono",
			"serif" or "ui-serif" => "Serif",
			"sans-serif" or "system-ui" or "ui-sans-serif" or "-apple-system" => "",
			_ => null,
		};
		if (contains is null) return null;
		foreach (string f in _familyOrder)
		{
			bool mono = f.Contains("Mono", StringComparison.OrdinalIgnoreCase);
			bool serif = f.Contains("Serif", StringComparison.OrdinalIgnoreCase) && !f.Contains("Sans", StringComparison.OrdinalIgnoreCase);
			if (contains.Length == 0 ? !mono && !serif : f.Contains(contains, StringComparison.OrdinalIgnoreCase) && (contains != "Serif" || serif))
				return _families[f];
		}
		return null;
	}

	/// <summary>CSS's font matching, simplified: the asked slant first, then the closest weight,
	/// heavier winning a tie above 500 and lighter below.</summary>
	static FontFace Nearest(List<FontFace> family, int weight, bool italic)
	{
		FontFace best = family[0];
		int bestScore = int.MaxValue;
		foreach (var f in family)
		{
			int score = (f.Italic == italic ? 0 : 10_000) + Math.Abs(f.Weight - weight) * 2
				+ (weight > 500 ? (f.Weight < weight ? 1 : 0) : (f.Weight > weight ? 1 : 0));
			if (score < bestScore) { best = f; bestScore = score; }
		}
		return best;
	}

	/// <summary>The face that draws a code point: the primary when it has it, else the first
	/// fallback family that does (nearest in weight and slant), else any face that does; the
	/// primary when none has it.</summary>
	public int FallbackFor(int primary, int codepoint)
	{
		using (_lock.EnterScope())
		{
			if (primary < 0 || primary >= _faces.Count) return primary;
			var p = _faces[primary];
			if (p.Has(codepoint)) return primary;
			foreach (string name in _fallbacks)
				if (_families.TryGetValue(name, out var family))
				{
					var f = Nearest(family, p.Weight, p.Italic);
					if (f.Has(codepoint)) return f.Id;
					foreach (var other in family) if (other.Has(codepoint)) return other.Id;
				}
			foreach (string name in _familyOrder)
			{
				var f = Nearest(_families[name], p.Weight, p.Italic);
				if (f.Has(codepoint)) return f.Id;
			}
			return primary;
		}
	}
}

}
