namespace Prism.UI;

//* Outside `pre`, collapsible runs (spaces, tabs, newlines, plus newline-adjacent spaces in source) fold to one space
public enum WhiteSpace : byte
{
  /// <summary>
  /// Normal is 0 and is the default. NoWrap collapses white space like Normal but never wraps.
  /// </summary>
  Normal,
  NoWrap,
  Pre,
  PreLine,
  PreWrap
}
