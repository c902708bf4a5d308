using System.Globalization;

namespace Prism.UI;

/// <summary>
/// A vertically scrolling list of <see cref="Count"/> rows of <see cref="ItemHeight"/> UI pixels
/// (<c>&lt;virtuallist count="..." itemheight="..."&gt;</c>) that holds only some of them: each
/// child carries its row in <see cref="Panel.VirtualIndex"/>. The list sizes and places the rows
/// it holds and spaces out the rest, and whenever the rows in view change it raises a
/// <see cref="RangePanelEvent"/> (First and Last inclusive, -1 when none) for its owner to build them.
/// </summary>
public class VirtualList : Panel
{
	private int _count;
	private float _itemHeight = 32;
	private int _first = -2, _last = -2;

	public int Count
	{
		get => _count;
		set => _count = Math.Max( 0, value );
	}

	public float ItemHeight
	{
		get => _itemHeight;
		set => _itemHeight = Math.Max( 1, value );
	}

	public override void SetProperty( string name, object value )
	{
		switch ( name.ToLowerInvariant() )
		{
			case "count":
				Count = Convert.ToInt32( value ?? 0, CultureInfo.InvariantCulture );
				break;
			case "itemheight":
				ItemHeight = Convert.ToSingle( value ?? 0, CultureInfo.InvariantCulture );
				break;
			default:
				base.SetProperty( name, value );
				break;
		}
	}

	public override void Tick()
	{
		base.Tick();
		// Styles take UI pixels, which the root scales; the view is measured in scaled ones.
		var row = _itemHeight;
		var scaledRow = _itemHeight * (FindRootPanel()?.Scale ?? 1f);

		// The rows held sit in flow, one row high each; the margins before the first and after
		// the last stand for the rows not held, so the scroll range covers the whole list.
		Panel firstHeld = null, lastHeld = null;
		foreach ( var c in Children )
		{
			if ( c.IsAuxiliary || c.VirtualIndex < 0 ) continue;
			SetPixels( c, "height", row );
			SetPixels( c, "flex-shrink", 0, "" );
			SetPixels( c, "margin-top", 0 );
			SetPixels( c, "margin-bottom", 0 );
			firstHeld ??= c;
			lastHeld = c;
		}
		if ( firstHeld != null )
		{
			SetPixels( firstHeld, "margin-top", firstHeld.VirtualIndex * row );
			SetPixels( lastHeld, "margin-bottom", Math.Max( 0, _count - 1 - lastHeld.VirtualIndex ) * row );
		}

		// The rows in view from the last layout.
		int first = -1, last = -1;
		if ( _count > 0 && Box.RectPadding.Height > 0 )
		{
			first = Math.Clamp( (int)(ScrollOffset.Y / scaledRow), 0, _count - 1 );
			last = Math.Clamp( (int)MathF.Ceiling( (ScrollOffset.Y + Box.RectPadding.Height) / scaledRow ) - 1, first, _count - 1 );
		}
		if ( first == _first && last == _last ) return;
		_first = first;
		_last = last;
		CreateEvent( new RangePanelEvent( this, first, last ) );
	}

	private static void SetPixels( Panel p, string property, float value, string unit = "px" )
	{
		var text = value.ToString( "0.###", CultureInfo.InvariantCulture ) + unit;
		// Set leaves an equal value alone, so an unchanged row restyles nothing.
		p.Style.Set( property, text );
	}
}
