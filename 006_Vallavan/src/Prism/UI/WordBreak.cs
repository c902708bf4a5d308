namespace Prism.UI;

//* UiHost's break pass applies them from StyledText's CSS defaults: overflow-wrap/anywhere and break-word both allow overflow breaks (normal keeping its break-word minimum-content measure), Break splits unconditionally
public enum WordBreak : byte
{
  /// <summary>
  /// Normal is 0 and is the default. Only the other values allow breaks inside words.
  /// </summary>
  Normal,
  BreakAll,
  BreakWord
}
