using System.Globalization;
using System.Text;

namespace Prism.UI;

/// <summary>
///     The editable single- or multiline string behind a focused text input.
///     Everything is kept on text-element (grapheme cluster) boundaries: a caret, range or edit can never separate
///     a flag's regional indicators, a skin-tone modifier or a family ZWJ sequence. All indices are UTF-16 offsets
///     into <see cref="Text"/>, snapped to a boundary.
/// </summary>
public sealed class EditBuffer
{
    /// <summary>The coarse kind a character belongs to, for word motion and double-click selection.</summary>
    private enum CharKind {Space, Word, Punctuation}

    // Edit kinds for coalescing: consecutive typing (or consecutive deleting) folds into one undo entry,
    // moving the caret in between starts a new group.
    private enum EditKind {None, Typing, Deleting, Other}

    /// <summary>
    /// Each entry is a full snapshot of text, caret and anchor, so undo needs no inverse
    /// operations.
    /// </summary>
    private readonly List<(string Text, int Caret, int Anchor)> _undo = [];
    private readonly List<(string Text, int Caret, int Anchor)> _redo = [];

    private EditKind _lastEdit;
    /// <summary>
    /// At most this many undo steps are kept; the oldest are dropped first.
    /// </summary>
    private int _undoLimit = 200;

    /// <summary>The current content; assign through <see cref="SetText"/> to also reset caret and history.</summary>
    public string Text {get; private set;} = "";
    /// <summary>The moving end of the selection — where typing inserts. Equal to <see cref="Anchor"/> when empty.</summary>
    public int Caret {get; private set;}
    /// <summary>The fixed end of the selection; the selection spans the two, whichever comes first.</summary>
    public int Anchor {get; private set;}
    /// <summary>Maximum length in text elements; <c>0</c> is unlimited.</summary>
    public int MaxLength {get; set;}
    /// <summary>
    ///     Validates typed text as an incomplete number: digits, at most one decimal point and a leading <c>-</c>.
    /// </summary>
    public bool Numeric {get; set;}
    /// <summary>Whether line breaks and tabs are kept; otherwise line breaks are dropped and tabs become spaces.</summary>
    public bool Multiline {get; set;}

    public bool HasSelection => Caret != Anchor;
    public int SelectionStart => Math.Min (Caret, Anchor);
    public int SelectionEnd => Math.Max (Caret, Anchor);
    public string SelectedText => Text.Substring (SelectionStart, SelectionEnd - SelectionStart);
    public bool CanUndo => _undo.Count > 0;
    public bool CanRedo => _redo.Count > 0;

    /// <summary>Replaces the content (filtered like typing), collapses the selection and resets the undo history.</summary>
    public void SetText (string text)
    {
        // int.MaxValue asks Filter to cap at MaxLength alone, so text set from outside obeys the
        // limit as well.
        Text = Filter (text ?? "", int.MaxValue);
        Caret = Anchor = Text.Length;
        _undo.Clear ();
        _redo.Clear ();
        _lastEdit = EditKind.None;
    }

    /// <summary>Moves the caret to <paramref name="index"/> (snapped to a cluster boundary), extending the selection when asked.</summary>
    public void SetCaret (int index, bool extend = false)
    {
        Caret = Snap (Math.Clamp (index, 0, Text.Length));
        if (!extend) Anchor = Caret;
        _lastEdit = EditKind.None;
    }

    /// <summary>Selects the whole content.</summary>
    public void SelectAll ()
    {
        Anchor = 0;
        Caret = Text.Length;
        _lastEdit = EditKind.None;
    }

    /// <summary>Sets the exact selection — <paramref name="start"/>/<paramref name="end"/> in either order.</summary>
    public void Select (int start, int end)
    {
        Anchor = Snap (Math.Clamp (start, 0, Text.Length));
        Caret = Snap (Math.Clamp (end, 0, Text.Length));
        _lastEdit = EditKind.None;
    }

    /// <summary>
    ///     Moves the caret one cluster (or one word with <paramref name="word"/>) in the given direction. Without a
    ///     selection to extend, a plain (non-word) move collapses an existing selection onto its near end instead.
    /// </summary>
    public void Move (int direction, bool word, bool extend)
    {
        // Left or right with a selection collapses it to that side without moving a cluster, e.g.
        // selecting 2..5 and pressing left puts the caret at 2.
        if (HasSelection && !extend && !word) {SetCaret (direction < 0 ? SelectionStart : SelectionEnd); return;}
        var target = word
            ? (direction < 0 ? PreviousWord (Caret) : NextWord (Caret))
            : (direction < 0 ? PreviousCluster (Caret) : NextCluster (Caret));
        SetCaret (target, extend);
    }

