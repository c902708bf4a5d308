using System.Numerics;

namespace Prism.UI;

//* A widget that owns a line of editable text and supports IME composition. The panel the widget renders
// into is clip-exempt and pointer-events:none, so the browser's native <input> can overlay the caret and
// characters live; the display panel keeps drawing the text in Ultralight while a native element is open.
public interface ITextInput
{
   //* Page-space caret position (top-left), valid after Layout; lets the static editor park the
   // overlay input over the caret
   public Vector3 CaretScreenPosition { get; }

   //* Tell the display panel about an in-progress composition: the raw preedit, where it ends (the IME's
   // caret inside), and the native element is present to cover the whole box. An empty string clears
   // and hands drawing back to the panel.
   public void SetComposition(string text, int caret);
}
