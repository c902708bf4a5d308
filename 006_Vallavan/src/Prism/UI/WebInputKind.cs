namespace Prism.UI;

//* The web host's page input event kinds (web_input_kind): page pointer and mouse messages, a DOM
// key naming one of the runner's keys plus its modifier bits, and the literal characters typing gave -
// the native side forwards Unreal's key events and characters through a mirror
public enum WebInputKind
{
  //* Page coordinates following the panel's content affine (0 right, 2 down); no button change
  MouseMove = 1,
  //* Page coordinates and the button down on the page: makes the overlay the key window there,
  // so a held Backspace down the caret follows keeps reaching the form's input
  MouseDown = 2,
  //* The button released on the page; movement and the wheel arrive while the pointer is up,
  // so real ChromeDriver clicks and drags land - pages must handle both mouse and pointer events
  MouseUp = 3,
  //* dx/dy parked 120 right per deltaX/deltaY - the host's pixel toward the page's 120-click.
  // Makes the overlay the key window there, so wheel-scrolling a page leaves the scene's own input
  // watching the wheel back with the window closing
  Wheel = 4,
  //* The pointer left the panel: ends the page's hover (synthesised native moves park instead,
  // so the lone leave comes from here), released with mouse-down to cover a page without the
  // non-standard native mouseleave - a completing dialog's follow-up click would dispatch to the old hover
  MouseLeave = 5,
  //* Key parked on keyboard_key (a UI_KEY_* literal from UiKeyCodesAssert)
  KeyDown = 6,
  /// <summary>
  /// KeyUp carries a UI_KEY_* key like KeyDown does. The numbering starts at 1, so 0 matches no
  /// event kind.
  /// </summary>
  KeyUp = 7,
  //* A character parked per codepoint, forwarded into the page as a DOM character event with the
  // matching key - a composing page reads input events around a character
  Char = 8,
  //* Native keyboard focus on the page element: keyboards forward there - the label clicks and
  // Tab traversal give it while the panel's focus pseudoclass still rests unmarked - and the
  // scene keeps its own composure, so a held key release after the page close forwards to it
  // as itself
  Focus = 9,
  /// <summary>
  /// Blur ends the native keyboard focus that Focus gave the page element.
  /// </summary>
  Blur = 10,
  //* data carries the IME's raw preedit string; packed caret is the composition caret (-1 when there is
  // no composition - the element clears and hands drawing back to the panel). Dialogs render native
  // elements over their own panel, which is clip-exempt so the element's ink is unclipped. Non-dialog
  // panels take the Focus event at their own element instead and keep the panel's box to draw into
  Composition = 11
}
