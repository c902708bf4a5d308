namespace Prism.UI;

//* Per-panel controls for an <ui-movie> in the panel image, implemented by each GraphicsLayer.
// Transport runs the moment it is called - the browser path writes the element's actions straight
// through; the native path applies each to the grabbed frame it hands over next time
public interface IUiMoviePlayer
{
   /// <summary>
   /// Play, Pause, Stop and Seek take effect when called; State, Position and Ended may show the
   /// result only after the next frame is handed over.
   /// </summary>
   public void Play();
   public void Pause();

   //* Pause and back to the first visible frame
   public void Stop();
   public void Seek(double seconds);
   /// <summary>
   /// Loop, Volume and Muted have setters only, so a caller that needs the current value has to
   /// keep its own copy.
   /// </summary>
   public bool Loop { set; }
   public float Volume { set; }
   public bool Muted { set; }

   //* The player element's `ended` latch - the count of content boundaries it has passed, at element
   // level (the GPU player keeps the true raw-decoder EOS in its own counter, for diagnostics only).
   // An authoritative non-looping stop reports MovieState.Paused at the last frame rather
   // than Stopped
   public MovieState State { get; }

   //* Element-level media clock and duration (`currentTime` play already applied - the timeline point
   // under the paused last frame) and the `ended` latch - see GetMoviePosition and owner/content-
   // boundary-origin in ui_renderer.h
   public double Position { get; }
   /// <summary>
   /// Duration is in the same seconds as Position. A finished non-looping clip stays Paused at its
   /// last frame, so use State and Ended to detect the end, not Position reaching Duration.
   /// </summary>
   public double Duration { get; }

   //* Element `ended` latch at this info byte (>= 253 while the countdown bridge holds back the element)
   public int Ended { get; }

   //* Element `currentSound` latch at this info byte: count of content boundaries where the element
   // has gone loud
   public int Sound { get; }
}
