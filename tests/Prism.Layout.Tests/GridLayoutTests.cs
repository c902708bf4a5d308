using Prism.UI;
using static Prism.Layout.Tests.FlexLayoutTests;

namespace Prism.Layout.Tests;

/// <summary>Grid layout through panels styled by a stylesheet.</summary>
public class GridLayoutTests
{
	[Fact]
	public void FixedFrAndAutoTracksWithASpanningItem()
	{
		var root = Root( """
			.box { display: grid; align-self: flex-start; width: 400px; grid-template-columns: 100px 1fr auto; column-gap: 10px; row-gap: 5px; font-size: 10px; }
			.a { height: 30px; }
			.span { grid-column: 1 / span 2; height: 20px; }
			""", out var box, "a", "b" );
		// The auto column is as wide as its text (5px a character); the fr column takes the rest.
		box.AddChild( new Label( "abc" ) );
		box.AddChild<Panel>( "span" );
		root.Update( 1920, 1080, 2 );
		Assert.Equal( R( 0, 0, 100, 30 ), box.Children[0].Box.Rect );
		Assert.Equal( R( 110, 0, 265, 30 ), box.Children[1].Box.Rect );
		Assert.Equal( R( 385, 0, 15, 30 ), box.Children[2].Box.Rect );
		Assert.Equal( R( 0, 35, 375, 20 ), box.Children[3].Box.Rect );
		Assert.Equal( 55, box.Box.Rect.Height );
	}
}
