namespace Prism.UI;

//* Values match Unreal's own button indices and the web host numbers them the same, so the runner
// passes the Button input value through unchanged
public enum MouseButton : byte
{
  /// <summary>
  /// The ordinals are passed through unchanged, with Left as 0, so reordering breaks the match with
  /// host button numbers.
  /// </summary>
  Left,
  Right,
  Middle,
  Back,
  Forward,
  /// <summary>
  /// No button: an event a host synthesises (an accessibility click) rather than a press.
  /// </summary>
  None
}
