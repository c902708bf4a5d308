namespace Prism.UI;

public class Menu : Popover, ITimedPanel
{
    /// <summary>
    ///     Seconds another option of this menu must stay hovered, with the pointer outside the open submenu, before
    ///     that submenu collapses — covers the cursor crossing other rows on the way to the submenu.
    /// </summary>
    public static double SubmenuCloseDelay {get; set;} = 0.3;

    private bool _opened;
    private Panel? _restoreFocus;
    /// <summary>
    /// _shown starts true, so the first SetShown(false) on a submenu is not skipped as a no-op.
    /// </summary>
    private bool _placementSet, _shown = true;
    private MenuOption? _highlight, _hovered, _openSub;
    private double _hoverSince;

    public Menu () => ElementName = "menu";

    public override bool AcceptsFocus => true;

    /// <summary>The option owning this submenu; <c>null</c> for the root of a chain.</summary>
    public MenuOption? OwnerOption => Parent as MenuOption;
    /// <summary>The keyboard/hover highlighted entry of the chain step this instance is.</summary>
    public MenuOption? Highlighted => _highlight;

    public override void SetProperty (string name, object? value)
    {
        // A placement given explicitly is kept; otherwise a submenu defaults to the right side,
        // aligned to the start.
        if (name.Equals ("placement", StringComparison.OrdinalIgnoreCase)) _placementSet = true;
        base.SetProperty (name, value);
    }

    public override void Tick ()
    {
        base.Tick ();
        var root = FindRootPanel ();
        if (root == null) return;
        // The first tick with a root does the one-time setup: the root menu saves the previous
        // focus for Delete to restore.
        if (!_opened)
        {
            _opened = true;
            if (OwnerOption != null)
            {
                // A submenu starts hidden and takes no focus of its own on creation.
                if (!_placementSet) Placement = new Placement (Prism.UI.Placement.Sides.Right, Prism.UI.Placement.Alignment.Start);
                SetShown (false);
            }
            else {_restoreFocus = root.FocusedPanel ; Focus ();}
        }
        var option = OptionAt (root.HoveredPanel);
        if (option != _hovered)
        {
            _hovered = option;
            _hoverSince = root.Time;
            // Hovering a different option highlights it at once and opens its submenu without
            // focus, and the close timer restarts.
            if (option != null) {SetHighlight (option); if (option.Submenu != null && !option.IsDisabled) OpenSubmenu (option, false);}
        }
        if (_openSub != null)
        {
            var sub = _openSub.Submenu;
            // The grace time covers the cursor passing over other rows on the way to the submenu
            if (sub != null && !sub.ContainsHover (root) && _hovered != null && _hovered != _openSub
                && root.Time - _hoverSince >= SubmenuCloseDelay) CloseSubmenu ();
        }
    }

    /// <summary>
    /// Tells the scheduler when the delayed close is next due; infinity means no timer is pending.
    /// </summary>
    public double NextChangeAt (double now) =>
        _openSub != null && _hovered != null && _hovered != _openSub ? _hoverSince + SubmenuCloseDelay : double.PositiveInfinity;

    internal bool ContainsHover (RootPanel root) => root.HoveredPanel != null && root.HoveredPanel.IsAncestor (this);

    private MenuOption? OptionAt (Panel? p)
    {
        for (; p != null && !ReferenceEquals (p, this); p = p.Parent)
        {
            if (p is MenuOption {OwnerMenu: var owner} mo && ReferenceEquals (owner, this)) return mo;
            // Stopping at a nested menu keeps hover over a submenu's rows from selecting its
            // owner's siblings.
            if (p is Menu) return null; // another menu level → not in this step of the chain
        }
        return null;
    }

    /// <summary>The options of this step — non-menu panels in between are transparent, nested menus are skipped.</summary>
    public IEnumerable<MenuOption> Options ()
    {
        var stack = new Stack<Panel> ();
        for (var i = Children.Count - 1; i >= 0; i--) stack.Push (Children [i]);
        while (stack.Count > 0)
        {
            var p = stack.Pop ();
            if (p is MenuOption mo) {yield return mo; continue;}
            if (p is Menu) continue;
            for (var i = p.Children.Count - 1; i >= 0; i--) stack.Push (p.Children [i]);
        }
    }

