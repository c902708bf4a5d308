using System.Numerics;

namespace Prism.UI;

// A view of one paint cache inside a segmented draw list.
public readonly struct UiPaintSegment
{
	public UiPaintSegment(UiPaintCache cache) => Cache = cache;
	public UiPaintCache Cache { get; }
	public ReadOnlySpan<UiQuad> Quads => Cache.Quads;
	public int Version => Cache.Version;
}

// A draw list backed by per-panel segments instead of one shared array.
public sealed partial class UiDrawList
{
	UiPaintCache? _target;
	int _looseUsed;
	// Bumped on Clear; keys the flattened Quads cache.
	int _frame;
	/// <summary>
	/// Starts at 256 segments and doubles when full; slots past SegmentCount are kept cleared by
	/// Clear.
	/// </summary>
	UiPaintSegment[] _segments = new UiPaintSegment[256];
	// Loose caches are pooled across frames.
	private readonly Stack<(Vector4 Clip, Vector4 Radii)> _clips = new();
	private readonly List<UiPaintCache> _loose = [];
	UiQuad[] _flat = Array.Empty<UiQuad>();
	int _flatFrame = -1;

	public int SegmentCount { get; private set; }
	public ReadOnlySpan<UiPaintSegment> Segments => _segments.AsSpan(0, SegmentCount);
	public int Count { get; private set; }
	public ReadOnlySpan<UiQuad> Quads
	{
		get
		{
			// The flat copy is built at most once per frame, keyed by _frame, so segments changed
			// mid-frame after a read are not reflected until the next Clear.
			if (_flatFrame != _frame)
			{
				// Concatenate the segments once per frame.
				if (_flat.Length < Count) _flat = new UiQuad[Math.Max(Count, _flat.Length * 2)];
				int k = 0;
				foreach (var seg in Segments)
				{
					seg.Quads.CopyTo(_flat.AsSpan(k));
					k += seg.Quads.Length;
				}
				_flatFrame = _frame;
			}
			return _flat.AsSpan(0, Count);
		}
	}
	public ref UiQuad this[int index]
	{
		// Returns a ref into the flat copy, so writes through it never reach the segment caches.
		get { _ = Quads; return ref _flat[index]; } // materialize the span cache, then delegate
	}
	public Vector4 CurrentClip { get; private set; } = new(-10000000, -10000000, 10000000, 10000000);

	/// <summary>
	/// Moves the tail that begins at segmentStart down to segmentTo, and likewise for painted
	/// panels, keeping everything before the target in place. Example: tail [A B C D] with k=2
	/// gives [C D A B].
	/// </summary>
	internal void MoveTail(int segmentStart, int segmentTo, int paintedStart, int paintedTo)
	{
		// Left-rotate by (segmentStart - segmentTo) elements, three reversals, no allocation.
		Rotate(_segments.AsSpan(segmentTo, SegmentCount - segmentTo), segmentStart - segmentTo);
		Rotate(_painted.AsSpan(paintedTo, PaintedCount - paintedTo), paintedStart - paintedTo);
	}
	private static void Rotate<T>(Span<T> span, int k)
	{
		// No-op when k is 0 or covers the whole span; a rotation by 0 or by the length changes
		// nothing.
		if (k <= 0 || k >= span.Length) return;
		span[..k].Reverse();
		span[k..].Reverse();
		span.Reverse();
	}
	public Vector4 CurrentClipRadii { get; private set; }
	internal static readonly Vector4 NoClip = new(-10000000, -10000000, 10000000, 10000000);

	/// <summary>
	/// Replaces the clip without touching the push stack; the caller restores with the returned
	/// pair.
	/// </summary>
	internal (Vector4 Clip, Vector4 Radii) SetClip(Vector4 clip, Vector4 radii = default)
	{
		var prev = (CurrentClip, CurrentClipRadii);
		CurrentClip = clip; CurrentClipRadii = radii;
		return prev;
	}
	public int LayerDepth { get; internal set; }

	// Panels painted this frame, in paint order.
	readonly List<StackingScope> _scopes = [];
	Panel[] _painted = new Panel[256];

	// ── stacking scope stack ─────────────────────────────────────────────────
	// Scopes are pooled; _scopeDepth counts the ones in use.

	internal StackingScope? CurrentScope => _scopeDepth > 0 ? _scopes[_scopeDepth - 1] : null;
	internal StackingScope? RootScope => _scopeDepth > 0 ? _scopes[0] : null;
	int _scopeDepth;
	internal int PaintedCount { get; private set; }
	internal ReadOnlySpan<Panel> Painted => _painted.AsSpan(0, PaintedCount);

	// ── quad substrate ───────────────────────────────────────────────────────

	internal void NotePainted(Panel p)
	{
		if (PaintedCount == _painted.Length)
			Array.Resize(ref _painted, _painted.Length * 2);
		_painted[PaintedCount++] = p;
	}
	internal StackingScope PushScope()
	{
		// Scopes are reused across frames; a new one is created only when depth exceeds the pool.
		if (_scopeDepth == _scopes.Count) _scopes.Add(new StackingScope());
		var scope = _scopes[_scopeDepth++];
		scope.Entries.Clear();
		return scope;
	}
	internal void PopScope() { if (_scopeDepth > 0) _scopes[--_scopeDepth].Entries.Clear(); }
	public void Clear()
	{
		// Segments must be re-added every frame; stale entries are cleared so persistent caches
		// are not kept alive here.
		Array.Clear(_segments, 0, SegmentCount); // drop refs to persistent caches (register must re-declare)
		SegmentCount = 0;
		Count = 0;
		_looseUsed = 0;
		_target = null;
		_clips.Clear();
		LayerDepth = 0;
		Array.Clear(_painted, 0, PaintedCount); // drop registry refs between frames (avoid pinning panels)
		PaintedCount = 0;
		_scopeDepth = 0;
		CurrentClip = new Vector4(-10000000, -10000000, 10000000, 10000000);
		CurrentClipRadii = Vector4.Zero;
		// Invalidates the flattened Quads copy.
		_frame++;
	}

