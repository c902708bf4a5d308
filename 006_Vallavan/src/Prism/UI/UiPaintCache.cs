namespace Prism.UI;

// One panel's recorded quads. Lifecycle: BeginRecord resets the scratch recording, Add appends
// to it, then EndRecord seals it: unchanged => the new recording is discarded and nothing moves;
// changed => the two arrays swap and Version bumps.
public sealed class UiPaintCache
{
	/// <summary>
	/// Starts empty; Add and AppendLoose grow to 8 on first use, then double.
	/// </summary>
	private UiQuad[] _quads = [];
	private UiQuad[] _scratch = [];
	public object? Owner { get; internal set; }
	public int Count { get; private set; }
	public ReadOnlySpan<UiQuad> Quads => _quads.AsSpan(0, Count);
	// Bumped on each content change (EndRecord changed path, AppendLoose, Clear).
	public int Version { get; private set; } = 0;
	// Consumer-owned state for this segment; never interpreted here.
	public object? RendererState { get; set; }

	internal void BeginRecord()
	{
		_scratchCount = 0;
		_recording = true;
	}
	internal ref UiQuad Add()
	{
		// Grows by doubling from 8, so 9 adds go 0 -> 8 -> 16. Slots past the last recording keep
		// old values until overwritten, so callers must set every field they rely on.
		if (_scratchCount == _scratch.Length) Array.Resize(ref _scratch, Math.Max(8, _scratch.Length * 2));
		return ref _scratch[_scratchCount++];
	}
	// Version the changed runs of the last EndRecord were measured against; -1 when no exact
	// runs are known (count changed, or an append/clear happened since).
	int _runsFromVersion = -1;
	internal int ChangedRunsFromVersion => _runsFromVersion;
	// Changed quad ranges found by the last EndRecord's comparison, at most MaxChangedRuns of them.
	internal const int MaxChangedRuns = 8;
	private readonly int[] _runStart = new int[MaxChangedRuns];
	private readonly int[] _runEnd = new int[MaxChangedRuns];
	private int _runCount;
	internal int ChangedRunCount => _runCount;
	internal (int Start, int End) ChangedRun(int i) => (_runStart[i], _runEnd[i]);
	// Seal the recording: the scratch array becomes _quads only when the recording actually
	// differs. Unchanged => scratch dropped, _quads untouched.
	internal void EndRecord(bool forceChanged = false)
	{
		_recording = false;
		_runCount = 0;
		// A count change marks the recording changed without any per-quad comparison, so no runs
		// are recorded in that case.
		bool changed = forceChanged || _scratchCount != Count;
		if (!changed)
			for (int i = 0; i < Count; i++)
				if (!UiQuad.DrawsSame(in _quads[i], in _scratch[i]))
				{
					// Once changed, the loop keeps going so every differing index lands in some
					// run.
					changed = true;
					// Append-merge adjacent changed quads into a sealed run.
					if (_runCount > 0 && _runEnd[_runCount - 1] == i) _runEnd[_runCount - 1] = i + 1;
					else if (_runCount < MaxChangedRuns) { _runStart[_runCount] = i; _runEnd[_runCount] = i + 1; _runCount++; }
					else _runEnd[_runCount - 1] = i + 1; // covering union beats losing range info
				}
		// Clear the discarded scratch so it holds no Resource references while idle.
		if (!changed) { Array.Clear(_scratch, 0, _scratchCount); return; }
		// Runs describe changes from the current Version to Version + 1; forceChanged with no
		// differing quads leaves this at -1.
		_runsFromVersion = _runCount > 0 ? Version : -1; // == the about-to-be-bumped Version
		(_scratch, _quads) = (_quads, _scratch);
		// After the swap this is the old sealed array; clearing it up to the old Count drops
		// references it held.
		Array.Clear(_scratch, 0, Count); // drop references held by the outgoing array (avoid pinning big objects)
		Count = _scratchCount;
		Version++;
	}
	private int _scratchCount;
	private bool _recording;
	internal bool IsRecording => _recording;
	// Direct append to the sealed quads, bypassing the recording.
	internal ref UiQuad AppendLoose()
	{
		// Writes straight into the sealed array, so any runs from the last EndRecord no longer
		// describe the content.
		if (Count == _quads.Length) Array.Resize(ref _quads, Math.Max(8, _quads.Length * 2));
		Version++;
		_runsFromVersion = -1;
		return ref _quads[Count++];
	}
	public void Clear()
	{
		Array.Clear(_quads, 0, Count); // drop references held by records (avoid pinning big objects)
		Count = 0;
		Version++;
		_runsFromVersion = -1;
	}
}
