/*
 * The first test drives a focused TextEntry through the root's ProcessChar and ProcessKey, with
 * the modifiers set on the root beforehand, and checks Value and the oninput events. The second
 * uses an EditBuffer directly to check word motion over a character followed by a variation
 * selector.
 */
using Prism.UI;

namespace Prism.UI.Tests;

public class TextEntryTests
{
	[Fact]
	public void TypingSelectingAndUndoEditTheValue()
	{
		var root = new RootPanel();
		var entry = root.AddChild<TextEntry>();
		var inputs = new List<string>();
		entry.AddEventListener( "oninput", e => inputs.Add( (string)e.Value! ) );
		root.Update( 800, 600, 1 );
		// Keys and characters sent to the root only edit the entry once it has focus.
		entry.Focus();
		Assert.True( entry.HasFocus );

		foreach ( var c in "hello" ) root.ProcessChar( c );
		Assert.Equal( "hello", entry.Value );

		// Shift+Left twice selects "lo"; typing replaces the selection.
		root.Modifiers = KeyModifiers.Shift;
		// Each Shift+Left extends the selection back by one, so 5 → 3 covers "lo".
		root.ProcessKey( UiKey.Left, true );
		root.ProcessKey( UiKey.Left, true );
		// The modifiers stay in effect until reset, so a later character would arrive with Shift
		// held.
		root.Modifiers = KeyModifiers.None;
		Assert.Equal( "lo", entry.Buffer.SelectedText );
		root.ProcessChar( 'p' );
		// "hel" + "p": the typed character replaces the selection.
		Assert.Equal( "help", entry.Value );

		root.Modifiers = KeyModifiers.Ctrl;
		root.ProcessKey( UiKey.Z, true );
		// Undo goes back over the replacement in one step to "hello".
		Assert.Equal( "hello", entry.Value );
		root.ProcessKey( UiKey.Y, true );
		Assert.Equal( "help", entry.Value );
		root.Modifiers = KeyModifiers.None;

		root.ProcessKey( UiKey.Backspace, true );
		Assert.Equal( "hel", entry.Value );
		Assert.Equal( "hel", entry.Text );
		// The last oninput carries the Value after Backspace.
		Assert.Equal( "hel", inputs[^1] );
	}

	[Fact]
	public void WordMotionAndWordDeleteGetPastAnEmojiWithAVariationSelector()
	{
		var buffer = new EditBuffer();
		buffer.SetText( "\u2764\uFE0F hi" );
		buffer.SetCaret( 0 );

		// The first word step passes the heart, its U+FE0F selector and the space: three UTF-16
		// units.
		buffer.Move( 1, word: true, extend: false );
		Assert.Equal( 3, buffer.Caret );

		buffer.SetCaret( 0 );
		// Word delete from 0 removes the same three units.
		Assert.True( buffer.Delete( 1, word: true ) );
		Assert.Equal( "hi", buffer.Text );
	}
}
