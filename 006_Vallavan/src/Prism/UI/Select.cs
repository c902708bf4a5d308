using System.Globalization;

namespace Prism.UI;

/// <summary>A closed dropdown. Written in RML the native way:
/// <c><![CDATA[<select><option>One</option><option value="t">Two</option></select>]]></c>.
/// Picking an option fires a bubbling <c>onchange</c>.</summary>
public class Select : Panel
{
    private readonly List<(string Value, string Text)> _options = [];
    private readonly Label _label;
    private ListBox? _list;
    private int _selected = -1;
    private string _placeholder = "";
    private string _typed = "";
    private double _typedAt;

    public Select()
    {
        ElementName = "select";
        _label = AddChild<Label>("value");
        AddChild<Panel>("arrow");
        Sync();
    }

    public override bool AcceptsFocus => true;

    /// <summary>The selected option's value - <c>el.value</c>.</summary>
    public string Value => _selected < 0 ? "" : _options[_selected].Value;

    public string SelectedText => _selected < 0 ? "" : _options[_selected].Text;

    public IReadOnlyList<(string Value, string Text)> OptionList => _options;

    public bool IsOpen => _list is { IsDeleting: false, IsDeleted: false };

    /// <summary>The selected option's index, or -1 when nothing is selected.</summary>
    internal int SelectedIndex => _selected;

    private void Sync()
    {
        _label.Text = _selected >= 0 ? _options[_selected].Text : _placeholder;
        // The empty string sets the attribute and null removes it, so styles can match the
        // placeholder state.
        SetAttribute("placeholder-shown", _selected < 0 ? "" : null);
        SetAttribute("value", Value);
        _list?.Rebuild();
    }

    public override void SetProperty(string name, object? value)
    {
        var text = value?.ToString() ?? "";
        switch (name.ToLowerInvariant())
        {
            case "addoption":
                // The leading separator is trimmed before splitting, so "\x1fv\x1fText" and
                // "v\x1fText" both give value "v"; with no separator the text doubles as the
                // value.
                var parts = text.TrimStart('\x1f').Split('\x1f', 2);
                _options.Add((parts[0], parts.Length > 1 ? parts[1] : parts[0]));
                // Without a placeholder the first option added becomes selected, matching a native
                // select that always shows a value.
                if (_selected < 0 && _placeholder == "") _selected = 0;
                Sync();
                break;
            case "clearoptions":
                _options.Clear();
                _selected = -1;
                Sync();
                break;
            case "value":
                // An unknown value gives -1, which shows the placeholder and clears the value
                // attribute.
                _selected = _options.FindIndex(o => o.Value == text);
                Sync();
                break;
            case "placeholder":
                _placeholder = text;
                Sync();
                break;
            case "open":
                Open();
                break;
            case "close":
                Close();
                break;
            default:
                base.SetProperty(name, value);
                break;
        }
    }

    internal void Choose(int index, bool close)
    {
        if (close) Close();
        // Closing happens first so Enter on the already selected row still dismisses the list;
        // reselecting the same index fires no onchange.
        if (index < 0 || index >= _options.Count || index == _selected) return;
        _selected = index;
        Sync();
        // Deferred out of the keydown batch - a document must be able to remove this
        // element from its handler without stranding the modal underneath.
        DeferredEvents.Raise(this, new PanelEvent("onchange", this) { Value = Value });
    }

    public void Open()
    {
        // Opening with no options or while disabled would show an empty or unusable popover.
        if (IsOpen || _options.Count == 0 || HasPseudoClass(PseudoClass.Disabled)) return;
        _list = new ListBox(this);
        AddChild(_list);
        SetAttribute("open", "");
    }

    public void Close()
    {
        if (_list == null) return;
        _list.Delete(false);
        _list = null;
        SetAttribute("open", null);
    }

    protected override void OnMouseDown(MousePanelEvent e)
    {
        base.OnMouseDown(e);
        // Clicks inside the open list bubble up here; they are left to the list's own click
        // handling instead of toggling the dropdown shut.
        if (e.Button != MouseButton.Left || _list is { } l && e.Target.IsAncestor(l)) return;
        if (IsOpen) Close(); else Open();
    }

