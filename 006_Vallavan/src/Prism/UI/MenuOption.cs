namespace Prism.UI;

public class MenuOption : PrismButton
{
    public MenuOption () => ElementName = "menuoption";

    public override bool AcceptsFocus => false;

    public bool IsDisabled => HasPseudoClass (PseudoClass.Disabled);

    /// <summary>The menu step this option belongs to — the nearest ancestor <see cref="Menu"/> (groups in between are transparent).</summary>
    public Menu? OwnerMenu
    {
        get {for (var p = Parent; p != null; p = p.Parent) if (p is Menu m) return m; return null;}
    }

    /// <summary>The child submenu not being deleted; <c>null</c> for a leaf option.</summary>
    public Menu? Submenu
    {
        // A submenu that is being deleted is ignored, so a replacement child menu is found while
        // the old one is still going away.
        get {foreach (var c in Children) if (c is Menu m && !m.IsDeleting) return m; return null;}
    }

    public override void Tick ()
    {
        base.Tick ();
        var has = Submenu != null;
        // The attribute is written only when it changes, mirroring Submenu for styling.
        if (has != (GetAttribute ("submenu") != null)) SetAttribute ("submenu", has ? "" : null);
    }
}
