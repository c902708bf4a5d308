using System.Numerics;
using Prism.UI;

namespace Prism.UI.Tests;

public class PaintTests
{
	[Fact]
	public void UpdateLaysOutAndPaintEmitsTheQuadsTheRulesImply()
	{
		var root = new RootPanel { TextEngine = new FixedWidthTextEngine() };
		root.AddStyleSheetFromText( """
			.row { flex-direction: row; align-items: flex-start; width: 400px; height: 100px;
			       padding: 10px; border: 2px solid blue; background-color: red; }
			.a { width: 100px; height: 50px; margin-left: 5px; background-color: #00ff00; border-radius: 4px; }
			label { font-size: 10px; color: white; }
			""" );
		var row = root.AddChild<Panel>( "row" );
		var a = row.AddChild<Panel>( "a" );
		var text = new Label( "abc" );
		row.AddChild( text );

		// At 1080 pixels high the scale is 1, so px are pixels.
		root.Update( 1920, 1080, 1 );
		Assert.Equal( new UiRect( 0, 0, 400, 100 ), row.Box.Rect );
		Assert.Equal( new UiRect( 2, 2, 396, 96 ), row.Box.RectPadding );
		Assert.Equal( new UiRect( 17, 12, 100, 50 ), a.Box.Rect );
		// Three glyphs of half the font size, one line of 1.2 em.
		Assert.Equal( new UiRect( 117, 12, 15, 12 ), text.Box.Rect );

		var dl = new UiDrawList();
		root.Paint( dl );
		var quads = dl.Quads.ToArray();
		var rowQuad = Assert.Single( quads, q => q.Mode == UiQuadMode.Box && q.Rect == row.Box.Rect );
		Assert.Equal( UiColor.FromRgb( 0xFF0000 ), rowQuad.Color );
		Assert.Equal( new Vector4( 2 ), rowQuad.Border );
		Assert.Equal( UiColor.FromRgb( 0x0000FF ), rowQuad.BorderLeftColor );
		var aQuad = Assert.Single( quads, q => q.Mode == UiQuadMode.Box && q.Rect == a.Box.Rect );
		Assert.Equal( new Vector4( 4 ), aQuad.Radii );
		var glyphs = quads.Where( q => q.Mode == UiQuadMode.Glyph ).ToArray();
		Assert.Equal( [117f, 122f, 127f], glyphs.Select( g => g.Rect.X ) );
		Assert.Equal( ['a', 'b', 'c'], glyphs.Select( g => (char)g.Glyph.GlyphIndex ) );
		// Paint order is tree order: the row under its children.
		Assert.True( Array.IndexOf( quads, rowQuad ) < Array.IndexOf( quads, aQuad ) );

		// A restyle that only repaints keeps the boxes and changes the quad.
		a.Style.Set( "background-color", "white" );
		root.Update( 1920, 1080, 2 );
		root.Paint( dl );
		Assert.Contains( dl.Quads.ToArray(), q => q.Rect == a.Box.Rect && q.Color == UiColor.White );
	}
}