    private void SetHighlight (MenuOption? option)
    {
        if (option == _highlight) return;
        _highlight?.SetAttribute ("highlighted", null);
        _highlight = option;
        _highlight?.SetAttribute ("highlighted", "");
    }

    /// <summary>± one, or to the ends for <c>int.MinValue</c> (Home) / <c>int.MaxValue</c> (End), wrapping, disabled skipped.</summary>
    private void Move (int direction)
    {
        var options = Options ().Where (o => !o.IsDisabled && o.IsVisible).ToList ();
        if (options.Count == 0) return;
        var i = _highlight != null ? options.IndexOf (_highlight) : -1;
        var n = direction switch
        {
            int.MinValue => 0,
            int.MaxValue => options.Count - 1,
            _ => i < 0 ? (direction > 0 ? 0 : options.Count - 1) : (i + direction + options.Count) % options.Count
        };
        SetHighlight (options [n]);
    }

    private void SetShown (bool shown)
    {
        if (shown == _shown) return;
        _shown = shown;
        Style.Set ("display", shown ? "unset" : "none");
        // Hiding also closes nested submenus and clears the highlight, so a reopened submenu
        // starts clean.
        if (!shown) {CloseSubmenu (); SetHighlight (null); _hovered = null;}
    }

    private void OpenSubmenu (MenuOption option, bool focus)
    {
        // Only one submenu per level is open; opening another closes the previous one first.
        if (_openSub != option) CloseSubmenu ();
        var sub = option.Submenu;
        if (sub == null) return;
        _openSub = option;
        option.SetAttribute ("open", "");
        sub.SetShown (true);
        if (focus) {sub.Focus (); sub.Move (int.MinValue);}
    }

    private void CloseSubmenu ()
    {
        if (_openSub == null) return;
        var option = _openSub;
        _openSub = null;
        option.SetAttribute ("open", null);
        var sub = option.Submenu;
        if (sub != null)
        {
            var root = FindRootPanel ();
            // Checked before hiding, because once the submenu is hidden its focus must move back
            // to this menu.
            var hadFocus = root?.FocusedPanel is {} f && f.IsAncestor (sub);
            sub.SetShown (false);
            // Focus inside the hidden submenu returns to this menu
            if (hadFocus) Focus ();
        }
    }

    protected override void OnDismissRequested ()
    {
        var root = OwnerOption?.OwnerMenu;
        // A submenu asks its owner to close it instead of dismissing the whole popover chain.
        if (root != null) {if (ReferenceEquals (root._openSub?.Submenu, this)) root.CloseSubmenu ();}
        else base.OnDismissRequested ();
    }

    protected override void OnClick (MousePanelEvent e)
    {
        base.OnClick (e);
        var option = OptionAt (e.Target);
        if (option is {Submenu: not null} && !option.IsDisabled) OpenSubmenu (option, false);
    }

    protected override void OnKeyDown (KeyPanelEvent e)
    {
        base.OnKeyDown (e);
        if (e.Handled) return;
        switch (e.Key)
        {
            case UiKey.Down: Move (1); break;
            case UiKey.Up: Move (-1); break;
            case UiKey.Home: Move (int.MinValue); break;
            case UiKey.End: Move (int.MaxValue); break;
            case UiKey.Right when _highlight is {Submenu: not null, IsDisabled: false}:
                OpenSubmenu (_highlight, true); break;
            case UiKey.Left when OwnerOption?.OwnerMenu is {} parent: parent.CloseSubmenu (); break;
            case UiKey.Enter or UiKey.Space when _highlight is {IsDisabled: false} option:
                if (option.Submenu != null) OpenSubmenu (option, true);
                else if (!e.Repeat) {var ev = new MousePanelEvent ("onclick", option) {Button = MouseButton.Left}; DeferredEvents.Raise (option, ev);}
                break;
            default: return; // keys not used by the menu navigation stay unhandled
        }
        e.Handled = true;
    }

    public override void Delete (bool immediate = false)
    {
        // Focus inside the menu returns to the saved panel only if it is still alive and in the
        // same root, otherwise it is cleared.
        if (!IsDeleting && FindRootPanel () is {} root && root.FocusedPanel is {} f && f.IsAncestor (this))
            root.SetFocus (_restoreFocus is {IsDeleted: false, IsDeleting: false} rf && rf.FindRootPanel () == root ? _restoreFocus : null);
        base.Delete (immediate);
    }
}
