namespace Prism.UI;

//* How a StyleValue's two integers are read. Length is a LengthUnit plus an f32 bit-pattern or a string interning handle. Color is an rgba8 pack. Number an f32 bit pattern; Enum plain integers. String is not produced by cascade resolution - a string-valued or disallowed declaration is simply not applied (see Styles.Apply's declaration branch)
public enum StyleValueKind : byte
{
  /// <summary>
  /// Length is 0, so a zeroed StyleValue reads as a Length.
  /// </summary>
  Length,
  Color,
  Number,
  Enum,
  String,
  //* A property stored as a dictionary id (BoxShadow/BackgroundImage/Transform/BackdropFilter/Filter),
  // its value being only an opaque 64-bit resolve key, not a value integer
  Object
}
