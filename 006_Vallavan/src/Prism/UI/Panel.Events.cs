using System;

namespace Prism.UI;

public partial class Panel
{
	public void AddEventListener( string name, Action handler )
	{
		AddEventListener( name, _ => handler() );
	}

	public void RemoveEventListeners( string name )
	{
		_listeners?.RemoveAll( l => l.Name == name.ToLowerInvariant() );
	}

	public void CreateEvent( PanelEvent e )
	{
		for ( var p = this; p != null; p = p.Parent )
		{
			if ( !e.Propagate )
			{
				break;
			}
			e.This = p;
			p.OnEvent( e );
		}
	}

	protected virtual void OnMouseWheel( MousePanelEvent e )
	{
		if ( e.Handled )
		{
			return;
		}
		var root = FindRootPanel();
		// Shift reroutes the wheel onto the horizontal scrollbar - the wheel only speaks
		// vertical, and a horizontal strip of tabs or shelf contents is useless if it
		// can't be scrolled.
		var shift = root != null && (root.Modifiers & KeyModifiers.Shift) != 0;
		var horizontal = CanScrollX && (shift || !CanScrollY);
		if ( !horizontal && !CanScrollY )
		{
			return;
		}
		var smooth = ComputedStyle.GetEnumValue( StyleProperty.ScrollBehavior, (int)ScrollBehavior.Auto ) == (int)ScrollBehavior.Smooth;
		var before = ScrollTarget;
		var step = -e.WheelDelta * 60f * (root?.Scale ?? 1);
		var dx = horizontal ? step : 0;
		var dy = horizontal ? 0 : step;
		if ( smooth )
		{
			SmoothScrollBy( dx, dy );
		}
		else
		{
			ScrollBy( dx, dy );
		}
		// 'contain' keeps a wheel gesture from chaining into an ancestor when
		// this panel couldn't take it all - at a clamp it just stops at the end,
		// scrolling nothing rather than scrolling the outer view instead.
		var contained = ComputedStyle.GetEnumValue( horizontal ? StyleProperty.OverscrollBehaviorX : StyleProperty.OverscrollBehaviorY,
			(int)OverscrollBehavior.Auto ) != (int)OverscrollBehavior.Auto;
		if ( ScrollTarget != before || contained )
		{
			e.Handled = true;
			// The wheel belongs to the panel that took it; ancestors must not
			// scroll as well.
			e.StopPropagation();
		}
	}
}
