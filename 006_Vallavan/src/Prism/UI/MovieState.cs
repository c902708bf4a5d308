namespace Prism.UI;

//* <ui-movie>'s playback state, settled at content boundaries - Stopped appears only once the
// owner's last-frame window expires (about a second after a non-looping clip's Ended). Paused is a
// manual pause and also the state Ended leaves a non-looping clip in
public enum MovieState
{
  /// <summary>
  /// This enum has no byte base type, so it is an int. Stopped is 0 and is the default value.
  /// </summary>
  Stopped,
  Playing,
  Paused
}