    protected override void OnKeyDown(KeyPanelEvent e)
    {
        base.OnKeyDown(e);
        // Keys that bubble from the list rows or were already handled by a listener are ignored.
        if (e.Handled || e.Target != this) return;
        var alt = (e.Modifiers & KeyModifiers.Alt) != 0;

        if (IsOpen)
        {
            switch (e.Key)
            {
                case UiKey.Down: _list!.Move(1); break;
                case UiKey.Up: if (alt) Close(); else _list!.Move(-1); break;
                // Move treats int.MinValue and int.MaxValue as jumps to the first and last row.
                case UiKey.Home: _list!.Move(int.MinValue); break;
                case UiKey.End: _list!.Move(int.MaxValue); break;
                case UiKey.PageDown: _list!.Move(8); break;
                case UiKey.PageUp: _list!.Move(-8); break;
                case UiKey.Enter or UiKey.Space: Choose(_list!.Highlighted, true); break;
                // Without this Tab would land focus on an element under the modal.
                case UiKey.Tab: Close(); return;
                default: return;
            }
            e.Handled = true;
            return;
        }

        switch (e.Key)
        {
            case UiKey.Down when !alt:
                // With nothing selected (-1) Down picks option 0; at the last option the index
                // equals the selection and nothing fires.
                Choose(Math.Min(_options.Count - 1, _selected + 1), false);
                break;
            case UiKey.Enter or UiKey.Space:
            case UiKey.Down when alt:
                Open();
                break;
            // With nothing selected Up also lands on option 0.
            case UiKey.Up: Choose(Math.Max(0, _selected - 1), false); break;
            case UiKey.Home: Choose(0, false); break;
            // With no options this asks for -1, which Choose rejects.
            case UiKey.End: Choose(_options.Count - 1, false); break;
            default: return;
        }
        e.Handled = true;
    }

    // Type-ahead: characters accumulate and jump to the next option that starts
    // with them, the way a native <select> does.
    protected override void OnKeyPress(KeyPanelEvent e)
    {
        base.OnKeyPress(e);
        if (char.IsControl(e.Char) || _options.Count == 0) return;
        var now = FindRootPanel()?.Time ?? 0;
        // After a pause of more than a second the typed text starts over.
        _typed = now - _typedAt > 1 ? e.Char.ToString() : _typed + e.Char;
        _typedAt = now;
        var anchor = IsOpen ? _list!.Highlighted : _selected;
        // Typing the same letter repeatedly, such as "bbb", cycles through options starting with
        // "b" instead of searching for "bbb".
        var single = _typed.Length > 1 && _typed.All(c => char.ToLowerInvariant(c) == char.ToLowerInvariant(_typed[0]));
        var query = single ? _typed[..1] : _typed;
        // A fresh letter or a repeated letter looks past the current option; a longer prefix
        // rechecks the current one first, so "ba" stays on "Banana" after "b" found it. From -1
        // the search starts at 0.
        var start = _typed.Length == 1 || single ? anchor + 1 : Math.Max(0, anchor);
        for (var i = 0; i < _options.Count; i++)
        {
            // The search wraps around, so every option is tried once.
            var index = (start + i) % _options.Count;
            if (!_options[index].Text.StartsWith(query, StringComparison.CurrentCultureIgnoreCase)) continue;
            if (IsOpen) _list!.SetHighlight(index);
            else Choose(index, false);
            break;
        }
        e.Handled = true;
    }

    protected override void OnBlur(PanelEvent e)
    {
        base.OnBlur(e);
        Close();
    }

    protected override void OnDeleted()
    {
        base.OnDeleted();
        // The list went down with this element, so the reference is dropped without another
        // Delete.
        _list = null;
    }
}

/// <summary>The dropdown list: a popover with the rows as child panels,
/// so it paints on top of everything and takes the mouse until it is dismissed.</summary>
public sealed class ListBox : Popover
{
    private readonly Select _owner;
    private readonly List<SelectOption> _items = [];
    private int _highlight = -1;
    private bool _scrollToHighlight = true;
    private Panel? _hovered;
    private float _minWidth = -1;

