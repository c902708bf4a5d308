namespace Prism.UI;

//* This renderer does no mix blending at all, so like Overflow, there is no browser pixel
// boundary to emulate. `isolate` does make the panel a *consuming* stacking context in browsers (a
// box-shadow's blur and a transform both paint inside it instead of escaping), so the render runs an
// isolated box through its own canvas - `Isolation.Isolate` is what keeps that
public enum Isolation : byte
{
  /// <summary>
  /// Auto is 0 and is the default. Only Isolate routes the box through its own canvas.
  /// </summary>
  Auto,
  Isolate
}
