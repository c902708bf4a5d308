namespace Prism.UI;

/// <summary>
/// A check box - <c>&lt;checkbox checked="@on" /&gt;</c>: its state is the :checked pseudo class
/// (and the [checked] attribute). A click toggles it and raises onchange with the new state.
/// </summary>
public class Checkbox : Panel
{
	public bool Checked
	{
		get => HasPseudoClass( PseudoClass.Checked );
		set => SetProperty( "checked", value );
	}

	protected override void OnClick( MousePanelEvent e )
	{
		base.OnClick( e );
		if ( HasPseudoClass( PseudoClass.Disabled ) ) return;
		Checked = !Checked;
		DeferredEvents.Raise( this, new PanelEvent( "onchange", this ) { Value = Checked } );
	}
}
