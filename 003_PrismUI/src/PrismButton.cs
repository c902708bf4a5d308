namespace Prism.UI;

/// <summary>
/// A button element - <c>&lt;button @onclick="..."&gt;Text&lt;/button&gt;</c>. It takes keyboard
/// focus, and Enter or Space on the focused button clicks it.
/// </summary>
public class PrismButton : Panel
{
	public PrismButton() => ElementName = "button";

	public override bool AcceptsFocus => true;

	protected override void OnKeyDown( KeyPanelEvent e )
	{
		base.OnKeyDown( e );
		if ( e.Target != this || e.Repeat || e.Key is not (UiKey.Enter or UiKey.Space) || HasPseudoClass( PseudoClass.Disabled ) ) return;
		e.Handled = true;
		DeferredEvents.Raise( this, new MousePanelEvent( "onclick", this ) { Button = MouseButton.Left } );
	}
}