    /// <summary>Selects the contiguous run of same-kind characters around <paramref name="index"/> (double-click).</summary>
    public void SelectWord (int index)
    {
        index = Math.Clamp (index, 0, Text.Length);
        var start = index;
        var end = index;
        // Parsed as (index inside the text and on a space) or (index at the end); either gives an
        // empty selection at index.
        if (index < Text.Length && Kind (Text [index]) == CharKind.Space || index == Text.Length)
        {
            Select (index, index);
            return;
        }
        var kind = Kind (Text [index]);
        while (start > 0 && Kind (Text [start - 1]) == kind) start--;
        while (end < Text.Length && Kind (Text [end]) == kind) end = NextCluster (end);
        Select (start, end);
    }

    /// <summary>
    ///     Inserts text at the caret, replacing a selection. Filtered (control characters, newlines when single-line),
    ///     capped by <see cref="MaxLength"/> and, when <see cref="Numeric"/>, by number-prefix validation.
    /// </summary>
    /// <returns><c>true</c> when the content changed.</returns>
    public bool Insert (string text, bool typing = true)
    {
        var filtered = Filter (text ?? "", RemainingClusters ());
        // An empty insert still counts when a selection exists: it deletes the selected text.
        if (filtered.Length == 0 && !HasSelection) return false;
        var candidate = Text.Substring (0, SelectionStart) + filtered + Text.Substring (SelectionEnd);
        // Numeric rejects the whole edit rather than trimming it, so typing "a" into "12" changes
        // nothing.
        if (Numeric && !IsNumberPrefix (candidate)) return false;
        // Only short typing with no selection coalesces; one or two UTF-16 units cover a single
        // surrogate pair. Pastes and replacements get their own undo step.
        Push (typing && filtered.Length <= 2 && !HasSelection ? EditKind.Typing : EditKind.Other);
        var at = SelectionStart;
        Text = candidate;
        Caret = Anchor = at + filtered.Length;
        return true;
    }

    /// <summary>Deletes the selection, or one cluster (or one word with <paramref name="word"/>) towards the given direction.</summary>
    /// <returns><c>true</c> when the content changed.</returns>
    public bool Delete (int direction, bool word)
    {
        if (!HasSelection)
        {
            var target = word
                ? (direction < 0 ? PreviousWord (Caret) : NextWord (Caret))
                : (direction < 0 ? PreviousCluster (Caret) : NextCluster (Caret));
            if (target == Caret) return false;
            Anchor = target;
        }
        // Word deletions are always separate undo steps; single-cluster deletions coalesce like
        // typing.
        Push (word ? EditKind.Other : EditKind.Deleting);
        var at = SelectionStart;
        Text = Text.Substring (0, at) + Text.Substring (SelectionEnd);
        Caret = Anchor = at;
        return true;
    }

    /// <summary>Steps back one undo group; the caret/selection ride along with the restored text.</summary>
    public bool Undo () => Swap (_undo, _redo);

    /// <summary>Steps forward again after an <see cref="Undo"/>.</summary>
    public bool Redo () => Swap (_redo, _undo);

    private bool Swap (List<(string, int, int)> from, List<(string, int, int)> to)
    {
        if (from.Count == 0) return false;
        // The current state goes to the opposite stack, so undo and redo can alternate without
        // limit.
        to.Add ((Text, Caret, Anchor));
        var last = from [^1];
        from.RemoveAt (from.Count - 1);
        Text = last.Item1;
        // Clamping guards the restored positions against the restored text's length.
        Caret = Math.Min (last.Item2, Text.Length);
        Anchor = Math.Min (last.Item3, Text.Length);
        _lastEdit = EditKind.None;
        return true;
    }

    private void Push (EditKind kind)
    {
        // A new snapshot is taken when the kind of edit changes or the edit is Other; a run of one
        // kind keeps only the state from before that run.
        if (kind == EditKind.Other || kind != _lastEdit)
        {
            _undo.Add ((Text, Caret, Anchor));
            if (_undo.Count > _undoLimit) _undo.RemoveAt (0);
        }
        // Any fresh edit discards the redo history.
        _redo.Clear ();
        _lastEdit = kind;
    }

    /// <summary>
    ///     The filtered string (control characters dropped; line breaks kept only in multiline, tabs kept in
    ///     multiline and turned into spaces otherwise), cut off at <paramref name="maxClusters"/> clusters, or at
    ///     <see cref="MaxLength"/> clusters when that is unbounded.
    /// </summary>
    private string Filter (string text, int maxClusters)
    {
        var sb = new StringBuilder (text.Length);
        foreach (var c in text)
        {
            if (c == '\r') continue;
            if (c == '\n') {if (Multiline) sb.Append ('\n'); continue;}
            if (c == '\t') {sb.Append (Multiline ? '\t' : ' '); continue;}
            if (char.IsControl (c)) continue;
            sb.Append (c);
        }
        var result = sb.ToString ();
        // Fast path: no cap requested and no MaxLength, so there is no cluster counting.
        if (maxClusters == int.MaxValue && MaxLength <= 0) return result;
        var max = maxClusters == int.MaxValue ? MaxLength : maxClusters;
        // A zero budget under a set MaxLength, for example a full buffer, allows nothing to be
        // inserted.
        if (max <= 0 && MaxLength > 0) return "";
        var e = StringInfo.GetTextElementEnumerator (result);
        var count = 0;
        var end = 0;
        while (e.MoveNext ())
        {
            // The end is advanced per whole text element, so a cut never splits a cluster; with
            // max 2, "a👍🏽b" keeps "a👍🏽".
            if (count == max) break;
            count++;
            end = e.ElementIndex + ((string)e.Current).Length;
        }
        return MaxLength <= 0 && maxClusters == int.MaxValue ? result : result [..end];
    }

