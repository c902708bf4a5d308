/*
 * Root builds a ".box.outer" panel a under the root, with two .box children b and c, and gives c
 * the id "last". The tests read computed values after Update. The rest of the file parses sheets
 * directly with StyleSheet.Parse and checks the resulting nodes and warnings.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class StyleSheetTests
{
	static RootPanel Root( string css, out Panel a, out Panel b, out Panel c )
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( css );
		a = root.AddChild<Panel>( "box outer" );
		b = a.AddChild<Panel>( "box" );
		c = a.AddChild<Panel>( "box" );
		c.Id = "last";
		root.Update( 1920, 1080, 1 );
		return root;
	}

	static UiColor Bg( Panel p ) => p.ComputedStyle.GetColor( StyleProperty.BackgroundColor, UiColor.Transparent );

	[Fact]
	public void CascadeOrdersBySpecificityThenSourceOrder()
	{
		Root( """
			#last { background-color: blue; }
			.box { background-color: red; }
			.outer > .box { background-color: green; }
			.box { opacity: 0.5; }
			.box { opacity: 0.25; }
			""", out var a, out var b, out var c );
		// a's parent is the root, not .outer, so the child rule misses a and only .box applies.
		Assert.Equal( UiColor.FromRgb( 0xFF0000 ), Bg( a ) );
		// .outer > .box has two classes and outranks .box, which has one.
		Assert.Equal( UiColor.FromRgb( 0x008000 ), Bg( b ) );
		// The id rule outranks both class rules even though it comes first in the source.
		Assert.Equal( UiColor.FromRgb( 0x0000FF ), Bg( c ) );
		// Both opacity rules have the same specificity, so the later 0.25 wins.
		Assert.Equal( 0.25f, b.ComputedStyle.GetNumber( StyleProperty.Opacity, 1 ) );
	}

	[Fact]
	public void HoverRestylesWhenTheFlagChanges()
	{
		var root = Root( ".box:hover { background-color: white; } .outer:hover .box { opacity: 0.5; }", out var a, out var b, out _ );
		Assert.Equal( UiColor.Transparent, Bg( b ) );
		a.SetPseudoClass( PseudoClass.Hover, true );
		// The flag change only shows up in computed styles after another Update.
		root.Update( 1920, 1080, 2 );
		Assert.Equal( UiColor.White, Bg( a ) );
		// b isn't hovered itself, so .box:hover misses it. Its hovered .outer ancestor does match
		// the descendant rule, though, giving the 0.5 opacity.
		Assert.Equal( UiColor.Transparent, Bg( b ) );
		Assert.Equal( 0.5f, b.ComputedStyle.GetNumber( StyleProperty.Opacity, 1 ) );
	}

	[Fact]
	public void MediaQueryFollowsTheRootSize()
	{
		var root = Root( ".box { width: 10px; } @media (max-width: 800px) { .box { width: 20px; } }", out var a, out _, out _ );
		Assert.Equal( 10f, a.ComputedStyle.GetLength( StyleProperty.Width, Length.Zero ).Value );
		// Width 600 meets max-width 800, so the media rule's 20px applies. The height stays 1080.
		root.Update( 600, 1080, 2 );
		// px scale with the root (height / 1080), here 1.
		Assert.Equal( 20f, a.ComputedStyle.GetLength( StyleProperty.Width, Length.Zero ).Value );
	}

	[Fact]
	public void VarAndCalcResolveAgainstTheCascade()
	{
		Root( """
			.outer { --gap: 6px; --tint: #00ff00; }
			.box { margin-left: calc(var(--gap) * 2 + 1px); background-color: var(--tint); }
			#last { --gap: 1px; }
			""", out var a, out var b, out var c );
		// b takes --gap 6px from .outer, so 6 × 2 + 1 = 13.
		Assert.Equal( 13f, b.ComputedStyle.GetLength( StyleProperty.MarginLeft, Length.Zero ).GetPixels( 0 ) );
		// c's own --gap of 1px wins, so 1 × 2 + 1 = 3.
		Assert.Equal( 3f, c.ComputedStyle.GetLength( StyleProperty.MarginLeft, Length.Zero ).GetPixels( 0 ) );
		Assert.Equal( UiColor.FromRgb( 0x00FF00 ), Bg( b ) );
	}

	[Fact]
	public void MalformedSheetIsReportedNotThrown()
	{
		var sheet = StyleSheet.Parse( """
			.a { color: red; }
			.c :: { opacity: 1; }
			.d { nosuch-property: 1; opacity: nope; }
			@unknown foo { .x { opacity: 1; } }
			.e { opacity: 0.75; }
			.b { width: 10px
			""", "bad.scss" );
		Assert.NotEmpty( sheet.Warnings );
		Assert.Contains( sheet.Warnings, w => w.Contains( "nosuch-property" ) );
		Assert.Contains( sheet.Warnings, w => w.Contains( "Invalid value for opacity" ) );
		// The rules around the bad ones survive; the unterminated last one is dropped.
		Assert.Equal( [".a", ".e"], sheet.Nodes.Select( n => n.Selectors[0].AsString ) );
		Assert.Equal( 0.75f, sheet.Nodes[1].Styles.GetNumber( StyleProperty.Opacity ) );
		// With recover set to false, an empty value throws FormatException instead of being
		// reported as a warning.
		Assert.Throws<FormatException>( () => StyleSheet.Parse( ".x { width: }", "strict.scss", null, recover: false ) );
	}

	[Fact]
	public void MixinParameterLeavesLongerVariableNamesAlone()
	{
		var sheet = StyleSheet.Parse( """
			$tint-dark: #000080;
			@mixin paint($tint) { background-color: $tint; border-left-color: $tint-dark; }
			.a { @include paint(#ff0000); }
			""" );
		// $tint is replaced inside the mixin, but $tint-dark stays whole and resolves to the
		// global #000080.
		Assert.Empty( sheet.Warnings );
		Assert.Equal( UiColor.FromRgb( 0xFF0000 ), sheet.Nodes[0].Styles.GetColor( StyleProperty.BackgroundColor, UiColor.Transparent ) );
		Assert.Equal( UiColor.FromRgb( 0x000080 ), sheet.Nodes[0].Styles.GetColor( StyleProperty.BorderLeftColor, UiColor.Transparent ) );
	}
}