	// Start recording into the cache; EndPaint seals it.
	public void BeginPaint(UiPaintCache cache)
	{
		_target = cache;
		cache.BeginRecord();
	}

	public void EndPaint(bool forceChanged = false) // forceChanged: treat the recording as new content even if it compares equal
	{
		_target?.EndRecord(forceChanged);
		_target = null;
	}
	public void AddSegment(UiPaintCache cache)
	{
		// Empty caches add no segment, so every segment holds at least one quad.
		if (cache.Count == 0) return;
		if (SegmentCount == _segments.Length)
			Array.Resize(ref _segments, _segments.Length * 2);
		_segments[SegmentCount++] = new(cache);
		Count += cache.Count;
	}

	// Appends to the current loose cache, opening a new loose segment when the last segment isn't one.
	private ref UiQuad AddLoose()
	{
		// Keep filling the current loose cache only while it is still the last segment; once a
		// registered segment follows it, a fresh loose cache starts so draw order is kept.
		if (SegmentCount == 0 || _looseUsed == 0 || _segments[SegmentCount - 1].Cache != _loose[_looseUsed - 1])
		{
			if (_looseUsed == _loose.Count) _loose.Add(new UiPaintCache());
			var loose = _loose[_looseUsed++];
			loose.Owner = null;
			// Bumps the pooled cache's Version so consumers see new content.
			loose.Clear(); // pooled across frames: each slice starts empty
			if (SegmentCount == _segments.Length)
				Array.Resize(ref _segments, _segments.Length * 2);
			_segments[SegmentCount++] = new(loose);
		}
		Count++;
		return ref _loose[_looseUsed - 1].AppendLoose();
	}

	// ── clipping ─────────────────────────────────────────────────────────────
	public void PushClip(UiRect screenRect, Vector4 radii = default)
	{
		_clips.Push((CurrentClip, CurrentClipRadii));
		var clip = CurrentClip;
		// The new clip is the intersection with the enclosing one; it may come out empty, which
		// ClipIsEmpty reports.
		var local = new Vector4(MathF.Max(clip.X, screenRect.Left), MathF.Max(clip.Y, screenRect.Top), MathF.Min(clip.Z, screenRect.Right), MathF.Min(clip.W, screenRect.Bottom));
		var localBounds = new Vector4(screenRect.Left, screenRect.Top, screenRect.Right, screenRect.Bottom);
		// Computed against the previous clip before CurrentClip is overwritten.
		CurrentClipRadii = IntersectRadii(local, clip, CurrentClipRadii, localBounds, radii);
		CurrentClip = local;
	}
	// Corner radii of the intersection of two rounded clips: at each corner, each clip contributes
	// its radius minus the corner's distance from its own bound's corner; the larger contribution
	// wins, capped at half the smaller side.
	internal static Vector4 IntersectRadii(Vector4 to, Vector4 a, Vector4 aRadii, Vector4 b, Vector4 bRadii)
	{
		// Chebyshev distance from the new corner to a clip's corner, subtracted from that clip's
		// radius. Example: r=10 with the corner moved 4 inward gives 6; moved 12 gives 0.
		static float Corner(float x, float y, float cx, float cy, float r)
		{
			float d = MathF.Max(MathF.Abs(x - cx), MathF.Abs(y - cy));
			return MathF.Max(0, r - d);
		}
		// No radius in either clip => every corner is square.
		if (aRadii == Vector4.Zero && bRadii == Vector4.Zero) return Vector4.Zero;
		float cr0 = MathF.Max(Corner(to.X, to.Y, a.X, a.Y, aRadii.X), Corner(to.X, to.Y, b.X, b.Y, bRadii.X));
		float cr1 = MathF.Max(Corner(to.Z, to.Y, a.Z, a.Y, aRadii.Y), Corner(to.Z, to.Y, b.Z, b.Y, bRadii.Y));
		float cr2 = MathF.Max(Corner(to.Z, to.W, a.Z, a.W, aRadii.Z), Corner(to.Z, to.W, b.Z, b.W, bRadii.Z));
		float cr3 = MathF.Max(Corner(to.X, to.W, a.X, a.W, aRadii.W), Corner(to.X, to.W, b.X, b.W, bRadii.W));
		// Caps each radius at half the shorter side; an empty clip gives 0. Example: a 30x20 clip
		// caps radii at 10.
		float max = MathF.Max(0, MathF.Min(to.Z - to.X, to.W - to.Y) * 0.5f);
		return Vector4.Min(new(cr0, cr1, cr2, cr3), new(max));
	}
	public void PopClip()
	{
		// Popping with nothing pushed leaves the current clip unchanged.
		if (_clips.Count > 0) (CurrentClip, CurrentClipRadii) = _clips.Pop();
	}
	public bool ClipIsEmpty => CurrentClip.Z <= CurrentClip.X || CurrentClip.W <= CurrentClip.Y;
	public void FillRect(UiRect rect, UiColor color, float radius = 0)
	{
		ref UiQuad quad = ref Add();
		quad.Mode = UiQuadMode.Box;
		quad.Rect = rect;
		quad.Color = color;
		quad.Radii = new(radius);
	}
}
