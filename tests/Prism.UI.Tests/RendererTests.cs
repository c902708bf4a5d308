/*
 * A UiRenderer mounts a Counter component into a RootPanel, and the tests find the resulting
 * panels by class through Descendants. A click goes through the same steps the host uses: Update,
 * Paint, mouse move, press and release. After that, ProcessPendingWork must run before the label
 * shows the new count.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class RendererTests
{
	static IEnumerable<Panel> All( Panel p ) => p.Descendants;

	[Fact]
	public void RazorComponentRendersToPanelsAndRerendersOnClick()
	{
		var root = new RootPanel();
		var renderer = new UiRenderer();
		renderer.AddComponent<Counter>( root );

		// Single also checks that the component produced exactly one panel with each class.
		var counter = Assert.Single( All( root ), p => p.HasClass( "counter" ) );
		var label = Assert.IsAssignableFrom<Label>( Assert.Single( All( root ), p => p.HasClass( "count" ) ) );
		var button = Assert.IsType<PrismButton>( Assert.Single( All( root ), p => p.HasClass( "add" ) ) );
		Assert.Equal( "div", counter.ElementName );
		Assert.Equal( "Clicked 0 times", label.Text );
		Assert.Contains( All( button ), p => p is Label { Text: "Add" } );

		// A click as the host delivers it: laid out, painted, then pressed and released over the button.
		root.Update( 1920, 1080, 1 );
		root.Paint( new UiDrawList() );
		Assert.False( button.Box.Rect.IsEmpty );
		root.ProcessMouseMove( button.Box.Rect.Center );
		Assert.True( root.HoveredPanel?.IsAncestor( button ) );
		root.ProcessMouseButton( MouseButton.Left, true );
		root.ProcessMouseButton( MouseButton.Left, false );
		// The label's text is checked only after this call, which runs the rerender the click
		// started.
		renderer.ProcessPendingWork();
		Assert.Equal( "Clicked 1 times", label.Text );
		// The rerender changes the existing Label's text instead of making a new panel.
		Assert.Same( label, Assert.Single( All( root ), p => p.HasClass( "count" ) ) );
	}

	[Fact]
	public void RemovingARazorComponentTakesItsPanelsAway()
	{
		var root = new RootPanel();
		var renderer = new UiRenderer();
		var counter = renderer.AddComponent<Counter>( root );
		root.Update( 1920, 1080, 1 );
		Assert.Single( All( root ), p => p.HasClass( "counter" ) );

		// The assertion comes after the next Update, which is where the counter's panels are
		// checked to be gone.
		renderer.RemoveComponent( counter );
		root.Update( 1920, 1080, 2 );

		Assert.DoesNotContain( All( root ), p => p.HasClass( "counter" ) );
	}
}
