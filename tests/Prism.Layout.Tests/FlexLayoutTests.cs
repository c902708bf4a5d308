/*
 * Each test gives Root a stylesheet and the class names of the children, reads each child's
 * Box.Rect after one layout pass, and compares it with positions worked out by hand from the flex
 * rules. Root builds the tree in a fixed order: sheet, then .box, then its children, then Update.
 * Only after Update are the rects filled in. Root and R are internal static so that
 * GridLayoutTests can reuse them through a using static.
 */
using Prism.UI;

namespace Prism.Layout.Tests;

/// <summary>Flex layout through panels styled by a stylesheet, as Prism.UI lays them out.</summary>
public class FlexLayoutTests
{
	/// <summary>A root of 1920 × 1080 (so 1px is one pixel) holding a .box with the given children.</summary>
	internal static RootPanel Root( string css, out Panel box, params string[] children )
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( css );
		// Each child string is used as the class list of a new Panel, so the stylesheet's class
		// selectors pick the children out by the names passed in.
		box = root.AddChild<Panel>( "box" );
		foreach ( var c in children )
			box.AddChild<Panel>( c );
		// A 1080-pixel height gives a scale of 1, so px values come out as plain pixels. Tests
		// that add or restyle panels afterwards call Update again with a larger third argument.
		root.Update( 1920, 1080, 1 );
		return root;
	}

	/// <summary>
	/// Shorthand for an expected rect: x, y, width, height.
	/// </summary>
	internal static UiRect R( float x, float y, float w, float h ) => new( x, y, w, h );

	[Fact]
	public void RowAndColumnGrowAndShrink()
	{
		// Free space is 600 − 100 − 100 = 400, split 1:3 into 100 and 300, giving widths of 200
		// and 400. Heights stretch to the row's 100px.
		Root( """
			.box { width: 600px; height: 100px; }
			.a { width: 100px; flex-grow: 1; }
			.b { width: 100px; flex-grow: 3; }
			""", out var row, "a", "b" );
		Assert.Equal( R( 0, 0, 200, 100 ), row.Children[0].Box.Rect );
		Assert.Equal( R( 200, 0, 400, 100 ), row.Children[1].Box.Rect );

		// Shrinking is weighted by flex-shrink times the base size: 310 px over, 1:3.
		Root( """
			.box { flex-direction: column; width: 50px; height: 300px; padding-top: 10px; }
			.a { height: 300px; flex-shrink: 1; }
			.b { height: 300px; flex-shrink: 3; }
			""", out var column, "a", "b" );
		// The 300px height counts the padding, so there are 290px for 600px of children. The
		// weights are 1×300 and 3×300, which take off 77.5 and 232.5. The column starts below the
		// 10px padding.
		Assert.Equal( R( 0, 10, 50, 222.5f ), column.Children[0].Box.Rect );
		Assert.Equal( R( 0, 232.5f, 50, 67.5f ), column.Children[1].Box.Rect );
	}

	[Fact]
	public void WrapBreaksLinesAndKeepsTheGaps()
	{
		// Three items take 100+10+100+10+100 = 320 ≤ 330, and a fourth would need 430, so items 3
		// and 4 start the second line. That line sits at 40 + 20 = 60.
		Root( """
			.box { width: 330px; height: 300px; flex-wrap: wrap; gap: 20px 10px; align-content: flex-start; }
			.i { width: 100px; height: 40px; }
			""", out var box, "i", "i", "i", "i", "i" );
		Assert.Equal( R( 220, 0, 100, 40 ), box.Children[2].Box.Rect );
		Assert.Equal( R( 0, 60, 100, 40 ), box.Children[3].Box.Rect );
		Assert.Equal( R( 110, 60, 100, 40 ), box.Children[4].Box.Rect );
	}

	[Fact]
	public void JustifyAndAlignCenter()
	{
		// The free width 200 − 80 = 120 is halved to put a at x 60, and b follows at 110. Item a
		// centres to (100 − 20) / 2 = 40, while b's flex-end puts it at 100 − 10 = 90.
		Root( """
			.box { width: 200px; height: 100px; justify-content: center; align-items: center; }
			.a { width: 50px; height: 20px; }
			.b { width: 30px; height: 10px; align-self: flex-end; }
			""", out var box, "a", "b" );
		Assert.Equal( R( 60, 40, 50, 20 ), box.Children[0].Box.Rect );
		Assert.Equal( R( 110, 90, 30, 10 ), box.Children[1].Box.Rect );
	}

	[Fact]
	public void PercentagesResolveAgainstTheContainerWithinMinAndMax()
	{
		// a is 50% of 400 = 200, capped to 80, and 10% of 200 gives a height of 20. b is 10% = 40,
		// raised to 60. c is 25% = 100. The x positions add up to 0, 80, 140.
		Root( """
			.box { width: 400px; height: 200px; align-items: flex-start; }
			.a { width: 50%; height: 10%; max-width: 80px; }
			.b { width: 10%; height: 10px; min-width: 60px; }
			.c { width: 25%; height: 10px; }
			""", out var box, "a", "b", "c" );
		Assert.Equal( R( 0, 0, 80, 20 ), box.Children[0].Box.Rect );
		Assert.Equal( R( 80, 0, 60, 10 ), box.Children[1].Box.Rect );
		Assert.Equal( R( 140, 0, 100, 10 ), box.Children[2].Box.Rect );
	}

	[Fact]
	public void AbsoluteChildIsPlacedByItsInsetsOutOfTheFlow()
	{
		// abs is placed at 200 − 10 − 30 = 160 and 100 − 5 − 20 = 75. It is the first child but
		// out of flow, so f starts at border 2 + padding 8 = 10.
		Root( """
			.box { width: 200px; height: 100px; border-left-width: 2px; padding-left: 8px; }
			.f { width: 40px; height: 20px; }
			.abs { position: absolute; right: 10px; bottom: 5px; width: 30px; height: 20px; }
			.fill { position: absolute; left: 0; right: 0; top: 10px; height: 5px; }
			""", out var box, "abs", "f", "fill" );
		Assert.Equal( R( 160, 75, 30, 20 ), box.Children[0].Box.Rect );
		Assert.Equal( R( 10, 0, 40, 20 ), box.Children[1].Box.Rect );
		// Insets are from the padding box, inside the border.
		Assert.Equal( R( 2, 10, 198, 5 ), box.Children[2].Box.Rect );
	}

	[Fact]
	public void TextIsMeasuredAtTheWidthItGetsAndRemeasuredWhenItChanges()
	{
		// With 5px a character, "aaaa bbbb" is 45px and fits in 50, but adding "cccc" would make
		// 70, so the text breaks into two 12px lines. The box has no height and aligns flex-start,
		// so it ends at 24 + 5 = 29.
		var root = Root( """
			.box { flex-direction: column; align-items: flex-start; align-self: flex-start; width: 50px; font-size: 10px; }
			.after { width: 10px; height: 5px; }
			""", out var box );
		// FixedWidthTextEngine: 5px a character and 12px a line at font-size 10px.
		var label = new Label( "aaaa bbbb cccc" );
		box.AddChild( label );
		var after = box.AddChild<Panel>( "after" );
		// The label and .after were added after Root's Update, so this pass is the one that lays
		// them out.
		root.Update( 1920, 1080, 2 );
		Assert.Equal( R( 0, 0, 45, 24 ), label.Box.Rect );
		Assert.Equal( R( 0, 24, 10, 5 ), after.Box.Rect );
		Assert.Equal( 29, box.Box.Rect.Height );

		label.Text = "aaaa bbbb cccc dddd eeee";
		// The longer text breaks into "aaaa bbbb" / "cccc dddd" / "eeee", which is three lines or
		// 36px, and .after moves down to 36.
		root.Update( 1920, 1080, 3 );
		Assert.Equal( R( 0, 0, 45, 36 ), label.Box.Rect );
		Assert.Equal( R( 0, 36, 10, 5 ), after.Box.Rect );
	}

	[Fact]
	public void HiddenChildrenAutoMarginsAndRelativeOffsets()
	{
		// The display:none child takes no space. The auto left margin of push soaks up 300 − 40 −
		// 20 = 240, putting it at x 280, and the relative offset then moves it to (277, 5).
		var root = Root( """
			.box { width: 300px; height: 50px; }
			.a { width: 40px; }
			.gone { display: none; width: 100px; }
			.push { width: 20px; margin-left: auto; position: relative; top: 5px; left: -3px; }
			.wide { width: 80px; }
			.gone.shown { display: flex; }
			""", out var box, "a", "gone", "push" );
		Assert.Equal( R( 0, 0, 40, 50 ), box.Children[0].Box.Rect );
		Assert.Equal( 0, box.Children[1].Box.Rect.Width );
		Assert.Equal( R( 277, 5, 20, 50 ), box.Children[2].Box.Rect );

		// A restyle lays the box out again: the shown child pushes the others.
		box.Children[1].AddClass( "shown" );
		box.Children[0].AddClass( "wide" );
		// .wide follows .a with the same specificity, so a becomes 80 wide. The shown child, at
		// width 100, starts right after it.
		root.Update( 1920, 1080, 2 );
		Assert.Equal( R( 80, 0, 100, 50 ), box.Children[1].Box.Rect );
	}
}
