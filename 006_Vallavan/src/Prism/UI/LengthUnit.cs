namespace Prism.UI;

//* Unit tag for a StyleValue holding a length. Values are a string interning handle or an f32
// bit-cast
public enum LengthUnit : byte
{
  /// <summary>
  /// Undefined is 0, so a zeroed StyleValue reads as no length rather than as 0px.
  /// </summary>
  Undefined,
  Auto,
  Pixels,
  Percentage,
  Em,
  RootEm,
  ViewWidth,
  ViewHeight,
  ViewMin,
  ViewMax,
  Number,
  //* Styles.Stringify calc(A op B), each operand four bytes - its unit, then an f32 bit-cast
  // (Styles.CalcValue)
  Calc
}
