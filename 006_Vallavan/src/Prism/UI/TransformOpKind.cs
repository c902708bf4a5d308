namespace Prism.UI;

//* Kind of one function in a transform list
public enum TransformOpKind : byte
{
  /// <summary>
  /// The kind is stored as a byte ordinal, so new kinds go at the end.
  /// </summary>
  Translate,
  Scale,
  Rotate,
  Skew
}
