/*
 * These tests cover VirtualList, ScrollPanel, Slider, Checkbox, Movie and the UiDispatcher with
 * DeferredEvents. Each builds a small tree under a RootPanel, drives it through Update, Paint,
 * input or SetProperty, and checks the widget's state. Player and Players are test textures that
 * only record the play state, so Movie can be run without real video.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class WidgetTests
{
	[Fact]
	public void VirtualListReportsTheRowsInViewAndSpacesOutTheRest()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( "virtuallist { height: 100px; width: 200px; }" );
		var host = root.AddChild<Panel>();
		var list = new VirtualList();
		host.AddChild( list );
		list.SetProperty( "count", 50 );
		list.SetProperty( "itemheight", "20" );
		var ranges = new List<(int, int)>();
		// The range event is listened for on the host, the list's parent.
		host.AddEventListener( "onrange", e => ranges.Add( (((RangePanelEvent)e).First, ((RangePanelEvent)e).Last) ) );

		root.Update( 1920, 1080, 1 );
		root.Update( 1920, 1080, 2 );
		// A 100px view of 20px rows shows rows 0 through 4.
		Assert.Equal( (0, 4), ranges[^1] );

		// The owner builds rows 10..12 only; they land at their index and the list scrolls over all 50.
		for ( var i = 10; i <= 12; i++ ) list.AddChild( new Panel { VirtualIndex = i } );
		root.Update( 1920, 1080, 3 );
		root.Update( 1920, 1080, 4 );
		// Row 10 sits 10 × 20 = 200 below the list's top.
		Assert.Equal( list.Box.Rect.Top + 200, list.Children[0].Box.Rect.Top );
		Assert.Equal( 20f, list.Children[0].Box.Rect.Height );
		// 50 rows of 20px give 1000 in all.
		Assert.Equal( 1000f, list.ScrollSize.Y );
		list.ScrollTo( new System.Numerics.Vector2( 0, 210 ) );
		root.Update( 1920, 1080, 5 );
		// The first row is 210 / 20, which is 10. The last is (210 + 100) / 20 = 15.5, so row 15.
		Assert.Equal( (10, 15), ranges[^1] );
	}

	[Fact]
	public void ScrollPanelVirtualListAndSliderTakeTheWheelAndThePointer()
	{
		var root = new RootPanel();
		root.AddStyleSheetFromText( "scrollpanel, virtuallist, slider { width: 200px; height: 100px; } .tall { height: 500px; flex-shrink: 0; }" );
		var scroll = root.AddChild<ScrollPanel>();
		scroll.AddChild<Panel>( "tall" );
		var list = new VirtualList();
		root.AddChild( list );
		list.SetProperty( "count", 50 );
		list.SetProperty( "itemheight", "20" );
		list.AddChild( new Panel { VirtualIndex = 0 } );
		var slider = new Slider();
		root.AddChild( slider );
		root.Update( 1920, 1080, 1 );
		root.Update( 1920, 1080, 2 );
		root.Paint( new UiDrawList() );

		// The root paints with hit-testing off: each of these takes the pointer itself.
		foreach ( var panel in new Panel[] { scroll, list } )
		{
			// The offset is the centre of each 200×100 panel.
			root.ProcessMouseMove( panel.Box.Rect.Position + new System.Numerics.Vector2( 100, 50 ) );
			root.ProcessMouseWheel( -1 );
			// One wheel step of −1 scrolls 60 down here.
			Assert.Equal( 60f, panel.ScrollOffset.Y );
		}
		root.ProcessMouseMove( slider.Box.Rect.Position + new System.Numerics.Vector2( 150, 50 ) );
		root.ProcessMouseButton( MouseButton.Left, true );
		// x 150 on a 200-wide slider is 0.75.
		Assert.Equal( 0.75f, slider.Value );
	}

	[Fact]
	public void CheckboxTogglesOnClickAndRaisesChange()
	{
		var root = new RootPanel();
		var box = new Checkbox();
		root.AddChild( box );
		object? changed = null;
		box.AddEventListener( "onchange", e => changed = e.Value );
		box.SetProperty( "checked", true );
		Assert.True( box.Checked );
		// A checked box shows the attribute with an empty value. Once unchecked, GetAttribute
		// returns null.
		Assert.Equal( "", box.GetAttribute( "checked" ) );
		// The click is raised straight on the box, without any layout or mouse position.
		box.CreateEvent( new MousePanelEvent( "onclick", box ) );
		Assert.False( box.Checked );
		Assert.Equal( false, changed );
		Assert.Null( box.GetAttribute( "checked" ) );
	}

	[Fact]
	public void WorkFromOtherThreadsAndBracketedEventsWaitForProcessPending()
	{
		var dispatcher = new UiDispatcher();
		var ran = 0;
		Task<int> posted = null!;
		var other = new Thread( () => posted = dispatcher.InvokeAsync( () => ++ran ) );
		other.Start();
		other.Join();
		// Work posted from another thread waits in the queue until ProcessPending runs.
		Assert.Equal( 0, ran );
		Assert.False( posted.IsCompleted );

		var panel = new Panel();
		var clicks = 0;
		panel.AddEventListener( "onclick", () => clicks++ );
		DeferredEvents.Begin();
		DeferredEvents.Raise( panel, new PanelEvent( "onclick", panel ) );
		DeferredEvents.End();
		// An event raised inside Begin/End is held back too.
		Assert.Equal( 0, clicks );
		// Outside a bracket an event goes at once.
		DeferredEvents.Raise( panel, new PanelEvent( "onclick", panel ) );
		Assert.Equal( 1, clicks );

		dispatcher.ProcessPending();
		Assert.Equal( 1, ran );
		Assert.Equal( 1, posted.Result );
		// ProcessPending runs the posted work, finishing the task with ++ran = 1, and also
		// delivers the held click.
		Assert.Equal( 2, clicks );
		// On the UI thread work runs inline.
		dispatcher.InvokeAsync( () => ran++ );
		Assert.Equal( 2, ran );
	}

	/// <summary>
	/// A 1×1 texture that implements IUiMoviePlayer and keeps only State. Every other member is a
	/// stub.
	/// </summary>
	sealed class Player : UiTexture, IUiMoviePlayer
	{
		public override int Width => 1;
		public override int Height => 1;
		public MovieState State { get; private set; }
		public void Play() => State = MovieState.Playing;
		public void Pause() => State = MovieState.Paused;
		public void Stop() => State = MovieState.Stopped;
		public void Seek( double seconds ) { }
		public bool Loop { set { } }
		public float Volume { set { } }
		public bool Muted { set { } }
		public double Position => 0;
		public double Duration => 0;
		public int Ended => 0;
		public int Sound => 0;
	}

	sealed class Players : IUiTextureProvider
	{
		/// <summary>
		/// Each Load returns a new player, so a new src gets a player that hasn't started.
		/// </summary>
		public UiTexture Load( string path ) => new Player();
	}

	[Fact]
	public void AutoplayMoviePlaysANewSourceToo()
	{
		var root = new RootPanel { Textures = new Players() };
		var movie = root.AddChild<Movie>();
		movie.SetProperty( "autoplay", "" );
		movie.SetProperty( "src", "a.ogv" );
		root.Update( 1920, 1080, 1 );
		Assert.Equal( MovieState.Playing, movie.State );

		movie.SetProperty( "src", "b.ogv" );
		root.Update( 1920, 1080, 2 );

		// Autoplay plays the second player as well, not just the first.
		Assert.Equal( MovieState.Playing, movie.State );
	}
}
