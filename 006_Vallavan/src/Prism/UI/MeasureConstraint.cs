namespace Prism.UI;

//* How a parent's measure callback's size is constrained
public enum MeasureConstraint : byte
{
  /// <summary>
  /// Undefined is 0, the default. Exactly and AtMost bound the size passed alongside them.
  /// </summary>
  Undefined,
  Exactly,
  AtMost,
  MinContent
}
