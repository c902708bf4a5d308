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

		var counter = Assert.Single( All( root ), p => p.HasClass( "counter" ) );
		var label = Assert.IsAssignableFrom<Label>( Assert.Single( All( root ), p => p.HasClass( "count" ) ) );
		var button = Assert.IsType<PrismButton>( Assert.Single( All( root ), p => p.HasClass( "add" ) ) );
		Assert.Equal( "div", counter.ElementName );
		Assert.Equal( "Clicked 0 times", label.Text );
		Assert.Contains( All( button ), p => p is Label { Text: "Add" } );

		button.CreateEvent( new MousePanelEvent( "onclick", button ) { Button = MouseButton.Left } );
		renderer.ProcessPendingWork();
		Assert.Equal( "Clicked 1 times", label.Text );
		Assert.Same( label, Assert.Single( All( root ), p => p.HasClass( "count" ) ) );
	}
}