    /// <summary>Cluster budget left under <see cref="MaxLength"/> once the selection is taken out; unlimited without a cap.</summary>
    private int RemainingClusters ()
    {
        if (MaxLength <= 0) return int.MaxValue;
        // The selection is removed first because an insert replaces it, so a full buffer with a
        // selection can still take that many clusters.
        var without = new StringInfo (Text [..SelectionStart] + Text [SelectionEnd..]).LengthInTextElements;
        return Math.Max (0, MaxLength - without);
    }

    /// <summary>An in-progress number: any prefix of ±digits[.digits], valid or not ("", "-", ".", "-1.", "0.5").</summary>
    private static bool IsNumberPrefix (string s)
    {
        var dot = false;
        for (var i = 0; i < s.Length; i++)
        {
            var c = s [i];
            // A minus is allowed only at position 0, and a second dot is rejected; "--1" and
            // "1.2.3" both fail.
            if (c == '-' && i == 0) continue;
            if (c == '.' && !dot) {dot = true; continue;}
            if (c is < '0' or > '9') return false;
        }
        return true;
    }

    /// <summary>The start of the cluster containing <paramref name="index"/> — index itself on a boundary or outside the text.</summary>
    public int Snap (int index)
    {
        // Positions at or before 0 and at or after the end are returned unchanged; callers clamp
        // them first.
        if (index <= 0 || index >= Text.Length) return index;
        var pos = 0;
        while (pos < Text.Length)
        {
            // Snapping walks the text from the start each time, so the cost grows with text
            // length.
            var next = pos + StringInfo.GetNextTextElementLength (Text, pos);
            if (next > index) return pos;
            pos = next;
        }
        return Text.Length;
    }

    /// <summary>Start of the cluster after <paramref name="index"/>; the end when already there.</summary>
    public int NextCluster (int index) =>
        index >= Text.Length ? Text.Length : index + Math.Max (1, StringInfo.GetNextTextElementLength (Text, index));

    /// <summary>Start of the cluster before <paramref name="index"/>; <c>0</c> when already there.</summary>
    public int PreviousCluster (int index)
    {
        if (index <= 0) return 0;
        var pos = 0;
        var start = 0;
        while (pos < index)
        {
            start = pos;
            // Math.Max(1, …) makes sure every step advances, so the loop cannot stall at a
            // zero-length element.
            pos += Math.Max (1, StringInfo.GetNextTextElementLength (Text, pos));
        }
        return start;
    }

    private static CharKind Kind (char c)
    {
        if (char.IsWhiteSpace (c)) return CharKind.Space;
        // Surrogates count as word characters, so emoji and astral letters join adjacent words in
        // word motion.
        if (char.IsLetterOrDigit (c) || c == '_' || char.IsSurrogate (c)) return CharKind.Word;
        var category = char.GetUnicodeCategory (c);
        return category is UnicodeCategory.NonSpacingMark or UnicodeCategory.SpacingCombiningMark
            ? CharKind.Word : CharKind.Punctuation;
    }

    /// <summary>
    ///     The next word for ctrl+right: skips the current run (or the whitespace directly ahead), then whitespace;
    ///     lands on a cluster boundary.
    /// </summary>
    public int NextWord (int index)
    {
        var i = index;
        if (i < Text.Length && Kind (Text [i]) != CharKind.Space)
        {
            var kind = Kind (Text [i]);
            // Word motion steps whole clusters, each of the kind of its first unit, so it never
            // stops inside one.
            while (i < Text.Length && Kind (Text [i]) == kind) i = NextCluster (i);
        }
        while (i < Text.Length && Kind (Text [i]) == CharKind.Space) i = NextCluster (i);
        return i;
    }

    /// <summary>The previous word for ctrl+left: skips preceding whitespace, then the run; lands on a cluster boundary.</summary>
    public int PreviousWord (int index)
    {
        var i = index;
        while (i > 0 && Kind (Text [i - 1]) == CharKind.Space) i--;
        if (i > 0)
        {
            var kind = Kind (Text [i - 1]);
            while (i > 0 && Kind (Text [i - 1]) == kind) i--;
        }
        return Snap (i);
    }
}
