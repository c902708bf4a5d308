/*
 * These tests style a .list with three .item children, run Update, and read computed values. Each
 * rule in the sheet targets one selector feature, so every assertion traces back to a single rule.
 * After a change, Update must run again before the values move.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class SelectorTests
{
	/// <summary>
	/// An unset opacity reads as 1.
	/// </summary>
	static float Opacity( Panel p ) => p.ComputedStyle.GetNumber( StyleProperty.Opacity, 1 );

	[Fact]
	public void CombinatorsAndFunctionalPseudoClassesMatchTheirPanels()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( """
			.item + .item { opacity: 0.9; }
			.first ~ .item:not(.skip) { z-index: 2; }
			.item:nth-child(2n+1) { flex-grow: 3; }
			.list:has(> .skip) { opacity: 0.5; }
			:where(.list) .item { flex-shrink: 7; }
			.item { flex-shrink: 2; }
			:is(.list, .none) > .item.first { flex-shrink: 9; }
			.item.first::before { content: "*"; }
			""" );
		var list = root.AddChild<Panel>( "list" );
		var a = list.AddChild<Panel>( "item first" );
		var b = list.AddChild<Panel>( "item skip" );
		var c = list.AddChild<Panel>( "item" );
		// a is first, b carries .skip, c is plain. That makes b and c match .item + .item, and c
		// alone match .first ~ .item:not(.skip).
		root.Update( 1920, 1080, 1 );

		Assert.Equal( 1f, Opacity( a ) );
		Assert.Equal( 0.9f, Opacity( b ) );
		Assert.Equal( 0.5f, Opacity( list ) );
		// The tree positions are 1, 2, 3, so 2n+1 picks a and c for flex-grow 3.
		Assert.Equal( [0f, 0f, 2f], new[] { a, b, c }.Select( p => p.ComputedStyle.GetNumber( StyleProperty.ZIndex, 0 ) ) );
		// Positions count content children only, so ::before doesn't shift them.
		Assert.Equal( [3f, 0f, 3f], new[] { a, b, c }.Select( p => p.ComputedStyle.GetNumber( StyleProperty.FlexGrow, 0 ) ) );
		// :where() adds no specificity, so the later plain rule wins; :is() adds its argument's.
		Assert.Equal( 2f, c.ComputedStyle.GetNumber( StyleProperty.FlexShrink, 0 ) );
		// The :is(.list, .none) rule counts one class from .list plus .item.first, three classes
		// in all. That beats .item, so a gets 9.
		Assert.Equal( 9f, a.ComputedStyle.GetNumber( StyleProperty.FlexShrink, 0 ) );
		// Only a has .first, so only a gets the ::before panel, and it takes child index 0.
		var before = Assert.IsType<PseudoElement>( a.Children[0] );
		Assert.Equal( "*", before.Text );
		Assert.Empty( b.Children );

		// Removing the matched child re-evaluates :has() and the sibling rules.
		b.Delete( true );
		root.Update( 1920, 1080, 2 );
		Assert.Equal( 1f, Opacity( list ) );
		// c's previous sibling is now a, which is still an .item, so .item + .item keeps 0.9. The
		// list has lost its .skip child, so :has() no longer sets its opacity.
		Assert.Equal( 0.9f, Opacity( c ) );
	}

	[Fact]
	public void SortingChildrenKeepsBeforeFirstAndMovesTheFirstChildFlag()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( ".list::before { content: \"*\"; }" );
		var list = root.AddChild<Panel>( "list" );
		var a = list.AddChild<Panel>( "a" );
		var b = list.AddChild<Panel>( "b" );
		var c = list.AddChild<Panel>( "c" );
		root.Update( 1920, 1080, 1 );
		Assert.IsType<PseudoElement>( list.Children[0] );

		// The comparer sorts by class name in descending ordinal order, giving c, b, a.
		list.SortChildren( ( x, y ) => string.CompareOrdinal( y.Classes, x.Classes ) );

		Assert.IsType<PseudoElement>( list.Children[0] );
		Assert.Equal( [c, b, a], list.Children.Skip( 1 ) );
		// FirstChild follows the first content child, c, even though the ::before panel sits
		// before it.
		Assert.True( c.PseudoClass.HasFlag( PseudoClass.FirstChild ) );
		Assert.False( a.PseudoClass.HasFlag( PseudoClass.FirstChild ) );
	}
}
