namespace Prism.UI;

//* This renderer has no smooth-scroll animation for either value to select - jumps are synchronous
public enum ScrollBehavior : byte
{
  /// <summary>
  /// Both values behave the same here. Auto is 0.
  /// </summary>
  Auto,
  Smooth
}
