/*
 * These tests check how lengths, math functions, transitions, animations and their shorthands turn
 * into computed values and box sizes. Most build panels, run Update, and read Box.Rect or
 * ComputedStyle. For the animated values, the third argument of Update is the time in seconds.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class StyleValueTests
{
	[Fact]
	public void MathFunctionsResolveAgainstTheBoxTheyArePercentagesOf()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( """
			.wide { width: 400px; } .narrow { width: 100px; }
			.c { height: 10px; width: clamp(20px, 50%, 100px); margin-left: max(2px, 1em); margin-top: min(30px, 10%); }
			.bad { width: clamp(1px, 2px); }
			""" );
		var wide = root.AddChild<Panel>( "wide" ).AddChild<Panel>( "c" );
		var narrow = root.AddChild<Panel>( "narrow" ).AddChild<Panel>( "c" );
		var tiny = root.AddChild<Panel>( "narrow" ).AddChild<Panel>( "c" );
		// The inline style sets this panel's width, replacing the class rule's clamp.
		tiny.Style.Set( "width", "clamp(20px, 5%, 100px)" );
		var bad = root.AddChild<Panel>( "bad" );
		root.Update( 1920, 1080, 1 );

		// 50% of 400 is 200, clamped down to 100.
		Assert.Equal( 100f, wide.Box.Rect.Width );
		// 50% of 100 is 50, which lies inside 20..100.
		Assert.Equal( 50f, narrow.Box.Rect.Width );
		// 5% of 100 is 5, which is raised to 20.
		Assert.Equal( 20f, tiny.Box.Rect.Width );
		// 1em comes out to 16 here, larger than 2px.
		Assert.Equal( 16f, wide.Box.Margin.Left );
		// For margin-top, 10% is taken from the 400px parent width, giving 40, and min picks 30.
		// In the narrow parent, 10% is 10.
		Assert.Equal( 30f, wide.Box.Margin.Top );
		Assert.Equal( 10f, narrow.Box.Margin.Top );
		// clamp() needs three arguments: the declaration is rejected.
		Assert.False( bad.ComputedStyle.IsSet( StyleProperty.Width ) );
	}

	[Fact]
	public void TransitionRunsOverItsDurationInSecondsOrMilliseconds()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( ".t { opacity: 1; transition: opacity 1s linear; } .t.off { opacity: 0; } .u { opacity: 1; transition: opacity 200ms linear 100ms; } .u.off { opacity: 0; }" );
		var t = root.AddChild<Panel>( "t" );
		var u = root.AddChild<Panel>( "u" );
		// The first Update sets the starting opacity of 1. The second, at the same time 10 after
		// the class change, starts both transitions at t = 10.
		root.Update( 1920, 1080, 10 );
		t.AddClass( "off" );
		u.AddClass( "off" );
		root.Update( 1920, 1080, 10 );
		root.Update( 1920, 1080, 10.2 );
		// At 0.2s into a 1s linear transition, the opacity is 1 − 0.2 = 0.8.
		Assert.Equal( 0.8f, t.ComputedStyle.GetNumber( StyleProperty.Opacity, -1 ), 3 );
		// u waits 100ms, so 0.1s of its 0.2s has passed, and the value is halfway at 0.5.
		Assert.Equal( 0.5f, u.ComputedStyle.GetNumber( StyleProperty.Opacity, -1 ), 3 );
		Assert.True( t.IsAnimatingStyle );
		root.Update( 1920, 1080, 11.5 );
		// At 1.5s the transition is over, so the value is the target 0 and the panel is no longer
		// animating.
		Assert.Equal( 0f, t.ComputedStyle.GetNumber( StyleProperty.Opacity, -1 ) );
		Assert.False( t.IsAnimatingStyle );
	}

	[Fact]
	public void AnimationShorthandKeepsItsNameBesideTheNormalDirection()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( "@keyframes fade { from { opacity: 0; } to { opacity: 1; } } .a { animation: fade 1s linear normal; }" );
		var a = root.AddChild<Panel>( "a" );
		root.Update( 1920, 1080, 10 );
		// The animation starts at 10, so at 10.5 a 1s linear fade is half done.
		root.Update( 1920, 1080, 10.5 );
		// "normal" is read as the direction, and "fade" stays the name.
		Assert.Equal( "fade", a.ComputedStyle.GetObject<StyleList>( StyleProperty.AnimationName )!.String( 0, "" ) );
		Assert.Equal( 0.5f, a.ComputedStyle.GetNumber( StyleProperty.Opacity, -1 ), 3 );
	}

	[Fact]
	public void TimingFunctionLonghandKeepsCommasInsideItsFunction()
	{
		var sheet = StyleSheet.Parse( ".t { transition: opacity 1s; transition-timing-function: cubic-bezier(0.1, 0.7, 1, 0.1); }" );
		var list = sheet.Nodes[0].Styles.GetObject<TransitionList>( StyleProperty.Transition )!;
		// The commas inside cubic-bezier aren't treated as list separators. 1s is stored as 1000
		// (ms) with a delay of 0.
		Assert.Equal( [new TransitionDesc( "opacity", 1000, 0, "cubic-bezier(0.1, 0.7, 1, 0.1)" )], list.Items );
	}

	[Fact]
	public void PointsAreFourThirdsOfAPixelInPlainAndCalcLengths()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( ".p { height: 10px; width: 12pt; } .c { height: 10px; width: calc(12pt + 1px); }" );
		var plain = root.AddChild<Panel>( "p" );
		var calc = root.AddChild<Panel>( "c" );
		root.Update( 1920, 1080, 1 );

		// 12pt × 4/3 = 16px.
		Assert.Equal( 16f, plain.Box.Rect.Width, 3 );
		// The calc adds 1px to the 16px.
		Assert.Equal( 17f, calc.Box.Rect.Width, 3 );
	}

	[Fact]
	public void LerpToACalcExpressionEndsOnTheExpression()
	{
		var from = Length.Parse( "8vw" )!.Value;
		var to = Length.Parse( "calc(50% + 2px)" )!.Value;

		// At t = 1 the result is the target calc expression itself, the same object, rather than a
		// mix of vw and %.
		var end = Length.Lerp( from, to, 1f );

		Assert.Equal( LengthUnit.Calc, end.Unit );
		Assert.Same( to.Expression, end.Expression );
	}
}