    internal ListBox(Select owner)
    {
        _owner = owner;
        ElementName = "listbox";
        Rebuild();
        // Set after Rebuild, since Rebuild clamps the old -1 and would otherwise leave no
        // highlight.
        _highlight = owner.SelectedIndex;
    }

    /// <summary>Chrome, not something the document asked for - a dropdown must not turn
    /// into a <c>tap</c> or <c>longpress</c> on its owner.</summary>
    protected override bool ReportsEvents => false;

    internal override bool IsAuxiliary => true;

    public int Highlighted => _highlight;

    internal void Rebuild()
    {
        // Rows are rebuilt whole, so their indices always match the owner's option list.
        foreach (var i in _items) i.Delete(true);
        _items.Clear();
        for (var i = 0; i < _owner.OptionList.Count; i++)
        {
            var item = new SelectOption(i) { Text = _owner.OptionList[i].Text };
            item.SetProperty("checked", i == _owner.SelectedIndex);
            AddChild(item);
            _items.Add(item);
        }
        // Keeps the highlight in range when options were removed; an empty list leaves -1.
        _highlight = Math.Min(_highlight, _items.Count - 1);
        SetHighlight(_highlight);
    }

    internal void SetHighlight(int index)
    {
        for (var i = 0; i < _items.Count; i++) _items[i].SetAttribute("highlighted", i == index ? "" : null);
        _highlight = index;
        _scrollToHighlight = true;
    }

    internal void Move(int direction)
    {
        if (_items.Count == 0) return;
        // int.MinValue and int.MaxValue mean first and last; otherwise the step is clamped, so
        // PageDown by 8 from row 5 of 10 stops at row 9.
        var target = direction == int.MinValue ? 0
            : direction == int.MaxValue ? _items.Count - 1
            : _highlight < 0 ? 0 : Math.Clamp(_highlight + direction, 0, _items.Count - 1);
        SetHighlight(target);
    }

    public override void Tick()
    {
        base.Tick();
        var root = FindRootPanel();
        if (root == null) return;

        // Match the owner's width, in virtual pixels.
        var width = _owner.Box.Rect.Width / Math.Max(0.0001f, root.Scale);
        // The style is only rewritten when the width changed, to avoid restyling every tick.
        if (_owner.Box.Rect.Width > 0 && width != _minWidth)
        {
            _minWidth = width;
            Style.Set("min-width", width.ToString("0.##", CultureInfo.InvariantCulture) + "px");
        }

        // Hover follows the pointer - only when the hovered panel changed, so a stationary
        // mouse does not fight the arrow keys that own the highlight.
        var hovered = root.HoveredPanel;
        if (!ReferenceEquals(hovered, _hovered))
        {
            _hovered = hovered;
            for (Panel? p = hovered; p != null && p != this; p = p.Parent)
                if (p is SelectOption option && option.Parent == this)
                {
                    SetHighlight(option.Index);
                    // A row under the pointer is already visible, so scrolling to it would only
                    // make the list jump.
                    _scrollToHighlight = false;
                    break;
                }
        }

        // Scrolling waits until the row has computed style and the list has a height, otherwise
        // its position is not yet known.
        if (_scrollToHighlight && _highlight >= 0 && _highlight < _items.Count && _items[_highlight].StyleComputedOnce
            && Box.Rect.Height > 0)
        {
            _scrollToHighlight = false;
            _items[_highlight].ScrollIntoView();
        }
    }

    protected override void OnClick(MousePanelEvent e)
    {
        base.OnClick(e);
        // The option the click landed in, walking up from e.Target.
        for (Panel? p = e.Target; p != null && p != this; p = p.Parent)
            if (p is SelectOption option)
            {
                _owner.Choose(option.Index, true);
                break;
            }
    }

    /// <summary>
    /// Goes through the owner so its open attribute and list reference are cleared too.
    /// </summary>
    protected override void OnDismissRequested() => _owner.Close();
}

/// <summary>One row of an open <see cref="Select"/>.</summary>
public sealed class SelectOption : Label
{
    internal SelectOption(int index)
    {
        Index = index;
        ElementName = "option";
    }

    public int Index { get; }
}
